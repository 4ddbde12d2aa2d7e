/*
 * Turns widget operations into UICommand objects and runs them through the invoker given at
 * construction. Each command is named by a fixed key and carries its arguments in Params. Only
 * DefineWidget uses the invoker's result.
 */
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class WidgetViewCommand : ControlCommandBase
    {
        internal WidgetViewCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        #region WidgetViewCommand member

        public IWidget DefineWidget(WidgetConfig widgetConfig)
        {
            // The invoker's result is cast to IWidget, so a non-null result of another type
            // throws.
            return (IWidget)mCommandInvoker.Execute(new UICommand() { Key = "CtrlDefineWidget", Params = new object[] { widgetConfig } });
        }

        public void RemoveWidget(IWidget widget)
        {
            mCommandInvoker.Execute(new UICommand() { Key = "CtrlRemoveWidget", Params = new object[] { widget } });
        }

        internal void ShowWidgetGallery(Action callback)
        {
            mCommandInvoker.Execute(new UICommand() { Key = "CtrlShowWidgetGallery", Params = new object[] { callback } });
        }

        internal void SaveWidgetPosition()
        {
            // Sends an empty argument array rather than null.
            mCommandInvoker.Execute(new UICommand() { Key = "CtrlSaveWidgetPosition", Params = new object[0] });
        }

        #endregion
    }
}
