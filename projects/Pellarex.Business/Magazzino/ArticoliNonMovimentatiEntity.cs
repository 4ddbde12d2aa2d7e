/*
 * Holds the filters for a report on items with no stock movements: an item range, a description, a
 * validity-date switch, a start date, one warehouse and a display choice. Each property stores its
 * value in a private field and raises the changing and changed notifications around the
 * assignment. The attributes declare serialization, length limits and the required warehouse, and
 * they list which values go to the report's LocationParameters group. Validation is left entirely
 * to the base class.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Parameters for the report of items without movements in one warehouse since a given date.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ArticoliNonMovimentatiEntity : CategorieArticoliRptEntity
    {
        #region Fields

        /// <summary>
        /// Both ends of the item range start as null and may stay null, since neither property
        /// carries Required.
        /// </summary>
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        private bool mConsideraDateValidita;
        /// <summary>
        /// In this class the field starts at DateTime.MinValue; the first-of-fiscal-year default is
        /// only declared by the attribute on the property and is never computed here.
        /// </summary>
        private DateTime mDataRegistrazioneMovimentiDal;
        private string mDeposito;
        /// <summary>
        /// Holds the enum's zero value until a value is assigned.
        /// </summary>
        private SceltaArticoliNonMovimentati mTipoVisualizzazione;
        #endregion

        #region Properties

        /// <summary>
        /// ArticoloDa and ArticoloA carry no DataParameter, unlike Descrizione and the fields
        /// below.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get
            {
                return mArticoloDa;
            }
            set
            {
                // String != compares contents, so assigning an equal string held in a different
                // instance raises no notification.
                if (mArticoloDa != value)
                {
                    // The changing notification fires while the old value is still stored, so a
                    // handler that reads the property at that point sees the previous item code.
                    this.RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    this.RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get
            {
                return mArticoloA;
            }
            set
            {
                if (mArticoloA != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    this.RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = "LocationParameters")]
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
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ConsideraDateValidita
        {
            get
            {
                return mConsideraDateValidita;
            }
            set
            {
                if (mConsideraDateValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraDateValidita");
                    mConsideraDateValidita = value;
                    this.RaiseNotifyPropertyChanged("ConsideraDateValidita");
                }
            }
        }

        /// <summary>
        /// Published to the report as "DataCalcolo", not under its property name. It defaults to
        /// the first day of the fiscal year, while the valuation entity's DataCalcolo defaults to its last day.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataCalcolo")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfFiscalYear)]
        public DateTime DataRegistrazioneMovimentiDal
        {
            get
            {
                return mDataRegistrazioneMovimentiDal;
            }
            set
            {
                if (mDataRegistrazioneMovimentiDal != value)
                {
                    // DateTime != compares ticks only, so two values with the same ticks but a
                    // different Kind count as equal and raise nothing.
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneMovimentiDal");
                    mDataRegistrazioneMovimentiDal = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneMovimentiDal");
                }
            }
        }

        /// <summary>
        /// Required and limited to 10 characters, so the report always targets a single warehouse.
        /// </summary>
        [DataMember]
        [Required]
        [StringLen(10)]
        [DataParameter(Group = "LocationParameters")]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                if (mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public SceltaArticoliNonMovimentati TipoVisualizzazione
        {
            get
            {
                return mTipoVisualizzazione;
            }
            set
            {
                if (mTipoVisualizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoVisualizzazione");
                    mTipoVisualizzazione = value;
                    this.RaiseNotifyPropertyChanged("TipoVisualizzazione");
                }
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Adds no checks of its own. Nothing here compares ArticoloDa with ArticoloA or checks the
        /// start date.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base call is the whole body, so this entity is valid exactly when the base class
            // finds no problem.
            base.OnIsValid(messageList);

        }

        #endregion
    }

}
