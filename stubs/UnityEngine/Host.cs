// Stand-in for Unity's player: the host side of the engine (frames, scenes, time, device events), called by exemplo/ and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine {

    public static class Host {
        internal static readonly List<string> logs = new List<string>();
        internal static readonly List<string> urls = new List<string>();

        public static string Version { get; set; } = "1.0";
        public static List<string> Logs { get { return logs; } }
        public static List<string> OpenedUrls { get { return urls; } }
        public static bool Quit { get { return Engine.quitRequested; } }

        // Fresh engine: every object, scene, coroutine, invoke, log, key and setting forgotten.
        public static void Reset(string dataFolder) {
            Engine.ResetAll();
            SceneManager.Reset();
            lock (logs) logs.Clear();
            lock (urls) urls.Clear();
            Input.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            WWW.ResetClient();
            Application.SetFolders(dataFolder);
        }

        public static void RegisterScene(string name, Action build) {
            SceneManager.scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void RunFrame() { Engine.RunFrame(); }

        public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 30f) {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (true) {
                if (condition()) return true;
                if (Engine.quitDone || watch.Elapsed.TotalSeconds > timeoutSeconds) return false;
                Engine.RunFrame();
                Thread.Sleep(5);
            }
        }

        public static void AdvanceTime(float seconds) {
            Engine.offset += seconds;
            Engine.frameTime += seconds;
        }

        public static void Post(Action action) { Engine.posted.Enqueue(action); }

        public static void PostAfterFrames(int frames, Action action) {
            lock (Engine.later) Engine.later.Add(new KeyValuePair<int, Action>(Engine.frame + Math.Max(1, frames), action));
        }

        public static void Focus(bool hasFocus) { Engine.Broadcast("OnApplicationFocus", hasFocus); }
        public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }
        public static void PressKey(KeyCode key) { Input.Press(key); }
        public static void SetLocation(bool enabled, float latitude, float longitude) { Input.location.Set(enabled, latitude, longitude); }

        // A GameObject outside every scene: inactive, kept across loads, copied by Instantiate.
        public static GameObject Prefab(string name) {
            var g = new GameObject(name);
            g.prefab = true;
            g.activeSelfValue = false;
            return g;
        }

        // Adds T and gives its unset public fields fresh child objects (see the field rules in FillFields).
        public static T Fill<T>(GameObject go) where T : Component {
            var c = (T)Engine.AddComponent(go, typeof(T), true);
            FillFields(c, go, 0);
            Engine.Refresh(c);
            return c;
        }

        static void FillFields(object target, GameObject go, int depth) {
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                object v = f.GetValue(target);
                Type t = f.FieldType;
                if (t.IsArray && t.GetArrayRank() == 1) {
                    var arr = (Array)v;
                    if (arr == null) { f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0)); continue; }
                    for (int i = 0; i < arr.Length; i++)
                        if (arr.GetValue(i) == null) arr.SetValue(Make(t.GetElementType(), f.Name + " " + i, go, depth), i);
                } else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                    if (v == null) { f.SetValue(target, Activator.CreateInstance(t)); continue; }
                    var list = (IList)v;
                    for (int i = 0; i < list.Count; i++)
                        if (list[i] == null) list[i] = Make(t.GetGenericArguments()[0], f.Name + " " + i, go, depth);
                } else if (v == null || (v is Object o && o == null)) {
                    object made = Make(t, f.Name, go, depth);
                    if (made != null) f.SetValue(target, made);
                }
            }
        }

        static object Make(Type t, string name, GameObject go, int depth) {
            if (t == typeof(GameObject)) return Child(name, go);
            if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) {
                GameObject child = Child(name, go);
                if (!typeof(UI.Selectable).IsAssignableFrom(t)) return child.AddComponent(t);
                // A selectable comes with its Image as target graphic, as the editor makes it.
                var image = child.AddComponent<UI.Image>();
                var sel = (UI.Selectable)child.AddComponent(t);
                sel.image = image;
                return sel;
            }
            if (Engine.IsPlainSerializableClass(t) && depth < 10) {
                object n = Activator.CreateInstance(t, true);
                FillFields(n, go, depth + 1);
                return n;
            }
            return null;
        }

        static GameObject Child(string name, GameObject parent) {
            var g = new GameObject(name);
            g.transform.parentValue = parent.transform;
            parent.transform.children.Add(g.transform);
            return g;
        }
    }
}
