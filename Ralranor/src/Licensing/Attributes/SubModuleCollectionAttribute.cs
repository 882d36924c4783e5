/*
 * Marks an enum type as a collection of sub-modules belonging to one module, given as an enum
 * value whose type carries ModuleCollectionAttribute. Configuration.ImportFromAssembly compares
 * Module with each module field value. On a match, it reads this enum's SubModuleAttribute fields
 * as that module's sub-modules.
 */
using System;
using System.Reflection;
using Ralranor.Infrastructure;

namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Dieses Attribut kennzeichnet eine Aufzählung mit Unter-Modulen. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum, AllowMultiple = false)]
    public class SubModuleCollectionAttribute : System.Attribute
    {
        /// <summary />
        public SubModuleCollectionAttribute(object module)
        {
            Ensure.ArgumentNotNull(module, "module"); 
            
            if (!module.GetType().IsEnum)
            {
                throw new ArgumentException("Der Parmeter ist kein Enumerations-Typ!", "module");
            }

            if (!module.GetType().IsDefined(typeof(ModuleCollectionAttribute), false))
            {
                throw new ArgumentException("Der Typ des Parmeter enthält keine Modul Auflistung!", "module");
            }

            var fieldInfo = module.GetType().GetField(module.ToString(), BindingFlags.Static | BindingFlags.Public);
            // The value must be a declared member carrying ModuleAttribute; otherwise the field
            // lookup or the [0] index throws.
            ModuleAttribute = (ModuleAttribute)fieldInfo.GetCustomAttributes(typeof(ModuleAttribute), false)[0];
            Module = (Enum)module;
        }

        /// <summary />
        public string Name { get; set; }

        /// <summary />
        public ModuleAttribute ModuleAttribute { get; private set; }

        /// <summary />
        public Enum Module { get; private set; }
    }
}
