/*
 * Modal entity carrying a RiclassificazioneBilancioRigaParamEntity, a BilancioCompleto flag and a
 * TempTable of RigheBilancio. Only RigheBilancio raises change notifications, and only when a
 * different reference is assigned.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract]
    public class RiclassificazioneBilancioRigaTotaleEntity : AbstractModalEntity
    {
        const int LUNGHEZZA_CAMPO = 10;
        public RiclassificazioneBilancioRigaTotaleEntity()
        { }

        #region Metodi

        /// <summary>
        /// The body is empty and does not call the base, so validating this entity never adds a
        /// message.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion

        #region Proprietà
        [DataMember]
        public RiclassificazioneBilancioRigaParamEntity Parametri { get; set; }

        [DataMember]
        public bool BilancioCompleto { get; set; }

        private TempTable mRigheBilancio;
        [DataMember]
        public TempTable RigheBilancio
        {
            get { return mRigheBilancio; }
            set { if (mRigheBilancio != value) { this.RaiseNotifyPropertyChanging("RigheBilancio"); mRigheBilancio = value; this.RaiseNotifyPropertyChanged("RigheBilancio"); } }
        }
        #endregion
    }
}
