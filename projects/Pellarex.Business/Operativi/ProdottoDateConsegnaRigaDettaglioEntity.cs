/*
 * Defines three serializable types. The first is a modal entity holding a product code, its
 * description and a TempTable of detail rows. The second, RigaDettaglioDateConsegna, is a
 * temp-table item for one row: party id and type, product, company name, document number and date,
 * delivery date, quantity and unit value. The third, SelezioneAnagraficaFattElettronicaEntity, is
 * a modal entity with a RigaSelezioneAnagrafiche list, a VAT number and a party id. Field-backed
 * properties notify only when the value differs; PartitaIva and IdAnagrafica on the last type are
 * auto-properties and raise nothing.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Unlike the other two entities here, it declares no OnIsValid override and no constructor.
    /// Its implicit parameterless constructor leaves every field at its default.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottoDateConsegnaRigaDettaglioEntity  : AbstractModalEntity
    {
        /// <summary>
        /// Starts null; this class only stores a TempTable handed to it and never creates one.
        /// </summary>
        private TempTable mRigheDettaglio;
        [DataMember]
        public TempTable RigheDettaglio
        {
            get { return this.mRigheDettaglio; }
            set
            {
                if (this.mRigheDettaglio != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheDettaglio");
                    this.mRigheDettaglio = value;
                    this.RaiseNotifyPropertyChanged("RigheDettaglio");
                }
            }
        }
        #region Campi
        private String mProdotto;
        /// <summary>
        /// [Column] carries its name explicitly, so renaming the property leaves the attribute's
        /// name unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "Prodotto")]
        public string Prodotto
        {
            get { return this.mProdotto; }
            set
            {
                if (this.mProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("Prodotto");
                    this.mProdotto = value;
                    this.RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }
        private String mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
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
        #endregion
    }
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioDateConsegna : AbstractTempTableItem
    {
        #region Dichiarazioni variabili

        private Int32 mIdAnagrafica;
        private TipoAnagrafica mTipologiaAnagrafica;
        private String mProdotto;
        private String mRagioneSociale;
        private String mNumeroDocumento;
        private DateTime mDataDocumento;
        private DateTime mDataConsegna;
        private Decimal mQuantita;
        private Decimal mValoreUnitario;
        #endregion

        /// <summary>
        /// IdAnagrafica and TipologiaAnagrafica carry no [Column] attribute, unlike the seven row
        /// properties below them.
        /// </summary>
        [DataMember]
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
        public TipoAnagrafica TipologiaAnagrafica
        {
            get { return this.mTipologiaAnagrafica; }
            set
            {
                if (this.mTipologiaAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaAnagrafica");
                    this.mTipologiaAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipologiaAnagrafica");
                }
            }
        }
        [DataMember]
        [Column(Name = "Prodotto")]
        public String Prodotto
        {
            get { return this.mProdotto; }
            set
            {
                if (this.mProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("Prodotto");
                    this.mProdotto = value;
                    this.RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public String NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataConsegna")]
        public DateTime DataConsegna
        {
            get { return this.mDataConsegna; }
            set
            {
                // DateTime != compares ticks and ignores Kind. A local and a UTC value with the
                // same ticks therefore count as equal and raise no notification.
                if (this.mDataConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataConsegna");
                    this.mDataConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataConsegna");
                }
            }
        }
        /// <summary>
        /// The Column attribute ties the name QtaDaEvadere, not the property name, to Quantita.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDaEvadere")]
        public Decimal Quantita
        {
            get { return this.mQuantita; }
            set
            {
                if (this.mQuantita != value)
                {
                    this.RaiseNotifyPropertyChanging("Quantita");
                    this.mQuantita = value;
                    this.RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }
        [DataMember]
        [Column(Name = "ValoreUnitario")]
        public Decimal ValoreUnitario
        {
            get { return this.mValoreUnitario; }
            set
            {
                // Decimal equality ignores scale: with 2.5 stored, assigning 2.50 compares equal,
                // so nothing is written or notified.
                if (this.mValoreUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitario");
                    this.mValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }
    }

    /// <summary>
    /// Carries [DataContract] without a namespace, unlike the two types above. It therefore
    /// serializes under the default namespace built from its CLR namespace.
    /// </summary>
    [DataContract]
    public class SelezioneAnagraficaFattElettronicaEntity : AbstractModalEntity
    {
        #region Dichiarazioni variabili

        private ObservableList<RigaSelezioneAnagrafiche> mTabellaAnagrafiche;
        private String mPartitaIva;
        private int mIdAnagrafica;

        #endregion
        #region Proprietà

        [DataMember]
        public ObservableList<RigaSelezioneAnagrafiche> TabellaAnagrafiche
        {
            get { return this.mTabellaAnagrafiche; }
            set
            {
                // Reassigning the list notifies, but edits inside it do not pass through here. It
                // starts null.
                if (this.mTabellaAnagrafiche != value)
                {
                    this.RaiseNotifyPropertyChanging("TabellaAnagrafiche");
                    this.mTabellaAnagrafiche = value;
                    this.RaiseNotifyPropertyChanged("TabellaAnagrafiche");
                }
            }
        }
        /// <summary>
        /// Auto-properties, so assigning PartitaIva or IdAnagrafica raises no change notification.
        /// </summary>
        [DataMember]
        public string PartitaIva { get; set; }
        [DataMember]
        public int IdAnagrafica { get; set; }
        #endregion

        #region Metodi

        // Metodi per la convalida

        /// <summary>
        /// Base method for validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion
        #region Costruttori

        public SelezioneAnagraficaFattElettronicaEntity()
        {
        }
        #endregion
    }
}
