/*
 * Describes a toggle button: a checked flag with change notification, plus a command name and a
 * description that can be written only through the ITrustedSetterDescriptor keys. Reading through
 * the interface returns only the description.
 */
using Pellarex.EstroAF.Core;
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF
{
  public class ToggleButtonControlDescriptor : IControlDescriptor, ITrustedSetterDescriptor
  {
    private string mScriptDescription;

    private bool mIsChecked;

    public bool IsChecked
    {
      get
      {
        return mIsChecked;
      }
      set
      {
        if (mIsChecked != value)
        {
          mIsChecked = value;
          RaiseNotifyPropertyChanged(nameof(IsChecked));
        }
      }
    }

    private string mCommandName;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public string CommandName
    {
      get { return mCommandName; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public string ManagerPropertyName { get; set; }

    private PropertyChangedEventHandler mPropertyChanged;

    public event PropertyChangedEventHandler PropertyChanged
    {
      add { mPropertyChanged += value; }
      remove { mPropertyChanged -= value; }
    }

    private void RaiseNotifyPropertyChanged(string propertyName)
    {
      if (mPropertyChanged != null)
        mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Unknown keys are ignored, and every key returns null.
    /// </summary>
    object ITrustedSetterDescriptor.Set(string key, object par)
    {
      switch (key)
      {
        case nameof(IsChecked):
          // Goes through the property, so the notification fires only on a real change. A null or
          // non-bool value throws on the cast.
          IsChecked = (bool)par;
          break;
        case nameof(CommandName):
          mCommandName = (string)par;
          break;
        case "Script@Description":
          mScriptDescription = (string)par;
          // Raised on every set, even when the description is unchanged.
          RaiseNotifyPropertyChanged("Script@Description");
          break;
      }
      return null;
    }

    object ITrustedSetterDescriptor.Get(string key)
    {
      if (key == "Script@Description")
      {
        return mScriptDescription;
      }
      // Every other key, IsChecked and CommandName included, yields null through this interface.
      return null;
    }

    void IDisposable.Dispose()
    {
      Dispose();
    }

    protected virtual void Dispose()
    {
    }
  }
}
