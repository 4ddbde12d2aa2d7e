/*
 * Resolves localized message text through AppConfig.GetLocaleMessage on a thread-pool thread and
 * invokes the callback on that thread, not the caller's.
 */
using System.Resources;
using System.Threading;

namespace Pellarex.EstroAF.Provider
{
	public class LanguageProviderServer : ILanguageProvider
	{
		private string TranslateMessage(int idMessage)
		{
			return AppConfig.GetLocaleMessage( idMessage );
		}

		public void TranslateMessageAsync(int idMessage, System.Action<string> callback)
		{
			ThreadPool.QueueUserWorkItem( x =>
			{
				string s = TranslateMessage( idMessage );
				callback( s );
			} );
		}
	}
}
