/*
 * A ScaglioniInail row marked EDICachable under that name: code, description, a percentage and a
 * reduction percentage, with who created it and who last changed it and when. Unlike Parcella,
 * every setter is public, and the columns CodScaglione and PercRiduzForfettaria share their names
 * with ScaglioniInps.
 */
using System;
using EDI = Pellarex.EstroAF;
using ENU = Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EDI.EDICachable(CardItemNames = new string[] { "ScaglioniInail" })]
    public class ScaglioniInail : EDI.EntityDataInfoBase
    {

        [DataMemberAttribute]
        [EDI.Column(Name = "CodScaglione")]
        public String ScaglioneInail { get; set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "Descrizione")]
        public String Descrizione { get; set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "PercInail")]
        public Decimal PercentualeInail { get; set; }

        // Both percentages are plain decimals with no range check, so any value, negative
        // included, is accepted.
        [DataMemberAttribute]
        [EDI.Column(Name = "PercRiduzForfettaria")]
        public Decimal PercentualeRiduzioneInail { get; set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "Utente")]
        public String Utente { get; set; }

        // An unset DateTime stays at default(DateTime), a real value rather than null, so a row
        // never stamped is not told apart by its type.
        [DataMemberAttribute]
        [EDI.Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica { get; set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "UtenteInserimento")]
        public String UtenteInserimento { get; set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "DataInserimento")]
        public DateTime DataInserimento { get; set; }
    }
}
