/*
 * Runs a scripted dialogue scene. An optional first press toggles the flipActive objects. Each
 * dialogue line is then printed through the IDialogePrinter found on dialogePrinter, and is held
 * until printing finishes and OnSkip is called. After the last line an optional press toggles
 * flipSecond, and the scene may then load the next scene, with or without fade-out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryController : MonoBehaviour
{
    [SerializeField] private GameObject[] flipActive;
    [SerializeField] private GameObject[] flipSecond;

    [SerializeField] private GameObject dialogePrinter;
    [SerializeField] private StoryDialoge[] storyDialoges;

    [SerializeField] private bool firstSwith;

    [SerializeField] private bool secondSwith;

    [SerializeField] private bool loadNextScene;

    [SerializeField] private bool loadNextSceneWithoutFadeOut;

    [SerializeField] private string nextScene = "GameOperationScene";

    private IDialogePrinter printer;

    private bool dialogeEnd;
    private bool nextDialoge = false;


    /// <summary>
    /// A press counts only while dialogeEnd is set, so a skip during printing is ignored rather
    /// than queued.
    /// </summary>
    public void OnSkip()
    {
        if(dialogeEnd)
            nextDialoge = true;
    }

    public void Start()
    {
        printer = dialogePrinter.GetComponent<IDialogePrinter>();

        StartCoroutine(PrintTextCoroutine());
    }

    public IEnumerator PrintTextCoroutine()
    {
        // Set before the first wait so the opening press that toggles flipActive is accepted.
        dialogeEnd = true;

        if (firstSwith && flipActive.Length != 0)
        {
            yield return new WaitUntil(() => nextDialoge == true);

            foreach (var x in flipActive)
                x.SetActive(!x.activeSelf);
        }
        nextDialoge = false;

        for (int i = 0; i < storyDialoges.Length; i++)
        {
            dialogeEnd = false;
            printer.SetName(storyDialoges[i].name);
            printer.Print(storyDialoges[i].textToPring);

            yield return new WaitUntil(() => printer.IsPrinted() == true);
            dialogeEnd = true;

            yield return new WaitUntil(() => nextDialoge == true);

            nextDialoge = false;
        }

        dialogeEnd = true;

        nextDialoge = false;

        // When secondSwith is off, no press is awaited and the next scene, if enabled, loads at
        // once.
        if (secondSwith)
        {
            yield return new WaitUntil(() => nextDialoge == true);

            foreach (var x in flipSecond)
                x.SetActive(!x.activeSelf);
        }

        if (loadNextScene)
        { 
            if(loadNextSceneWithoutFadeOut)
                SceneLoader.Instance.LoadSceneWithoutFadeOut(nextScene);
            else
                SceneLoader.Instance.LoadScene(nextScene);
        }
    }

    [Serializable]
    public class StoryDialoge
    {
        public string name;
        [TextArea]
        public string textToPring;

    }
}
