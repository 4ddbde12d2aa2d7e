/*
 * Extends ParametriAzienda with account codes for profit and loss, closing and opening balance,
 * profit, loss and the previous-period profit and loss, plus warehouse valuation settings. Each
 * property is a DataMember mapped by Column; the account columns carry the CodConto prefix, and
 * all setters are protected.
 */
namespace Pellarex.Common
{
    using System.Runtime.Serialization;

    using Pellarex.Enum;
    using Pellarex.EstroAF;
    
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAziendaChiusuraApertura : ParametriAzienda
    {
        #region Ctor

        public ParametriAziendaChiusuraApertura()
        {
        }

        /// <summary>
        /// Forwards the base currency to ParametriAzienda, which stores it in mValutaBase.
        /// </summary>
        public ParametriAziendaChiusuraApertura(Valuta valutaBase)
            : base(valutaBase)
        {
        }

        #endregion
        #region Dati Contabili

        [DataMember]
        [Column(Name = "CodContoProfittiPerdite")]
        public string ProfittiPerdite { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoBilChiusura")]
        public string BilancioChiusura { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoUtile")]
        public string Utile { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoPerdita")]
        public string Perdita { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoBilApertura")]
        public string BilancioApertura { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoUtilePrecedente")]
        public string UtilePrecedente { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoPerditaPrecedente")]
        public string PerditaPrecedente { get; protected set; }

        [DataMember]
        [Column(Name = "ValorizzaMagazzino")]
        public bool ValorizzaMagazzino { get; protected set; }

        [DataMember]
        [Column(Name = "TipoValorizzazione")]
        public TipoValorizzazioneMagazzino TipoValorizzazione { get; protected set; }

        /// <summary>
        /// UtilizzaCategoriaValorizzazione reads column ValCategoria, separate from
        /// ValorizzaMagazzino and TipoValorizzazione.
        /// </summary>
        [DataMember]
        [Column(Name = "ValCategoria")]
        public bool UtilizzaCategoriaValorizzazione { get; protected set; }

        /// <summary>
        /// Short integer column, 0 when never assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "NrMaxRigheRegChiusure")]
        public short NrMaxRigheRegChiusure { get; protected set; }
        #endregion
    }
}
