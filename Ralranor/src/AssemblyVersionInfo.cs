/*
 * Holds the build's revision string and a debug flag as compile-time constants.
 */
namespace Ralranor
{
    class AssemblyVersionInfo
    {
        public const string Revision = "38495";
        public const bool IsDebug = false;
    }
}
