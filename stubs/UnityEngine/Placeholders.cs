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
            if (!standIn && typeof(MonoBehaviour).IsAssignableFrom(t) && !IsStandIn(t) && SetAtRunTime(f)) return;
            Object cur = f.GetValue(owner) as Object;
            if (!ReferenceEquals(cur, null)) return;
            f.SetValue(owner, Make(owner, t, f.Name));
        }

        // A script's slot for another script that the game's own code fills (a window it loads and keeps) is
        // not wired in the prefab: found by a store into the field anywhere in the game's code, constructors aside.
        static readonly Dictionary<Assembly, HashSet<FieldInfo>> s_Stored = new Dictionary<Assembly, HashSet<FieldInfo>>();
        static Dictionary<short, System.Reflection.Emit.OpCode> s_OpCodes;

        static bool SetAtRunTime(FieldInfo f)
        {
            Assembly asm = f.DeclaringType.Assembly;
            HashSet<FieldInfo> stored;
            if (!s_Stored.TryGetValue(asm, out stored))
            {
                stored = new HashSet<FieldInfo>();
                foreach (Type type in asm.GetTypes())
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
                        CollectStores(m, stored);
                s_Stored[asm] = stored;
            }
            return stored.Contains(f);
        }

        static void CollectStores(MethodInfo m, HashSet<FieldInfo> stored)
        {
            if (s_OpCodes == null)
            {
                s_OpCodes = new Dictionary<short, System.Reflection.Emit.OpCode>();
                foreach (FieldInfo op in typeof(System.Reflection.Emit.OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var code = (System.Reflection.Emit.OpCode)op.GetValue(null);
                    s_OpCodes[code.Value] = code;
                }
            }
            MethodBody body = m.GetMethodBody();
            if (body == null) return;
            byte[] il = body.GetILAsByteArray();
            int i = 0;
            while (i < il.Length)
            {
                short v = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
                System.Reflection.Emit.OpCode code;
                if (!s_OpCodes.TryGetValue(v, out code)) return;
                i += code.Size;
                if (code == System.Reflection.Emit.OpCodes.Stfld)
                {
                    try { stored.Add(m.Module.ResolveField(BitConverter.ToInt32(il, i))); } catch (Exception) { }
                }
                switch (code.OperandType)
                {
                    case System.Reflection.Emit.OperandType.InlineNone: break;
                    case System.Reflection.Emit.OperandType.ShortInlineBrTarget:
                    case System.Reflection.Emit.OperandType.ShortInlineI:
                    case System.Reflection.Emit.OperandType.ShortInlineVar: i += 1; break;
                    case System.Reflection.Emit.OperandType.InlineVar: i += 2; break;
                    case System.Reflection.Emit.OperandType.InlineI8:
                    case System.Reflection.Emit.OperandType.InlineR: i += 8; break;
                    case System.Reflection.Emit.OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
                    default: i += 4; break;
                }
            }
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
