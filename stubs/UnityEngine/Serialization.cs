// Stand-in for the Unity engine's serializer as Instantiate uses it: which fields are serialized, how a
// copy of an object tree gets them (deep for [Serializable] classes, lists and arrays, with references into
// the copied tree pointing at the copies), and the engine's rule that such fields are never null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class FieldSerializer
    {
        /// <summary>
        /// Nesting is cut off at depth 8 here, while Unity's serializer stops at a depth limit of
        /// 10.
        /// </summary>
        private const int MaxDepth = 8;
        private static readonly Dictionary<Type, FieldInfo[]> fieldsCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Public or [SerializeField] instance fields of a serializable type, base classes included.
        /// </summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldsCache)
            {
                if (fieldsCache.TryGetValue(type, out var cached))
                    return cached;
                var fields = new List<FieldInfo>();
                for (var current = type; current != null && current != typeof(object); current = current.BaseType)
                {
                    foreach (var field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Compiler-generated backing fields are always skipped here, so an
                        // auto-property marked [field: SerializeField] is not serialized or
                        // copied, unlike Unity, which serializes such backing fields.
                        if (field.IsInitOnly || field.IsNotSerialized || field.IsDefined(typeof(CompilerGeneratedAttribute)))
                            continue;
                        if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                            continue;
                        if (IsSerializableType(field.FieldType))
                            fields.Add(field);
                    }
                }
                return fieldsCache[type] = fields.ToArray();
            }
        }

        internal static bool IsSerializableType(Type type, bool allowCollections = true)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (allowCollections && type.IsArray)
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
            if (allowCollections && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(type.GetGenericArguments()[0], false);
            // Every generic type other than List<T> is rejected here, unlike Unity (2020.1 and
            // later), which serializes fields of a closed generic [Serializable] class such as
            // Wrapper<int>.
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsGenericType || type.IsPointer)
                return false;
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract;
        }

        private static bool IsPlainClass(Type type) =>
            !type.IsValueType && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && !type.IsArray &&
            !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));

        internal static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>
        /// Gives every null serialized list, array or [Serializable] class field an empty value.
        /// </summary>
        internal static void FillNullFields(object target, int depth = 0)
        {
            if (target == null || depth > MaxDepth)
                return;
            foreach (var field in SerializedFields(target.GetType()))
            {
                var type = field.FieldType;
                var value = field.GetValue(target);
                if (value == null)
                {
                    if (type.IsArray)
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (type.IsGenericType)
                        value = Activator.CreateInstance(type);
                    else if (IsPlainClass(type) && depth < MaxDepth)
                        value = NewInstance(type);
                    else
                        continue;
                    field.SetValue(target, value);
                }
                if (IsPlainClass(type) || (type.IsValueType && !type.IsPrimitive && !type.IsEnum))
                {
                    var boxed = value;
                    FillNullFields(boxed, depth + 1);
                    if (type.IsValueType)
                        field.SetValue(target, boxed);
                }
            }
        }

        internal static void CopyFields(object source, object target, Func<Object, Object> remap, int depth = 0)
        {
            foreach (var field in SerializedFields(source.GetType()))
                field.SetValue(target, CopyValue(field.GetValue(source), remap, depth + 1));
        }

        internal static object CopyValue(object value, Func<Object, Object> remap, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return remap(obj);
                case string _:
                    return value;
                case Array array:
                {
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                        copy.SetValue(CopyValue(array.GetValue(i), remap, depth), i);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType:
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        copy.Add(CopyValue(item, remap, depth));
                    return copy;
                }
            }

            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > MaxDepth)
                return value;
            if (type.IsValueType)
            {
                // A boxed struct is already a copy; only its reference fields need copying.
                var boxed = RuntimeHelpers.GetObjectValue(value);
                foreach (var field in SerializedFields(type).Where(x => !x.FieldType.IsValueType))
                    field.SetValue(boxed, CopyValue(field.GetValue(value), remap, depth + 1));
                return boxed;
            }
            var instance = NewInstance(type);
            CopyFields(value, instance, remap, depth);
            return instance;
        }
    }

    /// <summary>
    /// Object.Instantiate: copies a GameObject tree (or a ScriptableObject) as the engine does.
    /// </summary>
    internal static class Cloner
    {
        internal static GameObject RootOf(Object obj) => obj as GameObject ?? (obj as Component)?.gameObject;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace)
        {
            if (!Object.IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");

            if (original is ScriptableObject scriptable)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
                FieldSerializer.CopyFields(scriptable, copy, x => x);
                copy.name = original.name + "(Clone)";
                FieldSerializer.FillNullFields(copy);
                Engine.Invoke(copy, "Awake");
                Engine.Invoke(copy, "OnEnable");
                return copy;
            }

            var sourceRoot = RootOf(original);
            var map = new Dictionary<Object, Object>();
            var rootCopy = CopyTree(sourceRoot, map);

            foreach (var pair in map.Where(x => x.Key is Component).ToList())
            {
                var source = (Component)pair.Key;
                var target = (Component)pair.Value;
                FieldSerializer.CopyFields(source, target, x => x != null && map.TryGetValue(x, out var mapped) ? mapped : x);
                FieldSerializer.FillNullFields(target);
            }

            rootCopy.name = sourceRoot.name + "(Clone)";
            rootCopy.transform.Attach(parent);
            // When a parent is given, the copy keeps the original's local position and rotation
            // even if worldSpace is true, unlike Unity, which keeps the original's world pose in
            // that case.
            if (worldSpace && parent == null)
            {
                rootCopy.transform.localPosition = sourceRoot.transform.position;
                rootCopy.transform.localRotation = sourceRoot.transform.rotation;
            }

            if (rootCopy.activeInHierarchy)
                Engine.ActivateTree(rootCopy);

            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var sourceTransform = source.transform;
            var transformCopy = (Transform)Activator.CreateInstance(sourceTransform.GetType(), true);
            transformCopy.localPosition = sourceTransform.localPosition;
            transformCopy.localRotation = sourceTransform.localRotation;
            transformCopy.localScale = sourceTransform.localScale;
            if (sourceTransform is RectTransform sourceRect)
                ((RectTransform)transformCopy).sizeDelta = sourceRect.sizeDelta;

            var copy = new GameObject(source.name, transformCopy, source.activeSelf)
            {
                layer = source.layer,
                tag = source.tag
            };
            map[source] = copy;
            map[sourceTransform] = transformCopy;

            foreach (var component in source.components.Where(x => Object.IsAlive(x) && !(x is Transform)))
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                componentCopy.gameObjectInternal = copy;
                copy.components.Add(componentCopy);
                Engine.Register(componentCopy);
                map[component] = componentCopy;
            }

            foreach (var child in sourceTransform.children)
                CopyTree(child.gameObject, map).transform.Attach(transformCopy);

            return copy;
        }
    }
}
