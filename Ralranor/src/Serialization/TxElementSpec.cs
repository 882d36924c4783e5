/*
 * Describes one serialized element at run time: order, kind, limits, occurrence counts, storage
 * and accessors. FromAttribute builds it from a TxElementAttribute. For List and FlatList elements
 * it also builds a nested ItemSpec describing each item. Getter, Setter, BaseType, Choice,
 * EnumMapping and the outer IgnoreRules are not set here and stay null until other code assigns
 * them.
 */
using System.Reflection;
using Ralranor.Serialization.Attributes;
using Ralranor.Infrastructure;

namespace Ralranor.Serialization
{
    public class TxElementSpec : TxSpec
    {
        #region Public accessors

        public int Order { get; set; }
        public TxElementType Type { get; set; }
        public TxElementSpec ItemSpec { get; set; }
        public int MaxLength { get; set; }
        public int MinLength { get; set; }
        public bool Required { get; set; }
        public bool Nillable { get; set; }
        public MethodInfo Getter { get; set; }
        public MethodInfo Setter { get; set; }
        /// <summary>
        /// Used by TxSerializationConfig.ImportFromTypeIncludingDependencies as the type to import
        /// for Complex elements.
        /// </summary>
        public System.Type BaseType { get; set; }
        public Choice Choice { get; set; }
        public uint MinCount { get; set; }
        public uint MaxCount { get; set; }
        public TxElementStorage Storage { get; set; }
        public TxEnumMapping EnumMapping { get; set; }
        #endregion
        #region Public static methods

        /// <summary>
        /// Copies each attribute value one to one, except that a null Namespace becomes "". A null
        /// attribute throws through Ensure.ArgumentNotNull.
        /// </summary>
        public static TxElementSpec FromAttribute(TxElementAttribute attribute)
        {
            Ensure.ArgumentNotNull(attribute, "attribute");
            var result = new TxElementSpec
                             {
                                 Name = attribute.Name,
                                 Order = attribute.Order,
                                 Type = attribute.Type,
                                 MaxLength = attribute.MaxLength,
                                 MinLength = attribute.MinLength,
                                 Required = attribute.Required,
                                 Nillable = attribute.Nillable,
                                 Namespace = attribute.Namespace ?? "",
                                 MinCount = attribute.MinCount,
                                 MaxCount = attribute.MaxCount,
                                 Storage = attribute.Storage,
                                 OmitNamespace = attribute.OmitNamespace
                             };

            // Only list kinds get an ItemSpec. Its name falls back to the element name when
            // ItemName is null, and its ignore rules are an empty array rather than null. Its
            // counts, Required and lengths stay at their defaults.
            if (result.Type == TxElementType.List || result.Type == TxElementType.FlatList)
                result.ItemSpec = new TxElementSpec
                                      {
                                          Type = attribute.ItemType,
                                          Name = attribute.ItemName ?? attribute.Name,
                                          Namespace = attribute.Namespace ?? "",
                                          IgnoreRules = new ITxIgnoreRule[0],
                                          OmitNamespace = attribute.OmitNamespace
                                      };
            return result;
        }
        #endregion
    }
}
