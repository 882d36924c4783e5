/*
 * Declares the serializable sub-module description and its dependency entry, both mapped by Tx
 * attributes to elements or node attributes, plus the ITimeProvider contract that Context carries.
 * Configuration.ImportFromAssembly fills these objects from enum attributes.
 */
using System;
using Ralranor.Licensing.Attributes;

namespace Ralranor.Licensing.DataRetrieval
{
    /// <summary>
    /// Bildet ein Modul des Lizenzsystems basierend auf den LicenseConfiguration.xml Konfigurations-Dateien ab.
    /// </summary>
    [Serialization.Attributes.TxType(Namespace = "http://systemtechnik/license")]
    public class SubModuleDescription : IDescription
    {
        [Serialization.Attributes.TxElement(1, "Name", Serialization.Attributes.TxElementType.String, Storage = Serialization.Attributes.TxElementStorage.NodeAttribute)]
        public string Name { get; set; }

        /// <summary>
        /// Nullable because Configuration stores SubModuleOptions.None as null; the element is
        /// marked Required = false.
        /// </summary>
        [Serialization.Attributes.TxElement(2, "Options", Serialization.Attributes.TxElementType.String, Storage = Serialization.Attributes.TxElementStorage.NodeAttribute, Required = false)]
        public SubModuleOptions? Options { get; set; }

        [Serialization.Attributes.TxElement(3, "Description", Serialization.Attributes.TxElementType.String)]
        public string Description { get; set; }

        /// <summary>
        /// Liste der Funktionen, 
        /// </summary>
        [Serialization.Attributes.TxElement(4, "FeatureDescriptions", Serialization.Attributes.TxElementType.FlatList, ItemType = Serialization.Attributes.TxElementType.Complex, ItemName = "Feature", MinCount = 0, Required = false)]
        public FeatureDescription[] FeatureDescriptions { get; set; }

        /// <summary>
        /// Abhängigkeiten von anderen Funktion-Gruppen (-Module).
        /// </summary>
        [Serialization.Attributes.TxElement(5, "SubModuleDependencies", Serialization.Attributes.TxElementType.FlatList, ItemType = Serialization.Attributes.TxElementType.Complex, ItemName = "Dependency", MinCount = 0, Required = false)]
        public SubModuleDependency[] SubModuleDependencies { get; set; }

        /// <summary>
        /// The boxed sub-module enum value, used as the key in Configuration.SubModuleDescriptions;
        /// it carries no TxElement attribute.
        /// </summary>
        internal object Value { get; set; }

        /// <summary>
        /// Value of the owning ModuleDescription, linking the flat dictionary entry back to its
        /// module.
        /// </summary>
        internal object ModuleValue { get; set; }
    }

    [Serialization.Attributes.TxType(Namespace = "http://systemtechnik/license")]
    public class SubModuleDependency
    {
        /// <summary>
        /// Holds only the target sub-module's name, taken from its SubModuleAttribute or its member
        /// name.
        /// </summary>
        [Serialization.Attributes.TxElement(1, "Name", Serialization.Attributes.TxElementType.String, Storage = Serialization.Attributes.TxElementStorage.NodeAttribute)]
        public string Name { get; set; }
    }

    public interface ITimeProvider
    {
        /// <summary>
        /// Both methods take a machine id, a mandant id and a current time, matching the properties
        /// of Context.
        /// </summary>
        void AddTimestamp(string machineId, uint mandantId, DateTime now);
        void CheckTimestamp(string machineId, uint mandantId, DateTime now);
    }
}
