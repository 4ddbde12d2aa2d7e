/*
 * Holds the display state of one control, set from code through public properties and from scripts
 * through string keys that start with "Script@". SetTrustedProperty and GetTrustedProperty map
 * each key to a backing field, and subclasses extend them by handling their own keys before
 * falling back to these. Each accepted change is recorded in mScriptChangedProperties and most are
 * announced through PropertyChanged. ReconciliateScriptPropertyWith replays one descriptor's
 * recorded changes onto another and then empties both records.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Pellarex.EstroAF
{
  /// <summary>
  ///  Indica le caratteristiche di un controllo a scelta libera.
  /// </summary>
  public class ControlDescriptor : IControlDescriptor, ITrustedSetterDescriptor
  {
    /// <summary>
    /// Internal, so instances are created only inside this assembly, or by assemblies it grants
    /// internal access to.
    /// </summary>
    internal ControlDescriptor()
    {
    }

    private bool mIsReadOnly = false;

    /// <summary>
    /// Indica se il controllo è di sola lettura e non può essere modificato
    /// </summary>
    public bool IsReadOnly
    {
      get { return mIsReadOnly; }
      set
      {
        if (mIsReadOnly != value)
        {
          mIsReadOnly = value;
          // Recorded under the plain property name rather than a "Script@" key, so
          // ReconciliateScriptPropertyWith replays it by setting this property through reflection.
          mScriptChangedProperties["IsReadOnly"] = value;
          RaiseNotifyPropertyChanged(nameof(IsReadOnly));
        }
      }
    }

    private bool mIsRequired = false;

    /// <summary>
    /// Indica se il controllo deve obbligatoriamente contenere un valore, per procedere al salvataggio
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Utilizzare l'attributo Required sull'entità ed implementare le logiche nella OnIsValid", true)]
    public bool IsRequired
    {
      get { return mIsRequired; }
      set
      {
        if (mIsRequired != value)
        {
          mIsRequired = value;
          // Only raises the notification; unlike IsReadOnly, nothing is written to
          // mScriptChangedProperties, so ReconciliateScriptPropertyWith never carries this value
          // across.
          RaiseNotifyPropertyChanged(nameof(IsRequired));
        }
      }
    }

    private string mScriptDescription;

    /// <summary>
    /// Descrizione associata al controllo
    /// </summary>
    /// <example>La descrizione potrebbe apparire in una label associata od una toolTip.</example>
    public string Description
    {
      get
      {
        // Goes through the virtual getter, so a subclass that overrides GetTrustedProperty for
        // this key changes what the property returns.
        return (string)GetTrustedProperty("Script@Description");
      }
      set
      {
        // Both keys write mScriptDescription. Setting "A" from another value stores and records it
        // under the Description key and notifies; the column call then finds the field already
        // equal to "A" and does nothing. A null value is ignored by both calls.
        SetTrustedProperty("Script@Description", value);
        SetTrustedProperty("Script@ColumnDescription", value);
      }
    }

    private bool mScriptIsVisible = true;

    /// <summary>
    /// Indica se il controllo è visibile nella pagina
    /// </summary>
    public bool IsVisible
    {
      get
      {
        // Returns only the control flag; the column flag is a separate field and can differ if a
        // script sets "Script@ColumnIsVisible" alone.
        return (bool)GetTrustedProperty("Script@IsVisible");
      }
      set
      {
        // Unlike Description, the two keys have separate fields, so both change, both are recorded
        // and both raise a notification.
        SetTrustedProperty("Script@IsVisible", value);
        SetTrustedProperty("Script@ColumnIsVisible", value);
      }
    }

    private string mScriptForeColor;

    /// <summary>
    /// Colore di primo piano del testo, in formato esadecimale rrggbb.
    /// </summary>
    /// <example>"FFFF00" è il giallo</example>
    /// <example>"000000" è il nero</example>
    public string ForeColor
    {
      get { return (string)GetTrustedProperty("Script@ForeColor"); }
      set
      {
        SetTrustedProperty("Script@ForeColor", value);
      }
    }

    private string mScriptBackColor;

    /// <summary>
    /// Colore di background del testo, in formato esadecimale rrggbb.
    /// </summary>
    /// <example>"FFFF00" è il giallo</example>
    /// <example>"000000" è il nero</example>
    public string BackColor
    {
      get { return (string)GetTrustedProperty("Script@BackColor"); }
      set
      {
        SetTrustedProperty("Script@BackColor", value);
      }
    }

    private string mScriptCodeBrowserFilter;
    private string mScriptCodeBrowserStart;
    private string mScriptModalBeforeOpen;
    private string mScriptFormatInfoName;
    private string mScriptColumnForeColor;
    private string mScriptColumnBackColor;
    private string mScriptColumnFormatInfoName;
    private bool mScriptColumnIsVisible = true;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public string ManagerPropertyName { get; set; }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The name passed is either a plain property name or a "Script@" key, so listeners must
    /// recognise both forms.
    /// </summary>
    protected void RaiseNotifyPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Routes through the virtual method, so the keys a subclass adds in its override are reachable
    /// through the interface.
    /// </summary>
    object ITrustedSetterDescriptor.Set(string key, object par)
    {
      return SetTrustedProperty(key, par);
    }

    /// <summary>
    /// For most keys a value is stored, recorded and notified only when it has the expected type
    /// and differs from the current one. The code-browser and modal keys are the exception: they
    /// are cast directly, stored and recorded on every call even when unchanged, accept null, and
    /// never raise a notification.
    /// </summary>
    internal virtual object SetTrustedProperty(string key, object par)
    {
      switch (key)
      {
        case "Script@Description":
          string aDescription = par as string;
          // A null or non-string value fails the "as" test and is ignored, and an equal value is a
          // no-op, so repeated sets raise no extra events.
          if (aDescription != null && aDescription != mScriptDescription)
          {
            mScriptDescription = aDescription;
            mScriptChangedProperties["Script@Description"] = aDescription;
            RaiseNotifyPropertyChanged("Script@Description");
          }
          break;
        case "Script@IsVisible":
          // Anything that is not a boxed bool, null included, is silently ignored.
          if (par is bool)
          {
            bool aIsVisible = (bool)par;
            if (aIsVisible != mScriptIsVisible)
            {
              mScriptIsVisible = aIsVisible;
              mScriptChangedProperties["Script@IsVisible"] = aIsVisible;
              RaiseNotifyPropertyChanged("Script@IsVisible");
            }
          }
          break;
        case "Script@ForeColor":
          string aForeColor = par as string;
          if (aForeColor != null && aForeColor != mScriptForeColor)
          {
            mScriptForeColor = aForeColor;
            mScriptChangedProperties["Script@ForeColor"] = aForeColor;
            RaiseNotifyPropertyChanged("Script@ForeColor");
          }
          break;
        case "Script@BackColor":
          string aBackColor = par as string;
          if (aBackColor != null && aBackColor != mScriptBackColor)
          {
            mScriptBackColor = aBackColor;
            mScriptChangedProperties["Script@BackColor"] = aBackColor;
            RaiseNotifyPropertyChanged("Script@BackColor");
          }
          break;
        case "Script@CodeBrowserFilter":
          // A direct cast: null is accepted and stored, while a non-string value throws
          // InvalidCastException.
          mScriptCodeBrowserFilter = (string)par;
          mScriptChangedProperties["Script@CodeBrowserFilter"] = (string)par;
          break;
        case "Script@CodeBrowserStart":
          mScriptCodeBrowserStart = (string)par;
          mScriptChangedProperties["Script@CodeBrowserStart"] = (string)par;
          break;
        case "Script@ModalBeforeOpen":
          mScriptModalBeforeOpen = (string)par;
          mScriptChangedProperties["Script@ModalBeforeOpen"] = (string)par;
          break;
        case "Script@FormatInfoName":
          string aFormatInfoName = par as string;
          if (aFormatInfoName != null && aFormatInfoName != mScriptFormatInfoName)
          {
            mScriptFormatInfoName = aFormatInfoName;
            mScriptChangedProperties["Script@FormatInfoName"] = mScriptFormatInfoName;
            RaiseNotifyPropertyChanged("Script@FormatInfoName");
          }
          break;
        case "Script@ColumnDescription":
          string aColumnDescription = par as string;
          if (aColumnDescription != null && mScriptDescription != aColumnDescription)
          {
            // Shares the backing field with "Script@Description", so this key overwrites the
            // control description as well, though it is recorded and notified under its own key.
            mScriptDescription = (string)par;
            mScriptChangedProperties["Script@ColumnDescription"] = (string)par;
            RaiseNotifyPropertyChanged("Script@ColumnDescription");
          }
          break;
        case "Script@ColumnIsVisible":
          if (par is bool)
          {
            bool aColumnIsVisible = (bool)par;
            if (mScriptColumnIsVisible != aColumnIsVisible)
            {
              mScriptColumnIsVisible = (bool)par;
              mScriptChangedProperties["Script@ColumnIsVisible"] = (bool)par;
              RaiseNotifyPropertyChanged("Script@ColumnIsVisible");
            }
          }
          break;
        case "Script@ColumnForeColor":
          string aColumnForeColor = par as string;
          if (aColumnForeColor != null && aColumnForeColor != mScriptColumnForeColor)
          {
            mScriptColumnForeColor = aColumnForeColor;
            mScriptChangedProperties["Script@ColumnForeColor"] = aColumnForeColor;
            RaiseNotifyPropertyChanged("Script@ColumnForeColor");
          }
          break;
        case "Script@ColumnBackColor":
          string aColumnBackColor = par as string;
          if (aColumnBackColor != null && aColumnBackColor != mScriptColumnBackColor)
          {
            mScriptColumnBackColor = aColumnBackColor;
            mScriptChangedProperties["Script@ColumnBackColor"] = aColumnBackColor;
            RaiseNotifyPropertyChanged("Script@ColumnBackColor");
          }
          break;
        case "Script@ColumnFormatInfoName":
          string aColumnFormatInfoName = par as string;
          if (aColumnFormatInfoName != null && aColumnFormatInfoName != mScriptColumnFormatInfoName)
          {
            mScriptColumnFormatInfoName = aColumnFormatInfoName;
            mScriptChangedProperties["Script@ColumnFormatInfoName"] = mScriptColumnFormatInfoName;
            RaiseNotifyPropertyChanged("Script@ColumnFormatInfoName");
          }
          break;
      }
      // Every key returns null, and an unknown key falls through the switch unchanged, with no
      // error.
      return null;
    }

    /// <summary>
    /// Valore di una proprietà impostata da script ("Script@Description", ...); null per una
    /// chiave sconosciuta.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public object Get(string key)
    {
      return GetTrustedProperty(key);
    }

    object ITrustedSetterDescriptor.Get(string key)
    {
      return GetTrustedProperty(key);
    }

    /// <summary>
    /// "Script@ColumnDescription" reads the same field as "Script@Description". Bool values come
    /// back boxed, and an unknown key yields null.
    /// </summary>
    internal virtual object GetTrustedProperty(string key)
    {
      switch (key)
      {
        case "Script@Description":
          return mScriptDescription;
        case "Script@IsVisible":
          return mScriptIsVisible;
        case "Script@ForeColor":
          return mScriptForeColor;
        case "Script@BackColor":
          return mScriptBackColor;
        case "Script@FormatInfoName":
          return mScriptFormatInfoName;
        case "Script@CodeBrowserFilter":
          return mScriptCodeBrowserFilter;
        case "Script@CodeBrowserStart":
          return mScriptCodeBrowserStart;
        case "Script@ModalBeforeOpen":
          return mScriptModalBeforeOpen;
        case "Script@ColumnDescription":
          return mScriptDescription;
        case "Script@ColumnIsVisible":
          return mScriptColumnIsVisible;
        case "Script@ColumnForeColor":
          return mScriptColumnForeColor;
        case "Script@ColumnBackColor":
          return mScriptColumnBackColor;
        case "Script@ColumnFormatInfoName":
          return mScriptColumnFormatInfoName;
      }
      return null;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ReconciliateScriptPropertyWith(ControlDescriptor source)
    {
      // The cast makes Set dispatch to the runtime type's SetTrustedProperty override, so keys
      // added by subclasses are replayed too.
      var aTarget = (ITrustedSetterDescriptor)this;
      foreach (var aProp in source.mScriptChangedProperties)
      {
        // "Script@" keys replay through the key switch; any other key is treated as the name of a
        // public property on this instance.
        if (aProp.Key.StartsWith("Script@"))
          aTarget.Set(aProp.Key, aProp.Value);
        else
        {
          // Looks the property up on this instance's runtime type; when none is found the recorded
          // entry is skipped.
          var aProperty = ReflectionHelper.GetProperty(GetType(), aProp.Key, -1);
          if (aProperty != null)
          {
            // This collection is refilled in place: its Clear and Add(string) are found by
            // reflection and called on the existing instance. The recorded value must be an
            // ItemList<string>, otherwise the cast throws.
            if (aProp.Key == "HiddenValues")
            {
              object aHiddenValues = aProperty.GetValue(this, null);
              MethodInfo aClear = aProperty.PropertyType.GetMethod("Clear");
              aClear.Invoke(aHiddenValues, null);
              aClear = aProperty.PropertyType.GetMethod("Add", new Type[] { typeof(string) });
              var aList = (ItemList<string>)aProp.Value;
              foreach (string aItem in aList)
                aClear.Invoke(aHiddenValues, new object[] { aItem });
            }
            else if (aProperty.CanWrite)
              aProperty.SetValue(this, aProp.Value);
          }
        }
      }
      // The target's record is emptied too, because replaying through the setters and Set records
      // every value again on this instance.
      source.mScriptChangedProperties.Clear();
      mScriptChangedProperties.Clear();
    }

    /// <summary>
    /// Pending changes keyed by "Script@" key or property name, with the last value written for
    /// each key winning.
    /// </summary>
    protected Dictionary<string, object> mScriptChangedProperties = new Dictionary<string, object>();

    /// <summary>
    /// Overwrites any earlier value stored for the same key.
    /// </summary>
    internal void StoreScriptChange(string property, object value)
    {
      mScriptChangedProperties[property] = value;
    }

    /// <summary>
    /// Returns default(T) when nothing was stored; a stored value of a different type throws
    /// InvalidCastException on the cast.
    /// </summary>
    internal T RetreiveScriptChange<T>(string property)
    {
      if (mScriptChangedProperties.ContainsKey(property))
        return (T)mScriptChangedProperties[property];
      return default(T);
    }

    #region IDisposable Membri di

    /// <summary>
    /// The explicit interface member forwards to the protected virtual Dispose, so subclasses add
    /// cleanup by overriding it.
    /// </summary>
    void IDisposable.Dispose()
    {
      Dispose();
    }

    protected virtual void Dispose()
    {
    }

    #endregion IDisposable Membri di
  }
}
