/*
 * Carries the data of a modal request that links tickets to a sales document: the ticket rows sit
 * in a TempTable, together with the counterpart, document dates, type, family and contract id.
 * Only the row table raises change notifications; the remaining fields are plain auto-properties
 * that change silently.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// KnownType lets the data contract serializer accept RigaAssociazioneTicket objects wherever a
    /// more general type is declared, as with the rows carried inside the TempTable.
    /// </summary>
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaAssociazioneTicket))]
    public class AssociazioneTicketEntity : AbstractModalEntity
    {
        private TempTable mRigheAssociazioneTicket;


        public AssociazioneTicketEntity()
        {

        }

        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember()]
        public TempTable RigheAssociazioneTicket
        {
            get { return mRigheAssociazioneTicket; }
            set
            {
                // The changing and changed events fire only when a different table is assigned;
                // assigning the current instance again does nothing.
                if (mRigheAssociazioneTicket != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheAssociazioneTicket");
                    mRigheAssociazioneTicket = value;
                    this.RaiseNotifyPropertyChanged("RigheAssociazioneTicket");
                }
            }
        }

        [DataMember]
        public Cambio CambioDocumentoEDI { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }

        [DataMember]
        public string CondizioneGeneraleFornitura { get; set; }

        [DataMember]
        public string Proprieta { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public DateTime DataDocumento { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public TipoFamigliaDocumento TipoFamigliaDocumento { get; set; }

        [DataMember]
        public int IdDocContratto { get; set; }

    }
}
