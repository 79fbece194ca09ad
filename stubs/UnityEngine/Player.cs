// Stand-in for the Unity player: the scene, the life cycle of scripts (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable), Invoke, coroutines and level loading. The host
// (the example's start, or a test) drives it with Frame() and the other public calls here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
        internal bool endOfFrame;
    }

    public static class Player {
        internal class Call { internal MonoBehaviour owner; internal string method; internal float at; }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Call> s_Invokes = new List<Call>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static bool s_Building;
        static string s_PendingLevel;
        static float s_FixedTime;

        /// <summary>Builds the named level's objects; set by the host.</summary>
        public static Action<string> levelBuilder;
        public static string[] levels = new string[0];
        public static bool quitRequested;

        /// <summary>Unloads everything but DontDestroyOnLoad objects, then builds the level; its
        /// active objects get Awake and OnEnable in creation order once it is built.</summary>
        public static void LoadLevel(string level) {
            foreach (GameObject go in s_Objects.Where(g => !g.transform.m_Parent && !g.m_Persistent).ToArray()) {
                Object.DestroyImmediate(go);
            }
            GameObject[] before = s_Objects.ToArray();
            s_Building = true;
            try {
                levelBuilder(level);
            } finally {
                s_Building = false;
            }
            foreach (GameObject go in s_Objects.Except(before).ToArray()) {
                if (go.activeInHierarchy) foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray()) Wake(mb);
            }
        }

        internal static void RequestLevel(string level) { s_PendingLevel = level; }

        /// <summary>Registers a prefab for Resources.Load; an asset never runs until instantiated.</summary>
        public static void RegisterPrefab(string path, GameObject prefab) {
            MarkAsset(prefab);
            Resources.s_Assets[path] = prefab;
        }

        static void MarkAsset(GameObject go) {
            go.m_InScene = false;
            s_Objects.Remove(go);
            foreach (Transform child in go.transform) MarkAsset(child.gameObject);
        }

        /// <summary>Sets this frame's touches and released keys; they last one frame.</summary>
        public static void SetInput(Touch[] touches, params KeyCode[] keysUp) {
            Input.s_Touches = touches;
            Input.s_KeysUp = keysUp;
        }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Frame(float dt) {
            Time.frameCount++;
            Time.deltaTime = Time.smoothDeltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour mb in Live()) {
                if (!mb.m_Started && mb.m_Live) {
                    mb.m_Started = true;
                    Send(mb, "Start", null);
                }
            }
            for (s_FixedTime += Time.deltaTime; s_FixedTime >= Time.fixedDeltaTime; s_FixedTime -= Time.fixedDeltaTime) {
                Broadcast("FixedUpdate", null);
            }
            Broadcast("Update", null);
            foreach (Call call in s_Invokes.ToArray()) {
                if (!call.owner) {
                    s_Invokes.Remove(call);
                } else if (Time.time >= call.at) {
                    s_Invokes.Remove(call);
                    Send(call.owner, call.method, null);
                }
            }
            Resume(false);
            Broadcast("LateUpdate", null);
            Resume(true);
            SetInput(new Touch[0]);
            if (s_PendingLevel != null) {
                string level = s_PendingLevel;
                s_PendingLevel = null;
                LoadLevel(level);
            }
        }

        public static void Focus(bool focused) { Broadcast("OnApplicationFocus", focused); }

        /// <summary>Ends the game as Unity's player does: OnApplicationQuit, then the prefs are saved.</summary>
        public static void Quit() {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>Empties the world, as a new process would start; the prefs file stays, and
        /// what a test set on the store and ad stand-ins is forgotten.</summary>
        public static void Reset() {
            foreach (GameObject go in s_Objects.Where(g => !g.transform.m_Parent).ToArray()) Object.DestroyImmediate(go);
            s_Invokes.Clear();
            s_Coroutines.Clear();
            Resources.s_Assets.Clear();
            s_PendingLevel = null;
            quitRequested = false;
            Time.time = s_FixedTime = 0;
            Time.timeScale = 1;
            AudioListener.volume = 1;
            Social.localUser = new Social.LocalUser();
            Unibiller.owned.Clear();
            UnityEngine.Advertisements.Advertisement.resultForTest = UnityEngine.Advertisements.ShowResult.Finished;
        }

        static MonoBehaviour[] Live() {
            return s_Objects.SelectMany(g => g.m_Components).OfType<MonoBehaviour>().Where(m => m.m_Live).ToArray();
        }

        static void Broadcast(string method, object value) {
            foreach (MonoBehaviour mb in Live()) {
                if (mb.m_Live) Send(mb, method, value);
            }
        }

        internal static void Changed(GameObject go, bool active) {
            if (!go.m_InScene || s_Building) return;
            foreach (Component c in go.m_Components.ToArray()) {
                if (c is MonoBehaviour mb) {
                    if (active) Wake(mb); else Sleep(mb);
                }
            }
            foreach (Transform child in go.transform) {
                if (child.gameObject.m_ActiveSelf) Changed(child.gameObject, active);
            }
        }

        internal static void Wake(MonoBehaviour mb) {
            if (s_Building || mb.m_Destroyed) return;
            if (!mb.m_Awoken) {
                mb.m_Awoken = true;
                Send(mb, "Awake", null);
            }
            if (mb.enabled && !mb.m_Live && mb.gameObject.activeInHierarchy && !mb.m_Destroyed) {
                mb.m_Live = true;
                Send(mb, "OnEnable", null);
            }
        }

        internal static void Sleep(MonoBehaviour mb) {
            if (mb.m_Live) {
                mb.m_Live = false;
                Send(mb, "OnDisable", null);
            }
        }

        /// <summary>Calls a script's method by name, private ones included; an exception is logged
        /// and the game goes on, as in Unity.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object value) {
            MethodInfo method;
            Type type = mb.GetType();
            if (!s_Methods.TryGetValue((type, name), out method)) {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                s_Methods[(type, name)] = method;
            }
            if (method == null) return false;
            try {
                method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { value });
            } catch (TargetInvocationException e) {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static void Step(Coroutine c) {
            bool more;
            try {
                more = c.routine.MoveNext();
            } catch (Exception e) {
                Debug.LogError(e);
                more = false;
            }
            s_Coroutines.Remove(c);
            if (!more) return;
            c.frame = Time.frameCount;
            c.endOfFrame = c.routine.Current is WaitForEndOfFrame;
            c.until = Time.time + (c.routine.Current is WaitForSeconds w ? w.m_Seconds : 0);
            s_Coroutines.Add(c);
        }

        /// <summary>Resumes the coroutines that are due; a deactivated or destroyed owner stops its own.</summary>
        static void Resume(bool endOfFrame) {
            foreach (Coroutine c in s_Coroutines.ToArray()) {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) {
                    s_Coroutines.Remove(c);
                } else if (c.endOfFrame == endOfFrame && (endOfFrame || (c.frame < Time.frameCount && Time.time >= c.until))) {
                    Step(c);
                }
            }
        }
    }
}
