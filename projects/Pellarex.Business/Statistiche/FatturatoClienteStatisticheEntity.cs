/*
 * Entity carrying the filters and layout choices for the per-customer turnover statistics, mapped
 * onto a fixed set of document tables and the customer registry. The reporting period is derived
 * from month and year values held by the base class, giving a current range and a second range for
 * the comparison layout. Validation completes a half-filled shipping-address range before use.
 * When the source list or either layout flag changes, FetchReportSource picks one of four report
 * layouts from two flags. Every setter raises the changing notification before storing and the
 * changed notification after, and only when the value actually differs.
 */
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Classe di entity per la gestione del 
    /// dettaglio fatturato per cliente.
    /// </summary>
    [
        System.Runtime.Serialization.DataContractAttribute
        (
            Namespace = "http://www.pellarex.it/entity"
        )
    ]
    public class
        FatturatoClienteStatisticheEntity
        :
        Pellarex.Operativi.FatturatoAcquistatoCliForEntity
    {
        #region DataField
        /// <summary>
        /// Chooses the comparison layout; it is read together with mDettaglioSpedizioneMerce in
        /// FetchReportSource to pick the report.
        /// </summary>
        private bool mTipoStampaComparata;
        private bool mDettaglioSpedizioneMerce;
        /// <summary>
        /// Lower and upper bounds of the shipping-address range; zero means the bound is not set,
        /// and OnIsValid relies on this.
        /// </summary>
        private int mDaIndirizzoSpedizioneMerce;
        private int mAIndirizzoSpedizioneMerce;
        #endregion

        #region Constructors

        /// <summary>
        /// Costruttore predefinito.
        /// </summary>
        public FatturatoClienteStatisticheEntity() : base()
        {
        }

        #endregion

        /// <summary>
        /// Oltrepassa il metodo per effettuare 
        /// le verifiche di integrità.
        /// </summary>
        /// <param name="messageList">Lista messaggi di errore.</param>
        protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
        {
            // Base checks run first, then the address range is normalised.
            base.OnIsValid(messageList);

            // When only one bound is set, it is copied into the other so the range covers that
            // single address: Da 0 and A 7 both become 7, and Da 4 and A 0 both become 4. When
            // both are zero or both are set, nothing changes. The assignment goes through the
            // setters, so validation itself raises change notifications.
            if (DaIndirizzoSpedizioneMerce == 0 && AIndirizzoSpedizioneMerce != 0)
                DaIndirizzoSpedizioneMerce = AIndirizzoSpedizioneMerce;
            else if (DaIndirizzoSpedizioneMerce != 0 && AIndirizzoSpedizioneMerce == 0)
                AIndirizzoSpedizioneMerce = DaIndirizzoSpedizioneMerce;
        }

        #region Mapping

        /// <summary>
        /// Restituisce il nome della tabella Teste.
        /// </summary>
        public override string TabellaTeste
        {
            get
            {
                // The three document tables (heads, rows, tail) queried by this statistic.
                return "ATTDocTeste";
            }
        }

        /// <summary>
        /// Restituisce il nome della tabella Righe.
        /// </summary>
        public override string TabellaRighe
        {
            get
            {
                return "ATTDocRighe";
            }
        }

        /// <summary>
        /// Restituisce il nome della tabella Coda.
        /// </summary>
        public override string TabellaCoda
        {
            get { return "ATTDocCoda"; }
        }

        /// <summary>
        /// Restituisce il nome della tabella delle anagrafiche.
        /// </summary>
        public override string TabellaAnagrafiche
        {
            get { return "STDAnagraficaClienti"; }
        }

        /// <summary>
        /// Restituisce il nome della tabella delle anagrafiche clienti
        /// antecedentemente al 04/07/07.
        /// </summary>
        public string TabellaAnagraficaClienti
        {
            get
            {
                // Returns the same table name as TabellaAnagrafiche but is not an override, so it
                // is reachable only through this type.
                return "STDAnagraficaClienti";
            }
        }
        #endregion

        #region Parametri di ricerca

        /// <summary>
        /// Campo data di registrazione introduzione periodo.
        /// </summary>
        [Pellarex.EstroAF.DataParameterAttribute(
            Group = "", Name = "DataRegistrazioneDa", TableName = "TESTA",
            FieldName = "DataRegistrazione", Operator = Pellarex.EstroAF.Operator.GreatEqual,
            IgnoreIfDefault = true)]
        public System.DateTime PeriodoDa
        {
            get
            {
                // Start of the current range: the first day of MeseDa in AnnoDa.
                return Pellarex.Common.DateUtility.PrimoGiornoMese(MeseDa, AnnoDa);
            }
        }

        /// <summary>
        /// Campo data di registrazione conclusione periodo.
        /// </summary>
        [Pellarex.EstroAF.DataParameterAttribute(
            Group = "", Name = "DataRegistrazioneA", TableName = "TESTA",
            FieldName = "DataRegistrazione", Operator = Pellarex.EstroAF.Operator.LessEqual,
            IgnoreIfDefault = true)]
        public System.DateTime PeriodoA
        {
            get
            {
                // End of the current range: the last day of MeseA, also taken in AnnoDa, so both
                // ends share one year. For MeseDa 2 and MeseA 5 the range runs from the first day
                // of month 2 to the last day of month 5 of AnnoDa.
                return Pellarex.Common.DateUtility.UltimoGiornoMese(MeseA, AnnoDa);
            }
        }

        /// <summary>
        /// Campo data di registrazione introduzione periodo per periodo precedente.
        /// </summary>
        [Pellarex.EstroAF.DataParameterAttribute(
            Group = "", Name = "DataRegistrazioneDa", TableName = "TESTA",
            FieldName = "DataRegistrazione", Operator = Pellarex.EstroAF.Operator.GreatEqual,
            IgnoreIfDefault = true)]
        public System.DateTime PeriodoDaPrec
        {
            get
            {
                // The second range repeats the same months but in AnnoA, starting on the first day
                // of MeseDa of that year.
                return Pellarex.Common.DateUtility.PrimoGiornoMese(MeseDa, AnnoA);
            }
        }

        /// <summary>
        /// Campo data di registrazione conclusione periodo per periodo precedente.
        /// </summary>
        [Pellarex.EstroAF.DataParameterAttribute(
            Group = "", Name = "DataRegistrazioneA", TableName = "TESTA",
            FieldName = "DataRegistrazione", Operator = Pellarex.EstroAF.Operator.LessEqual,
            IgnoreIfDefault = true)]
        public System.DateTime PeriodoAPrec
        {
            get
            {
                // End of the second range: the last day of MeseA in AnnoA.
                return Pellarex.Common.DateUtility.UltimoGiornoMese(MeseA, AnnoA);
            }
        }

        #endregion

        #region DataMember

        /// <summary>
        /// Tipo stampa del report.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TipoStampaComparata
        {
            get { return mTipoStampaComparata; }
            set
            {
                // The guard keeps repeated assignments of the same value from raising either
                // notification.
                if (mTipoStampaComparata != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampaComparata");

                    mTipoStampaComparata = value;

                    RaiseNotifyPropertyChanged("TipoStampaComparata");
                }
            }
        }

        /// <summary>
        /// Dettaglio per indirizzo di spedizione della merce.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DettaglioSpedizioneMerce
        {
            get { return mDettaglioSpedizioneMerce; }
            set
            {
                if (mDettaglioSpedizioneMerce != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioSpedizioneMerce");

                    mDettaglioSpedizioneMerce = value;

                    RaiseNotifyPropertyChanged("DettaglioSpedizioneMerce");
                }
            }
        }

        /// <summary>
        /// Campo da indirizzo di spedizione della merce.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DaIndirizzoSpedizioneMerce
        {
            get { return mDaIndirizzoSpedizioneMerce; }
            set
            {
                if (mDaIndirizzoSpedizioneMerce != value)
                {
                    RaiseNotifyPropertyChanging("DaIndirizzoSpedizioneMerce");

                    mDaIndirizzoSpedizioneMerce = value;

                    RaiseNotifyPropertyChanged("DaIndirizzoSpedizioneMerce");
                }
            }
        }

        /// <summary>
        /// Campo a indirizzo di spedizione della merce.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AIndirizzoSpedizioneMerce
        {
            get { return mAIndirizzoSpedizioneMerce; }
            set
            {
                if (mAIndirizzoSpedizioneMerce != value)
                {
                    RaiseNotifyPropertyChanging("AIndirizzoSpedizioneMerce");

                    mAIndirizzoSpedizioneMerce = value;

                    RaiseNotifyPropertyChanged("AIndirizzoSpedizioneMerce");
                }
            }
        }

        #endregion

        #region Report

        /// <summary>
        /// Restituisce le sorgenti per i report e le 
        /// gestisce nella visualizzazione
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            // Base handling runs first, then the layout selection below is applied on top of it.
            base.FetchReportSource(propertyName);

            // With no source list, or an empty one, the layout is left untouched and no lookup by
            // name is attempted.
            if ((ReportSources != null) && (ReportSources.Count > 0))
            {
                // Only a change of the source list or of one of the two layout flags reselects the
                // layout; other property names keep the current choice.
                if (propertyName == "ReportSources" ||
                    propertyName == "TipoStampaComparata" ||
                    propertyName == "DettaglioSpedizioneMerce")
                {
                    // The four checks cover every combination of the two flags, so exactly one of
                    // them sets SelectedItem. For example, TipoStampaComparata true and
                    // DettaglioSpedizioneMerce false picks FatturatoClienteComparatoStat.
                    if (!TipoStampaComparata && !DettaglioSpedizioneMerce)
                        ReportSources.SelectedItem = ReportSources["FatturatoClienteStat"];

                    if (TipoStampaComparata && !DettaglioSpedizioneMerce)
                        ReportSources.SelectedItem = ReportSources["FatturatoClienteComparatoStat"];

                    if (!TipoStampaComparata && DettaglioSpedizioneMerce)
                        ReportSources.SelectedItem = ReportSources["FatturatoClienteDetSpedStat"];

                    // Both flags true selects the layout that combines the comparison with the
                    // shipping-address detail.
                    if (TipoStampaComparata && DettaglioSpedizioneMerce)
                        ReportSources.SelectedItem = ReportSources["FatturatoClienteCompDetSpedStat"];
                }
            }
        }

        #endregion
    }
}
