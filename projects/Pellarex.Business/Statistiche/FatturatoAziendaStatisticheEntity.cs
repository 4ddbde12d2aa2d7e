namespace Pellarex.Statistiche
{
    /// <summary>
    /// Classe di entity per la gestione della 
    /// statistica del fatturato per ditta.
    /// </summary>
    [
    System.Runtime.Serialization.DataContractAttribute
    (
        Namespace = "http://www.pellarex.it/entity"
    )
    ]
    public class
        FatturatoAziendaStatisticheEntity
        :
        Pellarex.Operativi.FatturatoAcquistatoAziendaEntity
    {
        #region DataField

        private bool mTipoStampaComparata;

        #endregion

        #region Constructor

        /// <summary>
        /// Costruttore predefinito.
        /// </summary>
        public FatturatoAziendaStatisticheEntity() : base()
        {
            // Set after the base constructor runs, so it replaces any family the base assigns and
            // selects the Fatturato document family.
            TipoFamiglia = Enum.TipoFamigliaDocumento.CicloAttivo;
        }

        #endregion

        #region Verifiche

        /// <summary>
        /// Oltrepassa il metodo per effettuare 
        /// le verifiche di integrità.
        /// </summary>
        /// <param name="messageList">Lista messaggi di errore.</param>
        protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
        {
            // Only the base checks apply here. This entity has no address range to complete.
            base.OnIsValid(messageList);
        }

        #endregion

        #region Mapping

        /// <summary>
        /// Restituisce il nome della tabella Teste.
        /// </summary>
        public override string TabellaTeste
        {
            get
            {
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
                // Notifications fire only on an actual change. The name string is the one
                // FetchReportSource tests.
                if (mTipoStampaComparata != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampaComparata");

                    mTipoStampaComparata = value;

                    RaiseNotifyPropertyChanged("TipoStampaComparata");
                }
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
                // Both months are taken from AnnoDa, while the previous-period properties use
                // AnnoA. With MeseDa 1 and MeseA 12, the period is the whole of AnnoDa, from the
                // first of January to the last of December.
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
                // Same months as PeriodoDa, in AnnoA, for the comparative print. It shares the
                // parameter name and field of PeriodoDa.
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
                // Same months as PeriodoA, in AnnoA. It shares its parameter name with PeriodoA.
                return Pellarex.Common.DateUtility.UltimoGiornoMese(MeseA, AnnoA);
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
            base.FetchReportSource(propertyName);

            // Nothing is selected when the base call leaves no report sources.
            if ((ReportSources != null) && (ReportSources.Count > 0))
            {
                // The layout is reselected only when the sources are reloaded or the comparison
                // flag changes. Other property changes keep the current selection.
                if (propertyName == "ReportSources" || propertyName == "TipoStampaComparata")
                {
                    // One flag chooses between two layouts, the comparative one or the plain one.
                    if (TipoStampaComparata)
                        ReportSources.SelectedItem = ReportSources["FatturatoAziendaCompStat"];
                    else
                        ReportSources.SelectedItem = ReportSources["FatturatoAziendaStat"];
                }
            }
        }

        #endregion
    }
}
