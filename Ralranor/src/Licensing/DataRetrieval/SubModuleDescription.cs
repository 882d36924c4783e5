/*
 * Describes one submodule for serialization. Name and the optional Options are stored as node
 * attributes and Description as an element, while dependencies and feature descriptions are
 * optional flat lists of Dependency and Feature items.
 */
namespace Ralranor.Licensing.DataRetrieval
{
    #region

    using System;
    using Licensing.Attributes;
    using Serialization.Attributes;

    #endregion

    [TxType(Namespace = "http://systemtechnik/license")]
    public class SubModuleDescription : IDescription
    {
        #region Implementation of IDescription

        [TxElement(1, "Name", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
        public string Name { get; set; }

        [TxElement(2, "Options", TxElementType.String, Storage = TxElementStorage.NodeAttribute, Required = false)]
        public SubModuleOptions? Options { get; set; }

        [TxElement(3, "Description", TxElementType.String)]
        public string Description { get; set; }

        [TxElement(4, "SubModuleDependencies", TxElementType.FlatList, MinCount = 0, ItemType = TxElementType.Complex, ItemName = "Dependency", Required = false)]
        public SubModuleDependency[] SubModuleDependencies { get; set; }

		[TxElement(5, "FeatureDescriptions", TxElementType.FlatList, MinCount = 0, ItemType = TxElementType.Complex, ItemName = "Feature", Required = false)]
        public FeatureDescription[] FeatureDescriptions { get; set; }

        /// <summary>
        /// Value and ModuleValue carry no TxElement attribute; Provider casts Value to Enum when
        /// yielding approved submodules and uses ModuleValue to find the parent module description.
        /// </summary>
        internal object Value { get; set; }
        internal object ModuleValue { get; set; }
        #endregion
    }
}
