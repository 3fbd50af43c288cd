// Stands in for the Unity engine: UnityEngine.Object (lifetime, == null after Destroy, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextInstanceID;
        readonly int m_InstanceID = ++s_NextInstanceID;
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an == bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode() { return m_InstanceID; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Destroy happens at the end of the current frame.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Runtime.QueueDestroy(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) Runtime.DestroyNow(obj);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }
    }

    // Copies an object tree and its components' fields; references into the copied tree point at the copies.
    static class Cloner
    {
        public static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
                return CloneAsset(original);
            GameObject src = go != null ? go : comp.gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, null, map);
            // The copy keeps the source's name, while Unity appends "(Clone)" to the name of an
            // instantiated object.
            copy.name = src.name;
            foreach (var pair in map)
            {
                Component sc = pair.Key as Component;
                if (sc != null && !(sc is Transform))
                    CopyFields(sc, pair.Value, map);
            }
            Runtime.Activate(copy);
            if (go != null) return copy;
            return map[comp];
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            foreach (FieldInfo f in AllFields(original.GetType()))
            {
                if (f.DeclaringType == typeof(Object)) continue;
                object v;
                if (TryCopy(f.GetValue(original), f.FieldType, null, out v)) f.SetValue(copy, v);
            }
            // Here too the name is kept as it is, without the "(Clone)" suffix Unity adds.
            copy.name = original.name;
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            map[src] = dst;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.layer = src.layer;
            dst.m_Placeholder = src.m_Placeholder;
            dst.m_TweensAdded = src.m_TweensAdded;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            if (parent != null) dt.AttachTo(parent);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = dst;
                if (c is Behaviour) ((Behaviour)nc).m_Enabled = ((Behaviour)c).m_Enabled;
                dst.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.m_Children.ToArray())
                CopyTree(child.gameObject, dt, map);
            return dst;
        }

        internal static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        // A field Unity keeps in a prefab: public or [SerializeField], not [NonSerialized]; stand-in widgets keep all their state.
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) return true;
            return IsStandIn(f.DeclaringType.Assembly);
        }

        internal static bool IsStandIn(Assembly a)
        {
            string n = a.GetName().Name;
            return n == "UnityEngine" || n == "NGUI" || n == "Plugins";
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in AllFields(src.GetType()))
            {
                if (IsEngineBase(f.DeclaringType) || !IsSerialized(f)) continue;
                object v;
                if (TryCopy(f.GetValue(src), f.FieldType, map, out v)) f.SetValue(dst, v);
            }
        }

        // A value as Unity's serializer copies it: references to copied objects go to the copies; values it does not keep are left alone.
        static bool TryCopy(object v, Type declared, Dictionary<Object, Object> map, out object copy)
        {
            copy = v;
            if (typeof(Delegate).IsAssignableFrom(declared)) return false;
            if (v == null) return true;
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object m;
                if (map != null && map.TryGetValue(o, out m)) copy = m;
                return true;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return true;
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                Array a = (Array)v;
                Array b = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object x;
                    if (!TryCopy(a.GetValue(i), e, map, out x)) return false;
                    b.SetValue(x, i);
                }
                copy = b;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.GetGenericArguments()[0];
                IList b = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object x;
                    if (!TryCopy(item, e, map, out x)) return false;
                    b.Add(x);
                }
                copy = b;
                return true;
            }
            if (t.IsSerializable && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object b = Activator.CreateInstance(t);
                CopyFields(v, b, map);
                copy = b;
                return true;
            }
            return false;
        }
    }
}
