/*
 * Holds the row-level parameters shared by operational documents, extending
 * RigaDocumentoCommonParamEntity with groups for Cambio, Listino, Descrizione, Dichiarazione di
 * Intento, Contabilita, Analisi, logistics values and delivery dates.
 * RigaDocumentoAcquistiParamEntity and RigaDocumentoVenditeParamEntity derive from it. The
 * purchase subclass's AssegnaDefault fills many of these members, for example TipoAnagrafica to
 * Fornitore, TipoRiga to Articolo and the date members DataCompetenza and DataListino to
 * DBHelper.NullDateValue. Members it skips keep their runtime defaults of null, zero, false or
 * DateTime.MinValue.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoOperativoParamEntity : Pellarex.Common.RigaDocumentoCommonParamEntity
    {
    

        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }
        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }
        /// <summary>
        /// The purchase defaults set this to DBHelper.NullDateValue instead of leaving
        /// DateTime.MinValue, so both empty markers can appear, depending on whether AssegnaDefault
        /// ran.
        /// </summary>
        [DataMember]
        public System.DateTime DataCompetenza { get; set; }
        [DataMember]
        public string Proprieta { get; set; }


        #region Cambio Documento
        [DataMember]
        public string Divisa { get; set; }
        [DataMember]
        public bool EsplosioneAutomaticaRAEE { get; set; }
        [DataMember]
        public Pellarex.Common.Cambio CambioDocumentoEDI { get; set; }
        /// <summary>
        /// The purchase defaults set NoScontoSuOmaggio and EsplosioneAutomaticaRAEE to false, the
        /// same value an unset bool already has.
        /// </summary>
        [DataMember]
        public bool NoScontoSuOmaggio { get; set; }
        [DataMember]
        public bool QuadraImpostaInValuta { get; set; }

        #endregion

        #region Listino
        /// <summary>
        /// Also reset to DBHelper.NullDateValue by the purchase defaults;
        /// DataPresConsegnaConfermata and DataPresConsegnaRichiesta below are not, and stay
        /// DateTime.MinValue unless set.
        /// </summary>
        [DataMember]
        public System.DateTime DataListino { get; set; }
        #endregion

        #region Descrizione
        [DataMember]
        public bool GestisciDescrizioniAggiuntive { get; set; }
        [DataMember]
        public TipoGestioneDescrizioni TipoGestioneDescrizioni { get; set; }
        #endregion

        #region Dichiarazione di Intento
        /// <summary>
        /// SoggettoDichiarazioneIntento, IdDichiarazione and IdDichiarazione2 are reset together by
        /// the purchase defaults to false, 0 and 0.
        /// </summary>
        [DataMember]
        public bool SoggettoDichiarazioneIntento { get; set; }
        [DataMember]
        public int IdDichiarazione { get; set; }
        [DataMember]
        public int IdDichiarazione2 { get; set; }
        #endregion

        #region Contabilita'
        /// <summary>
        /// Iva, ContoContabile and Proprieta are the only strings of this class that the purchase
        /// defaults set to string.Empty; the other strings stay null unless assigned.
        /// </summary>
        [DataMember]
        public string Iva { get; set; }
        [DataMember]
        public string ContoContabile { get; set; }
        #endregion

        #region Analisi
        [DataMember]
        public string Commessa { get; set; }
        [DataMember]
        public string Sottocommessa { get; set; }//Varchar2(20)    No   Sotto-commessa
        [DataMember]
        public bool DettagliCdc { get; set; }//CHAR(1) SI Gestione manuale movimenti Analitici SI (*) NO (*)
        [DataMember]
        public string ModelloRiparto { get; set; }        //CodModelloRipResp               VARCHAR(10) NO   Modello di ripartizione delle Responsabilità
        [DataMember]
        public string CentroDiCosto { get; set; }
        [DataMember]
        public string Sottocentro { get; set; } //Varchar2(20)    No   Sotto-centro
        [DataMember]
        public int IdRevisioneSemilavorato { get; set; }
        [DataMember]
        public string CausaleAnalitica { get; set; }
        [DataMember]
        public string CodFornitura { get; set; }    //Varchar2(35)    No   Archiviazione
        #endregion

        #region Gestione Ticket
        [DataMember]
        public bool RigaDaTicket { get; set; }          //CHAR(1) NO 0  SI   Riga acquisita/costruita da un Ticket integrato nel documento
        [DataMember]
        public bool RigaGratuitaDaTiket { get; set; }  //CHAR(1) NO 0  SI   Riga acquisita/costruita da un Ticket integrato nel documento. (DEAL GRATUITO / VALORE UNITARIO A ZERO).
        [DataMember]
        public bool RigaChiusa { get; set; }  //CHAR(1) NO 0  SI   Riga chiusa
        [DataMember]
        public bool RigaChiusaManuale { get; set; } //CHAR(1) NO 0  SI   Riga chiusa manualmente
        #endregion

        #region Terzisti di Conto Deposito
        /// <summary>
        /// FornitoreResult has a property with the same name and the same int type.
        /// </summary>
        [DataMember]
        public int TerzistaCaricoProdottoFinito { get; set; }
        #endregion


        #region Gestione Punto End To End - Gestione Documento
        [DataMember]
        public bool RicalcoloDefaultDocumento { get; set; } // Ricalcolare i default del documento
        [DataMember]
        public bool NonGenerareRighePromozioni { get; set; }
        #endregion



        [DataMember]
        public decimal Cubaggio { get; set; }
        [DataMember]
        public int NumeroColli { get; set; }
        [DataMember]
        public decimal PesoLordo { get; set; }
        [DataMember]
        public decimal PesoNetto { get; set; }


        #region Distinta Base
        /// <summary>
        /// ID configurazione associata al documento.
        /// </summary>
        [Column(Name = "IdConfigurazione")]
        [DataMember]
        public int IdConfigurazione { get; set; }
        #endregion


        /// <summary>
        /// Priorità dell'ordine
        /// </summary>
        [Column(Name = "Priorita")]
        [DataMember]
        public short Priorita { get; set; }

        /// <summary>
        /// A plain string with no Column attribute; in this class only IdConfigurazione and
        /// Priorita carry one.
        /// </summary>
        [DataMember]
        public string RestSource { get; set; }

        [DataMember]
        public System.DateTime DataPresConsegnaConfermata { get; set; }
        [DataMember]
        public System.DateTime DataPresConsegnaRichiesta { get; set; }

        [DataMember]
        public string CodContoAnaliticoCOM { get; set; }

        [DataMember]
        public string CodContoAnaliticoCDC { get; set; }

        [DataMember]
        public TipoGenerazioneMovimentoAna TipoGenerazioneAnaComTerz { get; set; }

    }
}
