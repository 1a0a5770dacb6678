/*
 * Types a dialogue line into a text field one character at a time, waiting secBetweenChar seconds
 * after each; Break jumps to the full line, and IsPrinted reports when typing has ended.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class DialogePrinter : MonoBehaviour, IDialogePrinter
{
    [SerializeField]
    private TMP_Text oText;
    [SerializeField]
    private TMP_Text nameText;
    [SerializeField]
    private float secBetweenChar;

    bool isPrinted = false;
    string text;
    Coroutine coroutine = null;
    public void Break()
    {
        // Only acts mid-print; once typing finishes, coroutine is already null and nothing
        // changes.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
            oText.text = text;
            isPrinted = true;
        }
    }
    public void SetName(string name)
    {
        nameText.text = name;
    }

    public void Print(string text)
    {
        // A call while a line is still typing is ignored, so call Break first to replace it.
        if (coroutine == null)
        {
            isPrinted = false;
            this.text = text;
            oText.text = "";
            coroutine = StartCoroutine(PrintCoroutine());
        }
    }
    public bool IsPrinted()
    {
        return isPrinted;
    }
    IEnumerator PrintCoroutine()
    {
        foreach (var c in text)
        {
            oText.text += c;
            yield return new WaitForSeconds(secBetweenChar);
        }
        isPrinted = true;
        coroutine = null;
    }

}
