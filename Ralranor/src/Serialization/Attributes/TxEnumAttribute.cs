/*
 * Attribute that gives an enum or enum field a serialized name; TxEnumMapping selects it per
 * version.
 */
using System;

namespace Ralranor.Serialization.Attributes
{
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, AllowMultiple = true)]
    public class TxEnumAttribute : TxTypeAttribute
    {
        public TxEnumAttribute()
        {}
    }
}
