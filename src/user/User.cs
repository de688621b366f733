/*
 * The signed-in user (the adult whose account holds the players) and who it is.
 */
namespace GraphoGame.user {
	public class User {
		public long UserID;
	}

	public class UserHandler {
		public static UserHandler Instance { get; } = new UserHandler();

		/// <summary>
		/// Set by sign-in.
		/// </summary>
		public User CurrentUser;
	}
}
