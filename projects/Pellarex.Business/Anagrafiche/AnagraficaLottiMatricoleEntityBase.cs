/*
 * Abstract base entity holding an article code, description, production, expiry and load dates, an
 * IdFornitore, a reference, a year and a StatoQualita. Each of these is a notifying property that
 * writes its field only when the value differs, between RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged. Derived classes construct instances through the protected
 * parameterless constructor and inherit an OnIsValid that adds no messages. A second group of
 * auto-properties holds attribute settings, an AttributiDettagliClone and flags such as
 * CaricoAutomatico and ScaricoAutomatico. These are serialized but have no column mapping and
 * raise no notifications. Articolo and Descrizione carry RequiredAttribute, and four properties
 * carry NoTemplate.
 */
using System;
using System.Data.SqlTypes;
using Pellarex.EstroAF;
using System.Xml.Serialization;
using Pellarex.Common;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    #region Classe base AnagraficaLottiMatricoleEntity




    /// <summary>
    /// AnagraficaLottiMatricoleEntity classe base
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public abstract class AnagraficaLottiMatricoleEntityBase : AbstractCardEntity
    {
        #region campi
        /// <summary>
        /// Articolo maps to the CodArt column, the same column name that AnagraficaCostiEntity uses
        /// for Costo.
        /// </summary>
        private string mArticolo;

        private string mDescrizione;

        /// <summary>
        /// Each DateTime field starts at DateTime.MinValue on a new instance. An unset date
        /// therefore cannot be told apart here from one explicitly set to that value.
        /// </summary>
        private DateTime mDataProduzione;

        private DateTime mDataScadenza;

        /// <summary>
        /// Maps to the IdAnagrafica column, not to a column named after the property. It is 0 until
        /// assigned.
        /// </summary>
        private int mIdFornitore;

        private String mRiferimento;

        private DateTime mDataCarico;

        private Int32 mAnno;

        /// <summary>
        /// Enum field. A new instance holds the enum's zero value until StatoQualita is set.
        /// </summary>
        private StatoQualita mStatoQualita;

        #endregion campi
        #region proprieta
        /// <summary>
        /// Articolo
        /// </summary>
        [DataMemberAttribute]
        [RequiredAttribute]
        [ColumnAttribute(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                // Ordinal string comparison. An identical code raises nothing, but null and an
                // empty string count as different values.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// Descrizione
        /// </summary>
        [DataMemberAttribute]
        [RequiredAttribute]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// DataProduzione
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "DataProduzione")]
        public DateTime DataProduzione
        {
            get
            {
                return mDataProduzione;
            }
            set
            {
                // DateTime inequality compares ticks only. Writing the same instant with a
                // different Kind raises no events and keeps the old Kind.
                if (mDataProduzione != value)
                {
                    // Changing fires while the old date is still stored, and Changed fires after
                    // the write.
                    RaiseNotifyPropertyChanging("DataProduzione");
                    mDataProduzione = value;
                    RaiseNotifyPropertyChanged("DataProduzione");
                }
            }
        }

        /// <summary>
        /// DataScadenza
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get
            {
                return mDataScadenza;
            }
            set
            {
                if (mDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        /// <summary>
        /// IdFornitore
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "IdAnagrafica")]
        public int IdFornitore
        {
            get
            {
                return mIdFornitore;
            }
            set
            {
                // Int comparison. Assigning 0 to a new instance raises nothing, because the field
                // already holds 0.
                if (mIdFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdFornitore");
                    mIdFornitore = value;
                    RaiseNotifyPropertyChanged("IdFornitore");
                }
            }
        }

        /// <summary>
        /// Riferimento fornitore
        /// </summary>
        [DataMemberAttribute]
        [NoTemplate]
        [ColumnAttribute(Name = "Riferimento")]
        public String Riferimento
        {
            get
            {
                return mRiferimento;
            }
            set
            {
                // Null and an empty reference count as different, so swapping one for the other
                // raises both events.
                if (mRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        /// <summary>
        /// Data di carico
        /// </summary>
        [DataMemberAttribute]
        [NoTemplate]
        [ColumnAttribute(Name = "DataCarico")]
        public DateTime DataCarico
        {
            get
            {
                return mDataCarico;
            }
            set
            {
                if (mDataCarico != value)
                {
                    RaiseNotifyPropertyChanging("DataCarico");
                    mDataCarico = value;
                    RaiseNotifyPropertyChanged("DataCarico");
                }
            }
        }

        /// <summary>
        /// Anno
        /// </summary>
        [DataMemberAttribute]
        [NoTemplate]
        [ColumnAttribute(Name = "Anno")]
        public Int32 Anno
        {
            get
            {
                return mAnno;
            }
            set
            {
                // Anno is stored independently of the dates. Nothing here derives it from
                // DataCarico or DataProduzione, so it can disagree with them.
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Stato qualita
        /// </summary>
        [DataMemberAttribute]
        [NoTemplate]
        [ColumnAttribute(Name = "StatoQualita")]
        public StatoQualita StatoQualita
        {
            get
            {
                return mStatoQualita;
            }
            set
            {
                // Enum values are compared by their underlying value. Re-assigning the current
                // state raises no events.
                if (mStatoQualita != value)
                {
                    RaiseNotifyPropertyChanging("StatoQualita");
                    mStatoQualita = value;
                    RaiseNotifyPropertyChanged("StatoQualita");
                }
            }
        }

        #endregion proprieta
        #region proprietà custom

        /// <summary>
        /// Auto-property. Assignments raise no change events and there is no column mapping, so
        /// subscribers to the property-change events are not told when it changes.
        /// </summary>
        [DataMemberAttribute]
        public Boolean AbilitaGestioneAttributiDettagli { get; set; }

        /// <summary>
        /// Also a plain auto-property. It is null until assigned, and nothing in this class fills
        /// it or keeps it in step with AttributiDettagli.
        /// </summary>
        [DataMemberAttribute]
        public FamigliaAttributi FamigliaAttributi { get; set; }

        /// <summary>
        /// Attributi dettagli
        /// </summary>
        [DataMemberAttribute]
        public AttributiDettagliAnagrafica AttributiDettagli { get; set; }

        /// <summary>
        /// clone degli attributi
        /// </summary>
        [DataMemberAttribute]
        public AttributiDettagliAnagrafica AttributiDettagliClone { get; set; }
        /// <summary>
        /// Carico automatico
        /// </summary>
        [DataMemberAttribute]
        public Boolean CaricoAutomatico { get; set; }
        /// <summary>
        /// Scarico automatico
        /// </summary>
        [DataMemberAttribute]
        public Boolean ScaricoAutomatico { get; set; }
        /// <summary>
        /// Carica attributi configurati nel template
        /// </summary>
        [DataMemberAttribute]
        public Boolean CaricaAttributiFromTemplate { get; set; }
        /// <summary>
        /// Articolo gestito qualita
        /// </summary>
        [DataMemberAttribute]
        public Boolean Articolo_GestitoQualita { get; set; }
        #endregion
        #region codice
        /// <summary>
        /// Esegui controlli di validazione
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion codice
        /// <summary>
        /// Protected, so only derived classes can create instances. It sets nothing, leaving every
        /// field and auto-property at its default value.
        /// </summary>
        protected AnagraficaLottiMatricoleEntityBase()
        {
        }
    }
    #endregion Classe base AnagraficaLottiMatricoleEntity
}
