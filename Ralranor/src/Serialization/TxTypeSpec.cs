using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ralranor.Serialization
{
    /// <summary>
    /// What one type looks like in one schema version: its name, its elements in write order and
    /// the specs of the derived types that may stand in its place.
    /// </summary>
    public class TxTypeSpec : TxSpec
    {
        #region Public constructors

        public TxTypeSpec()
        {
            DerivedSpecs = new List<TxTypeSpec>();
        }
        #endregion

        #region Public accessors

        public Type Type { get; set; }
        public TxElementSpec[] Elements { get; set; }
        /// <summary>
        /// Filled by TxTypeConfig.FromType when a derived type of the same version is imported.
        /// </summary>
        public List<TxTypeSpec> DerivedSpecs { get; private set; }
        /// <summary>
        /// The public parameterless constructor; null for abstract types and types without one.
        /// </summary>
        public ConstructorInfo Constructor { get; set; }
        #endregion
    }
}
