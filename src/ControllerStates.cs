/// <summary>
/// Pairs a controlled GameObject with an On or Off signal.
/// </summary>
public class ControllerStates
{
	public UnityEngine.GameObject controlledObject;
	public ControlSignal signal;
	public enum ControlSignal {
		On,
		Off
    }
}
