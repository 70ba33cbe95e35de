// Stand-in for the Unity engine (UnityEngine): vectors, rotations, colours, maths, a seedable
// Random and animation curves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float pX, float pY) { x = pX; y = pY; }
        public static implicit operator Vector3(Vector2 pV) { return new Vector3(pV.x, pV.y, 0f); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float pX, float pY, float pZ) { x = pX; y = pY; z = pZ; }
        public Vector3(float pX, float pY) : this(pX, pY, 0f) { }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public static Vector3 operator +(Vector3 pA, Vector3 pB) { return new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z); }
        public static Vector3 operator -(Vector3 pA, Vector3 pB) { return new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z); }
        public static Vector3 operator *(Vector3 pA, float pF) { return new Vector3(pA.x * pF, pA.y * pF, pA.z * pF); }
        public static bool operator ==(Vector3 pA, Vector3 pB) { return pA.x == pB.x && pA.y == pB.y && pA.z == pB.z; }
        public static bool operator !=(Vector3 pA, Vector3 pB) { return !(pA == pB); }
        public override bool Equals(object pObj) { return pObj is Vector3 && this == (Vector3)pObj; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
    }

    /// <summary>Keeps the Euler angles it was made from.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(float pX, float pY, float pZ) { return new Quaternion { eulerAngles = new Vector3(pX, pY, pZ) }; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float pR, float pG, float pB, float pA) { r = pR; g = pG; b = pB; a = pA; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
    }

    public static class Mathf
    {
        public static float Pow(float pF, float pP) { return (float)Math.Pow(pF, pP); }
        public static float Sqrt(float pF) { return (float)Math.Sqrt(pF); }
        public static float Round(float pF) { return (float)Math.Round(pF, MidpointRounding.ToEven); }
        public static int RoundToInt(float pF) { return (int)Math.Round(pF, MidpointRounding.ToEven); }
        public static float Abs(float pF) { return Math.Abs(pF); }
        public static float Max(float pA, float pB) { return Math.Max(pA, pB); }
        public static int Min(int pA, int pB) { return Math.Min(pA, pB); }
        public static float Min(float pA, float pB) { return Math.Min(pA, pB); }
        public static float Clamp(float pF, float pMin, float pMax) { return Math.Max(pMin, Math.Min(pMax, pF)); }
    }

    public static class Random
    {
        private static System.Random FRandom = new System.Random();

        /// <summary>Seeds the generator (the tests set it).</summary>
        public static int seed { set { FRandom = new System.Random(value); } }

        /// <summary>Excludes the maximum; with min above max the value lies in (max, min].</summary>
        public static int Range(int pMin, int pMax)
        {
            if (pMin == pMax) { return pMin; }
            return pMin < pMax ? FRandom.Next(pMin, pMax) : pMin - FRandom.Next(0, pMin - pMax);
        }

        /// <summary>
        /// NextDouble is below 1, so pMax itself is never returned, unlike Unity, whose float Range
        /// may return the maximum.
        /// </summary>
        public static float Range(float pMin, float pMax) { return pMin + (float)FRandom.NextDouble() * (pMax - pMin); }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float pTime, float pValue) { time = pTime; value = pValue; }
    }

    /// <summary>Evaluated linearly between its keys.</summary>
    public class AnimationCurve
    {
        private readonly List<Keyframe> FKeys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] pKeys) { foreach (Keyframe lKey in pKeys) { AddKey(lKey); } }

        public static AnimationCurve Linear(float pTimeStart, float pValueStart, float pTimeEnd, float pValueEnd)
        {
            return new AnimationCurve(new Keyframe(pTimeStart, pValueStart), new Keyframe(pTimeEnd, pValueEnd));
        }

        public static AnimationCurve EaseInOut(float pTimeStart, float pValueStart, float pTimeEnd, float pValueEnd)
        {
            // Unity's EaseInOut gives an S-shaped curve with flat tangents at both ends; this stub
            // returns a straight line.
            return Linear(pTimeStart, pValueStart, pTimeEnd, pValueEnd);
        }

        public int AddKey(Keyframe pKey)
        {
            // A key at a time already present is inserted after the existing one, while Unity's
            // AddKey rejects it and returns -1.
            int lIndex = FKeys.FindIndex(pK => pK.time > pKey.time);
            if (lIndex < 0) { lIndex = FKeys.Count; }
            FKeys.Insert(lIndex, pKey);
            return lIndex;
        }

        public float length { get { return FKeys.Count == 0 ? 0f : FKeys[FKeys.Count - 1].time; } }

        public float Evaluate(float pTime)
        {
            if (FKeys.Count == 0) { return 0f; }
            if (pTime <= FKeys[0].time) { return FKeys[0].value; }
            for (int i = 1; i < FKeys.Count; i++)
            {
                if (pTime <= FKeys[i].time)
                {
                    Keyframe lA = FKeys[i - 1], lB = FKeys[i];
                    return lA.value + (lB.value - lA.value) * (pTime - lA.time) / (lB.time - lA.time);
                }
            }
            return FKeys[FKeys.Count - 1].value;
        }
    }
}
