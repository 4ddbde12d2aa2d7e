/*
 * Holds the CodiceDa and CodiceA code filters for a report entity derived from
 * InvioMailBaseReportEntity. Each is capped at 10 characters and both name Marca as their input
 * source property. Setters notify only on a real change, and validation adds nothing.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class MarcheReportEntity : InvioMailBaseReportEntity
    {
        #region Private Data Members

        private string mCodiceDa;
        private string mCodiceA;

        #endregion

        #region Data Members

        /// <summary>
        /// Both this property and CodiceA name Marca as their source property, so they draw on the
        /// same input.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Marca")]
        public string CodiceDa
        {
            get { return mCodiceDa; }
            set
            {
                // String != compares contents, so assigning an equal code raises no notifications.
                if (mCodiceDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Marca")]
        public string CodiceA
        {
            get { return mCodiceA; }
            set
            {
                if (mCodiceA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceA");
                    mCodiceA = value;
                    RaiseNotifyPropertyChanged("CodiceA");
                }
            }
        }
        #endregion

        #region Gestione messaggi

        /// <summary>
        /// Adds no validation messages and does not call the base version.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        #endregion
    }
}
