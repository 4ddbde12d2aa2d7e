using System;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// Provides static methods that can be used to evaluate user password strength.
	/// </summary>
	public static class StrongPasswordHelper
	{
		public const int PASSWORD_LENGHT = 8;

		/// <summary>
		/// Indica se la password è sicura
		/// </summary>
		/// <param name="user">Utente a cui associa la password. E' utili verificare che non contenga il nome/cognome.</param>
		/// <param name="password">Nuova password</param>
		public static PasswordStatus Validate(String user, String password)
		{
			return Validate(user, null, password);
		}

		/// <summary>
		/// Indica se la password è sicura
		/// </summary>
		/// <param name="user">Utente a cui associa la password. E' utili verificare che non contenga il nome/cognome.</param>
		/// <param name="password">Password attuale</param>
		/// <param name="newPassword">Nuova password</param>
		public static PasswordStatus Validate(String user, String password, String newPassword)
		{
			//Verifica sicurezza della password

			int charType = 0;
			// Checks run in order and the first failure is returned.
			if (newPassword.Length < PASSWORD_LENGHT)
				return PasswordStatus.TooShort;

			if (!String.IsNullOrEmpty(password) && newPassword.Equals(password))
				return PasswordStatus.Unchanged;

			// The upper limit applies to the length of the Base64Helper.Encrypt output, not the
			// raw password.
			if (!String.IsNullOrEmpty(newPassword) && Base64Helper.Encrypt(newPassword).Length > 30)
				return PasswordStatus.TooLong;

			if (Regex.Match(newPassword, @"[\d+]", RegexOptions.ECMAScript).Success)
				charType++; //Numeri

			if (Regex.Match(newPassword, @"[a-z]", RegexOptions.ECMAScript).Success)
				charType++; //Lettere minuscole

			if (Regex.Match(newPassword, @"[A-Z]", RegexOptions.ECMAScript).Success)
				charType++; //Lettere maiuscole

			if (Regex.Match(newPassword, @"[\W]", RegexOptions.ECMAScript).Success)
				charType++; //Carattere speciale

			// Counts letters outside a-z and A-Z, such as accented ones. At least 3 of the 5
			// classes are required.
			if (Regex.Match(newPassword, @"[\p{L}-[a-zA-Z\W]]", RegexOptions.ECMAScript).Success)
				charType++; //Accento o vocale accentata

			if (charType >= 3)
			{
				char[] sepChar = new char[] { '\t', ',', '.', ':', ';', ' ', '-', '_', '|', '+', '&', '$', '£', '€' };

				// The user name splits on these separators. For example, "ab.cdef" gives "ab" and
				// "cdef", and only parts of 3 or more characters are checked. The match is
				// case-sensitive.
				String[] userParts = user.Split(sepChar, StringSplitOptions.RemoveEmptyEntries);

				foreach (String uPart in userParts)
				{
					if (uPart.Length >= 3)
					{
						if (newPassword.Contains(uPart))
						{
							return PasswordStatus.ContainUserToken;
						}
					}
				}

				return PasswordStatus.Valid;
			}

			return PasswordStatus.NotStrong;
		}

	}
}
