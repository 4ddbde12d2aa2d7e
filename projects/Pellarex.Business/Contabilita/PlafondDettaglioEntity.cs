/*
 * Pairs a serializable container with a row type: PlafondDettaglioEntity exposes its rows through
 * one AbstractPagedData property that raises change notifications, while RigaDettaglioPlafond
 * declares the six column-mapped values of a single row as plain auto-properties.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PlafondDettaglioEntity : AbstractModalEntity
    {
        #region Members

        private AbstractPagedData mRigheDettaglioPlafond;
        #endregion

        #region Properties
        [DataMember]
        public AbstractPagedData RigheDettaglioPlafond
        {
            get { return mRigheDettaglioPlafond; }
            set
            {
                // The Changing notification is raised before the field is replaced and Changed
                // after it, so handlers see the old value first; assigning a value that != finds
                // equal raises neither.
                if (mRigheDettaglioPlafond != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheDettaglioPlafond");
                    mRigheDettaglioPlafond = value;
                    this.RaiseNotifyPropertyChanged("RigheDettaglioPlafond");
                    
                }
            }
        }


        #endregion
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioPlafond : AbstractTempTableItem
    {
        #region Members

        /// <summary>
        /// Each Column attribute names the column this value maps to; these auto-properties raise
        /// no change notifications when set, unlike RigheDettaglioPlafond.
        /// </summary>
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public Int32 IdPrimaNota { get; set; }
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public String NumeroDocumento { get; set; }
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public String RagioneSociale { get; set; }
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento { get; set; }
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get; set; }
        [DataMember]
        [Column(Name = "PlafondUtilizzato")]
        public Decimal PlafondUtilizzato { get; set; }
        #endregion
    }
}
