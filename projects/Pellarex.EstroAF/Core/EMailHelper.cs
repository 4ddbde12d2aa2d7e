using System;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core {
	/// <summary>
	/// Helper class for email.
	/// </summary>
	public static class EMailHelper {

		/// <summary>
		/// Gets the template of the HTML layout for emails.
		/// </summary>
		/// <returns>The layout as HTML</returns>
		public static string GetDefaultMailLayout() {
			string result = null;
			try {
				// The resource name must match the embedded file's manifest name in the assembly
				// that declares EMailHelper.
				StreamReader reader = new StreamReader(EmbeddedResourceHelper.GetResource("Pellarex.EstroAF.Resources.emailLayout.htm", typeof(EMailHelper).Assembly));
				result = reader.ReadToEnd();
				reader.Close();
				reader.Dispose();
				return result;
			} catch (Exception exc) {
				// Any failure, including a missing resource, is rethrown here with the original
				// kept as inner exception.
				throw new Exception("Non è stato possibile recuperare il layout grafico predefinito per la mail", exc);
			}
		}

	}
}
