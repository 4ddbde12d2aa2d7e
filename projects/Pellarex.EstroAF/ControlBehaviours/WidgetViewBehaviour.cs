/*
 * Forwards widget operations to a WidgetViewCommand: defining a widget from its config, removing
 * one, showing the gallery with a completion callback, and saving positions. CreateControlCommand
 * builds the command around an invoker for CommandReceiver, and the Command property reads the
 * inherited command back as that type.
 */
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;
using System;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class WidgetViewBehaviour : GenericBehaviour
    {
        protected new WidgetViewCommand Command
        {
            get
            {
                return (WidgetViewCommand)base.Command;
            }
        }

        protected override ControlCommandBase CreateControlCommand()
        {
            return new WidgetViewCommand(UICommandInvokerFactory.Create(CommandReceiver));
        }

        public IWidget DefineWidget(WidgetConfig widgetConfig)
        {
            return this.Command.DefineWidget(widgetConfig);
        }

        public void RemoveWidget(IWidget widget)
        {
            this.Command.RemoveWidget(widget);
        }

        public void ShowWidgetGallery(Action callback)
        {
            this.Command.ShowWidgetGallery(callback);
        }

        public void SaveWidgetPosition()
        {
            this.Command.SaveWidgetPosition();
        }
    }
}
