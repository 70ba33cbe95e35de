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
        Log.AddRange(lOut);
        Assert.DoesNotContain(lOut, pLine => pLine.Contains("Exception"));
        return lOut;
    }

    /// <summary>From the start to the main menu.</summary>
    public Play ToMainMenu()
    {
        Do("wait 6");
        Assert.Equal(0, Host.Panel);
        return this;
    }

    /// <summary>The first active object called pName (or its clone), or null.</summary>
    public static GameObject Active(string pName)
    {
        return Engine.SceneObjects().FirstOrDefault(pO => pO.activeInHierarchy && (pO.name == pName || pO.name == pName + "(Clone)"));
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
