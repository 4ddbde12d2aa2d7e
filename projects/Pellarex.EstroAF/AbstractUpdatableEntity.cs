/*
 * Tracks an entity's change state from its own property notifications. The first change to an
 * Unchanged entity marks it Modified. A change to a Detached entity marks it Added, unless the
 * property is IsSelected (any case) or DisableStateChange is set. While a data contract
 * deserialization is in progress, both notifications are suppressed, so restoring members neither
 * fires events nor alters the serialized State.
 */
namespace Pellarex.EstroAF
{
  using System.ComponentModel;
  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public abstract class AbstractUpdatableEntity : AbstractBindableEntity, IUpdatableEntity
  {
    #region fields
    /// <summary>
    /// Data contract deserialization skips field initializers, so the two serialization callbacks
    /// set this flag explicitly at both ends.
    /// </summary>
    private bool mNotDeserializing = true;
    private EntityState mRowState;
    #endregion

    #region Properties
    [DataMember]
    public EntityState State
    {
      get { return this.mRowState; }
      // Setting State directly raises no notification and is not itself tracked.
      set { this.mRowState = value; }
    }
    #endregion

    #region methods overrides
    protected override void RaiseNotifyPropertyChanging(string propertyName)
    {
      if (this.mNotDeserializing)
      {
        base.RaiseNotifyPropertyChanging(propertyName);
      }
    }

    protected override void RaiseNotifyPropertyChanged(string propertyName)
    {
      if (this.mNotDeserializing)
      {
        switch (this.State)
        {
          case EntityState.Unchanged:
            this.State = EntityState.Modified;
            break;
          case EntityState.Detached:
            if (propertyName.ToLower() != "isselected" && !this.DisableStateChange)
            {
              this.State = EntityState.Added;
            }

            break;
        }

        base.RaiseNotifyPropertyChanged(propertyName);
      }
    }
    #endregion

    #region Properties
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool DisableStateChange { get; set; }
    #endregion

    #region special call backs
    [System.Runtime.Serialization.OnDeserializing]
    private void OnDeserializingMethod(StreamingContext context)
    {
      this.mNotDeserializing = false;
    }

    [System.Runtime.Serialization.OnDeserialized]
    private void OnDeserializedMethod(StreamingContext contex)
    {
      this.mNotDeserializing = true;
    }
    #endregion
  }
}
