/*
 * Turns an exception and its chain of inner exceptions into one readable text, and attaches extra
 * details to an exception's Data dictionary so that text can show them. ToString hands off to the
 * recursive ToStringCore, which lists Data entries under "Extra info". AddInfo and AddDebugData
 * write those entries, and each catches every exception itself, so neither can throw into the
 * caller's error handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Windows.Threading;
using System.Data.Common;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    internal class ReflectionInfo
    {
        public EventInfo EventInfo { get; set; }
        public FieldInfo FieldInfo { get; set; }
    }

    public static class ExceptionHelper
    {
        private const string END_OF_INNER = "--- End of inner Exception stack trace ---";

        public static string ToString(Exception ex)
        {
            return ToStringCore(ex);
        }

        /// <summary>
        /// Each block is "Type: message", then ErrorDetails for a VBScriptException, the stack
        /// trace and any Data entries. A block built with isInner true also gets the closing
        /// marker. Nested exceptions follow, each built by a recursive call with isInner true.
        /// </summary>
        private static string ToStringCore(Exception ex, bool isInner = false)
        {
            StringBuilder result = new StringBuilder();

            result.AppendFormat("{0}: {1}", ex.GetType().Name, ex.Message);

            var eByVBS = ex as VBScriptException;
            if (eByVBS != null)
            {
                result.AppendLine();
                result.Append("ErrorDetails: " + eByVBS.ErrorDetails);
            }

            result.AppendLine();
            result.Append(ex.StackTrace);

            if (ex.Data != null && ex.Data.Count > 0)
            {
                result.AppendLine();
                result.Append("Extra info:");
                foreach (DictionaryEntry item in ex.Data)
                {
                    result.AppendLine();
                    result.AppendFormat("{0}: {1}", item.Key, Convert.ToString(item.Value));
                }
                result.AppendLine();
            }

            if (isInner)
            {
                result.AppendLine();
                result.AppendFormat("   {0}", END_OF_INNER);
            }

            if (ex.InnerException != null)
            {
                result.AppendLine();
                result.AppendLine();
                // The inner text starts on the header's own line; the trailing new line and three
                // spaces indent whatever is appended next.
                result.AppendFormat("   --- Inner Exception ---{0}   {1}", ToStringCore(ex.InnerException, true), Environment.NewLine);
            }

            var multiInner = ex as AggregateException;
            if (multiInner?.InnerExceptions != null)
            {
                foreach (var innerEx in multiInner.InnerExceptions)
                {
                    result.AppendLine();
                    result.AppendLine();
                    result.AppendFormat("   --- Inner Exception ---{0}   {1}", ToStringCore(innerEx, true), Environment.NewLine);
                }
            }

            return result.ToString();
        }
    }

    public static class ExceptionExtensions
    {
        /// <summary>
        /// Adds value under key, with these rules when key already exists. For "personalizzato"
        /// (any case), an existing value that converts to true is kept, otherwise it is replaced.
        /// "itemname" is always replaced. A value whose string form equals the stored one is
        /// ignored. Any other value goes under a numbered key. Example: with "Code" = "A" present,
        /// adding "B" counts 0 keys starting with "code (" and stores "Code (1)"; the next call
        /// with a value unlike "A" gets "Code (2)".
        /// </summary>
        public static void AddInfo(this System.Exception ex, string key, object value)
        {
            try
            {
                var finalKey = key;
                if (ex.Data.Contains(key))
                {
                    if (key.ToLower() == "personalizzato")
                    {
                        if (Convert.ToBoolean(ex.Data[key])) return;

                        ex.Data.Remove(key);
                        ex.Data.Add(key, value);
                        return;
                    }
                    if (key.ToLower() == "itemname")
                    {
                        ex.Data.Remove(key);
                        ex.Data.Add(key, value);
                        return;
                    }
                    if (Convert.ToString(ex.Data[key]) == Convert.ToString(value)) return;

                    var startPartKey = key + " (";
                    finalKey = key + " (" + (ex.Data.Keys.OfType<string>().Count(a => a.ToLower().StartsWith(startPartKey.ToLower())) + 1) + ")";
                }
                ex.Data.Add(finalKey, value);
            }
            catch (Exception ) { }
        }

        /// <summary>
        /// Keeps all debug text in one "DebugData" entry as Base64 of UTF-8. An exact repeat of the
        /// stored text is ignored; other text is appended after a blank line and re-encoded. A
        /// non-string or invalid Base64 entry, or a null first value, throws inside the method and
        /// leaves Data unchanged.
        /// </summary>
        public static void AddDebugData(this System.Exception ex, string value)
        {
            try
            {
                var key = "DebugData";
                if (ex.Data.Contains(key))
                {
                    string s = (string)ex.Data[key];
                    string data = Encoding.UTF8.GetString(Convert.FromBase64String(s));
                    if (data == Convert.ToString(value)) return;

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(data);
                    sb.AppendLine("");
                    sb.AppendLine(value);
                    ex.Data[key] = Convert.ToBase64String(Encoding.UTF8.GetBytes(sb.ToString()));
                    sb.Clear();
                }
                else
                {
                    ex.Data.Add(key, Convert.ToBase64String(Encoding.UTF8.GetBytes(value)));
                }
            }
            catch (Exception ) { }
        }
    }
}
