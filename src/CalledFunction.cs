using UnityEngine;

// Encapsulates a function to be called within the game.
[System.Serializable]
public class CalledFunction {
    // Serialized members.
    [Tooltip("The function to call.")]
    public string calledFunction;

    [Tooltip("Limit calling of function by requiring the GameObject in question to possess this type of component.")]
    public string requiredScriptType;

    public Object optionalParameter;

    // Call the function on a GameObject.
    public void call (GameObject onObject, bool checkType = true) {
        // Abort if required fields are missing.
        if (onObject == null || calledFunction == string.Empty)
            return;
		
        // Check script type if needed.
        if (checkType && requiredScriptType != string.Empty) {
			// Enforce script type.
			Component s = onObject.GetComponent(requiredScriptType);
            // When the required component type is missing, the call is skipped without any
            // message.
            if (s == null)
                return;

            // With a type check, the message goes through the component. SendMessage on a
            // component still reaches every script on that GameObject.
            sendMessage(s, calledFunction, optionalParameter);
            return;
        }

        // If we got here, call the function with or without the optional parameter.
        sendMessage(onObject, calledFunction, optionalParameter);
    }

    // Call the function on a GameObject.
    private void sendMessage (GameObject obj, string func, Object optP) {
        // A null parameter uses the no-argument overload, so receivers without parameters still
        // match.
        if (optP == null)
            obj.SendMessage(calledFunction);
        else
            obj.SendMessage(calledFunction, optP);
    }

    // Call the function on a component.
    private void sendMessage (Component comp, string func, Object optP) {
        if (optP == null)
            comp.SendMessage(calledFunction);
        else
            comp.SendMessage(calledFunction, optP);
    }
}
