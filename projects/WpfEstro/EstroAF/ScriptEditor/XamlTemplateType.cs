namespace Pellarex.EstroAF.ScriptEditor
{
    /// <summary>
    /// Root of a new XAML panel in the script editor's designer; the member name picks the
    /// embedded template "XamlDesignTemplateWith{name}.xml".
    /// </summary>
    public enum XamlTemplateType
    {
        Canvas,
        Grid,
        ESGrid,
        ESListView
    }
}
