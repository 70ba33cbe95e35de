using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does what the Unity player does for the game: builds the first scene, runs frames of a fixed
    /// step and hands the player's taps, keys and the physics contacts to the scripts. Each command
    /// answers with the lines logged meanwhile and the panel on screen.
    /// </summary>
    public class GameHost
    {
        public readonly GameObject Root;

        public GameHost(RuntimePlatform pPlatform, string pDataDir)
        {
            // A fresh start in this process: the player's state and the scripts' statics anew. A type
            // initializer runs only once a process, so the statics are put back to the values they
            // had before the first start (singletons null, tables as declared).
            Engine.Reset();
            RestoreStatics();
            Application.platform = pPlatform;
            Application.persistentDataPath = pDataDir;
            System.IO.Directory.CreateDirectory(pDataDir);
            Root = Scene.Build();
        }

        private static Dictionary<FieldInfo, object> FStatics;

        /// <summary>
        /// The scripts' static fields (singletons, tables) as a fresh process has them: kept from the
        /// first start in this process and put back at each later one, arrays as copies.
        /// </summary>
        private static void RestoreStatics()
        {
            bool lFirst = FStatics == null;
            if (lFirst) { FStatics = new Dictionary<FieldInfo, object>(); }
            foreach (Type lType in typeof(GameManager).Assembly.GetTypes().Where(pT => pT.Namespace == null && !pT.ContainsGenericParameters))
            {
                foreach (FieldInfo lField in lType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (lField.IsLiteral || lField.IsInitOnly) { continue; }
                    if (lFirst) { FStatics[lField] = lField.GetValue(null); }
                    object lValue = FStatics[lField];
                    lField.SetValue(null, lValue is Array ? ((Array)lValue).Clone() : lValue);
                }
            }
        }

        public bool Quit { get { return Engine.quitRequested; } }

        /// <summary>Runs one typed command and returns what it printed.</summary>
        public List<string> Run(string pLine)
        {
            string[] lArgs = pLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            List<string> lOut = new List<string>();
            if (lArgs.Length == 0) { return lOut; }
            try
            {
                switch (lArgs[0])
                {
                    case "wait": Wait(Number(lArgs[1])); break;
                    case "press": lOut.AddRange(Press(lArgs[1], lArgs.Length > 2 ? lArgs[2] : null)); break;
                    case "touch": Pointer(EventType.MouseDown, Number(lArgs[1]), Number(lArgs[2])); break;
                    case "drag": Pointer(EventType.MouseDrag, Number(lArgs[1]), Number(lArgs[2])); break;
                    case "release": Pointer(EventType.MouseUp, Number(lArgs[1]), Number(lArgs[2])); break;
                    case "hit": lOut.AddRange(Hit(lArgs[1], lArgs[2])); break;
                    case "key": Key(lArgs[1]); break;
                    case "answer": Answer(lArgs[1] == "yes"); break;
                    case "show": return Show(lArgs.Length > 1 ? lArgs[1] : null);
                    case "quit": Engine.quitRequested = true; return lOut;
                    default: lOut.Add("unknown command: " + lArgs[0]); return lOut;
                }
            }
            catch (IndexOutOfRangeException) { lOut.Add("missing argument: " + pLine); return lOut; }
            catch (FormatException) { lOut.Add("not a number: " + pLine); return lOut; }
            List<string> lLines = Engine.TakeLog();
            lLines.AddRange(lOut);
            lLines.Add(OnScreen());
            return lLines;
        }

        private static float Number(string pText) { return float.Parse(pText, CultureInfo.InvariantCulture); }

        /// <summary>Runs pSeconds of frames.</summary>
        public void Wait(float pSeconds)
        {
            int lFrames = Math.Max(1, (int)Math.Round(pSeconds / Engine.Step));
            for (int i = 0; i < lFrames && !Engine.quitRequested; i++) { Engine.Frame(); }
        }

        /// <summary>Presses the first active button called pName (under pParent when given), as a tap on it would.</summary>
        public List<string> Press(string pName, string pParent = null)
        {
            UIManager lUI = Find<UIManager>(Root);
            if (lUI != null && !lUI.enabled) { return new List<string> { "the screen is loading; nothing pressed" }; }
            GameObject lObj = Engine.SceneObjects().FirstOrDefault(pO => pO.activeInHierarchy && Named(pO, pName) && Find<UIButton>(pO) != null
                && (pParent == null || Ancestors(pO).Any(pA => Named(pA, pParent))));
            if (lObj == null) { return new List<string> { "no active button " + pName }; }
            // The UI camera's mask lets only the panel on screen be touched; buttons under no panel always can be.
            UIPanel lPanel = Ancestors(lObj).Select(pA => Find<UIPanel>(pA)).FirstOrDefault(pP => pP != null);
            if (lPanel != null && lPanel != CurrentPanel()) { return new List<string> { pName + " is under " + lPanel.name + ", not on screen; nothing pressed" }; }
            Engine.Frame(null, Find<UIButton>(lObj).Press);
            return new List<string>();
        }

        /// <summary>
        /// A mouse event at screen pixels, with the one-finger touch it stands for: the frame it is
        /// delivered in and the next, where the scripts that keep OnGUI's event read it.
        /// </summary>
        public void Pointer(EventType pType, float pX, float pY)
        {
            Input.SetPointer(pType, pX, pY);
            Engine.Frame();
            Engine.Frame();
        }

        /// <summary>The contact of the first active pA with the first active pB (names or tags).</summary>
        public List<string> Hit(string pA, string pB)
        {
            GameObject lA = Collidable(pA), lB = Collidable(pB, lA);
            if (lA == null || lB == null) { return new List<string> { "nothing active to hit: " + (lA == null ? pA : pB) }; }
            return Hit(lA, lB);
        }

        /// <summary>The contact of two given objects, delivered in the next frame.</summary>
        public List<string> Hit(GameObject pA, GameObject pB)
        {
            Engine.Frame(() => Engine.Contact(pA, pB));
            return new List<string> { "hit " + pA.name + " / " + pB.name };
        }

        public void Key(string pKey)
        {
            Input.SetKeyDown(pKey == "escape" ? KeyCode.Escape : KeyCode.None);
            Engine.Frame();
        }

        /// <summary>Closes the open message box.</summary>
        public void Answer(bool pYes)
        {
            EtceteraFacade.Answer(pYes);
            Engine.Frame();
        }

        /// <summary>The active objects under pName, or the panels, with their sprite frames and x scales (the bars).</summary>
        public List<string> Show(string pName = null)
        {
            List<string> lLines = new List<string>();
            if (pName == null)
            {
                UIPanelManager lMag = PanelManager();
                if (lMag == null) { return lLines; }
                foreach (Transform lPanel in lMag.transform)
                {
                    UIPanel lUI = Find<UIPanel>(lPanel.gameObject);
                    if (lUI != null) { lLines.Add("panel " + lUI.index + " " + lPanel.name + (lPanel.gameObject.active ? " (active)" : string.Empty)); }
                }
                return lLines;
            }
            GameObject lRoot = Engine.SceneObjects().FirstOrDefault(pO => pO.activeInHierarchy && Named(pO, pName));
            if (lRoot == null) { return new List<string> { "no active " + pName }; }
            Describe(lRoot, 0, lLines);
            return lLines;
        }

        private void Describe(GameObject pObj, int pDepth, List<string> pLines)
        {
            string lLine = new string(' ', pDepth * 2) + pObj.name;
            if (pObj.tag != "Untagged") { lLine += " [" + pObj.tag + "]"; }
            PackedSprite lSprite = Find<PackedSprite>(pObj);
            if (lSprite != null) { lLine += " frame " + lSprite.Frame + (lSprite.Hidden ? " hidden" : string.Empty); }
            if (pObj.collider != null) { lLine += " at " + pObj.transform.position; }
            if (pObj.transform.localScale.x != 1f) { lLine += " scale " + pObj.transform.localScale.x.ToString("0.00", CultureInfo.InvariantCulture); }
            pLines.Add(lLine);
            foreach (Transform lChild in pObj.transform)
            {
                if (lChild.gameObject.active) { Describe(lChild.gameObject, pDepth + 1, pLines); }
            }
        }

        /// <summary>The panel on screen, or the loading screen.</summary>
        public string OnScreen()
        {
            UIPanel lPanel = CurrentPanel();
            return lPanel == null ? "[loading]" : "[panel " + lPanel.index + " " + lPanel.name + "]";
        }

        /// <summary>The panel on screen, -1 while loading.</summary>
        public int Panel
        {
            get
            {
                UIPanel lPanel = CurrentPanel();
                return lPanel == null ? -1 : lPanel.index;
            }
        }

        /// <summary>The panel brought in, or null while the screen is loading.</summary>
        private UIPanel CurrentPanel()
        {
            UIManager lUI = Find<UIManager>(Root);
            UIPanelManager lMag = PanelManager();
            return lUI == null || !lUI.enabled || lMag == null ? null : lMag.CurrentPanel;
        }

        private static UIPanelManager PanelManager()
        {
            GameObject lObj = Engine.SceneObjects().FirstOrDefault(pO => pO.name == "UIPanelManager");
            return lObj == null ? null : Find<UIPanelManager>(lObj);
        }

        /// <summary>A component lookup that never adds one to a placeholder.</summary>
        public static T Find<T>(GameObject pObj) where T : Component
        {
            return pObj.GetComponents<T>().FirstOrDefault();
        }

        /// <summary>Whether pObj is called pName or is a clone of it.</summary>
        public static bool Named(GameObject pObj, string pName) { return pObj.name == pName || pObj.name == pName + "(Clone)"; }

        private static IEnumerable<GameObject> Ancestors(GameObject pObj)
        {
            for (Transform lTr = pObj.transform.parent; lTr != null; lTr = lTr.parent) { yield return lTr.gameObject; }
        }

        private GameObject Collidable(string pName, GameObject pOther = null)
        {
            return Engine.SceneObjects().FirstOrDefault(pO => pO.activeInHierarchy && pO != pOther && pO.collider != null && (Named(pO, pName) || pO.tag == pName));
        }
    }
}
