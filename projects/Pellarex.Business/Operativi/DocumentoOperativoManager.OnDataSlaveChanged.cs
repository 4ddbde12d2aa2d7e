/*
 * Reacts to a single field edit on the operative document and keeps the rest of the document
 * consistent with it. The event names which data slave changed and which property changed. One
 * switch picks the slave: document rows, the document footer, or transport service rows. A nested
 * switch on the property then refreshes derived values, asks the server-side lookups for master
 * data, or puts the old value back. Warnings are collected in one shared message list. Totals,
 * analytic movements and the rows-modified flag are updated by the cases that change amounts.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Analitica;
using Pellarex.Trasporti;


namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : EstroAF.UIManagerBase
    {
        /// <summary>
        /// Entry point for a slave field edit. e.DataSlave selects the collection, e.Property the
        /// field, e.CurrentItem the edited item, and e.OldValue the value before the edit, which is
        /// used for rollback.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // While articles are being imported in bulk, no per-field reaction runs. The edit is
            // left exactly as written, without lookups, recalculation or messages.
            if (mImportaArticoli)
            {                
                return;
            }
            // Shared sink for warnings from the helpers called below. Some cases show it right
            // away; the footer and service-row branches rely on the single display at the end of
            // the method.
            MessageList xMessageList = new MessageList();


            // Three slaves are handled. Any other slave name falls through the switch, and only
            // the final message check runs.
            switch (e.DataSlave)
            {
                // Row branch. It always ends with the return below, so the shared message display
                // at the end of the method is never reached for row edits.
                case "RigheDocumento":
                {                    

                    // A direct cast, so this branch expects the current item to be a
                    // RigaDocumentoOperativo.
                    var xRigaDocumento = (RigaDocumentoOperativo)e.CurrentItem;
                    // Il campo codice proprietà può essere cambiato finchè abbiamo un solo codice proprietà
                    // sul documento altrimenti va reso the readonly
                    if (!CodProprieta.IsReadOnly && Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0)
                        CodProprieta.IsReadOnly = true;

                    // Each case handles one row property. A property with no case does nothing
                    // beyond the CodProprieta lock above.
                    switch (e.Property)
                    {
                        case "Articolo":
                            // The confirmation is only needed when the edited row is a
                            // bill-of-materials parent and at least one other row points to it
                            // through RigaCollegata.
                            if (xRigaDocumento.IsDistintaBase && Entity.GetRigheDocumento<RigaDocumentoOperativo>().Any(a => a.RigaCollegata == xRigaDocumento.IdRiga))
                            {
                                // Label used in the prompt. It stays "Distinta Base" unless the
                                // type is Kit or Bundle; any other TipoDistinta value keeps the
                                // default.
                                string xMsg = "Distinta Base";
                                switch (xRigaDocumento.TipoDistinta)
                                {
                                    case TipoDistintaBase.DistintaBaseKit:
                                        xMsg = "Kit";
                                        break;
                                    case TipoDistintaBase.DistintaBaseBundle:
                                        xMsg = "Bundle";
                                        break;
                                }                                

                                // The user must confirm before linked rows lose their link. On
                                // Yes, links are cleared before the article handler runs. On No,
                                // the article is put back.
                                if (ClientCommand.ShowUserMessage(new TextItem("Articolo gestito a " + xMsg + ", cambiando l'articolo verranno scollegati gli elementi attualmente collegati." + Environment.NewLine + "Si vuole procedere?", 1), UserMessageButton.YesNo) == UserMessageResult.Yes)
                                {
                                    // Unlinks every child by setting RigaCollegata to 0. The child
                                    // rows stay in the document as independent rows.
                                    foreach (var xRiga in Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == xRigaDocumento.IdRiga))
                                    {
                                        xRiga.RigaCollegata = 0;
                                    }

                                    // The article handler runs only after the children are
                                    // unlinked, so it no longer sees them as attached to this row.
                                    OnDataSlaveChanged_Articolo(xRigaDocumento);

                                    CodProprieta.IsReadOnly = true;

                                    Entity.RigheDocumentoModificate = true;
                                }
                                else
                                {
                                    // Restores the previous article code from e.OldValue as a
                                    // string. Nothing else on the row is touched.
                                    xRigaDocumento.Articolo = e.OldValue.ToString();                                
                                }
                            }
                            else
                            {
                                // A plain article change with no linked children goes straight to
                                // the article handler. It also locks CodProprieta and marks the
                                // rows as modified.
                                OnDataSlaveChanged_Articolo(xRigaDocumento);

                                CodProprieta.IsReadOnly = true;

                                Entity.RigheDocumentoModificate = true;
                            }
                            break;

                        // Account changes are passed to a dedicated handler, with no rollback
                        // here.
                        case "ContoContabile":
                            OnDataSlaveChanged_RigheDocumento_ContoContabile(xRigaDocumento);
                            break;

                        case "Causale1":
                            {
                                // The lookup and handler are skipped when the document is being
                                // processed as a totals calculation. They are also skipped when
                                // the reason code has been cleared.
                                if (Entity.RestSource != "calcolatotali" && !string.IsNullOrWhiteSpace(xRigaDocumento.Causale1))
                                {
                                    // Unlike Causale2, the lookup for Causale1 also takes the
                                    // row's article and the registration date.
                                    var xCausaleMagazzinoResult = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(mServerCommand.AlbeTor, xRigaDocumento.Causale1, xRigaDocumento.Articolo, Entity.DataRegistrazione, false);
                                    OnDataSlaveChanged_Causale1(e.OldValue, xMessageList, xRigaDocumento, xCausaleMagazzinoResult);
                                    if (xMessageList.HasInfos)
                                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), xMessageList);
                                }
                                break;
                            }

                        // Same pattern as Causale1, for the second warehouse reason code, without
                        // the article in the lookup.
                        case "Causale2":
                            {
                                if (Entity.RestSource != "calcolatotali" && !string.IsNullOrWhiteSpace(xRigaDocumento.Causale2))
                                {
                                    var xCausaleMagazzinoResult = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(mServerCommand.AlbeTor, xRigaDocumento.Causale2, Entity.DataRegistrazione, false);
                                    OnDataSlaveChanged_Causale2(e.OldValue, xMessageList, xRigaDocumento, xCausaleMagazzinoResult);
                                    if (xMessageList.HasInfos)
                                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), xMessageList);
                                }
                                break;
                            }

                        // First warehouse of the row. It is skipped during a totals calculation,
                        // like the reason codes.
                        case "Deposito1":
                            {
                                if (Entity.RestSource != "calcolatotali")
                                {
                                    Deposito xDeposito;
                                    // When there is an old value, it is passed to the lookup
                                    // together with the new code. A first assignment, with a null
                                    // old value, looks up only the new code.
                                    if (e.OldValue != null)
                                        xDeposito = Pellarex.Common.AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, xRigaDocumento.Deposito1, (string)e.OldValue);
                                    else
                                        xDeposito = Pellarex.Common.AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, xRigaDocumento.Deposito1);

                                    OnDataSlaveChanged_Deposito1(e.OldValue, xMessageList, xRigaDocumento, xDeposito);

                                    // When the lookup reports the warehouse as changed, the
                                    // purchase value is recomputed from Deposito1 and Causale1.
                                    if (xDeposito.MagazzinoModificato)
                                        ImpostaValoreAcquisto(xRigaDocumento, xRigaDocumento.Deposito1, xRigaDocumento.Causale1);

                                    if (xMessageList.HasInfos)
                                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), xMessageList);
                                }
                                break;
                            }

                        // Second warehouse. What can change here depends on whether the old and
                        // new warehouses manage storage locations (ubicazioni).
                        case "Deposito2":
                            {
                                if (Entity.RestSource != "calcolatotali")
                                {
                                    var xDeposito = Pellarex.Common.AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, xRigaDocumento.Deposito2);
                                    if (e.OldValue != null)
                                        xDeposito = Pellarex.Common.AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, xRigaDocumento.Deposito2, (string)e.OldValue);
                                    else
                                        xDeposito = Pellarex.Common.AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, xRigaDocumento.Deposito2);

                                    // Captured before SetDeposito2 runs, so the checks below
                                    // compare against the flag the row held on entry.
                                    var xDep2Prec = xRigaDocumento.Deposito2_GestisceUbicazioni;

                                    Entity.SetDeposito2(xRigaDocumento, xDeposito);

                                    // The location checks apply to rows entered by hand, and to
                                    // imported rows whose warehouse had an old value. An imported
                                    // row getting its first warehouse just takes the new one.
                                    if (!xRigaDocumento.RigaImportata || e.OldValue != null)
                                    {
                                        // Only a previous warehouse that managed locations can
                                        // leave location data behind that clashes with the new
                                        // one.
                                        if (xDep2Prec)
                                        {
                                            // Both warehouses manage locations. The row's
                                            // coordinates are reset to the new warehouse code, and
                                            // the user is told that the old locations were
                                            // removed.
                                            if (xDeposito.GestisceUbicazioni)
                                            {
                                                Entity.SetDeposito2(xRigaDocumento, xDeposito);
                                                Entity.AzzeraCoordinate(xRigaDocumento, xDeposito.CodiceDeposito);
                                                
                                                xMessageList.Add(new MessageItem("Le precedenti ubicazioni sono state eliminate"));
                                                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), xMessageList);
                                            }
                                            else
                                            {
                                                // The new warehouse does not manage locations. If
                                                // movement details already exist for this row, the
                                                // change is refused.
                                                if (Entity.DettagliMovimentazione.Where(a => a.IdRiga == xRigaDocumento.IdRiga).ToList().Count() > 0)
                                                {
                                                    // Rollback: the old code is put back on the row, and
                                                    // the old warehouse is looked up again and
                                                    // reapplied.
                                                    xRigaDocumento.Deposito2 = (string)e.OldValue;
                                                    xDeposito = Pellarex.Common.AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, (string)e.OldValue);
                                                    Entity.SetDeposito2(xRigaDocumento, xDeposito);

                                                    xMessageList.Add(new MessageItem("Il deposito gestisce le ubicazioni non è possibile sostirlo con un deposito che non le gestisce. Cancellare i dettagli."));
                                                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), xMessageList);
                                                }
                                                else
                                                {
                                                    Entity.SetDeposito2(xRigaDocumento, xDeposito);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The previous warehouse did not manage locations, so
                                            // there is nothing to reconcile.
                                            Entity.SetDeposito2(xRigaDocumento, xDeposito);
                                        }
                                    }
                                    else
                                    {
                                        Entity.SetDeposito2(xRigaDocumento, xDeposito);
                                    }

                                    // Same purchase-value refresh as Deposito1, using the second
                                    // warehouse and reason code. It reads xDeposito after any
                                    // rollback above.
                                    if (xDeposito.MagazzinoModificato)
                                        ImpostaValoreAcquisto(xRigaDocumento, xRigaDocumento.Deposito2, xRigaDocumento.Causale2);
                                }
                                break;
                            }

                        case "Descrizione":
                            // Only note rows without an article react to a description change.
                            if (xRigaDocumento.TipoRiga == TipoRigaDocumento.Nota && string.IsNullOrWhiteSpace(xRigaDocumento.Articolo))
                                OnDataSlaveChanged_Descrizione(e);
                            break;

                        // A unit-of-measure change is handled first, then the row amount is
                        // recalculated from the result.
                        case "UnitaMisura":
                            OnDataSlaveChanged_RigheDocumento_UnMis(xRigaDocumento, xMessageList);
                            OnDataSlaveChanged_RigheDocumento_Importo(xRigaDocumento);
                            break;

                        // Quantity edit. The validation, detail sync and bill-of-materials
                        // recalculation all need the old value, so they run only when one exists.
                        case "Quantita":

                            if (e.OldValue != null)
                            {
                                // QuantitaNetta going negative means the new quantity is below the
                                // non-invoiced quantity. The quantity is restored from the old
                                // value and the user is warned.
                                if (xRigaDocumento.QuantitaNetta < 0)
                                {
                                    xRigaDocumento.Quantita = (decimal)e.OldValue;
                                    xMessageList.Add(new MessageItem("La Quantità non può essere minore della Quantità Non Fatturata"));
                                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), xMessageList);
                                }
                                // This runs even after a rollback, and then works on the restored
                                // quantity.
                                OnDataSlaveChanged_Qta(xRigaDocumento, (decimal)e.OldValue);
                                // Solo per le righe importate
                                if (xRigaDocumento.RigaImportata)
                                {
                                    var xListaDettMov = (from g in Entity.DettagliMovimentazione where g.IdRiga == xRigaDocumento.IdRiga select g).ToList();
                                    var xListaDettEvaq = (from g in Entity.DettaglioEvasione where g.IdRiga == xRigaDocumento.IdRiga select g).ToList();
                                    // The sync happens only when the row has exactly one movement
                                    // detail, that detail is fictitious, and there is exactly one
                                    // fulfilment (evasione) detail. Both details then take the row
                                    // quantity. Their base quantity is quantity times conversion
                                    // factor, for example 5 × 12 = 60 before ArrotondaQuantita.
                                    if (xListaDettMov.Count() == 1 && xListaDettMov[0].IsDettaglioFittizio && xListaDettEvaq.Count() == 1)
                                    {
                                        (from g in Entity.DettagliMovimentazione where g.IdRiga == xRigaDocumento.IdRiga select g).FirstOrDefault().QtaDettaglio = xRigaDocumento.Quantita;
                                        (from g in Entity.DettagliMovimentazione where g.IdRiga == xRigaDocumento.IdRiga select g).FirstOrDefault().QtaDettaglioBase = (ProdottiBase.ArrotondaQuantita(xRigaDocumento.Quantita * xRigaDocumento.FattoreConversione));
                                        (from g in Entity.DettaglioEvasione where g.IdRiga == xRigaDocumento.IdRiga select g).FirstOrDefault().QtaDettaglio = xRigaDocumento.Quantita;
                                        (from g in Entity.DettaglioEvasione where g.IdRiga == xRigaDocumento.IdRiga select g).FirstOrDefault().QtaDettaglioBase = (ProdottiBase.ArrotondaQuantita(xRigaDocumento.Quantita * xRigaDocumento.FattoreConversione));
                                    }
                                }
                                // Aggiorno la quantità anche nella riga della distinta base collegata
                                RicalcolaRigheDistintaBase((decimal)e.OldValue, xRigaDocumento);
                            }
                            // The amount recalculation and the modified flag run even when there
                            // was no old value.
                            OnDataSlaveChanged_RigheDocumento_Importo(xRigaDocumento);
                            Entity.RigheDocumentoModificate = true;
                            break;

                        // Non-invoiced quantity. It is checked against the row quantity and
                        // against zero, and the old value is restored on failure.
                        case "QuantitaNonFatturata":

                            if (e.OldValue != null)
                            {
                                // Here a negative QuantitaNetta means the non-invoiced quantity is
                                // now larger than the quantity.
                                if (xRigaDocumento.QuantitaNetta < 0)
                                {
                                    xRigaDocumento.QuantitaNonFatturata = (decimal)e.OldValue;
                                    xMessageList.Add(new MessageItem("La Quantità Non Fatturata non può essere maggiore della Quantità"));
                                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), xMessageList);

                                }

                                // The two checks are independent. Each failure adds its own
                                // message and shows the list, which by then also holds any earlier
                                // message.
                                if (xRigaDocumento.QuantitaNonFatturata < 0)
                                {
                                    xRigaDocumento.QuantitaNonFatturata = (decimal)e.OldValue;
                                    xMessageList.Add(new MessageItem("La Quantità Non Fatturata non può essere negativa"));
                                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), xMessageList);

                                }

                                // Recalculates this row's totals with the document's settings,
                                // including the VAT rate read from the VAT summary for the row's
                                // VAT code. The document totals are then rebuilt from the rows.
                                Entity.CalcolaTotaliRiga(xRigaDocumento, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(xRigaDocumento.Iva), Entity.ValoreUnitarioIvato, Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
                                CalcolaTotali(false);
                            }
                            break;

                        // The base quantity follows the factor. For example, quantity 3 and factor
                        // 2.5 give 7.5 before ArrotondaQuantita.
                        case "FattoreConversione":
                            {
                                xRigaDocumento.QuantitaBase = ProdottiBase.ArrotondaQuantita(xRigaDocumento.Quantita * xRigaDocumento.FattoreConversione);
                                OnDataSlaveChanged_RigheDocumento_FattoreConversione(xRigaDocumento);
                            }
                            break;

                        // Reverse direction: the factor is worked out from the base quantity.
                        case "QuantitaBase":
                            {
                                // A zero quantity would mean dividing by zero. In that case the
                                // factor becomes 1 and the quantity takes the base quantity.
                                if (xRigaDocumento.Quantita != 0)
                                {
                                    // For example, base quantity 10 and quantity 4 give 2.5 before
                                    // rounding. If the rounded factor comes out as 0, the row is
                                    // left unchanged.
                                    if (ProdottiBase.ArrotondaFattoreConversione(xRigaDocumento.QuantitaBase / xRigaDocumento.Quantita) != 0)
                                    {
                                        xRigaDocumento.FattoreConversione = ProdottiBase.ArrotondaFattoreConversione(xRigaDocumento.QuantitaBase / xRigaDocumento.Quantita);
                                        OnDataSlaveChanged_RigheDocumento_FattoreConversione(xRigaDocumento);
                                    }
                                }
                                else
                                {
                                    xRigaDocumento.FattoreConversione = 1;
                                    xRigaDocumento.Quantita = xRigaDocumento.QuantitaBase;
                                }
                            }
                            break;

                        // The three accrual and deferral fields share one calculation. The name of
                        // the changed property is passed on, so the calculation knows which one
                        // drives the others.
                        case "NrGiorniRateiRisconti":
                        case "DataFineRateiRisconti":
                        case "DataInizioRateiRisconti":
                            Entity.CalcolaCompetenzeRisconti(e.Property, Entity.Impostazioni.CompetenzaDaDataDocumento, xRigaDocumento);
                            break;

                        case "Iva":
                            // If the VAT code is not yet in the document's VAT summary, the full
                            // rate table is reloaded from the server before prices are recomputed.
                            if (Entity.CastellettoIvaEDI.GetAliquoteIva.FirstOrDefault(a => a.Iva == xRigaDocumento.Iva) == null)
                            {
                                Entity.CastellettoIvaEDI.SetAliquoteIva(Pellarex.Common.AlbeTorCommon.GetAliquotaIvaArray(mServerCommand.AlbeTor));
                            }
                            // Prices and discounts are refreshed before the VAT-specific handler
                            // runs.
                            OnDataSlaveChanged_PrezziSconti(xRigaDocumento);
                            OnDataSlaveChanged_RigheDocumento_Iva(xRigaDocumento);
                            Entity.RigheDocumentoModificate = true;
                            break;

                        // A unit price change refreshes prices and discounts, then the row amount.
                        case "ValoreUnitario":
                            OnDataSlaveChanged_PrezziSconti(xRigaDocumento);
                            OnDataSlaveChanged_RigheDocumento_Importo(xRigaDocumento);
                            Entity.RigheDocumentoModificate = true;
                            break;

                        // The four discount cases behave the same way. If ControlloValoreSconto
                        // rejects the new percentage, the old value is restored. No recalculation
                        // is triggered here.
                        case "Sconto1":
                            if (!ControlloValoreSconto(xRigaDocumento, xRigaDocumento.Sconto1))
                            {
                                xRigaDocumento.Sconto1 = (decimal)e.OldValue;
                            }
                            break;

                        case "Sconto2":
                            if (!ControlloValoreSconto(xRigaDocumento, xRigaDocumento.Sconto2))
                            {
                                xRigaDocumento.Sconto2 = (decimal)e.OldValue;
                            }
                            break;

                        case "Sconto3":
                            if (!ControlloValoreSconto(xRigaDocumento, xRigaDocumento.Sconto3))
                            {
                                xRigaDocumento.Sconto3 = (decimal)e.OldValue;
                            }
                            break;

                        case "Sconto4":
                            if (!ControlloValoreSconto(xRigaDocumento, xRigaDocumento.Sconto4))
                            {
                                xRigaDocumento.Sconto4 = (decimal)e.OldValue;
                            }
                            break;

                        // A discount given as an amount recomputes prices and the row amount, with
                        // no validation.
                        case "ScontoAValore":
                            OnDataSlaveChanged_PrezziSconti(xRigaDocumento);
                            OnDataSlaveChanged_RigheDocumento_Importo(xRigaDocumento);
                            break;

                        case "TipoRiga":                            
                            // A null old value is passed to the handler as 0, cast to
                            // TipoRigaDocumento.
                            OnDataSlaveChanged_TipoRiga(xRigaDocumento, e.OldValue != null ? (TipoRigaDocumento)e.OldValue : 0);
                            break;

                        // All four packaging measures go through one packaging handler.
                        case "Cubaggio":
                        case "PesoNetto":
                        case "PesoLordo":
                        case "NumeroColli":
                            OnDataSlaveChanged_Imballaggio(xRigaDocumento);
                            break;

                        // A change of price list is handled by the price-list handler.
                        case "IdListino":
                            OnDataSlaveChanged_Listino(xRigaDocumento);
                            break;

                        // The job (commessa) is looked up on the server before its handler runs.
                        // The sub-job case only refreshes the analytic data.
                        case "Commessa":
                            var xCommessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, xRigaDocumento.Commessa);
                            OnDataSlaveChanged_Commessa(xRigaDocumento, xCommessa);
                            break;

                        case "Sottocommessa":
                            AggiornaDatiAnalitica(xRigaDocumento);
                            break;

                        // Cost centre mirrors Commessa. The sub-centre case refreshes the
                        // cost-centre detail analytics.
                        case "CentroDiCosto":
                            var xCentroCosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, xRigaDocumento.CentroDiCosto);
                            OnDataSlaveChanged_CentroDiCosto(xRigaDocumento, xCentroCosto);
                            break;

                        case "Sottocentro":
                            AggiornaDatiAnaliticacdcDettagli(xRigaDocumento);
                            break;

                        // Clearing the manual close also reopens the row. Setting it leaves
                        // RigaChiusa as it is.
                        case "RigaChiusaManuale":
                            if (!xRigaDocumento.RigaChiusaManuale)
                                xRigaDocumento.RigaChiusa = false;
                            break;

                        // The analytic reason handler gets the old value as a string, and then the
                        // cost-centre detail analytics are refreshed.
                        case "CausaleAnalitica":

                            OnDataSlaveChanged_CausaleAnalitica(xRigaDocumento, (string)e.OldValue);
                            AggiornaDatiAnaliticacdcDettagli(xRigaDocumento);
                            break;

                        // Job and cost-centre analytic accounts only trigger a refresh of their
                        // own analytic data.
                        case "ContoAnaliticoCOM":
                            AggiornaDatiAnalitica(xRigaDocumento);
                            break;

                        case "ContoAnaliticoCDC":
                            AggiornaDatiAnaliticacdcDettagli(xRigaDocumento);
                            break;
                    }
                    // Leaves the method, so the message display at the end is skipped for all row
                    // edits.
                    return;
                }
                // Footer branch. Charges and discounts change document totals, and the analytic
                // movements tied to each charge follow the new taxable amount.
                case "CodaDocumento":
                {
                    switch (e.Property)
                    {
                        case "AddebitaBolli":
                            // The stamp-duty amount is editable only while stamp duty is charged.
                            SpeseBolli.IsReadOnly = !Entity.CodaDocumento.AddebitaBolli;
                            CalcolaTotali(false);
                            Entity.AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa.Bolli, Entity.CastellettoIvaEDI.ImponibileSpeseBolliVB, xMessageList);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica.SpeseBolli, Entity.CastellettoIvaEDI.ImponibileSpeseBolliVB);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica.SpeseBolli, Entity.CastellettoIvaEDI.ImponibileSpeseBolliVB);
                            break;

                        // When collection expenses stop being charged, the field is locked and
                        // both amounts, including the VB one, are set to 0 before totals are
                        // rebuilt.
                        case "AddebitaSpeseIncasso":
                            SpeseIncasso.IsReadOnly = !Entity.CodaDocumento.AddebitaSpeseIncasso;
                            if (!Entity.CodaDocumento.AddebitaSpeseIncasso)
                            {
                                Entity.CodaDocumento.SpeseIncasso = 0;
                                Entity.CodaDocumento.SpeseIncassoVB = 0;
                            }
                            CalcolaTotali(false);
                            // Collection expenses link movements through TipoSpesa.Bolli here and
                            // in the SpeseIncasso case below; both must stay the same.
                            Entity.AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa.Bolli, Entity.CastellettoIvaEDI.ImponibileSpeseIncassoVB, xMessageList);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica.SpeseIncasso, Entity.CastellettoIvaEDI.ImponibileSpeseIncassoVB);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica.SpeseIncasso, Entity.CastellettoIvaEDI.ImponibileSpeseIncassoVB);
                            break;

                        // Read-only state is set by AbilitazioneSpeseSpedizione. Totals and
                        // shipping analytics are then refreshed.
                        case "AddebitaSpeseSpedizione":
                            AbilitazioneSpeseSpedizione();
                            CalcolaTotali(false);
                            Entity.AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa.Spedizione, Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB, xMessageList);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica.SpeseSpedizione, Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica.SpeseSpedizione, Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB);
                            break;

                        // The manual-shipping flag only changes which fields are editable.
                        case "SpeseSpedizioneManuali":
                            AbilitazioneSpeseSpedizione();
                            break;

                        // Any of the three carriers triggers the same work. The carrier category
                        // always comes from Vettore1, whichever carrier changed, and is 0 when
                        // that carrier is not valid.
                        case "Vettore1":
                        case "Vettore2":
                        case "Vettore3":

                            var xVettore = Pellarex.Common.AlbeTorCommon.GetAnagraficaVettore(mServerCommand.AlbeTor, Entity.CodaDocumento.Vettore1);
                            if (xVettore.IsValid)
                                Entity.IdCategoriaVettore = xVettore.IdCategoriaVettore;
                            else
                                Entity.IdCategoriaVettore = 0;
                            ImpostaCampiVettore();
                            // The second and third carriers are read only to supply their
                            // transport costs.
                            var xVettore2 = Pellarex.Common.AlbeTorCommon.GetAnagraficaVettore(mServerCommand.AlbeTor, Entity.CodaDocumento.Vettore2);
                            var xVettore3 = Pellarex.Common.AlbeTorCommon.GetAnagraficaVettore(mServerCommand.AlbeTor, Entity.CodaDocumento.Vettore3);
                            // Default transport costs come from the carriers only when shipping is
                            // charged, no amount is set yet, and cost categories are not used. An
                            // amount already entered is kept.
                            if (Entity.CodaDocumento.SpeseSpedizione == 0 && Entity.CodaDocumento.AddebitaSpeseSpedizione && !Entity.CodaDocumento.UsaCategorieCostoTrasporto)
                            {                                
                                Entity.SetSpeseTrasporto(xVettore.SpeseTrasporto, xVettore2.SpeseTrasporto, xVettore3.SpeseTrasporto);
                            }
                            // Totals and shipping analytics are refreshed in every carrier case,
                            // whether or not the costs were changed.
                            CalcolaTotali(false);
                            Entity.AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa.Spedizione, Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB, xMessageList);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica.SpeseSpedizione, Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica.SpeseSpedizione, Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB);
                            break;

                        case "IndirizzoMerce":

                            // Only Intrastat documents with a goods address id above 0 look up the
                            // address.
                            if (Entity.Intrastat && Entity.CodaDocumento.IndirizzoMerce > 0)
                            {
                                var xIndirizzo = Pellarex.Common.AlbeTorCommon.GetAnagraficaIndirizzo(mServerCommand.AlbeTor, Entity.IdAnagrafica, (int)Entity.CodaDocumento.IndirizzoMerce);
                                // The address's Intrastat reason replaces the document's only when
                                // the address is valid and the reason is not blank.
                                if (xIndirizzo.IsValid && !string.IsNullOrWhiteSpace(xIndirizzo.CausaleIntrastat))
                                    Entity.CausaleIntrastat = xIndirizzo.CausaleIntrastat;
                            }

                            break;

                        // With automatic packaging on, the packaging field is read-only.
                        case "ImballaggioAutomatico":
                            Imballaggio.IsReadOnly = Entity.CodaDocumento.ImballaggioAutomatico;
                            break;

                        // Percentage and amount are paired: a zero percentage clears the amount.
                        // The analytic current state is reset afterwards, not updated.
                        case "Maggiorazione":
                            if (Entity.CodaDocumento.Maggiorazione == 0)
                                Entity.CodaDocumento.ImportoMaggiorazione = 0;
                            CalcolaTotali(false);
                            // Nel caso di sconto/maggiorazione di riga è la situazione corrente non va aggiornata
                            // ma bisogna rinizializzarla
                            SvuotaSituazioneCorrenteAnalitica();
                            break;

                        // The reverse pairing: a zero amount also clears the percentage.
                        case "ImportoMaggiorazione":
                            if (Entity.CodaDocumento.ImportoMaggiorazione == 0)
                                Entity.CodaDocumento.Maggiorazione = 0;
                            CalcolaTotali(false);
                            SvuotaSituazioneCorrenteAnalitica();
                            break;

                        // Same pairing for the footer discount: a zero percentage clears the
                        // amount.
                        case "Sconto":
                            if (Entity.CodaDocumento.Sconto == 0)
                                Entity.CodaDocumento.ImportoSconto = 0;
                            CalcolaTotali(false);
                            SvuotaSituazioneCorrenteAnalitica();
                            break;

                        // A zero discount amount clears the percentage.
                        case "ImportoSconto":
                            if (Entity.CodaDocumento.ImportoSconto == 0)
                                Entity.CodaDocumento.Sconto = 0;
                            CalcolaTotali(false);
                            SvuotaSituazioneCorrenteAnalitica();
                            break;

                        // Each charge case from here on has the same order. Totals are rebuilt
                        // first, so the taxable VB amount on the VAT summary is current. The three
                        // analytic updates then use it, and the rows are marked as modified.
                        case "SpeseBolli":
                            CalcolaTotali(false);
                            Entity.AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa.Bolli, Entity.CastellettoIvaEDI.ImponibileSpeseBolliVB, xMessageList);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica.SpeseBolli, Entity.CastellettoIvaEDI.ImponibileSpeseBolliVB);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica.SpeseBolli, Entity.CastellettoIvaEDI.ImponibileSpeseBolliVB);
                            Entity.RigheDocumentoModificate = true;
                            break;

                        // Shipping charges feed the shipping analytic movements.
                        case "SpeseSpedizione":
                            CalcolaTotali(false);
                            Entity.AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa.Spedizione, Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB, xMessageList);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica.SpeseSpedizione, Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica.SpeseSpedizione, Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB);
                            Entity.RigheDocumentoModificate = true;
                            break;

                        // Miscellaneous charges use their own spending type for analytics.
                        case "SpeseVarie":
                            CalcolaTotali(false);
                            Entity.AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa.Varie, Entity.CastellettoIvaEDI.ImponibileSpeseVarieVB, xMessageList);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica.SpeseVarie, Entity.CastellettoIvaEDI.ImponibileSpeseVarieVB);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica.SpeseVarie, Entity.CastellettoIvaEDI.ImponibileSpeseVarieVB);
                            Entity.RigheDocumentoModificate = true;
                            break;

                        // Collection expenses are linked with TipoSpesa.Bolli, the same as in the
                        // AddebitaSpeseIncasso case.
                        case "SpeseIncasso":
                            CalcolaTotali(false);
                            Entity.AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa.Bolli, Entity.CastellettoIvaEDI.ImponibileSpeseIncassoVB, xMessageList);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica.SpeseIncasso, Entity.CastellettoIvaEDI.ImponibileSpeseIncassoVB);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica.SpeseIncasso, Entity.CastellettoIvaEDI.ImponibileSpeseIncassoVB);
                            Entity.RigheDocumentoModificate = true;
                            break;

                        // Packaging charges use the Imballo spending type.
                        case "SpeseImballo":
                            CalcolaTotali(false);
                            Entity.AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa.Imballo, Entity.CastellettoIvaEDI.ImponibileSpeseImballoVB, xMessageList);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica.SpeseImballo, Entity.CastellettoIvaEDI.ImponibileSpeseImballoVB);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica.SpeseImballo, Entity.CastellettoIvaEDI.ImponibileSpeseImballoVB);
                            Entity.RigheDocumentoModificate = true;
                            break;

                        // Ancillary charges use the Accessorie spending type.
                        case "SpeseAccessorie":
                            CalcolaTotali(false);
                            Entity.AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa.Accessorie, Entity.CastellettoIvaEDI.ImponibileSpeseAccessorieVB, xMessageList);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica.SpeseAccessorie, Entity.CastellettoIvaEDI.ImponibileSpeseAccessorieVB);
                            Entity.AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica.SpeseAccessorie, Entity.CastellettoIvaEDI.ImponibileSpeseAccessorieVB);
                            Entity.RigheDocumentoModificate = true;
                            break;
                    }
                    // Unlike the row branch, this breaks, so any footer messages are shown by the
                    // check at the end of the method.
                    break;
                }
                case "RigheServiziTrasporto":
                {
                    // The as-cast gives null if the current item is of another type. Only
                    // IdServizio edits use the result.
                    var xRigaDocServ = e.CurrentItem as RigaDocumentoServizioTrasporto;

                    if (e.Property == "IdServizio")
                    {
                        // The row's Servizio code drives the lookup. An empty code clears the
                        // service details instead.
                        if (!string.IsNullOrEmpty(xRigaDocServ.Servizio))
                        {
                            var xServizio = AlbeTorTrasporti.GetServiziSpedizione(mServerCommand.AlbeTor, xRigaDocServ.Servizio);
                            // The description and the mergeable flag are copied only for a valid
                            // service. An invalid code leaves the row's previous values.
                            if (xServizio.IsValid)
                            {
                                xRigaDocServ.DescrizioneServizio = xServizio.Descrizione;
                                xRigaDocServ.Accorpabile = xServizio.Accorpabile;
                            }
                        }
                        else
                        {
                            // Clearing the service also resets Gratuito, which a valid lookup does
                            // not set.
                            xRigaDocServ.DescrizioneServizio = string.Empty;
                            xRigaDocServ.Gratuito = false;
                            xRigaDocServ.Accorpabile = false;
                        }
                    }

                    break;
                }
            }
            // Shows warnings collected by the footer and service-row branches. Row edits returned
            // earlier and never reach this point.
            if (xMessageList.HasInfos)
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), xMessageList);
        }
        
        
    }
}
