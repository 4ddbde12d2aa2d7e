/*
 * Carries five values as a data contract whose members are serialized under the short names O1 to
 * O5 instead of the property names. The properties are plain auto-properties with no change
 * notification.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiDaMantenere
    {
        #region public properties

        [DataMember(Name = "O1")]
        public Pellarex.Enum.TipoQuantitaDistinta TipoQuantita { get; set; }

        [DataMember(Name = "O2")]
        public string UnitaMisura { get; set; }

        [DataMember(Name = "O3")]
        public decimal Quantita { get; set; }

        [DataMember(Name = "O4")]
        public decimal QuantitaPercentuale { get; set; }

        [DataMember(Name = "O5")]
        public decimal Coefficiente { get; set; }

        #endregion
    }
}
