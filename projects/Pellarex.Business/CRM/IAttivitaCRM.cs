/*
 * Declares two contracts made only of read-write properties: IAttivitaCRM, the values of one
 * activity (dates, hours, flags, linked ids and labels), and IFiltriCRM, a set of string and int
 * fields plus a TipoAnagrafica. Neither declares methods, so any checking or defaulting belongs to
 * the implementing classes.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
    /// <summary>
    /// Every member has a public setter, so an implementer cannot offer any of them read-only.
    /// </summary>
    public interface IAttivitaCRM
    {
        string Description { get; set; }
        int IdAttivita { get; set; }
        int Type { get; set; }
        MostraCome BusyStatus { get; set; }
        int LabelID { get; set; }
        int ScheduleID { get; set; }
        bool AllDayEvent { get; set; }
        bool Meeting { get; set; }
        bool Private { get; set; }
        int IdAnagrafica { get; set; }
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
        bool AttivitaCalendario { get; set; }
        TipoAnagraficaClienteFornitoreLeads TipoAnagrafica { get; set; }
        string Subject { get; set; }
        string Location { get; set; }
        string ReminderInfo { get; set; }
        string RecurrenceInfo { get; set; }
        int IdOpportunita { get; set; }
        int IdStatoAttivita { get; set; }
        TipologiaDocumento TipoDocumento { get; set; }
        int IdDocumento { get; set; }
        /// <summary>
        /// Id is a string alongside the int IdAttivita; the contract ties neither to the other.
        /// </summary>
        string Id { get; set; }
        int StartHour { get; set; }
        int EndHour { get; set; }
        /// <summary>
        /// The Enum prefix picks ReminderAttivita from Pellarex.Enum and not the System.Enum type.
        /// </summary>
        Enum.ReminderAttivita ReminderAttivita { get; set; }
        string Operatore { get; set; }
        string Etichetta { get; set; }
        StatoChiusuraAttivitaOpportunita StatoChiusura { get; set; }
        bool ImpostaEtichetteDaOperatore { get; set; }
        bool ImpostaEtichettaDefaultSoloNuovo { get; set; }
        bool AttivitaPerAltri { get; set; }
        int IdAgente { get; set; }
        int IdTicket { get; set; }
        int IdAttivitaTicket { get; set; }
    }

    /// <summary>
    /// Holds only values; applying them is left to the code that reads it.
    /// </summary>
    public interface IFiltriCRM
    {
        TipoAnagraficaClienteFornitoreLeads TipoAnagrafica { get; set; }
        int IdAnagrafica { get; set; }
        string Nazione { get; set; }
        string Area { get; set; }
        string Regione { get; set; }
        string Categoria { get; set; }
        string Profilazione { get; set; }
        string Famiglia { get; set; }
        string Tipologia { get; set; }
        int Valutazione { get; set; }
        int ValoreProfilazione { get; set; }
        int IdAgente { get; set; }
        string CondizionePagamento { get; set; }
    }
}
