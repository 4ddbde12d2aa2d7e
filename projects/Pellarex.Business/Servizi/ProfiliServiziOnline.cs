/*
 * Holds one profile as column-tagged properties: a code, description and group code, then boolean
 * switches for values that may be changed (Modifica), values that are shown (Visualizza) and tabs
 * that are hidden (Nascondi), plus integer order and offer states. Every flag is a plain bool, so
 * a newly constructed profile has all of them false and both states 0 until values are assigned.
 * State from IUpdatableEntity is the only untagged property.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class ProfiliServiziOnline : IUpdatableEntity
    {
        [Column(Name = "CodProfilo")]
        public string CodProfilo { get; set; }

        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [Column(Name = "CodGruppo")]
        public string CodGruppo { get; set; }

        [Column(Name = "ModificaValUnit")]
        public bool ModificaValUnit { get; set; }

        [Column(Name = "ModificaSconti")]
        public bool ModificaSconti { get; set; }

        [Column(Name = "ModificaSpeseCoda")]
        public bool ModificaSpeseCoda { get; set; }

        [Column(Name = "ModificaMaggScontiCoda")]
        public bool ModificaMaggScontiCoda { get; set; }

        [Column(Name = "ModificaCondizionePag")]
        public bool ModificaCondizionePag { get; set; }

        [Column(Name = "ModificaIndirizzoSped")]
        public bool ModificaIndirizzoSped { get; set; }

        [Column(Name = "ModificaIndirizzoSpedSpecifico")]
        public bool ModificaIndirizzoSpedSpecifico { get; set; }

        /// <summary>
        /// This and the next two properties use shorter names than their columns:
        /// VisualizzaCodaCarrelloDoc, VisualizzaScontiRighe and VisualizzaDatiAcquistoArticolo.
        /// </summary>
        [Column(Name = "VisualizzaCodaCarrelloDoc")]
        public bool VisualizzaCoda { get; set; }

        [Column(Name = "VisualizzaScontiRighe")]
        public bool VisualizzaSconti { get; set; }

        [Column(Name = "VisualizzaDatiAcquistoArticolo")]
        public bool VisualizzaDatiAcqArt { get; set; }

        [Column(Name = "ModificaUnMis")]
        public bool ModificaUnMis { get; set; }

        [Column(Name = "VisualizzaDataConsegna")]
        public bool VisualizzaDataConsegna { get; set; }

        [Column(Name = "VisualizzaUnMis")]
        public bool VisualizzaUnMis { get; set; }

        /// <summary>
        /// Typed int here, while ParametriGestionaliServiziOnline holds StatoOrdine as a short
        /// under column StatoOrdineCloud; NumeraOrdine and RegistraOrdine below share names with
        /// flags there too.
        /// </summary>
        [Column(Name = "StatoOrdine")]
        public int StatoOrdine { get; set; }

        [Column(Name = "ModificaStatoOrdine")]
        public bool ModificaStatoOrdine { get; set; }

        [Column(Name = "NumeraOrdine")]
        public bool NumeraOrdine { get; set; }

        [Column(Name = "RegistraOrdine")]
        public bool RegistraOrdine { get; set; }

        [Column(Name ="GestioneInserimentoMultiploAttivita")]
        public bool GestioneInserimentoMultiploAttivita { get; set; }

        /// <summary>
        /// Offer counterpart of StatoOrdine and NumeraOrdine; this class has no offer counterpart
        /// of RegistraOrdine.
        /// </summary>
        [Column(Name="StatoOfferta")]
        public int StatoOfferta { get; set; }

        [Column(Name ="NumeraOfferta")]
        public bool NumeraOfferta { get; set; }

        [Column(Name="ModificaTipoDocumento")]
        public bool ModificaTipoDocumento { get; set; }

        [Column(Name ="EscludiArticoliAZero")]
        public bool EscludiArticoliAZero { get; set; }

        /// <summary>
        /// Nascondi flags are grouped by entity: four each for Clienti and Fornitori (Indirizzi,
        /// Riferimenti, Solleciti, CRM), two for Leads (Riferimenti, CRM), plus the two article
        /// tabs.
        /// </summary>
        [Column(Name ="NascondiTabAcquistoArticoli")]
        public bool NascondiTabAcquistoArticoli { get; set; }

        [Column(Name ="NascondiTabDescrizioneArticoli")]
        public bool NascondiTabDescrizioneArticoli { get; set; }

        [Column(Name ="NascondiTabIndirizziClienti")]
        public bool NascondiTabIndirizziClienti { get; set; }

        [Column(Name ="NascondiTabRiferimentiClienti")]
        public bool NascondiTabRiferimentiClienti { get; set; }

        [Column(Name ="NascondiTabSollecitiClienti")]
        public bool NascondiTabSollecitiClienti { get; set; }

        [Column(Name ="NascondiTabCRMClienti")]
        public bool NascondiTabCRMClienti { get; set; }

        [Column(Name ="NascondiTabIndirizziFornitori")]
        public bool NascondiTabIndirizziFornitori { get; set; }

        [Column(Name ="NascondiTabRiferimentiFornitori")]
        public bool NascondiTabRiferimentiFornitori { get; set; }

        [Column(Name ="NascondiTabSollecitiFornitori")]
        public bool NascondiTabSollecitiFornitori { get; set; }

        [Column(Name ="NascondiTabCRMFornitori")]
        public bool NascondiTabCRMFornitori { get; set; }

        /// <summary>
        /// Leads have no Indirizzi or Solleciti flag, unlike Clienti and Fornitori.
        /// </summary>
        [Column(Name ="NascondiTabRiferimentiLeads")]
        public bool NascondiTabRiferimentiLeads { get; set; }

        [Column(Name ="NascondiTabCRMLeads")]
        public bool NascondiTabCRMLeads { get; set; }

        #region IUpdatableEntity Members

        public EntityState State { get; set; }

        #endregion
    }
}
