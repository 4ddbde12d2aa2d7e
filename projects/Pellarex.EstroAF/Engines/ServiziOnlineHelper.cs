using Pellarex.EstroAF.Core;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Engines
{
    public static class ServiziOnlineHelper
    {
        public static string GetOnlineUrlFromFile()
        {
            string result = string.Empty;
            string fileName = Path.Combine(SystemHelper.GetWWWRootFolder(), "AppServer", "ServiziOnline.txt");
            if (File.Exists(fileName))
            {
                string pattern = @"^(http|http(s)?:\/\/)?([\w-]+\.)+[\w-]+[.com|.org|.it|.eu]+(\[\?%&=]*)?";
                // An empty file yields an empty string, which fails both checks below.
                string url = File.ReadLines(fileName).FirstOrDefault() ?? string.Empty;
                Regex re = new Regex(pattern);
                if (re.Match(url).Success)
                {
                    result = url;
                }
                else if (url.ToLower().StartsWith("http://localhost") || url.ToLower().StartsWith("https://localhost") || url.ToLower().StartsWith("http://127.0.0.1") || url.ToLower().StartsWith("https://127.0.0.1"))
                {
                    result = url;
                }

                if (!string.IsNullOrEmpty(result) && !result.EndsWith("/"))
                {
                    result = result + "/";
                }
            }
            return result;
        }
    }
}
