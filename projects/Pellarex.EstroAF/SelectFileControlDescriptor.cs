namespace Pellarex.EstroAF
{
  /// <summary>
  /// Rapprenta il descrittore di controllo per la selezione di file da disco
  /// </summary>
  public class SelectFileControlDescriptor : ControlDescriptor
  {
    internal SelectFileControlDescriptor() : base()
    {
    }

    private string mFilter;

    /// <summary>
    /// Filtro della finestra di selezione file
    /// </summary>
    public string Filter
    {
      get { return mFilter; }
      set
      {
        if (mFilter != value)
        {
          mFilter = value;
          // Recorded under the plain property name, null included, so
          // ReconciliateScriptPropertyWith reapplies it through the property setter.
          mScriptChangedProperties[nameof(Filter)] = value;
          RaiseNotifyPropertyChanged(nameof(Filter));
        }
      }
    }

    /// <summary>
    /// Defaults to false, and DialogType defaults to the default value of its enum.
    /// </summary>
    private bool mShowFullPath;

    public bool ShowFullPath
    {
      get { return mShowFullPath; }
      set
      {
        if (mShowFullPath != value)
        {
          mShowFullPath = value;
          mScriptChangedProperties[nameof(ShowFullPath)] = value;
          RaiseNotifyPropertyChanged(nameof(ShowFullPath));
        }
      }
    }

    private DialogType mDialogType;

    /// <summary>
    /// Modalità utilizzata per la finestra di dialogo.
    /// </summary>
    public DialogType DialogType
    {
      get { return mDialogType; }
      set
      {
        if (mDialogType != value)
        {
          mDialogType = value;
          mScriptChangedProperties[nameof(DialogType)] = value;
          RaiseNotifyPropertyChanged(nameof(DialogType));
        }
      }
    }
  }
}
