// Stand-in for Unity 4's UnityEngine.GameObject: name, tag, active state, components (AddComponent honours
// [RequireComponent]), the Unity 4 shortcuts, messages, and the static Find / FindWithTag lookups.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity 4's GameObject as a list of components headed by a Transform made in the
    /// constructor; component lookups skip destroyed components. The active checks walk up the
    /// parent chain, and a root flagged as prefab counts as outside every scene. SetActive and
    /// SetActiveRecursively read activeInHierarchy before changing the flags and hand those old
    /// values to Engine. The static finds scan Engine.ActiveObjects in order and return the first
    /// match, or every match.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool prefabRoot;          // made by Engine.Prefab: outside every scene
        internal bool dontDestroyOnLoad;
        internal long serial;
        string tagValue = "Untagged";
        Transform transformComponent;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transformComponent = new Transform();
            Engine.Register(this);
            Attach(transformComponent);
            transformComponent.awoken = true;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Engine.RegisterComponent(c);
        }

        public Transform transform { get { return transformComponent; } }
        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return tagValue; }
            // Any string is stored here and null becomes "Untagged", unlike Unity, which rejects a
            // tag that is not defined in its tag manager.
            set { tagValue = value ?? "Untagged"; }
        }

        internal bool IsPrefab { get { return transformComponent.root.gameObject.prefabRoot; } }

        public bool activeSelf { get { return activeSelfFlag; } }

        // Active here and in every parent, and part of a scene (prefabs are never active).
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformComponent; (object)t != null; t = t.parentTransform)
                {
                    GameObject g = t.gameObject;
                    if (!g.activeSelfFlag) return false;
                    if ((object)t.parentTransform == null && g.prefabRoot) return false;
                }
                return !destroyed;
            }
        }

        // activeSelf here and in every parent; unlike activeInHierarchy, true inside a prefab.
        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = transformComponent; (object)t != null; t = t.parentTransform)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        // Unity 4's deprecated property: reads activeInHierarchy, writing is SetActive.
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            Engine.ActiveChanged(this, was);
        }

        // Sets activeSelf on this object and every descendant.
        public void SetActiveRecursively(bool state)
        {
            var all = new List<GameObject>();
            Collect(all);
            var before = new List<bool>();
            foreach (GameObject g in all) before.Add(g.activeInHierarchy);
            foreach (GameObject g in all) g.activeSelfFlag = state;
            Engine.ActiveChangedMany(all, before);
        }

        // This object and its descendants, depth first.
        internal void Collect(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in transformComponent.children) child.gameObject.Collect(list);
        }

        public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
        public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
        public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
        public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
        public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
        public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
        public GUITexture guiTexture { get { return (GUITexture)GetComponent(typeof(GUITexture)); } }

        // Adds the [RequireComponent] types first when they are missing; Awake/OnEnable run at once when the
        // object is active (later when it becomes active; after the builder while a scene is being built).
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Engine.Write("Error: AddComponent asking for invalid type " + (componentType == null ? "null" : componentType.Name));
                return null;
            }
            if (componentType == typeof(Transform)) return transformComponent;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in req.Types())
                    if (GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return ToArray(list, type);
        }

        // Depth first, this object included; only active objects (Unity 4). Inside a prefab, activeSelf counts.
        public Component GetComponentInChildren(Type type)
        {
            if (ActiveInTree)
            {
                Component c = GetComponent(type);
                if (c != null) return c;
            }
            foreach (Transform child in transformComponent.children)
            {
                Component c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        // This object is always searched; children only when active unless includeInactive.
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            CollectComponents(type, includeInactive, list, true);
            return ToArray(list, type);
        }

        void CollectComponents(Type type, bool includeInactive, List<Component> list, bool self)
        {
            if (!self && !includeInactive && !ActiveInTree) return;
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            foreach (Transform child in transformComponent.children)
                child.gameObject.CollectComponents(type, includeInactive, list, false);
        }

        // A Component[] whose run-time type is T[] when T is a component type, as Unity returns.
        static Component[] ToArray(List<Component> list, Type type)
        {
            Type element = typeof(Component).IsAssignableFrom(type) ? type : typeof(Component);
            Array a = Array.CreateInstance(element, list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return (Component[])a;
        }

        public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }
        public void SendMessageUpwards(string methodName) { Messages.SendUpwards(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { Messages.SendUpwards(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.SendUpwards(this, methodName, value, true, options); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.SendUpwards(this, methodName, null, false, options); }
        public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { Messages.Broadcast(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Messages.Broadcast(this, methodName, value, true, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Broadcast(this, methodName, null, false, options); }

        // By name, or by path ("Parent/Child", "/Root/Child"); active scene objects only, in creation order.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.ActiveObjects)
            {
                Transform t = g.transform;
                bool match = true;
                for (int i = parts.Length - 1; i >= 0; i--)
                {
                    if ((object)t == null || t.gameObject.name != parts[i]) { match = false; break; }
                    t = t.parentTransform;
                }
                if (match && (!rooted || (object)t == null)) return g;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException; FindGameObjectsWithTag below likewise gives an empty array where Unity
        /// throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject g in Engine.ActiveObjects)
                if (g.tag == tag) return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject g in Engine.ActiveObjects)
                if (g.tag == tag) list.Add(g);
            return list.ToArray();
        }
    }
}
