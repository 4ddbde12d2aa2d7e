/*
 * Carries supplier output as a serializable data contract on top of ControparteResult. Every
 * property is a DataMember with no explicit Name, so each is written under its own property name,
 * and renaming one changes the serialized form. The DepositoAzienda and DepositoTerzista groups
 * mirror each other: a code string followed by GestisceUbicazioni, NumeroCoordinate and
 * UbicazioniFacoltative values for that code.
 */
using Pellarex.Common;
using System.Runtime.Serialization;



namespace Pellarex.Acquisti
{
    /// <summary>
    /// Classe entità che contiene gli output relativi al fornitore
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FornitoreResult : Pellarex.Common.ControparteResult
    {
        [DataMember]
        public bool ReverseCharge { get; set; }

        [DataMember]
        public int IdBancaFornitore { get; set; }
        [DataMember]
        public bool IsPercipiente { get; set; }
        [DataMember]
        public CausaliPercipienti CausalePercipienteEDI { get; set; }
        [DataMember]
        public string DepositoAzienda { get; set; }
        [DataMember]
        public bool DepositoAzienda_GestisceUbicazioni { get; set; }
        /// <summary>
        /// Typed short, like DepositoTerzista_NumeroCoordinate; the int, bool and short members
        /// here serialize as zero or false when unset, never as null.
        /// </summary>
        [DataMember]
        public short DepositoAzienda_NumeroCoordinate { get; set; }
        [DataMember]
        public bool DepositoAzienda_UbicazioniFacoltative { get; set; }
        [DataMember]
        public string DepositoTerzista { get; set; }
        [DataMember]
        public bool DepositoTerzista_GestisceUbicazioni { get; set; }
        [DataMember]
        public short DepositoTerzista_NumeroCoordinate { get; set; }
        [DataMember]
        public bool DepositoTerzista_UbicazioniFacoltative { get; set; }
        [DataMember]
        public short IdIndirizzoCaricoPF { get; set; }
        [DataMember]
        public int TerzistaCaricoProdottoFinito { get; set; }
        [DataMember]
        public short IndirizzoTerzistaCaricoProdottoFinito { get; set; }
        [DataMember]
        public bool Terzista { get; set; }
        [DataMember]
        public bool GeneraAutofattura { get; set; }
        #region XML
        /// <summary>
        /// Matches IsClienteSplitPayment on ClienteResult, which also sits in an XML region.
        /// </summary>
        [DataMember]
        public bool IsFornitoreSplitPayment { get; set; }
        #endregion
        [DataMember]
        public string ClasseQualificazione { get; set; }
    }
}
