// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives one frame at a
// time, the scene, message dispatch, coroutines, the log and the prefab table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public float ResumeTime;
            public int ResumeFrame;
        }

        internal static readonly List<Transform> roots = new List<Transform>();
        private static readonly List<MonoBehaviour> FBehaviours = new List<MonoBehaviour>();
        private static readonly List<Animation> FAnimations = new List<Animation>();
        private static readonly List<Routine> FRoutines = new List<Routine>();
        private static readonly List<Object> FDoomed = new List<Object>();
        private static readonly Dictionary<string, GameObject> FPrefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Object> FPlaceholders = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> FMethods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<string> FLog = new List<string>();

        /// <summary>The fixed frame step, in seconds.</summary>
        public const float Step = 1f / 30f;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;

        public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Empties the scene and the player's state, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            roots.Clear();
            FBehaviours.Clear();
            FAnimations.Clear();
            FRoutines.Clear();
            FDoomed.Clear();
            FPrefabs.Clear();
            FPlaceholders.Clear();
            FLog.Clear();
            quitRequested = false;
            Time.timeScale = 1f;
            Time.time = 0f;
            Time.frameCount = 0;
            Input.Reset();
        }

        // ---- the log -----------------------------------------------------------------------------

        public static void Log(string pLine) { FLog.Add(pLine); }

        /// <summary>The lines logged since the last call.</summary>
        public static List<string> TakeLog()
        {
            List<string> lLines = new List<string>(FLog);
            FLog.Clear();
            return lLines;
        }

        // ---- the prefab table and assets -----------------------------------------------------------

        /// <summary>A template object outside the scene: it and its components never run until cloned.</summary>
        public static GameObject Asset(string pName, bool pPlaceholder)
        {
            GameObject lObj = new GameObject(pName, true);
            lObj.placeholder = pPlaceholder;
            return lObj;
        }

        public static void Prefab(string pPath, GameObject pTemplate) { FPrefabs[pPath] = pTemplate; }

        internal static Object Load(string pPath, Type pType)
        {
            GameObject lTemplate;
            if (FPrefabs.TryGetValue(pPath, out lTemplate) && pType.IsAssignableFrom(typeof(GameObject))) { return lTemplate; }
            Object lAsset;
            if (FPlaceholders.TryGetValue(pPath + "|" + pType.Name, out lAsset)) { return lAsset; }
            if (pType.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string lExt in new[] { ".xml", ".txt" })
                {
                    string lFile = Path.Combine(resourcesPath, pPath + lExt);
                    if (File.Exists(lFile)) { return new TextAsset(File.ReadAllText(lFile)) { name = Path.GetFileName(pPath) }; }
                }
            }
            // When no prefab, placeholder or text file matches, a blank placeholder is made,
            // cached under path and type, and returned, unlike Unity's Resources.Load, which
            // returns null for a missing resource.
            if (pType == typeof(GameObject) || pType == typeof(Object)) { lAsset = Asset(Path.GetFileName(pPath), true); }
            else
            {
                lAsset = (Object)Activator.CreateInstance(pType, true);
                lAsset.name = Path.GetFileName(pPath);
            }
            FPlaceholders[pPath + "|" + pType.Name] = lAsset;
            return lAsset;
        }

        // ---- the scene -------------------------------------------------------------------------------

        internal static IEnumerable<GameObject> Hierarchy(GameObject pRoot)
        {
            yield return pRoot;
            foreach (Transform lChild in pRoot.transform.children.ToArray())
            {
                foreach (GameObject lObj in Hierarchy(lChild.gameObject)) { yield return lObj; }
            }
        }

        /// <summary>Every scene object, depth first from the roots.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToArray().SelectMany(pRoot => Hierarchy(pRoot.gameObject));
        }

        internal static Type FindType(string pName)
        {
            foreach (Assembly lAsm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type lType = lAsm.GetType(pName) ?? lAsm.GetType("UnityEngine." + pName);
                if (lType != null) { return lType; }
            }
            throw new ArgumentException("No component type " + pName);
        }

        internal static void Added(Component pComp)
        {
            if (pComp.gameObject.isAsset) { return; }
            Register(pComp);
            Wake(pComp.gameObject);
        }

        private static void Register(Component pComp)
        {
            if (pComp is MonoBehaviour) { FBehaviours.Add((MonoBehaviour)pComp); }
            if (pComp is Animation) { FAnimations.Add((Animation)pComp); }
        }

        /// <summary>Runs Awake on the behaviours under pRoot that are active and have not woken yet.</summary>
        internal static void Wake(GameObject pRoot)
        {
            if (pRoot.isAsset) { return; }
            foreach (GameObject lObj in Hierarchy(pRoot))
            {
                if (!lObj.activeInHierarchy) { continue; }
                foreach (Component lComp in lObj.components.ToArray())
                {
                    MonoBehaviour lBehaviour = lComp as MonoBehaviour;
                    if (lBehaviour is null || lBehaviour.awoken || lBehaviour.destroyed) { continue; }
                    lBehaviour.awoken = true;
                    // Unity follows Awake with OnEnable on an active behaviour; this stub never
                    // sends OnEnable.
                    Call(lBehaviour, "Awake", null);
                }
            }
        }

        /// <summary>Clones pOriginal with its children: new component instances with the public fields copied.</summary>
        internal static GameObject Clone(GameObject pOriginal)
        {
            GameObject lClone = CloneTree(pOriginal, null);
            lClone.name = pOriginal.name + "(Clone)";
            foreach (GameObject lObj in Hierarchy(lClone))
            {
                foreach (Component lComp in lObj.components) { Register(lComp); }
            }
            Wake(lClone);
            return lClone;
        }

        private static GameObject CloneTree(GameObject pSource, Transform pParent)
        {
            GameObject lObj = new GameObject(pSource.name, pParent != null);
            lObj.isAsset = false;
            lObj.tag = pSource.tag;
            lObj.layer = pSource.layer;
            lObj.selfActive = pSource.selfActive;
            lObj.placeholder = pSource.placeholder;
            lObj.transform.position = pSource.transform.position;
            lObj.transform.rotation = pSource.transform.rotation;
            lObj.transform.localScale = pSource.transform.localScale;
            if (pParent != null) { lObj.transform.parent = pParent; }
            foreach (Component lComp in pSource.components)
            {
                if (lComp is Transform || lComp.destroyed) { continue; }
                Component lCopy = (Component)Activator.CreateInstance(lComp.GetType(), true);
                // Only public fields are copied; Unity also copies fields marked SerializeField
                // and clones serializable class and list values, whereas here such references stay
                // shared with the original and an array is copied only one level deep.
                foreach (FieldInfo lField in lComp.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object lValue = lField.GetValue(lComp);
                    lField.SetValue(lCopy, lValue is Array ? ((Array)lValue).Clone() : lValue);
                }
                lCopy.owner = lObj;
                lObj.components.Add(lCopy);
                if (lComp is Animation) { ((Animation)lCopy).CopyFrom((Animation)lComp); }
            }
            foreach (Transform lChild in pSource.transform.children) { CloneTree(lChild.gameObject, lObj.transform); }
            return lObj;
        }

        internal static void Destroy(Object pObj)
        {
            GameObject lObj = pObj as GameObject ?? (pObj as Component)?.gameObject;
            if (lObj != null && !lObj.isAsset && !FDoomed.Contains(pObj)) { FDoomed.Add(pObj); }
        }

        private static void Remove(GameObject pRoot)
        {
            if (pRoot.destroyed) { return; }
            pRoot.transform.parent = null;
            roots.Remove(pRoot.transform);
            foreach (GameObject lObj in Hierarchy(pRoot))
            {
                // No OnDisable or OnDestroy message is sent here, unlike Unity, which calls
                // OnDestroy on each destroyed behaviour.
                lObj.destroyed = true;
                foreach (Component lComp in lObj.components) { lComp.destroyed = true; }
            }
        }

        // ---- messages ----------------------------------------------------------------------------------

        private static MethodInfo Method(Type pType, string pName, int pArgs)
        {
            MethodInfo lFound;
            if (FMethods.TryGetValue((pType, pName, pArgs), out lFound)) { return lFound; }
            for (Type lType = pType; lFound == null && lType != null; lType = lType.BaseType)
            {
                lFound = lType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(pM => pM.Name == pName && pM.GetParameters().Length == pArgs);
            }
            FMethods[(pType, pName, pArgs)] = lFound;
            return lFound;
        }

        /// <summary>Calls a message method whatever its visibility; one returning IEnumerator is started as a coroutine.</summary>
        internal static bool Call(MonoBehaviour pTarget, string pName, object pArg)
        {
            MethodInfo lMethod = pArg == null ? Method(pTarget.GetType(), pName, 0) : null;
            object[] lArgs = null;
            if (lMethod == null)
            {
                lMethod = Method(pTarget.GetType(), pName, 1);
                if (lMethod == null) { return false; }
                lArgs = new[] { pArg };
            }
            try
            {
                object lResult = lMethod.Invoke(pTarget, lArgs);
                if (lResult is IEnumerator) { StartCoroutine(pTarget, (IEnumerator)lResult); }
            }
            catch (TargetInvocationException lEx)
            {
                Exception lInner = lEx.InnerException ?? lEx;
                Log(lInner.GetType().Name + ": " + lInner.Message + " in " + pTarget.GetType().Name + "." + pName + Environment.NewLine + lInner.StackTrace);
            }
            return true;
        }

        internal static void Send(GameObject pObj, string pName, object pArg)
        {
            foreach (Component lComp in pObj.components.ToArray())
            {
                if (lComp is MonoBehaviour && !lComp.destroyed) { Call((MonoBehaviour)lComp, pName, pArg); }
            }
        }

        // ---- coroutines --------------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour pOwner, IEnumerator pBody)
        {
            Routine lRoutine = new Routine { Owner = pOwner, Body = pBody };
            if (Advance(lRoutine)) { FRoutines.Add(lRoutine); }
            return new Coroutine();
        }

        private static bool Advance(Routine pRoutine)
        {
            try
            {
                if (!pRoutine.Body.MoveNext()) { return false; }
            }
            catch (Exception lEx)
            {
                Log(lEx.GetType().Name + ": " + lEx.Message + " in a coroutine of " + pRoutine.Owner.GetType().Name + Environment.NewLine + lEx.StackTrace);
                return false;
            }
            // Any yielded value other than WaitForSeconds resumes on the next frame, so a yielded
            // Coroutine is not waited on, unlike Unity, which resumes only when the nested
            // coroutine has finished.
            WaitForSeconds lWait = pRoutine.Body.Current as WaitForSeconds;
            pRoutine.ResumeTime = lWait == null ? 0f : Time.time + lWait.seconds;
            pRoutine.ResumeFrame = Time.frameCount + 1;
            return true;
        }

        // ---- the frame ---------------------------------------------------------------------------------

        private static bool Runs(MonoBehaviour pBehaviour)
        {
            return !pBehaviour.destroyed && pBehaviour.enabled && pBehaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// One frame: Starts, then pDelivery (the host's contact, as the physics hands it over before
        /// the Updates), Updates, pLateDelivery (the host's press, as the UI manager hands it over
        /// after the game's Updates: a time scale it sets shows from the next frame), coroutines,
        /// animations, OnGUI, then the frame's destroys.
        /// </summary>
        public static void Frame(Action pDelivery = null, Action pLateDelivery = null)
        {
            Time.frameCount++;
            // deltaTime is always Step times timeScale here, whereas Unity measures each frame's
            // real duration.
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour lBehaviour in FBehaviours.ToArray())
            {
                if (Runs(lBehaviour) && lBehaviour.awoken && !lBehaviour.started)
                {
                    lBehaviour.started = true;
                    Call(lBehaviour, "Start", null);
                }
            }
            Deliver(pDelivery);
            foreach (MonoBehaviour lBehaviour in FBehaviours.ToArray())
            {
                if (Runs(lBehaviour) && lBehaviour.started) { Call(lBehaviour, "Update", null); }
            }
            Deliver(pLateDelivery);
            foreach (Routine lRoutine in FRoutines.ToArray())
            {
                if (lRoutine.Owner.destroyed) { FRoutines.Remove(lRoutine); continue; }
                if (Time.frameCount < lRoutine.ResumeFrame || Time.time + 1e-5f < lRoutine.ResumeTime) { continue; }
                if (!Advance(lRoutine)) { FRoutines.Remove(lRoutine); }
            }
            foreach (Animation lAnimation in FAnimations.ToArray())
            {
                if (!lAnimation.destroyed && lAnimation.enabled && lAnimation.gameObject.activeInHierarchy) { lAnimation.Advance(Time.deltaTime); }
            }
            foreach (MonoBehaviour lBehaviour in FBehaviours.ToArray())
            {
                // OnGUI runs once per frame here, while Unity may call it several times in a
                // frame, once for each GUI event.
                if (Runs(lBehaviour) && lBehaviour.started) { Call(lBehaviour, "OnGUI", null); }
            }

            while (FDoomed.Count > 0)
            {
                Object lObj = FDoomed[0];
                FDoomed.RemoveAt(0);
                if (lObj is GameObject) { Remove((GameObject)lObj); }
                else if (!lObj.destroyed)
                {
                    lObj.destroyed = true;
                    ((Component)lObj).gameObject.components.Remove((Component)lObj);
                }
            }
            FBehaviours.RemoveAll(pB => pB.destroyed);
            FAnimations.RemoveAll(pA => pA.destroyed);
            FRoutines.RemoveAll(pR => pR.Owner.destroyed);
            Input.EndFrame();
        }

        private static void Deliver(Action pDelivery)
        {
            if (pDelivery == null) { return; }
            try { pDelivery(); }
            catch (Exception lEx) { Log(lEx.GetType().Name + ": " + lEx.Message + Environment.NewLine + lEx.StackTrace); }
        }

        /// <summary>Delivers a contact as the physics would: OnTriggerEnter when the other collider is a trigger, else OnCollisionEnter.</summary>
        public static void Contact(GameObject pA, GameObject pB)
        {
            Collider lA = pA.collider, lB = pB.collider;
            // Each side is judged only by the other collider's isTrigger, so a trigger hit by a
            // plain collider gets OnCollisionEnter here, whereas Unity sends OnTriggerEnter to
            // both objects when either collider is a trigger.
            if (lB != null) { Send(pA, lB.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", lB.isTrigger ? (object)lB : new Collision(lB)); }
            if (lA != null && !pB.destroyed) { Send(pB, lA.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", lA.isTrigger ? (object)lA : new Collision(lA)); }
        }
    }
}
