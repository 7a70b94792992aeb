// Stand-in for Unity's Instantiate: a deep copy of the object tree with components of the same types and their serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An asset that is neither a GameObject nor a Component comes back as the same object,
            // not as a copy as in Unity.
            if (source == null) return original;

            Dictionary<object, object> map = new Dictionary<object, object>();
            SceneData keep = Runtime.creationScene;
            Runtime.creationScene = parent != null ? parent.gameObject.ownerScene : Runtime.activeScene;
            GameObject copy = CopyTree(source, map);
            Runtime.creationScene = keep;
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);

            Func<object, object> mapper = o => o != null && map.TryGetValue(o, out object m) ? m : o;
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component sc) ((Component)pair.Value).CopyFrom(sc, mapper);
                if (pair.Key is MonoBehaviour sm) CopyScriptFields(sm, (MonoBehaviour)pair.Value, mapper);
            }
            // Placed after the copied fields, which include the source's own local placement.
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            List<GameObject> made = new List<GameObject>(Runtime.Walk(copy));
            foreach (GameObject g in made)
            {
                foreach (Component c in g.components.ToArray()) Runtime.ComponentAdded(c);
            }
            if (original is Component oc) return (Object)mapper(oc);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(copy);
                copy.components.Add(nc);
                map[c] = nc;
            }
            if (!source.activeSelf) copy.SetActive(false);
            foreach (Transform child in source.transform.children.ToArray())
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, not [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    yield return f;
                }
            }
        }

        static void CopyScriptFields(MonoBehaviour source, MonoBehaviour target, Func<object, object> map)
        {
            target.enabled = source.enabled;
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                object value = f.GetValue(source);
                if (value is Object)
                {
                    value = map(value);
                }
                else if (value is Array array)
                {
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(map(array.GetValue(i)), i);
                    value = copy;
                }
                else if (value is IList list && value.GetType().IsGenericType)
                {
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(map(item));
                    value = copy;
                }
                else if (value is IDictionary || value is Delegate)
                {
                    continue;
                }
                // Other values, including plain serializable class instances and the non-Object
                // items of lists, are assigned by reference, so the clone shares them with the
                // source, while Unity gives the clone its own copies.
                f.SetValue(target, value);
            }
        }
    }
}
