/*
 * A report filter for block types, holding an Int16 range from CodiceDa to CodiceA on top of the
 * mail-sending report base. Both bounds map from the NumeroBlocco input property. Each setter
 * raises changing and changed notifications around the assignment, and only when the value
 * differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologiaBloccoReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Both bounds hold 0 until they are assigned.
        /// </summary>
        private Int16 mCodiceDa;
        private Int16 mCodiceA;

        #region Proprietà

        /// <summary>
        /// CodiceDa.
        /// </summary>
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "NumeroBlocco")]
        [DataMember]
        public Int16 CodiceDa
        {
            get { return mCodiceDa; }
            set
            {
                // The comparison here is numeric, so assigning the current number again raises
                // nothing.
                if (mCodiceDa != value)
                {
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
        [MapInputProperty(SourcePropertyName = "NumeroBlocco")]
        [DataMember]
        public Int16 CodiceA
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
