using System;

namespace Norravik.Smartfox.Networking
{
    /// <summary>
    /// This attribute shall be assigned to a net action processor class.
    /// </summary>
    public sealed class NetActionProcessorAttribute : Attribute
    {
        /// <summary>
        /// The net action identifier.
        /// </summary>
        public string Identifier { get; private set; }


        /// <summary>
        /// Stores the identifier exactly as passed; default attribute usage allows one per target
        /// and is inherited by subclasses.
        /// </summary>
        public NetActionProcessorAttribute(string lIdentifier)
        {
            Identifier = lIdentifier;
        }
    }
}
