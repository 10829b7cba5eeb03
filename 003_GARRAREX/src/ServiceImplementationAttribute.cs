using System;

namespace GARRAREX
{
    /// <summary>
    /// One type may declare several services; subclasses do not inherit the declaration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false, AllowMultiple = true )]
    public class ServiceImplementationAttribute : Attribute
    {
        public string Name { get; set; }
        public Type Type { get; set; }
        public string Category { get; set; }
        /// <summary>
        /// False for a fallback (e.g. a null implementation) that gives way to the real one.
        /// </summary>
        public bool IsPrimaryServiceImplementation { get; }

        public ServiceImplementationAttribute(bool isPrimaryServiceImplementation = true)
        {
            IsPrimaryServiceImplementation = isPrimaryServiceImplementation;
        }
    }
}
