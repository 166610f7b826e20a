// Stand-in for Unity's UnityEngine.Object: lifetime, Unity's null comparison, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] private string _name;

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a._destroyed;
            bool bNull = (object)b == null || b._destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : (object)other == null && _destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return _name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            EngineHost.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // One scene is ever loaded at a time: nothing to keep across loads.
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, null, true, position, rotation);
        }

        private static T Instantiate<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            EngineHost.Cloning = true;
            GameObject clone;
            try
            {
                clone = CloneHierarchy(source, map);
            }
            finally
            {
                EngineHost.Cloning = false;
            }
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                var component = pair.Value as Component;
                if (component != null && !(component is Transform))
                {
                    CopySerializedFields(pair.Key, component, map);
                }
            }
            EngineHost.Cloning = true;
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            EngineHost.Cloning = false;
            if (place)
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            EngineHost.AwakeHierarchy(clone);
            return (T)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.tag = source.tag;
            clone._activeSelf = source._activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (var component in source._components)
            {
                if (!(component is Transform))
                {
                    map[component] = clone.AddComponentSilently(component.GetType());
                }
            }
            foreach (Transform child in source.transform)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        // Serialized fields: public or [SerializeField] in the game's scripts, every field of the engine's own parts.
        private static void CopySerializedFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || (!engineType && !field.IsPublic && !field.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    field.SetValue(target, MapValue(field.GetValue(source), map));
                }
            }
        }

        /// <summary>
        /// Only engine objects and arrays are remapped or copied; any other reference value, such
        /// as a List or a serializable class, is shared between original and clone, whereas Unity's
        /// Instantiate gives the clone its own copies of serialized data.
        /// </summary>
        private static object MapValue(object value, Dictionary<Object, Object> map)
        {
            var reference = value as Object;
            if ((object)reference != null)
            {
                Object mapped;
                return map.TryGetValue(reference, out mapped) ? mapped : reference;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(MapValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Only components are found; Unity's FindObjectsOfType can also return other Object types,
        /// such as assets loaded in memory.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.SceneObjects()
                .Where(g => g.activeInHierarchy)
                .SelectMany(g => g._components)
                .OfType<T>()
                .ToArray();
        }
    }
}
