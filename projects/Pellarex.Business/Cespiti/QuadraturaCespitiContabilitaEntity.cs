/*
 * Holds the options of the asset-to-ledger check, a required Esercizio and the SoloSquadrature
 * flag, as a data-contract entity whose setters raise change notifications through the base class.
 * Only SoloSquadrature is handed on to formulas. Validity rests on the Required attribute and the
 * base class, because OnIsValid adds nothing.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Options for checking assets against the general ledger.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class QuadraturaCespitiContabilitaEntity : InvioMailBaseReportEntity
    {
        Int16 mEsercizio;
        bool mSoloSquadrature;

        /// <summary>
        /// Left empty, so this class adds no message of its own to the list. A year of 0 is caught
        /// only if the Required attribute or the base class treats it as missing.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        /// <summary>
        /// Required, but unlike SoloSquadrature it has no DataParameter attribute.
        /// </summary>
        [DataMember]
        [Required(Title = "Esercizio")]
        public Int16 Esercizio
        {
            get
            {
                return mEsercizio;
            }
            set
            {
                // The guard limits notifications to real changes, so assigning the same year twice
                // raises neither event. Changing fires before the store, so a listener on it still
                // reads the old year through the getter.
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }
        
        /// <summary>
        /// Passed to formulas under the same name, SoloSquadrature.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "SoloSquadrature")]
        public bool SoloSquadrature
        {
            get
            {
                return mSoloSquadrature;
            }
            set
            {
                if (mSoloSquadrature != value)
                {
                    RaiseNotifyPropertyChanging("SoloSquadrature");
                    mSoloSquadrature = value;
                    RaiseNotifyPropertyChanged("SoloSquadrature");
                }
            }
        }


    }
}
