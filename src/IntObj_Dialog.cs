/*
 * Shows its dialog boxes one after another, waiting for each and playing a sound before every box
 * after the first, then sets enabled to true. A new use restarts from the first box, and
 * controlOff stops the sequence and hides any shared dialogue box.
 */
using System.Collections;
using UnityEngine;

public class IntObj_Dialog : InteractableObject_SingleState
{
    public DialogText[] dialog;

    public override void OnInteract()
    {
        base.OnInteract();
        StopAllCoroutines();
        StartCoroutine(orderedDialog(dialog));
    }

    private IEnumerator orderedDialog(DialogText[] dialogBoxes)
    {
        for (int i = 0; i < dialogBoxes.Length; i++)
        {
            if (i > 0)
            {
                playSound();
            }
            yield return dialogBoxes[i].showDialogue();
        }
        enabled = true;
    }

    public override void controlOff()
    {
        StopAllCoroutines();
        if (UI_DialogueBox.main != null)
        {
            UI_DialogueBox.main.hide();
        }
    }
}
