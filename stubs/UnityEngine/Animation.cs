// Stand-in for the Unity engine (UnityEngine): legacy Animation with clips built at run time.
// A playing state advances by deltaTime x speed, applies its localPosition / localScale curves,
// sends each event's function once its time passes, and stops at its end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        internal readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void ClearCurves() { curves.Clear(); }

        /// <summary>
        /// This stub keys curves only by property name and ignores the path and type. Advance
        /// always moves this object's own transform. Unity would animate the object at the relative
        /// path.
        /// </summary>
        public void SetCurve(string pRelativePath, Type pType, string pPropertyName, AnimationCurve pCurve) { curves[pPropertyName] = pCurve; }

        public void AddEvent(AnimationEvent pEvent) { events.Add(pEvent); }

        public float length
        {
            get { return Math.Max(curves.Values.Select(pC => pC.length).DefaultIfEmpty(0f).Max(), events.Select(pE => pE.time).DefaultIfEmpty(0f).Max()); }
        }

        internal AnimationClip Copy()
        {
            AnimationClip lCopy = new AnimationClip { name = name };
            foreach (KeyValuePair<string, AnimationCurve> lCurve in curves) { lCopy.curves[lCurve.Key] = lCurve.Value; }
            lCopy.events.AddRange(events);
            return lCopy;
        }
    }

    public class AnimationState
    {
        public string name;
        public float time;
        public float speed = 1f;
        public bool enabled;
        internal AnimationClip clip;
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> FStates = new List<AnimationState>();

        /// <summary>The clip that Play() without a name plays.</summary>
        public AnimationClip clip;

        public void AddClip(AnimationClip pClip, string pName)
        {
            RemoveClip(pName);
            AnimationClip lCopy = pClip.Copy();
            lCopy.name = pName;
            FStates.Add(new AnimationState { name = pName, clip = lCopy });
            if (clip is null) { clip = lCopy; }
        }

        public AnimationClip GetClip(string pName)
        {
            AnimationState lState = FStates.FirstOrDefault(pS => pS.name == pName);
            return lState == null ? null : lState.clip;
        }

        public void RemoveClip(string pName) { FStates.RemoveAll(pS => pS.name == pName); }

        public bool Play() { return clip is null ? false : Play(clip.name); }

        public bool Play(string pName)
        {
            AnimationState lState = FStates.FirstOrDefault(pS => pS.name == pName);
            if (lState == null) { return false; }
            lState.time = 0f;
            lState.enabled = true;
            return true;
        }

        public void Stop() { foreach (AnimationState lState in FStates) { lState.enabled = false; } }

        public bool isPlaying { get { return FStates.Any(pS => pS.enabled); } }

        /// <summary>On a placeholder an unknown name gives a blank state.</summary>
        public AnimationState this[string pName]
        {
            get
            {
                AnimationState lState = FStates.FirstOrDefault(pS => pS.name == pName);
                return lState ?? (gameObject.placeholder ? new AnimationState { name = pName } : null);
            }
        }

        public IEnumerator GetEnumerator() { return FStates.ToArray().GetEnumerator(); }

        internal void CopyFrom(Animation pSource)
        {
            foreach (AnimationState lState in pSource.FStates) { AddClip(lState.clip, lState.name); }
            clip = pSource.clip is null ? null : GetClip(pSource.clip.name);
        }

        internal void Advance(float pDelta)
        {
            foreach (AnimationState lState in FStates.ToArray())
            {
                if (!lState.enabled) { continue; }
                float lFrom = lState.time;
                lState.time += pDelta * lState.speed;
                AnimationClip lClip = lState.clip;
                float lAt = Math.Min(lState.time, lClip.length);
                Transform lTr = transform;
                Vector3 lPos = lTr.localPosition, lScale = lTr.localScale;
                AnimationCurve lCurve;
                // Only localPosition x, y and z and localScale x and y are applied. In Unity, a
                // clip's curves drive any property they name.
                if (lClip.curves.TryGetValue("localPosition.x", out lCurve)) { lPos.x = lCurve.Evaluate(lAt); }
                if (lClip.curves.TryGetValue("localPosition.y", out lCurve)) { lPos.y = lCurve.Evaluate(lAt); }
                if (lClip.curves.TryGetValue("localPosition.z", out lCurve)) { lPos.z = lCurve.Evaluate(lAt); }
                if (lClip.curves.TryGetValue("localScale.x", out lCurve)) { lScale.x = lCurve.Evaluate(lAt); }
                if (lClip.curves.TryGetValue("localScale.y", out lCurve)) { lScale.y = lCurve.Evaluate(lAt); }
                lTr.localPosition = lPos;
                lTr.localScale = lScale;
                if (lState.time >= lClip.length) { lState.enabled = false; }
                foreach (AnimationEvent lEvent in lClip.events.ToArray())
                {
                    if ((lEvent.time > lFrom || (lFrom == 0f && lEvent.time == 0f)) && lEvent.time <= lState.time)
                    {
                        Engine.Send(gameObject, lEvent.functionName, null);
                    }
                }
            }
        }
    }
}
