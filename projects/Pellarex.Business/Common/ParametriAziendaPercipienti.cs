using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Company parameters for payees (percipienti), extending ParametriAzienda: the INPS, INAIL and
    /// Enasarco accounts, and for each of the four INPS/INAIL accounts the analytic settings of its
    /// chart-of-accounts row, which the data info provider reads under the aliases given here
    /// (NULL, so at default, when the account is empty).
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAziendaPercipienti : ParametriAzienda
    {
        #region Costruttori
        public ParametriAziendaPercipienti() { }
        #endregion

        #region Proprietà Mappate

        /// <summary>
        /// Conto INPS del percipiente
        /// </summary>
        [DataMember()]
        [Column(Name = "CodContoInps")]
        public string ContoInps { get; set; }

        /// <summary>
        /// Conto dei contributi INPS a carico dell'azienda
        /// </summary>
        [DataMember()]
        [Column(Name = "CodContoContributi")]
        public string ContoContributiInpsAzienda { get; set; }

        /// <summary>
        /// Conto INAIL del percipiente
        /// </summary>
        [DataMember()]
        [Column(Name = "CodContoInail")]
        public string ContoInail { get; set; }

        /// <summary>
        /// Conto dei contributi INAIL a carico dell'azienda
        /// </summary>
        [DataMember()]
        [Column(Name = "CodContoContributiInail")]
        public string ContoContributiInailAzienda { get; set; }

        /// <summary>
        /// Conto transitorio dei contributi Enasarco (totale)
        /// </summary>
        [DataMember()]
        [Column(Name = "CodContoEnasarcoTrans")]
        public string ContoContributiEnasarco { get; set; }

        /// <summary>
        /// Conto dei contributi Enasarco a carico dell'azienda
        /// </summary>
        [DataMember()]
        [Column(Name = "CodContoContributiEnasarco")]
        public string ContoContributiEnasarcoAzienda { get; set; }

        /// <summary>
        /// Registrazione dettagliata delle ritenute
        /// </summary>
        [DataMember()]
        public bool RegistrazioneRitenuteDettagliate { get; set; }

        /// <summary>
        /// Il conto INPS genera movimenti per centro di costo
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoInpsGeneraCdc")]
        public bool ContoInpsGeneraCdc { get; set; }

        /// <summary>
        /// Il conto INPS genera movimenti per commessa
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoInpsGeneraCom")]
        public bool ContoInpsGeneraCom { get; set; }

        /// <summary>
        /// Sezione di bilancio del conto INPS
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoInpsSezBil")]
        public SezioneBilancio ContoInpsSezioneBilancio { get; set; }

        /// <summary>
        /// Modello di riparto analitico del conto INPS
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoInpsRiparto")]
        public string ContoInpsModelloRiparto { get; set; }

        /// <summary>
        /// Il conto di costo INPS genera movimenti per centro di costo
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoCostoInpsGeneraCdc")]
        public bool ContoCostoInpsGeneraCdc { get; set; }

        /// <summary>
        /// Il conto di costo INPS genera movimenti per commessa
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoCostoInpsGeneraCom")]
        public bool ContoCostoInpsGeneraCom { get; set; }

        /// <summary>
        /// Sezione di bilancio del conto di costo INPS
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoCostoInpsSezBil")]
        public SezioneBilancio ContoCostoInpsSezioneBilancio { get; set; }

        /// <summary>
        /// Modello di riparto analitico del conto di costo INPS
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoCostoInpsRiparto")]
        public string ContoCostoInpsModelloRiparto { get; set; }

        /// <summary>
        /// Il conto INAIL genera movimenti per centro di costo
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoInailGeneraCdc")]
        public bool ContoInailGeneraCdc { get; set; }

        /// <summary>
        /// Il conto INAIL genera movimenti per commessa
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoInailGeneraCom")]
        public bool ContoInailGeneraCom { get; set; }

        /// <summary>
        /// Sezione di bilancio del conto INAIL
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoInailSezBil")]
        public SezioneBilancio ContoInailSezioneBilancio { get; set; }

        /// <summary>
        /// Modello di riparto analitico del conto INAIL
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoInailRiparto")]
        public string ContoInailModelloRiparto { get; set; }

        /// <summary>
        /// Il conto di costo INAIL genera movimenti per centro di costo
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoCostoInailGeneraCdc")]
        public bool ContoCostoInailGeneraCdc { get; set; }

        /// <summary>
        /// Il conto di costo INAIL genera movimenti per commessa
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoCostoInailGeneraCom")]
        public bool ContoCostoInailGeneraCom { get; set; }

        /// <summary>
        /// Sezione di bilancio del conto di costo INAIL
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoCostoInailSezBil")]
        public SezioneBilancio ContoCostoInailSezioneBilancio { get; set; }

        /// <summary>
        /// Modello di riparto analitico del conto di costo INAIL
        /// </summary>
        [DataMember()]
        [Column(Name = "ContoCostoInailRiparto")]
        public string ContoCostoInailModelloRiparto { get; set; }

        #endregion
    }
}
