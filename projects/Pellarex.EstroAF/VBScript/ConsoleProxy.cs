/*
 * Gives scripts a console-like API. Each call becomes a UICommand with a "Script_Console…" key,
 * sent through the command invoker, whose handlers do the actual work. The Enable flag starts
 * true; while it is false, every method returns without sending anything.
 */
using System;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.VBScript
{
    public class ConsoleProxy
    {
        UIManagerBase mManager;
        UICommandInvoker mUICommandInvoker;

        public ConsoleProxy(UIManagerBase manager, UICommandInvoker UICommandInvoker)
        {
            mManager = manager;
            mUICommandInvoker = UICommandInvoker;
            Enable = true;
        }
        public bool Enable { get; set; }
        public void Assert(bool expression, string text)
        {
            if (Enable)
                mUICommandInvoker.Execute(new UICommand() { Key = "Script_ConsoleAssert", Params = new object[] { expression, text } });
        }
        public void Clear()
        {
            if (Enable)
            {
                mUICommandInvoker.Execute(new UICommand() { Key = "Script_ConsoleClear", Params = null });
            }
        }
        public void Write(object message)
        {
            if (Enable)
            {
                // Convert.ToString turns null into an empty string and formats numbers and dates
                // with the current culture, so the handler always receives a string.
                mUICommandInvoker.Execute(new UICommand() { Key = "Script_ConsoleWrite", Params = new object[] { Convert.ToString(message) } });
            }
        }

        public void Time()
        {
            if (Enable)
            {
                // Time and TimeEnd send only their keys with no parameters, so any pairing of a
                // start with an end is left to the handlers.
                mUICommandInvoker.Execute(new UICommand() { Key = "Script_ConsoleTime", Params = null });
            }
        }
        public void TimeEnd()
        {
            if (Enable)
            {
                mUICommandInvoker.Execute(new UICommand() { Key = "Script_ConsoleTimeEnd", Params = null });
            }
        }
    }
}
