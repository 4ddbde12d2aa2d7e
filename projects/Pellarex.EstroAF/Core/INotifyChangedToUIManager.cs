/*
 * Notifier kinds and the contract every change notifier exposes to the UI manager: manager and
 * widget variants of plain and slave change events, a switch for change notification, the watched
 * source with its parent and property, and a disposing flag.
 */
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    public enum NotifierType
    {
        BindableEntity,
        BindableList,
        PagedData,
        PagedData1N,
        SmartTable,
        UnKnown,
        ObservableListSource
    }

    public interface INotifyChangedToUIManager : INotifyPropertyChanged, IDisposable
    {
        event EventHandler<DataChangedEventArgs> DataChanged;
        event EventHandler<DataSlaveChangedEventArgs> DataSlaveChanged;
        event EventHandler<DataChangedEventArgs> WidgetDataChanged;
        event EventHandler<DataSlaveChangedEventArgs> WidgetDataSlaveChanged;
        bool EnableChangeNotification { get; set; }
        PropertyDescriptor SourceProperty { get; }
        string SlaveName { get; }
        NotifierType Type { get; }
        void UpdateSource(object source);
        object Source { get; }
        object SourceParent { get; }
        bool IsDisposing { get; set; }
    }
}
