/*
 * Holds the filters, options and shipment inputs for a document-morphing run, on top of
 * DocumentMorphingEntity. Most properties store into a private field and call
 * RaiseNotifyPropertyChanging before the write and RaiseNotifyPropertyChanged after it, but only
 * when the new value differs. The origin type is pinned to OffertaDiVendita, while the destination
 * type is freely set. The Input totals are kept in step with edits to
 * RigaSimulazioneDocumentoPicking rows through CalcolaTotaleImballaggio, which needs each change
 * reported together with the row's old value. The two transformation-criteria overrides run the
 * base logic first and then copy RegistraMagazzino across.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PickingListEntity : DocumentMorphingEntity
    {
        #region Campi Privati
        /// <summary>
        /// Backing field for the destination type; unlike the origin type, it is actually stored
        /// and can change.
        /// </summary>
        private TipologiaDocumento mTipoDocumentoDestinazione;
        private DateTime mDataPresuntaConsegnaDa;
        private DateTime mDataPresuntaConsegnaA;
        private int mPriorita;
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        private string mClasseOrdine;
        private short mStatoOrdine;
        private bool mConsideraArticoliDisponibili;
        private bool mUsaQuantitaRichiesta;
        private bool mRegistraMagazzino;
        private string mTipologiaFatturazione;
        private bool mRiassegnaLinkNote;
        /// <summary>
        /// Replaced as a whole reference by its setter, with no change check and no notification.
        /// </summary>
        private List<PickingListDatiModificabili> mDatiModificabili;
        private TempTable mDocumentMorphingDocumenti;
        private string mAspettoInput;
        private string mPortoInput;
        private string mCausaleTrasportoInput;
        private string mOraTrasportoInput;
        private DateTime mDataTrasportoInput;
        private string mTrasportoInput;
        private int mIndirizzoSpedizioneMerceInput;
        private int mVettore1Input;
        private int mVettore2Input;
        private int mVettore3Input;
        /// <summary>
        /// These four totals start at zero and are adjusted by difference in
        /// CalcolaTotaleImballaggio rather than recomputed from the rows.
        /// </summary>
        private int mTotaleNumeroColliInput;
        private decimal mTotalePesoNettoInput;
        private decimal mTotalePesoLordoInput;
        private decimal mTotaleCubaggioInput;
        private bool mCalcoloImballaggioAutomaticoInput;
        #endregion

        #region Costruttori
        /// <summary>
        /// The base constructor runs first, so setting IsFatturazione to false here overrides
        /// whatever value the base gave it.
        /// </summary>
        public PickingListEntity()
            : base()
        {
            this.IsFatturazione = false;
        }
        #endregion

        #region Proprietą Pubbliche

        /// <summary>
        /// The origin type is fixed. The getter returns OffertaDiVendita regardless of what was
        /// assigned, and the empty setter discards every value, including one written back during
        /// deserialization.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumentoOrigine
        {
            get { return TipologiaDocumento.OffertaDiVendita; }
            set
            {
            }
        }

        /// <summary>
        /// Campo non template fa parte della PickingList (non ha lo stesso sistema del masterdetail)
        /// </summary>
        [DataMember()]
        public string DatiCreazioneDocumentoPicking { get; set; }

        /// <summary>
        /// This is the change-notification pattern used throughout: Changing is raised before the
        /// field is written and Changed after it. Assigning the current value raises neither, so
        /// listeners never see a no-op change.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "TipoDocumentoDestinazione")]
        public override TipologiaDocumento TipoDocumentoDestinazione
        {
            get { return mTipoDocumentoDestinazione; }
            set
            {
                if (mTipoDocumentoDestinazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoDestinazione");
                    mTipoDocumentoDestinazione = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoDestinazione");
                }
            }
        }

        /// <summary>
        /// The range defaults to the calendar year: DataPresuntaConsegnaDa to its first day and
        /// DataPresuntaConsegnaA to its last. An unset DateTime is DateTime.MinValue.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataPresuntaConsegnaDa
        {
            get { return mDataPresuntaConsegnaDa; }
            set { if (mDataPresuntaConsegnaDa != value) { RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa"); mDataPresuntaConsegnaDa = value; RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa"); } }
        }

        /// <summary>
        /// Upper end of the expected-delivery range. Nothing here checks it against
        /// DataPresuntaConsegnaDa, so a start later than the end can be stored.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataPresuntaConsegnaA
        {
            get { return mDataPresuntaConsegnaA; }
            set { if (mDataPresuntaConsegnaA != value) { RaiseNotifyPropertyChanging("DataPresuntaConsegnaA"); mDataPresuntaConsegnaA = value; RaiseNotifyPropertyChanged("DataPresuntaConsegnaA"); } }
        }

        /// <summary>
        /// Zero is both the default and a value that can be assigned, so an untouched Priorita
        /// cannot be told apart from one set to 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group="Filtri", Name="")] 
        public int Priorita {
            get { return mPriorita; }
            set {
                if (mPriorita != value) {
                    RaiseNotifyPropertyChanging("Priorita");
                    mPriorita = value;
                    RaiseNotifyPropertyChanged("Priorita"); }
            }
        }

        /// <summary>
        /// ArticoloDa and ArticoloA carry a 50-character StringLen but, unlike the neighbouring
        /// filters, no DataParameter attribute.
        /// </summary>
        [DataMember()]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set { if (mArticoloDa != value) {  RaiseNotifyPropertyChanging("ArticoloDa"); mArticoloDa = value; RaiseNotifyPropertyChanged("ArticoloDa"); } }
        }

        [DataMember()]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return mArticoloA; }
            set { if (mArticoloA != value) {  RaiseNotifyPropertyChanging("ArticoloA"); mArticoloA = value; RaiseNotifyPropertyChanged("ArticoloA"); } }
        }

        [DataMember()]
        [StringLen(1024)]
        [DataParameter(Group = "Filtri", Name = "")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } }
        }

        [DataMember()]
        [StringLen(10)]
        [DataParameter(Group = "Filtri", Name = "")]
        public string ClasseOrdine
        {
            get { return mClasseOrdine; }
            set { if (mClasseOrdine != value) {  RaiseNotifyPropertyChanging("ClasseOrdine"); mClasseOrdine = value; RaiseNotifyPropertyChanged("ClasseOrdine"); } }
        }

        /// <summary>
        /// Stored as a short; as with Priorita, 0 is also the value it has when never set.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
        public short StatoOrdine
        {
            get { return mStatoOrdine; }
            set { if (mStatoOrdine != value) {  RaiseNotifyPropertyChanging("StatoOrdine"); mStatoOrdine = value; RaiseNotifyPropertyChanged("StatoOrdine"); } }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
        public bool ConsideraArticoliDisponibili
        {
            get { return mConsideraArticoliDisponibili; }
            set { if (mConsideraArticoliDisponibili != value) {  RaiseNotifyPropertyChanging("ConsideraArticoliDisponibili"); mConsideraArticoliDisponibili = value; RaiseNotifyPropertyChanged("ConsideraArticoliDisponibili"); } }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
        public bool UsaQuantitaRichiesta
        {
            get { return mUsaQuantitaRichiesta; }
            set { if (mUsaQuantitaRichiesta != value) { RaiseNotifyPropertyChanging("UsaQuantitaRichiesta"); mUsaQuantitaRichiesta = value; RaiseNotifyPropertyChanged("UsaQuantitaRichiesta"); } }
        }

        /// <summary>
        /// The only property in the Selezioni group. SetCriteriTraformazione may overwrite it from
        /// the criteria, and CreaListaCriteriTrasformazione copies it into the first criteria
        /// entry.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool RegistraMagazzino
        {
            get { return mRegistraMagazzino; }
            set { if (mRegistraMagazzino != value) { RaiseNotifyPropertyChanging("RegistraMagazzino"); mRegistraMagazzino = value; RaiseNotifyPropertyChanged("RegistraMagazzino"); } }
        }

        [DataMember()]
        [StringLen(10)]
        [DataParameter(Group = "Filtri", Name = "")]
        public string TipologiaFatturazione
        {
            get { return mTipologiaFatturazione; }
            set { if (mTipologiaFatturazione != value) {  RaiseNotifyPropertyChanging("TipologiaFatturazione"); mTipologiaFatturazione = value; RaiseNotifyPropertyChanged("TipologiaFatturazione"); } }
        }

        [DataMember()]
        public bool RiassegnaLinkNote
        {
            get { return mRiassegnaLinkNote; }
            set { if (mRiassegnaLinkNote != value) {  RaiseNotifyPropertyChanging("RiassegnaLinkNote"); mRiassegnaLinkNote = value; RaiseNotifyPropertyChanged("RiassegnaLinkNote"); } }
        }

        /// <summary>
        /// Unlike the other properties, this one has no equality check and no notification; null is
        /// stored as given.
        /// </summary>
        [DataMember()]
        public List<PickingListDatiModificabili> DatiModificabili
        {
            get { return mDatiModificabili; }
            set { mDatiModificabili = value; }
        }

        /// <summary>
        /// Tabella temporanea per visualizzare i documenti da preparare
        /// </summary>
        [DataMember()]
        public TempTable DocumentMorphingDocumenti
        {
            get { return mDocumentMorphingDocumenti; }

            set {
                if (mDocumentMorphingDocumenti != value) {
                    RaiseNotifyPropertyChanging("DocumentMorphingDocumenti");
                    mDocumentMorphingDocumenti = value;
                    RaiseNotifyPropertyChanged("DocumentMorphingDocumenti"); }
            }
        }

        /// <summary>
        /// Filled by SetEsercizio from the Esercizio passed in. As an auto-property, it raises no
        /// change notification.
        /// </summary>
        [DataMember()]
        [NoTemplate]
        public bool MagazzinoDaAggiornare { get; set; }

        /// <summary>
        /// The Input properties have no DataMember attribute, so the DataContract serializer leaves
        /// them out of the serialized entity.
        /// </summary>
        [NoTemplate]
        public string AspettoInput
        {
            get { return mAspettoInput; }
            set { if (mAspettoInput != value) {  RaiseNotifyPropertyChanging("AspettoInput"); mAspettoInput = value; RaiseNotifyPropertyChanged("AspettoInput"); } }
        }

        [NoTemplate]
        public string PortoInput
        {
            get { return mPortoInput; }
            set { if (mPortoInput != value) {  RaiseNotifyPropertyChanging("PortoInput"); mPortoInput = value; RaiseNotifyPropertyChanged("PortoInput"); } }
        }

        [NoTemplate]
        public string CausaleTrasportoInput
        {
            get { return mCausaleTrasportoInput; }
            set { if (mCausaleTrasportoInput != value) {  RaiseNotifyPropertyChanging("CausaleTrasportoInput"); mCausaleTrasportoInput = value; RaiseNotifyPropertyChanged("CausaleTrasportoInput"); } }
        }

        [NoTemplate]
        public string OraTrasportoInput
        {
            get { return mOraTrasportoInput; }
            set { if (mOraTrasportoInput != value) {  RaiseNotifyPropertyChanging("OraTrasportoInput"); mOraTrasportoInput = value; RaiseNotifyPropertyChanged("OraTrasportoInput"); } }
        }

        /// <summary>
        /// When never set, it holds DateTime.MinValue; it has no DynamicDate default, unlike the
        /// delivery range.
        /// </summary>
        [NoTemplate]
        public DateTime DataTrasportoInput
        {
            get { return mDataTrasportoInput; }
            set { if (mDataTrasportoInput != value) {  RaiseNotifyPropertyChanging("DataTrasportoInput"); mDataTrasportoInput = value; RaiseNotifyPropertyChanged("DataTrasportoInput"); } }
        }

        [NoTemplate]
        public string TrasportoInput
        {
            get { return mTrasportoInput; }
            set { if (mTrasportoInput != value) {  RaiseNotifyPropertyChanging("TrasportoInput"); mTrasportoInput = value; RaiseNotifyPropertyChanged("TrasportoInput"); } }
        }

        [NoTemplate]
        public int IndirizzoSpedizioneMerceInput
        {
            get { return mIndirizzoSpedizioneMerceInput; }
            set { if (mIndirizzoSpedizioneMerceInput != value) {  RaiseNotifyPropertyChanging("IndirizzoSpedizioneMerceInput"); mIndirizzoSpedizioneMerceInput = value; RaiseNotifyPropertyChanged("IndirizzoSpedizioneMerceInput"); } }
        }

        [NoTemplate]
        public int Vettore1Input
        {
            get { return mVettore1Input; }
            set { if (mVettore1Input != value) {  RaiseNotifyPropertyChanging("Vettore1Input"); mVettore1Input = value; RaiseNotifyPropertyChanged("Vettore1Input"); } }
        }

        [NoTemplate]
        public int Vettore2Input
        {
            get { return mVettore2Input; }
            set { if (mVettore2Input != value) {  RaiseNotifyPropertyChanging("Vettore2Input"); mVettore2Input = value; RaiseNotifyPropertyChanged("Vettore2Input"); } }
        }

        [NoTemplate]
        public int Vettore3Input
        {
            get { return mVettore3Input; }
            set { if (mVettore3Input != value) {  RaiseNotifyPropertyChanging("Vettore3Input"); mVettore3Input = value; RaiseNotifyPropertyChanged("Vettore3Input"); } }
        }

        [NoTemplate]
        public int TotaleNumeroColliInput
        {
            get { return mTotaleNumeroColliInput; }
            set { if (mTotaleNumeroColliInput != value) {  RaiseNotifyPropertyChanging("TotaleNumeroColliInput"); mTotaleNumeroColliInput = value; RaiseNotifyPropertyChanged("TotaleNumeroColliInput"); } }
        }

        [NoTemplate]
        public decimal TotalePesoNettoInput
        {
            get { return mTotalePesoNettoInput; }
            set { if (mTotalePesoNettoInput != value) {  RaiseNotifyPropertyChanging("TotalePesoNettoInput"); mTotalePesoNettoInput = value; RaiseNotifyPropertyChanged("TotalePesoNettoInput"); } }
        }

        /// <summary>
        /// Adjusted by CalcolaTotaleImballaggio when a row's PesoLordo changes, using a boxed
        /// decimal as the old value.
        /// </summary>
        public decimal TotalePesoLordoInput
        {
            get { return mTotalePesoLordoInput; }
            set { if (mTotalePesoLordoInput != value) {  RaiseNotifyPropertyChanging("TotalePesoLordoInput"); mTotalePesoLordoInput = value; RaiseNotifyPropertyChanged("TotalePesoLordoInput"); } }
        }

        public decimal TotaleCubaggioInput
        {
            get { return mTotaleCubaggioInput; }
            set { if (mTotaleCubaggioInput != value) { RaiseNotifyPropertyChanging("TotaleCubaggioInput"); mTotaleCubaggioInput = value; RaiseNotifyPropertyChanged("TotaleCubaggioInput"); } }
        }

        public bool CalcoloImballaggioAutomaticoInput
        {
            get { return mCalcoloImballaggioAutomaticoInput; }
            set { if (mCalcoloImballaggioAutomaticoInput != value) {  RaiseNotifyPropertyChanging("CalcoloImballaggioAutomaticoInput"); mCalcoloImballaggioAutomaticoInput = value; RaiseNotifyPropertyChanged("CalcoloImballaggioAutomaticoInput"); } }
        }

        [DataMember()]
        public int IdAnagraficaSimulazione { get; set; }
        #endregion

        #region Metodi Pubblici
        /// <summary>
        /// Copies only MagazzinoDaAggiornare from the given Esercizio. A null argument throws
        /// NullReferenceException before anything is assigned.
        /// </summary>
        public void SetEsercizio(Pellarex.Common.Esercizio esercizio)
        {
            MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }

        /// <summary>
        /// Builds a new five-element list on every call, in the fixed order shown, so a caller
        /// changing the returned list does not affect later calls.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        /// <summary>
        /// The base method runs first. Only when applicaDefault is true are RegistraMagazzino and
        /// StampaSchedaTrasporto then taken from the criteria, replacing any value the base or a
        /// user set. With applicaDefault false, both are left as they were.
        /// </summary>
        public override void SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione, bool applicaDefault)
        {
            base.SetCriteriTraformazione(criteriTrasformazione, applicaDefault);
            if (applicaDefault)
            {
                RegistraMagazzino = criteriTrasformazione.RegistraMagazzino;
                StampaSchedaTrasporto = criteriTrasformazione.StampaSchedaTrasporto;
            }
        }
        /// <summary>
        /// Updates one total from a single edited row by subtracting the row's previous value and
        /// adding its current one, instead of summing every row. Example: TotaleNumeroColliInput is
        /// 10 and a row changes from 3 to 5, giving 10 - 3 + 5 = 12. The property name must match
        /// one of the four cases exactly; any other name changes nothing. The row must already hold
        /// its new value when this is called.
        /// </summary>
        public void CalcolaTotaleImballaggio(RigaSimulazioneDocumentoPicking rigaSimulazionePicking, string property, object oldValue)
        {
            switch (property)
            {
                case "NumeroColli":
                    // Two separate setter calls, so each raises its own notifications and
                    // listeners briefly see the total without this row's contribution.
                    TotaleNumeroColliInput -= (int)oldValue;
                    TotaleNumeroColliInput += rigaSimulazionePicking.NumeroColli;
                    break;

                case "PesoNetto":
                    // An unboxing cast: oldValue must be a boxed decimal here (and a boxed int for
                    // NumeroColli). A boxed int or double throws InvalidCastException instead of
                    // converting, and null throws NullReferenceException.
                    TotalePesoNettoInput -= (decimal)oldValue;
                    TotalePesoNettoInput += rigaSimulazionePicking.PesoNetto;
                    break;

                case "PesoLordo":
                    TotalePesoLordoInput -= (decimal)oldValue;
                    TotalePesoLordoInput += rigaSimulazionePicking.PesoLordo;
                    break;

                case "Cubaggio":
                    TotaleCubaggioInput -= (decimal)oldValue;
                    TotaleCubaggioInput += rigaSimulazionePicking.Cubaggio;
                    break;
            }
        }

        /// <summary>
        /// The base builds the criteria list first, and then only its first entry receives
        /// RegistraMagazzino. The list must therefore hold at least one entry after the base call,
        /// or the index access throws.
        /// </summary>
        public override void CreaListaCriteriTrasformazione()
        {
            base.CreaListaCriteriTrasformazione();
            CriteriTrasformazioneInfoList[0].RegistraMagazzino = RegistraMagazzino;
        }
        #endregion
    }
}
