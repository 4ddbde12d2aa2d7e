using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF
{
  /// <summary>
  /// Controllo che visualizza il risultato di una gerarchia sotto forma di tree.
  /// </summary>
  public class TreeViewControlDescriptor : ControlDescriptor, ITrustedSetterDescriptor, IControlDescriptorStore
  {
    /// <summary>
    /// Entità correntemente attiva nel TreeView
    /// </summary>
    public object CurrentItem
    {
      // The setter is private, so it is set only through SetTrustedProperty or
      // IControlDescriptorStore.
      get;
      private set;
    }

    /// <summary>
    /// Kept separate from CurrentItem and reachable only through the trusted setter and
    /// IControlDescriptorStore.
    /// </summary>
    private object mUICurrentItem;
    private Action<CurrentPositionArg> mCurrentItemChanged;
    private Action<UserSelectArg> mUserSelect;
    private Action<BeforeNodeChangedArg> mBeforeNodeChanged;

    /// <summary>
    /// Delegate di tipo Action<CurrentPositionArg> che viene chiamato quando la posizione corrente cambia
    /// </summary>
    public Action<CurrentPositionArg> CurrentItemChanged
    {
      get { return mCurrentItemChanged; }
      // A non-null value is chained after the existing callback, and null drops the whole chain.
      // Reading the getter and assigning it back runs the earlier callbacks twice.
      set
      {
        if (value == null)
          mCurrentItemChanged = null;
        else
        {
          Action<CurrentPositionArg> currentDelegate = null;
          if (mCurrentItemChanged == null)
            mCurrentItemChanged = value;
          else
          {
            // Copied to a local so the lambda calls the previous chain and not the field, which
            // would make it call itself.
            currentDelegate = mCurrentItemChanged;
            mCurrentItemChanged = (a) =>
            {
              currentDelegate(a);
              value(a);
            };
          }
        }
      }
    }

    /// <summary>
    /// Delegate di tipo Action<UserSelectArg> che viene chiamato quando l'utente agisce sull'entità da selezionare
    /// </summary>
    public Action<UserSelectArg> UserSelect
    {
      get { return mUserSelect; }
      // Same chaining rules as CurrentItemChanged.
      set
      {
        if (value == null)
          mUserSelect = null;
        else
        {
          Action<UserSelectArg> currentDelegate = null;
          if (mUserSelect == null)
            mUserSelect = value;
          else
          {
            currentDelegate = mUserSelect;
            mUserSelect = (a) =>
            {
              currentDelegate(a);
              value(a);
            };
          }
        }
      }
    }

    /// <summary>
    /// Delegate di tipo Action<BeforeNodeChangedArg> che viene chiamato prima del cambio di nodo e permette di annullarlo
    /// </summary>
    public Action<BeforeNodeChangedArg> BeforeNodeChanged
    {
      get { return mBeforeNodeChanged; }
      // Same chaining rules as CurrentItemChanged.
      set
      {
        if (value == null)
          mBeforeNodeChanged = null;
        else
        {
          Action<BeforeNodeChangedArg> currentDelegate = null;
          if (mBeforeNodeChanged == null)
            mBeforeNodeChanged = value;
          else
          {
            currentDelegate = mBeforeNodeChanged;
            mBeforeNodeChanged = (a) =>
            {
              currentDelegate(a);
              value(a);
            };
          }
        }
      }
    }


    /// <summary>
    /// CurrentItem and UICurrentItem are stored without a change record or PropertyChanged.
    /// GetTrustedProperty is not overridden, so reading these keys back through Get returns null.
    /// </summary>
    internal override object SetTrustedProperty(string key, object par)
    {
      switch (key)
      {
        case "CurrentItem":
          CurrentItem = par;
          break;
        case "UICurrentItem":
          mUICurrentItem = par;
          break;
        default:
          return base.SetTrustedProperty(key, par);
      }
      return null;
    }

    object IControlDescriptorStore.CurrentItem
    {
      get { return CurrentItem; }
      set { CurrentItem = value; }
    }

    object IControlDescriptorStore.UICurrentItem
    {
      get { return mUICurrentItem; }
      set { mUICurrentItem = value; }
    }

    /// <summary>
    /// Assigning null drops every callback chained on CurrentItemChanged.
    /// </summary>
    protected override void Dispose()
    {
      base.Dispose();
      CurrentItem = null;
      CurrentItemChanged = null;
    }
  }

  /// <summary>
  /// Informazioni utili per capire se annullare il cambio di nodo nel TreeView.
  /// </summary>
  public class BeforeNodeChangedArg
  {
    /// <summary>
    /// Old and new node of the change, given to BeforeNodeChanged callbacks.
    /// </summary>
    public object OldNode { get; set; }
    public object NewNode { get; set; }
    public TextItem CancelMessage { get; set; }
  }
}
