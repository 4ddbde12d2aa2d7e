/*
 * Holds two independent from/to ranges for a report: machine codes and work-centre codes, as four
 * serializable string properties on InvioMailBaseReportEntity. Every setter compares, raises the
 * changing notice, stores, and raises the changed notice, doing nothing when the value is
 * unchanged. Validation is overridden to add nothing.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class MacchinariReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// The machine bounds start null and name CodiceMacchina as SourcePropertyName.
        /// </summary>
        private string mCodiceMacchinarioDa;
        private string mCodiceMacchinarioA;
        /// <summary>
        /// The centre bounds start null and name CentroLavoro as SourcePropertyName. No StringLen
        /// is declared on any of the four properties.
        /// </summary>
        private string mCodiceCentroDa;
        private string mCodiceCentroA;
        #endregion

        #region "Metodi di convalida"
        /// <summary>
        /// Empty body without a call to the base OnIsValid, so the two ranges are never checked
        /// here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Nessun controllo
        }
        #endregion

        #region "Proprietà"
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceMacchina")]
        public string CodiceMacchinarioDa
        {
            get
            {
                return mCodiceMacchinarioDa;
            }

            set
            {
                // Equal strings raise nothing. Null to "M1" raises Changing, stores "M1", then
                // raises Changed.
                if (mCodiceMacchinarioDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceMacchinarioDa");
                    mCodiceMacchinarioDa = value;
                    RaiseNotifyPropertyChanged("CodiceMacchinarioDa");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceMacchina")]
        public string CodiceMacchinarioA
        {
            get
            {
                return mCodiceMacchinarioA;
            }

            set
            {
                // The setters do not compare the upper bound with CodiceMacchinarioDa, so an upper
                // bound below the lower one is stored unchanged.
                if (mCodiceMacchinarioA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceMacchinarioA");
                    mCodiceMacchinarioA = value;
                    RaiseNotifyPropertyChanged("CodiceMacchinarioA");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "CentroLavoro")]
        public string CodiceCentroDa
        {
            get
            {
                return mCodiceCentroDa;
            }

            set
            {
                // The centre range follows the same guarded pattern and is not checked against the
                // machine range.
                if (mCodiceCentroDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCentroDa");
                    mCodiceCentroDa = value;
                    RaiseNotifyPropertyChanged("CodiceCentroDa");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "CentroLavoro")]
        public string CodiceCentroA
        {
            get
            {
                return mCodiceCentroA;
            }

            set
            {
                if (mCodiceCentroA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCentroA");
                    mCodiceCentroA = value;
                    RaiseNotifyPropertyChanged("CodiceCentroA");
                }
            }
        }
        #endregion
    }
}
