/*
 * Records, on a sub-module field, that it needs another sub-module, given as an enum value from a
 * type carrying SubModuleCollectionAttribute; AllowMultiple allows several per field. Only the
 * resolved SubModuleName is kept, and Configuration.ImportFromAssembly copies it into a
 * SubModuleDependency.
 */
using System;
using System.Reflection;
using Ralranor.Infrastructure;

namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Zeigt eine Abhängigkeit einer Unter-Modul von einem anderen an. D.h. um ein Unter-Modul zu aktivieren muss die zugehörige Abhängigkeit
    /// ebenfalls aktiviert sein.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SubModuleDependencyAttribute : System.Attribute
    {
        private readonly string _SubModuleName;

        /// <summary />
        public SubModuleDependencyAttribute(object enumValue)
        {
            Ensure.ArgumentNotNull(enumValue, "enumValue"); 
            
            if (!enumValue.GetType().IsEnum)
            {
                throw new ArgumentException("Der Parmeter ist kein Enumerations-Typ!", "enumValue");
            }

            if (!enumValue.GetType().IsDefined(typeof(SubModuleCollectionAttribute), false))
            {
                throw new ArgumentException("Der Typ des Parmeter enthält keine Feature Auflistung!", "enumValue");
            }

            var fieldInfo = enumValue.GetType().GetField(enumValue.ToString(), BindingFlags.Static | BindingFlags.Public);
            var subModuleAttributes = fieldInfo.GetCustomAttributes(typeof(SubModuleAttribute), false);
            var subModuleAttribute = subModuleAttributes.Length > 0 ? (SubModuleAttribute)subModuleAttributes[0] : null;
            // The name comes from the target's SubModuleAttribute when present, otherwise from the
            // member name via ToString. An undefined numeric value makes GetField return null,
            // which throws at the attribute lookup.
            _SubModuleName = subModuleAttribute != null ? subModuleAttribute.Name : enumValue.ToString();
        }

        /// <summary />
        public string SubModuleName
        {
            get { return _SubModuleName; }
        }
    }
}
