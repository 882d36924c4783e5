/*
 * Marks an enum field as a feature and ties it to a second enum type, FeatureType, which the
 * constructor validates. FeatureType must be a non-Flags enum that declares members named None and
 * All. Configuration.ImportFromAssembly copies Name, Description, FeatureType and Options into a
 * FeatureDescription.
 */
using System;
using System.Reflection;
using Ralranor.Infrastructure;

namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Dieses Attribut kennzeichnet eine Funktion.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class FeatureAttribute : DescriptionAttribute
    {
        private readonly Type _FeatureType;

        /// <summary />
        public FeatureAttribute(string name, Type featureType)
            : base(name)
        {
            Ensure.ArgumentNotNull(featureType, "featureType");

            if (!featureType.IsEnum)
            {
                throw new ArgumentException("Der Parmeter featureType ist kein Enumerations-Typ!", "featureType");
            }

            // IsDefined with inherit set to false looks only at the enum type itself, and any enum
            // marked [Flags] is refused.
            if (featureType.IsDefined(typeof(FlagsAttribute), false))
            {
                throw new ArgumentException("Der Parmeter featureType ist eine Auflistung mit Flags!", "featureType");
            }

            // GetField by name finds the public static field that each enum member compiles to, so
            // null means there is no member called None; All is checked the same way below.
            if (featureType.GetField("None") == null)
            {
                throw new ArgumentException("Der Parmeter featureType enthält keinen Enumerations-Wert 'None'!", "featureType");
            }

            if (featureType.GetField("All") == null)
            {
                throw new ArgumentException("Der Parmeter featureType enthält keinen Enumerations-Wert 'All'!", "featureType");
            }

            _FeatureType = featureType;
        }

        /// <summary />
        public Type FeatureType
        {
            get { return _FeatureType; }
        }

        /// <summary />
        public FeatureOptions Options { get; set; }
    }
}
