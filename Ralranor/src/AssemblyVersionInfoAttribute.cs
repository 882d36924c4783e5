/*
 * Assembly-level attribute, allowed once per assembly, that stores the revision string and debug
 * flag passed to its constructor and exposes them through read-only properties.
 */
using System;

namespace Ralranor
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    class AssemblyVersionInfoAttribute : Attribute
    {
        readonly string _revision;
        readonly bool _isDebug;

        public AssemblyVersionInfoAttribute(string revision, bool isDebug)
        {
            _revision = revision;
            _isDebug = isDebug;
        }

        public string Revision { get { return _revision; } }
        public bool IsDebug { get { return _isDebug; } }
    }
}
