/*
 * Abstract base for attributes with a required name, checked through Ensure in the constructor and
 * in the setter, plus an optional description that has no check.
 */
using System;
using Ralranor.Infrastructure;

namespace Ralranor.Licensing.Attributes
{
    public abstract class DescriptionAttribute : Attribute
    {
        private string _Name;

        protected DescriptionAttribute(string name)
        {
            Ensure.ArgumentNotNullOrEmptyString(name, "name");

            _Name = name;
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                Ensure.PropertyNotNullOrEmptyString(value, "Name");

                _Name = value;
            }
        }

        public string Description { get; set; }
    }
}
