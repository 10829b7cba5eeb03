/*
 * Holds reward spinner switches. Every flag starts true, including both login-show cases, and
 * login_show starts as an instance rather than null.
 */
namespace GARRAREX.ConfigurationClasses {
	public class RewardSpinner {
        public bool enabled = true;
        public bool frontend = true;
        public bool earn_coins = true;
        public LoginShow login_show = new LoginShow();
        
        public class LoginShow {
            public bool new_user = true;
            public bool existing_user = true;
        }
    }
}
