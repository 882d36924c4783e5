/*
 * Names a module collection on an enum type. Configuration.ImportFromAssembly merges all enum
 * types sharing this Name into one ModuleCollection, so the name must not be null or empty.
 */
using System;
using Ralranor.Infrastructure;

namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Dieses Attribut kennzeichnet eine Aufzählung mit Modul.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum, AllowMultiple = false)]
    public class ModuleCollectionAttribute : System.Attribute
    {
        /// <summary />
        public ModuleCollectionAttribute(string name)
        {
            Ensure.ArgumentNotNullOrEmptyString(name, "name");
            Name = name;
        }

        /// <summary />
        public string Name { get; private set; }
    }
}
