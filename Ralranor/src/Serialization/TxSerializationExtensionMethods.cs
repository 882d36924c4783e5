/*
 * Reflection and dictionary helpers for the serializer. GetAttributesOf reads a member's
 * attributes of one type without inheritance. GetAttributesForVersion keeps those valid for a
 * version, and GetRuleInstances creates ignore-rule objects from TxIgnoreAttribute. The SelfLocked
 * helpers lock on the dictionary instance itself. Other code that locks the same dictionary
 * directly, such as TxSerializationConfig.GetTypeSpec, therefore uses the same monitor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ralranor.Serialization.Attributes;
using Ralranor.Infrastructure;

namespace Ralranor.Serialization
{
    internal static class TxSerializationExtensionMethods
    {
        #region Static methods

        public static List<T> GetAttributesOf<T>(this MemberInfo memberInfo) where T : Attribute
        {
            // Passing false means attributes declared only on a base class are not returned.
            return new List<object>(memberInfo.GetCustomAttributes(typeof (T), false)).ConvertAll<T>(a => (T) a);
        }

        public static bool IsTxType(this Type type)
        {
            // Null-safe, so it can be called on BaseType without checking for a missing base.
            return type != null && type.GetAttributesOf<TxTypeAttribute>().Count > 0;
        }

        public static List<PropertyInfo> GetPublicInstanceProperties(this Type type)
        {
            return new List<PropertyInfo>(type.GetProperties(BindingFlags.Instance | BindingFlags.Public));
        }

        public static List<PropertyInfo> GetInstanceProperties(this Type type)
        {
            // Unlike GetPublicInstanceProperties, this also returns non-public instance
            // properties.
            return new List<PropertyInfo>(type.GetProperties(BindingFlags.Instance | BindingFlags.Public |
                                                             BindingFlags.NonPublic));
        }

        public static List<T> GetAttributesForVersion<T>(this List<T> attributes, Enum version) where T : TxAttribute
        {
            // An attribute applies when each bound is null, or is of the version's enum type and
            // encloses the version. For example, Min V2 and Max V4 keep V3 and drop V5. A bound of
            // a different enum type always drops the attribute.
            return attributes.FindAll(a =>
                                      (a.MinVersion == null ||
                                       a.MinVersion.GetType() == version.GetType() && ((Enum)a.MinVersion).CompareTo(version) <= 0) &&
                                      (a.MaxVersion == null ||
                                       a.MaxVersion.GetType() == version.GetType() &&
                                       !(((Enum)a.MaxVersion).CompareTo(version) < 0)));
        }

        public static List<ITxIgnoreRule> GetRuleInstances(this List<TxIgnoreAttribute> attributes)
        {
            var rules = new List<ITxIgnoreRule>();
            // Each rule type is created with its parameterless constructor on every call. A type
            // without one, or one that does not implement ITxIgnoreRule, throws.
            ArrayEx.ForEach(attributes.ConvertAll(a => a.RuleTypes),
                            rts => ArrayEx.ForEach(rts, rt => rules.Add((ITxIgnoreRule)Activator.CreateInstance(rt))));
            return rules;
        }

        public static bool TryGetValueSelfLocked<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key,
                                                               out TValue value)
        {
            lock (dictionary)
                return dictionary.TryGetValue(key, out value);
        }

        public static bool ContainsKeySelfLocked<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            lock (dictionary)
                return dictionary.ContainsKey(key);
        }

        public static bool ContainsValueSelfLocked<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TValue value)
        {
            lock (dictionary)
                return dictionary.ContainsValue(value);
        }

        public static void AddSelfLockedIfNotPresent<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key,
                                                                   TValue value)
        {
            // The check and the Add happen under one lock, so a key present already keeps its
            // first value without throwing.
            lock (dictionary)
                if (!dictionary.ContainsKey(key))
                    dictionary.Add(key, value);
        }

        public static void AddSelfLocked<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            // Unlike AddSelfLockedIfNotPresent, a duplicate key throws ArgumentException.
            lock (dictionary)
                dictionary.Add(key, value);
        }
        #endregion
    }
}
