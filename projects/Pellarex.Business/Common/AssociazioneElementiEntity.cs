/*
 * Holds a finished-product code and a list of RigaAssociazioneElementi rows as a serializable
 * entity. Each setter calls the change-notification pair only when the value differs. OnIsValid
 * adds nothing to messageList, so the entity brings no validation rules of its own.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// KnownType adds RigaAssociazioneElementi to the types the data contract serializer may meet
    /// when reading or writing this entity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaAssociazioneElementi))]
    public class AssociazioneElementiEntity : AbstractModalEntity
    {
        #region Private member

        private string mProdottoFinito;
        private ObservableList<RigaAssociazioneElementi> mRigheAssociazioneElementi;
        #endregion

        /// <summary>
        /// Verifica la validità dell'entità
        /// </summary>
        /// <param name="messageList">messageList</param>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #region Properties

        [DataMember]
        public string ProdottoFinito
        {
            get
            {
                return mProdottoFinito;
            }
            set
            {
                // String != compares by value, so assigning an equal string calls neither
                // notification method.
                if (mProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("ProdottoFinito");
                    mProdottoFinito = value;
                    RaiseNotifyPropertyChanged("ProdottoFinito");
                }
            }
        }

        [DataMember]
        public ObservableList<RigaAssociazioneElementi> RigheAssociazioneElementi
        {
            get
            {
                return mRigheAssociazioneElementi;
            }
            set
            {
                // Only replacing the whole list reaches this setter; rows added to or removed from
                // the current list go through no notification here.
                if (mRigheAssociazioneElementi != value)
                {
                    RaiseNotifyPropertyChanging("RigheAssociazioneElementi");
                    mRigheAssociazioneElementi = value;
                    RaiseNotifyPropertyChanged("RigheAssociazioneElementi");
                }
            }
        }
        #endregion
    }
}
