// Stand-in for the OS dialog plugin: the system language (from LANG), message boxes that the
// host's `answer` command closes, and the review prompt, which is printed.
using System;
using UnityEngine;

public class EtceteraFacade : MonoBehaviour
{
    public enum SysLanguage { English, Chinese, ChineseSimple, Japanese, Korean, Other }

    private static Action FYes;
    private static Action FNo;

    /// <summary>True while a message box waits for an answer.</summary>
    public static bool IsDialogOpen;

    public SysLanguage CurrentLanguage
    {
        get
        {
            string lLang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
            if (lLang.StartsWith("en")) { return SysLanguage.English; }
            if (lLang.StartsWith("ja")) { return SysLanguage.Japanese; }
            if (lLang.StartsWith("ko")) { return SysLanguage.Korean; }
            if (lLang.StartsWith("zh_CN") || lLang.StartsWith("zh-Hans")) { return SysLanguage.ChineseSimple; }
            if (lLang.StartsWith("zh")) { return SysLanguage.Chinese; }
            return SysLanguage.Other;
        }
    }

    public static void ShowMessageBox(string pTitle, string pText) { ShowMessageBox(pTitle, pText, null, null); }

    public static void ShowMessageBox(string pTitle, string pText, Action pYes, Action pNo)
    {
        Debug.Log("Dialog: " + pTitle + " - " + pText);
        FYes = pYes;
        FNo = pNo;
        IsDialogOpen = true;
    }

    /// <summary>Closes the open message box with yes or no.</summary>
    public static void Answer(bool pYes)
    {
        Action lAction = pYes ? FYes : FNo;
        IsDialogOpen = false;
        FYes = FNo = null;
        if (lAction != null) { lAction(); }
    }

    public static void AskForReview(string pTitle, string pText, string pAppId) { Debug.Log("Review asked for " + pAppId + ": " + pText); }
}
