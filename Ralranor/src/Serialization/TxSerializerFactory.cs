using System;
using Ralranor.Infrastructure;

namespace Ralranor.Serialization
{
    /// <summary>
    /// Builds one configuration with the given action and hands out serializers on it, each with
    /// its own default version.
    /// </summary>
    public class TxSerializerFactory
    {
        #region Public constructors

        public TxSerializerFactory(A<TxSerializationConfig> loadConfigAction)
        {
            Ensure.ArgumentNotNull(loadConfigAction, "loadConfigAction");
            _Config = new TxSerializationConfig();
            loadConfigAction(_Config);
        }
        #endregion

        #region Instance methods

        public TxSerializer CreateSerializer(Enum version)
        {
            Ensure.ArgumentNotNull(version, "version");
            return new TxSerializer(_Config, version);
        }
        #endregion

        #region Readonly variables

        private readonly TxSerializationConfig _Config;
        #endregion
    }
}
