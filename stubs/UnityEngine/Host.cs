// Stands in for the Unity engine: the host's handle on the player (frame loop, clock step, paths, input, the scene's objects).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Host
    {
        // Simulated seconds per frame; the clock advances by exactly this much each Step.
        public static float FrameStep = 1f / 30f;

        // The game's Resources folder: Resources.Load("A/B", typeof(TextAsset)) reads A/B.txt, .xml or .bytes under it.
        public static string ResourcesPath = "Resources";

        // Application.persistentDataPath (PlayerPrefs are kept in a file there).
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");

        // Builds a level's objects after Application.LoadLevel has cleared the scene (the host's first scene).
        public static Action<int> LoadLevel;

        public static bool QuitRequested;

        // Forgets every object, coroutine, timer and input; the clock and Random start again.
        public static void Reset()
        {
            Runtime.Reset();
            Time.Reset();
            Random.Reset();
            Screen.Reset();
            Input.EndFrame();
            PlayerPrefs.Forget();
            WWW.ResetPending();
            Resources.Reset();
            Application.s_LoadedLevel = 0;
            Application.s_PendingLevel = -1;
            QuitRequested = false;
        }

        // One frame: FixedUpdate, Start, Update, coroutines, LateUpdate, end of frame, Destroy.
        public static void Step()
        {
            Runtime.Step();
            if (Application.s_PendingLevel >= 0)
            {
                int level = Application.s_PendingLevel;
                Application.s_PendingLevel = -1;
                foreach (GameObject go in Roots())
                    Runtime.DestroyNow(go);
                Application.s_LoadedLevel = level;
                if (LoadLevel != null) LoadLevel(level);
            }
        }

        // The key is down during the next frame.
        public static void PressKey(KeyCode key) { Input.Press(key); }

        // The scene's top-level objects, in creation order.
        public static List<GameObject> Roots()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Runtime.s_Objects)
                if (go.transform.parent == null && go.IsInScene) list.Add(go);
            return list;
        }

        // Every object in the scene, depth first from the roots.
        public static List<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Roots()) Walk(go.transform, list);
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), list);
        }
    }
}
