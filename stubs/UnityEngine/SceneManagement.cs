// Stand-in for UnityEngine.SceneManagement: scenes registered by the host, loaded at the end of a frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {

    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        readonly string sceneName;
        readonly int index;
        internal Scene(string name, int index) { sceneName = name; this.index = index; }
        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
    }

    public static class SceneManager {
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static object pending;       // name or build index of the scene to load at the end of the frame
        static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { pending = sceneName; }
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

        internal static void Reset() { scenes.Clear(); pending = null; active = default(Scene); sceneLoaded = null; }

        internal static void LoadPending() {
            object which = pending;
            pending = null;
            int index = -1;
            // Only an exact name matches in this stub; Unity also accepts a scene's path.
            if (which is int i) index = i;
            else for (int k = 0; k < scenes.Count; k++) if (scenes[k].Key == (string)which) { index = k; break; }
            if (index < 0 || index >= scenes.Count) {
                Debug.LogError("Scene '" + which + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in Engine.LiveObjects())
                if (g.transform.parent == null && !g.keep && !g.prefab && !g.destroyed) Engine.DestroyNow(g);
            active = new Scene(scenes[index].Key, index);
            Engine.building++;
            try {
                scenes[index].Value();
            } catch (Exception e) {
                Engine.LogException(e);
            } finally {
                Engine.building--;
            }
            Engine.WakeDeferred();
            var handler = sceneLoaded;
            if (handler != null) Engine.Safe(() => handler(active, LoadSceneMode.Single));
        }
    }
}
