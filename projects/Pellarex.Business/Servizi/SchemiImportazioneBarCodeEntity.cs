/*
 * Adds a TipoBarCode setting to the shared import schema and requires a value other than Nessuno,
 * then runs every check of the base schema.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SchemiImportazioneBarCodeEntity : SchemiImportazioneBaseEntity
    {
        #region Overrides
        protected override void OnIsValid(MessageList messageList)
        {
            // This check runs before base.OnIsValid, so its message comes ahead of the base
            // schema's messages in the list.
            if( TipoBarCode == TipoBarCode.Nessuno )
                messageList.Add( new MessageItem( "Impostare il tipo BarCode" ) );

            base.OnIsValid( messageList );
        }
        #endregion
        #region Propriet
        private TipoBarCode mTipoBarCode;
        [DataMember]
        [Column( Name = "TipoBarCode")]
        public TipoBarCode TipoBarCode
        {
            get { return mTipoBarCode; }
            set { if (mTipoBarCode != value) { RaiseNotifyPropertyChanging("TipoBarCode"); mTipoBarCode = value; RaiseNotifyPropertyChanged("TipoBarCode"); } }
        }

        #endregion
    }
}
