using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game through the host, as the program starts it, in its own data folder. Every
/// command's output is checked for script exceptions.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly GameHost Host;
    public readonly string Data;
    public readonly List<string> Log = new List<string>();
    private readonly bool FOwnData;

    public Play(RuntimePlatform pPlatform = RuntimePlatform.LinuxPlayer, string pData = null, int pSeed = 7)
    {
        FOwnData = pData == null;
        Data = pData ?? Path.Combine(Path.GetTempPath(), "farm-test-" + Guid.NewGuid().ToString("N"));
        UnityEngine.Random.seed = pSeed;
        Host = new GameHost(pPlatform, Data);
    }

    /// <summary>Runs typed commands, one a line; returns what they printed.</summary>
    public List<string> Do(params string[] pCommands)
    {
        List<string> lOut = new List<string>();
        foreach (string lCommand in pCommands) { lOut.AddRange(Host.Run(lCommand)); }
        Keep(lOut);
        return lOut;
    }

    private void Keep(List<string> pOut)
    {
        Log.AddRange(pOut);
        Assert.DoesNotContain(pOut, pLine => pLine.Contains("Exception"));
    }

    /// <summary>From the start to the main menu.</summary>
    public Play ToMainMenu()
    {
        Do("wait 6");
        Assert.Equal(0, Host.Panel);
        return this;
    }

    /// <summary>Play, the prologue, then season select.</summary>
    public Play ToSeasonSelect()
    {
        ToMainMenu().Do("press btn_play", "wait 6.5");
        Assert.Equal(2, Host.Panel);
        return this;
    }

    /// <summary>Season select, Next pSeason times, then a tap on the season picture.</summary>
    public Play ToStageSelect(int pSeason)
    {
        ToSeasonSelect();
        for (int i = 0; i < pSeason; i++) { Do("press SS_next"); }
        Do("touch 480 320", "release 480 320", "wait 0.1");
        Assert.Equal(3, Host.Panel);
        return this;
    }

    /// <summary>Picks stage pStage (0-9) of pSeason twice and waits for the stage to load.</summary>
    public Play StartStage(int pSeason, int pStage)
    {
        ToStageSelect(pSeason);
        string lButton = "press StageSelect_WM_" + (pStage + 1);
        Do(lButton, lButton, "wait 8");
        return this;
    }

    /// <summary>
    /// Plays the stage on screen to its end as a careful player would: every rock that is thrown
    /// is bounced into a monster that is still alive, or else into a wall.
    /// </summary>
    public void ClearStage(float pSeconds = 180f)
    {
        for (float lTime = 0; lTime < pSeconds && Host.Panel == 4; lTime += 0.2f)
        {
            GameObject lRock = LiveRocks().FirstOrDefault();
            GameObject lMonster = Tagged("Monster").FirstOrDefault(pM => GameHost.Find<Monster>(pM).GetStatus() != GameData.ActStatus.DEATH);
            if (lRock != null) { Keep(Host.Hit(lRock, lMonster ?? Tagged("Wall").First())); }
            else { Do("wait 0.2"); }
        }
    }

    /// <summary>A finger put down and lifted at the pixels where the main camera shows world point pPos.</summary>
    public static string[] Tap(Vector3 pPos)
    {
        Vector3 lCamera = Camera.main.transform.position;
        float lUnit = Screen.height / 2f / Camera.main.orthographicSize;
        string lAt = Math.Round(480 + (pPos.x - lCamera.x) * lUnit) + " " + Math.Round(320 + (pPos.y - lCamera.y) * lUnit);
        return new[] { "touch " + lAt, "release " + lAt };
    }

    /// <summary>The thrown rocks that have not burst yet.</summary>
    public static IEnumerable<GameObject> LiveRocks()
    {
        return Tagged("Rock").Where(pR => GameHost.Find<PackedSprite>(pR).Frame == 0).ToList();
    }

    /// <summary>The active objects with that tag.</summary>
    public static IEnumerable<GameObject> Tagged(string pTag)
    {
        return Engine.SceneObjects().Where(pO => pO.activeInHierarchy && pO.tag == pTag).ToList();
    }

    /// <summary>The first active object called pName (or its clone), or null.</summary>
    public static GameObject Active(string pName)
    {
        return Engine.SceneObjects().FirstOrDefault(pO => pO.activeInHierarchy && GameHost.Named(pO, pName));
    }

    /// <summary>The number the digit sprites pPrefix01.. under pParent show (01 is the highest digit).</summary>
    public static int Shown(string pParent, string pPrefix, int pDigits)
    {
        Transform lParent = Active(pParent).transform;
        int lValue = 0;
        for (int i = 1; i <= pDigits; i++) { lValue = lValue * 10 + GameHost.Find<PackedSprite>(lParent.Find(pPrefix + i.ToString("00")).gameObject).Frame; }
        return lValue;
    }

    public static T Part<T>(string pName) where T : Component
    {
        GameObject lObj = Active(pName);
        return lObj == null ? null : GameHost.Find<T>(lObj);
    }

    public void Dispose()
    {
        if (FOwnData && Directory.Exists(Data)) { Directory.Delete(Data, true); }
    }
}
