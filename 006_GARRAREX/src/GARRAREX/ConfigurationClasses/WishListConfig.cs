/*
 * Holds wish list settings, enabled by default with a limit of 30.
 */
using System.Collections.Generic;

namespace GARRAREX.ConfigurationClasses {
    public class WishListConfig {
        public bool IsEnabled = true;
        
        public bool IsShopOwnershipEnabled = true;
        
        public List<string> ShopOwnershipSectionDisabled = new List<string>();
        
        public int Limit = 30;
        
        /// <summary>
        /// True only when shop ownership is on and the section is not in the disabled list.
        /// </summary>
        public bool CheckShopOwnershipEnabled(string section) {
            return IsShopOwnershipEnabled && !ShopOwnershipSectionDisabled.Contains(section);
        }
    }
}
