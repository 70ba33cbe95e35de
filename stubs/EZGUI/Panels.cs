// Replacement of the EZ GUI panels (the UI plugin the scripts were built with): UIPanel,
// UIPanelManager and the UIManager that delivers presses while it is enabled.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int index;
    public bool deactivateAllOnDismiss;
}

public class UIPanelManager : MonoBehaviour
{
    private UIPanel FCurrent;

    public UIPanel initialPanel;
    public bool deactivateAllButInitialAtStart;

    void Start()
    {
        if (deactivateAllButInitialAtStart)
        {
            foreach (Transform lChild in transform)
            {
                UIPanel lPanel = lChild.GetComponent<UIPanel>();
                if (lPanel != null && lPanel != initialPanel) { lChild.gameObject.SetActiveRecursively(false); }
            }
        }
        // An initial panel that is already up keeps its children as the scripts set them.
        if (initialPanel != null && initialPanel.gameObject.active) { FCurrent = initialPanel; }
        else if (initialPanel != null) { BringIn(initialPanel.index); }
    }

    /// <summary>
    /// Dismisses the current panel (deactivating it with its children when its
    /// deactivateAllOnDismiss is set) and brings panel pIndex in, activating it with its children
    /// unless it stayed up and keeps them as they are.
    /// </summary>
    public void BringIn(int pIndex)
    {
        UIPanel lTarget = null;
        foreach (Transform lChild in transform)
        {
            UIPanel lPanel = lChild.GetComponent<UIPanel>();
            if (lPanel != null && lPanel.index == pIndex) { lTarget = lPanel; }
        }
        if (lTarget == null) { return; }
        if (FCurrent != null && FCurrent != lTarget && FCurrent.deactivateAllOnDismiss) { FCurrent.gameObject.SetActiveRecursively(false); }
        if (lTarget.deactivateAllOnDismiss || !lTarget.gameObject.active) { lTarget.gameObject.SetActiveRecursively(true); }
        FCurrent = lTarget;
    }

    public UIPanel CurrentPanel { get { return FCurrent; } }
}

public class EZCameraSettings
{
    public Camera camera;
    public int mask = -1;
}

public class UIManager : MonoBehaviour
{
    public EZCameraSettings[] uiCameras = new EZCameraSettings[] { new EZCameraSettings() };

    public void ReplaceCamera(int pIndex, Camera pCamera) { uiCameras[pIndex].camera = pCamera; }
}
