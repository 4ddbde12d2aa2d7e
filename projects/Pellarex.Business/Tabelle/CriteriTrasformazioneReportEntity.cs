/*
 * Holds the selection inputs of a report over conversion criteria on InvioMailBaseReportEntity.
 * These are a from/to range of integer criterion ids and two from/to ranges of TipologiaDocumento,
 * one over source and one over destination document types. All six are data members with the same
 * guarded setter: compare, raise changing, store, raise changed. The setters never compare a lower
 * bound with its upper bound, so a range with the from value above the to value is kept as given.
 * There is no OnIsValid override, so the inherited validation applies.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Only the DataMember properties below are serialized. Their names and this namespace make up
    /// the contract that peers must share.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CriteriTrasformazioneReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Both criterion bounds start at 0 and name IdParametri as SourcePropertyName.
        /// </summary>
        private int mDalCriterio;
        private int mAlCriterio;
        /// <summary>
        /// These four fields start at default(TipologiaDocumento). Each pair shares one
        /// SourcePropertyName: TipoDocumentoOrigine for the origin pair, TipoDocumentoDestinazione
        /// for the destination pair.
        /// </summary>
        private TipologiaDocumento mDalDocumentoOrigine;
        private TipologiaDocumento mAlDocumentoOrigine;
        private TipologiaDocumento mDalDocumentoDestinazione;
        private TipologiaDocumento mAlDocumentoDestinazione;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal criterio"
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdParametri")]
        public int DalCriterio
        {
            get
            {
                return mDalCriterio;
            }

            set
            {
                // Setting 10 when 10 is held raises nothing. Setting 10 from 0 raises Changing,
                // stores 10, then raises Changed.
                if (mDalCriterio != value)
                {
                    // Changing fires before the store so handlers still read the old value through
                    // DalCriterio. Changed fires after it, so they read the new one.
                    RaiseNotifyPropertyChanging("DalCriterio");
                    mDalCriterio = value;
                    RaiseNotifyPropertyChanged("DalCriterio");
                }
            }
        }

        /// <summary>
        /// "Al criterio"
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdParametri")]
        public int AlCriterio
        {
            get
            {
                return mAlCriterio;
            }

            set
            {
                // Nothing here checks AlCriterio against DalCriterio. Setting AlCriterio = 2 while
                // DalCriterio = 10 stores 2 unchanged.
                if (mAlCriterio != value)
                {
                    RaiseNotifyPropertyChanging("AlCriterio");
                    mAlCriterio = value;
                    RaiseNotifyPropertyChanged("AlCriterio");
                }
            }
        }

        /// <summary>
        /// "Dal documento origine"
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoDocumentoOrigine")]
        public TipologiaDocumento DalDocumentoOrigine
        {
            get
            {
                return mDalDocumentoOrigine;
            }

            set
            {
                // The != comparison decides whether notices fire. Assigning the same document type
                // again raises neither.
                if (mDalDocumentoOrigine != value)
                {
                    RaiseNotifyPropertyChanging("DalDocumentoOrigine");
                    mDalDocumentoOrigine = value;
                    RaiseNotifyPropertyChanged("DalDocumentoOrigine");
                }
            }
        }

        /// <summary>
        /// "Al documento origine"
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoDocumentoOrigine")]
        public TipologiaDocumento AlDocumentoOrigine
        {
            get
            {
                return mAlDocumentoOrigine;
            }

            set
            {
                if (mAlDocumentoOrigine != value)
                {
                    RaiseNotifyPropertyChanging("AlDocumentoOrigine");
                    mAlDocumentoOrigine = value;
                    RaiseNotifyPropertyChanged("AlDocumentoOrigine");
                }
            }
        }

        /// <summary>
        /// "Dalla destinazione"
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoDocumentoDestinazione")]
        public TipologiaDocumento DalDocumentoDestinazione
        {
            get
            {
                return mDalDocumentoDestinazione;
            }

            set
            {
                // Same guarded pattern as the origin pair. The destination bounds are independent
                // of the origin bounds and are not compared with them.
                if (mDalDocumentoDestinazione != value)
                {
                    RaiseNotifyPropertyChanging("DalDocumentoDestinazione");
                    mDalDocumentoDestinazione = value;
                    RaiseNotifyPropertyChanged("DalDocumentoDestinazione");
                }
            }
        }

        /// <summary>
        /// "Alla destinazione"
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoDocumentoDestinazione")]
        public TipologiaDocumento AlDocumentoDestinazione
        {
            get
            {
                return mAlDocumentoDestinazione;
            }

            set
            {
                if (mAlDocumentoDestinazione != value)
                {
                    RaiseNotifyPropertyChanging("AlDocumentoDestinazione");
                    mAlDocumentoDestinazione = value;
                    RaiseNotifyPropertyChanged("AlDocumentoDestinazione");
                }
            }
        }
        #endregion
    }
}
