using System;

namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Dieses Attribut kennzeichnet ein Unter-Modul einer Funktion.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class SubModuleAttribute : DescriptionAttribute
    {
        /// <summary />
        public SubModuleAttribute(string name):base(name)
        {   
        }

        /// <summary />
        public SubModuleOptions Options { get; set; }
    }
}
