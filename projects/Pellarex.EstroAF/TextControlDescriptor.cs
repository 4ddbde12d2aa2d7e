using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF
{
  /// <summary>
  /// Rappresenta il descrittore di controllo che permette l'edit di testo di varia grandezza.
  /// </summary>
  public class TextControlDescriptor : ControlDescriptor, ITrustedSetterDescriptor
  {
    internal TextControlDescriptor()
    {
    }

    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    private string mMask = String.Empty;

    /// <summary>
    /// Maschera del testo
    /// </summary>
    public string Mask
    {
      get { return mMask; }
      set
      {
        if (!String.Equals(mMask, value))
        {
          mMask = value;
          mScriptChangedProperties[nameof(Mask)] = value;
          RaiseNotifyPropertyChanged(nameof(Mask));
        }
      }
    }

    /// <summary>
    /// The Mask key writes the field directly, so unlike the Mask setter it records no change and
    /// raises no PropertyChanged.
    /// </summary>
    internal override object SetTrustedProperty(string key, object par)
    {
      switch (key)
      {
        case nameof(Mask):
          mMask = (string)par;
          break;
        default:
          return base.SetTrustedProperty(key, par);
      }
      return null;
    }
  }
}
