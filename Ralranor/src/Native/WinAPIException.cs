namespace Ralranor.Native
{
    /// <summary>
    /// Failures from native calls are reported as this type so callers can catch them apart from
    /// other errors.
    /// </summary>
    public class WinAPIException : Ralranor.ExceptionBase.RalranorException
    {
        public WinAPIException(string message, string source)
            : base(message, source)
        {
        }

        public WinAPIException(string message, string source, System.Exception innerException)
            : base(message, source, innerException)
        {
        }

        /// <summary>
        /// Creates a new WinAPIException with the Windows Error Code of the last error. 
        /// </summary>
        /// <param name="source"> According CodeConformance CA1806 normally it is set to MethodInfo.CurrentMethod, 
        /// but NETCF 2.0 does not support it and it is possible to write it as a string.</param>
        /// <returns> A new WinAPIException</returns>
        public static WinAPIException CreateWithLastErrorCode( string source)
        {
           // The error code is read once when this runs, so call it right after the failing native
           // call; any native call made in between could replace the value reported here.
           return new WinAPIException(
                 string.Format("Windows Error Code: {0}", Native.WinApi.GetLastError()),
                 source);
        }
    }
}
