// Stand-in for UnityEngine.GameObject: the object tree's nodes, with components, activity and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rectTransform;
        internal SceneData ownerScene;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            rectTransform = new RectTransform();
            rectTransform.Attach(this);
            components.Add(rectTransform);
            Runtime.RegisterNewObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => rectTransform;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && ownerScene != null && !ownerScene.isAsset
            && (rectTransform.parent == null || rectTransform.parent.gameObject.activeInHierarchy);
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now) Runtime.ActiveChanged(this, now);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return rectTransform;
            foreach (object attr in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent rc = (RequireComponent)attr;
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && GetComponentNoAdd(req) == null) AddComponent(ConcreteType(req));
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            Runtime.ComponentAdded(c);
            return c;
        }

        internal Component GetComponentNoAdd(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        /// <summary>The scene or prefab is not here: a component the object lacks is added, as the scene would have held it.</summary>
        internal Component GetOrAdd(Type type)
        {
            Component c = GetComponentNoAdd(type);
            if (c != null || destroyed) return c;
            Type concrete = ConcreteType(type);
            return concrete == null ? null : AddComponent(concrete);
        }

        internal static Type ConcreteType(Type type)
        {
            if (!type.IsAbstract && !type.IsInterface) return type;
            if (type == typeof(Collider)) return typeof(BoxCollider);
            if (type == typeof(UI.Graphic) || type == typeof(UI.MaskableGraphic)) return typeof(UI.Image);
            if (type == typeof(UI.Selectable)) return typeof(UI.Button);
            if (type == typeof(Renderer)) return typeof(MeshRenderer);
            return null;
        }

        /// <summary>
        /// Unlike Unity, which gives null for a missing component, this stub adds one through
        /// GetOrAdd, using BoxCollider for Collider, Image for Graphic and MaskableGraphic, Button
        /// for Selectable and MeshRenderer for Renderer; null comes back only for a destroyed
        /// object or another abstract type.
        /// </summary>
        public T GetComponent<T>() => (T)(object)GetOrAdd(typeof(T));
        public Component GetComponent(Type type) => GetOrAdd(type);
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (c.GetType().Name == type) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T t in GetComponentsInChildren<T>(includeInactive)) return t;
            // With no match among the children this falls back to GetComponent, so it may add a
            // component to this object where Unity would return null.
            return GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeSelf) return;
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed) list.Add(t);
            }
            foreach (Transform child in go.rectTransform.children) Collect(child.gameObject, includeInactive, list);
        }

        /// <summary>
        /// This stub also searches inactive objects, while Unity's GetComponentInParent without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = rectTransform; t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c is T found && !c.destroyed) return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName) => Runtime.SendMessage(this, methodName, null, false, true);
        public void SendMessage(string methodName, object value) => Runtime.SendMessage(this, methodName, value, true, true);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Runtime.SendMessage(this, methodName, value, true, options == SendMessageOptions.RequireReceiver);

        /// <summary>Finds an active object by name, or by a path from a root ("A/B").</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (GameObject root in Runtime.RootObjects())
            {
                GameObject found = name.Contains("/") ? FindPath(root, name.TrimStart('/')) : FindByName(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindByName(GameObject go, string name)
        {
            if (!go.activeSelf) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.rectTransform.children)
            {
                GameObject found = FindByName(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindPath(GameObject root, string path)
        {
            string[] parts = path.Split('/');
            if (root.name != parts[0] || !root.activeSelf) return null;
            Transform t = root.transform;
            for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChildNoCreate(parts[i]);
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// A tag that is not defined just finds nothing in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Runtime.AllSceneObjects())
            {
                if (go.tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Runtime.AllSceneObjects())
            {
                if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            }
            return list.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
