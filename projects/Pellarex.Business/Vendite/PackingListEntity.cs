/*
 * Holds the header of a packing list sales document: warehouse, shipping, state and total fields
 * whose setters raise change notifications, the row collection RigheDocumento, and the movement
 * details (DettagliMovimentazione) and fulfilment entries (DettaglioEvasione) it inherits from its
 * base. SetProprieta and SetNumerazioneDocumento load configuration objects onto the header.
 * ImpostaDettagliObbligatori turns StatoDocumento into detail requirements on Impostazioni. The
 * colli assignment flow reads a flattened view from GeneraRigheDettagliAssegnazioneColli and
 * writes results back through AggiungiRigaCollo, AggiungiRigaSplit,
 * AggiungiRigaDettaglioMovimentazioneSplit and AggiornaDettagli, which find and create detail
 * entries by IdRiga, NrDettaglio and NrDettaglioMovimentazione. CalcolaTotali rebuilds header
 * weights and volume from the rows, and OnIsValid checks rows and details before a save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Classe entity PackingList
    /// </summary>

    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    [KnownType(typeof(ImpostazioniPackingList))]
    [KnownType(typeof(ProprietaDocumentoVendita))]
    public class PackingListEntity : DocumentoCommonEntity
    {
        #region Campi Locali


        /// <summary>
        /// Document identifier. AggiungiRigaCollo copies its value at call time onto every row,
        /// movement detail and fulfilment entry it creates, so new colli rows carry whatever
        /// identifier the header holds at that moment.
        /// </summary>
        private int mIdDocumento;

        private DateTime mDataRegistrazione;

        /// <summary>
        /// The constructor starts this as an empty string rather than null. SetNumerazioneDocumento
        /// may later replace it with the numbering's NumeroCompleto.
        /// </summary>
        private string mNumeroDocumento;

        private int mProtocollo;

        private TipologiaDocumento mTipoDocumentoCollegato;

        private int mIdDocumentoCollegato;

        private TipoAnagraficaOperativa mTipologiaControparte;

        private int mIdAnagrafica;

        private DateTime mDataDocumento;

        /// <summary>
        /// Also returned as CodiceNumerazione. SetProprieta overwrites it from the property set
        /// only when its applicaDefault argument is true.
        /// </summary>
        private string mClassePackingList;

        private string mCausaleMagazzino;

        private string mDeposito;

        /// <summary>
        /// Backs CausaleMagazzino2, which is mapped to column CodCausale2; the field name differs
        /// from the property name.
        /// </summary>
        private string mCausale2;

        private string mDeposito2;

        /// <summary>
        /// Int16 identifier of the goods address. Zero switches off the OnIsValid rule that
        /// compares each row's address with this one.
        /// </summary>
        private Int16 mIndirizzoMerce;

        private int mVettore1;

        private string mCapSpedizione;

        private string mIndirizzoSpedizione;

        private string mProvinciaSpedizione;

        private string mRagioneSocialeSpedizione;

        private string mNazioneSpedizione;

        private string mCittaSpedizione;

        private string mAspetto;

        /// <summary>
        /// Only the value StatoPackingList.Aperto is tested in this class: it makes movement
        /// details optional in ImpostaDettagliObbligatori and skips the coordinate check in
        /// CheckPresenzaCoordinate. Every other state is treated the same way.
        /// </summary>
        private StatoPackingList mStatoDocumento;

        private decimal mTotaleVolume;

        /// <summary>
        /// Neither cleared by AzzeraTotali nor computed by CalcolaTotali. Within this class only
        /// EliminaRigheCollo changes it, lowering it by one for each collo row it removes.
        /// </summary>
        private int mTotaleNumeroColli;

        private decimal mTotalePesoLordo;

        private decimal mTotalePesoNetto;

        private string mCodiceProprieta;

        /// <summary>
        /// Set from the property set's TipoValoreUnitario, and only while the entity is in the
        /// Added state.
        /// </summary>
        private bool mValoreUnitarioIvato;

        private bool mCalcoliSuImponibile;



        #endregion

        #region Costruttori

        /// <summary>
        /// Creates the settings object before anything else. The Impostazioni getter casts the base
        /// field with as, and ImpostaDettagliObbligatori calls straight into it, so the typed
        /// settings must be in place first.
        /// </summary>
        public PackingListEntity()
        {
            Impostazioni = new ImpostazioniPackingList();

            // Goes through the notifying setter. Because the field starts as null and empty is a
            // different value, this raises the changing and changed notifications for
            // NumeroDocumento.
            NumeroDocumento = string.Empty;

            // Starts the counterparty type at Nessuna. The setter raises notifications only if
            // that differs from the field's default enum value.
            TipologiaControparte = TipoAnagraficaOperativa.Nessuna;
        }

        #endregion

        #region Proprietà

        #region Proprietà della interfaccia IDocumentoOperativo

        /// <summary>
        /// Identificativo del documento
        /// </summary>
        [NoTemplate]
        [Column(Name = "IdDoc")]
        public override int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                // Writes only when the value actually changes, placing the assignment between a
                // changing and a changed notification named after the property. Setting the value
                // it already holds raises nothing. The stored properties below follow the same
                // pattern.
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Data registrazione documento (data di movimentazione magazzino)
        /// </summary>
        [NoTemplate]
        [Column(Name = "DataRegistrazione")]
        [Required]
        public override DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Numero documento
        /// </summary>
        [NoTemplate]
        [Column(Name = "NumeroDocumento")]
        public override string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                // Strings compare by value here, so assigning an equal string raises no
                // notification. Going from null to empty does count as a change.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        #endregion

        #region Proprietà IDocumentoEntity

        public override int Protocollo
        {
            get { return mProtocollo; }
            set
            {
                if (mProtocollo != value)
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        public override TipologiaDocumento TipoDocumentoCollegato
        {
            get { return mTipoDocumentoCollegato; }
            set
            {
                if (mTipoDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
                    mTipoDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
                }
            }
        }

        public override int IdDocumentoCollegato
        {
            get { return mIdDocumentoCollegato; }
            set
            {
                if (mIdDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoCollegato");
                    mIdDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("IdDocumentoCollegato");
                }
            }
        }
        #endregion

        #region Proprietà IDocumentoFatturazioneEntity

        /// <summary>
        /// Mapped to column TipoAnagrafica. The constructor sets it to Nessuna.
        /// </summary>
        [Column(Name = "TipoAnagrafica")]
        [IgnorePropertyInXML]
        public override TipoAnagraficaOperativa TipologiaControparte
        {
            get { return mTipologiaControparte; }
            set
            {
                if (mTipologiaControparte != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaControparte");
                    mTipologiaControparte = value;
                    RaiseNotifyPropertyChanged("TipologiaControparte");
                }
            }
        }

        /// <summary>
        /// Plain auto-property. Unlike TipologiaControparte, changing it raises no notification and
        /// it carries no Column mapping.
        /// </summary>
        [DataMember]
        public TipoAnagrafica TipologiaAnagrafica { get; set; }

        /// <summary>
        /// A non-zero value turns on the OnIsValid rule that every non-collo row must carry this
        /// same IdAnagrafica. Zero leaves rows unchecked on the customer.
        /// </summary>
        [Column(Name = "IdAnagrafica")]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        #endregion
        #region Proprietà ITestataRegistroDocumento1622
        #region Proprietà ITestataDocumento

        /// <summary>
        /// Tipo del documento
        /// </summary>
        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                // Getter-only, so the type is always PackingList whatever the mapped column holds.
                return TipologiaDocumento.PackingList;
            }
        }

        public override string CodiceNumerazione
        {
            // Reads ClassePackingList. Changing the class raises a notification only under the
            // name ClassePackingList, never under CodiceNumerazione.
            get { return ClassePackingList; }
        }

        public override TipoFamigliaDocumento TipoFamiglia
        {
            get
            {
                // Fixed to the CicloAttivo family for every instance.
                return TipoFamigliaDocumento.CicloAttivo;
            }
        }

        [Column(Name = "DataDocumento")]
        public override DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// DataMember names PL01 to PL25 are the serialized member names. Renaming one changes the
        /// data contract seen by anything that exchanges this entity.
        /// </summary>
        [DataMember(Name = "PL01")]
        [Column(Name = "CodClasse")]
        public string ClassePackingList
        {
            get { return mClassePackingList; }
            set
            {
                if (mClassePackingList != value)
                {
                    RaiseNotifyPropertyChanging("ClassePackingList");
                    mClassePackingList = value;
                    RaiseNotifyPropertyChanged("ClassePackingList");
                }
            }
        }

        public override TipoRegistro TipoRegistro
        {
            get
            {
                // Always the Vendite register, independent of any field.
                return TipoRegistro.Vendite;
            }
        }

        public override bool NumerazioneDaAssegnare
        {
            get
            {
                // True only while the entity is Added, so a document that is new reports that a
                // number still has to be assigned. Loaded, modified or deleted documents report
                // false.
                return EntityState == CardEntityState.Added;
            }
        }

        #endregion

        #region Proprietà ITestataDocumentoMagazzino
        public override String CausaleMagazzino
        {
            get { return mCausaleMagazzino; }
            set
            {
                if (mCausaleMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("CausaleMagazzino");
                    mCausaleMagazzino = value;
                    RaiseNotifyPropertyChanged("CausaleMagazzino");
                }
            }
        }

        public override string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Second warehouse reason, mapped to CodCausale2. At row level, the split and update
        /// methods below also touch NrDettaglio 2 details only when a row's
        /// Causale1_MovimentoDaDepositoADeposito is set.
        /// </summary>
        [Column(Name = "CodCausale2")]
        public override String CausaleMagazzino2
        {
            get { return mCausale2; }
            set
            {
                if (mCausale2 != value)
                {
                    RaiseNotifyPropertyChanging("CausaleMagazzino2");
                    mCausale2 = value;
                    RaiseNotifyPropertyChanged("CausaleMagazzino2");
                }
            }
        }

        /// <summary>
        /// Second depot, mapped to CodDep2 and paired with CausaleMagazzino2.
        /// </summary>
        [Column(Name = "CodDep2")]
        public override string Deposito2
        {
            get { return mDeposito2; }
            set
            {
                if (mDeposito2 != value)
                {
                    RaiseNotifyPropertyChanging("Deposito2");
                    mDeposito2 = value;
                    RaiseNotifyPropertyChanged("Deposito2");
                }
            }
        }
        #endregion

        #region Proprietà IPackingList

        [DataMember(Name = "PL02")]
        [Column(Name = "IdIndirizzoMerce")]
        public Int16 IndirizzoMerce
        {
            get { return mIndirizzoMerce; }
            set
            {
                if (mIndirizzoMerce != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoMerce");
                    mIndirizzoMerce = value;
                    RaiseNotifyPropertyChanged("IndirizzoMerce");
                }
            }
        }

        [DataMember(Name = "PL03")]
        [Column(Name = "IdVettore")]
        public int Vettore1
        {
            get { return mVettore1; }
            set
            {
                if (mVettore1 != value)
                {
                    RaiseNotifyPropertyChanging("Vettore1");
                    mVettore1 = value;
                    RaiseNotifyPropertyChanged("Vettore1");
                }
            }
        }

        [DataMember(Name = "PL04")]
        [Column(Name = "CapSped")]
        public string CapSpedizione
        {
            get { return mCapSpedizione; }
            set
            {
                if (mCapSpedizione != value)
                {
                    RaiseNotifyPropertyChanging("CapSpedizione");
                    mCapSpedizione = value;
                    RaiseNotifyPropertyChanged("CapSpedizione");
                }
            }
        }

        [DataMember(Name = "PL05")]
        [Column(Name = "IndirizzoSped")]
        public string IndirizzoSpedizione
        {
            get { return mIndirizzoSpedizione; }
            set
            {
                if (mIndirizzoSpedizione != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoSpedizione");
                    mIndirizzoSpedizione = value;
                    RaiseNotifyPropertyChanged("IndirizzoSpedizione");
                }
            }
        }

        [DataMember(Name = "PL06")]
        [Column(Name = "ProvSped")]
        public string ProvinciaSpedizione
        {
            get { return mProvinciaSpedizione; }
            set
            {
                if (mProvinciaSpedizione != value)
                {
                    RaiseNotifyPropertyChanging("ProvinciaSpedizione");
                    mProvinciaSpedizione = value;
                    RaiseNotifyPropertyChanged("ProvinciaSpedizione");
                }
            }
        }

        [DataMember(Name = "PL07")]
        [Column(Name = "RagSocSped")]
        public string RagioneSocialeSpedizione
        {
            get { return mRagioneSocialeSpedizione; }
            set
            {
                if (mRagioneSocialeSpedizione != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSocialeSpedizione");
                    mRagioneSocialeSpedizione = value;
                    RaiseNotifyPropertyChanged("RagioneSocialeSpedizione");
                }
            }
        }

        [DataMember(Name = "PL08")]
        [Column(Name = "NazioneSped")]
        public string NazioneSpedizione
        {
            get { return mNazioneSpedizione; }
            set
            {
                if (mNazioneSpedizione != value)
                {
                    RaiseNotifyPropertyChanging("NazioneSpedizione");
                    mNazioneSpedizione = value;
                    RaiseNotifyPropertyChanged("NazioneSpedizione");
                }
            }
        }

        [DataMember(Name = "PL09")]
        [Column(Name = "CittaSped")]
        public string CittaSpedizione
        {
            get { return mCittaSpedizione; }
            set
            {
                if (mCittaSpedizione != value)
                {
                    RaiseNotifyPropertyChanging("CittaSpedizione");
                    mCittaSpedizione = value;
                    RaiseNotifyPropertyChanged("CittaSpedizione");
                }
            }
        }

        [DataMember(Name = "PL10")]
        [Column(Name = "Aspetto")]
        public string Aspetto
        {
            get { return mAspetto; }
            set
            {
                if (mAspetto != value)
                {
                    RaiseNotifyPropertyChanging("Aspetto");
                    mAspetto = value;
                    RaiseNotifyPropertyChanged("Aspetto");
                }
            }
        }

        /// <summary>
        /// Changing the state does not by itself refresh the detail requirements.
        /// ImpostaDettagliObbligatori has to run afterwards, and SetProprieta calls it.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "PL11")]
        [Column(Name = "StatoDocumento")]
        public StatoPackingList StatoDocumento
        {
            get { return mStatoDocumento; }
            set
            {
                if (mStatoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumento");
                    mStatoDocumento = value;
                    RaiseNotifyPropertyChanged("StatoDocumento");
                }
            }
        }

        /// <summary>
        /// Recomputed by CalcolaTotali from collo rows only. A value assigned directly is lost on
        /// the next recalculation, because AzzeraTotali first resets it to zero.
        /// </summary>
        [DataMember(Name = "PL12")]
        [Column(Name = "TotVolume")]
        public decimal TotaleVolume
        {
            get { return mTotaleVolume; }
            set
            {
                if (mTotaleVolume != value)
                {
                    RaiseNotifyPropertyChanging("TotaleVolume");
                    mTotaleVolume = value;
                    RaiseNotifyPropertyChanged("TotaleVolume");
                }
            }
        }

        [DataMember(Name = "PL13")]
        [Column(Name = "TotNrColli")]
        public int TotaleNumeroColli
        {
            get { return mTotaleNumeroColli; }
            set
            {
                if (mTotaleNumeroColli != value)
                {
                    RaiseNotifyPropertyChanging("TotaleNumeroColli");
                    mTotaleNumeroColli = value;
                    RaiseNotifyPropertyChanged("TotaleNumeroColli");
                }
            }
        }

        /// <summary>
        /// CalcolaTotali rebuilds this as the sum of PesoLordo over every row.
        /// </summary>
        [DataMember(Name = "PL14")]
        [Column(Name = "TotPesoLordo")]
        public decimal TotalePesoLordo
        {
            get { return mTotalePesoLordo; }
            set
            {
                if (mTotalePesoLordo != value)
                {
                    RaiseNotifyPropertyChanging("TotalePesoLordo");
                    mTotalePesoLordo = value;
                    RaiseNotifyPropertyChanged("TotalePesoLordo");
                }
            }
        }

        /// <summary>
        /// CalcolaTotali rebuilds this as the sum of PesoNetto over every row.
        /// </summary>
        [DataMember(Name = "PL15")]
        [Column(Name = "TotPesoNetto")]
        public decimal TotalePesoNetto
        {
            get { return mTotalePesoNetto; }
            set
            {
                if (mTotalePesoNetto != value)
                {
                    RaiseNotifyPropertyChanging("TotalePesoNetto");
                    mTotalePesoNetto = value;
                    RaiseNotifyPropertyChanged("TotalePesoNetto");
                }
            }
        }

        [DataMember(Name = "PL16")]
        [Column(Name = "CodProprieta")]
        public string CodiceProprieta
        {
            get { return mCodiceProprieta; }
            set
            {
                if (mCodiceProprieta != value)
                {
                    RaiseNotifyPropertyChanging("CodiceProprieta");
                    mCodiceProprieta = value;
                    RaiseNotifyPropertyChanged("CodiceProprieta");
                }
            }
        }

        [DataMember(Name = "PL17")]
        [Column(Name = "ValoreUnitarioIvato")]
        public bool ValoreUnitarioIvato
        {
            get { return mValoreUnitarioIvato; }
            set
            {
                if (mValoreUnitarioIvato != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitarioIvato");
                    mValoreUnitarioIvato = value;
                    RaiseNotifyPropertyChanged("ValoreUnitarioIvato");
                }
            }
        }

        /// <summary>
        /// Copied from the property set only for Added entities. An existing document therefore
        /// keeps its stored value even when a different property set is applied.
        /// </summary>
        [DataMember(Name = "PL18")]
        [Column(Name = "CalcoliSuImponibile")]
        public bool CalcoliSuImponibile
        {
            get { return mCalcoliSuImponibile; }
            set
            {
                if (mCalcoliSuImponibile != value)
                {
                    RaiseNotifyPropertyChanging("CalcoliSuImponibile");
                    mCalcoliSuImponibile = value;
                    RaiseNotifyPropertyChanged("CalcoliSuImponibile");
                }
            }
        }

        /// <summary>
        /// The constructor does not create this collection, so it stays null until assigned.
        /// GetRigheDocumento and EliminaRigheCollo read it directly.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDocumentoPackingList> RigheDocumento { get; set; }

        /// <summary>
        /// Exposes the typed row collection through the untyped IList override. OnIsValid uses its
        /// Count to catch a document with no rows.
        /// </summary>
        public override IList GetRigheDocumento()
        {
            return RigheDocumento;
        }

        /// <summary>
        /// Replaced only through SetProprieta in this class. The protected setter keeps code
        /// outside the class hierarchy from assigning it.
        /// </summary>
        [DataMember(Name = "PL19")]
        public ProprietaDocumentoOperativo ProprietaEDI { get; protected set; }
        /// <summary>
        /// Holds the numbering applied by SetNumerazioneDocumento, or null after an invalid
        /// numbering is passed there.
        /// </summary>
        [DataMember(Name = "PL20")]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }
        /// <summary>
        /// Copied from the ProprietaDocumentoVendita on every SetProprieta call, whatever the
        /// entity state.
        /// </summary>
        [DataMember(Name = "PL21")]
        public Boolean UtilizzaBarCodePerColli { get; protected set; }
        /// <summary>
        /// Typed view over the base field mImpostazioni. The as cast yields null if that field
        /// holds some other settings type.
        /// </summary>
        [DataMember(Name = "PL22")]
        public ImpostazioniPackingList Impostazioni
        {
            get
            {
                return mImpostazioni as ImpostazioniPackingList;
            }
            private set
            {
                mImpostazioni = value;
            }
        }
        /// <summary>
        /// Applied by AggiungiRigaCollo to every new collo row. Set it through
        /// SetCausaleMagazzinoArticoloCollo before that runs; otherwise the rows receive its
        /// default of null.
        /// </summary>
        [DataMember(Name = "PL23")]
        public CausaliMagazzino CausaleMagazzinoArticoloColloEDI { get; protected set; }
        /// <summary>
        /// Plays the same role for the depot that AggiungiRigaCollo passes to SetDeposito1 on new
        /// collo rows.
        /// </summary>
        [DataMember(Name = "PL24")]
        public Common.Deposito DepositoArticoloColloEDI { get; protected set; }
        /// <summary>
        /// Copied from the ProprietaDocumentoVendita by every SetProprieta call.
        /// </summary>
        [DataMember(Name = "PL25")]
        public Boolean ControlloRiempimentoColloSuNumeroConfezioni { get; protected set; }

        #endregion

        #endregion

        #endregion

        #region Methods Public

        /// <summary>
        /// Metodo da runnare per impostare la causale magazzino associata all'articolo collo
        /// </summary>
        /// <param name="causaleMagazzino"></param>
        public virtual void SetCausaleMagazzinoArticoloCollo(CausaliMagazzino causaleMagazzino)
        {
            // Only stores the value. It takes effect the next time AggiungiRigaCollo creates collo
            // rows.
            CausaleMagazzinoArticoloColloEDI = causaleMagazzino;
        }

        /// <summary>
        /// Metodo da runnare per impostare il deposito associato all'articolo collo
        /// </summary>
        /// <param name="deposito"></param>
        public virtual void SetDepositoArticoloCollo(Common.Deposito deposito)
        {
            // Only stores the value. AggiungiRigaCollo applies it to the collo rows it creates
            // afterwards.
            DepositoArticoloColloEDI = deposito;
        }

        /// <summary>
        /// Eliminazione righe collegate
        /// </summary>
        /// <param name="idRiga"></param>
        public void EliminaRigheCollegate(int idRiga, TipoRigaDocumento tipoRiga)
        {
            // The filter keeps rows whose RigaCollegata equals idRiga. Because | binds tighter
            // than &&, their type must also equal tipoRiga, and any type passes when tipoRiga is
            // Nessuno. ToList takes a snapshot of the matches, so the loop can remove rows from
            // the collection it filtered without breaking the enumeration.
            foreach (var rigaPadre in GetRigheDocumento<RigaDocumentoPackingList>().Cast<RigaDocumentoPackingList>().Where(rigaDocumento => rigaDocumento.RigaCollegata == idRiga && tipoRiga == TipoRigaDocumento.Nessuno | rigaDocumento.TipoRiga == tipoRiga).ToList())
            {
                // Each matching row is removed from the row collection before its details are
                // cleared.
                GetRigheDocumento<RigaDocumentoPackingList>().Remove(rigaPadre);
                // Clears the removed row's movement details with the base helper straight after
                // the row leaves the collection.
                CancellaDettagliMovimentazione(rigaPadre);
                // A removed row that is not a cost row has its own linked Costo rows removed in
                // turn. Cost rows end the recursion. Example: deleting from row 5 with Nessuno
                // removes row 7, which is linked to 5, and then the Costo rows linked to 7.
                if (rigaPadre.TipoRiga != TipoRigaDocumento.Costo)
                {
                    EliminaRigheCollegate(rigaPadre.IdRiga, TipoRigaDocumento.Costo);
                }
            }
        }

        /// <summary>
        /// Metodo virtual per il calcolo dei totali di testa
        /// </summary>
        public virtual void CalcolaTotali()
        {
            // Totals are cleared first so that repeated calls do not pile up. TotaleNumeroColli is
            // not part of this reset.
            AzzeraTotali();

            // With no rows, the three totals simply stay at zero.
            if (GetRigheDocumento<RigaDocumentoPackingList>().Count() > 0)
            {
                foreach (var riga in GetRigheDocumento<RigaDocumentoPackingList>())
                {
                    // Weights are summed over every row whatever its type. Example: rows with
                    // PesoNetto 2.5 and 4 give a TotalePesoNetto of 6.5.
                    TotalePesoNetto += riga.PesoNetto;
                    TotalePesoLordo += riga.PesoLordo;

                    //Per il calcolo del volume uso gli articoli collo
                    if (riga.ArticoloCollo)
                    {
                        // Volume counts only collo rows whose first movement detail, meaning the
                        // first entry with that IdRiga and NrDettaglio 1, has ColloPadre equal to
                        // the literal "PACKING". Collo rows with no such detail, or with any other
                        // ColloPadre, add no volume.
                        var dettaglioMovimentazione = DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).FirstOrDefault();
                        if (dettaglioMovimentazione != null && dettaglioMovimentazione.ColloPadre == "PACKING")
                        {
                            TotaleVolume += riga.Volume;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Metodo virtual per l'azzeramento dei totali di testa
        /// </summary>
        protected virtual void AzzeraTotali()
        {
            // Virtual so a subclass can clear extra totals. CalcolaTotali adds onto these three
            // values, so an override that skips resetting them makes the sums grow on every call.
            TotalePesoNetto = 0;
            TotalePesoLordo = 0;
            TotaleVolume = 0;
        }

        /// <summary>
        /// Imposta la proprietà di testa di default del documento
        /// </summary>
        /// <returns></returns>
        public virtual string ImpostaProprietaDefault()
        {
            // Returns a fixed default property code. Subclasses can override it to supply another
            // one.
            return "PPKL";
        }

        /// <summary>
        /// Valorizza alcuni campi obbligatori in funzione dei dati della proprieta documento passata come parametro
        /// </summary>
        /// <param name="proprietaDocumento"></param>
        public virtual void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            // Kept so that later code can read the property set that was applied.
            ProprietaEDI = proprietaDocumento;
            // Refreshes the detail requirements from the current StatoDocumento every time a
            // property set is applied.
            ImpostaDettagliObbligatori();
            // The price basis and the taxable-amount flag are taken only for new documents, so
            // applying a property set to a saved one keeps its stored choices.
            if (EntityState == CardEntityState.Added)
            {
                ValoreUnitarioIvato = proprietaDocumento.TipoValoreUnitario == Enum.TipoValoreUnitario.Ivato;
                CalcoliSuImponibile = proprietaDocumento.CalcoliSuImponibile;
            }

            if (applicaDefault)
            {
                // Callers must pass a ProprietaDocumentoVendita, because the explicit casts here
                // and below throw InvalidCastException for any other subtype. A null argument
                // fails as soon as one of its members is read. The class is overwritten only when
                // applicaDefault is true, so an existing class survives when defaults are not
                // applied.
                ClassePackingList = ((ProprietaDocumentoVendita)proprietaDocumento).ClassePackingList;
            }

            UtilizzaBarCodePerColli = ((ProprietaDocumentoVendita)proprietaDocumento).UtilizzaBarCodePerColli;
            ControlloRiempimentoColloSuNumeroConfezioni = ((ProprietaDocumentoVendita)proprietaDocumento).ControlloRiempimentoColloSuNumeroConfezioni;
        }


        /// <summary>
        /// Metodo per l'impostazione degli attributi per i dettagli
        /// </summary>
        public virtual void ImpostaDettagliObbligatori()
        {
            bool dettaglioObbligatorio = false;
            // Open documents get optional movement details. Any other state makes them mandatory.
            if (StatoDocumento == StatoPackingList.Aperto)
            {
                dettaglioObbligatorio = false;
            }
            else
            {
                dettaglioObbligatorio = true;
            }

            // The first two arguments both receive the same flag, and the third is always false.
            Impostazioni.SetDettagliMovimentazione(dettaglioObbligatorio, dettaglioObbligatorio, false);

        }

        /// <summary>
        /// Applica la numerazione documento selezionata per il documento
        /// </summary>
        /// <param name="numerazioneDocumento"></param>
        /// <param name="assegnaNumeroDocumento"></param>
        public void SetNumerazioneDocumento(NumerazioneDocumento numerazioneDocumento, bool assegnaNumeroDocumento)
        {
            // A valid numbering is stored, and it replaces NumeroDocumento only when
            // assegnaNumeroDocumento is true. An invalid one clears NumerazioneDocumentoEDI but
            // leaves the current document number as it is.
            if (numerazioneDocumento.IsValid)
            {
                NumerazioneDocumentoEDI = numerazioneDocumento;
                if (assegnaNumeroDocumento)
                {
                    NumeroDocumento = numerazioneDocumento.NumeroCompleto;
                }
            }
            else
            {
                NumerazioneDocumentoEDI = null;
            }
        }

        /// <summary>
        /// Flattens rows, their movement details and their fulfilment entries into one list of
        /// RigaDettaglioMovimentazionePackingListAssegnazione for the colli assignment. The result
        /// feeds ApriMascheraAssegnazioneColliSemplificata, and the entries come back into the
        /// split and update methods below.
        /// </summary>
        public List<RigaDettaglioMovimentazionePackingListAssegnazione> GeneraRigheDettagliAssegnazioneColli()
        {

            // Rows join movement details on IdDocumento and IdRiga, and movement details join
            // fulfilment entries on IdDocumento, IdRiga and NrDettaglioMovimentazione. These are
            // inner joins, so a movement detail without a fulfilment entry drops out. Only
            // NrDettaglio 1 on both sides and only Articolo or Allegato rows are kept, sorted by
            // IdRiga and then NrDettaglioMovimentazione.
            return (from righe in GetRigheDocumento<RigaDocumentoPackingList>().Cast<RigaDocumentoPackingList>()

                    join movimentazione in DettagliMovimentazione.Cast<RigaDettaglioMovimentazioneBase>()
                    on new { a = righe.IdDocumento, b = righe.IdRiga } equals new { a = movimentazione.IdDocumento, b = movimentazione.IdRiga }

                    join evasione in DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                    on new { a = movimentazione.IdDocumento, b = movimentazione.IdRiga, c = movimentazione.NrDettaglioMovimentazione } equals new { a = evasione.IdDocumento, b = evasione.IdRiga, c = evasione.NrDettaglioMovimentazione }

                    where
                        movimentazione.NrDettaglio == 1
                        && evasione.NrDettaglio == 1
                        && righe.TipoRiga != TipoRigaDocumento.Costo
                        && (righe.TipoRiga == TipoRigaDocumento.Articolo || righe.TipoRiga == TipoRigaDocumento.Allegato)


                    orderby movimentazione.IdRiga, movimentazione.NrDettaglioMovimentazione

                    select new RigaDettaglioMovimentazionePackingListAssegnazione
                    {
                        // Most values come from the movement detail, descriptive and management
                        // flags come from the row, and the linked-document fields come from the
                        // fulfilment entry. Volume is prorated by quantity. Example: a row with
                        // Volume 12 and Quantita 4 gives a detail with QtaDettaglio 1 a volume of
                        // 12 / 4 * 1 = 3.
                        IdDocumento = movimentazione.IdDocumento,
                        IdRiga = movimentazione.IdRiga,
                        NumeroRiga = righe.NumeroRiga,
                        NrDettaglio = movimentazione.NrDettaglio,
                        NrDettaglioMovimentazione = movimentazione.NrDettaglioMovimentazione,
                        NrDettaglioMovimentazioneLink = movimentazione.NrDettaglioMovimentazioneLink,
                        NrRigaDettaglioFiltrato = movimentazione.NrRigaDettaglioFiltrato,
                        Articolo = movimentazione.Articolo,
                        Descrizione = righe.Descrizione,
                        GestitoMatricole = righe.GestitoMatricole,
                        GestitoLotti = righe.GestitoLotti,
                        GestisceUbicazioni = righe.GestisceUbicazioni,
                        NumeroCoordinate = righe.Deposito1_NumeroCoordinate,
                        GestitoVarianti = righe.GestitoVarianti,
                        NumeroVarianti = righe.NumeroVarianti,
                        QtaGiacenza = movimentazione.QtaGiacenza,
                        QtaGiacenzaBase = movimentazione.QtaGiacenzaBase,
                        QtaPresuntoDisponibile = movimentazione.QtaPresuntoDisponibile,
                        QtaPresuntoDisponibileBase = movimentazione.QtaPresuntoDisponibileBase,
                        QtaDettaglio = movimentazione.QtaDettaglio,
                        QtaDettaglioBase = movimentazione.QtaDettaglioBase,
                        QtaNonFatturata = movimentazione.QtaNonFatturata,
                        QtaNonFatturataBase = movimentazione.QtaNonFatturataBase,
                        FattoreConversione = movimentazione.FattoreConversione,
                        IdMatricola = movimentazione.IdMatricola,
                        Matricola = movimentazione.Matricola,
                        MatricolaEsterna = movimentazione.MatricolaEsterna,
                        Anno = movimentazione.Anno,
                        ClasseNumerazioneLotti = righe.ClasseNumerazioneLotti,
                        ClasseNumerazioneMatricole = righe.ClasseNumerazioneMatricole,
                        IdLotto = movimentazione.IdLotto,
                        Lotto = movimentazione.Lotto,
                        IdCoordinataX = movimentazione.IdCoordinataX,
                        CoordinataX = movimentazione.CoordinataX,
                        IdCoordinataY = movimentazione.IdCoordinataY,
                        CoordinataY = movimentazione.CoordinataY,
                        IdCoordinataZ = movimentazione.IdCoordinataZ,
                        CoordinataZ = movimentazione.CoordinataZ,
                        IdCoordinataW = movimentazione.IdCoordinataW,
                        CoordinataW = movimentazione.CoordinataW,
                        IdVariante1 = movimentazione.IdVariante1,
                        Variante1 = movimentazione.Variante1,
                        IdVariante2 = movimentazione.IdVariante2,
                        Variante2 = movimentazione.Variante2,
                        IdVariante3 = movimentazione.IdVariante3,
                        Variante3 = movimentazione.Variante3,
                        IdVariante4 = movimentazione.IdVariante4,
                        Variante4 = movimentazione.Variante4,
                        IdVariante5 = movimentazione.IdVariante5,
                        Variante5 = movimentazione.Variante5,
                        Attributo = movimentazione.Attributo,
                        AttributoText1 = movimentazione.AttributoText1,
                        AttributoText2 = movimentazione.AttributoText2,
                        AttributoText3 = movimentazione.AttributoText3,
                        AttributoText4 = movimentazione.AttributoText4,
                        AttributoText5 = movimentazione.AttributoText5,
                        AttributoText6 = movimentazione.AttributoText6,
                        AttributoText7 = movimentazione.AttributoText7,
                        AttributoText8 = movimentazione.AttributoText8,
                        AttributoText9 = movimentazione.AttributoText9,
                        AttributoText10 = movimentazione.AttributoText10,
                        AttributoNum1 = movimentazione.AttributoNum1,
                        AttributoNum2 = movimentazione.AttributoNum2,
                        AttributoNum3 = movimentazione.AttributoNum3,
                        AttributoNum4 = movimentazione.AttributoNum4,
                        AttributoNum5 = movimentazione.AttributoNum5,
                        AttributoDate1 = movimentazione.AttributoDate1,
                        AttributoDate2 = movimentazione.AttributoDate2,
                        AttributoDate3 = movimentazione.AttributoDate3,
                        AttributoDate4 = movimentazione.AttributoDate4,
                        AttributoDate5 = movimentazione.AttributoDate5,
                        AttributoBool1 = movimentazione.AttributoBool1,
                        AttributoBool2 = movimentazione.AttributoBool2,
                        AttributoBool3 = movimentazione.AttributoBool3,
                        AttributoBool4 = movimentazione.AttributoBool4,
                        AttributoBool5 = movimentazione.AttributoBool5,
                        AttributoBool6 = movimentazione.AttributoBool6,
                        AttributoBool7 = movimentazione.AttributoBool7,
                        AttributoBool8 = movimentazione.AttributoBool8,
                        AttributoBool9 = movimentazione.AttributoBool9,
                        AttributoBool10 = movimentazione.AttributoBool10,
                        Commessa = movimentazione.Commessa,
                        SottoCommessa = movimentazione.SottoCommessa,
                        FlagQtaDisponibile = movimentazione.FlagQtaDisponibile,
                        CriterioScarico = movimentazione.CriterioScarico,
                        DescrizioneLottoMatricola = movimentazione.DescrizioneLottoMatricola,
                        IdFornitoreLottoMatricola = movimentazione.IdFornitoreLottoMatricola,
                        DataProduzione = movimentazione.DataProduzione,
                        DataCarico = movimentazione.DataCarico,
                        DataScadenza = movimentazione.DataScadenza,
                        Riferimento = movimentazione.Riferimento,
                        StatoQualita = movimentazione.StatoQualita,
                        DettaglioSostituzione = movimentazione.DettaglioSostituzione,
                        DettaglioFittizioDaImportazione = movimentazione.DettaglioFittizioDaImportazione,
                        RigaSostituita = movimentazione.RigaSostituita,

                        //Campi provenienti dal dettaglio evasione
                        IdDocumentoCollegato = evasione.IdDocumentoCollegato,
                        IdRigaDocumentoCollegata = evasione.IdRigaDocumentoCollegato,
                        TipoDocumentoCollegato = evasione.TipoDocumentoCollegato,
                        NrDettaglioMovCollegato = evasione.NrDettaglioDocumentoCollegato,

                        //Campi dell'articolo collo
                        ColloFiglio = movimentazione.ColloFiglio,
                        ColloPadre = movimentazione.ColloPadre,
                        Volume = (righe.Volume / righe.Quantita) * movimentazione.QtaDettaglio,
                        TipologiaConfezione = righe.CodTipologiaConfezione,
                        ArticoloCollo = righe.ArticoloCollo,
                        AddebitaArticolo = righe.AddebitaArticolo,
                        CodUnMis = righe.UnitaMisura,
                        NumeroOrdine = righe.NumeroDocumento,
                        DataOrdine = righe.DataDocumento,
                        RigaChiusa = evasione.Chiusa,
                        IdAnagrafica = righe.IdAnagrafica,
                        RagioneSociale = righe.RagioneSociale,
                    }).ToList();
        }

        /// <summary>
        /// Metodo che aggiunge quando richiesto dall'assegnazione colli una riga documento collo
        /// </summary>
        public virtual void AggiungiRigaCollo(AssegnazioneColliResult result)
        {
            // Each collo entry whose IdRiga is -1 becomes a new document row, plus one movement
            // detail and one fulfilment entry built from the same numbers. Entries with a real
            // IdRiga are left untouched here.
            foreach (var rigaCollo in result.DettagliMovimentazione.Where(a => a.ArticoloCollo && a.IdRiga == -1))
            {
                // The row is created by the collection and added to it before its fields are
                // filled. Later reads of rigaDoc.IdRiga therefore see the value the row holds once
                // it belongs to the collection.
                RigaDocumentoPackingList rigaDoc = (RigaDocumentoPackingList)GetRigheDocumento<RigaDocumentoPackingList>().CreateRow();
                GetRigheDocumento<RigaDocumentoPackingList>().Add(rigaDoc);
                rigaDoc.IdDocumento = IdDocumento;
                rigaDoc.TipoRiga = TipoRigaDocumento.Articolo;
                rigaDoc.Articolo = rigaCollo.Articolo;
                rigaDoc.Descrizione = rigaCollo.Descrizione;
                rigaDoc.Quantita = rigaCollo.QtaDettaglio;
                rigaDoc.QuantitaBase = rigaCollo.QtaDettaglioBase;
                rigaDoc.FattoreConversione = rigaCollo.FattoreConversione;
                rigaDoc.UnitaMisura = rigaCollo.CodUnMis;
                rigaDoc.UnitaMisuraBase = rigaCollo.CodUnMis;
                rigaDoc.Volume = rigaCollo.Volume;
                rigaDoc.ArticoloCollo = true;
                rigaDoc.AddebitaArticolo = rigaCollo.AddebitaArticolo;
                rigaDoc.CodTipologiaConfezione = rigaCollo.TipologiaConfezione;
                rigaDoc.PesoNetto = rigaCollo.PesoNetto;
                rigaDoc.PesoLordo = rigaCollo.PesoLordo;
                // The reason and the depot come from the header values set through
                // SetCausaleMagazzinoArticoloCollo and SetDepositoArticoloCollo, not from the
                // assignment entry.
                SetCausale1Magazzino(rigaDoc, CausaleMagazzinoArticoloColloEDI);
                SetDeposito1(rigaDoc, DepositoArticoloColloEDI);

                // The single movement detail takes the new row's IdRiga together with the entry's
                // NrDettaglio and NrDettaglioMovimentazione. Its quantities equal the row's
                // quantities.
                RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneDoc = new RigaDettaglioMovimentazioneBase();
                rigaDettaglioMovimentazioneDoc.IdDocumento = IdDocumento;
                rigaDettaglioMovimentazioneDoc.IdRiga = rigaDoc.IdRiga;
                rigaDettaglioMovimentazioneDoc.Articolo = rigaDoc.Articolo;
                rigaDettaglioMovimentazioneDoc.NrDettaglio = rigaCollo.NrDettaglio;
                rigaDettaglioMovimentazioneDoc.NrDettaglioMovimentazione = rigaCollo.NrDettaglioMovimentazione;
                rigaDettaglioMovimentazioneDoc.ColloFiglio = rigaCollo.ColloFiglio;
                rigaDettaglioMovimentazioneDoc.ColloPadre = rigaCollo.ColloPadre;
                rigaDettaglioMovimentazioneDoc.QtaDettaglio = rigaCollo.QtaDettaglio;
                rigaDettaglioMovimentazioneDoc.QtaDettaglioBase = rigaCollo.QtaDettaglioBase;
                DettagliMovimentazione.Add(rigaDettaglioMovimentazioneDoc);

                // The fulfilment entry repeats the movement detail's keys and quantities and has
                // NrDettaglioEvasione fixed at 1. When NrDettaglio is 1, the join in
                // GeneraRigheDettagliAssegnazioneColli can pair it on a later pass.
                RigaDettaglioEvasioneCommon rigaDettaglioEvasioneDoc = new RigaDettaglioEvasioneCommon();
                rigaDettaglioEvasioneDoc.IdDocumento = IdDocumento;
                rigaDettaglioEvasioneDoc.IdRiga = rigaDettaglioMovimentazioneDoc.IdRiga;
                rigaDettaglioEvasioneDoc.NrDettaglio = rigaDettaglioMovimentazioneDoc.NrDettaglio;
                rigaDettaglioEvasioneDoc.NrDettaglioMovimentazione = rigaDettaglioMovimentazioneDoc.NrDettaglioMovimentazione;
                rigaDettaglioEvasioneDoc.NrDettaglioEvasione = 1;
                rigaDettaglioEvasioneDoc.QtaDettaglio = rigaDettaglioMovimentazioneDoc.QtaDettaglio;
                rigaDettaglioEvasioneDoc.QtaDettaglioBase = rigaDettaglioMovimentazioneDoc.QtaDettaglioBase;
                DettaglioEvasione.Add(rigaDettaglioEvasioneDoc);
            }
        }

        /// <summary>
        /// Returns false when any entry manages variants or locations and true otherwise, including
        /// for an empty list. The second check still runs after the first has already set false.
        /// </summary>
        public bool ApriMascheraAssegnazioneColliSemplificata(List<RigaDettaglioMovimentazionePackingListAssegnazione> righeDettagliPackingList)
        {
            var result = true;

            if (righeDettagliPackingList.Where(a=>a.GestitoVarianti).Count() > 0)
            {
                result = false;
            }

            if (righeDettagliPackingList.Where(a=>a.GestisceUbicazioni).Count() > 0)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Metodo virtual che aggiunge quando richiesto dall'assegnazione colli una riga dettaglio movimentazione
        /// con matricola a null
        /// </summary>
        /// <param name="DettagliMovimentazionePacking"></param>
        public virtual void AggiungiRigaDettaglioMovimentazioneSplit(List<RigaDettaglioMovimentazionePackingListAssegnazione> DettagliMovimentazionePacking)
        {
            // Splits an existing movement detail. Each non-collo entry numbered -1 carries a
            // quantity to carve out of the detail on the same row named by its
            // NrDettaglioMovimentazioneSplit.
            foreach (var rigaCollo in DettagliMovimentazionePacking.Where(a => !a.ArticoloCollo && a.NrDettaglioMovimentazione == -1))
            {
                RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione = new RigaDettaglioMovimentazioneBase();
                // The new detail starts as a copy of the assignment entry, including its
                // quantities and its lot, serial and variant data.
                EntityMapper.Copy(rigaCollo, rigaDettaglioMovimentazione);

                // Takes the next free number on the row across all NrDettaglio values: if existing
                // numbers are 1 and 2, the new detail gets 3. The row must already have a detail,
                // since Max over an empty sequence throws InvalidOperationException.
                var maxNrDettaglioMovimentazioneRiga = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRiga).Max(a => a.NrDettaglioMovimentazione);
                rigaDettaglioMovimentazione.NrDettaglioMovimentazione = maxNrDettaglioMovimentazioneRiga + 1;
                // A detail flagged DettaglioFittizioDaImportazione has its NrDettaglioMovCollegato
                // reset to 0 when split.
                if (rigaDettaglioMovimentazione.DettaglioFittizioDaImportazione)
                {
                    rigaDettaglioMovimentazione.NrDettaglioMovCollegato = 0;
                }

                DettagliMovimentazione.Add(rigaDettaglioMovimentazione);

                RigaDettaglioEvasioneCommon rigaDettaglioEvasione = new RigaDettaglioEvasioneCommon();
                RigaDettaglioEvasioneCommon rigaDettaglioEvasioneDoc = new RigaDettaglioEvasioneCommon();

                // The source detail's fulfilment entry is copied, renumbered to the new detail and
                // given the split quantity. When the source has no fulfilment entry, the new
                // detail gets none either.
                rigaDettaglioEvasione = DettaglioEvasione.Where(a => a.IdRiga == rigaCollo.IdRiga && a.NrDettaglio == rigaCollo.NrDettaglio && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazioneSplit).FirstOrDefault();
                if (rigaDettaglioEvasione != null)
                {
                    EntityMapper.Copy(rigaDettaglioEvasione, rigaDettaglioEvasioneDoc);
                    rigaDettaglioEvasioneDoc.NrDettaglioMovimentazione = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;
                    rigaDettaglioEvasioneDoc.QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
                    rigaDettaglioEvasioneDoc.QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;

                    DettaglioEvasione.Add(rigaDettaglioEvasioneDoc);
                }

                // The source detail gives up the split quantity. Example: 10 units with 4 carved
                // out leave 6, and the source's fulfilment entry is set to the same 6.
                // NrDettaglioMovimentazioneSplit must name an existing detail; a null result here
                // throws NullReferenceException.
                var rigaDocSplit = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRiga && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazioneSplit).FirstOrDefault();
                rigaDocSplit.QtaDettaglio -= rigaCollo.QtaDettaglio;
                rigaDocSplit.QtaDettaglioBase -= rigaCollo.QtaDettaglioBase;
                if (rigaDettaglioEvasione != null)
                {
                    rigaDettaglioEvasione.QtaDettaglio = rigaDocSplit.QtaDettaglio;
                    rigaDettaglioEvasione.QtaDettaglioBase = rigaDocSplit.QtaDettaglioBase;
                }


                // For rows that move between depots, the second-side detail (NrDettaglio 2) with
                // the same source number is split as well. Both sides then keep matching
                // quantities and matching lot, serial, variant and coordinate data.
                var rigaDoc = GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.IdRiga == rigaCollo.IdRiga).FirstOrDefault();
                if (rigaDoc != null && rigaDoc.Causale1_MovimentoDaDepositoADeposito)
                {
                    RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneSplit = new RigaDettaglioMovimentazioneBase();
                    RigaDettaglioMovimentazioneBase rigaCollodep2 = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRiga
                                                                                                        && a.NrDettaglio == 2
                                                                                                        && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazioneSplit).FirstOrDefault();

                    EntityMapper.Copy(rigaCollodep2, rigaDettaglioMovimentazioneSplit);

                    // Numbered from the highest NrDettaglio 2 number on the row, separately from
                    // the numbering on the first side.
                    var maxNrDettaglioMovimentazioneRigaSplit = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRiga && a.NrDettaglio == 2).Max(a => a.NrDettaglioMovimentazione);
                    rigaDettaglioMovimentazioneSplit.NrDettaglioMovimentazione = maxNrDettaglioMovimentazioneRigaSplit + 1;
                    if (rigaDettaglioMovimentazioneSplit.DettaglioFittizioDaImportazione)
                    {
                        rigaDettaglioMovimentazioneSplit.NrDettaglioMovCollegato = 0;
                    }
                    // The quantity and the tracking fields are taken from the new first-side
                    // detail, so both halves of the transfer describe the same split.
                    rigaDettaglioMovimentazioneSplit.QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
                    rigaDettaglioMovimentazioneSplit.QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;
                    rigaDettaglioMovimentazioneSplit.Anno = rigaDettaglioMovimentazione.Anno;
                    rigaDettaglioMovimentazioneSplit.IdLotto = rigaDettaglioMovimentazione.IdLotto;
                    rigaDettaglioMovimentazioneSplit.Lotto = rigaDettaglioMovimentazione.Lotto;
                    rigaDettaglioMovimentazioneSplit.IdMatricola = rigaDettaglioMovimentazione.IdMatricola;
                    rigaDettaglioMovimentazioneSplit.Matricola = rigaDettaglioMovimentazione.Matricola;
                    rigaDettaglioMovimentazioneSplit.IdVariante1 = rigaDettaglioMovimentazione.IdVariante1;
                    rigaDettaglioMovimentazioneSplit.Variante1 = rigaDettaglioMovimentazione.Variante1;
                    rigaDettaglioMovimentazioneSplit.IdVariante2 = rigaDettaglioMovimentazione.IdVariante2;
                    rigaDettaglioMovimentazioneSplit.Variante2 = rigaDettaglioMovimentazione.Variante2;
                    rigaDettaglioMovimentazioneSplit.IdVariante3 = rigaDettaglioMovimentazione.IdVariante3;
                    rigaDettaglioMovimentazioneSplit.Variante3 = rigaDettaglioMovimentazione.Variante3;
                    rigaDettaglioMovimentazioneSplit.Variante4 = rigaDettaglioMovimentazione.Variante4;
                    rigaDettaglioMovimentazioneSplit.IdVariante4 = rigaDettaglioMovimentazione.IdVariante4;
                    rigaDettaglioMovimentazioneSplit.Variante4 = rigaDettaglioMovimentazione.Variante4;
                    rigaDettaglioMovimentazioneSplit.IdVariante5 = rigaDettaglioMovimentazione.IdVariante5;
                    rigaDettaglioMovimentazioneSplit.Variante5 = rigaDettaglioMovimentazione.Variante5;
                    rigaDettaglioMovimentazioneSplit.IdCoordinataX = rigaDettaglioMovimentazione.IdCoordinataX;
                    rigaDettaglioMovimentazioneSplit.CoordinataX = rigaDettaglioMovimentazione.CoordinataX;
                    rigaDettaglioMovimentazioneSplit.IdCoordinataY = rigaDettaglioMovimentazione.IdCoordinataY;
                    rigaDettaglioMovimentazioneSplit.CoordinataY = rigaDettaglioMovimentazione.CoordinataY;
                    rigaDettaglioMovimentazioneSplit.IdCoordinataZ = rigaDettaglioMovimentazione.IdCoordinataZ;
                    rigaDettaglioMovimentazioneSplit.CoordinataZ = rigaDettaglioMovimentazione.CoordinataZ;
                    rigaDettaglioMovimentazioneSplit.IdCoordinataW = rigaDettaglioMovimentazione.IdCoordinataW;
                    rigaDettaglioMovimentazioneSplit.CoordinataW = rigaDettaglioMovimentazione.CoordinataW;
                    // NrDettaglioMovimentazioneLink ties the new second-side detail to the
                    // first-side detail created above.
                    rigaDettaglioMovimentazioneSplit.NrDettaglioMovimentazioneLink = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;

                    // The second-side source loses the same quantity that the first side gave up.
                    rigaCollodep2.QtaDettaglio = rigaCollodep2.QtaDettaglio - rigaCollo.QtaDettaglio;
                    rigaCollodep2.QtaDettaglioBase = rigaCollodep2.QtaDettaglioBase - rigaCollo.QtaDettaglioBase;

                    DettagliMovimentazione.Add(rigaDettaglioMovimentazioneSplit);

                    RigaDettaglioEvasioneCommon rigaDettaglioEvasione2 = new RigaDettaglioEvasioneCommon();
                    RigaDettaglioEvasioneCommon rigaDettaglioEvasioneDoc2 = new RigaDettaglioEvasioneCommon();

                    // The source's second-side fulfilment entry is first set to the reduced
                    // quantity and then copied. The copy is renumbered to the new detail and given
                    // the split quantity.
                    rigaDettaglioEvasione2 = DettaglioEvasione.Where(a => a.IdRiga == rigaCollo.IdRiga && a.NrDettaglio == rigaCollodep2.NrDettaglio && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazioneSplit).FirstOrDefault();
                    if (rigaDettaglioEvasione2 != null)
                    {
                        rigaDettaglioEvasione2.QtaDettaglio = rigaCollodep2.QtaDettaglio;
                        rigaDettaglioEvasione2.QtaDettaglioBase = rigaCollodep2.QtaDettaglioBase;

                        EntityMapper.Copy(rigaDettaglioEvasione2, rigaDettaglioEvasioneDoc2);
                        rigaDettaglioEvasioneDoc2.NrDettaglioMovimentazione = rigaDettaglioMovimentazioneSplit.NrDettaglioMovimentazione;
                        rigaDettaglioEvasioneDoc2.QtaDettaglio = rigaDettaglioMovimentazioneSplit.QtaDettaglio;
                        rigaDettaglioEvasioneDoc2.QtaDettaglioBase = rigaDettaglioMovimentazioneSplit.QtaDettaglioBase;

                        DettaglioEvasione.Add(rigaDettaglioEvasioneDoc2);
                    }
                }
            }
        }

        /// <summary>
        /// Metodo virtual che divide una riga documento quando richiesto dall'assegnazione colli
        /// </summary>
        public virtual void AggiungiRigaSplit(List<RigaDettaglioMovimentazionePackingListAssegnazione> DettagliMovimentazionePacking)
        {
            //righe documento non collo
            foreach (var rigaCollo in DettagliMovimentazionePacking.Where(a => !a.ArticoloCollo && a.IdRiga == -1))
            {
                // Each entry with IdRiga -1 names in IdRigaSplit a row to divide into two. If no
                // row has that IdRiga, the entry is skipped.
                RigaDocumentoPackingList rigaDocSplit = GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.IdRiga == rigaCollo.IdRigaSplit).FirstOrDefault();
                if (rigaDocSplit != null)
                {
                    //clono la riga padre
                    RigaDocumentoPackingList rigaDoc = (RigaDocumentoPackingList)GetRigheDocumento<RigaDocumentoPackingList>().CreateRow();
                    // The copy is taken before the original's quantities change, so the clone
                    // starts with the original weights. The fields listed by CampiEsclusiRiga are
                    // passed as exclusions, so the clone keeps its own identifiers, numbering and
                    // state.
                    EntityMapper.Copy(rigaDocSplit, rigaDoc, CampiEsclusiRiga());

                    //aggiorno le quantità delle righe
                    decimal qtaRiga = rigaDocSplit.Quantita;
                    // qtaRiga holds the quantity from before the split and serves as the divisor
                    // for both weight prorations below. The original then keeps quantity, base
                    // quantity and volume minus the entry's share.
                    rigaDocSplit.Quantita -= rigaCollo.QtaDettaglio;
                    rigaDocSplit.QuantitaBase -= rigaCollo.QtaDettaglioBase;
                    rigaDocSplit.Volume -= rigaCollo.Volume;

                    // Example: Quantita 10 and PesoNetto 50 with 4 moved out leaves the original
                    // with 6 and 50 / 10 * 6 = 30, while the clone gets 4 and 50 / 10 * 4 = 20. An
                    // original quantity of zero throws DivideByZeroException here.
                    rigaDocSplit.PesoNetto = rigaDocSplit.PesoNetto / qtaRiga * rigaDocSplit.Quantita;
                    rigaDocSplit.PesoLordo = rigaDocSplit.PesoLordo / qtaRiga * rigaDocSplit.Quantita;

                    rigaDoc.Quantita = rigaCollo.QtaDettaglio;
                    rigaDoc.QuantitaBase = rigaCollo.QtaDettaglioBase;
                    rigaDoc.Volume = rigaCollo.Volume;
                    rigaDoc.PesoNetto = rigaDoc.PesoNetto / qtaRiga * rigaDoc.Quantita;
                    rigaDoc.PesoLordo = rigaDoc.PesoLordo / qtaRiga * rigaDoc.Quantita;

                    // The second Add argument is the original's NumeroRiga plus one, for example 3
                    // when the original is row 2.
                    GetRigheDocumento<RigaDocumentoPackingList>().Add(rigaDoc, rigaDocSplit.NumeroRiga + 1);

                    //clono il dettaglio movimentazione passato padre non collo con collo
                    RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione = new RigaDettaglioMovimentazioneBase();
                    // Starts the new row's movement detail as a copy of the assignment entry.
                    EntityMapper.Copy(rigaCollo, rigaDettaglioMovimentazione);

                    var maxNrDettaglioMovimentazioneRigaSplit = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRigaSplit).Max(a => a.NrDettaglioMovimentazione);
                    // The copied detail moves to the new row as its first detail, with
                    // NrDettaglioMovOriginale reset to 0.
                    rigaDettaglioMovimentazione.IdRiga = rigaDoc.IdRiga;
                    rigaDettaglioMovimentazione.NrDettaglioMovimentazione = 1;
                    rigaDettaglioMovimentazione.NrDettaglioMovOriginale = 0;

                    DettagliMovimentazione.Add(rigaDettaglioMovimentazione);


                    //clono il dettaglio evasione
                    RigaDettaglioEvasioneCommon rigaDettaglioEvasione = new RigaDettaglioEvasioneCommon();
                    RigaDettaglioEvasioneCommon rigaDettaglioEvasioneDoc = new RigaDettaglioEvasioneCommon();

                    // The fulfilment entry is looked up on the original row using the entry's own
                    // NrDettaglio and NrDettaglioMovimentazione. A copy is attached to the new row
                    // with the moved quantity.
                    rigaDettaglioEvasione = DettaglioEvasione.Where(a => a.IdRiga == rigaCollo.IdRigaSplit && a.NrDettaglio == rigaCollo.NrDettaglio && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazione).FirstOrDefault();
                    if (rigaDettaglioEvasione != null)
                    {
                        EntityMapper.Copy(rigaDettaglioEvasione, rigaDettaglioEvasioneDoc);
                        rigaDettaglioEvasioneDoc.IdRiga = rigaDoc.IdRiga;
                        rigaDettaglioEvasioneDoc.NrDettaglioMovimentazione = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;
                        rigaDettaglioEvasioneDoc.QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
                        rigaDettaglioEvasioneDoc.QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;

                        DettaglioEvasione.Add(rigaDettaglioEvasioneDoc);
                    }

                    //aggiorno la riga documento inferiore
                    var rigaFiglio = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRigaSplit && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazione).FirstOrDefault();
                    rigaFiglio.QtaDettaglio -= rigaCollo.QtaDettaglio;
                    rigaFiglio.QtaDettaglioBase -= rigaCollo.QtaDettaglioBase;
                    if (rigaDettaglioEvasione != null)
                    {
                        rigaDettaglioEvasione.QtaDettaglio = rigaFiglio.QtaDettaglio;
                        rigaDettaglioEvasione.QtaDettaglioBase = rigaFiglio.QtaDettaglioBase;
                    }

                    //clono il dettaglio movimentazione dep2

                    if (rigaDoc.Causale1_MovimentoDaDepositoADeposito)
                    {
                        // Depot-to-depot rows, tested on the clone, get the same treatment for
                        // their NrDettaglio 2 detail and its fulfilment entry. The detail is
                        // copied to the new row as detail 1 with the moved quantity, and the
                        // original's second-side detail is then reduced.
                        RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazionedep2 = new RigaDettaglioMovimentazioneBase();
                        RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazionedep2Split = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRigaSplit && a.NrDettaglio == 2 && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazione).FirstOrDefault();

                        EntityMapper.Copy(rigaDettaglioMovimentazionedep2Split, rigaDettaglioMovimentazionedep2);

                        var maxNrDettaglioMovimentazioneRigaSplit2 = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRigaSplit && a.NrDettaglio == 2).Max(a => a.NrDettaglioMovimentazione);
                        rigaDettaglioMovimentazionedep2.IdRiga = rigaDoc.IdRiga;
                        rigaDettaglioMovimentazionedep2.NrDettaglioMovimentazione = 1;
                        rigaDettaglioMovimentazionedep2.NrDettaglioMovOriginale = 0;
                        rigaDettaglioMovimentazionedep2.QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
                        rigaDettaglioMovimentazionedep2.QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;

                        DettagliMovimentazione.Add(rigaDettaglioMovimentazionedep2);


                        //clono il dettaglio evasione
                        RigaDettaglioEvasioneCommon rigaDettaglioEvasionedoc2 = new RigaDettaglioEvasioneCommon();
                        RigaDettaglioEvasioneCommon rigaDettaglioEvasionedocSplit2 = new RigaDettaglioEvasioneCommon();

                        // The second-side fulfilment entry of the original is copied onto the new
                        // row only if it exists.
                        rigaDettaglioEvasionedoc2 = DettaglioEvasione.Where(a => a.IdRiga == rigaCollo.IdRigaSplit && a.NrDettaglio == 2 && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazione).FirstOrDefault();
                        if (rigaDettaglioEvasionedoc2 != null)
                        {
                            EntityMapper.Copy(rigaDettaglioEvasionedoc2, rigaDettaglioEvasionedocSplit2);
                            rigaDettaglioEvasionedocSplit2.IdRiga = rigaDoc.IdRiga;
                            rigaDettaglioEvasionedocSplit2.NrDettaglioMovimentazione = rigaDettaglioMovimentazionedep2.NrDettaglioMovimentazione;
                            rigaDettaglioEvasionedocSplit2.QtaDettaglio = rigaDettaglioMovimentazionedep2.QtaDettaglio;
                            rigaDettaglioEvasionedocSplit2.QtaDettaglioBase = rigaDettaglioMovimentazionedep2.QtaDettaglioBase;

                            DettaglioEvasione.Add(rigaDettaglioEvasionedocSplit2);
                        }


                        //aggiorno la riga documento inferiore
                        var rigaFiglioDep2 = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRigaSplit && a.NrDettaglio == 2 && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazione).FirstOrDefault();
                        // Reduces the original's second-side detail by the moved quantity and
                        // mirrors the result onto its fulfilment entry.
                        rigaFiglioDep2.QtaDettaglio -= rigaCollo.QtaDettaglio;
                        rigaFiglioDep2.QtaDettaglioBase -= rigaCollo.QtaDettaglioBase;
                        if (rigaDettaglioEvasionedoc2 != null)
                        {
                            rigaDettaglioEvasionedoc2.QtaDettaglio = rigaFiglioDep2.QtaDettaglio;
                            rigaDettaglioEvasionedoc2.QtaDettaglioBase = rigaFiglioDep2.QtaDettaglioBase;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Metodo che aggiorna i dettagli movimentazione con i dati dell'assegnazione colli
        /// </summary>
        public virtual void AggiornaDettagli(AssegnazioneColliResult result)
        {
            // Writes assignment results onto existing details. Entries numbered -1 are skipped,
            // and any entry with no detail matching IdRiga, NrDettaglio and
            // NrDettaglioMovimentazione is ignored.
            foreach (var rigaCollo in result.DettagliMovimentazione.Where(a => a.NrDettaglioMovimentazione != -1))
            {
                var dettaglioMovimentazione = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRiga && a.NrDettaglio == rigaCollo.NrDettaglio && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazione).FirstOrDefault();
                if (dettaglioMovimentazione != null)
                {
                    dettaglioMovimentazione.Anno = rigaCollo.Anno;
                    dettaglioMovimentazione.IdLotto = rigaCollo.IdLotto;
                    dettaglioMovimentazione.Lotto = rigaCollo.Lotto;
                    dettaglioMovimentazione.IdMatricola = rigaCollo.IdMatricola;
                    dettaglioMovimentazione.Matricola = rigaCollo.Matricola;
                    dettaglioMovimentazione.IdVariante1 = rigaCollo.IdVariante1;
                    dettaglioMovimentazione.Variante1 = rigaCollo.Variante1;
                    dettaglioMovimentazione.IdVariante2 = rigaCollo.IdVariante2;
                    dettaglioMovimentazione.Variante2 = rigaCollo.Variante2;
                    dettaglioMovimentazione.IdVariante3 = rigaCollo.IdVariante3;
                    dettaglioMovimentazione.Variante3 = rigaCollo.Variante3;
                    dettaglioMovimentazione.Variante4 = rigaCollo.Variante4;
                    dettaglioMovimentazione.IdVariante4 = rigaCollo.IdVariante4;
                    dettaglioMovimentazione.Variante4 = rigaCollo.Variante4;
                    dettaglioMovimentazione.IdVariante5 = rigaCollo.IdVariante5;
                    dettaglioMovimentazione.Variante5 = rigaCollo.Variante5;
                    dettaglioMovimentazione.IdCoordinataX = rigaCollo.IdCoordinataX;
                    dettaglioMovimentazione.CoordinataX = rigaCollo.CoordinataX;
                    dettaglioMovimentazione.IdCoordinataY = rigaCollo.IdCoordinataY;
                    dettaglioMovimentazione.CoordinataY = rigaCollo.CoordinataY;
                    dettaglioMovimentazione.IdCoordinataZ = rigaCollo.IdCoordinataZ;
                    dettaglioMovimentazione.CoordinataZ = rigaCollo.CoordinataZ;
                    dettaglioMovimentazione.IdCoordinataW = rigaCollo.IdCoordinataW;
                    dettaglioMovimentazione.CoordinataW = rigaCollo.CoordinataW;
                    dettaglioMovimentazione.ColloFiglio = rigaCollo.ColloFiglio;
                    dettaglioMovimentazione.ColloPadre = rigaCollo.ColloPadre;
                    dettaglioMovimentazione.DettaglioFittizioDaImportazione = rigaCollo.DettaglioFittizioDaImportazione;

                    // Quantities are overwritten with the assignment's values, not added to the
                    // existing ones.
                    dettaglioMovimentazione.QtaDettaglio = rigaCollo.QtaDettaglio;
                    dettaglioMovimentazione.QtaDettaglioBase = rigaCollo.QtaDettaglioBase;

                    // For depot-to-depot rows, the NrDettaglio 2 detail with the same number
                    // receives the same tracking data, links and quantities, so both sides stay
                    // equal.
                    var rigaDoc = GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.IdRiga == rigaCollo.IdRiga).FirstOrDefault();
                    if (rigaDoc != null && rigaDoc.Causale1_MovimentoDaDepositoADeposito)
                    {
                        var dettaglioMovimentazioneDep2 = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRiga && a.NrDettaglio == 2 && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazione).FirstOrDefault();
                        if (dettaglioMovimentazioneDep2 != null)
                        {
                            dettaglioMovimentazioneDep2.Anno = rigaCollo.Anno;
                            dettaglioMovimentazioneDep2.IdLotto = rigaCollo.IdLotto;
                            dettaglioMovimentazioneDep2.Lotto = rigaCollo.Lotto;
                            dettaglioMovimentazioneDep2.IdMatricola = rigaCollo.IdMatricola;
                            dettaglioMovimentazioneDep2.Matricola = rigaCollo.Matricola;
                            dettaglioMovimentazioneDep2.IdVariante1 = rigaCollo.IdVariante1;
                            dettaglioMovimentazioneDep2.Variante1 = rigaCollo.Variante1;
                            dettaglioMovimentazioneDep2.IdVariante2 = rigaCollo.IdVariante2;
                            dettaglioMovimentazioneDep2.Variante2 = rigaCollo.Variante2;
                            dettaglioMovimentazioneDep2.IdVariante3 = rigaCollo.IdVariante3;
                            dettaglioMovimentazioneDep2.Variante3 = rigaCollo.Variante3;
                            dettaglioMovimentazioneDep2.Variante4 = rigaCollo.Variante4;
                            dettaglioMovimentazioneDep2.IdVariante4 = rigaCollo.IdVariante4;
                            dettaglioMovimentazioneDep2.Variante4 = rigaCollo.Variante4;
                            dettaglioMovimentazioneDep2.IdVariante5 = rigaCollo.IdVariante5;
                            dettaglioMovimentazioneDep2.Variante5 = rigaCollo.Variante5;
                            dettaglioMovimentazioneDep2.IdCoordinataX = rigaCollo.IdCoordinataX;
                            dettaglioMovimentazioneDep2.CoordinataX = rigaCollo.CoordinataX;
                            dettaglioMovimentazioneDep2.IdCoordinataY = rigaCollo.IdCoordinataY;
                            dettaglioMovimentazioneDep2.CoordinataY = rigaCollo.CoordinataY;
                            dettaglioMovimentazioneDep2.IdCoordinataZ = rigaCollo.IdCoordinataZ;
                            dettaglioMovimentazioneDep2.CoordinataZ = rigaCollo.CoordinataZ;
                            dettaglioMovimentazioneDep2.IdCoordinataW = rigaCollo.IdCoordinataW;
                            dettaglioMovimentazioneDep2.CoordinataW = rigaCollo.CoordinataW;
                            dettaglioMovimentazioneDep2.ColloFiglio = rigaCollo.ColloFiglio;
                            dettaglioMovimentazioneDep2.ColloPadre = rigaCollo.ColloPadre;
                            dettaglioMovimentazioneDep2.DettaglioFittizioDaImportazione = rigaCollo.DettaglioFittizioDaImportazione;

                            dettaglioMovimentazioneDep2.QtaDettaglio = rigaCollo.QtaDettaglio;
                            dettaglioMovimentazioneDep2.QtaDettaglioBase = rigaCollo.QtaDettaglioBase;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Metodo che aggiorna i dettagli movimentazione con i dati della manutenzione colli
        /// </summary>
        public virtual void AggiornaDettagliDaManutenzione(ManutenzioneColliResult result)
        {
            // Maintenance results change only the collo links and quantities of matching details.
            // Entries numbered -1 or without a match are ignored.
            foreach (var rigaCollo in result.DettagliMovimentazionePacking.Where(a => a.NrDettaglioMovimentazione != -1))
            {
                var dettaglioMovimentazione = DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRiga && a.NrDettaglio == rigaCollo.NrDettaglio && a.NrDettaglioMovimentazione == rigaCollo.NrDettaglioMovimentazione).FirstOrDefault();
                if (dettaglioMovimentazione != null)
                {
                    dettaglioMovimentazione.ColloFiglio = rigaCollo.ColloFiglio;
                    dettaglioMovimentazione.ColloPadre = rigaCollo.ColloPadre;
                    dettaglioMovimentazione.QtaDettaglio = rigaCollo.QtaDettaglio;
                    dettaglioMovimentazione.QtaDettaglioBase = rigaCollo.QtaDettaglioBase;
                }
            }
        }

        /// <summary>
        /// Metodo per eliminare righe dalla manutenzione collo
        /// </summary>
        /// <param name="result"></param>
        public virtual void EliminaRigheCollo(ManutenzioneColliResult result)
        {
            // Handles every listed row id that still exists. An unknown id is skipped, and a
            // repeated id counts only once because its second lookup finds nothing.
            foreach (int idRigaDaEliminare in result.RigheColliDaEliminare)
            {
                var rigaCollo = GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.IdRiga == idRigaDaEliminare).FirstOrDefault();

                if (rigaCollo != null)
                {
                    // The collo row leaves the collection first. Its linked rows of any type
                    // (Nessuno) are then removed recursively, its details are cleared, and the
                    // collo count drops by one.
                    RigheDocumento.Remove(rigaCollo);
                    EliminaRigheCollegate(rigaCollo.IdRiga, TipoRigaDocumento.Nessuno);
                    CancellaDettagliMovimentazione(rigaCollo);
                    TotaleNumeroColli--;
                }
            }
        }

        protected override bool CheckPresenzaCoordinate(RigaDocumentoDettagliata riga)
        {
            // Open documents skip the coordinate check entirely. Every other state defers to the
            // base rule.
            return StatoDocumento == StatoPackingList.Aperto ? true : base.CheckPresenzaCoordinate(riga);
        }

        #region Validazioni

        protected override void OnIsValid(MessageList messageList)
        {
            // Base checks always run. The rules below apply only to Added or Modified entities,
            // and other states add no messages here.
            base.OnIsValid(messageList);

            switch (EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    // Blocks a save when there are no rows, or when every row is a Costo or
                    // Nessuno row.
                    if (GetRigheDocumento().Count == 0 || GetRigheDocumento<RigaDocumentoPackingList>().Count(a => a.TipoRiga != TipoRigaDocumento.Costo && a.TipoRiga != TipoRigaDocumento.Nessuno) == 0)
                    {
                        messageList.Add(new MessageItem("Non è possibile salvare il Packing List in quanto non sono presenti righe", -1, MessageType.Error));
                    }

                    RowValidations righeValidations = new RowValidations();
                    // Collo rows are exempt from the customer match. The rule is registered only
                    // when the header has a customer.
                    if (IdAnagrafica != 0)
                    {
                        righeValidations.Add(new RowValidation<RigaDocumentoPackingList>
                        {
                            Predicate = a => a.IdAnagrafica != IdAnagrafica && !a.ArticoloCollo,
                            Message = (row, pos) => new MessageItem("Riga: {0} - Il cliente non coincide con quello principale", -1, MessageType.Error, new string[] { pos })
                        });
                    }

                    // Rows with address 0 and collo rows are exempt. The rule is registered only
                    // when the header has an address.
                    if (IndirizzoMerce != 0)
                    {
                        righeValidations.Add(new RowValidation<RigaDocumentoPackingList>
                        {
                            Predicate = a => a.IndirizzoMerce != IndirizzoMerce && a.IndirizzoMerce != 0 && !a.ArticoloCollo,
                            Message = (row, pos) => new MessageItem("Riga: {0} - L'indirizzo merce non coincide con quello principale", -1, MessageType.Error, new string[] { pos })
                        });
                    }

                    // Warehouse rows other than Costo, Collo, Nota and Servizio need a main
                    // reason, and the next rule requires a starting depot for the same rows.
                    righeValidations.Add(new RowValidation<RigaDocumentoPackingList>
                    {
                        Predicate = a => a.TipoRiga != TipoRigaDocumento.Costo && a.TipoRiga != TipoRigaDocumento.Collo && a.TipoRiga != TipoRigaDocumento.Nota && a.TipoRiga != TipoRigaDocumento.Servizio && string.IsNullOrWhiteSpace(a.Causale1) && a.IsRigaDiMagazzino,
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la causale principale", -1, MessageType.Error, new string[] { pos })
                    });

                    righeValidations.Add(new RowValidation<RigaDocumentoPackingList>
                    {
                        Predicate = a => a.TipoRiga != TipoRigaDocumento.Costo && a.TipoRiga != TipoRigaDocumento.Collo && a.TipoRiga != TipoRigaDocumento.Nota && a.TipoRiga != TipoRigaDocumento.Servizio && string.IsNullOrWhiteSpace(a.Deposito1) && a.IsRigaDiMagazzino,
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il deposito di partenza", -1, MessageType.Error, new string[] { pos })
                    });

                    // Runs the collected row rules over the collection. Each message receives the
                    // row position as its placeholder value.
                    GetRigheDocumento<RigaDocumentoPackingList>().CheckValidationRules(righeValidations, messageList);

                    RowValidationsDettagli dettagliValidations = new RowValidationsDettagli();

                    // Lot- or serial-managed items need Causale1, and also Causale2 when Causale1
                    // moves goods between depots. Here && binds tighter than ||.
                    dettagliValidations.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                    {
                        Predicate = a => (a.GestitoMatricole || a.GestitoLotti) && (string.IsNullOrWhiteSpace(a.Causale1) || a.Causale1_MovimentoDaDepositoADeposito && string.IsNullOrWhiteSpace(a.Causale2)),
                        Message = (row) => new MessageItem("L'articolo {0} è gestito a dettagli: impostare causale e deposito sulla riga {1}", -1, MessageType.Error, new string[] { row.Articolo, row.NumeroRiga.ToString() })
                    });

                    // Checks the detail rules against the base's righeDettagliate, adding to the
                    // same message list.
                    CheckValidationRules(dettagliValidations, messageList, righeDettagliate);
                    break;
            }

        }

        #endregion

        #region Metodi Privati, Funzioni che non modificano lo stato dell'entity

        /// <summary>
        /// Field names that AggiungiRigaSplit leaves out when cloning a row, so the clone keeps the
        /// identity, numbering and state it had when it was created.
        /// </summary>
        private List<string> CampiEsclusiRiga()
        {
            return new List<string>()
            {
                "IdDocumento", "IdRiga", "NumeroRiga", "EntityState", "State"
            };
        }

        #endregion

        #endregion
    }
}
