using System.ComponentModel;

namespace Configurator
{
    ///<summary>
    /// Enumera i tipi di shortcut
    ///</summary>
    public enum ShortcutType 
    {
        ///<summary>
        /// Enumera il tipo "Anagrafica"
        ///</summary>
        [Description("Anagrafica")]
        Anagrafica,

        ///<summary>
        /// Enumera il tipo "Documento"
        ///</summary> 
        [Description("Documento")]
        Documento,
    }
}
