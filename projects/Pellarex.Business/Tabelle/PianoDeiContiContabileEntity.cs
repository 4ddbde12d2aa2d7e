/*
 * Holds the accounting attributes of one chart-of-accounts entry on top of the shared
 * chart-of-accounts base. It exposes them as change-notifying properties that are mapped to
 * columns and serialized by data contract, and it validates them. A simplified chart record kept
 * in PianoDeiContiEDI supplies the parent data: SetPianoDeiContiSemplificato stores it and, when
 * asked, copies fields from it through SincronizzaCampi and checks the parent type. OnIsValid,
 * SincronizzaCampi and HasSottoconti all read that record, so it has to be set before any of them
 * runs. SetRiclassificazione and SetRiclassificazioneRiga fill a balance-sheet reclassification
 * row from a chosen reclassification and its row.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;


// ReSharper disable once CheckNamespace
namespace Pellarex.Tabelle
{
    /// <summary>
    /// The data contract namespace is part of the serialized identity, so changing it stops
    /// existing payloads from matching this type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class PianoDeiContiContabileEntity : PianoDeiContiEntity
    {
        /// <summary>
        /// Serialized under the short name "T76" rather than the property name, and it carries no
        /// Column attribute. The setter is protected, so outside code assigns it only through
        /// SetPianoDeiContiSemplificato.
        /// </summary>
        [DataMember(Name = "T76")]
        public PianoDeiContiSemplificato PianoDeiContiEDI { get; protected set; }

        #region [ InterceptorProperties ]

        /// <summary>
        /// Each intercepted property below follows the same pattern. The setter compares with the
        /// backing field and returns without any event when the value is unchanged. Otherwise it
        /// raises the changing notification while the old value is still in place, stores the new
        /// value, then raises the changed notification. Assigning the same value twice therefore
        /// produces notifications only once.
        /// </summary>
        private NaturaConto mNatura;
        /// <summary>
        /// Marked required with the title "Natura Conto". ApplicaDefaultNuovo and SincronizzaCampi
        /// both assign it through this setter, so they fire the same notifications a user edit
        /// would.
        /// </summary>
        [DataMember, Column(Name = "Natura")]
        [Required(Title = "Natura Conto")]
        public NaturaConto Natura
        {
            get { return mNatura; }
            set
            {
                // Equality on an enum compares the underlying numeric value.
                if (mNatura != value)
                {
                    RaiseNotifyPropertyChanging("Natura");
                    mNatura = value;
                    RaiseNotifyPropertyChanged("Natura");
                }
            }
        }

        /// <summary>
        /// The string properties compare with the string != operator, which is ordinal and
        /// case-sensitive. Null and "" count as different values, and so do "ab" and "AB", so
        /// switching between them raises notifications.
        /// </summary>
        private string mContoRatei;
        [DataMember, Column(Name = "CodContoRatei")]
        public string ContoRatei
        {
            get { return mContoRatei; }
            set
            {
                if (mContoRatei != value)
                {
                    RaiseNotifyPropertyChanging("ContoRatei");
                    mContoRatei = value;
                    RaiseNotifyPropertyChanged("ContoRatei");
                }
            }
        }


        private string mContoRisconti;
        [DataMember, Column(Name = "CodContoRisconti")]
        public string ContoRisconti
        {
            get { return mContoRisconti; }
            set
            {
                if (mContoRisconti != value)
                {
                    RaiseNotifyPropertyChanging("ContoRisconti");
                    mContoRisconti = value;
                    RaiseNotifyPropertyChanged("ContoRisconti");
                }
            }
        }

        /// <summary>
        /// Paired with ContoRateiRiscontiPosticipi: the two hold separate account codes, each
        /// mapped to its own column.
        /// </summary>
        private string mContoRateiRiscontiAnticipi;
        [DataMember, Column(Name = "CodContoRRAnticipi")]
        public string ContoRateiRiscontiAnticipi
        {
            get { return mContoRateiRiscontiAnticipi; }
            set
            {
                if (mContoRateiRiscontiAnticipi != value)
                {
                    RaiseNotifyPropertyChanging("ContoRateiRiscontiAnticipi");
                    mContoRateiRiscontiAnticipi = value;
                    RaiseNotifyPropertyChanged("ContoRateiRiscontiAnticipi");
                }
            }
        }
        
        private string mContoRateiRiscontiPosticipi;
        [DataMember, Column(Name = "CodContoRRPosticipi")]
        public string ContoRateiRiscontiPosticipi
        {
            get { return mContoRateiRiscontiPosticipi; }
            set
            {
                if (mContoRateiRiscontiPosticipi != value)
                {
                    RaiseNotifyPropertyChanging("ContoRateiRiscontiPosticipi");
                    mContoRateiRiscontiPosticipi = value;
                    RaiseNotifyPropertyChanged("ContoRateiRiscontiPosticipi");
                }
            }
        }

        private string mModelloRipartoAnalitico;
        [DataMember, Column(Name = "CodRipartoAna")]
        public string ModelloRipartoAnalitico
        {
            get { return mModelloRipartoAnalitico; }
            set
            {
                if (mModelloRipartoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("ModelloRipartoAnalitico");
                    mModelloRipartoAnalitico = value;
                    RaiseNotifyPropertyChanged("ModelloRipartoAnalitico");
                }
            }
        }

        private string mCategoriaCespite;
        [DataMember, Column(Name = "CategoriaCespite")]
        public string CategoriaCespite
        {
            get { return mCategoriaCespite; }
            set
            {
                if (mCategoriaCespite != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCespite");
                    mCategoriaCespite = value;
                    RaiseNotifyPropertyChanged("CategoriaCespite");
                }
            }
        }

        /// <summary>
        /// Flag paired with the cost-centre default codes below. It is stored independently of
        /// them, and nothing in this class cross-checks the two.
        /// </summary>
        private bool mGeneraMovimentoCentroDiCosto;
        [DataMember, Column(Name = "GeneraMovCdc")]
        public bool GeneraMovimentoCentroDiCosto
        {
            get { return mGeneraMovimentoCentroDiCosto; }
            set
            {
                if (mGeneraMovimentoCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("GeneraMovimentoCentroDiCosto");
                    mGeneraMovimentoCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("GeneraMovimentoCentroDiCosto");
                }
            }
        }


        /// <summary>
        /// Counterpart flag for job movements. ContoAnaliticoCommessaDefault holds the related
        /// default code.
        /// </summary>
        private bool mGeneraMovimentoCommessa;
        [DataMember, Column(Name = "GeneraMovCom")]
        public bool GeneraMovimentoCommessa
        {
            get { return mGeneraMovimentoCommessa; }
            set
            {
                if (mGeneraMovimentoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("GeneraMovimentoCommessa");
                    mGeneraMovimentoCommessa = value;
                    RaiseNotifyPropertyChanged("GeneraMovimentoCommessa");
                }
            }
        }

        private string mContoAnaliticoCommessaDefault;
        [DataMember, Column(Name = "CodContoAnaliticoDefault")]
        public string ContoAnaliticoCommessaDefault
        {
            get { return mContoAnaliticoCommessaDefault; }
            set
            {
                if (mContoAnaliticoCommessaDefault != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCommessaDefault");
                    mContoAnaliticoCommessaDefault = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCommessaDefault");
                }
            }
        }

        private string mCentroDiCostoDefault;
        [DataMember, Column(Name = "CodCDC")]
        public string CentroDiCostoDefault
        {
            get { return mCentroDiCostoDefault; }
            set
            {
                if (mCentroDiCostoDefault != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiCostoDefault");
                    mCentroDiCostoDefault = value;
                    RaiseNotifyPropertyChanged("CentroDiCostoDefault");
                }
            }
        }
        
        private string mSottocentroDefault;
        [DataMember, Column(Name = "CodSottoCDC")]
        public string SottocentroDefault
        {
            get { return mSottocentroDefault; }
            set
            {
                if (mSottocentroDefault != value)
                {
                    RaiseNotifyPropertyChanging("SottocentroDefault");
                    mSottocentroDefault = value;
                    RaiseNotifyPropertyChanged("SottocentroDefault");
                }
            }
        }

        private string mContoAnaliticoCDCDefault;
        [DataMember, Column(Name = "CodContoANACdc")]
        public string ContoAnaliticoCDCDefault
        {
            get { return mContoAnaliticoCDCDefault; }
            set
            {
                if (mContoAnaliticoCDCDefault != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCDCDefault");
                    mContoAnaliticoCDCDefault = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCDCDefault");
                }
            }
        }

        private bool mGeneraRateiRisconti;
        [DataMember, Column(Name = "GeneraRateiRisconti")]
        public bool GeneraRateiRisconti
        {
            get { return mGeneraRateiRisconti; }
            set
            {
                if (mGeneraRateiRisconti != value)
                {
                    RaiseNotifyPropertyChanging("GeneraRateiRisconti");
                    mGeneraRateiRisconti = value;
                    RaiseNotifyPropertyChanged("GeneraRateiRisconti");
                }
            }
        }

        /// <summary>
        /// A short, so the stored day count is limited to -32768..32767.
        /// </summary>
        private short mNumeroGiorniRateiRisconti;
        [DataMember, Column(Name = "NrGiorniRateiRisconti")]
        public short NumeroGiorniRateiRisconti
        {
            get { return mNumeroGiorniRateiRisconti; }
            set
            {
                if (mNumeroGiorniRateiRisconti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroGiorniRateiRisconti");
                    mNumeroGiorniRateiRisconti = value;
                    RaiseNotifyPropertyChanged("NumeroGiorniRateiRisconti");
                }
            }
        }

        /// <summary>
        /// Besides being stored, this value decides the sign that SetRiclassificazioneRiga gives to
        /// a reclassification row. SincronizzaCampi overwrites it from PianoDeiContiEDI.
        /// </summary>
        private SezioneBilancio mSezioneBilancio;
        [DataMember, Column(Name = "SezioneBilancio")]
        public SezioneBilancio SezioneBilancio
        {
            get { return mSezioneBilancio; }
            set
            {
                if (mSezioneBilancio != value)
                {
                    RaiseNotifyPropertyChanging("SezioneBilancio");
                    mSezioneBilancio = value;
                    RaiseNotifyPropertyChanged("SezioneBilancio");
                }
            }
        }

        /// <summary>
        /// OnIsValid rejects TipoAnagraficaOperativa.Nessuna, so an entry is valid only with
        /// another anagrafica type. When the entry is not a duplicate, SincronizzaCampi copies this
        /// value from PianoDeiContiEDI.
        /// </summary>
        private TipoAnagraficaOperativa mTipoAnagrafica;
        [DataMember, Column(Name = "TipoCliFor")]
        public TipoAnagraficaOperativa TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// Unlike its neighbours this is a plain auto-property, so changing it raises no change
        /// notifications. ApplicaDefaultNuovo sets it to true for new entries.
        /// </summary>
        [DataMember, Column(Name = "MovCont")]
        public bool MovimentaContabilita { get; set; }

        /// <summary>
        /// OnIsValid reads it together with CategoriaCespite when the fixed-assets module is
        /// licensed.
        /// </summary>
        private CaratteristicheConto mCaratteristicheConto;
        [DataMember, Column(Name = "CaratteristicheConto")]
        public CaratteristicheConto CaratteristicheConto
        {
            get { return mCaratteristicheConto; }
            set
            {
                if (mCaratteristicheConto != value)
                {
                    RaiseNotifyPropertyChanging("CaratteristicheConto");
                    mCaratteristicheConto = value;
                    RaiseNotifyPropertyChanged("CaratteristicheConto");
                }
            }
        }

        private bool mGeneraScadenze;
        [DataMember, Column(Name = "GeneraScadenze")]
        public bool GeneraScadenze
        {
            get { return mGeneraScadenze; }
            set
            {
                if (mGeneraScadenze != value)
                {
                    RaiseNotifyPropertyChanging("GeneraScadenze");
                    mGeneraScadenze = value;
                    RaiseNotifyPropertyChanged("GeneraScadenze");
                }
            }
        }

        private bool mInfragruppo;
        [DataMember, Column(Name = "Infragruppo")]
        public bool Infragruppo
        {
            get { return mInfragruppo; }
            set
            {
                if (mInfragruppo != value)
                {
                    RaiseNotifyPropertyChanging("Infragruppo");
                    mInfragruppo = value;
                    RaiseNotifyPropertyChanged("Infragruppo");
                }
            }
        }

        private string mCodDivisa;
        [DataMember, Column(Name = "CodDivisa")]
        public string CodDivisa
        {
            get { return mCodDivisa; }
            set
            {
                if (mCodDivisa != value)
                {
                    RaiseNotifyPropertyChanging("CodDivisa");
                    mCodDivisa = value;
                    RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }

        private TipoAggregazionePNBudgetEconomico mTipoAggregazionePNBudgetEconomico;
        [DataMember, Column(Name = "TipoAggregazionePNBudgetEconomico")]
        public TipoAggregazionePNBudgetEconomico TipoAggregazionePNBudgetEconomico
        {
            get { return mTipoAggregazionePNBudgetEconomico; }
            set
            {
                if (mTipoAggregazionePNBudgetEconomico != value)
                {
                    RaiseNotifyPropertyChanging("TipoAggregazionePNBudgetEconomico");
                    mTipoAggregazionePNBudgetEconomico = value;
                    RaiseNotifyPropertyChanged("TipoAggregazionePNBudgetEconomico");
                }
            }
        }

        private bool mEscludiDaBudgetEconomico;
        [DataMember, Column(Name = "EscludiDaBudgetEconomico")]
        public bool EscludiDaBudgetEconomico
        {
            get { return mEscludiDaBudgetEconomico; }
            set
            {
                if (mEscludiDaBudgetEconomico != value)
                {
                    RaiseNotifyPropertyChanging("EscludiDaBudgetEconomico");
                    mEscludiDaBudgetEconomico = value;
                    RaiseNotifyPropertyChanged("EscludiDaBudgetEconomico");
                }
            }
        }

        private string mCodOperaioBudgetEconomici;
        [DataMember, Column(Name = "CodOperaioBudgetEconomici")]
        public string CodOperaioBudgetEconomici
        {
            get { return mCodOperaioBudgetEconomici; }
            set
            {
                if (mCodOperaioBudgetEconomici != value)
                {
                    RaiseNotifyPropertyChanging("CodOperaioBudgetEconomici");
                    mCodOperaioBudgetEconomici = value;
                    RaiseNotifyPropertyChanged("CodOperaioBudgetEconomici");
                }
            }
        }

        /// <summary>
        /// DateTime comparison here checks ticks only, ignoring Kind. When nothing was ever
        /// assigned, the field holds DateTime.MinValue.
        /// </summary>
        private DateTime mDataBlocco;
        [DataMember, Column(Name = "DataBlocco")]
        public DateTime DataBlocco
        {
            get { return mDataBlocco; }
            set
            {
                if (mDataBlocco != value)
                {
                    RaiseNotifyPropertyChanging("DataBlocco");
                    mDataBlocco = value;
                    RaiseNotifyPropertyChanged("DataBlocco");
                }
            }
        }

        /// <summary>
        /// The flags from here to CancellaCacheEDIParametri travel with the serialized object but
        /// have no Column attribute and raise no notifications. Nothing in this class reads or sets
        /// them.
        /// </summary>
        [DataMember]
        public bool TipoAggregazioneModificato { get; set; }
        [DataMember]
        public bool EscludiDaBudgetEconomicoModificato { get; set; }
        [DataMember]
        public bool OperatoreBudgetEconomicoModificato { get; set; }
        [DataMember]
        public bool PropagaTipoAggregazione { get; set; }
        [DataMember]
        public bool PropagaEscludiDaBudgetEconomico { get; set; }
        [DataMember]
        public bool PropagaOperatoreBudgetEconomico { get; set; }
        [DataMember]
        public bool CancellaCacheEDIParametri { get; set; }

        private bool mNonConsiderareInAnalisiFinanziaria;
        [DataMember, Column(Name = "NonConsiderareInAnalisiFinanziaria")]
        public bool NonConsiderareInAnalisiFinanziaria
        {
            get { return mNonConsiderareInAnalisiFinanziaria; }
            set
            {
                if (mNonConsiderareInAnalisiFinanziaria != value)
                {
                    RaiseNotifyPropertyChanging("NonConsiderareInAnalisiFinanziaria");
                    mNonConsiderareInAnalisiFinanziaria = value;
                    RaiseNotifyPropertyChanged("NonConsiderareInAnalisiFinanziaria");
                }
            }
        }

        private bool mCassaPerAnalisiFinanziaria;
        [DataMember, Column(Name = "CassaPerAnalisiFinanziaria")]
        public bool CassaPerAnalisiFinanziaria
        {
            get { return mCassaPerAnalisiFinanziaria; }
            set
            {
                if (mCassaPerAnalisiFinanziaria != value)
                {
                    RaiseNotifyPropertyChanging("CassaPerAnalisiFinanziaria");
                    mCassaPerAnalisiFinanziaria = value;
                    RaiseNotifyPropertyChanged("CassaPerAnalisiFinanziaria");
                }
            }
        }

        /// <summary>
        /// Reclassification rows owned by the entry. OnIsValid checks them only when the
        /// reclassified-balance module is licensed.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaAbbinamentoRiclassificazioneBilancio> RigheRiclassificazione { get; set; }

        /// <summary>
        /// Set to true for new entries by ApplicaDefaultNuovo. Like the remaining flags in this
        /// region, it is an unmapped auto-property without notifications.
        /// </summary>
        [DataMember]
        public bool SoloContabile { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember]
        public bool MovimentiCDCGenerati { get; set; }

        [DataMember]
        public bool MovimentiComGenerati { get; set; }
        
        [DataMember]
        public bool ContoMovimentato { get; set; }

        [DataMember]
        public bool ImportaContoInAnalitica { get; set; }
        #endregion

        #region [ Constructor ]

        /// <summary>
        /// Defaults for a fresh entry are not set here; ApplicaDefaultNuovo applies them. Every
        /// backing field starts at its type default: null strings, false flags, zero-valued enums
        /// and DateTime.MinValue.
        /// </summary>
        public PianoDeiContiContabileEntity()
        {
            
        }

        #endregion





        #region [ IsValid ]

        /// <summary>
        /// Adds problems to the supplied list instead of throwing. The base checks run first, so
        /// their messages come before the ones added here. Every MessageItem built here passes -1,
        /// and most also name the property involved. The method dereferences PianoDeiContiEDI, so
        /// SetPianoDeiContiSemplificato must have run before validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // The account code must fit the configured account mask, as judged by
            // UtilityGestionale.
            if (!UtilityGestionale.IsContoContabileOk(Conto))
            {
                messageList.Add(new MessageItem("Il Conto non corrisponde al mask conto", -1, "Conto"));
            }

            // Checks the entry against its parent's code and parent account type taken from the
            // simplified record, writing into the same message list.
            VerificaTipoPadre(messageList, PianoDeiContiEDI.CodicePadre, PianoDeiContiEDI.TipoContoContabilePadre);

            if (TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
            {
                messageList.Add(new MessageItem("Il tipo di Anagrafica selezionato non è corretto", -1, "TipoAnagrafica"));
            }

            // Applies only when the fixed-assets module is licensed. A fixed-asset category is
            // then accepted only on an account whose characteristic is not NonGestito. A category
            // made only of spaces counts as empty, so "   " on a NonGestito account produces no
            // message.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Cespiti))
            {
                if (CaratteristicheConto == CaratteristicheConto.NonGestito && !string.IsNullOrWhiteSpace(CategoriaCespite))
                {
                    messageList.Add(new MessageItem("Attenzione non è possibile indicare una categoria cespite in presenza di un conto di tipo Generale. Il conto deve essere di tipo Immobilizzazione.", -1));
                }
            }

            // Applies only when the reclassified-balance module is licensed. Each rule pairs a
            // predicate that flags a bad row with a message factory that receives the row and its
            // position. A zero IdBilancio or IdRigaBilancio is what counts as unspecified.
            if (LicenseHelper.IsEnabled(ModuliGestionali.BilanciRiclassificati))
            {
                RowValidations validazioni = new RowValidations();
                validazioni.Add(new RowValidation<RigaAbbinamentoRiclassificazioneBilancio>()
                {
                    Predicate = a => a.IdBilancio == 0,
                    Message = (row, pos) => new MessageItem("Riga: {0} - La riclassificazione deve essere specificata", -1, "RigheAbbinamentoRiclassificazioneBilancio", MessageType.Error, pos)
                });
                validazioni.Add(new RowValidation<RigaAbbinamentoRiclassificazioneBilancio>()
                {
                    Predicate = a => a.IdRigaBilancio == 0,
                    Message = (row, pos) => new MessageItem("Riga: {0} - La riga di riclassificazione deve essere specificata", -1, "RigheAbbinamentoRiclassificazioneBilancio", MessageType.Error, pos)
                });
                // Hands both rules to the row collection, which adds messages for offending rows
                // to the same list.
                RigheRiclassificazione.CheckValidationRules(validazioni, messageList);
            }
        }
        /// <summary>
        /// Replaces MessaggiErroreConto with a fresh list on every call, so parent-check messages
        /// from an earlier call are dropped even when impostaDefault is false. The record is stored
        /// before SincronizzaCampi runs because that method reads it. Parent-type problems found
        /// here go to MessaggiErroreConto, not to a validation list.
        /// </summary>
        public void SetPianoDeiContiSemplificato(PianoDeiContiSemplificato pianoDeiContiEDI, bool impostaDefault)
        {
            MessaggiErroreConto = new MessageList();

            PianoDeiContiEDI = pianoDeiContiEDI;

            if (impostaDefault)
            {
                SincronizzaCampi();
                VerificaTipoPadre(MessaggiErroreConto, pianoDeiContiEDI.CodicePadre, pianoDeiContiEDI.TipoContoContabilePadre);
            }
        }

        #endregion

        /// <summary>
        /// Base defaults are applied first, and these four assignments override or extend them.
        /// Natura and SezioneBilancio go through their setters, so they raise notifications only if
        /// the base left them at different values. SoloContabile and MovimentaContabilita are plain
        /// auto-properties and raise none.
        /// </summary>
        public override void ApplicaDefaultNuovo()
        {
            base.ApplicaDefaultNuovo();
            Natura = NaturaConto.Patrimoniale;
            SezioneBilancio = SezioneBilancio.Ambo;
            SoloContabile = true;
            MovimentaContabilita = true;
        }

        /// <summary>
        /// Delegates entirely to the simplified record, so it requires PianoDeiContiEDI to be set.
        /// </summary>
        public override bool HasSottoconti()
        {
            return PianoDeiContiEDI.HasSottoconti;
        }

        /// <summary>
        /// Copies the comparison flag and the account code onto the row only when the chosen
        /// reclassification is valid. Otherwise the row gets Comparato false and an empty Conto1.
        /// Conto2 is written only for compared reclassifications and keeps its previous value
        /// otherwise. Example: valid, Comparato true, conto "01.02" gives Conto1 and Conto2 both
        /// "01.02". With an invalid reclassification the row gets "" and false.
        /// </summary>
        public void SetRiclassificazione(RiclassificazioneBilancio riclassificazioneBilancio, RigaAbbinamentoRiclassificazioneBilancio riga, string conto)
        {
            bool comparato = false;
            string maskConto = string.Empty;
            if (riclassificazioneBilancio.IsValid)
            {
                comparato = riclassificazioneBilancio.Comparato;
                maskConto = conto;
            }

            riga.Comparato = comparato;
            riga.Conto1 = maskConto;
            if (riga.Comparato)
                riga.Conto2 = maskConto;
        }
        /// <summary>
        /// Takes the summing mode and XBRL taxonomy from the chosen row when it is valid, and
        /// otherwise falls back to SommaConti and an empty taxonomy. TipoValore is always Ambo.
        /// </summary>
        public void SetRiclassificazioneRiga(RiclassificazioneBilancioRiga riclassificazioneBilancioRiga, RigaAbbinamentoRiclassificazioneBilancio riga)
        {
            TipoBilancioRiclassificatoSommaConto sommaConto = TipoBilancioRiclassificatoSommaConto.SommaConti;
            string tassonomiaXBRL = string.Empty;
            if (riclassificazioneBilancioRiga.IsValid)
            {
                sommaConto = riclassificazioneBilancioRiga.SommaConti;
                tassonomiaXBRL = riclassificazioneBilancioRiga.TassonomiaXBRL;
            }

            riga.SommaConti = sommaConto;
            riga.TassonomiaXBRL = tassonomiaXBRL;
            riga.TipoValore = SezioneBilancio.Ambo;
            // The sign follows this entry's own balance section: only Attivo yields Negativo.
            // Passivo, Ambo and any other value yield Positivo.
            if (SezioneBilancio == SezioneBilancio.Attivo)
                riga.Segno = Segno.Negativo;
            else
                riga.Segno = Segno.Positivo;
            // Numbers the new row one past the current maximum, for example MaxNrRiga 4 gives 5,
            // even when the chosen row is invalid. The result is cast to short, so in an unchecked
            // context a maximum of 32767 would wrap to -32768.
            riga.NumeroRiga = (short)(riclassificazioneBilancioRiga.MaxNrRiga + 1);
        }

        /// <summary>
        /// Copies fields from PianoDeiContiEDI, which must already be set. A duplicated entry keeps
        /// its own description, end of validity and anagrafica type, so values edited on the copy
        /// survive. Account type, nature and balance section are always overwritten from the
        /// simplified record. Because the assignments go through property setters, only values that
        /// actually change raise notifications.
        /// </summary>
        protected override void SincronizzaCampi()
        {
            if (!Duplicato)
            {
                Descrizione = PianoDeiContiEDI.Descrizione;
                FineValidita = PianoDeiContiEDI.FineValidita;
                TipoAnagrafica = PianoDeiContiEDI.TipoAnagrafica;
            }

            TipoConto = PianoDeiContiEDI.TipoContoContabile;
            Natura = PianoDeiContiEDI.Natura;
            SezioneBilancio = PianoDeiContiEDI.SezioneBilancio;
        }
    }
}
