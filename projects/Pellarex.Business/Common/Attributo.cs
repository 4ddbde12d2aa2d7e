/*
 * Describes one attribute definition: its category code, description, TipoDatoAttributo data type,
 * the Tabellato and Obbligatorio flags and a ViewName, each mapped to a column.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    /// <summary>
    /// No Namespace is given, so the contract uses the default namespace derived from the CLR
    /// namespace, unlike the types here that set one explicitly.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class Attributo : EntityDataInfoBase
    {
        [System.Runtime.Serialization.DataMember, Column(Name="CodCategoriaAttributo")]
        public string CodiceCategoria { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Descrizione")]
        public string Descrizione { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="TipoDato")]
        public TipoDatoAttributo TipoDato { get; protected set; }

        /// <summary>
        /// Tabellato is the only property here with a public setter, so callers can change it after
        /// loading while the rest stay fixed.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name="Tabellato")]
        public bool Tabellato { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Obbligatorio")]
        public bool Obbligatorio { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="ViewName")]
        public string ViewName { get; protected set; }
    }
}
