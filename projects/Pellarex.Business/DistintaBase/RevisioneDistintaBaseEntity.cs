/*
 * Holds the data for revising bills of materials. There are two serializable carriers: a flat
 * result row read from named columns, and a wizard entity that carries filters, settings,
 * selections and outcome tables for a revision run. The wizard entity's backed properties raise
 * changing and changed notifications only when the new value differs from the stored one.
 * Validation goes through OnIsValid, which checks only the wizard's current state. It sends
 * "Filtri" to VerificaFiltri and "Impostazioni" to VerificaImpostazioni. The other states listed
 * by GetEntityStates get no checks of their own here.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Each property has two names: a short wire name from T1 to T10, and a Column name used for
    /// mapping. Several column names differ from the property names, for example CodDistinta feeds
    /// CodiceDistinta and CodUnMisBase feeds UnitaMisuraBase. Renaming a property therefore leaves
    /// the column mapping intact, but renaming a Column or a DataMember Name changes what is read
    /// or what the serialized contract looks like.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaRevisioneResult : ResultEntity
    {
        [DataMember(Name = "T1")]
        [Column(Name = "IdDistinta")]
        public int IdDistinta { get; set; }
        [DataMember(Name = "T2")]
        [Column(Name = "CodDistinta")]
        public string CodiceDistinta { get; set; }
        [DataMember(Name = "T3")]
        [Column(Name = "IdRevisione")]
        public int IdRevisione { get; set; }
        [DataMember(Name = "T4")]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
        [DataMember(Name = "T5")]
        [Column(Name = "DataInizioLegame")]
        public DateTime DataInizioLegame { get; set; }
        [DataMember(Name = "T6")]
        [Column(Name = "DataFineLegame")]
        public DateTime DataFineLegame { get; set; }
        [DataMember(Name = "T7")]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase { get; set; }
        [DataMember(Name = "T8")]
        [Column(Name = "TipoValCostoPF")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione { get; set; }
        [DataMember(Name = "T9")]
        [Column(Name = "CodDepProvenienza")]
        public string DepositoProvenienza { get; set; }
        [DataMember(Name = "T10")]
        [Column(Name = "Provenienza")]
        public TipoProvenienza Provenienza { get; set; }
    }

    /// <summary>
    /// KnownType lets the data contract serializer recognise DatiDaMantenere wherever it appears in
    /// the serialized graph of this entity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(DatiDaMantenere))]
    public class RevisioneDistintaBaseEntity : AbstractWizardEntity
    {
        /// <summary>
        /// The constructor only runs for instances built in code. The data contract serializer does
        /// not run constructors, so a deserialized instance takes WarningBloccanti and
        /// DatiDaMantenere from the incoming data. Setting WarningBloccanti here goes through its
        /// setter, and because true differs from the default false, the change notifications fire.
        /// </summary>
        public RevisioneDistintaBaseEntity()
        {
            WarningBloccanti = true;
            DatiDaMantenere = new DatiDaMantenere();
        }

        /// <summary>
        /// Every backed property below follows one pattern: compare with !=, then raise changing,
        /// assign, and raise changed. Assigning the same value twice raises nothing. For strings
        /// the comparison is by content, and for TempTable it is whatever != means for that type.
        /// </summary>
        private TipoDistintaBase mTipoDistinta;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public TipoDistintaBase TipoDistinta { get { return mTipoDistinta; } set { if (mTipoDistinta != value) { RaiseNotifyPropertyChanging("TipoDistinta"); mTipoDistinta = value; RaiseNotifyPropertyChanged("TipoDistinta"); } } }

        /// <summary>
        /// Selects which branches validation applies. Materiali triggers the child material checks
        /// and Fasi triggers the phase checks. Nessuna is itself an error in VerificaFiltri.
        /// </summary>
        private TipoModificaRevsioneDistinaBase mTipoModifica;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public TipoModificaRevsioneDistinaBase TipoModifica { get { return mTipoModifica; } set { if (mTipoModifica != value) { RaiseNotifyPropertyChanging("TipoModifica"); mTipoModifica = value; RaiseNotifyPropertyChanged("TipoModifica"); } } }

        private TipoFaseProduzione mTipoFase;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public TipoFaseProduzione TipoFase { get { return mTipoFase; } set { if (mTipoFase != value) { RaiseNotifyPropertyChanging("TipoFase"); mTipoFase = value; RaiseNotifyPropertyChanged("TipoFase"); } } }

        /// <summary>
        /// The "Sostituzione" properties hold the replacement counterparts of the filter fields.
        /// Unlike those fields, they carry no DataParameter attribute, and they are checked in
        /// VerificaImpostazioni only when TipoOperazione is Sostituzione.
        /// </summary>
        private TipoFaseProduzione mTipoFaseSostituzione;
        [DataMember]
        public TipoFaseProduzione TipoFaseSostituzione { get { return mTipoFaseSostituzione; } set { if (mTipoFaseSostituzione != value) { RaiseNotifyPropertyChanging("TipoFaseSostituzione"); mTipoFaseSostituzione = value; RaiseNotifyPropertyChanged("TipoFaseSostituzione"); } } }


        private string mCodiceFase;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public string CodiceFase { get { return mCodiceFase; } set { if (mCodiceFase != value) { RaiseNotifyPropertyChanging("CodiceFase"); mCodiceFase = value; RaiseNotifyPropertyChanged("CodiceFase"); } } }

        private string mCodiceFaseSostituzione;
        [DataMember]
        public string CodiceFaseSostituzione { get { return mCodiceFaseSostituzione; } set { if (mCodiceFaseSostituzione != value) { RaiseNotifyPropertyChanging("CodiceFaseSostituzione"); mCodiceFaseSostituzione = value; RaiseNotifyPropertyChanged("CodiceFaseSostituzione"); } } }

        private TipoRigaLegameDistintaBase mTipoFiglio;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public TipoRigaLegameDistintaBase TipoFiglio { get { return mTipoFiglio; } set { if (mTipoFiglio != value) { RaiseNotifyPropertyChanging("TipoFiglio"); mTipoFiglio = value; RaiseNotifyPropertyChanged("TipoFiglio"); } } }

        private TipoRigaLegameDistintaBase mTipoFiglioSostituzione;
        [DataMember]
        public TipoRigaLegameDistintaBase TipoFiglioSostituzione { get { return mTipoFiglioSostituzione; } set { if (mTipoFiglioSostituzione != value) { RaiseNotifyPropertyChanging("TipoFiglioSostituzione"); mTipoFiglioSostituzione = value; RaiseNotifyPropertyChanged("TipoFiglioSostituzione"); } } }

        private string mCodiceFiglio;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public string CodiceFiglio { get { return mCodiceFiglio; } set { if (mCodiceFiglio != value) { RaiseNotifyPropertyChanging("CodiceFiglio"); mCodiceFiglio = value; RaiseNotifyPropertyChanged("CodiceFiglio"); } } }

        /// <summary>
        /// The DataParameter exposes this value as "IdRevisioneSL" rather than under the property
        /// name. Validation treats 0 as "no revision chosen".
        /// </summary>
        private int mIdRevisioneCodiceFiglio;
        [DataMember]
        [DataParameter(Name = "IdRevisioneSL", Group = "Impostazioni")]
        public int IdRevisioneCodiceFiglio { get { return mIdRevisioneCodiceFiglio; } set { if (mIdRevisioneCodiceFiglio != value) { RaiseNotifyPropertyChanging("IdRevisioneCodiceFiglio"); mIdRevisioneCodiceFiglio = value; RaiseNotifyPropertyChanged("IdRevisioneCodiceFiglio"); } } }

        private string mCodiceFiglioSostituzione;
        [DataMember]
        public string CodiceFiglioSostituzione { get { return mCodiceFiglioSostituzione; } set { if (mCodiceFiglioSostituzione != value) { RaiseNotifyPropertyChanging("CodiceFiglioSostituzione"); mCodiceFiglioSostituzione = value; RaiseNotifyPropertyChanged("CodiceFiglioSostituzione"); } } }

        /// <summary>
        /// Limited to 50 characters by StringLen, like DistintaBaseA. Neither of these range bounds
        /// is checked by the validators in this class.
        /// </summary>
        private string mDistintaBaseDa;
        [DataMember]
        [StringLen(50)]
        public string DistintaBaseDa { get { return mDistintaBaseDa; } set { if (mDistintaBaseDa != value) { RaiseNotifyPropertyChanging("DistintaBaseDa"); mDistintaBaseDa = value; RaiseNotifyPropertyChanged("DistintaBaseDa"); } } }

        private string mDistintaBaseA;
        [DataMember]
        [StringLen(50)]
        public string DistintaBaseA { get { return mDistintaBaseA; } set { if (mDistintaBaseA != value) { RaiseNotifyPropertyChanging("DistintaBaseA"); mDistintaBaseA = value; RaiseNotifyPropertyChanged("DistintaBaseA"); } } }

        /// <summary>
        /// A value of 0 counts as missing when VerificaImpostazioni requires a revision for the
        /// replacement child.
        /// </summary>
        private int mIdRevisioneSostituzione;
        [DataMember()]
        public int IdRevisioneSostituzione { get { return mIdRevisioneSostituzione; } set { if (mIdRevisioneSostituzione != value) { RaiseNotifyPropertyChanging("IdRevisioneSostituzione"); mIdRevisioneSostituzione = value; RaiseNotifyPropertyChanged("IdRevisioneSostituzione"); } } }


        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazione;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione { get { return mTipoValorizzazione; } set { if (mTipoValorizzazione != value) { RaiseNotifyPropertyChanging("TipoValorizzazione"); mTipoValorizzazione = value; RaiseNotifyPropertyChanged("TipoValorizzazione"); } } }

        private string mDepositoProvenienza;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public string DepositoProvenienza { get { return mDepositoProvenienza; } set { if (mDepositoProvenienza != value) { RaiseNotifyPropertyChanging("DepositoProvenienza"); mDepositoProvenienza = value; RaiseNotifyPropertyChanged("DepositoProvenienza"); } } }

        private TipoProvenienza mProvenienza;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public TipoProvenienza Provenienza { get { return mProvenienza; } set { if (mProvenienza != value) { RaiseNotifyPropertyChanging("Provenienza"); mProvenienza = value; RaiseNotifyPropertyChanged("Provenienza"); } } }

        private bool mConsideraSoloDistinteValide;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public bool ConsideraSoloDistinteValide { get { return mConsideraSoloDistinteValide; } set { if (mConsideraSoloDistinteValide != value) { RaiseNotifyPropertyChanging("ConsideraSoloDistinteValide"); mConsideraSoloDistinteValide = value; RaiseNotifyPropertyChanged("ConsideraSoloDistinteValide"); } } }

        private bool mWarningBloccanti;
        [DataMember]
        [DataParameter(Group = "")]
        public bool WarningBloccanti { get { return mWarningBloccanti; } set { if (mWarningBloccanti != value) { RaiseNotifyPropertyChanging("WarningBloccanti"); mWarningBloccanti = value; RaiseNotifyPropertyChanged("WarningBloccanti"); } } }

        private bool mIncrementaRevisione;
        [DataMember]
        [DataParameter(Group = "")]
        public bool IncrementaRevisione { get { return mIncrementaRevisione; } set { if (mIncrementaRevisione != value) { RaiseNotifyPropertyChanging("IncrementaRevisione"); mIncrementaRevisione = value; RaiseNotifyPropertyChanged("IncrementaRevisione"); } } }

        /// <summary>
        /// This is a plain auto-property, so changing it raises no notification. It gates the
        /// revision-id checks in both VerificaFiltri and VerificaImpostazioni.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public bool GestioneRevisioni { get; set; }
        /// <summary>
        /// Nessuna is rejected in the "Impostazioni" state, and Sostituzione enables the
        /// replacement checks there.
        /// </summary>
        private TipoOperazioneRevisioneDistintaBase mTipoOperazione;
        [DataMember]
        public TipoOperazioneRevisioneDistintaBase TipoOperazione { get { return mTipoOperazione; } set { if (mTipoOperazione != value) { RaiseNotifyPropertyChanging("TipoOperazione"); mTipoOperazione = value; RaiseNotifyPropertyChanged("TipoOperazione"); } } }
        private TipoSostituzioneRevisioneDistintaBase mTipoSostituzione;
        [DataMember]
        public TipoSostituzioneRevisioneDistintaBase TipoSostituzione { get { return mTipoSostituzione; } set { if (mTipoSostituzione != value) { RaiseNotifyPropertyChanging("TipoSostituzione"); mTipoSostituzione = value; RaiseNotifyPropertyChanged("TipoSostituzione"); } } }

        private bool mMantieniDatiQuantita;
        [DataMember]
        public bool MantieniDatiQuantita { get { return mMantieniDatiQuantita; } set { if (mMantieniDatiQuantita != value) { RaiseNotifyPropertyChanging("MantieniDatiQuantita"); mMantieniDatiQuantita = value; RaiseNotifyPropertyChanged("MantieniDatiQuantita"); } } }


        /// <summary>
        /// Distinte and EsitoPositivo are data members and travel with the entity.
        /// </summary>
        private TempTable mDistinte;
        [DataMember]
        public TempTable Distinte { get { return mDistinte; } set { if (mDistinte != value) { RaiseNotifyPropertyChanging("Distinte"); mDistinte = value; RaiseNotifyPropertyChanged("Distinte"); } } }

        private TempTable mEsitoPositivo;
        [DataMember()]
        public TempTable EsitoPositivo { get { return mEsitoPositivo; } set { if (mEsitoPositivo != value) { RaiseNotifyPropertyChanging("EsitoPositivo"); mEsitoPositivo = value; RaiseNotifyPropertyChanged("EsitoPositivo"); } } }

        /// <summary>
        /// This property and the two ListaControllo tables have no DataMember attribute. Inside a
        /// DataContract type they are skipped by the serializer and exist only on the side that
        /// fills them.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        public TempTable1N EsitoNegativo  { get { return mEsitoNegativo; } set { if (mEsitoNegativo != value) { RaiseNotifyPropertyChanging("EsitoNegativo"); mEsitoNegativo = value; RaiseNotifyPropertyChanged("EsitoNegativo"); } } }


        private TempTable mListaControlloPositivo;
        public TempTable ListaControlloPositivo  { get { return mListaControlloPositivo; } set { if (mListaControlloPositivo != value) { RaiseNotifyPropertyChanging("ListaControlloPositivo"); mListaControlloPositivo = value; RaiseNotifyPropertyChanged("ListaControlloPositivo"); } } }


        private TempTable1N mListaControlloNegativo;
        public TempTable1N ListaControlloNegativo  { get { return mListaControlloNegativo; } set { if (mListaControlloNegativo != value) { RaiseNotifyPropertyChanging("ListaControlloNegativo"); mListaControlloNegativo = value; RaiseNotifyPropertyChanged("ListaControlloNegativo"); } } }


        /// <summary>
        /// Shares its name with the "ListaControllo" state string, but nothing in this class links
        /// the flag to that state.
        /// </summary>
        [DataMember]
        public bool ListaControllo { get; set; }


        [DataMember]
        public DatiDaMantenere DatiDaMantenere { get; set; }

        /// <summary>
        /// These names are the wizard states in order. OnIsValid matches CurrentState against the
        /// same literals, so renaming a state here also requires changing the switch.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>() { "Filtri", "Impostazioni", "Selezioni", "ListaControllo", "Esito" };
        }

        /// <summary>
        /// Messages from the base check are added first. The state-specific checks then append to
        /// the same list instead of replacing it.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            string currentState = CurrentState;

            switch (currentState)
            {
                case "Filtri":
                    VerificaFiltri(messageList);
                    break;
                case "Impostazioni":
                    VerificaImpostazioni(messageList);
                    break;
            }
        }

        /// <summary>
        /// Checks run one after another and all errors accumulate. Each MessageItem names its
        /// property through nameof, so the message points at that field. For example, with
        /// Sostituzione, TipoSostituzione Nessuna, both replacement codes blank and TipoModifica
        /// Materiali, two errors are added: one for the replacement type and one for the material.
        /// </summary>
        private void VerificaImpostazioni(MessageList messageList)
        {
            if (TipoOperazione == TipoOperazioneRevisioneDistintaBase.Nessuna)
            {
                messageList.Add(new MessageItem("Indicare un'Operazione.", -1, nameof(TipoOperazione), MessageType.Error));
            }
            if (TipoOperazione == TipoOperazioneRevisioneDistintaBase.Sostituzione)
            {
                if (TipoSostituzione == TipoSostituzioneRevisioneDistintaBase.Nessuna)
                {
                    messageList.Add(new MessageItem("Indicare un Tipo di Sostituzione.", -1, nameof(TipoSostituzione), MessageType.Error));
                }
                // Filling either replacement code is enough to pass. Only when both are blank or
                // whitespace is an error added. Its text and target depend on TipoModifica:
                // Materiali points at CodiceFiglioSostituzione, and any other value, including
                // Fasi and Nessuna, points at CodiceFaseSostituzione.
                if (string.IsNullOrWhiteSpace(CodiceFiglioSostituzione) && string.IsNullOrWhiteSpace(CodiceFaseSostituzione))
                {
                    if (TipoModifica == TipoModificaRevsioneDistinaBase.Materiali)
                    {
                        messageList.Add(new MessageItem("Indicare un Materiale da sostituire.", -1, nameof(CodiceFiglioSostituzione), MessageType.Error));
                    }
                    else
                    {
                        messageList.Add(new MessageItem("Indicare una Fase da sostituire.", -1, nameof(CodiceFaseSostituzione), MessageType.Error));
                    }
                }
                // A revision is required only when revisions are managed, the modification
                // concerns materials, and the replacement child is a DistintaBase or a
                // Semilavorato. Other child types pass with IdRevisioneSostituzione at 0. This
                // check does not depend on whether a replacement code was entered.
                if (TipoModifica == TipoModificaRevsioneDistinaBase.Materiali && GestioneRevisioni)
                {
                    if ((TipoFiglioSostituzione == TipoRigaLegameDistintaBase.DistintaBase || TipoFiglioSostituzione == TipoRigaLegameDistintaBase.Semilavorato))
                    {
                        if (IdRevisioneSostituzione == 0)
                        {
                            messageList.Add(new MessageItem("Indicare una Revisione.", -1, nameof(IdRevisioneSostituzione), MessageType.Error));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validation for the "Filtri" state, which also accumulates every error. When TipoModifica
        /// is Nessuna, only that error is added, because neither the Materiali nor the Fasi branch
        /// matches. For example, TipoDistinta Nessuno with Materiali and a blank CodiceFiglio gives
        /// two errors. A third is added if GestioneRevisioni is set, TipoFiglio is DistintaBase and
        /// IdRevisioneCodiceFiglio is 0.
        /// </summary>
        private void VerificaFiltri(MessageList messageList)
        {
            if(TipoDistinta == TipoDistintaBase.Nessuno)
            {
                messageList.Add(new MessageItem("Indicare una Tipologia di Distinta Base.", -1, nameof(TipoDistinta), MessageType.Error));
            }
            if (TipoModifica == TipoModificaRevsioneDistinaBase.Nessuna)
            {
                messageList.Add(new MessageItem("Indicare una Tipologia di Modifica.", -1, nameof(TipoModifica), MessageType.Error));
            }
            if (TipoModifica == TipoModificaRevsioneDistinaBase.Materiali)
            {
                // A code made only of whitespace counts as missing, just like null or empty.
                if(string.IsNullOrWhiteSpace(CodiceFiglio))
                {
                    messageList.Add(new MessageItem("Indicare un Materiale.", -1, nameof(CodiceFiglio), MessageType.Error));
                }
                if (GestioneRevisioni)
                {
                    // This mirrors the replacement check in VerificaImpostazioni but uses the
                    // filter fields TipoFiglio and IdRevisioneCodiceFiglio. It applies even when
                    // CodiceFiglio is blank, so both errors can appear together.
                    if ((TipoFiglio == TipoRigaLegameDistintaBase.DistintaBase || TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato))
                    {
                        if (IdRevisioneCodiceFiglio == 0)
                        {
                            messageList.Add(new MessageItem("Indicare una Revisione.", -1, nameof(IdRevisioneCodiceFiglio), MessageType.Error));
                        }
                    }
                }
            }
            // For phase modifications, only CodiceFase is required. TipoFase is not validated
            // here.
            if (TipoModifica == TipoModificaRevsioneDistinaBase.Fasi)
            {
                if (string.IsNullOrWhiteSpace(CodiceFase))
                {
                    messageList.Add(new MessageItem("Indicare una Fase.", -1, nameof(CodiceFase), MessageType.Error));
                }
            }
        }
    }
}
