/*
 * Defines a serializable modal entity that carries a header for reassigning account codes on
 * document rows. The header holds the party id, discount and markup percentages and amounts, the
 * account code to replace and the new one, a causale with its sign, and a property code. It also
 * carries two row lists, a currency exchange object, VAT and fiscal codes. A row type,
 * AssegnaContropartiteFattElRiga, holds line number, article, description, account code, amount
 * and counter-account description. Field-backed properties notify only when the value differs;
 * auto-properties such as the dates, the lists and PartitaIva raise nothing. No member is
 * initialized, so the lists and CambioDocumentoEDI start null.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Pellarex.Operativi
{
    /// <summary>
    /// A [DataContract] type serializes only members marked [DataMember]; ValutaDocumento lacks the
    /// attribute and is not written on its own.
    /// </summary>
    [DataContract]
    public class AssegnaContropartiteFattElEntity : AbstractModalEntity
    {
        #region Dichiarazioni      

        private Int32 mIdAnagrafica;
        private Decimal mPercentualeSconto;
        private Decimal mImportoSconto;
        private Decimal mPercentualeMaggiorazione;
        private Decimal mImportoMaggiorazione;
        private String mCodContoDaSostituire;
        private string mCausaleContabile;
        private string mCodContoNuovo;
        private Segno mSegnoCausale;
        private String mCodProprieta;
        #endregion Dichiarazioni   
        #region Metodi

        // Metodi per la convalida

        /// <summary>
        /// Base method for validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion Metodi
        #region Proprietà 

        /// <summary>
        /// DataDocumento and DataRegistrazione hold DateTime.MinValue until set, and as
        /// auto-properties they raise no change notification.
        /// </summary>
        [DataMember]
        public DateTime DataDocumento { get; set; }
        [DataMember]
        public DateTime DataRegistrazione { get; set; }
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }
        /// <summary>
        /// Defaults to 0 when never assigned. This property and CausaleContabile are the only
        /// header members tagged [Required].
        /// </summary>
        [DataMember]
        [Required]
        public Int32 IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        [DataMember]
        public Decimal PercentualeSconto
        {
            get { return this.mPercentualeSconto; }
            set
            {
                // Decimal comparison ignores scale. With 10.0 stored, assigning 10.00 counts as
                // equal, so no notification fires and the stored value keeps one decimal place.
                // The same holds for the other three discount and markup properties.
                if (this.mPercentualeSconto != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeSconto");
                    this.mPercentualeSconto = value;
                    this.RaiseNotifyPropertyChanged("PercentualeSconto");
                }
            }
        }
        [DataMember]
        public Decimal ImportoSconto
        {
            get { return this.mImportoSconto; }
            set
            {
                if (this.mImportoSconto != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoSconto");
                    this.mImportoSconto = value;
                    this.RaiseNotifyPropertyChanged("ImportoSconto");
                }
            }
        }
        [DataMember]
        public Decimal PercentualeMaggiorazione
        {
            get { return this.mPercentualeMaggiorazione; }
            set
            {
                if (this.mPercentualeMaggiorazione != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeMaggiorazione");
                    this.mPercentualeMaggiorazione = value;
                    this.RaiseNotifyPropertyChanged("PercentualeMaggiorazione");
                }
            }
        }
        [DataMember]
        public Decimal ImportoMaggiorazione
        {
            get { return this.mImportoMaggiorazione; }
            set
            {
                if (this.mImportoMaggiorazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoMaggiorazione");
                    this.mImportoMaggiorazione = value;
                    this.RaiseNotifyPropertyChanged("ImportoMaggiorazione");
                }
            }
        }
        [DataMember]
        public String CodContoDaSostituire
        {
            get { return this.mCodContoDaSostituire; }
            set
            {
                // String != compares contents, so assigning an equal string built elsewhere raises
                // nothing. Going from null to an empty string does count as a change.
                if (this.mCodContoDaSostituire != value)
                {
                    this.RaiseNotifyPropertyChanging("CodContoDaSostituire");
                    this.mCodContoDaSostituire = value;
                    this.RaiseNotifyPropertyChanged("CodContoDaSostituire");
                }
            }
        }
        [DataMember]
        [Required]
        public String CausaleContabile
        {
            get { return this.mCausaleContabile; }
            set
            {
                if (this.mCausaleContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleContabile");
                    this.mCausaleContabile = value;
                    this.RaiseNotifyPropertyChanged("CausaleContabile");
                }
            }
        }
        [DataMember]
        public String CodContoNuovo
        {
            get { return this.mCodContoNuovo; }
            set
            {
                if (this.mCodContoNuovo != value)
                {
                    this.RaiseNotifyPropertyChanging("CodContoNuovo");
                    this.mCodContoNuovo = value;
                    this.RaiseNotifyPropertyChanged("CodContoNuovo");
                }
            }
        }
        [DataMember]
        public Segno SegnoCausale
        {
            get { return this.mSegnoCausale; }
            set
            {
                // The enum is compared by underlying value and starts at the value 0 until
                // assigned.
                if (this.mSegnoCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("SegnoCausale");
                    this.mSegnoCausale = value;
                    this.RaiseNotifyPropertyChanged("SegnoCausale");
                }
            }
        }
        [DataMember]
        public string CodProprieta
        {
            get { return this.mCodProprieta; }
            set
            {
                if (this.mCodProprieta != value)
                {
                    this.RaiseNotifyPropertyChanging("CodProprieta");
                    this.mCodProprieta = value;
                    this.RaiseNotifyPropertyChanged("CodProprieta");
                }
            }
        }
        /// <summary>
        /// Null until assigned; ValutaDocumento reads through this object.
        /// </summary>
        [DataMember]
        public Common.Cambio CambioDocumentoEDI { get; set; }
        /// <summary>
        /// Has no field, no setter and no [DataMember]. It is recomputed from CambioDocumentoEDI on
        /// every read, so set the exchange object before reading it.
        /// </summary>
        public Valuta ValutaDocumento
        {
            get { return CambioDocumentoEDI.ValutaDocumento; }
        }
        /// <summary>
        /// Both row lists are auto-properties that start null, and replacing either one raises no
        /// property notification.
        /// </summary>
        [DataMember]
        public ObservableList<AssegnaContropartiteFattElRiga> Righe { get; set; }
        [DataMember]
        public ObservableList<AssegnaNaturaFattElRiga> RigheNatura { get; set; }
        [DataMember]
        public string PartitaIva { get; set; }
        [DataMember]
        public string CodiceFiscale { get; set; }
        #endregion Proprietà
        #region Costruttori
        public AssegnaContropartiteFattElEntity()
        {

        }
        #endregion Costruttori
    }
    /// <summary>
    /// A row type deriving from AbstractUpdatableEntity rather than the modal base. It carries
    /// [DataMember] on each property but has no [DataContract] on the class itself.
    /// </summary>
    public class AssegnaContropartiteFattElRiga : AbstractUpdatableEntity
    {
        #region Dichiarazioni
        private int mNumeroLinea;
        private String mArticolo;
        private String mDescrizione;
        private String mCodConto;
        private Decimal mImportoRiga;
        private String mDescrizioneContropartita;
        #endregion Dichiarazioni
        #region Proprietà campi di testata
        [DataMember]
        public int NumeroLinea
        {
            get { return this.mNumeroLinea; }
            set
            {
                // The same guarded pattern as the header applies here: assigning an unchanged int
                // skips both notification calls.
                if (this.mNumeroLinea != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroLinea");
                    this.mNumeroLinea = value;
                    this.RaiseNotifyPropertyChanged("NumeroLinea");
                }
            }
        }
        [DataMember]
        public String Articolo
        {
            get { return this.mArticolo; }
            set
            {
                if (this.mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }
        [DataMember]
        public String Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [DataMember]
        public String CodConto
        {
            get { return this.mCodConto; }
            set
            {
                if (this.mCodConto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodConto");
                    this.mCodConto = value;
                    this.RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }
        [DataMember]
        public Decimal ImportoRiga
        {
            get { return this.mImportoRiga; }
            set
            {
                // Follows the decimal rule: with 5.0 stored, assigning 5.00 compares equal and is
                // ignored, keeping the old scale.
                if (this.mImportoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoRiga");
                    this.mImportoRiga = value;
                    this.RaiseNotifyPropertyChanged("ImportoRiga");
                }
            }
        }
        [DataMember]
        public String DescrizioneContropartita
        {
            get { return this.mDescrizioneContropartita; }
            set
            {
                if (this.mDescrizioneContropartita != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneContropartita");
                    this.mDescrizioneContropartita = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneContropartita");
                }
            }
        }

        #endregion Proprietà campi di testata
    }
}
