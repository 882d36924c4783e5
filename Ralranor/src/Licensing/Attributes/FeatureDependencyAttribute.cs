/*
 * Records, on a feature field, that the feature needs another feature, given as an enum value from
 * a type carrying FeatureCollectionAttribute. AllowMultiple lets one field list several
 * dependencies. Configuration.ImportFromAssembly keeps only FeatureName, turning each attribute
 * into a FeatureDependency.
 */
using System;
using System.Reflection;
using Ralranor.Infrastructure;

namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Zeigt eine Abhängigkeit einer Funktion von einer anderen an. D.h. um eine Funktion zu aktivieren muss die zugehörige Abhängigkeit
    /// ebenfalls aktiviert sein.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FeatureDependencyAttribute : Attribute
    {
        private readonly Type _FeatureType;
        private readonly string _FeatureName;

        /// <summary />
        public FeatureDependencyAttribute(object feature)
        {
            Ensure.ArgumentNotNull(feature, "feature");

            if (!feature.GetType().IsEnum)
            {
                throw new ArgumentException("Der Parmeter ist kein Enumerations-Typ!", "feature");
            }

            if (!feature.GetType().IsDefined(typeof(FeatureCollectionAttribute), false))
            {
                throw new ArgumentException("Der Typ des Parmeter enthält keine Feature Auflistung!", "feature");
            }

            var fieldInfo = feature.GetType().GetField(feature.ToString(), BindingFlags.Static | BindingFlags.Public);
            var featureAttributes = fieldInfo.GetCustomAttributes(typeof(FeatureAttribute), false);
            // A target member without FeatureAttribute is accepted here, unlike in
            // FeatureCollectionAttribute, so the indexing is guarded by the length check.
            var featureAttribute = featureAttributes.Length > 0 ? (FeatureAttribute)featureAttributes[0] : null;
            if (featureAttribute != null)
            {
                _FeatureType = featureAttribute.FeatureType;
                _FeatureName = featureAttribute.Name;
            }
            else
            {
                // Without FeatureAttribute the name falls back to the member name, so a member
                // Export gives "Export", and FeatureType stays null.
                _FeatureName = feature.ToString();
            }
        }
        
        /// <summary />
        public Type FeatureType
        {
            get { return _FeatureType; }
        }

        /// <summary />
        public string FeatureName
        {
            get { return _FeatureName; }
        }
    }
}
