/*
 * A report filter holding a string range of variation codes from CodiceDa to CodiceA, on top of
 * the mail-sending report base. Each code is limited by StringLen(10), and both map from the
 * CodiceVariazione input property.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VariazioniIvaReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Both fields start null, so a first assignment of any string, even an empty one, counts
        /// as a change.
        /// </summary>
        private string mCodiceDa;
        private string mCodiceA;

        #region Proprietà

        /// <summary>
        /// CodiceDa.
        /// </summary>
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "CodiceVariazione")]
        [DataMember]
        public string CodiceDa
        {
            get { return mCodiceDa; }
            set
            {
                if (mCodiceDa != value)
                {
                    // Changing is raised while mCodiceDa still holds the old code, and Changed
                    // after the new code is stored.
                    this.RaiseNotifyPropertyChanging("CodiceDa");
                    this.mCodiceDa = value;
                    this.RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }

        /// <summary>
        /// CodiceA.
        /// </summary>
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "CodiceVariazione")]
        [DataMember]
        public string CodiceA
        {
            get { return mCodiceA; }
            set
            {
                if (mCodiceA != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceA");
                    this.mCodiceA = value;
                    this.RaiseNotifyPropertyChanged("CodiceA");
                }
            }
        }

        #endregion
    }
}
