/*
 * Drives the editing form of an accounting journal entry: it reacts to changes on the header and
 * on its accounting rows, decides which actions are enabled, and runs them. Header date changes
 * flow into the accounting competence date and fiscal year, and currency or fixing changes on a
 * row flow into that row's exchange data, its linked opening and closing due items and the entry
 * totals. When DivisaSuRighe is on, each row carries its own currency and fixing, and the header
 * property, currency and fixing fields are locked once rows exist. OnAllowAction gates each
 * action, OnBeforeAction collects blocking messages, and OnAction then runs it against the current
 * row. Clipboard rows, parcel data, subsidised-taxation amounts and a wizard for provisional
 * documents from orders are handled through modal dialogs.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Specialises the shared journal-entry manager for accounting entries, mostly by overriding
    /// its hooks and running extra steps before or after the base call.
    /// </summary>
    public class PrimeNoteContabiliManager : PrimeNoteManager
    {
        public PrimeNoteContabiliManager()
        {

        }

        /// <summary>
        /// Hides the base Entity with the accounting-entry type. The cast of mEntity throws
        /// InvalidCastException if the loaded entity is of another type.
        /// </summary>
        public new PrimaNotaContabileEntity Entity
        {
            get
            {
                return (PrimaNotaContabileEntity)mEntity;
            }
        }

        /// <summary>
        /// Descriptor for the row currency-code column. OnInit assigns its ViewName, so it must be
        /// non-null by the time OnInit runs.
        /// </summary>
        public CodeControlDescriptor RigheContabili_CodDivisa
        {
            get;
            protected set;
        }

        /// <summary>
        /// Runs the base checks first, then may cancel the delete by setting CancelMessage. It
        /// unlocks the header fields only when the delete is not cancelled.
        /// </summary>
        protected override void RigheContabili_BeforeDelete(BeforeDeleteArg arg)
        {
            base.RigheContabili_BeforeDelete(arg);

            if (arg.CurrentItem is PrimaNotaRigaContabileBase riga)
            {
                // An entry created from bill presentation keeps its client and supplier rows.
                // Setting CancelMessage is what stops the delete.
                if (Entity.DaPresentazioneEffetti)
                {
                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente || riga.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                    {
                        arg.CancelMessage = new TextItem("Prima nota di Presentazione effetti", -1);
                    }
                }

                // Header property, currency and fixing become editable only when exactly one
                // accounting row is counted here. This runs before the delete, so that count can
                // still include the row being removed. With two or more rows, the three fields
                // stay read-only.
                if (arg.CancelMessage == null)
                {
                    CodProprieta.IsReadOnly = !(Entity.GetRigheContabili<PrimaNotaRigaContabile>().Count() == 1);
                    ValutaDoc.IsReadOnly = !(Entity.GetRigheContabili<PrimaNotaRigaContabile>().Count() == 1);
                    Fixing.IsReadOnly = !(Entity.GetRigheContabili<PrimaNotaRigaContabile>().Count() == 1);
                }
            }
        }

        /// <summary>
        /// Loads the property settings for the entry's current Proprieta through AlbeTorCommon
        /// before the base method applies its own steps. The base therefore works on the updated
        /// settings.
        /// </summary>
        protected override void ImpostaInfoProprieta(string codProprieta)
        {
            Entity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(this.cz.AlbeTor, Entity.Proprieta), true);
            base.ImpostaInfoProprieta(codProprieta);
        }

        /// <summary>
        /// The entity sets its analytic cause first, so the base step sees it already in place.
        /// </summary>
        protected override void ImpostaCausaleAnalitica()
        {
            Entity.SetCausaleAnalitica();
            base.ImpostaCausaleAnalitica();
        }

        /// <summary>
        /// Adds accounting-only hidden columns on top of whatever the base hides. It must run after
        /// the base call so the base does not reset these additions.
        /// </summary>
        protected override void ImpostaVisibilitaColonneContabili()
        {
            base.ImpostaVisibilitaColonneContabili();

            // colonne PN che vanno sempre nascoste
            RigheContabili.HiddenColumns.Add("TipoRiga");

            // Credit notes hide the row registry-type column as well.
            if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCredito)
            {
                RigheContabili.HiddenColumns.Add("TipoAnagrafica");
            }
        }

        /// <summary>
        /// Recalculates the competence date after the base update, and only when the document date
        /// really changed. This path acts only when settings say the competence date follows the
        /// document date. OnDataChanged handles the opposite setting from the registration date, so
        /// the two paths never both act on one setting.
        /// </summary>
        protected override void AggiornaDataDocumento(DateTime oldDataDocumento)
        {
            base.AggiornaDataDocumento(oldDataDocumento);
            if (oldDataDocumento != Entity.DataDocumento)
            {
                if (Entity.Impostazioni.DataCompetenzaDaDataDocumento)
                {
                    // With automatic dates the competence date is rewritten silently; otherwise
                    // the user is asked first, and answering No leaves it untouched.
                    if (Entity.GestioneAutomaticaDate)
                    {
                        // Credit notes take the value DateUtility.UltimoGiornoMese returns for the
                        // document date, while other types copy the document date as is.
                        if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCredito)
                        {
                            Entity.DataCompetenzaContabile = DateUtility.UltimoGiornoMese(this.Entity.DataDocumento);
                        }
                        else
                        {
                            Entity.DataCompetenzaContabile = Entity.DataDocumento;
                        }
                        // The fiscal year is re-derived after every competence-date change,
                        // because it depends on that date.
                        ImpostaEsercizioContabile();
                    }
                    else
                    {
                        UserMessageResult res = this.ClientCommand.ShowUserMessage(new TextItem("La data documento è cambiata. Si desidera modificare la data competenza di conseguenza?", -1), UserMessageButton.YesNo);
                        if (res == UserMessageResult.Yes)
                        {
                            if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCredito)
                            {
                                Entity.DataCompetenzaContabile = DateUtility.UltimoGiornoMese(this.Entity.DataDocumento);
                            }
                            else
                            {
                                Entity.DataCompetenzaContabile = Entity.DataDocumento;
                            }
                            ImpostaEsercizioContabile();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With currency on rows, the parcel lookup also receives the current row's currency and
        /// exchange. Otherwise only the registry and row ids are passed, and the entity works
        /// without row currency data.
        /// </summary>
        protected override ParametriDatiParcelle GetParametriParcella(int idAnagrafica, int idRiga, PrimaNotaRigaContabileBase rigaCorrente)
        {
            if (Entity.Impostazioni.DivisaSuRighe)
            {
                return Entity.GetDatiParcelle(idAnagrafica, idRiga, rigaCorrente.CodiceDivisa, rigaCorrente.CambioEDI);
            }
            else
            {
                return Entity.GetDatiParcelle(idAnagrafica, idRiga);
            }
        }

        /// <summary>
        /// Restricts the cause lookup to entries whose TipoRegIva equals 0.
        /// </summary>
        private void Causale_BrowserFilter(BrowserFilterArg arg)
        {
            //filtro sul tipo registro iva in fase di ricerca
            //chiamato nella OnInit
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.None, Operator.Equal, 0));
        }

        /// <summary>
        /// Restricts the property lookup to records whose PNDocumento flag is false.
        /// </summary>
        private void Proprieta_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("PNDocumento", "PNDocumento", null, DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Filters the section lookup by the registration fiscal year, but only when that year
        /// object exists and is valid. Otherwise the lookup is left unfiltered, not emptied.
        /// </summary>
        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.EsercizioRegistrazioneEDI != null && Entity.EsercizioRegistrazioneEDI.IsValid)
            {
                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.None, Operator.Equal, Entity.EsercizioRegistrazioneEDI.CodiceEsercizio));
            }
        }

        /// <summary>
        /// Runs after the base initialisation so the views and filters set here override any base
        /// defaults. The filter delegates take effect for every later lookup on those fields.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            CodProprieta.ViewName = "ProprietaPrimeNoteCont"; 
            RigheContabili_CodDivisa.ViewName = "Divise";

            CodCausale.BrowserFilter = Causale_BrowserFilter;
            CodProprieta.BrowserFilter = Proprieta_BrowserFilter;
            this.Sezionale.BrowserFilter = Sezionale_BrowserFilter;
        }

        /// <summary>
        /// After load, the view for the section lookup is picked from the document type.
        /// Provisional received invoices and credit notes use the provisional sections view.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaRicevutaProvvisoria || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCredito)
            {
                Sezionale.ViewName = "SezionaliContabiliProvv";
            }
            else
            {
                Sezionale.ViewName = "SezionaliContabili";
            }
            // Property is locked as soon as any accounting row exists, so rows cannot end up under
            // a different property than the one they were entered with. Currency and fixing are
            // locked the same way only when currency is kept on rows.
            ImpostaInfoValutaDocumento();
            CodProprieta.IsReadOnly = Entity.GetRigheContabili<PrimaNotaRigaContabile>().Count() != 0;

            if (Entity.Impostazioni.DivisaSuRighe)
            {
                ValutaDoc.IsReadOnly = Entity.GetRigheContabili<PrimaNotaRigaContabile>().Count() != 0;
                Fixing.IsReadOnly = Entity.GetRigheContabili<PrimaNotaRigaContabile>().Count() != 0;
            }
        }

        /// <summary>
        /// Handles header field changes after the base handler. Each case works on the entity
        /// values that have already been updated.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "DataRegistrazione":
                    {
                        // Only when competence does not follow the document date does the
                        // registration date drive it. The same automatic-or-ask and credit-note
                        // rules as AggiornaDataDocumento apply.
                        if (!Entity.Impostazioni.DataCompetenzaDaDataDocumento)
                        {
                            if (Entity.GestioneAutomaticaDate)
                            {
                                if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCredito)
                                {
                                    Entity.DataCompetenzaContabile = DateUtility.UltimoGiornoMese(this.Entity.DataRegistrazione);
                                }
                                else
                                {
                                    Entity.DataCompetenzaContabile = Entity.DataRegistrazione;
                                }
                                ImpostaEsercizioContabile();
                            }
                            else
                            {
                                UserMessageResult res = this.ClientCommand.ShowUserMessage(new TextItem("La data registrazione è cambiata. Si desidera modificare la data competenza di conseguenza?", -1), UserMessageButton.YesNo);
                                if (res == UserMessageResult.Yes)
                                {
                                    if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCredito)
                                    {
                                        Entity.DataCompetenzaContabile = DateUtility.UltimoGiornoMese(this.Entity.DataRegistrazione);
                                    }
                                    else
                                    {
                                        Entity.DataCompetenzaContabile = Entity.DataRegistrazione;
                                    }
                                    ImpostaEsercizioContabile();
                                }
                            }
                        }
                        // Analytic movement dates are refreshed on every registration-date change,
                        // whatever the competence setting and the user's answer.
                        Entity.AggiornaDateMovimentoAnalitico();
                    }
                    break;
                case nameof(PrimaNotaEntity.Proprieta):
                    {
                        // After a property change, the document currency info is reapplied. Each
                        // row then re-sets its exchange from its own CambioEDI so that row values
                        // follow the new property settings.
                        ImpostaInfoValutaDocumento();
                        foreach (PrimaNotaRigaContabile item in Entity.GetRigheContabili<PrimaNotaRigaContabile>())
                        {
                            item.SetCambioRiga(item.CambioEDI);
                        }
                    }
                    break;
                case nameof(PrimaNotaEntity.Divisa):
                    {
                        // Fetches the exchange for the new header currency at the date
                        // GetDataCambio supplies and applies it to the document.
                        Cambio cambio = AlbeTorCommon.GetCambio(this.cz.AlbeTor, Entity.Divisa, GetDataCambio());
                        ImpostaCambio(cambio);
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Handles changes on detail items. Whenever the changed item is an accounting row, the
        /// header property, and with row currency also currency and fixing, become read-only. Any
        /// other detail item unlocks them.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            PrimaNotaRigaContabileBase riga = e.CurrentItem as PrimaNotaRigaContabileBase;
            CodProprieta.IsReadOnly = riga != null;

            if (Entity.Impostazioni.DivisaSuRighe)
            {
                ValutaDoc.IsReadOnly = riga != null;
                Fixing.IsReadOnly = riga != null;
            }

            if (riga != null)
            {
                switch (e.Property)
                {
                    case "CodiceDivisa":
                        {
                            #region Valorizzazione cambio riga per divise
                            // A blank currency is refused. The previous value is written back and
                            // handling stops, so none of the checks below run.
                            if (String.IsNullOrWhiteSpace(riga.CodiceDivisa))
                            {
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione! E' obbligatorio impostare una divisa", -1));
                                riga.CodiceDivisa = (String)e.OldValue;
                                return;
                            }

                            // A row switched to the header currency takes the header fixing.
                            if (riga.CodiceDivisa == Entity.Divisa)
                            {
                                riga.Fixing = Entity.Fixing;
                            }
                          
                            // Looks for rows with no registry type whose chart-of-accounts
                            // currency is set and differs from the row currency. For each such
                            // row, a warning is shown and the changed row's currency is reset to
                            // the old value. The loop iterates a ToList copy, so rewriting the
                            // currency does not disturb it.
                            foreach (PrimaNotaRigaContabile item in Entity.GetRigheContabili<PrimaNotaRigaContabile>().Where(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna && !String.IsNullOrEmpty(a.DivisaContoContabile) && a.CodiceDivisa != a.DivisaContoContabile).ToList())
                            {
                                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! Non è possibile cambiare la divisa perchè diversa da quella indicata nel piano dei conti. E' stato lasciato il vecchio valore.", -1, riga.NumeroRiga.ToString()));
                                riga.CodiceDivisa = (String)e.OldValue;
                            }

                            // With manual due items, a currency change is refused when any opening
                            // due item shares the row's IdScadenza. Rows without linked items pass
                            // this check.
                            List<RigaScadenza> scadenzeWithOldIdScadenza = Entity.ScadenzeApertura.Where(a => a.IdScadenza == riga.IdScadenza).ToList();
                            if (Entity.ScadenzeManuali && scadenzeWithOldIdScadenza.Count > 0)
                            {
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione! Non è possibile cambiare la divisa in presenza di scadenze manuali. E' stato lasciato il vecchio valore.", -1));
                                riga.CodiceDivisa = (String)e.OldValue;
                                return;
                            }


                            // AllowChangeDivisa decides, from the old currency and the row's
                            // due-item id, whether the new currency is accepted. If accepted, a
                            // row in the header currency gets the header exchange and any other
                            // currency gets null, leaving ImpostaInfoDivisa to fill it. If refused
                            // with currency on rows, the old code is restored.
                            if (AllowChangeDivisa((String)e.OldValue, riga.IdScadenza, true))
                            {
                                if (riga.CodiceDivisa == Entity.Divisa)
                                {
                                    ImpostaInfoDivisa(Entity.CambioEDI, riga);
                                }
                                else
                                {
                                    ImpostaInfoDivisa(null, riga);
                                }
                            }
                            else if(Entity.Impostazioni.DivisaSuRighe)
                            {
                                riga.CodiceDivisa = (String)e.OldValue;
                            }
                            #endregion

                            // Checked again because the row may now hold the restored old
                            // currency, which can equal the header one.
                            if (riga.CodiceDivisa == Entity.Divisa)
                            {
                                riga.Fixing = Entity.Fixing;
                            }
                        }
                        break;
                    case "Fixing":
                        #region Valorizzazione cambio riga
                        // The currency code is passed to SetFixing only when rows have their own
                        // currency. Otherwise the fixing is set on the row exchange alone.
                        if (Entity.Impostazioni.DivisaSuRighe)
                        {
                            riga.CambioEDI.SetFixing(riga.Fixing, riga.CodiceDivisa);
                        }
                        else
                        {
                            riga.CambioEDI.SetFixing(riga.Fixing);
                        }

                        // Recomputes the row's converted amounts inside RunWithoutNotification. It
                        // then reapplies the row exchange to the opening and closing due items
                        // linked by IdScadenza, and only after that recalculates the entry totals.
                        // Totals come last because they depend on the updated rows.
                        RunWithoutNotification(() => Entity.CalcolaCambioRigaContabile(riga));
                        Entity.CalcolaCambiScadenzeRiga(Entity.ScadenzeApertura.Where(a => a.IdScadenza == riga.IdScadenza).ToList(), riga.CambioEDI);
                        Entity.CalcolaCambiScadenzeRiga(Entity.ScadenzeChiusura.Where(a => a.IdScadenza == riga.IdScadenza).ToList(), riga.CambioEDI);
                        Entity.CalcolaTotali();
                        #endregion
                        break;
                    case nameof(PrimaNotaRigaContabileBase.InfoContoPk):
                    case nameof(PrimaNotaRigaContabileBase.CodiceConto):
                    case nameof(PrimaNotaRigaContabileBase.IdAnagrafica):
                        {
                            // A change of account or registry refreshes the row exchange, but only
                            // with row currency. A header-currency row copies the header fixing
                            // and exchange; any other currency gets a fresh rate at
                            // GetDataCambio's date.
                            if (Entity.Impostazioni.DivisaSuRighe)
                            {
                                if (riga.CodiceDivisa == Entity.Divisa)
                                {
                                    riga.Fixing = Entity.Fixing;
                                    riga.SetCambioRiga(Entity.CambioEDI);
                                }
                                else
                                {
                                    Cambio cambio = AlbeTorCommon.GetCambio(this.cz.AlbeTor, riga.CodiceDivisa, GetDataCambio());
                                    riga.SetCambioRiga(cambio);
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Enables or disables each action from the entry state and the current accounting row.
        /// Actions not listed fall back to the base rules.
        /// </summary>
        protected override bool OnAllowAction(String action)
        {
            PrimaNotaRigaContabileBase currRow = RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;
            switch (action)
            {
                case "DatiParcella":
                    // A new entry also needs parcel data that already belong to this row, matched
                    // either by row id or by parcel id. Saved entries need only a supplier row
                    // with a registry and the percipient flag, not tied to a deferred instalment.
                    if (Entity.EntityState == CardEntityState.Added)
                    {
                        return currRow != null && currRow.IdAnagrafica != 0 && currRow.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && currRow.Percipiente && currRow.TipoScadenzaCollegata != TipoRata.Differita && Entity.GetDatiParcelle() != null && (currRow.IdRiga == Entity.GetDatiParcelle().IdRigaContabile || currRow.IdParcella == Entity.GetDatiParcelle().IdParcella);
                    }
                    else
                    {
                        return currRow != null && currRow.IdAnagrafica != 0 && currRow.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && currRow.Percipiente && currRow.TipoScadenzaCollegata != TipoRata.Differita;
                    }
                case "ContabilizzaProvvisoriaDaOrdini":
                    // Not allowed on modified or deleted entries. When there are no due items from
                    // orders, it is allowed only if some closing due item was once a provisional
                    // received invoice and is now a received invoice.
                    if (Entity.EntityState != CardEntityState.Modified && Entity.EntityState != CardEntityState.Deleted)
                    {
                        if (!Entity.EsistonoScadenzeDaOrdine)
                        {
                            return Entity.ScadenzeChiusura.Where(r => r.TipoDocumentoOriginale == TipologiaDocumento.FatturaRicevuta && r.OldTipoDocumento == TipologiaDocumento.FatturaRicevutaProvvisoria).Count() > 0;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                case "CMFiscalitaAgevolata":
                    if (Entity.EntityState == CardEntityState.Added)
                    {
                        // Same pattern as the parcel case. A new entry requires the
                        // subsidised-taxation data to be linked to this row by row id or by
                        // fiscality id.
                        return currRow != null && currRow.IdAnagrafica != 0 && currRow.FiscalitaAgevolata && Entity.DatiFiscalitaAgevolata != null && (currRow.IdRiga == Entity.DatiFiscalitaAgevolata.IdRigaContabile || currRow.IdFiscalitaAgevolata == Entity.DatiFiscalitaAgevolata.IdFiscalita);
                    }
                    else
                    {
                        return currRow != null && currRow.IdAnagrafica != 0 && currRow.FiscalitaAgevolata;
                    }
                case "CMIncollaRigheDaXls":
                case "SKIncollaRigheXLS":
                    // Pasting rows from the spreadsheet is disabled while the entry is still in
                    // the Added state.
                    if (Entity.EntityState == CardEntityState.Added)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                case "Delete":
                    // Delete is blocked when either a bill list or an advance list is linked to
                    // the entry.
                    if (!Entity.DistintaCollegata && !Entity.DistintaAnticipiCollegata)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case "RigaCorrispettivi":
                case "RigaNessuno":
                case "RigaCliente":
                case "RigaFornitore":
                    // Switching a row's registry type is allowed only on rows of type Normale.
                    return currRow != null && currRow.TipoRiga == TipoRigaPrimaNota.Normale;
                case "CMProponiScostamento":
                case "ProponiScostamento":
                    return currRow != null && !String.IsNullOrWhiteSpace(currRow.CodiceConto);
                case "CMSituazioneClienti":
                    return currRow != null && currRow.TipoAnagrafica == TipoAnagraficaOperativa.Cliente;
                case "CMSituazioneFornitori":
                    return currRow != null && currRow.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore;
                case "CMRicalcolaFixing":
                    return OnAllowAction_CMRicalcolaFixing(currRow);

                default:
                    return base.OnAllowAction(action);
            }
        }
        /// <summary>
        /// Allowed only for deleted or modified entries with currency on rows, and only when the
        /// current row's currency is not the user's base currency. With no current row the result
        /// is false.
        /// </summary>
        private bool OnAllowAction_CMRicalcolaFixing(PrimaNotaRigaContabileBase rigaContabile)
        {
            bool allowed = Entity.EntityState == CardEntityState.Deleted || Entity.EntityState == CardEntityState.Modified;

            return rigaContabile != null && (allowed && Entity.Impostazioni.DivisaSuRighe && rigaContabile.CodiceDivisa != CurrentUserContext.DivisaBase(EstroAF.UserContext.Current));
        }
            /// <summary>
            /// Runs the base action first, then applies this entry's actions. The cases here read
            /// currRow without a null check; OnAllowAction enables the matching actions only when a
            /// current row exists.
            /// </summary>
            protected override void OnAction(String action)
            {
                base.OnAction(action);
                PrimaNotaRigaContabileBase currRow = RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;
                switch (action)
                {
                    case "RigaNessuno":
                        // Each registry-type action sets the type first, then calls
                        // ImpostaTipoAnagrafica so the row is adjusted to the new type.
                        currRow.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                        ImpostaTipoAnagrafica(currRow);
                        break;
                    case "RigaFornitore":
                        currRow.TipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
                        ImpostaTipoAnagrafica(currRow);
                        break;
                    case "RigaCliente":
                        currRow.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
                        ImpostaTipoAnagrafica(currRow);
                        break;
                    case "RigaCorrispettivi":
                        currRow.TipoAnagrafica = TipoAnagraficaOperativa.CassaCorrispettivi;
                        ImpostaTipoAnagrafica(currRow);
                        break;
                    case "DatiParcella":
                        {
                            ApriDatiParcella(currRow.IdAnagrafica);
                            break;
                        }
                    case "ContabilizzaProvvisoriaDaOrdini":
                        ContabilizzaProvvisoriaDaOrdini();
                        break;
                    case "SKIncollaRigheXLS":
                    case "CMIncollaRigheDaXls":
                        {
                            ImportaRigheDaFile(daXLS: true);
                            break;
                        }
                    case "CMFiscalitaAgevolata":
                        {
                            // CheckFiscalitaAgevolata gates the dialog. Once it closes, the row
                            // amounts are rewritten from the subsidised-taxation data.
                            if (CheckFiscalitaAgevolata())
                            {
                                ApriFiscalitaAgevolata(currRow);
                                AggiornaImportiRigaContabile(currRow);
                            }
                            break;
                        }
                    case "CMSituazioneClienti":
                        {
                            ApriStampaSituazioneClienti(currRow.IdAnagrafica, currRow.RagioneSociale);
                            break;
                        }
                    case "CMSituazioneFornitori":
                        {
                            ApriStampaSituazioneFornitori(currRow.IdAnagrafica, currRow.RagioneSociale);
                            break;
                        }
                    case "CMProponiScostamento":
                    case "ProponiScostamento":
                        {
                            // Fills both Dare and Avere on the row through the entity, then
                            // recalculates totals so the entry reflects the proposed difference.
                            Entity.SettaImportoDare(currRow);
                            Entity.SettaImportoAvere(currRow);
                            Entity.CalcolaTotali();
                            break;
                        }
                    case "CMRicalcolaFixing":
                        {
                            if (Entity.Impostazioni.DivisaSuRighe)
                            {
                                CalcolaFixingRiga();
                            }
                            break;
                        }
                    default:
                        break;
                }
            }

            /// <summary>
            /// Collects messages raised before an action runs. The base may return null, so an
            /// empty list stands in and the result is never null.
            /// </summary>
            protected override MessageList OnBeforeAction(string action)
            {
                MessageList messageList = base.OnBeforeAction(action) ?? new MessageList();
                switch (action)
                {
                    case "CMFiscalitaAgevolata":
                        PrimaNotaRigaContabileBase riga = RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;
                        this.VerificaApriFiscalitaAgevolata(messageList, riga);
                        break;
                    case "Delete":
                        // Entries generated from an order get a message pointing to the
                        // order-receipt deletion function instead.
                        if (Entity.PrimaNotaDaOrdine)
                        {
                            messageList.Add(new MessageItem("Non è possibile cancellare la prima nota perché generata da un ordine. Utilizzare la funzionalità di Eliminazione Incassi da Ordini", -1));
                        }
                        break;
                }
                return messageList;
            }

            /// <summary>
            /// After the base extraction, the first row flagged as percipient receives the parcel
            /// document total in Avere, in both value fields, plus the parcel id.
            /// </summary>
            protected override void EstraiDatiParcella()
            {
                base.EstraiDatiParcella();
                PrimaNotaRigaContabileBase riga = this.Entity.GetRigheContabili().FirstOrDefault(a => a.Percipiente);
                riga.ImportoAvere = this.Entity.GetDatiParcelle().TotaleDocumento;
                riga.ImportoAvereVB = this.Entity.GetDatiParcelle().TotaleDocumentoVB;
                riga.IdParcella = this.Entity.GetDatiParcelle().IdParcella;
            }

                /// <summary>
                /// Copies onto the given row the comment of the highest-numbered other row,
                /// skipping rows whose comment is one of the fixed automatic texts listed. For
                /// example, with row 1 "Fattura" and row 2 "Ritenuta di acconto da versare", a new
                /// row 3 gets "Fattura". Rows with a null comment are not skipped.
                /// </summary>
                protected override void CopiaCommentoRiga(PrimaNotaRigaContabileBase riga)
                {
                    PrimaNotaRigaContabileBase lastRow = Entity.GetRigheContabili<PrimaNotaRigaContabileBase>().Where(a =>
                    (a.Commento != "Ritenuta di acconto da versare") &&
                    (a.Commento != "Contributo Enasarco carico agente") &&
                    (a.Commento != "Contributo Enasarco") &&
                    (a.Commento != "Contributo Inps da versare") &&
                    (a.Commento != "Contributo Inps a nostro carico") &&
                    (a.Commento != "Contributo Inail da versare") &&
                    (a.Commento != "Contributo Inail a nostro carico") &&
                    (a.Commento != "Giroconto Ritenuta d'Acconto da Accertare") &&
                    (a.Commento != "Giroconto Ritenuta d'Acconto Accertata") &&
                    (a.Commento != "Giroconto automatico per Split Payment") &&
                    (a.NumeroRiga != riga.NumeroRiga)).OrderBy(a => a.NumeroRiga).LastOrDefault();

                    // With NonCopiareCommentoPN set and more than one client or supplier row, the
                    // comment is cleared instead of copied. With one such row or none, copying
                    // goes ahead.
                    if (lastRow != null)
                    {
                        if (Entity.Impostazioni.NonCopiareCommentoPN)
                        {
                            if (Entity.GetRigheContabili().Where(r => r.TipoAnagrafica == TipoAnagraficaOperativa.Cliente || r.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore).Count() > 1)
                            {
                                riga.Commento = string.Empty;
                                return;
                            }
                        }
                        riga.Commento = lastRow.Commento;
                    }
                }

                #region Fixing
                /// <summary>
                /// Acts only with currency on rows and a current row whose currency differs from
                /// the base currency. It opens the RicalcolaFixing modal with that currency and the
                /// row's fixing date and value. Propagation control is asked for only when the
                /// fixing is not kept per row.
                /// </summary>
                private void CalcolaFixingRiga()
                {
                    if (Entity.Impostazioni.DivisaSuRighe)
                    {
                        PrimaNotaRigaContabileBase rigaContabile = (PrimaNotaRigaContabileBase)RigheContabili.CurrentItem;
                        if (rigaContabile != null && rigaContabile.CodiceDivisa != CurrentUserContext.DivisaBase(EstroAF.UserContext.Current))
                        {
                            DatiFixingParamEntity pars = new DatiFixingParamEntity();
                            pars.Divisa = rigaContabile.CodiceDivisa;
                            pars.DataFixing = rigaContabile.CambioEDI.DataFixing;
                            pars.FixingDocumento = rigaContabile.CambioEDI.Fixing;
                            pars.ControlloPropagazione = !Entity.Impostazioni.FixingSuRighe;
                            DatiFixingResultEntity res = ClientCommand.ShowModal<DatiFixingResultEntity>("RicalcolaFixing", null, null, pars, false);
                            // A null result means the modal was closed without a new fixing, and
                            // nothing changes.
                            if (res != null)
                            {
                                // When propagation is chosen, the header fixing is updated if the
                                // header uses the same currency. Then every row in that currency,
                                // the current row included, gets the new fixing, recalculated
                                // amounts and refreshed due items. Otherwise only the current row
                                // is updated.
                                if (res.PropagaFixing)
                                {
                                    if (Entity.Divisa == rigaContabile.CodiceDivisa)
                                    {
                                        Entity.Fixing = res.NuovoFixing;
                                    }

                                    foreach (PrimaNotaRigaContabileBase riga in Entity.GetRigheContabili())
                                    {
                                        if (riga.CodiceDivisa == rigaContabile.CodiceDivisa)
                                        {
                                            riga.CambioEDI.SetFixing(res.NuovoFixing, riga.CodiceDivisa);

                                            RunWithoutNotification(() => Entity.CalcolaCambioRigaContabile(riga));
                                            Entity.CalcolaCambiScadenzeRiga(Entity.ScadenzeApertura.Where(a => a.IdScadenza == riga.IdScadenza).ToList(), riga.CambioEDI);
                                            Entity.CalcolaCambiScadenzeRiga(Entity.ScadenzeChiusura.Where(a => a.IdScadenza == riga.IdScadenza).ToList(), riga.CambioEDI);
                                        }
                                    }
                                }
                                else
                                {
                                    rigaContabile.CambioEDI.SetFixing(res.NuovoFixing, rigaContabile.CodiceDivisa);
                                    RunWithoutNotification(() => Entity.CalcolaCambioRigaContabile(rigaContabile));
                                    Entity.CalcolaCambiScadenzeRiga(Entity.ScadenzeApertura.Where(a => a.IdScadenza == rigaContabile.IdScadenza).ToList(), rigaContabile.CambioEDI);
                                    Entity.CalcolaCambiScadenzeRiga(Entity.ScadenzeChiusura.Where(a => a.IdScadenza == rigaContabile.IdScadenza).ToList(), rigaContabile.CambioEDI);
                                }
                            }
                        }
                    }
                }
            #endregion

            #region Importazione

            /// <summary>
            /// Insertion starts at the current row's NumeroRiga, or after the last row when there is
            /// no current row. Each valid
            /// result goes at the next position, while invalid ones take none. With the current row
            /// at 3, three valid results are added at 3, 4 and 5.
            /// </summary>
            private void ImportaRigheDaFileAsync(RigaContabileResult[] righeResult)
            {
                // The whole insertion runs inside RunWithoutNotification. Entity.CalcolaTotali is
                // called once at the end, after all rows are in.
                RunWithoutNotification(() =>
                {
                    MessageList messageList = new MessageList();
                    PrimaNotaRigaContabileBase newRow = null;
                    int riga = (RigheContabili.CurrentItem as PrimaNotaRigaContabileBase)?.NumeroRiga ?? Entity.GetRigheContabili<PrimaNotaRigaContabile>().Count() + 1;
                    for (int i = 0; i <= righeResult.Count() - 1; i++)
                    {
                        if (righeResult[i].IsValid)
                        {
                            newRow = (PrimaNotaRigaContabileBase)Entity.GetRigheContabili().CreateRow();
                            if (Entity.GetRigheContabili<PrimaNotaRigaContabile>().Count() == 0)
                            {
                                Entity.GetRigheContabili<PrimaNotaRigaContabile>().Add(newRow, riga++);
                            }
                            else
                            {
                                Entity.GetRigheContabili<PrimaNotaRigaContabile>().Add(newRow, riga++);
                            }
                            newRow.SetRigaContabileXlsResult(righeResult[i]);
                        }
                        else
                        {
                            // An invalid result with no messages gets a generic error built from i
                            // + 1. The third result, at index 2, is therefore reported as row 3.
                            if (righeResult[i].MessaggiErroreImportazione == null)
                            {
                                MessageList mes = new MessageList();
                                mes.Add(new MessageItem("Si è verificato un errore durante l'importazione della riga {0}", -1, MessageType.Error, (i + 1).ToString()));
                                righeResult[i].MessaggiErroreImportazione = mes;
                            }
                            messageList.AddRange(righeResult[i].MessaggiErroreImportazione);
                        }
                    }
                    // Collected errors are shown once in a single message, after all rows are
                    // processed. Valid rows stay inserted even when others fail.
                    if (messageList.Count != 0)
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di importazione del file", -1), messageList);
                    }
                    Entity.CalcolaTotali();
                });
            }

            /// <summary>
            /// Prepares a free-format XLS import request from the clipboard text, with the
            /// spreadsheet schema from settings as default, and lets the user pick the schema in a
            /// modal.
            /// </summary>
            private void ImportaRigheDaFile(bool daXLS)
            {
                SelezioneSchemaImportazioneFileEntity e = cz.GetEntity<SelezioneSchemaImportazioneFileEntity>("SelezioneSchemaImportazioneFile");
                if (daXLS)
                {
                    e = cz.GetEntity<SelezioneSchemaImportazioneFileEntity>("SelezioneSchemaImportazioneFile");

                    e.TipoFamiglia = TipoFamigliaSchemaImportazioneFile.XLSFormatoLibero;
                    String clip = ClientCommand.GetClipboardText();
                    e.TipoFile = TipoEstensioneFileImportazione.Xls;
                    e.TestoFile = clip;
                    e.SchemaImportazione = Entity.Impostazioni.SchemaImportazioneFileXls;

                    e = ClientCommand.ShowModal<SelezioneSchemaImportazioneFileEntity>(daXLS ? "SelezioneSchemaIncollaRigheXls" : "SelezioneSchemaImportazioneFile", e, null, null, false);
                    if (e != null)
                    {
                        // solo dopo selezione schema riporto il testo in modo che non sia in overwrite di ciò che ho copiato
                        e.TestoFile = clip;
                        // Parsing runs only when both a schema and clipboard text are present. The
                        // parse receives the entry's competence and registration dates, and its
                        // results are inserted.
                        if (!string.IsNullOrWhiteSpace(e.SchemaImportazione) && !string.IsNullOrWhiteSpace(e.TestoFile))
                        {
                            RigaContabileResult[] righeResult = AlbeTorContabilita.GetRigaContabileResultArray(cz.AlbeTor, e.SchemaImportazione, e.TestoFile, Entity.DataCompetenzaContabile, Entity.DataRegistrazione);
                            ImportaRigheDaFileAsync(righeResult);
                        }
                    }
                }
            }
            #endregion

            #region Fiscalità Agevolata

            //Verifica fiscalità agevolata:
            //una o più righe hanno la stessa fiscalità agevolata.
            private void VerificaApriFiscalitaAgevolata(MessageList messageList, PrimaNotaRigaContabileBase riga)
            {
                if (this.Entity.DatiFiscalitaAgevolata != null && riga != null)
                {
                    if (this.Entity.DatiFiscalitaAgevolata.IdFiscalita == 0 || this.Entity.DatiFiscalitaAgevolata.IdFiscalita == -1)
                    {
                        if (riga.IdRiga != this.Entity.DatiFiscalitaAgevolata.IdRigaContabile)
                        {
                            messageList.Add(new MessageItem("Impossibile inserire più di una fiscalità agevolata per prima nota", -1));
                        }
                    }
                    else
                    {
                        if (riga.IdFiscalitaAgevolata != this.Entity.DatiFiscalitaAgevolata.IdFiscalita)
                        {
                            messageList.Add(new MessageItem("Impossibile inserire più di una fiscalità agevolata per prima nota", -1));
                        }
                    }
                }
            }

            //Riporta o toglie l'importo della fiscalità agevolata ad una riga.
            private void AggiornaImportiRigaContabile(PrimaNotaRigaContabileBase riga)
            {
                if (this.Entity.DatiFiscalitaAgevolata == null)
                {
                    return;
                }

                decimal imponibilePart = this.Entity.DatiFiscalitaAgevolata.ImportoImpNonImpEsenti + this.Entity.DatiFiscalitaAgevolata.ImpostaImpNonImpEsenti + this.Entity.DatiFiscalitaAgevolata.ImportoBeniNonSoggettiIva + this.Entity.DatiFiscalitaAgevolata.ImportoServiziNonSoggettiIva + this.Entity.DatiFiscalitaAgevolata.ImportoComplessivoNonSoggettiIva;
                decimal imponibileNoteVar = this.Entity.DatiFiscalitaAgevolata.ImportoNoteVariazione + this.Entity.DatiFiscalitaAgevolata.ImpostaNoteVariazione;
                // A client row puts a positive net on Dare and any other row type on Avere. For
                // example, 1000 against 200 gives Dare 800 on a client row or Avere 800 on a
                // supplier row.
                if (imponibilePart > imponibileNoteVar)
                {
                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                    {
                        riga.ImportoDareVB = (imponibilePart - imponibileNoteVar);
                        riga.ImportoDare = Entity.CambioEDI.Controvalore(riga.ImportoDareVB);
                        riga.ImportoAvereVB = 0;
                        riga.ImportoAvere = 0;
                    }
                    else
                    {
                        riga.ImportoAvereVB = (imponibilePart - imponibileNoteVar);
                        riga.ImportoAvere = Entity.CambioEDI.Controvalore(riga.ImportoAvereVB);
                        riga.ImportoDareVB = 0;
                        riga.ImportoDare = 0;
                    }
                }
                else
                {
                    // When the notes are equal or larger, the sides swap. 300 against 500 gives a
                    // client row Avere 200; with equal totals the chosen side gets 0.
                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                    {
                        riga.ImportoAvereVB = (imponibileNoteVar - imponibilePart);
                        riga.ImportoAvere = Entity.CambioEDI.Controvalore(riga.ImportoAvereVB);
                        riga.ImportoDareVB = 0;
                        riga.ImportoDare = 0;
                    }
                    else
                    {
                        riga.ImportoDareVB = (imponibileNoteVar - imponibilePart);
                        riga.ImportoDare = Entity.CambioEDI.Controvalore(riga.ImportoDareVB);
                        riga.ImportoAvereVB = 0;
                        riga.ImportoAvere = 0;
                    }
                }
                Entity.CalcolaTotali();
            }
            #endregion

            #region Contabilizza da ordini
            /// <summary>
            /// per contabilizzare documenti ordini
            /// </summary>
            private void ContabilizzaProvvisoriaDaOrdini()
            {
                ContabilizzazioneProvvisorieOrdiniEntity e = this.cz.GetEntity<ContabilizzazioneProvvisorieOrdiniEntity>("ContabilizzazioneExtraOrdini");
                e.DataRegistrazioneDal = Entity.DataRegistrazione;
                e.DataRegistrazioneAl = Entity.DataRegistrazione;
                e.IdPrimaNota = Entity.IdPrimaNota;
                this.ClientCommand.ShowWizard("ContabilizzazioneExtraOrdini", e, null);
            }
            #endregion
        }
}
