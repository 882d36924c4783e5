using System;

namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Dieses Attribut wird genutzt, um einer Eigenschaft einer Funktion eine Beschreibung zuzuordnen
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class FeatureElementDescriptionAttribute : DescriptionAttribute
    {
        /// <summary />
        public FeatureElementDescriptionAttribute(string name):base(name)
        {
        }
    }
}
