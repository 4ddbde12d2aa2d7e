/*
 * Holds a set of settings on an entity derived from AbstractActionViewEntity: Boolean flags,
 * strings, dates, integers and one enum value. Most properties keep a private backing field. Their
 * setter raises a changing notification, stores the value, then raises a changed notification, and
 * does nothing when the new value equals the old one. The notification names come from nameof on
 * the same-named members of FlussiDocFinanceEntityInfo, so each is just the plain property name. A
 * few auto-properties raise no notifications, and the members without DataMember are not part of
 * the data contract.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    /// <summary>
    /// With DataContract on the class, DataContractSerializer writes only the members marked
    /// DataMember, under the EntityHelper.NAMESPACE contract namespace. TabellaScadenzeAperte and
    /// NumeroRigaCF are therefore not carried across.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class FlussiDocFinanceEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Adds no setup of its own, so each backing field starts at its type default until a
        /// caller or the serializer sets it: flags false, strings null, numbers 0, dates
        /// DateTime.MinValue and TipoOperazione the value 0 of its enum.
        /// </summary>
        public FlussiDocFinanceEntity() : base()
        {
            
        }

        /// <summary>
        /// Override of the base validation hook that adds nothing to messageList. No combination of
        /// these values, including null strings or unset dates, produces a message from this
        /// override.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #region Proprietà

        /// <summary>
        /// The getter returns the backing field. The setter does work only when the assigned value
        /// differs from the stored one.
        /// </summary>
        [DataMember()]
        public Boolean PianoDeiConti
        {
            get { return mPianoDeiConti; }
            set {
                // Guard against no-op writes: assigning the current value again raises neither
                // notification. Setting true twice in a row therefore produces one
                // changing/changed pair, not two.
                if (mPianoDeiConti != value)
                {
                    // The order of these three statements matters. The changing notification fires
                    // while the field still holds the old value, and the changed notification
                    // fires after the new value is stored, so a handler reading the property sees
                    // old then new. nameof(...PianoDeiConti) is evaluated at compile time to the
                    // string "PianoDeiConti".
                    RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.PianoDeiConti)); mPianoDeiConti = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.PianoDeiConti));
                }
            }
        }
        private Boolean mPianoDeiConti;

        [DataMember()]
        public Boolean AnagraficaClienti
        {
            get { return mAnagraficaClienti; }
            set { if(mAnagraficaClienti != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.AnagraficaClienti)); mAnagraficaClienti = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.AnagraficaClienti)); }}
        }
        private Boolean mAnagraficaClienti;

        [DataMember()]
        public Boolean AnagraficaFornitori
        {
            get { return mAnagraficaFornitori; }
            set { if(mAnagraficaFornitori != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.AnagraficaFornitori)); mAnagraficaFornitori = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.AnagraficaFornitori)); }}
        }
        private Boolean mAnagraficaFornitori;

        [DataMember()]
        public Boolean ScadenzeAperte
        {
            get { return mScadenzeAperte; }
            set { if(mScadenzeAperte != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.ScadenzeAperte)); mScadenzeAperte = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.ScadenzeAperte)); }}
        }
        private Boolean mScadenzeAperte;

        [DataMember()]
        public Boolean ScadenzePrevisionali
        {
            get { return mScadenzePrevisionali; }
            set { if(mScadenzePrevisionali != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.ScadenzePrevisionali)); mScadenzePrevisionali = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.ScadenzePrevisionali)); }}
        }
        private Boolean mScadenzePrevisionali;

        [DataMember()]
        public Boolean ScadenzeProvvisorie
        {
            get { return mScadenzeProvvisorie; }
            set { if(mScadenzeProvvisorie != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.ScadenzeProvvisorie)); mScadenzeProvvisorie = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.ScadenzeProvvisorie)); }}
        }
        private Boolean mScadenzeProvvisorie;

        [DataMember()]
        public Boolean EsportazioneParziale
        {
            get { return mEsportazioneParziale; }
            set { if(mEsportazioneParziale != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.EsportazioneParziale)); mEsportazioneParziale = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.EsportazioneParziale)); }}
        }
        private Boolean mEsportazioneParziale;

        /// <summary>
        /// Same guard and the same changing, assign, changed sequence, spread over separate lines.
        /// </summary>
        [DataMember()]
        public Boolean ImportaMovimenti
        {
            get
            {
                return mImportaMovimenti;
            }
            set
            {
                if (mImportaMovimenti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.ImportaMovimenti));
                    mImportaMovimenti = value;
                    RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.ImportaMovimenti));
                }
            }
        }
        private Boolean mImportaMovimenti;

        /// <summary>
        /// Text properties compare with the string != operator, which is ordinal value equality.
        /// Equal text held in a different instance raises nothing, while null and "" count as
        /// different, so changing null to "" raises a full notification pair. No trimming or length
        /// check is done.
        /// </summary>
        [DataMember()]
        public String RatingDefaultFornitoriDF
        {
            get { return mRatingDefaultFornitoriDF; }
            set { if(mRatingDefaultFornitoriDF != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.RatingDefaultFornitoriDF)); mRatingDefaultFornitoriDF = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.RatingDefaultFornitoriDF)); }}
        }
        private String mRatingDefaultFornitoriDF;

        [DataMember()]
        public String RatingDefaultClientiDF
        {
            get { return mRatingDefaultClientiDF; }
            set { if(mRatingDefaultClientiDF != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.RatingDefaultClientiDF)); mRatingDefaultClientiDF = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.RatingDefaultClientiDF)); }}
        }
        private String mRatingDefaultClientiDF;

        [DataMember()]
        public String VoceFinanziariaDefaultFornitoriDF
        {
            get { return mVoceFinanziariaDefaultFornitoriDF; }
            set { if(mVoceFinanziariaDefaultFornitoriDF != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.VoceFinanziariaDefaultFornitoriDF)); mVoceFinanziariaDefaultFornitoriDF = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.VoceFinanziariaDefaultFornitoriDF)); }}
        }
        private String mVoceFinanziariaDefaultFornitoriDF;

        [DataMember()]
        public String VoceFinanziariaDefaultClientiDF
        {
            get { return mVoceFinanziariaDefaultClientiDF; }
            set { if(mVoceFinanziariaDefaultClientiDF != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.VoceFinanziariaDefaultClientiDF)); mVoceFinanziariaDefaultClientiDF = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.VoceFinanziariaDefaultClientiDF)); }}
        }
        private String mVoceFinanziariaDefaultClientiDF;

        /// <summary>
        /// Stored exactly as given: the setter does not check that the text is a usable file name
        /// or that any file exists.
        /// </summary>
        [DataMember()]
        public String NomeFileAnagrafiche
        {
            get { return mNomeFileAnagrafiche; }
            set { if(mNomeFileAnagrafiche != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.NomeFileAnagrafiche)); mNomeFileAnagrafiche = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.NomeFileAnagrafiche)); }}
        }
        private String mNomeFileAnagrafiche;

        [DataMember()]
        public String NomeFileScadenziario 
        { 
            get { return mNomeFileScadenziario; } 
            set { if(mNomeFileScadenziario != value) 
                { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.NomeFileScadenziario)); mNomeFileScadenziario = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.NomeFileScadenziario)); } } 
        }
        private String mNomeFileScadenziario;

        [DataMember()]
        public String NomeFileMovimenti { 
            get { return mNomeFileMovimenti; } 
            set { if(mNomeFileMovimenti != value) 
                { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.NomeFileMovimenti)); mNomeFileMovimenti = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.NomeFileMovimenti)); } } 
        }
        private String mNomeFileMovimenti;

        /// <summary>
        /// Kept as raw text with no path normalization. Values that differ only by letter case or a
        /// trailing separator are treated as different and raise notifications.
        /// </summary>
        [DataMember()]
        public String PathInterscambio { 
            get { return mPathInterscambio; } 
            set { if(mPathInterscambio != value) 
                { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.PathInterscambio)); mPathInterscambio = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.PathInterscambio)); } } }

        private String mPathInterscambio;

        [DataMember()]
        public Boolean Valide { 
            get { return mValide; } 
            set { if(mValide != value) 
                { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.Valide)); mValide = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.Valide)); } } 
        }
        private Boolean mValide;

        [DataMember()]
        public Boolean UltimeModifiche { 
            get { return mUltimeModifiche; } 
            set { if(mUltimeModifiche != value) 
                { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.UltimeModifiche)); mUltimeModifiche = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.UltimeModifiche)); } } 
        }
        private Boolean mUltimeModifiche;

        /// <summary>
        /// DateTime != compares ticks only and ignores Kind. Assigning the same ticks with a
        /// different Kind, for example Utc instead of Local, raises nothing and leaves the old Kind
        /// in the field. Until set, the value is DateTime.MinValue.
        /// </summary>
        [DataMember()]
        public DateTime DataUltimaImportazionePDC 
        { get { return mDataUltimaImportazionePDC; } 
            set { if(mDataUltimaImportazionePDC != value) 
                { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.DataUltimaImportazionePDC)); mDataUltimaImportazionePDC = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.DataUltimaImportazionePDC)); } } 
        }
        private DateTime mDataUltimaImportazionePDC;

        /// <summary>
        /// Same DateTime comparison rules as DataUltimaImportazionePDC.
        /// </summary>
        [DataMember()]
        public DateTime DataUltimaImportazioneAC 
        { get { return mDataUltimaImportazioneAC; } 
            set { if(mDataUltimaImportazioneAC != value) 
                { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.DataUltimaImportazioneAC)); mDataUltimaImportazioneAC = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.DataUltimaImportazioneAC)); } } 
        }
        private DateTime mDataUltimaImportazioneAC;

        /// <summary>
        /// Same DateTime comparison rules as DataUltimaImportazionePDC.
        /// </summary>
        [DataMember()]
        public DateTime DataUltimaImportazioneAF 
        { get { return mDataUltimaImportazioneAF; } 
            set { if(mDataUltimaImportazioneAF != value) 
                { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.DataUltimaImportazioneAF)); mDataUltimaImportazioneAF = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.DataUltimaImportazioneAF)); } } 
        }
        private DateTime mDataUltimaImportazioneAF;

        [DataMember()]
        public String CodAzienda
        {
            get { return mCodAzienda; }
            set { if(mCodAzienda != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.CodAzienda)); mCodAzienda = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.CodAzienda)); }}
        }
        private string mCodAzienda;

        [DataMember()]
        public String CodIsoValutaBase
        {
            get { return mCodIsoValutaBase; }
            set { if(mCodIsoValutaBase != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.CodIsoValutaBase)); mCodIsoValutaBase = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.CodIsoValutaBase)); }}
        }
        private string mCodIsoValutaBase;

        /// <summary>
        /// Unlike the properties above, this is an auto-property, so assigning it raises no change
        /// notifications. Its Column attribute carries the name "PrecCambio", which differs from
        /// the property name.
        /// </summary>
        [DataMember()]
        [Column(Name = "PrecCambio")]
        public short PrecisioneCambio
        {
            get;
            set;
        }

        /// <summary>
        /// Auto-property with no notifications. Its Column attribute carries "CodProprietaDF", a
        /// name unrelated to the property name, so a rename here does not touch that string.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodProprietaDF")]
        public string ProprietaPrimaNotaDF
        {
            get;
            set;
        }

        /// <summary>
        /// A non-nullable DateTime, so "not set" can only be recognized by comparing with
        /// DateTime.MinValue, the value it holds until assigned.
        /// </summary>
        [DataMember()]
        public DateTime EscludiDaCashFlowDocPrimaDi
        {
            get { return mEscludiDaCashFlowDocPrimaDi; }
            set
            {
                if (mEscludiDaCashFlowDocPrimaDi != value)
                { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.EscludiDaCashFlowDocPrimaDi)); mEscludiDaCashFlowDocPrimaDi = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.EscludiDaCashFlowDocPrimaDi)); }
            }
        }
        private DateTime mEscludiDaCashFlowDocPrimaDi;

        [DataMember()]
        public String PagamentoCashFlow
        {
            get { return mPagamentoCashFlow; }
            set { if(mPagamentoCashFlow != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.PagamentoCashFlow)); mPagamentoCashFlow = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.PagamentoCashFlow)); }}
        }
        private String mPagamentoCashFlow;

        /// <summary>
        /// Enum values compare by their underlying number. The setter stores any value of the
        /// underlying type, including numbers matching no named member, because nothing here checks
        /// Enum.IsDefined.
        /// </summary>
        [DataMember()]
        public TipoOperazioneDocFinance TipoOperazione
        {
            get { return mTipoOperazione; }
            set { if(mTipoOperazione != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.TipoOperazione)); mTipoOperazione = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.TipoOperazione)); }}
        }
        private TipoOperazioneDocFinance mTipoOperazione;

        [DataMember()]
        public String UtenteLoginDF
        {
            get { return mUtenteLoginDF; }
            set { if(mUtenteLoginDF != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.UtenteLoginDF)); mUtenteLoginDF = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.UtenteLoginDF)); }}
        }
        private String mUtenteLoginDF;

        [DataMember()]
        public Boolean ElaboraScarti
        {
            get { return mElaboraScarti; }
            set { if (mElaboraScarti != value) { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.ElaboraScarti)); mElaboraScarti = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.ElaboraScarti)); } }
        }
        private Boolean mElaboraScarti;

        /// <summary>
        /// Plain Int32 with no range check: 0, the default, and negative values are stored as
        /// given.
        /// </summary>
        [DataMember()]
        public Int32 AnnoCogeUltimaImp
        {
            get { return mAnnoCogeUltimaImp; }
            set { if (mAnnoCogeUltimaImp != value) { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.AnnoCogeUltimaImp)); mAnnoCogeUltimaImp = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.AnnoCogeUltimaImp)); } }
        }
        private Int32 mAnnoCogeUltimaImp;

        [DataMember()]
        public Int32 UltimoRitornoCogeImportato
        {
            get { return mUltimoRitornoCogeImportato; }
            set { if (mUltimoRitornoCogeImportato != value) { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.UltimoRitornoCogeImportato)); mUltimoRitornoCogeImportato = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.UltimoRitornoCogeImportato)); } }
        }
        private Int32 mUltimoRitornoCogeImportato;

        /// <summary>
        /// Int16, so it can hold -32768 to 32767. A caller narrowing a wider number with an
        /// unchecked cast such as (short)40000 passes -25536 to this setter.
        /// </summary>
        [DataMember()]
        public Int16 TipologiaPagamentoAperture
        {
            get { return mTipologiaPagamentoAperture; }
            set { if (mTipologiaPagamentoAperture != value) { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.TipologiaPagamentoAperture)); mTipologiaPagamentoAperture = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.TipologiaPagamentoAperture)); } }
        }
        private Int16 mTipologiaPagamentoAperture;

        [DataMember()]
        public String CodContoSplitPayment
        {
            get { return mCodContoSplitPayment; }
            set { if (mCodContoSplitPayment != value) { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.CodContoSplitPayment)); mCodContoSplitPayment = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.FlussiDocFinanceEntityInfo.CodContoSplitPayment)); } }
        }
        private String mCodContoSplitPayment;

        /// <summary>
        /// Not a DataMember, so DataContractSerializer leaves it out and it holds its default after
        /// deserialization. As an auto-property it also raises no notifications.
        /// </summary>
        public TempTable TabellaScadenzeAperte { get; set; }

        /// <summary>
        /// Part of the data contract but an auto-property. It is serialized, yet assigning it
        /// raises no changing/changed pair, so listeners of the base notifications are not told of
        /// updates.
        /// </summary>
        [DataMember()]
        public Boolean AbilitaDateValidita { get; set; }

        /// <summary>
        /// Same as AbilitaDateValidita: serialized, false by default, no notifications when
        /// assigned.
        /// </summary>
        [DataMember()]
        public Boolean NoteSuCommentoDF { get; set; }

        /// <summary>
        /// Counter the export appends to the key of the cash-flow rows of one expiry (1, 2, ...);
        /// the engine's working state only, so it is not a [DataMember].
        /// </summary>
        public Int32 NumeroRigaCF { get; set; }

        #endregion

    }
}
