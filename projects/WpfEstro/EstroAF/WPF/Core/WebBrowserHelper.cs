/*
 * Builds the two cookies handed to a hosted web browser: the serialized user context passed
 * through Base64Helper.Encrypt, and the user's theme id.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class WebBrowserHelper
    {
        public static List<WebBrowserCookie> GetUserContextCookies()
        {
            string encripted = Base64Helper.Encrypt(UserContextCore.SerializeForWCF());
            // A missing UserSettings gives theme id 0.
            int themeId = UserContextCore.Current.UserSettings?.Theme ?? 0;

            return new List<WebBrowserCookie>()
            {
                new WebBrowserCookie { Name = ".CryptedUserContext", Value = encripted },
                new WebBrowserCookie { Name = ".UserTheme", Value = themeId.ToString() }
            };
        }
    }
}
