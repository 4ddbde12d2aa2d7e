/*
 * Holds one document line of an agent commission report as a change-notifying entity, and the
 * header entity keeps these lines in its Righe collection. Every stored property follows one
 * pattern: a private field, a getter that returns it, and a setter that compares the old and new
 * values. Only when they differ does the setter raise the changing event, write the field and then
 * raise the changed event. DaMaturareDocumento is the one computed value, read from
 * TotaleDocumento and ImportoPagato on each get. No setter checks ranges, relations between
 * amounts or links to other records.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    /// <summary>
    /// One document line of a commission report, linked to its header by IdRapporto. Amount columns
    /// carry a VB suffix that the property names drop, and some properties map to differently named
    /// columns: TotaleDocumento to DaMaturareDoc, Cliente to RagioneSociale. Renaming a property
    /// keeps the mapping, while renaming a Column name changes it.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaManutenzioneRapportoAgente : AbstractUpdatableEntity
    {
        #region Proprietà
        #region IdRapporto
        /// <summary>
        /// Starts at 0 and nothing in this class assigns it, so an unset header id and an id of 0
        /// look the same.
        /// </summary>
        private int mIdRapporto = default(int);
        [DataMember()]
        [Column(Name = "IdRapporto")]
        public int IdRapporto
        {
            get { return this.mIdRapporto; }
            set
            {
                // The guard makes a repeated assignment silent: with IdRapporto already 5, setting
                // 5 again raises neither event, while setting 6 raises both.
                if (this.mIdRapporto != value)
                {
                    // Changing is raised before the field is written, so a handler that reads
                    // IdRapporto at that moment still gets the old value. Changed follows the
                    // write, so its handlers get the new one. Swapping these lines would give both
                    // handlers the same value.
                    this.RaiseNotifyPropertyChanging("IdRapporto");
                    this.mIdRapporto = value;
                    this.RaiseNotifyPropertyChanged("IdRapporto");
                }
            }
        }
        #endregion IdRapporto

        #region IdRiga
        /// <summary>
        /// IdRiga starts at 0, and no uniqueness among the lines of one report is checked here, so
        /// two lines may share an IdRiga.
        /// </summary>
        private int mIdRiga = default(int);
        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        #endregion IdRiga

        #region IdDoc
        /// <summary>
        /// IdDoc is a plain int with default 0, and nothing here ties it to NumeroDocumento or
        /// DataDocumento, so the three can disagree.
        /// </summary>
        private int mIdDoc = default(int);
        [DataMember()]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return this.mIdDoc; }
            set
            {
                if (this.mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
        #endregion IdDoc

        #region ProvvigioneFatturata

        /// <summary>
        /// Amounts are unconstrained here: negative values and values above TotaleDocumento are
        /// accepted. Equality ignores scale, so going from 10.5 to 10.50 raises no notification.
        /// </summary>
        private decimal mProvvigioneFatturata = default(decimal);
        [DataMember()]
        [Column(Name = "ProvvigioneFatturataVB")]
        public decimal ProvvigioneFatturata
        {
            get { return this.mProvvigioneFatturata; }
            set
            {
                if (this.mProvvigioneFatturata != value)
                {
                    this.RaiseNotifyPropertyChanging("ProvvigioneFatturata");
                    this.mProvvigioneFatturata = value;
                    this.RaiseNotifyPropertyChanged("ProvvigioneFatturata");
                }
            }
        }
        #endregion ProvvigioneFatturata

        #region ProvvigioneAgente

        /// <summary>
        /// Like the other VB amounts, ProvvigioneAgente is stored as given. No setter recomputes
        /// one amount from another, so ProvvigioneMaturata, for example, stays put when
        /// ProvvigioneFatturata changes.
        /// </summary>
        private decimal mProvvigioneAgente = default(decimal);
        [DataMember()]
        [Column(Name = "ProvvigioneAgenteVB")]
        public decimal ProvvigioneAgente
        {
            get { return this.mProvvigioneAgente; }
            set
            {
                if (this.mProvvigioneAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("ProvvigioneAgente");
                    this.mProvvigioneAgente = value;
                    this.RaiseNotifyPropertyChanged("ProvvigioneAgente");
                }
            }
        }
        #endregion ProvvigioneAgente

        #region ImportoPagato

        /// <summary>
        /// ImportoPagato is one of the two inputs of DaMaturareDocumento: with TotaleDocumento 400,
        /// raising ImportoPagato from 100 to 150 moves that result from 300 to 250.
        /// </summary>
        private decimal mImportoPagato = default(decimal);
        [DataMember()]
        [Column(Name = "ImportoPagatoVB")]
        public decimal ImportoPagato
        {
            get { return this.mImportoPagato; }
            set
            {
                if (this.mImportoPagato != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoPagato");
                    this.mImportoPagato = value;
                    this.RaiseNotifyPropertyChanged("ImportoPagato");
                }
            }
        }
        #endregion ImportoPagato

        #region ProvvigioneMaturata

        /// <summary>
        /// Stored independently of ProvvigioneGiaFatturata, and their difference is not computed
        /// anywhere in this class.
        /// </summary>
        private decimal mProvvigioneMaturata = default(decimal);
        [DataMember()]
        [Column(Name = "ProvvigioneMaturataVB")]
        public decimal ProvvigioneMaturata
        {
            get { return this.mProvvigioneMaturata; }
            set
            {
                if (this.mProvvigioneMaturata != value)
                {
                    this.RaiseNotifyPropertyChanging("ProvvigioneMaturata");
                    this.mProvvigioneMaturata = value;
                    this.RaiseNotifyPropertyChanged("ProvvigioneMaturata");
                }
            }
        }
        #endregion ProvvigioneMaturata

        #region ProvvigioneGiaFatturata

        private decimal mProvvigioneGiaFatturata = default(decimal);
        [DataMember()]
        [Column(Name = "ProvvigioneGiaFatturataVB")]
        public decimal ProvvigioneGiaFatturata
        {
            get { return this.mProvvigioneGiaFatturata; }
            set
            {
                if (this.mProvvigioneGiaFatturata != value)
                {
                    this.RaiseNotifyPropertyChanging("ProvvigioneGiaFatturata");
                    this.mProvvigioneGiaFatturata = value;
                    this.RaiseNotifyPropertyChanged("ProvvigioneGiaFatturata");
                }
            }
        }
        #endregion ProvvigioneGiaFatturata

        #region ProvvigioneContestata

        /// <summary>
        /// ProvvigioneContestata and ProvvigioneGiaContestata are two separate fields, and setting
        /// one leaves the other untouched.
        /// </summary>
        private decimal mProvvigioneContestata = default(decimal);
        [DataMember()]
        [Column(Name = "ProvvigioneContestataVB")]
        public decimal ProvvigioneContestata
        {
            get { return this.mProvvigioneContestata; }
            set
            {
                if (this.mProvvigioneContestata != value)
                {
                    this.RaiseNotifyPropertyChanging("ProvvigioneContestata");
                    this.mProvvigioneContestata = value;
                    this.RaiseNotifyPropertyChanged("ProvvigioneContestata");
                }
            }
        }
        #endregion ProvvigioneContestata

        #region ProvvigioneGiaContestata

        private decimal mProvvigioneGiaContestata = default(decimal);
        [DataMember()]
        [Column(Name = "ProvvigioneGiaContestataVB")]
        public decimal ProvvigioneGiaContestata
        {
            get { return this.mProvvigioneGiaContestata; }
            set
            {
                if (this.mProvvigioneGiaContestata != value)
                {
                    this.RaiseNotifyPropertyChanging("ProvvigioneGiaContestata");
                    this.mProvvigioneGiaContestata = value;
                    this.RaiseNotifyPropertyChanged("ProvvigioneGiaContestata");
                }
            }
        }
        #endregion ProvvigioneGiaContestata

        #region NumeroDocumento

        /// <summary>
        /// Starts null. Under string != a null and an empty string differ, so assigning empty text
        /// to a fresh line raises both events, while assigning null again raises none.
        /// </summary>
        private string mNumeroDocumento = default(string);
        [DataMember()]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                // Ordinal comparison: a change in letter case alone raises both notifications.
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        #endregion NumeroDocumento

        #region TotaleDocumento

        private decimal mTotaleDocumento = default(decimal);
        /// <summary>
        /// Mapped to the DaMaturareDoc column but holds the document total, from which
        /// DaMaturareDocumento subtracts ImportoPagato.
        /// </summary>
        [DataMember()]
        [Column(Name = "DaMaturareDoc")]
        public decimal TotaleDocumento
        {
            get { return this.mTotaleDocumento; }
            set
            {
                if (this.mTotaleDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleDocumento");
                    this.mTotaleDocumento = value;
                    this.RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }
        #endregion TotaleDocumento

        #region DataDocumento

        /// <summary>
        /// Starts at DateTime.MinValue, and nothing here compares it with the header's competence
        /// dates, so a document date outside that range is accepted.
        /// </summary>
        private DateTime mDataDocumento = default(DateTime);
        [DataMember()]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                // DateTime comparison ignores Kind, so a same-tick value of another Kind is not
                // stored.
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        #endregion DataDocumento

        #region Anagrafica

        /// <summary>
        /// Anagrafica is an int id stored apart from Cliente, which holds the RagioneSociale text,
        /// and changing one never updates the other.
        /// </summary>
        private int mAnagrafica = default(int);
        [DataMember()]
        [Column(Name = "Anagrafica")]
        public int Anagrafica
        {
            get { return this.mAnagrafica; }
            set
            {
                if (this.mAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("Anagrafica");
                    this.mAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("Anagrafica");
                }
            }
        }
        #endregion Anagrafica

        #region Cliente

        /// <summary>
        /// Starts null, and the same null-versus-empty rule as NumeroDocumento applies to the guard
        /// below.
        /// </summary>
        private string mCliente = default(string);
        [DataMember()]
        [Column(Name = "RagioneSociale")]
        public string Cliente
        {
            get { return this.mCliente; }
            set
            {
                if (this.mCliente != value)
                {
                    this.RaiseNotifyPropertyChanging("Cliente");
                    this.mCliente = value;
                    this.RaiseNotifyPropertyChanged("Cliente");
                }
            }
        }
        #endregion Cliente

        #region TipoDocumento

        /// <summary>
        /// Defaults to the enum's zero value until set.
        /// </summary>
        private Pellarex.Enum.TipologiaDocumento mTipoDocumento = default(Pellarex.Enum.TipologiaDocumento);
        [DataMember()]
        [Column(Name = "TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                // Enum values compare by their underlying number, and a cast integer that names no
                // defined member is still stored and announced.
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        #endregion TipoDocumento

        #region DaMaturareDocumento
        /// <summary>
        /// No Column attribute, so this value is serialized but never mapped to a column.
        /// </summary>
        private decimal mDaMaturareDocumento = default(decimal);
        /// <summary>
        /// Because DataMember sits on the property, serialization reads the getter. A line with
        /// TotaleDocumento 1000 and ImportoPagato 250 is therefore written out with 750, whatever
        /// number the private field holds.
        /// </summary>
        [DataMember()]
        public decimal DaMaturareDocumento
        {
            // The value is always derived. TotaleDocumento 1000 with ImportoPagato 250 gives 750,
            // and with ImportoPagato 1200 it gives -200, since there is no floor at zero. Changing
            // either source raises notifications only under that source's name, never under
            // DaMaturareDocumento, so bound listeners see the new result only when they read it
            // again.
            get { return (this.TotaleDocumento - this.ImportoPagato); }
            // A value assigned here, including the one set during deserialization, goes only to
            // the field and is never returned by the getter. The guard compares against that
            // field, not against the derived value.
            set
            {
                // The field starts at 0, so a first assignment of 0 raises nothing. Any other
                // value raises both events, even when it equals the derived result.
                if(mDaMaturareDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DaMaturareDocumento");
                    this.mDaMaturareDocumento = value;
                    RaiseNotifyPropertyChanged("DaMaturareDocumento");
                }
            }
        }
        #endregion DaMaturareDocumento
        #endregion
    }
}
