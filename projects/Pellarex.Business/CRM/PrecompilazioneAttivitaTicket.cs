/*
 * Holds codes, descriptions, notes and option flags for ticket activities as a data-contract
 * entity derived from EntityDataInfoBase, pairing each assignment or classification code with a
 * description field.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class PrecompilazioneAttivitaTicket : EntityDataInfoBase
    {
        public PrecompilazioneAttivitaTicket() : base() { }

        [DataMember]
        [Column(Name = "CodPrecompilazione")]
        public String Precompilazione { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; set; }

        /// <summary>
        /// Assignment group and operator are string codes; their Column names (CodiceGruppoAss,
        /// CodOperaioAss) differ from the property names, and that name is what ties each to its
        /// column.
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceGruppoAss")]
        public String GruppoCRMAssegnazione { get; set; }

        [DataMember]
        [Column(Name = "CodOperaioAss")]
        public String OperatoreAssegnazione { get; set; }

        /// <summary>
        /// IdStatoTicket is an Int32 that defaults to 0 when unset, while ticket type and activity
        /// are string codes.
        /// </summary>
        [DataMember]
        [Column(Name = "IdStatoTicket")]
        public Int32 IdStatoTicket { get; set; }

        [DataMember]
        [Column(Name = "CodTipologiaTicket")]
        public String TipologiaTicket { get; set; }

        [DataMember]
        [Column(Name = "CodAttivitaTicket")]
        public String CodiceAttivitaTicket { get; set; }

        [DataMember]
        [Column(Name = "Note")]
        public String Note { get; set; }

        /// <summary>
        /// These flags are non-nullable Booleans, so an unset value is false; their Column names
        /// are shorter than the property names.
        /// </summary>
        [DataMember]
        [Column(Name = "AssegnaAMeStesso")]
        public Boolean AssegnaAttivitaAMeStesso { get; set; }

        [DataMember]
        [Column(Name = "TestoDomandaInAttivita")]
        public Boolean TestoDomandaTicketInAttivita { get; set; }

        [DataMember]
        [Column(Name = "TestoAttivitaInRisposta")]
        public Boolean TestoAttivitaInRispostaTicket { get; set; }

        /// <summary>
        /// Each description property pairs with a code or id above but is a separate value; nothing
        /// in the class fills it or checks it against that code.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneCodiceAttivita")]
        public String DescrizioneCodiceAttivitaTicket { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneGruppoCRMAss")]
        public String DescrizioneGruppoCRMAssegnazione { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneOperatoreAss")]
        public String DescrizioneOperatoreAssegnazione { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneStatoTicket")]
        public String DescrizioneStatoTicket { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneTipologiaTicket")]
        public String DescrizioneTipologiaTicket { get; set; }

        [DataMember]
        [Column(Name = "NoteRisposta")]
        public String NoteRisposta { get; set; }

    }
}
