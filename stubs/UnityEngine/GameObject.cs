// Stands in for the Unity engine: GameObject (components, activation, layers, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        // A blank stand-in for a prefab (or a part of one): asking it for a component adds that component.
        internal bool m_Placeholder;
        // A part of a placeholder that the game's code adds its tweens to itself: asking it for a tween adds none.
        internal bool m_TweensAdded;
        // The root of an asset (a loaded prefab), which lives outside the scene.
        internal bool m_Asset;
        Transform m_Transform;

        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Runtime.Register(this);
        }

        public Transform transform { get { return m_Transform; } }

        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public bool active { get { return activeInHierarchy; } }

        internal bool IsInScene
        {
            get
            {
                Transform t = m_Transform;
                while (t.m_Parent != null) t = t.m_Parent;
                return !t.gameObject.m_Asset && !m_Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Runtime.Activate(this);
        }

        internal Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_Placeholder) Placeholders.Fill(c);
            Runtime.Added(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            // Unity's GetComponent returns null for a component the object lacks. Here, a
            // placeholder that is not destroyed instead gets a new script from
            // Placeholders.ScriptOf for its name and type, and returns it. This does not happen
            // when Placeholders.CanAdd refuses the type, or when the type is a tween and the game
            // adds its own tweens to this object.
            if (m_Placeholder && !m_Destroyed && Placeholders.CanAdd(type) && !(m_TweensAdded && Placeholders.IsTween(type))) return AddComponent(Placeholders.ScriptOf(name, type));
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return GetComponent(typeof(T)) as T;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)m_Transform.InChildren(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_Transform.AllInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return m_Transform.AllInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                received |= Messages.Send(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // The first active object in the scene with this name.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Runtime.s_Objects)
                if (go.name == name && go.IsInScene && go.activeInHierarchy) return go;
            return null;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }
}
