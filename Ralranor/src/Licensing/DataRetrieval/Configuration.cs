/*
 * Builds the license module hierarchy by reflecting over an assembly's enum types: module
 * collections hold modules, sub-module collections point at one module, and feature collections
 * point at one sub-module. ImportFromAssembly walks these links top-down, creating
 * ModuleDescription, SubModuleDescription and FeatureDescription objects. It nests them into the
 * ModuleTree and also indexes each by its boxed enum value in three dictionaries. The tree and
 * dictionaries are shared state that grows with each call, so several assemblies can be imported
 * one after another, but importing the same enum value twice throws from Dictionary.Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ralranor.Infrastructure;
using Ralranor.Licensing.Attributes;

namespace Ralranor.Licensing.DataRetrieval
{
    /// <summary>
    /// Bildet in C#-Datenstrukturen die Lizenzmodule basierend auf den LicenseConfiguration.xml Konfigurations-Dateien ab.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Root of the serializable hierarchy; its ModuleCollections is null until the first
        /// import.
        /// </summary>
        private readonly ModuleTree _ModuleTree = new ModuleTree();
        /// <summary>
        /// Keys are boxed enum values, which compare equal only for the same enum type and value,
        /// so members of different enum types never collide even when their numbers are equal.
        /// </summary>
        private readonly Dictionary<object, ModuleDescription> _ModuleDescriptions = new Dictionary<object, ModuleDescription>();
        private readonly Dictionary<object, SubModuleDescription> _SubModuleDescriptions = new Dictionary<object, SubModuleDescription>();
        private readonly Dictionary<object, FeatureDescription> _FeatureDescriptions = new Dictionary<object, FeatureDescription>();

        /// <summary>
        /// These accessors return the fields themselves, so internal callers see every later
        /// import.
        /// </summary>
        internal ModuleTree ModuleTree
        {
            get { return _ModuleTree; }
        }

        internal Dictionary<object, ModuleDescription> ModuleDescriptions
        {
            get { return _ModuleDescriptions; }
        }

        internal Dictionary<object, SubModuleDescription> SubModuleDescriptions
        {
            get { return _SubModuleDescriptions; }
        }

        internal Dictionary<object, FeatureDescription> FeatureDescriptions
        {
            get { return _FeatureDescriptions; }
        }

        /// <summary>
        /// Attribute constructors run when GetCustomAttributes is called during this method, so
        /// their checks (enum type, required attributes on the referenced member) surface here as
        /// exceptions.
        /// </summary>
        public void ImportFromAssembly(Assembly assembly)
        {
            var moduleCollections = new Dictionary<string, ModuleCollection>();
            // Seeds the name lookup with collections from earlier imports, so modules from this
            // assembly join an existing collection of the same name instead of creating a second
            // one.
            if (_ModuleTree.ModuleCollections != null)
            {
                ArrayEx.ForEach(_ModuleTree.ModuleCollections, c => moduleCollections.Add(c.Name, c));
            }

            var moduleCollectionTypes = new List<Type>();
            var subModuleCollectionTypes = new List<Type>();
            var featureCollectionTypes = new List<Type>();

            var applicationType = assembly;

            // This first pass only sorts types. Because of the else-if chain, a type carrying more
            // than one collection attribute is filed under the first of module, sub-module and
            // feature.
            foreach (Type type in applicationType.GetTypes())
            {
                if (type.IsDefined(typeof(ModuleCollectionAttribute), false))
                {
                    moduleCollectionTypes.Add(type);
                }
                else if (type.IsDefined(typeof(SubModuleCollectionAttribute), false))
                {
                    subModuleCollectionTypes.Add(type);
                }
                else if (type.IsDefined(typeof(FeatureCollectionAttribute), false))
                {
                    featureCollectionTypes.Add(type);
                }
            }

            foreach (var moduleCollectionType in moduleCollectionTypes)
            {
                // Indexing [0] is safe because IsDefined selected this type, and AllowMultiple is
                // false.
                var moduleCollectionAttribute = (ModuleCollectionAttribute)moduleCollectionType.GetCustomAttributes(typeof(ModuleCollectionAttribute), false)[0];

                ModuleCollection moduleCollection;
                if (!moduleCollections.ContainsKey(moduleCollectionAttribute.Name))
                {
                    moduleCollection = new ModuleCollection
                    {
                        Name = moduleCollectionAttribute.Name
                    };
                    moduleCollections.Add(moduleCollection.Name, moduleCollection);
                }
                else
                {
                    moduleCollection = moduleCollections[moduleCollectionAttribute.Name];
                }

                var allModuleDescriptions = new List<ModuleDescription>();

                // Only public static fields are enum members; those without ModuleAttribute are
                // skipped and get no description.
                foreach (var moduleTypeField in moduleCollectionType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (moduleTypeField.IsDefined(typeof(ModuleAttribute), false))
                    {
                        var moduleAttribute =
                            moduleTypeField.GetCustomAttributes(typeof(ModuleAttribute), false)[0] as ModuleAttribute;

                        // Value is the boxed enum member itself, read with GetValue(null) because
                        // enum members are static fields. It serves as the dictionary key and as
                        // the link target for sub-modules.
                        var moduleDescription = new ModuleDescription
                                                    {
                                                        Name = moduleAttribute.Name,
                                                        Description = moduleAttribute.Description,
                                                        MandantDependent = moduleAttribute.MandantDependent,
                                                        Value = moduleTypeField.GetValue(null)
                                                    };
                        // Throws ArgumentException if this enum value was already imported.
                        _ModuleDescriptions.Add(moduleDescription.Value, moduleDescription);
                        allModuleDescriptions.Add(moduleDescription);

                        var allSubModuleDescriptions = new List<SubModuleDescription>();

                        // Every sub-module collection is scanned for each module, so the work
                        // grows with modules times sub-module collection types; only collections
                        // whose Module equals this field's value contribute.
                        foreach (var subModuleCollectionType in subModuleCollectionTypes)
                        {
                            var subModuleCollectionAttribute =
                                (SubModuleCollectionAttribute)
                                subModuleCollectionType.GetCustomAttributes(typeof(SubModuleCollectionAttribute), false)[0];
                            // Equals on the boxed Enum from SubModuleCollectionAttribute.Module is
                            // true only for the same enum type and member value.
                            if (subModuleCollectionAttribute.Module.Equals(moduleTypeField.GetValue(null)))
                            {
                                foreach (var subModuleField in subModuleCollectionType.GetFields(BindingFlags.Static | BindingFlags.Public))
                                {
                                    if (subModuleField.IsDefined(typeof(SubModuleAttribute), false))
                                    {
                                        var subModuleAttribute =
                                            subModuleField.GetCustomAttributes(typeof(SubModuleAttribute), false)[0] as
                                            SubModuleAttribute;
                                        // SubModuleOptions.None is stored as null, so Options
                                        // stays empty unless the attribute sets a real option;
                                        // ModuleValue links back to the owning module.
                                        var subModuleDescription = new SubModuleDescription
                                                                       {
                                                                           Name = subModuleAttribute.Name, 
                                                                           Description = subModuleAttribute.Description, 
                                                                           Options = subModuleAttribute.Options == SubModuleOptions.None ? null : (SubModuleOptions?)subModuleAttribute.Options, 
                                                                           Value = subModuleField.GetValue(null), 
                                                                           ModuleValue = moduleDescription.Value
                                                                       };
                                        _SubModuleDescriptions.Add(subModuleDescription.Value, subModuleDescription);
                                        allSubModuleDescriptions.Add(subModuleDescription);

                                        // Each SubModuleDependencyAttribute has already resolved
                                        // its target to a name. Only that name is kept, and
                                        // SubModuleDependencies stays null when there are none.
                                        var subModuleDependencies = subModuleField.GetCustomAttributes(typeof(SubModuleDependencyAttribute), false);
                                        if (subModuleDependencies != null && subModuleDependencies.Length > 0)
                                        {
                                            var allSubModuleDependencies = new List<SubModuleDependency>();
                                            foreach (var subModuleDependency in subModuleDependencies)
                                            {
                                                allSubModuleDependencies.Add(new SubModuleDependency
                                                                                 {
                                                                                     Name = ((SubModuleDependencyAttribute) subModuleDependency).SubModuleName
                                                                                 });
                                            }
                                            subModuleDescription.SubModuleDependencies = allSubModuleDependencies.ToArray();
                                        }

                                        // Gathered across all feature collections linked to this
                                        // sub-module.
                                        var allFeatureDescriptions = new List<FeatureDescription>();
                                        foreach (var featureCollectionType in featureCollectionTypes)
                                        {
                                            var featureCollectionAttribute =
                                                featureCollectionType.GetCustomAttributes(
                                                    typeof(FeatureCollectionAttribute), false)[0] as
                                                FeatureCollectionAttribute;
                                            // GetValue on a static field ignores its object
                                            // argument, so this reads the sub-module's enum value,
                                            // compared in the same way as the module match above.
                                            if (featureCollectionAttribute.Module.Equals(subModuleField.GetValue(0)))
                                            {
                                                foreach(var featureField in featureCollectionType.GetFields(BindingFlags.Static | BindingFlags.Public))
                                                {
                                                    if (featureField.IsDefined(typeof(FeatureAttribute), false))
                                                    {
                                                        var featureAttribute =
                                                            featureField.GetCustomAttributes(typeof(FeatureAttribute), false)[0] as
                                                            FeatureAttribute;
                                                        // Type is the enum given to FeatureAttribute,
                                                        // already checked to declare None and All.
                                                        // SubModuleValue links back to the owning
                                                        // sub-module, and FeatureOptions.None becomes null
                                                        // as it does for sub-modules.
                                                        var featureDescription = new FeatureDescription
                                                                                     {
                                                                                         Name = featureAttribute.Name,
                                                                                         Description =
                                                                                             featureAttribute.Description,
                                                                                         Type = featureAttribute.FeatureType,
                                                                                         Options = featureAttribute.Options == FeatureOptions.None ? null : (FeatureOptions?)featureAttribute.Options, 
                                                                                         Value = featureField.GetValue(null),
                                                                                         SubModuleValue = subModuleDescription.Value
                                                                                     };
                                                        // Throws on a feature value that is already present,
                                                        // as for modules.
                                                        _FeatureDescriptions.Add(featureDescription.Value, featureDescription);
                                                        allFeatureDescriptions.Add(featureDescription);

                                                        var featureDependencies = featureField.GetCustomAttributes(typeof(FeatureDependencyAttribute), false);
                                                        if (featureDependencies != null && featureDependencies.Length > 0)
                                                        {
                                                            var allFeatureDependencies = new List<FeatureDependency>();
                                                            foreach (var featureDependency in featureDependencies)
                                                            {
                                                                // FeatureName is the target's FeatureAttribute name
                                                                // or, without one, its member name.
                                                                allFeatureDependencies.Add(new FeatureDependency { Name = ((FeatureDependencyAttribute) featureDependency).FeatureName });
                                                            }
                                                            featureDescription.FeatureDependencies = allFeatureDependencies.ToArray();
                                                        }
                                                    }
                                                }
                                                // Assigned inside the matching branch, so each
                                                // further matching collection overwrites it with a
                                                // longer array holding all features so far. With no
                                                // match, FeatureDescriptions stays null.
                                                subModuleDescription.FeatureDescriptions = allFeatureDescriptions.ToArray();
                                            }
                                        }
                                    }
                                }
                                // Likewise set only when a sub-module collection matches, each
                                // time with all sub-modules gathered so far. A module with no
                                // matching collection keeps SubModuleDescriptions null.
                                moduleDescription.SubModuleDescriptions = allSubModuleDescriptions.ToArray();
                            }
                        }
                    }
                }
                // Replaces rather than appends: a later enum type or import using the same
                // collection name swaps out this list in the tree, while the earlier modules stay
                // in _ModuleDescriptions.
                moduleCollection.ModuleDescriptions = allModuleDescriptions.ToArray();
            }
            // The tree receives the collections in the dictionary's enumeration order, including
            // those carried over from earlier imports.
            _ModuleTree.ModuleCollections = moduleCollections.Values.ToArray();
        }
    }
}
