/*
 * Report parameter entity holding EsercizioDa/EsercizioA (Int16), SezionaleDa/SezionaleA (strings
 * marked StringLen(10)) and TipoNumerazione of type Enum.TipoPrimaNota. No property here carries a
 * DataParameter attribute. Four of the five have a MapInputProperty, with both bounds of each pair
 * naming the same source. Each setter compares with the stored value and, on a change, raises
 * PropertyChanging, stores the value and raises PropertyChanged. OnIsValid adds no messages, so
 * neither range order nor length is checked there.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Class entity NumerazioniContabiliReportEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioniContabiliReportEntity :  InvioMailBaseReportEntity
    {

        /// <summary>
        /// Both Esercizio bounds start at zero and map from "CodiceEsercizio".
        /// </summary>
        private Int16 mEsercizioDa = 0;
        private Int16 mEsercizioA = 0;
        /// <summary>
        /// The Sezionale bounds start null and map from "Sezionale". StringLen(10) on their
        /// properties declares the limit, but the setters store a string of any length.
        /// </summary>
        private string mSezionaleDa;
        private string mSezionaleA;
        /// <summary>
        /// TipoNumerazione carries only DataMember, with neither MapInputProperty nor
        /// DataParameter.
        /// </summary>
        private Enum.TipoPrimaNota mTipoNumerazione;

        /// <summary>
        /// Esercizio.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceEsercizio")]
        public Int16 EsercizioDa
        {
            get { return mEsercizioDa; }
            set
            {
                if (mEsercizioDa != value)
                {
                    // Names are string literals, so a property rename must update them, or
                    // listeners get the stale name.
                    RaiseNotifyPropertyChanging("EsercizioDa");
                    mEsercizioDa = value;
                    RaiseNotifyPropertyChanged("EsercizioDa");
                }
            }
        }

        /// <summary>
        /// Esercizio.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceEsercizio")]
        public Int16 EsercizioA
        {
            get { return mEsercizioA; }
            set
            {
                if (mEsercizioA != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioA");
                    mEsercizioA = value;
                    RaiseNotifyPropertyChanged("EsercizioA");
                }
            }
        }

        /// <summary>
        /// SezionaleDa.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Sezionale")]
        public string SezionaleDa
        {
            get { return mSezionaleDa; }
            set
            {
                // Content comparison: "A" over "A" raises nothing, while null to "A" raises both
                // events.
                if (mSezionaleDa != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleDa");
                    mSezionaleDa = value;
                    RaiseNotifyPropertyChanged("SezionaleDa");
                }
            }
        }

        /// <summary>
        /// SezionaleA.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Sezionale")]
        public string SezionaleA
        {
            get { return mSezionaleA; }
            set
            {
                if (mSezionaleA != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleA");
                    mSezionaleA = value;
                    RaiseNotifyPropertyChanged("SezionaleA");
                }
            }
        }

        /// <summary>
        /// TipoNumerazione.
        /// </summary>
        [DataMember]
        public Enum.TipoPrimaNota TipoNumerazione
        {
            get { return mTipoNumerazione; }
            set
            {
                // The enum is compared by underlying value, so only a change of number triggers
                // the events.
                if (mTipoNumerazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoNumerazione");
                    mTipoNumerazione = value;
                    RaiseNotifyPropertyChanged("TipoNumerazione");
                }
            }
        }

        /// <summary>
        /// OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
