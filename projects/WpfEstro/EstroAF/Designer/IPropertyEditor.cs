namespace Pellarex.EstroAF.Designer
{
    /// <summary>
    /// Service designer interface to manage Properties Entity  
    /// </summary>
    public interface IPropertyEditor
    {
        PropertiesEntity Read(string slave);
        
        /// <summary>
        /// Takes the extension entity type together with an untyped data object.
        /// </summary>
        void SetProperties(System.Type typeExtensionEntity, object data);
    }
}
