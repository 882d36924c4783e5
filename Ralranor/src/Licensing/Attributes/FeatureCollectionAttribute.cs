/*
 * Marks an enum type as a collection of features and links it to one sub-module, given as an enum
 * value whose type carries SubModuleCollectionAttribute. Configuration.ImportFromAssembly compares
 * Module with each sub-module field value to attach this collection's features to that sub-module.
 */
using System;
using System.Reflection;
using Ralranor.Infrastructure;

namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Dieses Attribut kennzeichnet eine Aufzählung mit Funktionen. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum, AllowMultiple = false)]
    public class FeatureCollectionAttribute : Attribute
    {
        /// <summary />
        public FeatureCollectionAttribute(object subModule)
        {
            Ensure.ArgumentNotNull(subModule, "subModule");

            if (!subModule.GetType().IsEnum)
            {
                throw new ArgumentException("Der Parmeter ist kein Enumerations-Typ!", "subModule");
            }

            if (!subModule.GetType().IsDefined(typeof(SubModuleCollectionAttribute), false))
            {
                throw new ArgumentException("Der Typ des Parmeter enthält keine Modul Auflistung!", "subModule");
            }

            // The value must name a declared member that carries a SubModuleAttribute. An
            // undefined numeric value yields no field, and a member without the attribute yields
            // an empty array; either case throws here.
            var fieldInfo = subModule.GetType().GetField(subModule.ToString(), BindingFlags.Static | BindingFlags.Public);
            ModuleAttribute = (SubModuleAttribute)fieldInfo.GetCustomAttributes(typeof(SubModuleAttribute), false)[0];
            Module = (Enum)subModule;
        }

        /// <summary />
        public string Name { get; set; }

        /// <summary />
        public SubModuleAttribute ModuleAttribute { get; private set; }

        /// <summary />
        public Enum Module { get; private set; }
    }
}
