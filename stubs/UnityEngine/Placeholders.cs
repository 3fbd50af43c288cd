// Stands in for the Unity engine: blank prefabs, whose scripts get their serialized reference fields filled as a prefab wires them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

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

        // A prefab named after a script that derives from the asked one holds that script (Hero1 asked for as MainHero).
        internal static Type ScriptOf(string name, Type type)
        {
            Type named = type.Assembly.GetType(name, false);
            return named != null && named.IsSubclassOf(type) && CanAdd(named) ? named : type;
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
                string part;
                if (s_Parts.TryGetValue(c.GetType().Name, out part)) AddParts(c, part);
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
            bool standIn = Cloner.IsStandIn(f.DeclaringType.Assembly);
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                if (!Fillable(e, standIn)) return;
                // slots of a kind no placeholder can hold (an abstract base such as UITweener) are left out: no slots
                if (e != typeof(GameObject) && e != typeof(Transform) && !CanAdd(e))
                {
                    if (f.GetValue(owner) == null) f.SetValue(owner, Array.CreateInstance(e, 0));
                    return;
                }
                Array a = (Array)f.GetValue(owner);
                if (a == null || a.Length == 0)
                {
                    a = Array.CreateInstance(e, LengthFor(owner, f));
                    f.SetValue(owner, a);
                }
                bool numbered = s_Numbered.Contains(f.DeclaringType.Name + "." + f.Name);
                for (int i = 0; i < a.Length; i++)
                    if (a.GetValue(i) == null) a.SetValue(Make(owner, e, f, numbered ? (i + 1).ToString() : f.Name), i);
                return;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                // a serialized list is never missing; one that the code counts slots of holds as many as the prefab has
                Type e = t.GetGenericArguments()[0];
                if (!Fillable(e, standIn)) return;
                IList l = (IList)f.GetValue(owner);
                if (l == null)
                    f.SetValue(owner, l = (IList)Activator.CreateInstance(t));
                int slots;
                if (l.Count == 0 && s_SlotCounts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out slots))
                    for (int i = 0; i < slots; i++) l.Add(Make(owner, e, f, f.Name));
                return;
            }
            if (!Fillable(t, standIn)) return;
            if (!standIn && typeof(MonoBehaviour).IsAssignableFrom(t) && (!Cloner.IsStandIn(t.Assembly) || IsTween(t)) && SetAtRunTime(f)) return;
            Object cur = f.GetValue(owner) as Object;
            if (!ReferenceEquals(cur, null)) return;
            int count;
            if (s_SlotCounts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out count) && count == 0) return;
            f.SetValue(owner, Make(owner, t, f, f.Name, ParentRead(f)));
        }

        // A slot whose object's parent the code reads (shows, hides or asks it) sits under a holder of its own in
        // the prefab, not right under the script: found where the code takes the field's transform.parent.
        static readonly Dictionary<Assembly, HashSet<FieldInfo>> s_ParentRead = new Dictionary<Assembly, HashSet<FieldInfo>>();

        static bool ParentRead(FieldInfo f)
        {
            return Found(s_ParentRead, f.DeclaringType.Assembly, (m, read) =>
            {
                FieldInfo field = null;
                int step = 0;
                WalkIL(m, (code, il, at) =>
                {
                    string called = null;
                    if (code == OpCodes.Call || code == OpCodes.Callvirt)
                    {
                        try { called = m.Module.ResolveMethod(BitConverter.ToInt32(il, at)).Name; } catch (Exception) { }
                    }
                    if (step == 1 && called == "get_transform") { step = 2; return; }
                    if (step == 2 && called == "get_parent") read.Add(field);
                    step = 0;
                    if (code == OpCodes.Ldfld)
                    {
                        try { field = m.Module.ResolveField(BitConverter.ToInt32(il, at)); step = 1; } catch (Exception) { }
                    }
                });
            }).Contains(f);
        }

        // A tween slot that the game's code fills (adds the tween and its finish call itself) is not wired either.
        internal static bool IsTween(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.Name == "UITweener") return true;
            return false;
        }

        // A slot whose object the game's code adds (or begins) a tween on holds none in the prefab: asking it for a
        // tween finds one only once the code has added it. Found where the field's object is what the call is made on.
        static readonly Dictionary<Assembly, HashSet<FieldInfo>> s_TweenAdded = new Dictionary<Assembly, HashSet<FieldInfo>>();

        static bool TweenAdded(FieldInfo f)
        {
            return Found(s_TweenAdded, f.DeclaringType.Assembly, (m, added) =>
            {
                FieldInfo last = null;
                WalkIL(m, (code, il, at) =>
                {
                    if (code == OpCodes.Ldfld)
                    {
                        try { last = m.Module.ResolveField(BitConverter.ToInt32(il, at)); } catch (Exception) { last = null; }
                        return;
                    }
                    // an index or the object's gameObject may come between the field and the call; a statement's end may not
                    if (code == OpCodes.Call || code == OpCodes.Callvirt)
                    {
                        MethodBase called = null;
                        try { called = m.Module.ResolveMethod(BitConverter.ToInt32(il, at)); } catch (Exception) { }
                        if (called != null && called.Name == "get_gameObject") return;
                        if (last != null && called != null && (called.Name == "AddComponent" && called.IsGenericMethod && IsTween(called.GetGenericArguments()[0])
                            || called.Name == "Begin" && IsTween(called.DeclaringType))) added.Add(last);
                        last = null;
                    }
                    else if (code.Name.StartsWith("st") || code.Name.StartsWith("pop") || code.Name.StartsWith("br") || code == OpCodes.Ret) last = null;
                });
            }).Contains(f);
        }

        // A prefab's array that the script's loops walk in step with its own fixed arrays (set when it is made) is as
        // long as those: found where a method takes the array's Length and reads such an own array; never shorter
        // than the highest constant index the code uses on it.
        static readonly Dictionary<FieldInfo, List<FieldInfo>> s_InStep = new Dictionary<FieldInfo, List<FieldInfo>>();
        static readonly Dictionary<FieldInfo, int> s_ConstIndex = new Dictionary<FieldInfo, int>();
        static readonly HashSet<Type> s_Walked = new HashSet<Type>();

        // Arrays whose number of slots the code counts on but nothing above finds (it loops over them next to a data
        // table's fixed arrays, or wires each slot by its index): as many as the prefab has. "Script.field" -> slots;
        // 0 for a single slot that the prefab left empty (the code only asks whether it is set).
        static readonly Dictionary<string, int> s_SlotCounts = new Dictionary<string, int>
        {
            { "EditTeamWnd.m_EditTemObjs", 6 }, { "SelectMainHeroWnd.m_AllMainHero", 3 },
            { "HeroRankUpWnd.m_NeedItemBtn", 5 }, { "HeroRankUpWnd.m_NeedItemIcon", 5 }, { "HeroRankUpWnd.m_NeedItemIconBg", 5 },
            { "HeroRankUpWnd.m_LabelNeedNum", 5 }, { "HeroRankUpWnd.m_LabelOwnNum", 5 }, { "HeroRankUpWnd.m_AnimText", 4 },
            { "ExplodeWnd.m_OddsGetItemIcon", 8 }, { "ExplodeWnd.m_OddsGetItemBG", 8 },
            { "InviteFriendBattleWnd.m_RecoverApWnd", 0 },
        };

        // Arrays whose slots the prefab names by number, from 1: the code reads a slot's index from its name.
        static readonly HashSet<string> s_Numbered = new HashSet<string>
        {
            "HeroRankUpWnd.m_NeedItemBtn", "ExplodeWnd.m_CertainlyGetItemBtn", "ExplodeWnd.m_OddsGetItemBtn",
        };

        // Scripts that a prefab holds on parts of its own that no field names, one part for each value of the part
        // script's key (named after it): "Script" -> "PartScript.keyField".
        static readonly Dictionary<string, string> s_Parts = new Dictionary<string, string>
        {
            { "SystemSettingWnd", "OnOffBtn.m_Key" },
        };

        static void AddParts(Component owner, string part)
        {
            string[] p = part.Split('.');
            Type script = owner.GetType().Assembly.GetType(p[0]);
            FieldInfo key = script.GetField(p[1]);
            foreach (object value in Enum.GetValues(key.FieldType))
            {
                GameObject go = new GameObject(value.ToString());
                go.m_Placeholder = true;
                go.transform.AttachTo(owner.transform);
                key.SetValue(go.AddComponent(script), value);
            }
        }

        static int LengthFor(Component owner, FieldInfo f)
        {
            int slots;
            if (s_SlotCounts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out slots)) return slots;
            Type type = f.DeclaringType;
            if (s_Walked.Add(type))
                WalkLoops(type, type);
            List<FieldInfo> own;
            int n = ArrayLength;
            if (s_InStep.TryGetValue(f, out own))
                foreach (FieldInfo g in own)
                {
                    Array a = g.GetValue(owner) as Array;
                    if (a != null && a.Length > 0 && a.Length < n) n = a.Length;
                }
            int c;
            if (s_ConstIndex.TryGetValue(f, out c) && c >= n) n = c + 1;
            return n;
        }

        static void WalkLoops(Type type, Type walked)
        {
            foreach (MethodInfo m in walked.GetMethods(Declared))
            {
                List<FieldInfo> own = new List<FieldInfo>();
                FieldInfo last = null;
                WalkIL(m, (code, il, at) =>
                {
                    if (last != null)
                    {
                        // a loop's bound goes with the own arrays its body read: a for loop tests its bound after the body
                        if (code == OpCodes.Ldlen)
                        {
                            List<FieldInfo> list;
                            if (!s_InStep.TryGetValue(last, out list)) s_InStep[last] = list = new List<FieldInfo>();
                            list.AddRange(own);
                            own.Clear();
                        }
                        int c = code.Value >= OpCodes.Ldc_I4_0.Value && code.Value <= OpCodes.Ldc_I4_8.Value ? code.Value - OpCodes.Ldc_I4_0.Value : code == OpCodes.Ldc_I4_S ? (sbyte)il[at] : -1, old;
                        if (c >= 0 && (!s_ConstIndex.TryGetValue(last, out old) || c > old)) s_ConstIndex[last] = c;
                        last = null;
                    }
                    if (code != OpCodes.Ldfld) return;
                    FieldInfo g;
                    try { g = m.Module.ResolveField(BitConverter.ToInt32(il, at)); } catch (Exception) { return; }
                    if (g.DeclaringType != type || !g.FieldType.IsArray) return;
                    if (g.IsPublic || g.IsDefined(typeof(SerializeField), true)) last = g;
                    else own.Add(g);
                });
            }
            foreach (Type nested in walked.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Public))
                WalkLoops(type, nested);
        }

        // A script's slot for another script that the game's own code fills (a window it loads and keeps) is
        // not wired in the prefab: found by a store into the field anywhere in the game's code, constructors aside.
        static readonly Dictionary<Assembly, HashSet<FieldInfo>> s_Stored = new Dictionary<Assembly, HashSet<FieldInfo>>();
        static Dictionary<short, OpCode> s_OpCodes;

        static bool SetAtRunTime(FieldInfo f)
        {
            return Found(s_Stored, f.DeclaringType.Assembly, (m, stored) => WalkIL(m, (code, il, at) =>
            {
                if (code == OpCodes.Stfld)
                {
                    try { stored.Add(m.Module.ResolveField(BitConverter.ToInt32(il, at))); } catch (Exception) { }
                }
            })).Contains(f);
        }

        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        // The fields a walk of every method of an assembly picks out, found once for each assembly.
        static HashSet<FieldInfo> Found(Dictionary<Assembly, HashSet<FieldInfo>> cache, Assembly asm, Action<MethodInfo, HashSet<FieldInfo>> walk)
        {
            HashSet<FieldInfo> found;
            if (!cache.TryGetValue(asm, out found))
            {
                found = new HashSet<FieldInfo>();
                foreach (Type type in asm.GetTypes())
                    foreach (MethodInfo m in type.GetMethods(Declared))
                        walk(m, found);
                cache[asm] = found;
            }
            return found;
        }

        // Calls back each instruction of a method's body with the position of its operand.
        static void WalkIL(MethodInfo m, Action<OpCode, byte[], int> each)
        {
            if (s_OpCodes == null)
            {
                s_OpCodes = new Dictionary<short, OpCode>();
                foreach (FieldInfo op in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var code = (OpCode)op.GetValue(null);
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
                OpCode code;
                if (!s_OpCodes.TryGetValue(v, out code)) return;
                i += code.Size;
                each(code, il, i);
                switch (code.OperandType)
                {
                    case OperandType.InlineNone: break;
                    case OperandType.ShortInlineBrTarget:
                    case OperandType.ShortInlineI:
                    case OperandType.ShortInlineVar: i += 1; break;
                    case OperandType.InlineVar: i += 2; break;
                    case OperandType.InlineI8:
                    case OperandType.InlineR: i += 8; break;
                    case OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
                    default: i += 4; break;
                }
            }
        }

        static Object Make(Component owner, Type t, FieldInfo f, string name, bool held = false)
        {
            for (int i = s_Filling.Count - 1; i >= 0; i--)
                if (t.IsInstanceOfType(s_Filling[i])) return s_Filling[i];
            if (t != typeof(GameObject) && t != typeof(Transform) && !CanAdd(t)) return null;
            GameObject child = new GameObject(name);
            child.m_Placeholder = true;
            child.m_TweensAdded = TweenAdded(f);
            Transform parent = owner.transform;
            if (held)
            {
                GameObject holder = new GameObject(name + "Parent");
                holder.m_Placeholder = true;
                holder.transform.AttachTo(owner.transform);
                parent = holder.transform;
            }
            child.transform.AttachTo(parent);
            if (t == typeof(GameObject)) return child;
            if (t == typeof(Transform)) return child.transform;
            return child.AddComponent(t);
        }
    }
}
