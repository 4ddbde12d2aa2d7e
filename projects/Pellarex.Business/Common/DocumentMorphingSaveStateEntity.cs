/*
 * Holds a single description for a modal save-state entity, serialized under the entity data
 * contract namespace; its setter raises a changing notification before storing and a changed
 * notification after, and only when the new value differs.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DocumentMorphingSaveStateEntity : AbstractModalEntity
    {
        #region Members
        private String mDescrizione;
        #endregion

        #region Public Properties 

        [DataMember]
        [StringLen(50)]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion
        /// <summary>
        /// Adds no rules beyond the base validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
