// Stand-in for the Unity player's loop, which the engine keeps to itself: scenes registered
// as builders by name, loading, Awake / Start / Update, coroutines stepped every frame in
// simulated time, and quitting. The console player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> Roots = new List<GameObject>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static bool building;
        static string pendingScene;
        static AsyncOperation pendingOperation;
        internal static double Now;

        public static float FrameTime = 1f / 30f;

        public static void RegisterScene(string name, Action builder)
        {
            scenes[name] = builder;
        }

        // Destroys every object not kept by DontDestroyOnLoad, builds the scene, then wakes it.
        public static void LoadScene(string name)
        {
            foreach (GameObject go in Roots.ToArray())
            {
                if (!go.keepOnLoad)
                {
                    Object.Destroy(go);
                }
            }
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in Roots.ToArray())
            {
                Awaken(go);
            }
        }

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingOperation = operation;
        }

        // Ends every object of the run, as a new process of the player would start with none.
        public static void Reset()
        {
            foreach (GameObject go in Roots.ToArray())
            {
                Object.Destroy(go);
            }
            pendingScene = null;
            Now = 0;
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in Roots.ToArray())
            {
                Collect(root.transform, all);
            }
            return all;
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform child in t.children)
            {
                Collect(child, all);
            }
        }

        static List<MonoBehaviour> Behaviours(bool activeOnly)
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects())
            {
                if (activeOnly && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed)
                    {
                        found.Add(mb);
                    }
                }
            }
            return found;
        }

        // Calls Awake once on each active component of the object's tree.
        internal static void Awaken(GameObject go)
        {
            if (building || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        static object Call(MonoBehaviour mb, string method)
        {
            // Only Awake, Start, Update and OnApplicationQuit are ever sent. Unity also sends
            // OnEnable, OnDisable, OnDestroy, LateUpdate and the physics messages, which never run
            // here.
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log("Exception in " + mb.GetType().Name + "." + method + ": " + e.InnerException);
                return null;
            }
        }

        // One frame: a requested scene load, then Start, Update and the coroutines.
        public static void Frame()
        {
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation operation = pendingOperation;
                pendingScene = null;
                LoadScene(name);
                if (operation != null)
                {
                    operation.isDone = true;
                }
            }
            Now += FrameTime;
            Time.deltaTime = FrameTime;
            List<MonoBehaviour> active = Behaviours(true);
            foreach (MonoBehaviour mb in active)
            {
                if (!mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour mb in active)
            {
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "Update");
                }
            }
            foreach (MonoBehaviour mb in Behaviours(false))
            {
                foreach (Coroutine c in mb.routines.ToArray())
                {
                    if (mb.destroyed || !mb.gameObject.activeInHierarchy)
                    {
                        c.done = true;
                    }
                    if (!c.done && Ready(c))
                    {
                        Step(mb, c);
                    }
                }
                mb.routines.RemoveAll(c => c.done);
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours(false))
            {
                Call(mb, "OnApplicationQuit");
            }
        }

        // The names of the coroutines still running, by their method.
        public static List<string> RunningCoroutines()
        {
            List<string> names = new List<string>();
            foreach (MonoBehaviour mb in Behaviours(false))
            {
                foreach (Coroutine c in mb.routines)
                {
                    if (!c.done)
                    {
                        names.Add(c.method);
                    }
                }
            }
            return names;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            string typeName = body.GetType().Name;
            int end = typeName.IndexOf('>');
            Coroutine c = new Coroutine();
            c.body = body;
            c.name = name;
            c.method = name ?? (end > 1 ? typeName.Substring(1, end - 1) : typeName);
            owner.routines.Add(c);
            Step(owner, c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            WWW www = c.waitingOn as WWW;
            AsyncOperation operation = c.waitingOn as AsyncOperation;
            if (www != null)
            {
                return www.isDone;
            }
            if (operation != null)
            {
                return operation.isDone;
            }
            return Now >= c.resumeAt;
        }

        static void Step(MonoBehaviour owner, Coroutine c)
        {
            try
            {
                if (!c.body.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log("Exception in coroutine " + owner.GetType().Name + "." + c.method + ": " + e);
                c.done = true;
                return;
            }
            c.waitingOn = c.body.Current;
            WaitForSeconds wait = c.waitingOn as WaitForSeconds;
            // Apart from WWW and AsyncOperation, which Ready checks, only WaitForSeconds sets a
            // delay. Null, WaitForEndOfFrame and a yielded Coroutine all resume next frame. Unity
            // resumes WaitForEndOfFrame at the end of the same frame and waits for a yielded
            // Coroutine to finish.
            c.resumeAt = wait != null ? Now + wait.seconds - 1e-6 : Now + FrameTime / 2;
        }
    }
}
