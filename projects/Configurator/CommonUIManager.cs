/*
 * Shared UI helpers for the configurator: a file-name check and five operation checks. Each check
 * asks EstroHelper for a message about one operation and, when one comes back, shows it to the
 * user in a single-item MessageList; a null message shows nothing. The security check uses the
 * title "Avviso", the others "Attenzione".
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.IO;
using System.Text.RegularExpressions;

namespace Configurator
{
    public class CommonUIManager : UIManagerBase
    {
        public bool IsValidName(string testName)
        {
            // Null or empty names count as valid, so a required name has to be checked elsewhere.
            if (String.IsNullOrEmpty(testName))
            {
                return true;
            }

            // Escaping lets characters such as the backslash sit literally inside the character
            // class, so a match on any one invalid character rejects the name; on Windows "a/b" is
            // rejected because '/' is invalid there.
            string strRegex = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            Regex re = new Regex(String.Format("[{0}]+", strRegex));
            if (re.IsMatch(testName))
            {
                return false;
            }
            return true;
        }

        public void CheckSDPOperation()
        {
            var message = EstroHelper.CheckSDPOperation();
            if (message != null)
            {
                var msg = new MessageList();
                msg.Add(message);
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msg);
            }
        }

        public void CheckDATAQUERYOperation()
        {
            var message = EstroHelper.CheckDataQueryOperation();
            if (message != null)
            {
                var msg = new MessageList();
                msg.Add(message);
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msg);
            }
        }

        public void CheckSecurityOperation()
        {
            var message = EstroHelper.CheckSecurityOperation();
            if (message != null)
            {
                var msg = new MessageList();
                msg.Add(message);
                ClientCommand.ShowUserMessage(new TextItem("Avviso"), msg);
            }
        }

        public void CheckSCHOperation()
        {
            var message = EstroHelper.CheckSCHOperation();
            if (message != null)
            {
                var msg = new MessageList();
                msg.Add(message);
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msg);
            }
        }

        public void CheckODATAOperation()
        {
            var message = EstroHelper.CheckOdataOperation();
            if (message != null)
            {
                var msg = new MessageList();
                msg.Add(message);
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msg);
            }
        }
    }
}
