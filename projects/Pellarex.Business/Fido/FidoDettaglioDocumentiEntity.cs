/*
 * A serializable modal entity that carries a list of document detail rows together with the same
 * id, date and delivery-date fields that FidoDettaglioDocumentiParamEntity declares.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Fido
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FidoDettaglioDocumentiEntity : AbstractModalEntity
    {
        /// <summary>
        /// The property is named RigaDettaglioDocumento, while its field is
        /// mRigheDettaglioDocumento. Only replacing the whole list raises notifications, and
        /// reassigning the same list instance raises none.
        /// </summary>
        ObservableList<RigaDettaglioDocumento> mRigheDettaglioDocumento;
        [DataMember]
        public ObservableList<RigaDettaglioDocumento> RigaDettaglioDocumento
        {
            get
            {
                return this.mRigheDettaglioDocumento;
            }
            set
            {
                if (this.mRigheDettaglioDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("RigaDettaglioDocumento");
                    this.mRigheDettaglioDocumento = value;
                    this.RaiseNotifyPropertyChanged("RigaDettaglioDocumento");
                }
            }
        }
        /// <summary>
        /// These four are auto-properties, so unlike the list they raise no change notifications
        /// when set.
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }
        [DataMember]
        public DateTime DataRiferimento { get; set; }
        [DataMember]
        public int GiorniDataPresuntaConsegnaFido { get; set; }
        [DataMember]
        public bool ConsideraDataPresuntaConsegnaFido { get; set; }
    }
}
