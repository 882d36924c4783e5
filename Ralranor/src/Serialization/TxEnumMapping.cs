/*
 * Two-way map between enum values and their serialized strings for one version. The constructor
 * reads every public static field of the enum. A field's name comes from its single
 * TxEnumAttribute valid for the version, or from the field name if there is no such attribute.
 * Nullable enums are accepted and tracked through _IsNullable. For [Flags] enums, several names
 * are joined or split on single spaces and their values are combined by bitwise OR.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ralranor.Serialization.Attributes;
using Ralranor.Infrastructure;
using System.Globalization;

namespace Ralranor.Serialization
{
    public class TxEnumMapping
    {
        #region Constructors

        public TxEnumMapping(Type enumType, Enum version)
        {
            // A type that is not itself an enum must be Nullable of an enum; anything else throws
            // ArgumentException.
            if (!enumType.IsEnum)
            {
                _IsNullable = true;

                _EnumType = Nullable.GetUnderlyingType(enumType);
                if (_EnumType == null || !_EnumType.IsEnum)
                    throw new ArgumentException(string.Format("<{0}> ist keine Enumeration!", enumType), "enumType");
            }
            else
                _EnumType = enumType;

            _IsFlag = _EnumType.IsDefined(typeof(FlagsAttribute), false);
            foreach (var field in _EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var attributes =
                    field.GetAttributesOf<TxEnumAttribute>().GetAttributesForVersion(version);
                // Two attributes valid for the same version make the mapping ambiguous and throw.
                if (attributes.Count > 1)
                    throw new TxSerializationException("Enumeration <{0}>.<{1}> besitzt keine eindeutige Versionszuordnung",
                                                       enumType, field.Name);
                var enumValue = field.GetValue(null);
                // An attribute with a null Name falls back to the field name as well.
                var stringValue = attributes.Count == 0 ? field.Name : attributes[0].Name ?? field.Name;
                // Two fields with the same value, or two fields mapped to the same string, make
                // Add throw ArgumentException.
                _EnumToStringMapping.Add(enumValue, stringValue);
                _StringToEnumMapping.Add(stringValue, enumValue);
            }
        }
        #endregion

        #region Instance methods

        public object ToEnum(string enumString)
        {
            // For a non-flags enum the string must match a mapped name exactly, or
            // KeyNotFoundException is thrown.
            if (!_IsFlag)
                return _StringToEnumMapping[enumString];

            long result = 0;
            // Each space-separated name is looked up and OR-ed as Int64. For example, names mapped
            // to 1 and 4 give 5, which is then converted to the enum type, or its Nullable form.
            foreach (var eString in enumString.Split(' '))
                result |= ((IConvertible)_StringToEnumMapping[eString]).ToInt64(CultureInfo.InvariantCulture);

            return TxSerializer.ChangeTypeIfNecessarry(result,
                                                       _IsNullable
                                                           ? typeof(Nullable<>).MakeGenericType(new[] { _EnumType })
                                                           : _EnumType);
        }

        /// <summary>
        /// A null value of a nullable enum gives null; any other unmapped value throws.
        /// </summary>
        public string ToStringValue(object enumValue)
        {
            if (_IsNullable && enumValue == null)
                return null;
            if (!_IsFlag)
                return _EnumToStringMapping[enumValue];

            var result = "";
            // Each value produced by GetFlags is looked up. The names are joined with single
            // spaces, and the final trailing space is trimmed.
            foreach (IConvertible flag in ((IConvertible)enumValue).GetFlags())
                result += _EnumToStringMapping[flag] + " ";

            return result.TrimEnd(' ');
        }
        #endregion

        #region Readonly variables

        private readonly Dictionary<object, string> _EnumToStringMapping = new Dictionary<object, string>();
        private readonly Type _EnumType;
        private readonly bool _IsFlag;
        private readonly bool _IsNullable;
        private readonly Dictionary<string, object> _StringToEnumMapping = new Dictionary<string, object>();
        #endregion
    }
}
