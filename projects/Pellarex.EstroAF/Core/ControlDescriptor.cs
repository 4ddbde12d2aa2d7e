using System;
using System.ComponentModel;
using System.Data.Common;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Raises property change notifications and is disposable, so its holder must dispose it.
    /// </summary>
    public interface IControlDescriptor : INotifyPropertyChanged, IDisposable
    {
        string ManagerPropertyName { get; set; }
    }

    /// <summary>
    /// UICurrentItem and CurrentItem are separate settable values.
    /// </summary>
    public interface IControlDescriptorStore
    {
        object UICurrentItem { get; set; }
        object CurrentItem { get; set; }
    }

    public interface IDetailControlDescriptor
    {
        /// <summary>
        /// Ottiene o imposta la proprietà di definizione degli elementi di un controllo a griglia
        /// </summary>
        string DetailItemName { get; set; }

        /// <summary>
        /// Both delegates are settable and stay null until assigned.
        /// </summary>
        Action<OpenDetailArg> OnDetailGetEntity { get; set; }

        Action<object> OnDetailClose { get; set; }
    }
}
