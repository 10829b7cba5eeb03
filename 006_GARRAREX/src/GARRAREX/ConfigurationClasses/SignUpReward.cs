/*
 * Lists the sign-up rewards, each with an image URI and a text key.
 */
namespace GARRAREX.ConfigurationClasses {
	public class SignUpReward {
		public class Reward {
			public string imageUri;
			public string textKey;
		}

		public Reward[] rewards;
	}
}
