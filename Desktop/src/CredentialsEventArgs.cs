using System;

namespace Desktop
{
	/// <summary>
	/// EventArgs object for CurrentUserChanged.
	/// </summary>
	public class CredentialsEventArgs : EventArgs
	{
		/// <summary>
		/// Creates a CredentialsEventArgs following a CurrentUserChanged event.
		/// </summary>
		/// <param name="user">Current user.</param>
		/// <param name="newPassword">Whether this user's password was the thing that changed.</param>
		public CredentialsEventArgs(string user, bool newPassword)
		{
			// NewPassword is true when raised by the password indexer for the current user, and
			// false when raised by the CurrentUser setter.
			User = user;
			NewPassword = newPassword;
		}

		/// <summary>
		/// The new current user.
		/// </summary>
		/// <value>The current user.</value>
		public string User { get; private set; }

		/// <summary>
		/// Whether the new/current user's password has changed.
		/// </summary>
		/// <value><c>true</c> if [password changed]; otherwise, <c>false</c>.</value>
		public bool NewPassword { get; private set; }
	}
}
