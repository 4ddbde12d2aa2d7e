/*
 * Shows messages and input prompts from scripts through the client command, turning button codes
 * and results into plain integers.
 */
using Pellarex.EstroAF.CommandPattern;
using Microsoft.ClearScript;

namespace Pellarex.EstroAF.VBScript
{
    public class MessageBoxProxy
    {
        UIManagerBase mManager;
        ClientCommand mClientCommand;
        public MessageBoxProxy(UIManagerBase manager, ClientCommand clientCommand)
        {
            mManager = manager;
            mClientCommand = clientCommand;

        }
        public int Show(string message, int btn)
        {
            // Only btn 3 selects YesNoCancel; every other value shows OK. Results map OK to 0, Yes
            // to 1 and No to 2, and any other result also to 0, so a script sees it the same as
            // OK.
            UserMessageButton theBtn = UserMessageButton.OK;
            if (btn == 3) theBtn = UserMessageButton.YesNoCancel;
            var result = mClientCommand.ShowUserMessage(new TextItem(message), theBtn);
            switch (result)
            {
                case UserMessageResult.OK:
                    return 0;
                case UserMessageResult.Yes:
                    return 1;
                case UserMessageResult.No:
                    return 2;
                default:
                    return 0;
            }
        }

        public string InputBox(string message)
        {
            return mClientCommand.ShowInputBox(new TextItem("{0}", -1, message));
        }
    }
}
