// Stand-in for the Unity engine (UnityEngine): time, input, screen, camera, application, debug
// log, resources, yields, and the device services (movies, vibration) that print a line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
        /// <summary>Scaled seconds since the start.</summary>
        public static float time;
        public static int frameCount;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum KeyCode { None, Escape }

    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseDrag = 3, Repaint = 7,
        mouseDown = MouseDown, mouseUp = MouseUp, mouseDrag = MouseDrag, repaint = Repaint
    }

    public class Event
    {
        public EventType type = EventType.Repaint;

        /// <summary>The host's mouse event during the frame it is delivered, else a repaint event.</summary>
        public static Event current { get { return Input.frameEvent ?? new Event(); } }
    }

    /// <summary>
    /// Input for the coming frame is set by the host. A finger put down stays down (Stationary) until
    /// it is released; the ended touch is still reported in the frame after its release.
    /// </summary>
    public static class Input
    {
        private static KeyCode FKeyDown;
        private static int FTouchCount;
        private static int FEndedFrames;
        internal static Event frameEvent;

        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];

        public static int touchCount { get { return FTouchCount; } }

        public static bool GetKeyDown(KeyCode pKey) { return FKeyDown == pKey; }

        public static void SetKeyDown(KeyCode pKey) { FKeyDown = pKey; }

        /// <summary>A mouse event at screen pixels, with the one-finger touch it stands for.</summary>
        public static void SetPointer(EventType pType, float pX, float pY)
        {
            mousePosition = new Vector3(pX, pY, 0f);
            frameEvent = new Event { type = pType };
            TouchPhase lPhase = pType == EventType.MouseDown ? TouchPhase.Began : pType == EventType.MouseDrag ? TouchPhase.Moved : TouchPhase.Ended;
            touches = new[] { new Touch { phase = lPhase, position = new Vector2(pX, pY) } };
            FTouchCount = 1;
            FEndedFrames = lPhase == TouchPhase.Ended ? 2 : 0;
        }

        internal static void Reset()
        {
            FKeyDown = KeyCode.None;
            FTouchCount = 0;
            frameEvent = null;
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }

        internal static void EndFrame()
        {
            FKeyDown = KeyCode.None;
            frameEvent = null;
            if (FTouchCount == 0) { return; }
            if (FEndedFrames > 0)
            {
                if (--FEndedFrames == 0) { FTouchCount = 0; touches = new Touch[0]; }
            }
            else { touches[0].phase = TouchPhase.Stationary; }
        }
    }

    public static class Screen
    {
        public static int width = 960;
        public static int height = 640;
        public static float sleepTimeout;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float farClipPlane = 1000f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject lObj in Engine.SceneObjects())
                {
                    if (lObj.tag == "MainCamera" && lObj.activeInHierarchy && lObj.GetComponent<Camera>() != null) { return lObj.GetComponent<Camera>(); }
                }
                return null;
            }
        }

        /// <summary>Orthographic: the screen's height spans twice orthographicSize around the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 pScreen)
        {
            // The camera's rotation is ignored and an orthographic view is assumed; Unity's
            // ScreenToWorldPoint also handles rotated and perspective cameras.
            float lUnit = orthographicSize / (Screen.height / 2f);
            Vector3 lPos = transform.position;
            return new Vector3(lPos.x + (pScreen.x - Screen.width / 2f) * lUnit, lPos.y + (pScreen.y - Screen.height / 2f) * lUnit, lPos.z + pScreen.z);
        }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        /// <summary>Set by the host: Android, IPhonePlayer or LinuxPlayer.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = ".";

        /// <summary>
        /// Logs the URL instead of opening it, unlike Unity.
        /// </summary>
        public static void OpenURL(string pUrl) { Engine.Log("OpenURL " + pUrl); }

        /// <summary>
        /// Logs and raises a flag for the host instead of closing the application, as Unity does in
        /// a player build.
        /// </summary>
        public static void Quit()
        {
            Engine.Log("Quit");
            Engine.quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object pMessage) { Engine.Log(pMessage == null ? "Null" : pMessage.ToString()); }
    }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string pText) { text = pText; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float pSeconds) { seconds = pSeconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true in this stub; in Unity an operation reports done only once it has finished.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    public static class Resources
    {
        /// <summary>The prefab table's template; else Resources/&lt;path&gt;.xml or .txt as a TextAsset; else a blank placeholder.</summary>
        public static Object Load(string pPath) { return Engine.Load(pPath, typeof(GameObject)); }

        public static Object Load(string pPath, Type pType) { return Engine.Load(pPath, pType); }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class Material : Object { }

    public class PhysicMaterial : Object { }

    public class AudioClip : Object { }

    /// <summary>Prints what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public void Play() { Engine.Log(name + " plays " + (clip is null ? "nothing" : clip.name) + (loop ? " (loop)" : string.Empty)); }

        /// <summary>
        /// Empty here, whereas Unity stops the playing clip.
        /// </summary>
        public void Stop() { }

        public void PlayOneShot(AudioClip pClip) { Engine.Log(name + " plays " + pClip.name); }
    }

    public class Renderer : Component
    {
        public Material material;
        public bool enabled = true;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];

        /// <summary>
        /// Both setters ignore their arguments in this stub; Unity applies the colours and widths
        /// to the line.
        /// </summary>
        public void SetColors(Color pStart, Color pEnd) { }
        public void SetWidth(float pStart, float pEnd) { }
        public void SetVertexCount(int pCount) { Array.Resize(ref positions, pCount); }
        public void SetPosition(int pIndex, Vector3 pPosition) { positions[pIndex] = pPosition; }
    }

    public class ParticleEmitter : Component
    {
        public void ClearParticles() { }
    }

    // ---- physics: nothing is simulated; contacts come from the host ---------------------------------

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial material;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    /// <summary>Keeps its settings; AddForce only stores the velocity.</summary>
    public class Rigidbody : Component
    {
        private bool FSleeping;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public Vector3 velocity;

        /// <summary>
        /// Adds the force straight to velocity, with no mass, time step or simulation. Unity
        /// applies a force through the physics step and scales it by mass.
        /// </summary>
        public void AddForce(float pX, float pY, float pZ)
        {
            velocity = velocity + new Vector3(pX, pY, pZ);
            FSleeping = false;
        }

        public void Sleep() { FSleeping = true; }
        public void WakeUp() { FSleeping = false; }
        public bool IsSleeping() { return FSleeping; }
    }

    public class Collision
    {
        public readonly Collider collider;
        public Collision(Collider pCollider) { collider = pCollider; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    // ---- device services -----------------------------------------------------------------------------

    public enum iPhoneMovieControlMode { Full, Minimal, CancelOnTouch, Hidden }

    public enum iPhoneMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class iPhoneUtils
    {
        /// <summary>
        /// Only logs the path and ignores the colour and modes, whereas Unity plays the movie.
        /// </summary>
        public static void PlayMovie(string pPath, Color pBackground, iPhoneMovieControlMode pControl, iPhoneMovieScalingMode pScaling)
        {
            Engine.Log("Movie " + pPath);
        }

        public static void Vibrate() { Engine.Log("Vibrate"); }
    }
}
