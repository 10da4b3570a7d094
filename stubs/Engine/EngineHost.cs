// Stand-in for the Unity player loop, for the host program (player/) to drive: one call a frame
// runs the mouse edges, Starts, Updates, coroutines, pending destroys and then the clock; scene
// loading hands the building of a scene to the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const int FramesPerSecond = 60;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static int frame;
        internal static bool loading;
        static string sceneToLoad;

        /// Where the engine's prints go (Debug.Log, sounds, store and ads calls).
        public static Action<string> Output = Console.WriteLine;
        /// Builds a scene by name; the host sets it.
        public static Action<string> SceneBuilder;
        public static bool QuitRequested { get; internal set; }
        /// Exceptions thrown by the scripts, which the engine logs and survives, as Unity does.
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static void Print(string line)
        {
            Output?.Invoke(line);
        }

        internal static void Fail(Exception e)
        {
            Errors.Add(e);
            Print("EXCEPTION " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// Every live object, in the order made.
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(o => !o.destroyed); }
        }

        /// Clears everything: objects, prefs, the clock and the input, for a new session.
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Errors.Clear();
            PlayerPrefs.DeleteAll();
            frame = 0;
            sceneToLoad = null;
            QuitRequested = false;
            loading = false;
            Input.Set(Vector3.zero, false, false);
            Purchasing.StoreStandIn.ApprovePurchases(false);
            YManager.VideoStandIn(false);
        }

        /// Has the host build a scene; nothing wakes until it is built, then what is active wakes, as
        /// in a loaded scene.
        public static void Load(string name)
        {
            loading = true;
            SceneBuilder(name);
            loading = false;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) GameObject.Wake(go);
        }

        internal static void LoadScene(string name)
        {
            sceneToLoad = name;
        }

        public static void Frame()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                mb.Call("Start");
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.Call("Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.lastStep == frame || c.resumeFrame > frame) continue;
                c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            DestroyPending();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parent == null && !go.keptOnLoad) pendingDestroy.Add(go);
                DestroyPending();
                Print("scene loaded: " + name);
                Load(name);
            }
            frame++;
            Input.Set(Input.mousePosition, false, false);
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    if (o is GameObject go) go.DestroyNow();
                    else if (o is Component c && !c.destroyed)
                    {
                        if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                    }
                    else o.destroyed = true;
                }
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }
    }
}
