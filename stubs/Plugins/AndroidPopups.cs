// Stand-in for the Android Native plug-in's pop-ups (dialog, message, rate-us): they log their
// texts and stay open until the host answers them with AndroidPopUp.Answer(word).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult { YES, NO, RATED, REMIND, DECLINED }

public abstract class AndroidPopUp
{
    private static readonly List<AndroidPopUp> open = new List<AndroidPopUp>();

    protected static T Open<T>(T popUp, string text) where T : AndroidPopUp
    {
        open.Add(popUp);
        Debug.Log("Android pop-up: " + text);
        return popUp;
    }

    /// Host hook: answers the newest open pop-up with a word (yes, no, rated, remind, declined;
    /// any word closes a message). Returns false when nothing is open or the word does not fit.
    public static bool Answer(string word)
    {
        if (open.Count == 0)
        {
            Debug.Log("Android pop-up: none is open");
            return false;
        }
        AndroidPopUp popUp = open[open.Count - 1];
        AndroidDialogResult result = default;
        string name = (word ?? "").Trim();
        if (popUp.NeedsResult && !Enum.TryParse(name, true, out result))
        {
            Debug.Log("Android pop-up: cannot answer \"" + word + "\"");
            return false;
        }
        open.RemoveAt(open.Count - 1);
        Debug.Log("Android pop-up: answered " + (popUp.NeedsResult ? result.ToString() : "OK"));
        popUp.Complete(result);
        return true;
    }

    protected abstract bool NeedsResult { get; }
    protected abstract void Complete(AndroidDialogResult result);
}

public class AndroidDialog : AndroidPopUp
{
    public event Action<AndroidDialogResult> OnComplete;

    public static AndroidDialog Create(string title, string message)
    {
        return Open(new AndroidDialog(), "dialog \"" + title + "\": " + message + " [YES/NO]");
    }

    protected override bool NeedsResult { get { return true; } }
    protected override void Complete(AndroidDialogResult result) { OnComplete?.Invoke(result); }
}

public class AndroidMessage : AndroidPopUp
{
    public event Action OnComplete;

    public static AndroidMessage Create(string title, string message)
    {
        return Open(new AndroidMessage(), "message \"" + title + "\": " + message + " [OK]");
    }

    protected override bool NeedsResult { get { return false; } }
    protected override void Complete(AndroidDialogResult result) { OnComplete?.Invoke(); }
}

public class AndroidRateUsPopUp : AndroidPopUp
{
    public event Action<AndroidDialogResult> OnComplete;

    public static AndroidRateUsPopUp Create(string title, string message, string url, string yes, string later, string no)
    {
        return Open(new AndroidRateUsPopUp(), "rate-us \"" + title + "\": " + message + " (" + url + ") ["
            + yes + " = RATED / " + later + " = REMIND / " + no + " = DECLINED]");
    }

    protected override bool NeedsResult { get { return true; } }
    protected override void Complete(AndroidDialogResult result) { OnComplete?.Invoke(result); }
}
