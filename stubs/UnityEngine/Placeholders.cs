// Stands in for the Unity engine: blank prefabs, whose scripts get their serialized reference fields filled as a prefab wires them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Placeholders
    {
        // One length for every array of objects: covers the highest constant index the game uses on such fields (14).
        internal const int ArrayLength = 15;

        // Components whose fields are being filled, outermost first: a field of such a type points back at it.
        static readonly List<Component> s_Filling = new List<Component>();

        internal static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_Asset = true;
            go.m_Placeholder = true;
            return go;
        }

        internal static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform)
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        static bool IsStandIn(Type t)
        {
            string n = t.Assembly.GetName().Name;
            return n == "UnityEngine" || n == "NGUI" || n == "Plugins";
        }

        internal static void Fill(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            s_Filling.Add(c);
            try
            {
                foreach (FieldInfo f in Cloner.AllFields(c.GetType()))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                    FillField(c, f);
                }
            }
            finally
            {
                s_Filling.Remove(c);
            }
        }

        static bool Fillable(Type t, bool standIn)
        {
            if (standIn) return typeof(Component).IsAssignableFrom(t) && t != typeof(Transform);
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        }

        static void FillField(Component owner, FieldInfo f)
        {
            Type t = f.FieldType;
            bool standIn = IsStandIn(f.DeclaringType);
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                if (!Fillable(e, standIn)) return;
                Array a = (Array)f.GetValue(owner);
                if (a == null || a.Length == 0)
                {
                    a = Array.CreateInstance(e, ArrayLength);
                    f.SetValue(owner, a);
                }
                for (int i = 0; i < a.Length; i++)
                    if (a.GetValue(i) == null) a.SetValue(Make(owner, e, f.Name), i);
                return;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                // a serialized list is never missing
                if (Fillable(t.GetGenericArguments()[0], standIn) && f.GetValue(owner) == null)
                    f.SetValue(owner, Activator.CreateInstance(t));
                return;
            }
            if (!Fillable(t, standIn)) return;
            Object cur = f.GetValue(owner) as Object;
            if (!ReferenceEquals(cur, null)) return;
            f.SetValue(owner, Make(owner, t, f.Name));
        }

        static Object Make(Component owner, Type t, string name)
        {
            for (int i = s_Filling.Count - 1; i >= 0; i--)
                if (t.IsInstanceOfType(s_Filling[i])) return s_Filling[i];
            if (t != typeof(GameObject) && t != typeof(Transform) && !CanAdd(t)) return null;
            GameObject child = new GameObject(name);
            child.m_Placeholder = true;
            child.transform.AttachTo(owner.transform);
            if (t == typeof(GameObject)) return child;
            if (t == typeof(Transform)) return child.transform;
            return child.AddComponent(t);
        }
    }
}
