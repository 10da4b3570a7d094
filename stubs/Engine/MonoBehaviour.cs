// Stand-in for UnityEngine.MonoBehaviour and coroutines: Awake, Start and Update found by name
// (private ones too), StartCoroutine by enumerator or by method name, StopCoroutine by name,
// StopAllCoroutines, WaitForSeconds in game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        internal MethodInfo Message(string method)
        {
            string key = GetType().FullName + "." + method;
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = m;
            }
            return m;
        }

        internal void Call(string method)
        {
            MethodInfo m = Message(method);
            if (m == null) return;
            try
            {
                m.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.Fail(e.InnerException);
            }
        }

        internal void WakeUp()
        {
            if (awoken || destroyed) return;
            awoken = true;
            Call("Awake");
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(new Coroutine(this, routine, null));
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = null;
            for (Type t = GetType(); m == null && t != null; t = t.BaseType)
                m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return Begin(new Coroutine(this, (IEnumerator)m.Invoke(this, null), methodName));
        }

        Coroutine Begin(Coroutine c)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return c;
            }
            coroutines.Add(c);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines)
                if (c.methodName == methodName) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        internal int resumeFrame;
        internal int lastStep = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        /// Runs to the next yield and works out the frame to resume on.
        internal void Step()
        {
            lastStep = EngineHost.frame;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                EngineHost.Fail(e);
                more = false;
            }
            if (!more)
            {
                done = true;
                owner.coroutines.Remove(this);
                return;
            }
            // Any yielded value other than WaitForSeconds, a Coroutine or an AsyncOperation
            // included, resumes on the next frame, whereas Unity waits until a yielded Coroutine
            // or AsyncOperation has finished.
            int frames = 1;
            if (routine.Current is WaitForSeconds wait)
                frames = Math.Max(1, (int)Math.Ceiling(wait.seconds * EngineHost.FramesPerSecond - 1e-3));
            resumeFrame = EngineHost.frame + frames;
        }
    }
}
