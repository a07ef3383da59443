/*
 * Lets a caller register, for each declaring type, JSON property names to leave out. Newtonsoft
 * calls CreateProperty for each member when it builds a type's contract, and the override marks
 * matching members Ignored. DefaultContractResolver caches contracts, so names must be registered
 * before the first serialization of that type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace WelviVan.Services
{
    /// <summary>
    /// Leaves the named properties of a type out of the JSON it writes.
    /// </summary>
    public class PropertyRenameAndIgnoreSerializerContractResolver : DefaultContractResolver
    {
        private readonly Dictionary<Type, HashSet<string>> _ignores = new Dictionary<Type, HashSet<string>>();

        /// <summary>
        /// Calling again for the same type adds to the existing set, and the HashSet absorbs
        /// duplicate names.
        /// </summary>
        public void IgnoreProperty(Type type, params string[] jsonPropertyNames)
        {
            if (!_ignores.ContainsKey(type))
                _ignores[type] = new HashSet<string>();

            foreach (var prop in jsonPropertyNames)
                _ignores[type].Add(prop);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            // Matched against the member's declaring type and its JSON name, which can differ from
            // the C# name. The HashSet comparison is case-sensitive.
            property.Ignored = _ignores.ContainsKey(property.DeclaringType) && _ignores[property.DeclaringType].Contains(property.PropertyName);
            return property;
        }
    }
}
