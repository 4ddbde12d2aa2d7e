/*
 * Drives the edit screen for a criterion that turns one document type into another, and keeps the
 * origin and destination types, their property pickers, the grid of grouping-field rows and five
 * operation flags consistent with each other. OnInit attaches the picker filters and grid veto
 * handlers. The load and action hooks set the starting locks, and OnDataChanged runs a cascade:
 * origin type, then destination type, then the two properties, then the flags. Grouping rows are
 * seeded by AggiungiRigaNumerazione, which fetches each field definition through the server
 * command created in OnInit. Locks come from AbilitaControlli for the type-dependent controls and
 * from AbilitaOpzioni and ImpostaReadOnlyValue for the operation flags, so the order of those
 * calls decides the final state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;


namespace Pellarex.Tabelle
{
	/// <summary>
	/// Screen manager for a conversion criterion. It keeps the origin type, destination type, their
	/// property sets, the grouping rows and the automatic operation flags consistent with each
	/// other as the user edits them.
	/// </summary>
	public class CriteriTrasformazioneManager : UIManagerBase
    {
        /// <summary>
        /// Typed view of the base class's entity through an as-cast, so it is null when the bound
        /// entity is of another type; every handler below reads it directly.
        /// </summary>
        public CriteriTrasformazioneEntity Entity => mEntity as CriteriTrasformazioneEntity;

        /// <summary>
        /// Descriptors of the card's controls. This class sets only their IsReadOnly, ViewName and
        /// BrowserFilter; the edited values themselves live on Entity.
        /// </summary>
        public CodeControlDescriptor ProprietaOrigine { get; protected set; }
        public CodeControlDescriptor ProprietaDestinazione { get; protected set; }
        public CodeControlDescriptor TipoDocumentoOrigine { get; protected set; }
        public CodeControlDescriptor TipoDocumentoDestinazione { get; protected set; }
        /// <summary>
        /// Locked and unlocked only together with the destination type, in AbilitaControlli.
        /// </summary>
        public ControlDescriptor WarningBloccanti { get; protected set; }
        /// <summary>
        /// Its lock is written in three places: AbilitaControlli, ImpostaReadOnlyValue and the
        /// RegistraMagazzino and RegistraDocumento cases of OnDataChanged. Whichever runs last
        /// wins.
        /// </summary>
        public ControlDescriptor NumeraDocumento { get; protected set; }
        public ControlDescriptor RegistraMagazzino { get; protected set; }
        public ControlDescriptor RegistraDocumento { get; protected set; }
        public ControlDescriptor StampaDocumento { get; protected set; }
        /// <summary>
        /// Besides ImpostaReadOnlyValue, the StampaDocumento case also locks it and clears its
        /// value on the entity.
        /// </summary>
        public ControlDescriptor StampaSchedaTrasporto { get; protected set; }
        /// <summary>
        /// Editable only when origin and destination fall in different families; both the
        /// destination-type case and AbilitaControlli keep that rule.
        /// </summary>
        public ControlDescriptor ImportaCampiNCPCrossArea { get; protected set; }

        /// <summary>
        /// Grid over Entity.RigheTrasformazione, one RigaTrasformazione per grouping field. Deletes
        /// and name edits are checked by the handlers attached in OnInit.
        /// </summary>
        public GridControlDescriptor RigheTraformazione { get; protected set; }
        /// <summary>
        /// Picker for a row's field name. Its filter restricts it to the origin's family and hides
        /// default fields unless the destination is PackingList.
        /// </summary>
        public CodeControlDescriptor RigheTraformazione_NomeCampo { get; protected set; }
        
        /// <summary>
        /// Shared by every server lookup in this class: property resolution, field definitions and
        /// default fields.
        /// </summary>
        protected CardCommand mServerCommand;

        public override void OnInit()
        {
            // Every server lookup below goes through this command's AlbeTor, so it must exist
            // before any data event fires.
            mServerCommand = CreateCommand<CardCommand>();

            // Each filter is a delegate that reads Entity when the picker opens, so it always sees
            // the current origin and destination rather than the values at init time.
            RigheTraformazione_NomeCampo.BrowserFilter = RigheTraformazione_NomeCampo_BrowserFilter;
            RigheTraformazione.BeforeDelete = RigheTraformazione_BeforeDelete;
			RigheTraformazione.BeforeDataEdit = RigheTraformazione_BeforeDataEdit;

            ProprietaOrigine.BrowserFilter = ProprietaOrigine_BrowserFilter;
            ProprietaDestinazione.BrowserFilter = ProprietaDestinazione_BrowserFilter;
            
			// Fixed for the whole session; only the filter on this view changes with the origin.
			RigheTraformazione_NomeCampo.ViewName = "CampiTrasformazioneLinked";

            // Both type pickers read the same view and differ only in their filters: the origin
            // filter is a fixed list, and the destination filter depends on the chosen origin.
            TipoDocumentoOrigine.ViewName = "TipologieDocumento";
            TipoDocumentoOrigine.BrowserFilter = TipoDocumentoOrigine_BrowserFilter;
            TipoDocumentoDestinazione.ViewName = "TipologieDocumento";
            TipoDocumentoDestinazione.BrowserFilter = TipoDocumentoDestinazione_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Locks are set from the loaded destination type and origin property. The
            // operation-flag locks are not recomputed on load; the Modify and Duplicate paths do
            // that through AbilitaOpzioni.
            AbilitaControlli();
            // View names are set on load because OnDataChanged does not fire for values read from
            // storage.
            ProprietaOrigine.ViewName = GetViewNameProprietaDocumento(Entity.TipoDocumentoOrigine);
            // A Nessuno type, as on a blank record, falls to the default branch of
            // GetViewNameProprietaDocumento.
            ProprietaDestinazione.ViewName = GetViewNameProprietaDocumento(Entity.TipoDocumentoDestinazione);
        }

        protected override void OnAfterAction(string action)
        {
            // The base action runs first, so the entity already reflects the action before
            // defaults are recomputed.
            base.OnAfterAction(action);

            // A new operations object replaces the entity's instead of updating it. Any action
            // other than Duplicate or Modify leaves it untouched.
            OperazioniDocumenti operazioni = new OperazioniDocumenti();
            switch (action)
            {
                case "Duplicate":
                    // Duplicate and Modify recompute the operation defaults from the entity's
                    // current destination and flags, then reapply the locks.
                    operazioni.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
                    Entity.OperazioniDocumenti = operazioni;
                    // Fills the new object from the current flags and then reapplies the locks on
                    // the five operation flags.
                    AbilitaOpzioni();
                    break;
                case "Modify":
                    operazioni.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
                    Entity.OperazioniDocumenti = operazioni;
                    AbilitaOpzioni();
                    break;
            }
        }
        protected override MessageList OnBeforeAction(string action)
        {
            // The locks are set before the base action runs. The base's message list is returned
            // unchanged, so this method never blocks an action itself.
            switch (action)
            {
                case "Insert":
                    // On insert only the origin is editable. The destination unlocks after an
                    // origin is chosen, in OnDataChanged.
                    TipoDocumentoOrigine.IsReadOnly = false;
                    // Unlocked in the TipoDocumentoOrigine case of OnDataChanged once the user
                    // picks an origin.
                    TipoDocumentoDestinazione.IsReadOnly = true;
                    break;
                case "Modify":
                    // An existing criterion's origin and destination types cannot be changed.
                    TipoDocumentoOrigine.IsReadOnly = true;
                    TipoDocumentoDestinazione.IsReadOnly = true;

                    break;
            }
            return base.OnBeforeAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Property names are matched as plain strings and must equal the entity's property
            // names exactly. A changed property not listed here gets only the base handling.
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "TipoDocumentoOrigine":
                    // If the origin is reset to Nessuno, the property view keeps its previous
                    // value.
                    if(Entity.TipoDocumentoOrigine != TipologiaDocumento.Nessuno)
                    {
                        // The property picker's view follows the origin type. Example: origin
                        // OrdineDaCliente gives ProprietaOrdineDaCliente.
                        ProprietaOrigine.ViewName = GetViewNameProprietaDocumento(Entity.TipoDocumentoOrigine);
                    }
              
                    // Changing the origin resets the destination to Nessuno and drops properties
                    // and rows. The allowed destinations depend on the origin.
                    SvuotaCampi();
                    // With the destination just set to Nessuno by SvuotaCampi, this takes the
                    // lock-everything branch.
                    AbilitaControlli();

                    // This must come after AbilitaControlli. With the destination at Nessuno, that
                    // call locks everything, and the destination picker is then reopened here.
                    TipoDocumentoDestinazione.IsReadOnly = false;

                    break;
                case "TipoDocumentoDestinazione":
                    // Nessuno is handled in the else branch, which drops everything that depended
                    // on the pair.
                    if(Entity.TipoDocumentoDestinazione != TipologiaDocumento.Nessuno)
                    {
                        // Like the origin case, the view follows the type, so the previous
                        // destination property may not exist in the new view.
                        ProprietaDestinazione.ViewName = GetViewNameProprietaDocumento(Entity.TipoDocumentoDestinazione);
                        // The property view has just changed, so any previous destination property
                        // no longer applies.
                        Entity.ProprietaDestinazione = string.Empty;

                        // Families come from UtilityGestionale.TipoFamiglia. Both this test and
                        // the seeding condition below compare the two families directly, with no
                        // PackingList or InterventiTecnici remapping.
                        if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione))
                        {
                            // Cross-area import makes sense only between different families.
                            // AbilitaControlli also locks the option in that case.
                            Entity.ImportaCampiNCPCrossArea = false;
                        }
                        // All rows are dropped before reseeding, so the grid reflects only the new
                        // pair.
                        Entity.EliminaCampi();

                        // Only these pairs get grouping rows seeded: same-family pairs, plus
                        // origins or destinations that always need fixed grouping fields. Any
                        // other pair leaves the grid empty after EliminaCampi, and the user adds
                        // rows by hand.
                        if ((UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione))
                            || Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineLavorazione
                            || Entity.TipoDocumentoOrigine == TipologiaDocumento.RapportoIntervento
                            || Entity.TipoDocumentoOrigine == TipologiaDocumento.DDTRicevutoDaCliente
                            || Entity.TipoDocumentoDestinazione == TipologiaDocumento.Scontrini
                            || Entity.TipoDocumentoDestinazione == TipologiaDocumento.PackingList
                            || Entity.TipoDocumentoOrigine == TipologiaDocumento.PackingList
                            || Entity.TipoDocumentoDestinazione == TipologiaDocumento.RapportoIntervento
                            )
                        {
                            // The branches are checked in order and only the first match runs.
                            // Destination Scontrino or PackingList wins over any origin, so
                            // OrdineLavorazione to PackingList gets the PackingList set.
                            // PackingList origin with a destination other than DDTEmessoAFornitore
                            // falls through to the default-fields branch.
                            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.Scontrini)
                            {
                                // Any duplicates among the calls in these branches are skipped by
                                // AggiungiRigaNumerazione, so each branch lists only what it
                                // needs.
                                AggiungiRigaNumerazione("IdAnagrafica");
                                AggiungiRigaNumerazione("CodPagamento");
                            }
                            else if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.PackingList)
                            {
                                // The destination PackingList set takes priority, so a PackingList
                                // to PackingList pair, if it were offered, would also land here
                                // and not in the PackingList-origin branch.
                                AggiungiRigaNumerazione("IdAnagrafica");
                                AggiungiRigaNumerazione("IdVettore1");
                                AggiungiRigaNumerazione("IdIndirizzoMerce");
                            }
                            else if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineLavorazione)
                            {
                                // Reached only when the destination is neither Scontrini nor
                                // PackingList. In the destination filter, the OrdineLavorazione
                                // origin offers DDTRicevuto, FatturaRicevuta, DDTEmessoAFornitore
                                // and PackingList.
                                AggiungiRigaNumerazione("IdAnagrafica");
                                AggiungiRigaNumerazione("CodPagamento");
                                AggiungiRigaNumerazione("CodDivisa");
                                AggiungiRigaNumerazione("Fixing");
                            }
                            else if (Entity.TipoDocumentoOrigine == TipologiaDocumento.RapportoIntervento)
                            {
                                // Same set as OrdineLavorazione plus SezionaleIva. In the
                                // destination filter, a RapportoIntervento origin offers
                                // FatturaEmessa and RicevutaFiscale.
                                AggiungiRigaNumerazione("IdAnagrafica");
                                AggiungiRigaNumerazione("CodPagamento");
                                AggiungiRigaNumerazione("CodDivisa");
                                AggiungiRigaNumerazione("Fixing");
                                AggiungiRigaNumerazione("SezionaleIva");
                            }
                            else if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.RapportoIntervento)
                            {
                                // Reached for a RapportoIntervento destination whose origin is not
                                // RapportoIntervento, such as OrdineDaCliente or DDTEmesso in the
                                // destination filter. It seeds the largest fixed set, including
                                // CodCausale and CodDep.
                                AggiungiRigaNumerazione("IdAnagrafica");
                                AggiungiRigaNumerazione("CodPagamento");
                                AggiungiRigaNumerazione("CodDivisa");
                                AggiungiRigaNumerazione("Fixing");
                                AggiungiRigaNumerazione("SezionaleIva");
                                AggiungiRigaNumerazione("CodCausale");
                                AggiungiRigaNumerazione("CodDep");
                            }
                            else if (Entity.TipoDocumentoOrigine == TipologiaDocumento.DDTRicevutoDaCliente)
                            {
                                // Offered destinations for this origin are DDTEmesso,
                                // NotaDiCreditoEmessa and OrdineCliente; each gets only
                                // IdAnagrafica here.
                                AggiungiRigaNumerazione("IdAnagrafica");
                            }
                            else if (Entity.TipoDocumentoOrigine == TipologiaDocumento.PackingList && Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmessoAFornitore)
                            {
                                // IdAnagrafica and ImballaggioAutomatico are looked up in the
                                // CicloPassivo family because the target is a supplier DDT. The
                                // other fields use the PackingList mapping in
                                // AggiungiRigaNumerazione, which is CicloAttivo.
                                AggiungiRigaNumerazione("IdAnagrafica", true);
                                // The calls without the flag resolve in CicloAttivo, because
                                // AggiungiRigaNumerazione remaps a PackingList origin to that
                                // family.
                                AggiungiRigaNumerazione("IdVettore1");
                                AggiungiRigaNumerazione("IdIndirizzoMerce");
                                AggiungiRigaNumerazione("RagSocSped");
                                AggiungiRigaNumerazione("IndirizzoSped");
                                AggiungiRigaNumerazione("CittaSped");
                                AggiungiRigaNumerazione("CapSped");
                                AggiungiRigaNumerazione("ProvSped");
                                AggiungiRigaNumerazione("NazioneSped");
                                AggiungiRigaNumerazione("ImballaggioAutomatico", true);
                            }
                            else if (Entity.TipoDocumentoOrigine != TipologiaDocumento.RichiestaDiAcquisto)
                            {
                                // Abilitazione dei campi default solo se accorpo le tipologie documento ed escludo la richiesta di acquisto

                                GetCampiDefault();

                                // Shared holder for whichever row the removals below find.
                                RigaTrasformazione row = null;

                                // The extra rows come on top of the defaults just loaded; a name
                                // already present is skipped.
                                if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore)
                                {
                                    // These three are looked up in the Produzione family, not the
                                    // origin's own family, through the overload that takes the
                                    // family as given.
                                    AggiungiRigaNumerazione("CodCausale", TipoFamigliaDocumento.Produzione);
                                    AggiungiRigaNumerazione("CodScaglione", TipoFamigliaDocumento.Produzione);
                                    AggiungiRigaNumerazione("CodScaglioneInail", TipoFamigliaDocumento.Produzione);
                                }

                                // These are provisional origins. Any SezionaleIva row, which could
                                // only have come from the defaults, is dropped.
                                if (Entity.TipoDocumentoOrigine == TipologiaDocumento.FatturaEmessaProvvisoria
                                    || Entity.TipoDocumentoOrigine == TipologiaDocumento.FatturaRicevutaProvvisoria
                                    || Entity.TipoDocumentoOrigine == TipologiaDocumento.NotaDiCreditoEmessaProvvisoria
                                    || Entity.TipoDocumentoOrigine == TipologiaDocumento.RicevutaFiscaleProvvisoria
                                    || Entity.TipoDocumentoOrigine == TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria
                                    )
                                {
                                    //Campo SezionaleIVA non visibile nei progetti accorpati all'origine 
                                    if (Entity.RigheTrasformazione.Where(a => a.NomeCampo == "SezionaleIva").Count() > 0)
                                    {
                                        // Single relies on there being exactly one SezionaleIva
                                        // row. The Count test above only guarantees at least one.
                                        row = Entity.RigheTrasformazione.Where(a => a.NomeCampo == "SezionaleIva").Single();
                                        if (row != null)
                                        {
                                            // Remove acts on the entity's row collection, so the
                                            // grid loses the row at once.
                                            Entity.RigheTrasformazione.Remove(row);
                                        }
                                    }
                                }
                                else
                                {
                                    //Campi per Sezionale Iva
                                    if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa
                                    || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessaProvvisoria
                                    || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessaProvvisoria
                                    || Entity.TipoDocumentoDestinazione == TipologiaDocumento.RicevutaFiscaleProvvisoria
                                    || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaRicevuta
                                    || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaRicevutaProvvisoria
                                    || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria
                                    )
                                    {
                                        // Of the destinations listed above, only FatturaEmessa and
                                        // FatturaRicevuta pass this test and get SezionaleIva. The
                                        // provisional destinations get nothing added here.
                                        if (Entity.TipoDocumentoDestinazione != TipologiaDocumento.FatturaEmessaProvvisoria
                                        && Entity.TipoDocumentoDestinazione != TipologiaDocumento.FatturaRicevutaProvvisoria
                                        && Entity.TipoDocumentoDestinazione != TipologiaDocumento.NotaDiCreditoEmessaProvvisoria
                                        && Entity.TipoDocumentoDestinazione != TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria
                                        && Entity.TipoDocumentoDestinazione != TipologiaDocumento.RicevutaFiscaleProvvisoria
                                        )
                                        {
                                            // Added after GetCampiDefault. If the defaults already
                                            // hold SezionaleIva, this call adds nothing.
                                            AggiungiRigaNumerazione("SezionaleIva");

                                            //Campi per NC Packing
                                            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.DDTEmesso && Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa)
                                            {
                                                // For DDTEmesso to FatturaEmessa, any
                                                // ImballaggioAutomatico row the defaults brought in
                                                // is removed.
                                                if (Entity.RigheTrasformazione.Where(a => a.NomeCampo == "ImballaggioAutomatico").Count() > 0)
                                                {
                                                    row = Entity.RigheTrasformazione.Where(a => a.NomeCampo == "ImballaggioAutomatico").Single();
                                                    if (row != null)
                                                    {
                                                        Entity.RigheTrasformazione.Remove(row);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso || Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTRicevuto)
                                    {
                                        //Campi non visibili nei progetti in accorpamento
                                        if (Entity.RigheTrasformazione.Where(a => a.NomeCampo == "SezionaleIva").Count() > 0)
                                        {
                                            row = Entity.RigheTrasformazione.Where(a => a.NomeCampo == "SezionaleIva").Single();
                                            if (row != null)
                                            {
                                                Entity.RigheTrasformazione.Remove(row);
                                            }
                                        }
                                    }
                                }
                            }

                            // This runs after whichever branch matched, still inside the outer
                            // condition. IdAnagraficaRiferimento is added only for same-family
                            // CicloAttivo pairs, and only when the PackingListRiferimento module
                            // is licensed.
                            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione)
                                && UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo
                                && LicenseHelper.IsEnabled(ModuliGestionali.PackingList))
                            {
                                // Deduplicated like every other row, so it is added at most once
                                // even if the defaults already held it.
                                AggiungiRigaNumerazione("IdAnagraficaRiferimento");
                            }
                        }
                    }
                    else
                    {
                        // Clearing the destination drops everything that depended on the pair.
                        Entity.ProprietaOrigine = string.Empty;
                        // The origin property is cleared too, because AbilitaControlli will lock
                        // its picker once the destination is Nessuno.
                        Entity.ProprietaDestinazione = string.Empty;
                        Entity.ImportaCampiNCPCrossArea = false;
                        Entity.EliminaCampi();
                    }

                    // Runs for both branches. With a destination it unlocks the type-dependent
                    // controls; with Nessuno it locks them. The operation-flag locks are left as
                    // they were.
                    AbilitaControlli();
                    break;
                case "ProprietaOrigine":
                    if (!string.IsNullOrWhiteSpace(Entity.ProprietaOrigine))
                    {
                        // Stays null only if neither branch assigns it, which cannot happen; both
                        // branches below set it before use.
                        Common.ProprietaDocumentoOperativo proprieta = null;
                        // A PackingList origin resolves its properties in the CicloAttivo family,
                        // as GetCampiDefault and AggiungiRigaNumerazione also treat it.
                        if (Entity.TipoDocumentoOrigine == TipologiaDocumento.PackingList)
                        {
                            proprieta = Common.AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.ProprietaOrigine);
                        }
                        else
                        {
                            // Every origin other than PackingList resolves in its own family.
                            // Example: an OrdineAFornitore origin looks up its property in
                            // whatever family TipoFamiglia returns for OrdineAFornitore.
                            proprieta = Common.AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine), Entity.ProprietaOrigine);
                        }

                        // The entity keeps the resolved property.
                        // ProprietaDestinazione_BrowserFilter reads the origin's value settings
                        // from it when the destination picker opens.
                        Entity.SetProprietaDocumentoOrigine(proprieta);
                        ProprietaDestinazione.IsReadOnly = false;
                    }
                    else
                    {
                        // A blank origin property locks the destination picker. This handler does
                        // not touch the entity's resolved origin property.
                        ProprietaDestinazione.IsReadOnly = true;
                    }
                    // The destination property is cleared on every origin-property change.
                    // ProprietaDestinazione_BrowserFilter filters on the origin property's values,
                    // so an old choice might no longer match.
                    Entity.ProprietaDestinazione = string.Empty;
                    // AbilitaControlli recomputes ProprietaDestinazione's read-only state right
                    // after the branch above. For MPS and Scontrino destinations it therefore
                    // stays read-only even when an origin property is set.
                    AbilitaControlli();
                    break;
                case "ProprietaDestinazione":


                    // A blank value skips resolution, so this handler leaves the entity's resolved
                    // destination property as it was. The rebuild below still runs.
                    if (!string.IsNullOrWhiteSpace(Entity.ProprietaDestinazione))
                    {
                        // The destination family is used as is, with none of the
                        // PackingList-to-CicloAttivo remapping applied to the origin.
                        Common.ProprietaDocumentoOperativo proprieta = Common.AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione), Entity.ProprietaDestinazione);

                        Entity.SetProprietaDocumentoDestinazione(proprieta);
                    }

                    // Any destination-property change, including clearing it, rebuilds the
                    // operation defaults and then reapplies which flags are locked.
                    OperazioniDocumenti operazioni = new OperazioniDocumenti();
                    // The parameters take Accompagnatoria and, for OrdineDaCliente, OrdineQuadro
                    // from the resolved destination property, along with the current flags.
                    operazioni.SetDefaultOperazioni(this.ImpostaOperazioniDocumentiParamEntity());
                    Entity.OperazioniDocumenti = operazioni;
                    AbilitaOpzioni();
                    break;
                case "RegistraMagazzino":
                    // Invariant: posting to stock or registering the document forces numbering on
                    // and locks it. Numbering becomes editable again only when both posting flags
                    // are off.
                    if (Entity.RegistraMagazzino)
                    {
                        Entity.NumeraDocumento = true;
                        NumeraDocumento.IsReadOnly = true;
                    }
                    else
                    {
                        // The other posting flag decides whether the lock stays.
                        if (Entity.RegistraDocumento)
                            NumeraDocumento.IsReadOnly = true;
                        else
                            NumeraDocumento.IsReadOnly = false;
                    }
                    break;
                case "RegistraDocumento":
                    {
                        // Mirror of the RegistraMagazzino case with the two flags swapped; both
                        // cases must change together to keep the rule symmetric.
                        if (Entity.RegistraDocumento)
                        {
                            Entity.NumeraDocumento = true;
                            NumeraDocumento.IsReadOnly = true;
                        }
                        else
                        {
                            if (Entity.RegistraMagazzino)
                                NumeraDocumento.IsReadOnly = true;
                            else
                                NumeraDocumento.IsReadOnly = false;
                        }
                        break;
                    }
                case "StampaDocumento":
                    // The transport sheet can be printed only when the document is printed and the
                    // destination is CicloAttivo. Otherwise its flag is cleared as well as locked,
                    // so no stale true value stays behind.
                    if (Entity.StampaDocumento && UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione) == TipoFamigliaDocumento.CicloAttivo)
                    {
                        StampaSchedaTrasporto.IsReadOnly = false;
                    }
                    else
                    {
                        StampaSchedaTrasporto.IsReadOnly = true;
                        Entity.StampaSchedaTrasporto = false;
                    }
                    break;
            }
        }

        private void AbilitaOpzioni()
        {
            // The operations object is created if missing, because SetOperazioniDocumenti and the
            // ReadOnlyValues loop in ImpostaReadOnlyValue both dereference it.
            if (Entity.OperazioniDocumenti == null)
            {
                Entity.OperazioniDocumenti = new OperazioniDocumenti();
            }
            // SetOperazioniDocumenti runs before ImpostaReadOnlyValue, which reads this object's
            // ReadOnlyValues; reversing the two calls would apply locks from the previous
            // parameters.
            Entity.OperazioniDocumenti.SetOperazioniDocumenti(ImpostaOperazioniDocumentiParamEntity());

            ImpostaReadOnlyValue();

        }

        /// <summary>
        /// Fetches the server's default fields for the pair and hands them to the entity. It is
        /// called only from the last seeding branch of the destination case.
        /// </summary>
        private void GetCampiDefault()
        {
            List<CampiDefaultCriteriTrasformazione> campiDefault = 
                AlbeTorTabelle
                .GetCampiDefaultCriteriTrasformazione(
                mServerCommand.AlbeTor, 
                Entity.TipoDocumentoOrigine == TipologiaDocumento.PackingList ? TipologiaDocumento.OrdineDaCliente: Entity.TipoDocumentoOrigine, 
                Entity.TipoDocumentoDestinazione
                );
            // Runs before the extra rows and removals in the caller, which all work on the rows
            // this leaves in place.
            Entity.SetCampiDefault(campiDefault);

        }


        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Reacts to edits of a grid cell; e.Property names the edited column.
            base.OnDataSlaveChanged(e);
            // For items that are not RigaTrasformazione rows, row is null and both cases do
            // nothing.
            RigaTrasformazione row = e.CurrentItem as RigaTrasformazione;
            switch (e.Property)
            {
                case "IdTrasformazione":
                    if (row != null)
                    {
                        // The lookup is by id here, while AggiungiRigaNumerazione looks up by name
                        // and family. Both fill the same four descriptive fields.
                        Common.CampiTrasformazione campoTrasf = Common.AlbeTorCommon.GetCampiTrasformazione(mServerCommand.AlbeTor, row.IdTrasformazione);
                        // An invalid lookup leaves the row's descriptive fields as they were.
                        if (campoTrasf.IsValid)
                        {
                            // IdTrasformazione is not copied back, since it is the value the user
                            // just set.
                            row.NomeCampo = campoTrasf.NomeCampo;
                            row.NomeTabella = campoTrasf.NomeTabella;
                            row.DescrizioneCampo = campoTrasf.DescrizioneCampo;
                            row.IsDefault = campoTrasf.IsDefault;
                        }
                    }
                    break;
                case "NomeCampo":
                    if (row != null)
                    {
                        // A row must always have a field name, so a blank entry reverts to the
                        // previous value.
                        if (string.IsNullOrWhiteSpace(row.NomeCampo))
                        {
                            // Reverts to the value before the edit, so the row keeps the name it
                            // had.
                            row.NomeCampo = (string)e.OldValue;
                        }
                    }
                    break;
            }
        }


        private void SvuotaCampi()
        {
            // The destination is reset first, so the AbilitaControlli call that follows in the
            // origin case sees Nessuno and locks everything.
            Entity.TipoDocumentoDestinazione = TipologiaDocumento.Nessuno;
            Entity.ProprietaOrigine = string.Empty;
            Entity.ProprietaDestinazione = string.Empty;
            Entity.ImportaCampiNCPCrossArea = false;
            // Rows are dropped because their field definitions were resolved in the old origin's
            // family.
            Entity.EliminaCampi();
        }


        /// <summary>
        /// Adds one grouping row for nomeCampo unless a row with that name exists. The row is
        /// appended first and then filled from the server definition. Example: with a PackingList
        /// origin, AggiungiRigaNumerazione("IdAnagrafica", true) resolves in CicloPassivo, while
        /// AggiungiRigaNumerazione("IdVettore1") resolves in CicloAttivo.
        /// </summary>
        protected virtual void AggiungiRigaNumerazione(string nomeCampo, bool packingCicloPassivo = false)
        {
            // Rows are deduplicated by field name: asking for a field already in the grid does
            // nothing. This is what lets the callers above add overlapping sets safely.
            if (Entity.RigheTrasformazione.Where(a => a.NomeCampo == nomeCampo).Count() == 0)
            {
                RigaTrasformazione riga = new RigaTrasformazione();
                // The row joins the collection before its fields are set, so the grid holds it
                // even while it is still blank.
                Entity.RigheTrasformazione.Add(riga);
                // Origins in the InterventiTecnici family, and PackingList, take their field
                // definitions from CicloAttivo. RigheTraformazione_NomeCampo_BrowserFilter uses
                // the same mapping, so the two must change together.
                TipoFamigliaDocumento tipoFamiglia = (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.InterventiTecnici || Entity.TipoDocumentoOrigine == TipologiaDocumento.PackingList) ? TipoFamigliaDocumento.CicloAttivo : UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine);
                // The packingCicloPassivo flag overrides the family mapping above, whatever the
                // origin.
                if (packingCicloPassivo)
                {
                    tipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
                }
                // Lookup by field name within the chosen family. The returned id, name, table,
                // description and IsDefault are copied onto the row.
                Common.CampiTrasformazione campoTrasf = Common.AlbeTorCommon.GetCampiTrasformazione(mServerCommand.AlbeTor, nomeCampo, tipoFamiglia);
                riga.IdTrasformazione = campoTrasf.IdTrasformazione;
                riga.NomeCampo = campoTrasf.NomeCampo;
                riga.NomeTabella = campoTrasf.NomeTabella;
                riga.DescrizioneCampo = campoTrasf.DescrizioneCampo;
                riga.IsDefault = campoTrasf.IsDefault;

            }
        }
        /// <summary>
        /// Same as the overload above, but the family is used exactly as passed, with no
        /// InterventiTecnici or PackingList remapping.
        /// </summary>
        protected virtual void AggiungiRigaNumerazione(string nomeCampo, TipoFamigliaDocumento tipoFamiglia)
        {
            // Same name-based dedupe as the first overload, so a field already seeded under
            // another family is not added again under this one.
            if (Entity.RigheTrasformazione.Where(a => a.NomeCampo == nomeCampo).Count() == 0)
            {
                RigaTrasformazione riga = new RigaTrasformazione();
                Entity.RigheTrasformazione.Add(riga);
                Common.CampiTrasformazione campoTrasf = Common.AlbeTorCommon.GetCampiTrasformazione(mServerCommand.AlbeTor, nomeCampo, tipoFamiglia);
                riga.IdTrasformazione = campoTrasf.IdTrasformazione;
                riga.NomeCampo = campoTrasf.NomeCampo;
                riga.NomeTabella = campoTrasf.NomeTabella;
                riga.DescrizioneCampo = campoTrasf.DescrizioneCampo;
                riga.IsDefault = campoTrasf.IsDefault;

            }
        }
        /// <summary>
        /// Called on load, after a type change and after an origin-property change. It decides the
        /// type-dependent locks from the destination type, the origin property and the two
        /// families.
        /// </summary>
        private void AbilitaControlli()
        {
            // With no destination, every dependent control is locked. Otherwise the operation
            // flags are left to ImpostaReadOnlyValue, which AbilitaOpzioni calls.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.Nessuno)
            {
                ProprietaOrigine.IsReadOnly = true;
                ProprietaDestinazione.IsReadOnly = true;
                WarningBloccanti.IsReadOnly = true;
                RigheTraformazione.IsReadOnly = true;
                RegistraMagazzino.IsReadOnly = true;
                RegistraDocumento.IsReadOnly = true;
                NumeraDocumento.IsReadOnly = true;
                StampaDocumento.IsReadOnly = true;
                StampaSchedaTrasporto.IsReadOnly = true;
                ImportaCampiNCPCrossArea.IsReadOnly = true;
            }
            else
            {
                // The origin property becomes choosable as soon as a destination exists.
                ProprietaOrigine.IsReadOnly = false;
                // MPS and Scontrino destinations never take a destination property.
                if (!string.IsNullOrWhiteSpace(Entity.ProprietaOrigine)
                    && Entity.TipoDocumentoDestinazione != TipologiaDocumento.Mps
                    && Entity.TipoDocumentoDestinazione != TipologiaDocumento.Scontrini
                    )
                {
                    ProprietaDestinazione.IsReadOnly = false;
                }
                else
                {
                    ProprietaDestinazione.IsReadOnly = true;
                }
                WarningBloccanti.IsReadOnly = false;
                // The grid opens with the destination. Row-level delete and edit limits still
                // apply through the grid handlers.
                RigheTraformazione.IsReadOnly = false;

                // Cross-area import is editable only when origin and destination belong to
                // different families.
                if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione))
                {
                    ImportaCampiNCPCrossArea.IsReadOnly = true;
                }
                else
                {
                    ImportaCampiNCPCrossArea.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// Maps a document type to the view that lists that type's properties; the result feeds the
        /// ViewName of both property pickers.
        /// </summary>
        private string GetViewNameProprietaDocumento(TipologiaDocumento tipoDocumento)
        {
            // Example: DDTRicevutoDaCliente gives ProprietaDdtRicevutiDaCliente, while an unlisted
            // type such as Nessuno gets ProprietaDdtEmessi.
            switch (tipoDocumento)
            {
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    return "ProprietaRichOffertaAFornitore";
                case TipologiaDocumento.OffertaDiVendita:
                    return "ProprietaOfferteDiVendita";
                case TipologiaDocumento.OrdineDaCliente:
                    return "ProprietaOrdineDaCliente";
                case TipologiaDocumento.DDTEmesso:
                    return "ProprietaDdtEmessi";
                case TipologiaDocumento.DDTEmessoAFornitore:
                    return "ProprietaDdtEmessiAFornitore";
                case TipologiaDocumento.FatturaEmessa:
                    return "ProprietaFattureEmesse";
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                    return "ProprietaFattureEmesseProvv";
                case TipologiaDocumento.RicevutaFiscale:
                    return "ProprietaRicevuteFiscali";
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    return "ProprietaRicevuteFiscaliProvv";
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    return "ProprietaNoteDiCreditoEmesse";
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    return "ProprietaNoteDiCreditoEmeProvv";
                case TipologiaDocumento.OrdineAFornitore:
                    return "ProprietaOrdiniAFornitore";
                case TipologiaDocumento.DDTRicevuto:
                    return "ProprietaDdtRicevuti";
                case TipologiaDocumento.FatturaRicevuta:
                    return "ProprietaFattureRicevute";
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    return "ProprietaFattureRicevuteProvv";
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    return "ProprietaNoteDiCreditoRicevute";
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    return "ProprietaNoteDiCreditoRicProvv";
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    return "ProprietaDdtRicevutiDaCliente";
                case TipologiaDocumento.OrdineLavorazione:
                    return "ProprietaOrdiniDiLavorazione";
                case TipologiaDocumento.RapportoIntervento:
                    return "ProprietaInterventi";
                case TipologiaDocumento.RichiestaDiAcquisto:
                    return "ProprietaRichDiAcquisto";
                case TipologiaDocumento.PackingList:
                    return "ProprietaPackingList";
                // Any type not listed, such as MPS or Scontrino, falls back to the issued-DDT
                // property view.
                default:
                    return "ProprietaDdtEmessi";
            }
        }

        /// <summary>
        /// Applies the per-destination locks on the five operation flags. It is called only from
        /// AbilitaOpzioni, after the operations object has been refreshed.
        /// </summary>
        private void ImpostaReadOnlyValue()
        {
            // A PackingList destination locks all five operation flags and never looks at
            // ReadOnlyValues.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.PackingList)
            {
                RegistraDocumento.IsReadOnly = true;
                RegistraMagazzino.IsReadOnly = true;
                NumeraDocumento.IsReadOnly = true;
                StampaSchedaTrasporto.IsReadOnly = true;
                StampaDocumento.IsReadOnly = true;
                return;
            }

            // All five flags are unlocked first and then only those in ReadOnlyValues are locked
            // again. Without this reset, locks from a previous destination would persist. Names
            // not handled by the switch are ignored.
            RegistraDocumento.IsReadOnly = false;
            RegistraMagazzino.IsReadOnly = false;
            NumeraDocumento.IsReadOnly = false;
            StampaSchedaTrasporto.IsReadOnly = false;
            StampaDocumento.IsReadOnly = false;
            // A name listed more than once just sets the same lock again.
            foreach (string property in Entity.OperazioniDocumenti.ReadOnlyValues)
            {
                switch (property)
                {
                    case "RegistraDocumento":
                        RegistraDocumento.IsReadOnly = true;
                        break;
                    case "RegistraMagazzino":
                        RegistraMagazzino.IsReadOnly = true;
                        break;
                    case "NumeraDocumento":
                        NumeraDocumento.IsReadOnly = true;
                        break;
                    case "StampaSchedaTrasporto":
                        StampaSchedaTrasporto.IsReadOnly = true;
                        break;
                    case "StampaDocumento":
                        StampaDocumento.IsReadOnly = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the parameters from which OperazioniDocumenti derives default flag values and
        /// locked flags, all taken from the current destination and entity flags.
        /// </summary>
        private OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity operazioniDocParam = new OperazioniDocumentiParamEntity();

            // Only the destination type is passed; the origin plays no part in the flag defaults.
            operazioniDocParam.TipoDocumento = Entity.TipoDocumentoDestinazione;

            // With no resolved destination property, Accompagnatoria is false and OrdineQuadro
            // keeps the entity's default.
            if (Entity.ProprietaDocumentoDestinazioneEDI != null)
            {
                operazioniDocParam.Accompagnatoria = Entity.ProprietaDocumentoDestinazioneEDI.Accompagnatoria;
                if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineDaCliente)
                {
                    // The cast assumes the destination property of an OrdineCliente is a
                    // ProprietaDocumentoVendita. Any other type makes it throw
                    // InvalidCastException.
                    operazioniDocParam.OrdineQuadro = ((ProprietaDocumentoVendita)Entity.ProprietaDocumentoDestinazioneEDI).OrdineQuadro;
                }
            }
            else
            {
                operazioniDocParam.Accompagnatoria = false;
            }

            // The current entity flags are passed both as the document's state and as the
            // operations requested, so defaults are computed from what the user has already
            // ticked.
            operazioniDocParam.DocumentoEmesso = Entity.NumeraDocumento;
            operazioniDocParam.DocumentoRegistrato = Entity.RegistraDocumento;
            operazioniDocParam.DocumentoRegistratoMagazzino = Entity.RegistraMagazzino;
            operazioniDocParam.DocumentoStampato = Entity.StampaDocumento;
            // Always false on this screen, whatever the flags.
            operazioniDocParam.AggiornaValoriMagazzino = false;

            // Numbering, registration and printing are each passed twice, once as the document's
            // state above and once as the requested operation here. Stock posting appears only as
            // state.
            operazioniDocParam.NumeraDocumento = Entity.NumeraDocumento;
            operazioniDocParam.RegistraDocumento = Entity.RegistraDocumento;
            operazioniDocParam.StampaDocumento = Entity.StampaDocumento;

            // These two origin flags are fixed for every criterion set up on this screen.
            operazioniDocParam.FromPickingFatturazione = true;
            // Together with FromPickingFatturazione above, these are constants, not read from the
            // entity.
            operazioniDocParam.FromOperazioniDifferite = false;
            return operazioniDocParam;
        }

        /// <summary>
        /// Restricts the origin picker to a fixed list of 19 types, combined with OR through the
        /// pattern.
        /// </summary>
        private void TipoDocumentoOrigine_BrowserFilter(BrowserFilterArg arg)
        {
            // ForceWherePattern refers to DataParameter names, not enum names. Every name in the
            // pattern must match a parameter added below, and the reverse.
            arg.Filters.ForceWherePattern = ("(OrdineCliente OR DDTEmesso OR FatturaEmessa OR FatturaEmessaProvvisoria OR OrdineFornitore OR DDTRicevuto OR DDTRicDaCliente OR FatturaRicevuta OR FatturaRicevutaProvvisoria OR NotaDiCreditoEmessaProvvisoria OR NotaDiCreditoRicevutaProvvisoria OR RicevutaFiscaleProvvisoria OR OrdineLavorazione OR OfferteCliente OR RichiesteOfferte OR Intervento OR RichiesteAcquisto OR PackingList OR NotaDiCreditoEmessa)");
            // Each parameter compares the TipoDocumento column of STDTipologieDocumento with the
            // enum value as an Int. The first argument is the name the pattern uses.
            arg.Filters.Add(new DataParameter("OrdineCliente", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineDaCliente));
            arg.Filters.Add(new DataParameter("DDTEmesso", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTEmesso));
            arg.Filters.Add(new DataParameter("FatturaEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaEmessa));
            arg.Filters.Add(new DataParameter("FatturaEmessaProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaEmessaProvvisoria));
            arg.Filters.Add(new DataParameter("NotaDiCreditoEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.NotaDiCreditoEmessa));
            arg.Filters.Add(new DataParameter("NotaDiCreditoEmessaProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.NotaDiCreditoEmessaProvvisoria));
            arg.Filters.Add(new DataParameter("RicevutaFiscaleProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RicevutaFiscaleProvvisoria));
            arg.Filters.Add(new DataParameter("OrdineFornitore", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineAFornitore));
            arg.Filters.Add(new DataParameter("DDTRicevuto", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTRicevuto));
            arg.Filters.Add(new DataParameter("DDTRicDaCliente", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTRicevutoDaCliente));
            arg.Filters.Add(new DataParameter("FatturaRicevuta", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaRicevuta));
            arg.Filters.Add(new DataParameter("FatturaRicevutaProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaRicevutaProvvisoria));
            arg.Filters.Add(new DataParameter("NotaDiCreditoRicevutaProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria));
            arg.Filters.Add(new DataParameter("OrdineLavorazione", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineLavorazione));
            arg.Filters.Add(new DataParameter("OfferteCliente", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OffertaDiVendita));
            arg.Filters.Add(new DataParameter("RichiesteOfferte", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RichiestaDiOffertaFornitore));
            arg.Filters.Add(new DataParameter("RichiesteAcquisto", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RichiestaDiAcquisto));
            arg.Filters.Add(new DataParameter("Intervento", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RapportoIntervento));
            arg.Filters.Add(new DataParameter("PackingList", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.PackingList));
        }
        protected virtual void TipoDocumentoDestinazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Each origin offered by TipoDocumentoOrigine_BrowserFilter has a case here; an origin
            // with no case adds no filter at all. A case that adds a single parameter needs no
            // ForceWherePattern.
            switch (Entity.TipoDocumentoOrigine)
            {
                // Example: a RichiestaDiOffertaFornitore origin offers only OrdineFornitore as its
                // destination.
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    arg.Filters.Add(new DataParameter("OrdineFornitore", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineAFornitore));
                    break;
                case TipologiaDocumento.OffertaDiVendita:
                    // An offer can be turned into an order, another offer or a supplier quote
                    // request.
                    arg.Filters.ForceWherePattern = ("OrdineCliente OR OfferteCliente OR RichiestaDiOffertaFornitore");
                    arg.Filters.Add(new DataParameter("OrdineCliente", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineDaCliente));
                    arg.Filters.Add(new DataParameter("OfferteCliente", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OffertaDiVendita));
                    arg.Filters.Add(new DataParameter("RichiestaDiOffertaFornitore", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RichiestaDiOffertaFornitore));
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    // The parameter names are aliases. For example, DDTEmessoForn stands for
                    // TipologiaDocumento.DDTEmessoAFornitore, and RichiestaDiOffertaFornitore
                    // stands for RichiesteOfferte elsewhere in this switch.
                    arg.Filters.ForceWherePattern = ("OrdineCliente OR DDTEmesso OR FatturaEmessa OR FatturaEmessaProvvisoria OR OrdineFornitore OR RicevutaFiscale OR RicevutaFiscaleProvvisoria OR MPS OR Scontrino OR PackingList OR Intervento OR DDTEmessoForn");
                    arg.Filters.Add(new DataParameter("OrdineCliente", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineDaCliente));
                    arg.Filters.Add(new DataParameter("DDTEmesso", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTEmesso));
                    arg.Filters.Add(new DataParameter("FatturaEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaEmessa));
                    arg.Filters.Add(new DataParameter("FatturaEmessaProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaEmessaProvvisoria));
                    arg.Filters.Add(new DataParameter("OrdineFornitore", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineAFornitore));
                    arg.Filters.Add(new DataParameter("RicevutaFiscale", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RicevutaFiscale));
                    arg.Filters.Add(new DataParameter("RicevutaFiscaleProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RicevutaFiscaleProvvisoria));
                    arg.Filters.Add(new DataParameter("MPS", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.Mps));
                    arg.Filters.Add(new DataParameter("Scontrino", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.Scontrini));
                    arg.Filters.Add(new DataParameter("PackingList", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.PackingList));
                    arg.Filters.Add(new DataParameter("Intervento", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RapportoIntervento));
                    arg.Filters.Add(new DataParameter("DDTEmessoForn", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTEmessoAFornitore));
                    break;
                case TipologiaDocumento.DDTEmesso:
                    // Intervento here means RapportoIntervento, the destination that seeds the
                    // seven-field set in OnDataChanged.
                    arg.Filters.ForceWherePattern = ("FatturaEmessa OR FatturaEmessaProvvisoria OR Intervento");
                    arg.Filters.Add(new DataParameter("FatturaEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaEmessa));
                    arg.Filters.Add(new DataParameter("FatturaEmessaProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaEmessaProvvisoria));
                    arg.Filters.Add(new DataParameter("Intervento", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RapportoIntervento));
                    break;
                case TipologiaDocumento.FatturaEmessa:
                    arg.Filters.ForceWherePattern = ("NotaDiCreditoEmessa OR NotaDiCreditoEmessaProvvisoria");
                    arg.Filters.Add(new DataParameter("NotaDiCreditoEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.NotaDiCreditoEmessa));
                    arg.Filters.Add(new DataParameter("NotaDiCreditoEmessaProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.NotaDiCreditoEmessaProvvisoria));
                    break;
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                    // Provisional documents confirm only into their final form:
                    // FatturaEmessaProvvisoria offers FatturaEmessa, and similarly for the
                    // provisional cases below.
                    arg.Filters.Add(new DataParameter("FatturaEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaEmessa));
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    // A NotaDiCreditoEmessa origin offers only FatturaEmessa.
                    arg.Filters.Add(new DataParameter("FatturaEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaEmessa));
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    arg.Filters.Add(new DataParameter("NotaDiCreditoEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.NotaDiCreditoEmessa));
                    break;
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    arg.Filters.Add(new DataParameter("RicevutaFiscale", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RicevutaFiscale));
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                    arg.Filters.ForceWherePattern = ("DDTRicevuto OR FatturaRicevuta OR FatturaRicevutaProvvisoria");
                    arg.Filters.Add(new DataParameter("DDTRicevuto", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTRicevuto));
                    arg.Filters.Add(new DataParameter("FatturaRicevuta", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaRicevuta));
                    arg.Filters.Add(new DataParameter("FatturaRicevutaProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaRicevutaProvvisoria));
                    break;
                case TipologiaDocumento.DDTRicevuto:
                    arg.Filters.ForceWherePattern = ("FatturaRicevuta OR FatturaRicevutaProvvisoria");
                    arg.Filters.Add(new DataParameter("FatturaRicevuta", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaRicevuta));
                    arg.Filters.Add(new DataParameter("FatturaRicevutaProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaRicevutaProvvisoria));
                    break;
                case TipologiaDocumento.FatturaRicevuta:
                    arg.Filters.ForceWherePattern = ("NotaDiCreditoRicevuta OR NotaDiCreditoRicevutaProvvisoria");
                    arg.Filters.Add(new DataParameter("NotaDiCreditoRicevuta", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.NotaDiCreditoRicevuta));
                    arg.Filters.Add(new DataParameter("NotaDiCreditoRicevutaProvvisoria", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria));
                    break;
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    arg.Filters.Add(new DataParameter("FatturaRicevuta", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaRicevuta));
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    arg.Filters.Add(new DataParameter("NotaDiCreditoRicevuta", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.NotaDiCreditoRicevuta));
                    break;
                // Each of these three destinations takes the DDTRicevutoDaCliente branch of the
                // seeding chain, which adds only IdAnagrafica.
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    arg.Filters.ForceWherePattern = ("DDTEmesso OR NotaDiCreditoEmessa OR OrdineCliente");
                    arg.Filters.Add(new DataParameter("DDTEmesso", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTEmesso));
                    arg.Filters.Add(new DataParameter("NotaDiCreditoEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.NotaDiCreditoEmessa));
                    arg.Filters.Add(new DataParameter("OrdineCliente", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineDaCliente));
                    break;
                case TipologiaDocumento.OrdineLavorazione:
                    // Here the supplier DDT is named DDTEmessoAFornitore, while other cases call
                    // it DDTEmessoForn or DDTEmessoFornitore. Only agreement inside one case
                    // matters.
                    arg.Filters.ForceWherePattern = ("DDTRicevuto OR FatturaRicevuta OR DDTEmessoAFornitore OR PackingList");
                    arg.Filters.Add(new DataParameter("DDTRicevuto", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTRicevuto));
                    arg.Filters.Add(new DataParameter("FatturaRicevuta", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaRicevuta));
                    arg.Filters.Add(new DataParameter("DDTEmessoAFornitore", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTEmessoAFornitore));
                    arg.Filters.Add(new DataParameter("PackingList", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.PackingList));
                    break;
                case TipologiaDocumento.PackingList:
                    // The DDTEmessoFornitore choice is the pair that gets the
                    // CicloPassivo-resolved rows in OnDataChanged.
                    arg.Filters.ForceWherePattern = ("DDTEmesso OR FatturaEmessa OR DDTEmessoFornitore");
                    arg.Filters.Add(new DataParameter("DDTEmesso", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTEmesso));
                    arg.Filters.Add(new DataParameter("FatturaEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaEmessa));
                    arg.Filters.Add(new DataParameter("DDTEmessoFornitore", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.DDTEmessoAFornitore));
                    break;
                case TipologiaDocumento.RapportoIntervento:
                    arg.Filters.ForceWherePattern = ("FatturaEmessa OR RicevutaFiscale");
                    arg.Filters.Add(new DataParameter("FatturaEmessa", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaEmessa));
                    arg.Filters.Add(new DataParameter("RicevutaFiscale", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RicevutaFiscale));
                    break;
                case TipologiaDocumento.RichiestaDiAcquisto:
                    // A purchase request leads to a supplier order, a supplier quote request or a
                    // work order.
                    arg.Filters.ForceWherePattern = ("OrdineFornitore OR RichiestaDiOffertaFornitore OR OrdineLavorazione");
                    arg.Filters.Add(new DataParameter("OrdineFornitore", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineAFornitore));
                    arg.Filters.Add(new DataParameter("RichiestaDiOffertaFornitore", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.RichiestaDiOffertaFornitore));
                    arg.Filters.Add(new DataParameter("OrdineLavorazione", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineLavorazione));
                    break;
            }

        }
        /// <summary>
        /// Narrows the origin-property picker by flags of the property tables, depending on the
        /// chosen origin and destination.
        /// </summary>
        private void ProprietaOrigine_BrowserFilter(BrowserFilterArg arg)
        {
            // For passive-cycle origins, ContoLavoro properties are offered only for the
            // DDTRicDaCliente to OrdineCliente pair. Every other passive pair excludes them.
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloPassivo)
            {
                // The ContoLavoro test is on PASProprieta, so it applies only to origins whose
                // family is CicloPassivo.
                if (Entity.TipoDocumentoOrigine == TipologiaDocumento.DDTRicevutoDaCliente && Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineDaCliente)
                {
                    arg.Filters.Add(new DataParameter("ContoLavoro", "ContoLavoro", "PASProprieta", DataType.Boolean, Operator.Equal, true));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("ContoLavoro", "ContoLavoro", "PASProprieta", DataType.Boolean, Operator.Equal, false));
                }
            }

            // Blanket-order properties can be a source only when the target is also an
            // OrdineCliente.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineDaCliente && Entity.TipoDocumentoDestinazione != TipologiaDocumento.OrdineDaCliente)
            {
                // The flag is read from ATTProprieta. Example: an OrdineDaCliente origin with
                // destination DDTEmesso hides blanket-order properties.
                arg.Filters.Add(new DataParameter("OrdineQuadro", "OrdineQuadro", "ATTProprieta", DataType.Boolean, Operator.Equal, false));
            }
        }
        /// <summary>
        /// Narrows the destination-property picker so it agrees with the chosen origin property, on
        /// the ATT or PAS property table according to the destination family.
        /// </summary>
        protected virtual void ProprietaDestinazione_BrowserFilter(BrowserFilterArg arg)
        {
            // No filter is added until the origin property has been resolved through
            // SetProprietaDocumentoOrigine.
            if (Entity.ProprietaDocumentoOrigineEDI != null)
            {
                // CicloAttivo, InterventiTecnici and PuntoVendita destinations filter on
                // ATTProprieta; every other destination family filters on PASProprieta.
                if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione) == TipoFamigliaDocumento.CicloAttivo ||
                    UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione) == TipoFamigliaDocumento.InterventiTecnici ||
                    UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione) == TipoFamigliaDocumento.PuntoVendita)
                {
                    // Unit value type and taxable-base calculation must match the origin, except
                    // when the pair crosses between CicloAttivo and CicloPassivo. Those crossings
                    // skip the check.
                    if (!(UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione) == TipoFamigliaDocumento.CicloAttivo && UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloPassivo)
                        && !(UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo && UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione) == TipoFamigliaDocumento.CicloPassivo)
                    )
                    {
                        // The values come from the resolved origin property. Example: an origin
                        // property with CalcoliSuImponibile true offers only destination
                        // properties with the same setting and the same TipoValoreUnitario.
                        arg.Filters.Add(new DataParameter("ValoreUnitario", "TipoValoreUnitario", "ATTProprieta", DataType.Int, Operator.Equal, Entity.ProprietaDocumentoOrigineEDI.TipoValoreUnitario));
                        arg.Filters.Add(new DataParameter("CalcoliSuImponibile", "CalcoliSuImponibile", "ATTProprieta", DataType.Boolean, Operator.Equal, Entity.ProprietaDocumentoOrigineEDI.CalcoliSuImponibile));
                    }

                    //progetto CicloAttivo, destinazione fattura
                    if (Entity.TipoDocumentoOrigine == TipologiaDocumento.PackingList && Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa)
                    {
                        // A PackingList turned into FatturaEmessa may only use
                        // accompanying-invoice properties.
                        arg.Filters.Add(new DataParameter("Accompagnatoria", "Accompagnatoria", "ATTProprieta", DataType.Boolean, Operator.Equal, true));
                    }
                }
                else
                {
                    // A RichiesteAcquisto origin is never held to the origin's value settings.
                    if (Entity.TipoDocumentoOrigine != TipologiaDocumento.RichiestaDiAcquisto)
                    {
                        // Same cross-cycle exemption as the ATT branch, applied on the passive
                        // property table.
                        if (!(UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione) == TipoFamigliaDocumento.CicloAttivo && UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloPassivo)
                            && !(UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo && UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione) == TipoFamigliaDocumento.CicloPassivo)
                        )
                        {
                            arg.Filters.Add(new DataParameter("ValoreUnitario", "TipoValoreUnitario", "PASProprieta", DataType.Int, Operator.Equal, Entity.ProprietaDocumentoOrigineEDI.TipoValoreUnitario));
                            arg.Filters.Add(new DataParameter("CalcoliSuImponibile", "CalcoliSuImponibile", "PASProprieta", DataType.Boolean, Operator.Equal, Entity.ProprietaDocumentoOrigineEDI.CalcoliSuImponibile));
                        }
                    }

                    //progetto CicloPassivo, origine DdtRicevuto
                    if (Entity.TipoDocumentoOrigine == TipologiaDocumento.DDTRicevuto)
                    {
                        // A DDTRicevuto origin may only target non-accompanying passive-cycle
                        // properties.
                        arg.Filters.Add(new DataParameter("Accompagnatoria", "Accompagnatoria", "PASProprieta", DataType.Boolean, Operator.Equal, false));
                    }
                }

            }
        }
        /// <summary>
        /// Checks each grid delete. Setting CancelMessage carries the refusal text; leaving it null
        /// lets the delete go ahead.
        /// </summary>
        private void RigheTraformazione_BeforeDelete(BeforeDeleteArg arg)
        {
            RigaTrasformazione row = arg.CurrentItem as RigaTrasformazione;

            // Items that are not RigaTrasformazione rows pass without a check.
            if (row != null)
            {
                // Default rows cannot be deleted, except when the destination is PackingList.
                // Under NoCanc, Predefinito rows are also protected.
                if (row.IsDefault && Entity.TipoDocumentoDestinazione != TipologiaDocumento.PackingList)
                {
                    arg.CancelMessage = new TextItem("Non è possibile cancellare questo criterio di accorpamento");
                }
                else
                {
                    // NoCanc applies only to rows that are not default rows, or to default rows
                    // under a PackingList destination.
                    if (Entity.NoCanc)
                    {
                        if (row.Predefinito)
                        {
                            arg.CancelMessage = new TextItem("Non è possibile cancellare questo criterio di accorpamento perchè predefinito");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Limits the row-name picker to fields of the origin's family, so hand-added rows match
        /// the seeded ones.
        /// </summary>
        protected virtual void RigheTraformazione_NomeCampo_BrowserFilter(BrowserFilterArg arg)
        {
            // Default fields are hidden from the picker except for PackingList destinations,
            // matching the delete rule in RigheTraformazione_BeforeDelete.
            if (Entity.TipoDocumentoDestinazione != TipologiaDocumento.PackingList)
            {
                arg.Filters.Add(new DataParameter("IsDefault", "IsDefault", "STDViewCampiTrasformazione", DataType.Boolean, Operator.Equal, false));
            }

            TipoFamigliaDocumento tipoFamigliaDocumento = (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.InterventiTecnici || Entity.TipoDocumentoOrigine == TipologiaDocumento.PackingList) ? TipoFamigliaDocumento.CicloAttivo : UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine);
            // Family is compared as an Int against the view's Famiglia column.
            arg.Filters.Add(new DataParameter("Famiglia", "Famiglia", "STDViewCampiTrasformazione", DataType.Int, Operator.Equal, tipoFamigliaDocumento));
        }
        private void RigheTraformazione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // The explicit cast assumes the grid always passes a Slave1NArgBase; any other
            // argument type throws.
            RigaTrasformazione rowTransformation = ((Slave1NArgBase)arg).CurrentItem as RigaTrasformazione;
            // Only the NomeCampo column is guarded; other columns of any row stay editable.
            if (rowTransformation != null && arg.Property == "NomeCampo")
            {
                // Default rows are never editable, even for PackingList destinations, unlike
                // deletion. Predefinito rows lock under NoCanc only once they have a name, so a
                // new row can still be filled in.
                if (rowTransformation.IsDefault)
                {
                    // The row number goes into the message so the user can find the refused row.
                    arg.CancelMessage = new TextItem("Impossibile modificare, la riga contiene un criterio di accorpamento di default", -1, rowTransformation.NumeroRiga.ToString());
                }
                else if (Entity.NoCanc && !string.IsNullOrWhiteSpace(rowTransformation.NomeCampo) && rowTransformation.Predefinito)
                {
                    arg.CancelMessage = new
                        TextItem("Impossibile modificare, la riga contiene un criterio di accorpamento predefinito", -1, rowTransformation.NumeroRiga.ToString());
                }
            }
        }
    }
}
