using Pellarex.EstroAF.Core;
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF
{
  /// <summary>
  /// Descrittore per il controllo che appare al termine di operazioni di massa ed ha il compito di
  /// riportare le informazioni circa i risultati delle operazioni.
  /// </summary>
  public class OperationResultControlDescriptor : IControlDescriptor
  {
    /// <summary>
    /// All three list descriptors are created in the constructor and exposed only through getters,
    /// so they are never null.
    /// </summary>
    private ListViewControlDescriptor mPositiveControlDescriptor;
    private ListViewControlDescriptor mNegativeControlDescriptor;
    private ListViewControlDescriptor mErrorControlDescriptor;
    private PropertyChangedEventHandler mPropertyChanged;
    /// <summary>
    /// Both lists are shown by default.
    /// </summary>
    private bool mShowPositiveResult = true;
    private bool mShowNegativeResult = true;

    /// <summary>
    /// Internal, so only this assembly can create instances.
    /// </summary>
    internal OperationResultControlDescriptor()
    {
      mPositiveControlDescriptor = new ListViewControlDescriptor();
      mNegativeControlDescriptor = new ListViewControlDescriptor();
      mErrorControlDescriptor = new ListViewControlDescriptor();
    }

    public bool ShowPositiveResult
    {
      get { return mShowPositiveResult; }
      set
      {
        if (mShowPositiveResult != value)
        {
          mShowPositiveResult = value;
          RaiseNotifyPropertyChanged(nameof(ShowPositiveResult));
        }
      }
    }

    /// <summary>
    /// Indica se deve essere visualizzata la lista dei risultati negativi.
    /// </summary>
    public bool ShowNegativeResult
    {
      get { return mShowNegativeResult; }
      set
      {
        if (mShowNegativeResult != value)
        {
          mShowNegativeResult = value;
          RaiseNotifyPropertyChanged(nameof(ShowNegativeResult));
        }
      }
    }

    /// <summary>
    /// Descrittore del controllo che visualizza la lista dei risultati positivi.
    /// </summary>
    public ListViewControlDescriptor PositiveControlDescriptor
    {
      get { return mPositiveControlDescriptor; }
    }

    /// <summary>
    /// Descrittore del controllo che visualizza la lista dei risultati negativi.
    /// </summary>
    public ListViewControlDescriptor NegativeControlDescriptor
    {
      get { return mNegativeControlDescriptor; }
    }

    /// <summary>
    /// Descrittore del controllo che visualizza la lista dei risultati di errore, nel caso l'operazione termini con una eccezione.
    /// </summary>
    public ListViewControlDescriptor ErrorControlDescriptor
    {
      get { return mErrorControlDescriptor; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public string ManagerPropertyName { get; set; }

    /// <summary>
    /// Implemented explicitly, so subscribers must go through INotifyPropertyChanged.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
      add{ mPropertyChanged += value;}
      remove { mPropertyChanged -= value; }
    }

    /// <summary>
    /// Does nothing when there are no subscribers.
    /// </summary>
    protected void RaiseNotifyPropertyChanged(string propertyName)
    {
      if (mPropertyChanged != null)
        mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Nothing is released here, including the three list descriptors.
    /// </summary>
    void IDisposable.Dispose()
    {
    }
  }
}
