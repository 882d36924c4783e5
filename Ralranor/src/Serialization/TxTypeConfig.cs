/*
 * Turns the TxType and TxElement attributes of a class into one TxTypeSpec per version value of a
 * version enum. FromType walks the enum values and picks the single type attribute that matches
 * each version. CreateTypeSpec then builds the spec, with its element specs sorted by inheritance
 * depth and then by Order. Each new spec is linked into the DerivedSpecs of the matching spec of
 * every Tx ancestor already held in knownConfigs, so ancestors must be read first for that link to
 * be made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ralranor.Infrastructure;
using Ralranor.Serialization.Attributes;

namespace Ralranor.Serialization
{
    /// <summary>
    /// The specs of one type for every version of a version enum, read from its Tx attributes.
    /// </summary>
    public class TxTypeConfig
    {
        #region Constructors

        private TxTypeConfig(Type type)
        {
            _Type = type;
        }
        #endregion

        #region Public accessors

        public Type Type
        {
            get { return _Type; }
        }
        #endregion

        #region Public static methods

        /// <summary>
        /// Builds a spec for each version the type's TxType attributes cover. Returns null for a
        /// type without a TxType attribute. Each new spec is also added to the DerivedSpecs of the
        /// same version of every Tx base type already in knownConfigs.
        /// </summary>
        public static TxTypeConfig FromType(Type type, Type versionType, Dictionary<Type, TxTypeConfig> knownConfigs)
        {
            Ensure.ArgumentNotNull(type, "type");
            Ensure.ArgumentNotNull(versionType, "versionType");
            // Enum.GetValues below needs an enum type, so anything else is rejected up front.
            if (!versionType.IsEnum)
                throw new ArgumentException(string.Format("<{0}> ist keine Enumeration!", versionType), "versionType");
            if (type.IsEnum || !type.IsTxType())
                return null;

            var config = new TxTypeConfig(type);
            var typeAttributes = type.GetAttributesOf<TxTypeAttribute>();
            foreach (Enum version in Enum.GetValues(versionType))
            {
                // An enum with two names for one value (as TxElementType has DateTime = Timestamp)
                // yields that value twice from Enum.GetValues; the boxed values compare equal, so
                // the repeat is skipped.
                if (config._Specs.ContainsKey(version))
                    continue;
                var attributes = typeAttributes.GetAttributesForVersion(version);
                // Versions that the type's attributes don't cover get no spec, so
                // GetSpecForVersion returns null for them.
                if (attributes.Count == 0)
                    continue;
                // Two type attributes for one version are an error, and the exception carries that
                // version.
                if (attributes.Count > 1)
                    throw new TxSerializationException("Typ <{0}> besitzt keine eindeutige Versionszuordnung", type)
                              {Version = version};

                var spec = CreateTypeSpec(type, attributes[0], version);
                config._Specs.Add(version, spec);

                if (knownConfigs == null)
                    continue;
                // The walk goes up through every Tx ancestor, not just the direct base, and stops
                // at the first base that isn't a Tx type; ancestors missing from knownConfigs or
                // lacking this version are passed over.
                for (var baseType = type.BaseType; baseType.IsTxType(); baseType = baseType.BaseType)
                {
                    TxTypeConfig baseConfig;
                    TxTypeSpec baseSpec;
                    if (knownConfigs.TryGetValueSelfLocked(baseType, out baseConfig) &&
                        baseConfig.TryGetSpecForVersion(version, out baseSpec))
                        lock (baseSpec.DerivedSpecs)
                            baseSpec.DerivedSpecs.Add(spec);
                }
            }
            return config;
        }
        #endregion

        #region Instance methods

        /// <summary>
        /// Null when the type has no spec for this version.
        /// </summary>
        public TxTypeSpec GetSpecForVersion(Enum version)
        {
            TxTypeSpec spec;
            TryGetSpecForVersion(version, out spec);
            return spec;
        }

        public bool TryGetSpecForVersion(Enum version, out TxTypeSpec spec)
        {
            // A null version throws here, before it can reach the dictionary, which rejects a null
            // key.
            Ensure.ArgumentNotNull(version, "version");
            return _Specs.TryGetValue(version, out spec);
        }

        public IEnumerable<TxTypeSpec> GetAllSpecs()
        {
            return _Specs.Values;
        }
        #endregion

        #region Private static methods

        private static TxTypeSpec CreateTypeSpec(Type type, TxTypeAttribute attribute, Enum version)
        {
            var spec = new TxTypeSpec
                           {
                               Name = attribute.Name,
                               Namespace = attribute.Namespace,
                               OmitNamespace = attribute.OmitNamespace,
                               Type = type,
                               IgnoreRules = type.GetAttributesOf<TxIgnoreAttribute>().GetRuleInstances().ToArray(),
                               Constructor = type.GetConstructor(Type.EmptyTypes)
                           };

            var elements = new List<TxElementSpec>();
            var depths = new Dictionary<TxElementSpec, int>();
            foreach (var property in type.GetInstanceProperties())
            {
                // Properties without a TxElement attribute for this version are left out of the
                // spec; two such attributes for one version throw.
                var attributes = property.GetAttributesOf<TxElementAttribute>().GetAttributesForVersion(version);
                if (attributes.Count == 0)
                    continue;
                if (attributes.Count > 1)
                    throw new TxSerializationException("Eigenschaft <{0}>.<{1}> besitzt keine eindeutige Versionszuordnung",
                                                       type, property.Name) {Version = version};
                var element = CreateElementSpec(property, attributes[0], spec, version);
                elements.Add(element);
                // Depth is taken from the declaring type, so a property inherited from base B :
                // object sorts at depth 1 and one declared on D : B at depth 2.
                depths.Add(element, GetInheritanceDepth(property.DeclaringType));
            }
            // Elements of a base type come before those of the derived type, each in their order.
            spec.Elements = elements.OrderBy(e => depths[e]).ThenBy(e => e.Order).ToArray();
            return spec;
        }

        private static TxElementSpec CreateElementSpec(PropertyInfo property, TxElementAttribute attribute,
                                                       TxTypeSpec typeSpec, Enum version)
        {
            var element = TxElementSpec.FromAttribute(attribute);
            // The true flag also finds non-public accessors; a property without a setter gets a
            // null Setter.
            element.Getter = property.GetGetMethod(true);
            element.Setter = property.GetSetMethod(true);
            element.BaseType = property.PropertyType;
            element.IgnoreRules = property.GetAttributesOf<TxIgnoreAttribute>().GetRuleInstances().ToArray();
            // An element without a namespace of its own is in the namespace of its type, as
            // the reader looks for it there.
            if (attribute.Namespace == null)
                element.Namespace = typeSpec.Namespace ?? "";
            element.EnumMapping = CreateEnumMapping(element.Type, element.BaseType, version);

            var choices = property.GetAttributesOf<TxChoiceAttribute>().GetAttributesForVersion(version);
            // An element can belong to at most one choice per version; with exactly one, its id
            // and count bounds are copied.
            if (choices.Count > 1)
                throw new TxSerializationException("Eigenschaft <{0}>.<{1}> gehört zu mehreren Choices",
                                                   property.DeclaringType, property.Name) {Version = version};
            if (choices.Count == 1)
                element.Choice = new Choice
                                     {
                                         Id = choices[0].ChoiceId,
                                         MinCount = choices[0].MinCount,
                                         MaxCount = choices[0].MaxCount
                                     };

            // For list elements, the item spec inherits the element's namespace and is always a
            // child node. GetElementType gives an item type only for arrays; for other collection
            // types it is null, and the item gets no enum mapping.
            if (element.ItemSpec != null)
            {
                var item = element.ItemSpec;
                item.BaseType = element.BaseType.GetElementType();
                item.Namespace = element.Namespace;
                item.Storage = TxElementStorage.ChildNode;
                if (item.BaseType != null)
                    item.EnumMapping = CreateEnumMapping(item.Type, item.BaseType, version);
            }
            return element;
        }

        /// <summary>
        /// Only string elements carry enum values by name, so only they get a mapping.
        /// </summary>
        private static TxEnumMapping CreateEnumMapping(TxElementType elementType, Type valueType, Enum version)
        {
            if (elementType != TxElementType.String && elementType != TxElementType.PrintableString)
                return null;
            // Nullable enums count too: for Color? the underlying Color is an enum, and the
            // mapping is built with the nullable type itself.
            var enumType = Nullable.GetUnderlyingType(valueType) ?? valueType;
            return enumType.IsEnum ? new TxEnumMapping(valueType, version) : null;
        }

        /// <summary>
        /// Counts the steps up to the root: for D : B, B : object the loop passes B and object,
        /// giving 2, while object itself gives 0.
        /// </summary>
        private static int GetInheritanceDepth(Type type)
        {
            var depth = 0;
            for (var t = type.BaseType; t != null; t = t.BaseType)
                depth++;
            return depth;
        }
        #endregion

        #region Readonly variables

        /// <summary>
        /// Keys are boxed version values, so lookups match by enum type and value.
        /// </summary>
        private readonly Dictionary<Enum, TxTypeSpec> _Specs = new Dictionary<Enum, TxTypeSpec>();
        private readonly Type _Type;
        #endregion
    }
}
