/*
 * Reads and writes an entity's properties by name through its ICustomTypeDescriptor. Both the
 * indexer's getter and setter first resolve a PropertyDescriptor by exact name, then by a
 * case-insensitive search. For FieldPropertyDescriptor collections that search tries AutoProperty
 * before PropertyName. An unresolved name throws, as does writing a read-only property.
 */
namespace Pellarex.EstroAF
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using Pellarex.EstroAF.Core;

  public class Fields
  {
    #region Fields
    private ICustomTypeDescriptor mCustomType;
    #endregion

    #region Constructor
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Fields(ICustomTypeDescriptor entity)
    {
      this.mCustomType = entity;
    }
    #endregion

    #region Properties
    public object this[string name]
    {
      get { return this.GetValue(name); }
      set { this.SetValue(name, value); }
    }
    #endregion

    #region Privates Methods
    private object GetValue(string name)
    {
      return this.GetPropertyDescriptor(name).GetValue(this.mCustomType);
    }

    internal PropertyDescriptor GetPropertyDescriptor(string autoProperty)
    {
      var props = this.mCustomType.GetProperties();
      // The collection indexer matches the exact name; with a property named Code, asking for
      // "code" misses here and is found by the fallback below.
      var find = props[autoProperty];
      if (find == null)
      {
        find = this.FindByAutoProperty<PropertyDescriptor>(props, autoProperty);
        if (find == null)
        {
          throw new Exception(string.Format("Property descriptor non trovato controllare attributo Column con Name={0} per il tipo {1}", autoProperty, this.mCustomType.GetType().Name));
        }
      }

      return find;
    }

    private T FindByAutoProperty<T>(PropertyDescriptorCollection instance, string propertyName) where T : PropertyDescriptor
    {
      // The first descriptor decides the kind of search for the whole collection, so the
      // collection is handled either as FieldPropertyDescriptor items or as plain descriptors.
      if (instance[0].GetType() == typeof(FieldPropertyDescriptor))
      {
        // analisi FieldPropertyDescriptor
        var find = instance.Cast<FieldPropertyDescriptor>().FirstOrDefault(a => a.AutoProperty.ToLower() == propertyName.ToLower()) as T;
        if (find == null)
        {
          find = instance.Cast<FieldPropertyDescriptor>().FirstOrDefault(a => a.PropertyName.ToLower() == propertyName.ToLower()) as T;
        }

        return find;
      }

      return instance.Cast<T>().FirstOrDefault(a => a.Name.ToLower() == propertyName.ToLower());
    }

    private void SetValue(string autoProperty, object value)
    {
      var propertyDescriptor = this.GetPropertyDescriptor(autoProperty);
      if (propertyDescriptor.IsReadOnly)
      {
        throw new Exception(string.Format("Proprietà {0} senza setter", propertyDescriptor.Name));
      }

      propertyDescriptor.SetValue(this.mCustomType, value);
    }
    #endregion

    #region methods
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ExistField(string name)
    {
      var props = this.mCustomType.GetProperties();
      // Only the case-insensitive search is used here, not the exact-name lookup that
      // GetPropertyDescriptor tries first, and a miss returns false instead of throwing.
      var find = this.FindByAutoProperty<PropertyDescriptor>(props, name);
      return find != null;
    }
    #endregion
  }
}
