// Replacement of the EZ GUI controls (the UI plugin the scripts were built with): buttons, toggle
// buttons and packed sprites. A press, which only the host delivers, calls the named method on
// the script and the value-changed delegate with the control.
using UnityEngine;

public interface IUIObject { }

public delegate void EZValueChangedDelegate(IUIObject pObj);

public class UIButton : MonoBehaviour, IUIObject
{
    private EZValueChangedDelegate FChanged;

    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = string.Empty;

    public void SetValueChangedDelegate(EZValueChangedDelegate pDel) { FChanged = pDel; }

    /// <summary>What a tap on the control does; the host calls it.</summary>
    public void Press()
    {
        if (scriptWithMethodToInvoke != null && methodToInvoke.Length > 0) { scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f); }
        if (FChanged != null) { FChanged(this); }
    }
}

public class UIStateToggleBtn : UIButton
{
    public int StateNum;

    public void SetState(int pState) { StateNum = pState; }
}

/// <summary>Keeps the frame it shows, its hidden flag, its colour and whether it is paused.</summary>
public class PackedSprite : MonoBehaviour
{
    public int Frame;
    public bool Hidden;
    public bool Playing;
    public bool Paused;
    public Color Tint = Color.white;

    public void PlayAnim(int pFrame)
    {
        Frame = pFrame;
        Playing = true;
    }

    public void StopAnim() { Playing = false; }
    public void Hide(bool pHide) { Hidden = pHide; }
    public void SetColor(Color pColor) { Tint = pColor; }
    public void PauseAnim() { Paused = true; }
    public void UnpauseAnim() { Paused = false; }
}
