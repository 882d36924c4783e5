/*
 * Registry of type configurations and namespace prefixes shared by the serializer. ImportFromType
 * loads a type's configuration on first request and caches it in _Types. A base type with a TxType
 * attribute is imported first, so it is already in _Types when TxTypeConfig.FromType receives the
 * dictionary. The IncludingDependencies variant also follows Complex elements, and
 * ImportFromAssembly scans every type of an assembly. Reads and writes lock on each dictionary
 * itself, via the SelfLocked helpers or an explicit lock on _Types, so all of them share one
 * monitor per dictionary. GetTypeSpec then chooses the spec for a version, either by CLR type or
 * by XML name and namespace.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ralranor.Serialization.Attributes;
using Ralranor.Infrastructure;

namespace Ralranor.Serialization
{
    /// <summary>
    ///   Klasse um die Serialisierung nach Ralranor.Serialization anzupassen.
    /// </summary>
    public class TxSerializationConfig
    {
        #region Instance methods

        /// <summary>
        ///   Importiert die Typconfiguration zu dem angegebenen Typ.
        /// </summary>
        /// <typeparam name = "TType">Typ für den die Config geladen werden soll.</typeparam>
        /// <returns>Geladene Config.</returns>
        public TxTypeConfig ImportFromType<TType, TVersion>()
        {
            return ImportFromType(typeof (TType), typeof (TVersion));
        }

        /// <summary>
        ///   Importiert die Typconfiguration zu dem angegebenen Typ.
        /// </summary>
        /// <param name = "type">Typ für den die Config geladen werden soll.</param>
        /// <returns>Geladene Config.</returns>
        public TxTypeConfig ImportFromType(Type type, Type versionType)
        {
            Ensure.ArgumentNotNull(type, "type");
            TxTypeConfig typeConfig;
            if (!_Types.TryGetValueSelfLocked(type, out typeConfig))
            {
                // IsTxType returns false for a null BaseType, so interfaces and System.Object end
                // the base-type recursion.
                if (type.BaseType.IsTxType())
                    ImportFromType(type.BaseType, versionType);
                typeConfig = TxTypeConfig.FromType(type, versionType, _Types);
                // A type without a TxType attribute is rejected here. ImportFromAssembly skips
                // such types instead.
                if (typeConfig == null)
                    throw new TxSerializationException("Typ <{0}> besitzt kein TxType-Attribut", type);
                // If another thread stored a config for the same type in between, the stored one
                // is kept, and this call returns its own instance.
                AddTypeConfig(type, typeConfig);
            }
            return typeConfig;
        }

        public TxTypeConfig ImportFromTypeIncludingDependencies<TType, TVersion>()
        {
            return ImportFromTypeIncludingDependencies(typeof (TType), typeof (TVersion));
        }

        public TxTypeConfig ImportFromTypeIncludingDependencies(Type type, Type versionType)
        {
            Ensure.ArgumentNotNull(type, "type");
            TxTypeConfig typeConfig;
            if (!_Types.TryGetValueSelfLocked(type, out typeConfig))
            {
                if (type.BaseType.IsTxType())
                    ImportFromTypeIncludingDependencies(type.BaseType, versionType);
                typeConfig = TxTypeConfig.FromType(type, versionType, _Types);
                if (typeConfig == null)
                    throw new TxSerializationException("Typ <{0}> besitzt kein TxType-Attribut", type);
                AddTypeConfig(type, typeConfig);
                // The type is cached before its element types are visited. A type that refers back
                // to itself, directly or through other types, therefore finds itself in _Types and
                // does not recurse again.
                foreach (TxTypeSpec t in typeConfig.GetAllSpecs())
                    foreach (TxElementSpec ele in t.Elements)
                        if (ele.Type == TxElementType.Complex)
                            ImportFromTypeIncludingDependencies(ele.BaseType, versionType);
            }
            return typeConfig;
        }

        public void ImportFromAssembly(Assembly assembly, Type versionType)
        {
            Ensure.ArgumentNotNull(assembly, "assembly");
            // Only the type and its base chain are imported, not element dependencies. Types for
            // which FromType returns null are skipped silently.
            foreach (Type t in assembly.GetTypes())
                if (!_Types.ContainsKeySelfLocked(t))
                {
                    if (t.BaseType.IsTxType())
                        ImportFromType(t.BaseType, versionType);
                    TxTypeConfig tc = TxTypeConfig.FromType(t, versionType, _Types);
                    if (tc != null)
                        AddTypeConfig(t, tc);
                }
        }

        public void AssignPrefixForNamespace(string ns, string prefix)
        {
            Ensure.ArgumentNotNull(ns, "ns");
            Ensure.ArgumentNotNull(prefix, "prefix");
            // Namespaces and prefixes must stay one-to-one. A second prefix for the same
            // namespace, or the same prefix for another namespace, throws.
            if (_NamespacePrefixes.ContainsKeySelfLocked(ns))
                throw new TxSerializationException("Namespace <{0}> bereits registriert", ns);
            if (_NamespacePrefixes.ContainsValueSelfLocked(prefix))
                throw new TxSerializationException("Namespace-Prefix <{0}> bereits registriert", prefix);
            _NamespacePrefixes.AddSelfLockedIfNotPresent(ns, prefix);
        }

        /// <summary>
        ///   Gibt die Konfiguration des angegebenen Typs zurück. Wird keine gefunden wird
        ///   die Konfiguration versucht zu laden.
        /// </summary>
        /// <param name = "type">Typ der Konfiguration.</param>
        /// <returns>Falls gefunden, Konfiguration des angegebenen Typs.</returns>
        public TxTypeConfig GetConfigForType(Type type, Type versionType)
        {
            return ImportFromType(type, versionType);
        }

        public TxTypeSpec GetTypeSpec(Type type, Enum version)
        {
            // The concrete enum type of the version is used as the version type of the
            // configuration.
            TxTypeConfig config = GetConfigForType(type, version.GetType());
            TxTypeSpec spec = config != null
                                  ? config.GetSpecForVersion(version)
                                  : null;
            // A type whose config has no spec for this version throws, with Version attached so
            // the message shows it.
            if (spec == null)
            {
                var ex = new TxSerializationException("Typ <{0}>", type);
                ex.Version = version;
                throw ex;
            }
            return spec;
        }

        /// <summary>
        /// Linear search over all configs; the first spec with a matching name and namespace wins,
        /// treating null and empty namespace as equal. _Types is read here under its own lock.
        /// </summary>
        public TxTypeSpec GetTypeSpec(string name, string ns, Enum version)
        {
            lock (_Types)
            foreach (KeyValuePair<Type, TxTypeConfig> kvp in _Types)
            {
                TxTypeSpec spec;
                if (kvp.Value.TryGetSpecForVersion(version, out spec))
                    if (spec.Name != null && spec.Name.Equals(name))
                    {
                        if (string.IsNullOrEmpty(ns) && string.IsNullOrEmpty(spec.Namespace))
                            return spec;

                        if (spec.Namespace == ns)
                            return spec;
                    }
            }
            var ex = new TxSerializationException("Typ <Name: {0}, NS: {1}> unbekannt", name, ns);
            ex.Version = version;
            throw ex;
        }

        public string FindNamespaceDefaultPrefix(string ns)
        {
            string prefix;
            // TryGetValue leaves prefix null when the namespace was never assigned, so callers get
            // null. A null ns throws ArgumentNullException from the dictionary.
            _NamespacePrefixes.TryGetValueSelfLocked(ns, out prefix);
            return prefix;
        }
        #endregion

        #region Private methods

        private void AddTypeConfig(Type type, TxTypeConfig typeConfig)
        {
            _Types.AddSelfLockedIfNotPresent(type, typeConfig);
        }
        #endregion

        #region Readonly variables

        /// <summary>
        /// Maps each CLR type to its loaded configuration; filled by AddTypeConfig and never
        /// cleared.
        /// </summary>
        private readonly Dictionary<Type, TxTypeConfig> _Types = new Dictionary<Type, TxTypeConfig>();
        /// <summary>
        /// Maps namespace URI to prefix; filled only by AssignPrefixForNamespace.
        /// </summary>
        private readonly Dictionary<string, string> _NamespacePrefixes = new Dictionary<string, string>();
        #endregion
    }
}
