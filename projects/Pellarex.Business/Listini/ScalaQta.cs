using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    /// <summary>
    /// A plain carrier for an IdValidita and IdRiga pair. Unlike the row entities, it has
    /// auto-properties with no change notification and no column mapping.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ScalaQta
    {

        /// <summary>
        /// The DataMember has no Name, so this field serializes under its property name. Renaming
        /// the property changes the wire format.
        /// </summary>
        [DataMember]
        public int IdValidita { get; set; }

        /// <summary>
        /// The serialized name follows the property name here too, so a rename breaks existing
        /// callers.
        /// </summary>
        [DataMember]
        public int IdRiga { get; set; }
    }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaValiditaListinoAziendaleCliente : RigaValiditaListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaProdottoListinoAziendaleCliente : RigaProdottoListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaQuantitaListinoAziendaleCliente : RigaQuantitaListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaValiditaListinoAnagraficoCliente : RigaValiditaListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaProdottoListinoAnagraficoCliente : RigaProdottoListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaQuantitaListinoAnagraficoCliente : RigaQuantitaListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaValiditaListinoAnagraficoFornitore : RigaValiditaListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaProdottoListinoAnagraficoFornitore : RigaProdottoListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaQuantitaListinoAnagraficoFornitore : RigaQuantitaListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaValiditaListinoAziendaleFornitore : RigaValiditaListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaProdottoListinoAziendaleFornitore : RigaProdottoListino { }

    /// <summary>
    /// ListinoEntity per ribadire la descrizione della tabella di appartenenza
    /// </summary>
    public sealed class RigaQuantitaListinoAziendaleFornitore : RigaQuantitaListino { }
}
