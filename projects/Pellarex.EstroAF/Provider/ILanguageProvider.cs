/*
 * Translates a message id asynchronously, passing the text to a callback.
 */
using System;


namespace Pellarex.EstroAF.Provider
{
    public interface ILanguageProvider
    {
        void TranslateMessageAsync(int idMessage, Action<string> callback);
    }
}
