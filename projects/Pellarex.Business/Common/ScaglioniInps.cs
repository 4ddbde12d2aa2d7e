/*
 * A ScaglioniInps row, cachable under the name ScaglioniInps, with the same shape as
 * ScaglioniInail: code, description, percentage, reduction percentage and two pairs of audit
 * fields. All setters are public and nothing validates the values.
 */
using System;
using EDI = Pellarex.EstroAF;
using ENU = Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EDI.EDICachable(CardItemNames = new string[] { "ScaglioniInps" })]
    public class ScaglioniInps : EDI.EntityDataInfoBase
    {

        // The property is ScaglioneInps but the column is the generic CodScaglione, the same
        // column name the INAIL row uses.
        [DataMemberAttribute]
        [EDI.Column(Name = "CodScaglione")]
        public String ScaglioneInps { get; set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "Descrizione")]
        public String Descrizione { get; set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "PercInps")]
        public Decimal PercentualeInps { get; set; }

        // Column PercRiduzForfettaria backs PercentualeRiduzioneInps; a rename of the property
        // leaves the column name unchanged.
        [DataMemberAttribute]
        [EDI.Column(Name = "PercRiduzForfettaria")]
        public Decimal PercentualeRiduzioneInps { get; set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "Utente")]
        public String Utente { get; set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica { get; set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "UtenteInserimento")]
        public String UtenteInserimento { get; set; }

        // DataInserimento and UltimaModifica are non-nullable, so an unassigned row reads
        // default(DateTime) for both.
        [DataMemberAttribute]
        [EDI.Column(Name = "DataInserimento")]
        public DateTime DataInserimento { get; set; }
    }
}
