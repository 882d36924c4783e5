/*
 * Lists ignore-rule types for a class, struct or property. GetRuleInstances turns each listed type
 * into a fresh ITxIgnoreRule instance.
 */
using System;

namespace Ralranor.Serialization.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property, AllowMultiple = false)]
    public class TxIgnoreAttribute : Attribute
    {
        private readonly Type[] m_RuleTypes;

        /// <summary>
        /// Calling with no arguments leaves RuleTypes as an empty array.
        /// </summary>
        public TxIgnoreAttribute(params Type[] ruleTypes)
        {
            m_RuleTypes = ruleTypes;
        }

        public Type[] RuleTypes
        {
            get { return m_RuleTypes; }
        }
    }
}
