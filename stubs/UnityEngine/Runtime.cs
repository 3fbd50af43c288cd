// Stands in for the Unity engine: the player loop (lifecycle messages by name, frame order, deferred Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static partial class Runtime
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();

        internal static void Reset()
        {
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingDestroy.Clear();
            Coroutines.Reset();
        }

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            if (!mb.m_Registered)
            {
                mb.m_Registered = true;
                s_Behaviours.Add(mb);
            }
            Refresh(mb);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's state.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            GameObject go = mb.gameObject;
            bool active = go.IsInScene && go.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, "Awake");
                if (mb.m_Destroyed) return;
                active = go.IsInScene && go.activeInHierarchy;
            }
            bool live = active && mb.m_Enabled;
            if (live && !mb.m_Live)
            {
                mb.m_Live = true;
                Messages.Call(mb, "OnEnable");
            }
            else if (!live && mb.m_Live)
            {
                mb.m_Live = false;
                Messages.Call(mb, "OnDisable");
            }
            if (!active) Coroutines.StopAll(mb);
        }

        // Runs the lifecycle for a changed subtree (activation, new parent, new copy).
        internal static void Activate(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
                Added(c);
            foreach (Transform t in go.transform.m_Children.ToArray())
                Activate(t.gameObject);
        }

        internal static void QueueDestroy(Object obj)
        {
            s_PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                var objects = new List<GameObject>();
                Subtree(go, objects);
                var behaviours = new List<MonoBehaviour>();
                foreach (GameObject g in objects)
                    foreach (Component c in g.m_Components)
                        if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
                foreach (MonoBehaviour mb in behaviours)
                    if (mb.m_Live) { mb.m_Live = false; Messages.Call(mb, "OnDisable"); }
                foreach (MonoBehaviour mb in behaviours)
                {
                    Coroutines.StopAll(mb);
                    if (mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, "OnDestroy");
                }
                Transform t = go.transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
                foreach (GameObject g in objects)
                {
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                    g.m_Destroyed = true;
                }
                s_Behaviours.RemoveAll(x => x.m_Destroyed);
                s_Objects.RemoveAll(x => x.m_Destroyed);
            }
            else if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
                    return;
                }
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.m_Live) { mb.m_Live = false; Messages.Call(mb, "OnDisable"); }
                    Coroutines.StopAll(mb);
                    if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                    s_Behaviours.Remove(mb);
                }
                comp.gameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.transform.m_Children)
                Subtree(t.gameObject, list);
        }

        internal static void ProcessDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] due = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in due) DestroyNow(o);
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Live && !mb.m_Destroyed) yield return mb;
        }

        // One frame, in Unity's order.
        internal static void Step()
        {
            // Every frame is one fixed step that sends only FixedUpdate, Start, Update and
            // LateUpdate plus coroutine resumes. Unlike Unity, there are no physics, rendering or
            // OnGUI callbacks.
            Time.Advance();
            WWW.CompletePending();
            // FixedUpdate runs exactly once per frame here, just before Update. In Unity it runs
            // zero or more times per frame on a fixed timestep.
            foreach (MonoBehaviour mb in Live()) if (mb.m_Started) Messages.Call(mb, "FixedUpdate");
            Coroutines.Resume(Coroutines.Phase.FixedUpdate);
            RunStarts();
            foreach (MonoBehaviour mb in Live()) if (mb.m_Started && mb.m_Live) Messages.Call(mb, "Update");
            Coroutines.Resume(Coroutines.Phase.Update);
            RunStarts();
            foreach (MonoBehaviour mb in Live()) if (mb.m_Started && mb.m_Live) Messages.Call(mb, "LateUpdate");
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            ProcessDestroys();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in Live())
                {
                    if (mb.m_Started || !mb.m_Live) continue;
                    mb.m_Started = true;
                    again = true;
                    object r = Messages.Call(mb, "Start");
                    IEnumerator e = r as IEnumerator;
                    if (e != null && mb.m_Live) Coroutines.Start(mb, e);
                }
            }
        }
    }

    // Messages found by name on a script, as Unity does: any access level, declared on the class or a base.
    static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (s_Cache.TryGetValue(key, out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            found = list.ToArray();
            s_Cache[key] = found;
            return found;
        }

        static MethodInfo Pick(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo none = null;
            foreach (MethodInfo m in Find(mb.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (none == null) none = m; continue; }
                Type pt = ps[0].ParameterType;
                if (hasArg && (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg))) return m;
                if (!hasArg && ps[0].IsOptional) return m;
            }
            return none;
        }

        static object Run(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // A lifecycle message (Awake, Start, Update ...).
        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Pick(mb, name, null, false);
            return m == null ? null : Run(mb, m, Type.Missing);
        }

        internal static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo m = Pick(mb, name, arg, hasArg);
            if (m == null) return null;
            return Run(mb, m, m.GetParameters().Length == 1 && !hasArg ? Type.Missing : arg);
        }

        // SendMessage: every script on an active object that has the method; coroutine methods start as coroutines.
        internal static bool Send(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = Pick(mb, name, arg, true);
                if (m == null) continue;
                received = true;
                IEnumerator e = Run(mb, m, arg) as IEnumerator;
                if (e != null) Coroutines.Start(mb, e);
            }
            return received;
        }
    }
}
