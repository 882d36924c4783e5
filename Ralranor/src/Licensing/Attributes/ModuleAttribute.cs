using System;

namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Dieses Attribut kennzeichnet ein Modul einer Funktion.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ModuleAttribute : DescriptionAttribute
    {
        /// <summary />
        public ModuleAttribute(string name):base(name)
        {
            // Modules default to mandant-dependent; set MandantDependent = false explicitly for
            // modules shared by all mandants.
            MandantDependent = true;
        }

        /// <summary />
        public bool MandantDependent { get; set; }
    }
}
