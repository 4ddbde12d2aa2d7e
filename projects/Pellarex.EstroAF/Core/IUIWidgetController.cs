/*
 * Contract for a widget's controller. It holds the widget entity, configuration, host UI manager
 * and command receiver, and exposes calls to initialise, set the entity, raise data-changed,
 * data-loaded and action events, ask whether an action is allowed and get a notifier for a slave.
 * Thread id, WCF flag, suspension and current row are settable state.
 */
using System;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours;

namespace Pellarex.EstroAF.Core
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IUIWidgetController : INotifyPropertyChanged
    {
        IUICommandReceiver CommandReceiver { get; set; }
        WidgetConfig Config { get; set; }
        AbstractWidgetEntity Entity { get; }
        Boolean IsEnabled { get; set; }
        bool IsSuspended { get; set; }
        void SetFormatInfoList(FormatInfoList list);
        void Init();
        void SetEntity(AbstractWidgetEntity entity);
        void RaiseDataChanged(DataChangedEventArgs e);
        void RaiseDataLoaded();
        void RaiseAction(string action, System.Threading.CancellationToken token);
        bool RaiseAllowAction(string action);
        bool CanPause(string propertyName);
        INotifyChangedToUIManager GetNotifier(string slave);
        IItemsControlDescriptor ListControlDescriptor { get; set; }
        int UIThreadId { get; set; }
        bool EnableWCF { get; set; }
        IUIManager HostUIManager { get; set; }
        void SimulateDataChangedOnWidget();
        Pellarex.EstroAF.WidgetRow CurrentRow { get; set; }
    }
}
