namespace Brivator
{
	/// <summary>
	/// What one login attempt sends: its type, and the e-mail and password (Standard) or the
	/// platform's token and player id (the sign-ins and token logins).
	/// </summary>
	public class LoginDetails
	{
		public LoginHandler.eLoginType LoginType { get; set; }
		/// <summary>The platform's name ("ios", "google", …) for account linking.</summary>
		public string Type { get; set; }
		public string Email { get; set; }
		public string Password { get; set; }
		public string AccessToken { get; set; }
		public string Id { get; set; }
	}
}
