/*
 * Describes one search filter: the data type, up to two values, a general and a text operator, and
 * the view, field and table names it applies to.
 */
namespace Pellarex.CRM
{
    using Pellarex.Enum;
    using System.Runtime.Serialization;

    /// <summary>
    /// Valore1 and Valore2 are typed object, so ThreeStateBoolValue is listed as a known type for
    /// such values to serialize.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(ThreeStateBoolValue))]
    public class FiltroRicercaCRM
    {
        [DataMember]
        public TipoDatoFiltroRicerca TipoDato { get; set; }

        [DataMember]
        public object Valore1 { get; set; }

        [DataMember]
        public object Valore2 { get; set; }

        [DataMember]
        public TipoOperatoreFiltro TipoOperatore { get; set; }

        [DataMember]
        public TipoOperatoreFiltroTesto TipoOperatoreTesto { get; set; }

        [DataMember]
        public string ViewName { get; set; }

        [DataMember]
        public string FieldName { get; set; }

        [DataMember]
        public string TableName { get; set; }

    }
}
