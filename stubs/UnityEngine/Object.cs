// Stand-in for the Unity engine (UnityEngine): the object model the game's scripts run on.
// Only the members that the scripts, the other stubs and the host call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string FName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return FName; } set { FName = value; } }

        public static implicit operator bool(Object pObj) { return !(pObj is null) && !pObj.destroyed; }

        public static bool operator ==(Object pA, Object pB)
        {
            bool lANull = !pA, lBNull = !pB;
            if (lANull || lBNull) { return lANull && lBNull; }
            return ReferenceEquals(pA, pB);
        }

        public static bool operator !=(Object pA, Object pB) { return !(pA == pB); }
        public override bool Equals(object pObj) { return ReferenceEquals(this, pObj); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>
        /// The cast throws for anything but a GameObject, whereas Unity also accepts a component,
        /// clones its whole object and returns the matching component of the clone.
        /// </summary>
        public static Object Instantiate(Object pOriginal) { return Engine.Clone((GameObject)pOriginal); }

        public static Object Instantiate(Object pOriginal, Vector3 pPosition, Quaternion pRotation)
        {
            GameObject lObj = Engine.Clone((GameObject)pOriginal);
            lObj.transform.position = pPosition;
            lObj.transform.rotation = pRotation;
            return lObj;
        }

        /// <summary>Takes effect at the end of the frame; an asset (clip, material) is left alone.</summary>
        public static void Destroy(Object pObj) { Engine.Destroy(pObj); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool isAsset;
        internal bool placeholder;
        private readonly Transform FTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string pName) : this(pName, false) { }

        internal GameObject(string pName, bool pIsAsset)
        {
            name = pName;
            isAsset = pIsAsset;
            FTransform = new Transform();
            FTransform.owner = this;
            components.Add(FTransform);
            if (!pIsAsset) { Engine.roots.Add(FTransform); }
        }

        public Transform transform { get { return FTransform; } }
        public GameObject gameObject { get { return this; } }

        public bool active
        {
            get { return selfActive; }
            set { selfActive = value; if (value) { Engine.Wake(this); } }
        }

        public bool activeInHierarchy
        {
            get { return selfActive && (FTransform.parent is null || FTransform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActiveRecursively(bool pState)
        {
            foreach (GameObject lObj in Engine.Hierarchy(this)) { lObj.selfActive = pState; }
            if (pState) { Engine.Wake(this); }
        }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string pTypeName) { return AddComponent(Engine.FindType(pTypeName)); }

        public Component AddComponent(Type pType)
        {
            Component lComp = (Component)Activator.CreateInstance(pType, true);
            lComp.owner = this;
            components.Add(lComp);
            Engine.Added(lComp);
            return lComp;
        }

        /// <summary>On a placeholder a missing component is added, as the authored prefab would carry it.</summary>
        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(Type pType)
        {
            foreach (Component lComp in components)
            {
                if (!lComp.destroyed && pType.IsInstanceOfType(lComp)) { return lComp; }
            }
            if (placeholder && !pType.IsAbstract && typeof(Component).IsAssignableFrom(pType)) { return AddComponent(pType); }
            return null;
        }

        /// <summary>The components of type T it has; never adds one.</summary>
        public T[] GetComponents<T>() where T : class { return components.Where(pC => !pC.destroyed).OfType<T>().ToArray(); }

        /// <summary>
        /// A message with no receiving method is skipped silently here, unlike Unity, where
        /// SendMessage and BroadcastMessage by default log an error when nothing receives the
        /// message.
        /// </summary>
        public void SendMessage(string pMethod) { Engine.Send(this, pMethod, null); }

        public void BroadcastMessage(string pMethod)
        {
            foreach (GameObject lObj in Engine.Hierarchy(this))
            {
                if (lObj.activeInHierarchy) { Engine.Send(lObj, pMethod, null); }
            }
        }

        /// <summary>The first active object of that name; with none, a blank placeholder at the root.</summary>
        public static GameObject Find(string pName)
        {
            foreach (Transform lRoot in Engine.roots.ToArray())
            {
                foreach (GameObject lObj in Engine.Hierarchy(lRoot.gameObject))
                {
                    if (lObj.name == pName && lObj.activeInHierarchy) { return lObj; }
                }
            }
            // Unity's GameObject.Find returns null when no active object has the name; here a new
            // placeholder root is returned and stays in the scene.
            GameObject lNew = new GameObject(pName);
            lNew.placeholder = true;
            return lNew;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public Collider collider { get { return owner.collider; } }

        public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
        public void SendMessage(string pMethod) { owner.SendMessage(pMethod); }
        public void BroadcastMessage(string pMethod) { owner.BroadcastMessage(pMethod); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator pRoutine) { return Engine.StartCoroutine(this, pRoutine); }

        /// <summary>Calls the named method on this script now (the stand-in has no delays).</summary>
        public void Invoke(string pMethod, float pTime) { Engine.Call(this, pMethod, null); }
    }

    /// <summary>Positions are plain values: local and world are the same, with no hierarchy maths.</summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform FParent;

        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get { return position; } set { position = value; } }

        public Transform parent
        {
            get { return FParent; }
            set
            {
                // The scripts set a transform's parent to itself; Unity ignores that.
                if (ReferenceEquals(value, this) || ReferenceEquals(value, FParent)) { return; }
                if (FParent is null) { Engine.roots.Remove(this); } else { FParent.children.Remove(this); }
                FParent = value;
                if (value is null) { if (!gameObject.isAsset) { Engine.roots.Add(this); } }
                else { value.children.Add(this); }
            }
        }

        /// <summary>Takes an "a/b" path; on a placeholder a missing child is made as a blank placeholder.</summary>
        public Transform Find(string pPath)
        {
            Transform lNode = this;
            foreach (string lName in pPath.Split('/'))
            {
                Transform lNext = null;
                foreach (Transform lChild in lNode.children)
                {
                    if (!lChild.destroyed && lChild.name == lName) { lNext = lChild; break; }
                }
                if (lNext is null)
                {
                    if (!lNode.gameObject.placeholder) { return null; }
                    GameObject lObj = new GameObject(lName, lNode.gameObject.isAsset);
                    lObj.placeholder = true;
                    lObj.transform.parent = lNode;
                    lNext = lObj.transform;
                }
                lNode = lNext;
            }
            return lNode;
        }

        public Transform FindChild(string pPath) { return Find(pPath); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
