/*
 * Declares access to an entity's values by name, either as fields through Field<T> and Fields or
 * as properties through Property<T> and Properties, each with an existence check. The two
 * PropertyDescriptor lookups, by data field and by property name, are hidden from IntelliSense by
 * EditorBrowsable(Never) but remain callable.
 */
namespace Pellarex.EstroAF
{
    using System.ComponentModel;

    public interface IFieldAccessor
    {
        //---------------
        // Fields
        //---------------
        T Field<T>(string name);
        Fields Fields { get; }
        bool ExistField(string name);

        //---------------
        // Properties
        //---------------
        Props Properties { get; }
        T Property<T>(string propertyName);
        bool ExistProperty(string propertyname);

        //---------------
        // Descriptors
        //---------------
        [EditorBrowsable(EditorBrowsableState.Never)]
        PropertyDescriptor GetPropertyDescriptorByDataField(string name);
        [EditorBrowsable(EditorBrowsableState.Never)]
        PropertyDescriptor GetPropertyDescriptorByName(string propertyName);
    }
}
