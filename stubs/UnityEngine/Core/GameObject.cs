// Stand-in for the Unity engine (UnityEngine.GameObject): components, activation, layers, tags,
// messages and searches, as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool registered;
        internal bool dontDestroyOnLoad;
        readonly Transform transform_;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform_ = new Transform();
            Attach(transform_);
            if (register) Register();
        }

        public Transform transform { get { return transform_; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is accepted here, whereas Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag not defined in the project is
        /// set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get { return registered && !destroyed && activeSelf_ && (transform_.parent_ == null || transform_.parent_.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// This is always the active scene here. Unity gives the scene the object belongs to, which
        /// for an object kept with DontDestroyOnLoad is a scene of its own.
        /// </summary>
        public Scene scene { get { return SceneManager.GetActiveScene(); } }
        public bool CompareTag(string tag) { return this.tag == tag; }

        internal void Attach(Component c)
        {
            c.gameObject_ = this;
            components.Add(c);
        }

        /// <summary>Makes this hierarchy part of the running world (prefab assets never are).</summary>
        internal void Register()
        {
            registered = true;
            Host.Track(this);
            foreach (Transform child in transform_.children) child.gameObject.Register();
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            bool wasActive = activeInHierarchy;
            if (!value && wasActive) Activate(false);
            activeSelf_ = value;
            if (value && activeInHierarchy) Activate(true);
        }

        /// <summary>Sends Awake/OnEnable (or OnDisable, and stops coroutines) through this hierarchy. Engine
        /// components wake before scripts, as in Unity (an AudioSource plays on awake before any Awake).</summary>
        internal void Activate(bool on)
        {
            if (on && !activeInHierarchy) return;
            var list = new List<Behaviour>();
            Collect(list);
            foreach (bool scripts in new[] { false, true })
                foreach (Behaviour b in list)
                    if (b is MonoBehaviour == scripts) { if (!on) b.Sleep(); else if (b.gameObject_.activeInHierarchy) b.Wake(); }
        }

        void Collect(List<Behaviour> list)
        {
            foreach (Component c in components) if (c is Behaviour b) list.Add(b);
            foreach (Transform child in transform_.children) if (child.gameObject.activeSelf_) child.gameObject.Collect(list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Serializer.NewInstance(type);
            Serializer.FillDefaults(c);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }

        IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform_.children.ToArray())
                foreach (GameObject go in child.gameObject.Descendants(includeInactive)) yield return go;
        }
        IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (Transform t = transform_; t != null; t = t.parent_)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        { return Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        { return Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        { return Ancestors(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // Unity sends no message to an inactive object, but this stub delivers it to the
            // object's scripts whether or not the object is active.
            if (!Messages.Send(this, methodName, value, false) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in Descendants(false)) received |= Messages.Send(go, methodName, value, false);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
