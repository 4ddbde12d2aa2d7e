/*
 * Defines three purchase document entities: a provisional received invoice, a received invoice and
 * a received credit note. Each one fixes its document type by overriding TipoDocumento with a
 * constant. Each holds its rows in a collection typed to its own row class and hands that
 * collection out as an untyped IList through GetRigheDocumento. The two final documents add a
 * required document date to the inherited validation. The provisional invoice turns off Intrastat
 * generation.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class FatturaRicevutaProvvisoriaEntity : FatturaRicevutaBaseEntity
    {
        /// <summary>
        /// The value written under the TipoDocumento column comes from the class itself, so a
        /// provisional invoice can never be saved with another type.
        /// </summary>
        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento { get { return TipologiaDocumento.FatturaRicevutaProvvisoria; } }

        [DataMember]
        public ObservableSlave1N<RigaDocumentoFatturaRicevutaProvvisoria> RigheDocumento { get; set; }

        /// <summary>
        /// Returns the same instance as RigheDocumento, so a caller working through the base type
        /// sees the typed rows; it is null until the property has been assigned.
        /// </summary>
        public override IList GetRigheDocumento()
        {
            return this.RigheDocumento;
        }

        /// <summary>
        /// Hard-coded to false, so provisional invoices never produce Intrastat data, whatever the
        /// base class would decide.
        /// </summary>
        public override bool GeneraIntrastat { get { return false; } }
    }

    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class FatturaRicevutaEntity : FatturaRicevutaBaseEntity
    {
        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento { get { return TipologiaDocumento.FatturaRicevuta; } }

        /// <summary>
        /// The base rules run first, so their messages come before this one; a date that
        /// DBHelper.IsNullDate treats as empty adds one message with code -1 tied to the
        /// DataDocumento field.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (DBHelper.IsNullDate(DataDocumento))
            {
                messageList.Add(new MessageItem("Compilare la Data Documento", -1, "DataDocumento"));
            }
        }

        [DataMember]
        public ObservableSlave1N<RigaDocumentoFatturaRicevuta> RigheDocumento { get; set; }

        public override IList GetRigheDocumento()
        {
            return this.RigheDocumento;
        }
    }

    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class NotaDiCreditoRicevutaEntity : NotaDiCreditoRicevutaBaseEntity
    {
        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento { get { return TipologiaDocumento.NotaDiCreditoRicevuta; } }

        /// <summary>
        /// Same rule as for the received invoice: after the base checks, an empty document date
        /// adds a message tied to DataDocumento.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (DBHelper.IsNullDate(DataDocumento))
            {
                messageList.Add(new MessageItem("Compilare la Data Documento", -1, "DataDocumento"));
            }
        }

        [DataMember]
        public ObservableSlave1N<RigaDocumentoNotaDiCreditoRicevuta> RigheDocumento { get; set; }

        public override IList GetRigheDocumento()
        {
            return this.RigheDocumento;
        }
    }
}
