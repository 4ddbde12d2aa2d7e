/*
 * Describes a grid of child records. It adds callbacks for editing and deleting rows, each of
 * which chains every handler assigned to it, and flags that allow adding and deleting rows. It
 * also adds "Script@" keys that are handled before the base key switch is consulted. Dispose
 * clears the edit and delete handlers, and Focus sends a request to the bound view.
 */
using Pellarex.EstroAF.Core;
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF
{
  /// <summary>
  /// Indica le caratteristiche di un controllo griglia che visualizza i dati degli oggetti figli in una relazione senior-junior 1-N
  /// </summary>
  public class GridControlDescriptor : ListControlDescriptorBase
  {
    /// <summary>
    /// Each field holds the composed chain of every handler assigned so far, not just the last one.
    /// </summary>
    private Action<BeforeDataEditArg> mBeforeDataEdit;
    private Action<BeforeDeleteArg> mBeforeDelete;
    private Action<AfterDeleteArg> mAfterDelete;
    private Action mAfterSelectAll;
    private Action mAfterUnselectAll;

    public Action<BeforeDataEditArg> BeforeDataEdit
    {
      get { return mBeforeDataEdit; }
      set
      {
        // Assigning null drops the whole chain; it is the only way to remove handlers.
        if (value == null)
          mBeforeDataEdit = null;
        else
        {
          // A non-null value is appended rather than replacing the chain. After BeforeDataEdit =
          // h1 and then BeforeDataEdit = h2, invoking the field runs h1 and then h2 with the same
          // argument. If h1 throws, h2 does not run.
          Action<BeforeDataEditArg> currentDelegate = null;
          if (mBeforeDataEdit == null)
            mBeforeDataEdit = value;
          else
          {
            currentDelegate = mBeforeDataEdit;
            // Captures the previous chain in a local, so each assignment nests one more lambda
            // around the earlier handlers.
            mBeforeDataEdit = (a) =>
            {
              currentDelegate(a);
              value(a);
            };
          }
        }
      }
    }

    public Action<BeforeDeleteArg> BeforeDelete
    {
      get { return mBeforeDelete; }
      set
      {
        if (value == null)
          mBeforeDelete = null;
        else
        {
          Action<BeforeDeleteArg> currentDelegate = null;
          if (mBeforeDelete == null)
            mBeforeDelete = value;
          else
          {
            currentDelegate = mBeforeDelete;
            mBeforeDelete = (a) =>
            {
              currentDelegate(a);
              value(a);
            };
          }
        }
      }
    }

    public Action<AfterDeleteArg> AfterDelete
    {
      get { return mAfterDelete; }
      set
      {
        if (value == null)
          mAfterDelete = null;
        else
        {
          Action<AfterDeleteArg> currentDelegate = null;
          if (mAfterDelete == null)
            mAfterDelete = value;
          else
          {
            currentDelegate = mAfterDelete;
            mAfterDelete = (a) =>
            {
              currentDelegate(a);
              value(a);
            };
          }
        }
      }
    }

    /// <summary>
    /// Same append-or-clear rule as the handlers above, for parameterless callbacks.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Utilizzare OnDataSlaveChanged nel Manager", true)]
    public Action AfterSelectAll
    {
      get { return mAfterSelectAll; }
      set
      {
        if (value == null)
          mAfterSelectAll = null;
        else
        {
          Action currentDelegate = null;
          if (mAfterSelectAll == null)
            mAfterSelectAll = value;
          else
          {
            currentDelegate = mAfterSelectAll;
            mAfterSelectAll = () =>
            {
              currentDelegate();
              value();
            };
          }
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Utilizzare OnDataSlaveChanged nel Manager", true)]
    public Action AfterUnselectAll
    {
      get { return mAfterUnselectAll; }
      set
      {
        if (value == null)
          mAfterUnselectAll = null;
        else
        {
          Action currentDelegate = null;
          if (mAfterUnselectAll == null)
            mAfterUnselectAll = value;
          else
          {
            currentDelegate = mAfterUnselectAll;
            mAfterUnselectAll = () =>
            {
              currentDelegate();
              value();
            };
          }
        }
      }
    }

    private bool mAllowAddNew = true;
    public bool AllowAddNew
    {
      get
      {
        return mAllowAddNew;
      }
      set
      {
        if (mAllowAddNew != value)
        {
          mAllowAddNew = value;
          RaiseNotifyPropertyChanged(nameof(AllowAddNew));
        }
      }
    }

    private bool mAllowDelete = true;
    public bool AllowDelete
    {
      get
      {
        return mAllowDelete;
      }
      set
      {
        if (mAllowDelete != value)
        {
          mAllowDelete = value;
          RaiseNotifyPropertyChanged(nameof(AllowDelete));
        }
      }
    }

    /// <summary>
    /// Base cleanup runs first. Assigning null here is what empties each chain, since a non-null
    /// assignment would append instead.
    /// </summary>
    protected override void Dispose()
    {
      base.Dispose();
      BeforeDataEdit = null;
      BeforeDelete = null;
      AfterDelete = null;
    }

    private string mScriptBeforeDataEdit;
    private string mScriptBeforeDelete;

    /// <summary>
    /// These keys are handled here; every other key goes to the base switch.
    /// </summary>
    internal override object SetTrustedProperty(string key, object par)
    {
      switch (key)
      {
        case "Script@BeforeDataEdit":
          // The script texts are stored without being recorded in mScriptChangedProperties and
          // without a notification; a non-string value is stored as null.
          mScriptBeforeDataEdit = par as string;
          return null;
        case "Script@BeforeDelete":
          mScriptBeforeDelete = par as string;
          return null;
        case "Script@AllowAddNew":
          // Goes through the public setter, so a notification named "AllowAddNew" fires only on a
          // real change. A non-bool value is ignored.
          if (par is bool)
            AllowAddNew = (bool)par;
          return null;
        case "Script@AllowDelete":
          if (par is bool)
            AllowDelete = (bool)par;
          return null;
        default:
          return base.SetTrustedProperty(key, par);
      }
    }

    /// <summary>
    /// The flag keys return the live property values boxed as bool, not a separate script copy.
    /// </summary>
    internal override object GetTrustedProperty(string key)
    {
      switch (key)
      {
        case "Script@BeforeDataEdit":
          return mScriptBeforeDataEdit;
        case "Script@BeforeDelete":
          return mScriptBeforeDelete;
        case "Script@AllowAddNew":
          // Reads the same field that code sets directly, so script and code always see one value.
          return AllowAddNew;
        case "Script@AllowDelete":
          return AllowDelete;
        default:
          return base.GetTrustedProperty(key);
      }
    }
  
    /// <summary>
    /// Asks the grid bound to this descriptor to take the keyboard focus, through a "Focus"
    /// notification as the other requests to the view go.
    /// </summary>
    public void Focus()
    {
      // No state is stored, so every call raises the notification again, even when it repeats.
      RaiseNotifyPropertyChanged("Focus");
    }
  }
}
