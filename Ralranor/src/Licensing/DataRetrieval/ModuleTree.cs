/*
 * Defines the serializable license hierarchy: a ModuleTree holds module collections, and each
 * collection holds module descriptions. Those nest sub-module descriptions and, through them,
 * feature descriptions with their dependencies. Tx attributes give each property an element name,
 * an order number, and whether it is stored as a node attribute or as a flat list of complex
 * items. Configuration.ImportFromAssembly builds this graph and keys the description objects by
 * their internal Value. That Value links children to parents through ModuleValue and
 * SubModuleValue.
 */
using JetBrains.Annotations;
using Ralranor.Infrastructure;
using Ralranor.Licensing.Attributes;
using Ralranor.Serialization.Attributes;

// ReSharper disable InconsistentNaming

namespace Ralranor.Licensing.DataRetrieval
{
    /// <summary>
    /// Die C#-Repräsentation der LicenseConfiguration.xml Konfigurations-Datei
    /// </summary>
    [TxType("ModuleTree", Namespace = "http://systemtechnik/license")]
    public class ModuleTree
    {
        /// <summary>
        /// Liste der Modul Gruppen (Module Collection)
        /// </summary>
        [TxElement(1, "Collections", TxElementType.FlatList, ItemName = "Collection", ItemType = TxElementType.Complex)]
        public ModuleCollection[] ModuleCollections { get; set; }
    }

    /// <summary>
    ///  Die C#-Repräsentation des Modul Gruppen-Eintrages in der LicenseConfiguration.xml Konfigurations-Datei
    /// </summary>
    [TxType(Namespace = "http://systemtechnik/license")]
    public class ModuleCollection
    {
        /// <summary>
        /// Stored as a node attribute; Configuration uses it to merge enum types into one
        /// collection.
        /// </summary>
        [TxElement(1, "Name", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
        public string Name { get; set; }

        /// <summary>
        /// Liste der Funktions-Gruppen
        /// </summary>
        [TxElement(2, "ModuleDescriptions", TxElementType.FlatList, ItemName = "Module", ItemType = TxElementType.Complex)]
        public ModuleDescription[] ModuleDescriptions { get; set; }
    }

    /// <summary>
    /// Common read-only view of Name and Description, implemented by the module, sub-module and
    /// feature descriptions.
    /// </summary>
    public interface IDescription
    {
        string Name { get; }
        string Description { get; }
    }

    /// <summary>
    ///  Die C#-Repräsentation des Funktions-Gruppen-Eintrages in der LicenseConfiguration.xml Konfigurations-Datei
    /// </summary>
    [TxType(Namespace = "http://systemtechnik/license")]
    public class ModuleDescription : IDescription
    {
        [TxElement(1, "Name", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
        public string Name { get; set; }

        /// <summary>
        /// Copied from ModuleAttribute, whose constructor defaults it to true.
        /// </summary>
        [TxElement(2, "MandantDependent", TxElementType.Bool, Storage = TxElementStorage.NodeAttribute)]
        public bool MandantDependent { get; set; }

        [TxElement(3, "Description", TxElementType.String)]
        public string Description { get; set; }

        /// <summary>
        /// Liste der Funktionen
        /// </summary>
        [TxElement(4, "SubModuleDescriptions", TxElementType.FlatList, ItemType = TxElementType.Complex, ItemName = "SubModule", MinCount = 0, Required = false)]
        public SubModuleDescription[] SubModuleDescriptions { get; set; }

        /// <summary>
        /// Boxed module enum value, used as the key in Configuration.ModuleDescriptions and matched
        /// against SubModuleDescription.ModuleValue.
        /// </summary>
        internal object Value { get; set; }
    }

    /// <summary>
    ///  Die C#-Repräsentation des Funktionen-Eintrages in der LicenseConfiguration.xml Konfigurations-Datei
    /// </summary>
    [TxType(Namespace = "http://systemtechnik/license")]
    public class FeatureDescription : IDescription
    {
        [TxElement(1, "Name", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
        public string Name { get; set; }

        /// <summary>
        /// Serializes Type as its assembly-qualified name. The setter resolves it back with
        /// Type.GetType, which yields null when the type cannot be found, and the getter needs Type
        /// to be set.
        /// </summary>
        [UsedImplicitly]
        [TxElement(2, "Type", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
        private string InternalType
        {
            get { return Type.AssemblyQualifiedName; }
            set { Type = System.Type.GetType(value); }
        }

        /// <summary>
        /// Configuration stores FeatureOptions.None as null.
        /// </summary>
        [TxElement(3, "Options", TxElementType.String, Storage = TxElementStorage.NodeAttribute, Required = false)]
        public FeatureOptions? Options { get; set; }

        [TxElement(4, "Description", TxElementType.String)]
        public string Description { get; set; }

        /// <summary>
        /// The enum type given to FeatureAttribute, whose constructor requires a non-Flags enum
        /// with None and All members.
        /// </summary>
        public System.Type Type { get; set; }

        /// <summary>
        /// Abhängigkeiten von anderen Funktionen
        /// </summary>
        [TxElement(5, "FeatureDependencies", TxElementType.FlatList, ItemType = TxElementType.Complex, ItemName = "Dependency", MinCount = 0, Required = false)]
        public FeatureDependency[] FeatureDependencies { get; set; }

        /// <summary>
        /// Boxed feature enum value, used as the key in Configuration.FeatureDescriptions.
        /// </summary>
        internal object Value { get; set; }

        /// <summary>
        /// Value of the owning sub-module description.
        /// </summary>
        internal object SubModuleValue { get; set; }
    }

    [TxType(Namespace = "http://systemtechnik/license")]
    public class FeatureDependency
    {
        /// <summary>
        /// The target feature's FeatureAttribute name, or its member name when it has none.
        /// </summary>
        [TxElement(1, "Name", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
        public string Name { get; set; }
    }
}
