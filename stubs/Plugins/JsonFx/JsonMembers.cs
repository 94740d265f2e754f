// Stand-in for JsonFx.Json 1.4 (the Unity fork with JsonConverter): the reflection both sides share.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace JsonFx.Json
{
    /// <summary>A public instance field or public read/write property of a serialized type.</summary>
    internal sealed class JsonMember
    {
        public string Name;
        public Type Type;
        public FieldInfo Field;
        public PropertyInfo Property;
        public bool HasDefault;
        public object DefaultValue;

        public object Get(object target) { return Field != null ? Field.GetValue(target) : Property.GetValue(target, null); }
        public void Set(object target, object value) { if (Field != null) Field.SetValue(target, value); else Property.SetValue(target, value, null); }

        /// <summary>True when the value equals the member's [DefaultValue], compared after converting
        /// the attribute's value to the member type (DefaultValue(0) on a float, (string)null, ...).</summary>
        public bool IsDefault(object value)
        {
            if (!HasDefault) return false;
            return DefaultValue == null ? value == null : DefaultValue.Equals(value);
        }

        static readonly ConcurrentDictionary<Type, JsonMember[]> cache = new ConcurrentDictionary<Type, JsonMember[]>();

        /// <summary>Members of a type, base class first; a name hidden by a derived class is taken from the derived one.</summary>
        public static JsonMember[] Of(Type type) { return cache.GetOrAdd(type, Build); }

        static JsonMember[] Build(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            var byName = new Dictionary<string, int>(StringComparer.Ordinal);
            var list = new List<JsonMember>();
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            foreach (var t in chain)
            {
                var found = new List<JsonMember>();
                var fields = t.GetFields(flags);
                Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                foreach (var f in fields)
                    if (!f.IsLiteral && !f.IsInitOnly) found.Add(new JsonMember { Name = f.Name, Type = f.FieldType, Field = f });
                var props = t.GetProperties(flags);
                Array.Sort(props, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                foreach (var p in props)
                {
                    if (p.GetIndexParameters().Length != 0) continue;
                    var g = p.GetGetMethod(false); var s = p.GetSetMethod(false);
                    if (g == null || s == null) continue;
                    found.Add(new JsonMember { Name = p.Name, Type = p.PropertyType, Property = p });
                }
                foreach (var m in found)
                {
                    var attr = (DefaultValueAttribute)Attribute.GetCustomAttribute((MemberInfo)m.Field ?? m.Property, typeof(DefaultValueAttribute));
                    if (attr != null) { m.HasDefault = true; m.DefaultValue = ConvertDefault(attr.Value, m.Type); }
                    if (byName.TryGetValue(m.Name, out int i)) list[i] = m;
                    else { byName[m.Name] = list.Count; list.Add(m); }
                }
            }
            return list.ToArray();
        }

        static object ConvertDefault(object value, Type type)
        {
            if (value == null) return null;
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsInstanceOfType(value)) return value;
            try
            {
                if (t.IsEnum) return value is string s ? Enum.Parse(t, s) : Enum.ToObject(t, value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            }
            catch (Exception) { }
            return value;
        }

        static readonly ConcurrentDictionary<Type, Dictionary<string, JsonMember>> maps = new ConcurrentDictionary<Type, Dictionary<string, JsonMember>>();

        /// <summary>Exact, case-sensitive name lookup.</summary>
        public static Dictionary<string, JsonMember> MapOf(Type type)
        {
            return maps.GetOrAdd(type, t =>
            {
                var d = new Dictionary<string, JsonMember>(StringComparer.Ordinal);
                foreach (var m in Of(t)) d[m.Name] = m;
                return d;
            });
        }
    }
}
