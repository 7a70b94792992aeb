// Stand-in for UnityEngine.Component, Behaviour and the plain component types the game names (colliders, rigidbody, renderers).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;

        internal virtual void Attach(GameObject go) { owner = go; }

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }
        public string tag { get => owner.tag; set => owner.tag = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public bool CompareTag(string t) => owner.tag == t;
        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);

        /// <summary>Copies what Unity would serialize when the object is instantiated; ids of objects inside the copied tree are mapped.</summary>
        internal virtual void CopyFrom(Component source, Func<object, object> map) { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Runtime.EnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;

        internal override void CopyFrom(Component source, Func<object, object> map) { isEnabled = ((Behaviour)source).isEnabled; }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// These bounds are centred on the object's position with no rotation and ignore
        /// BoxCollider's center, unlike Unity's world-space bounds.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Size);
        internal virtual Vector3 Size => transform.lossyScale;

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            enabled = ((Collider)source).enabled;
            isTrigger = ((Collider)source).isTrigger;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Size => Vector3.Scale(size, transform.lossyScale);

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            center = ((BoxCollider)source).center;
            size = ((BoxCollider)source).size;
        }
    }

    public class SphereCollider : Collider { public float radius = 0.5f; }
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
    }

    public abstract class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;

        public bool Intersects(Bounds b) =>
            Mathf.Abs(center.x - b.center.x) * 2 <= size.x + b.size.x &&
            Mathf.Abs(center.y - b.center.y) * 2 <= size.y + b.size.y &&
            Mathf.Abs(center.z - b.center.z) * 2 <= size.z + b.size.z;
    }
}

namespace UnityEngine
{
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        /// <summary>
        /// Looks only on the hit collider's own object, while Unity's gives the attached Rigidbody,
        /// which may sit on a parent.
        /// </summary>
        public Rigidbody rigidbody => collider != null ? collider.gameObject.GetComponentNoAdd(typeof(Rigidbody)) as Rigidbody : null;
    }
}
