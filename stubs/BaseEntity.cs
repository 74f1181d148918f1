// Stand-in for the platform's entity base class: properties are read by name.
using System;
using System.Reflection;

namespace VALRELIO.Runtime.DataObject.Entity
{
    public abstract class BaseEntity
    {
        /// <summary>
        /// The value of the named property; an unknown name throws.
        /// </summary>
        public object this[string name]
        {
            get
            {
                PropertyInfo property = GetType().GetProperty(name);
                if (property == null)
                {
                    throw new ArgumentException(GetTypeName() + " has no property " + name, nameof(name));
                }
                return property.GetValue(this);
            }
        }

        public string GetTypeName()
        {
            return GetType().FullName;
        }

        internal BaseEntity Clone()
        {
            return (BaseEntity)MemberwiseClone();
        }
    }
}
