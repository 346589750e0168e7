// Part of the engine stand-in (UnityEngine): which fields Unity's serializer would store, used by
// Instantiate, the prefab loader, FillSerializedReferences and JsonUtility.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    // Fields come base class first, in declaration order, as Unity writes them.
    static class SerialFields
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> copied = new ConcurrentDictionary<Type, FieldInfo[]>();
        static readonly ConcurrentDictionary<Type, FieldInfo[]> filled = new ConcurrentDictionary<Type, FieldInfo[]>();
        static readonly ConcurrentDictionary<Type, FieldInfo[]> json = new ConcurrentDictionary<Type, FieldInfo[]>();

        static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        static bool IsStub(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Storable(f.FieldType);
        }

        static FieldInfo[] Collect(Type type, Func<FieldInfo, bool> keep)
        {
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !IsCore(t); t = t.BaseType)
            {
                int at = 0;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (keep(f))
                    {
                        list.Insert(at++, f);
                    }
                }
            }
            return list.ToArray();
        }

        // Copied by Instantiate: serialized fields of the project's types; every storable field of a stand-in's
        // own types (their plain fields stand for the engine's serialized state).
        internal static FieldInfo[] CopiedFields(Type type)
        {
            return copied.GetOrAdd(type, t => Collect(t, f => IsStub(f.DeclaringType) ? !f.IsNotSerialized && Storable(f.FieldType) : Serialized(f)));
        }

        // Wired by FillSerializedReferences: serialized fields of the project's types, not [HideInInspector].
        internal static FieldInfo[] FilledFields(Type type)
        {
            return filled.GetOrAdd(type, t => Collect(t, f => !IsStub(f.DeclaringType) && Serialized(f) && !f.IsDefined(typeof(HideInInspector), false)));
        }

        internal static FieldInfo[] JsonFields(Type type)
        {
            return json.GetOrAdd(type, t => Collect(t, Serialized));
        }

        // What Unity can store: plain values, engine objects, arrays/lists of them and [Serializable] classes.
        internal static bool Storable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Storable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Storable(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                return !t.IsGenericType;
            }
            return t.IsSerializable && !t.IsGenericType && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        internal static object Create(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        // A field, or else a settable property, by name, public or not, through the base classes.
        internal static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Declared);
                if (f != null && !f.IsStatic)
                {
                    return f;
                }
            }
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Declared);
                if (p != null && p.CanWrite)
                {
                    return p;
                }
            }
            return null;
        }
    }
}
