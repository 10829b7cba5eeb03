/*
 * Marks a member as data-bindable, with an optional ID and a flag for allowing backwards binding.
 */
using System;

namespace Experimental
{
    public class DataBindableAttribute : Attribute
    {
        public readonly string ID;
        public readonly bool AllowBackwardsBinding;

        public DataBindableAttribute(string lID = null, bool lAllowBackwardsBinding = false)
        {
            ID = lID;
            AllowBackwardsBinding = lAllowBackwardsBinding;
        }
    }
}
