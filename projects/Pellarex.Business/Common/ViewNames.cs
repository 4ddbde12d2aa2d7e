/*
 * Constants naming browse views, one per view, each value identical to its constant's name.
 * Entries are sorted by ordinal comparison of their names, so uppercase letters come before
 * lowercase. For example, ProprietaNoteDiCreditoEmeProvv sits before ProprietaNoteDiCreditoEmesse
 * because P sorts before s. A new view belongs at its sorted place, with a value that repeats its
 * name exactly, since other code writes the same text.
 */
namespace Pellarex.Common
{
    /// <summary>
    /// Names of the browse views that code descriptors open (ViewName); each constant is the view's
    /// own name, the one the other managers write as text.
    /// </summary>
    public static class ViewNames
    {
        public const string AnagraficaAgenti = "AnagraficaAgenti";
        public const string AnagraficaArticoliServiziLav = "AnagraficaArticoliServiziLav";
        public const string AnagraficaClienti = "AnagraficaClienti";
        public const string AnagraficaFornitori = "AnagraficaFornitori";
        public const string AnagraficaIndirizziClienti = "AnagraficaIndirizziClienti";
        public const string AnagraficaLeads = "AnagraficaLeads";
        public const string AnagraficaMatricole = "AnagraficaMatricole";
        public const string AnagraficaMatricoleEsterne = "AnagraficaMatricoleEsterne";
        public const string CasseCorrispettivi = "CasseCorrispettivi";
        public const string CategorieCespiti = "CategorieCespiti";
        /// <summary>
        /// CespitiInAmm and CespitiInAmmMateriali are separate names, and a descriptor must pick
        /// one of them explicitly.
        /// </summary>
        public const string CespitiInAmm = "CespitiInAmm";
        public const string CespitiInAmmMateriali = "CespitiInAmmMateriali";
        public const string CodBollettariVendita = "CodBollettariVendita";
        public const string CodClasseOfferteVendita = "CodClasseOfferteVendita";
        public const string CodClasseOrdiniAttivi = "CodClasseOrdiniAttivi";
        public const string CodiciAttivitaTicket = "CodiciAttivitaTicket";
        public const string Commesse = "Commesse";
        public const string ContributiConai = "ContributiConai";
        public const string DatiAmmortamentoCespiti = "DatiAmmortamentoCespiti";
        public const string DatiAnagraficiCespiti = "DatiAnagraficiCespiti";
        public const string Esercizi = "Esercizi";
        public const string GruppiCRM = "GruppiCRM";
        public const string MatricoleCespiti = "MatricoleCespiti";
        public const string OperatoriCalendario = "OperatoriCalendario";
        public const string PrecompilazioneAttivitaTicket = "PrecompilazioneAttivitaTicket";
        /// <summary>
        /// Each Proprieta view has its own complete name. The Provv and AFornitore forms are
        /// separate entries, to be used exactly as written.
        /// </summary>
        public const string ProprietaDdtEmessi = "ProprietaDdtEmessi";
        public const string ProprietaDdtEmessiAFornitore = "ProprietaDdtEmessiAFornitore";
        public const string ProprietaFattureEmesse = "ProprietaFattureEmesse";
        public const string ProprietaFattureEmesseProvv = "ProprietaFattureEmesseProvv";
        public const string ProprietaNoteDiCreditoEmeProvv = "ProprietaNoteDiCreditoEmeProvv";
        public const string ProprietaNoteDiCreditoEmesse = "ProprietaNoteDiCreditoEmesse";
        public const string ProprietaOrdineDaCliente = "ProprietaOrdineDaCliente";
        public const string ProprietaRicevuteFiscali = "ProprietaRicevuteFiscali";
        public const string ProprietaRicevuteFiscaliProvv = "ProprietaRicevuteFiscaliProvv";
        public const string SezionaliContabiliProvv = "SezionaliContabiliProvv";
        public const string SezionaliIva = "SezionaliIva";
        public const string SottoClasseCespiti = "SottoClasseCespiti";
        public const string SottoCommesse = "SottoCommesse";
        /// <summary>
        /// The ticket views StatiTicket, TipologieTicket, CodiciAttivitaTicket and
        /// PrecompilazioneAttivitaTicket are spread through the list by sort order rather than
        /// grouped together.
        /// </summary>
        public const string StatiTicket = "StatiTicket";
        public const string StatoOfferta = "StatoOfferta";
        public const string StatoOrdineATT = "StatoOrdineATT";
        public const string TipologieTicket = "TipologieTicket";
    }
}
