/*
 * Holds reactions to edits on preventive analytic movement rows, the grid column-visibility setup
 * and the lookup-browser filters. When quantity, valuation criterion, article or analytic account
 * changes, the handlers recompute CostoUnitario or fill dependent fields. Prices come from
 * AlbeTorCommon through mServerCommand.AlbeTor, using the exchange rate in Entity.CambioEDI and
 * the date from GetDataValutazione. Each criterion handler writes the new cost inside
 * RunWithoutNotification and then calls OnDataSlaveChanged_CostoUnitario itself, so the follow-up
 * recalculation runs once and in a known order. Visibility of two optional columns across sixteen
 * row collections follows flags in Entity.ParametriAnaliticaEDI.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Analitica;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    public partial class PreventivazioneManagerBase : UIManagerBase
    {
        #region Eventi DataSlave
        /// <summary>
        /// Runs after the quantity of a row changes. For material and service types with the Prezzo
        /// criterion, it looks the price up again at the new quantity. It changes CostoUnitario
        /// only when that price is quantity-scaled. AggiornaImportoDaQuantita then runs for every
        /// row, including rows of other movement types.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Quantita(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            // Only these four movement types get a price lookup. Any other type skips straight to
            // the amount update.
            if (currentRow.TipologiaMovimento == TipoMovimentoAnalitico.CostoMateriali ||
                currentRow.TipologiaMovimento == TipoMovimentoAnalitico.RicavoMateriali ||
                currentRow.TipologiaMovimento == TipoMovimentoAnalitico.SERVIZI_RICAVO   ||
                currentRow.TipologiaMovimento == TipoMovimentoAnalitico.SERVIZI_COSTO)
            {
                // Stays null when no branch below finds a price, so the cost is left as it is.
                PrezziScontiProdottoRigaDocumento prezzo = null;

                if (currentRow.TipologiaMovimento == TipoMovimentoAnalitico.CostoMateriali ||
                    currentRow.TipologiaMovimento == TipoMovimentoAnalitico.RicavoMateriali)
                {
                    // The short CriterioValorizzazione is compared with CriterioStampaCosti.Prezzo
                    // and then cast to TipoPrezzoProdotto for the lookup, so the numeric values of
                    // these enums must match.
                    if (currentRow.CriterioValorizzazione == (short)Enum.CriterioStampaCosti.Prezzo)
                    {
                        // The product is loaded as ProdottiOperativi and then cast to
                        // ProdottiArticoli to read CategoriaMerceologica. The cast only yields a
                        // value when GetProdottiArticoli returns that subtype.
                        ProdottiOperativi prodottiOperativiEDI = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, currentRow.Articolo);
                        // The conversion factor is taken for the purchase unit of measure, which
                        // is also the unit passed to the price lookup.
                        FattoreConversioneResult fattoreConversioneEDI = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiOperativiEDI.UnitaMisuraAcquisto);
                        
                        // The lookup passes the current quantity, so quantity-scaled price lists
                        // can give a different unit value than before.
                        prezzo = AlbeTorCommon.GetPrezziScontiProdotto(mServerCommand.AlbeTor, (prodottiOperativiEDI as ProdottiArticoli).CategoriaMerceologica, GetDataValutazione(currentRow), prodottiOperativiEDI.CodiceProdotto, currentRow.Quantita, prodottiOperativiEDI.UnitaMisuraAcquisto, fattoreConversioneEDI.FattoreConversione, TipologiaDocumento.DocumentoCommerciale, TipoArticolo.Articolo, (TipoPrezzoProdotto)currentRow.CriterioValorizzazione, TipoPrezzoLavorazione.Nessuno, currentRow.IdFornitore, Entity.CambioEDI);
                    }
                }

                // This if/else follows the materials block above. The else branch runs for every
                // type in the outer set except SERVIZI_COSTO, so it also runs for the two material
                // types and for SERVIZI_RICAVO.
                if (currentRow.TipologiaMovimento == TipoMovimentoAnalitico.SERVIZI_COSTO)
                {
                    if (currentRow.CriterioValorizzazione == (short)Enum.CriterioStampaCosti.Prezzo)
                    {
                        // Services are loaded through GetProdottiServizi. The price lookup gives
                        // no product category for them.
                        ProdottiOperativi prodottiOperativiEDI = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, currentRow.Articolo);
                        FattoreConversioneResult fattoreConversioneEDI = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiOperativiEDI.UnitaMisuraAcquisto);

                        // This matches the materials call, except for an empty category and
                        // TipoArticolo.Servizio.
                        prezzo = AlbeTorCommon.GetPrezziScontiProdotto(mServerCommand.AlbeTor, String.Empty, GetDataValutazione(currentRow), prodottiOperativiEDI.CodiceProdotto, currentRow.Quantita, prodottiOperativiEDI.UnitaMisuraAcquisto, fattoreConversioneEDI.FattoreConversione, TipologiaDocumento.DocumentoCommerciale, TipoArticolo.Servizio, (TipoPrezzoProdotto)currentRow.CriterioValorizzazione, TipoPrezzoLavorazione.Nessuno, currentRow.IdFornitore, Entity.CambioEDI);
                    }
                }
                else
                {
                    if (currentRow.CriterioValorizzazione == (short)Enum.CriterioStampaCosti.Prezzo)
                    {
                        // Looks up the processing record named by the row's AnagraficaLavorazioni
                        // field, not by the article.
                        ProdottiLavorazioni prodottiLavorazioniEDI = AlbeTorCommon.GetProdottiLavorazioni(mServerCommand.AlbeTor, currentRow.AnagraficaLavorazioni);
                        // Only this branch checks IsValid before the lookup. Here the product
                        // price type is fixed to PrezzoAcquisto, and the row criterion is passed
                        // as TipoPrezzoLavorazione. The conversion factor is fixed at 1.
                        if (prodottiLavorazioniEDI.IsValid)
                            prezzo = AlbeTorCommon.GetPrezziScontiProdotto(mServerCommand.AlbeTor, prodottiLavorazioniEDI.CategoriaLavorazione, GetDataValutazione(currentRow), prodottiLavorazioniEDI.CodiceProdotto, currentRow.Quantita, prodottiLavorazioniEDI.UnitaMisuraAcquisto, 1, TipologiaDocumento.DocumentoCommerciale, TipoArticolo.LavorazioneInterna, TipoPrezzoProdotto.PrezzoAcquisto, (TipoPrezzoLavorazione)currentRow.CriterioValorizzazione, currentRow.IdFornitore, Entity.CambioEDI);
                    }
                }

                // A missing or invalid price leaves the existing unit cost untouched.
                if (prezzo != null && prezzo.IsValid)
                {
                    // The cost is overwritten only for quantity-scaled prices. A flat price does
                    // not depend on quantity, so the unit cost entered or computed earlier is
                    // kept.
                    if (prezzo.UsaScalaQuantita || prezzo.UsaScalaQuantitaAcquisto)
                    {
                        currentRow.CostoUnitario = prezzo.ValoreUnitario;
                    }
                }
            }

            // Runs outside the type check, so every quantity change recomputes the amount from the
            // current unit cost.
            AggiornaImportoDaQuantita(currentRow);
        }

        /// <summary>
        /// Keeps DescrizioneContoAnalitico in line with the account code just edited on the row.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CodContoAnalitico(RigaMovimentoAnaliticoPreventivo currentRow, Pellarex.EstroAF.CodeControlDescriptor codContoAnalitico)
        {
            // A blank or whitespace code clears the description.
            if (String.IsNullOrWhiteSpace(currentRow.CodContoAnalitico))
            {
                currentRow.DescrizioneContoAnalitico = String.Empty;
            }
            else
            {
                // With a code but no browser result, such as a code typed without opening the
                // browser, the description is left as it was.
                if (codContoAnalitico.LastBrowserResult != null)
                {
                    currentRow.DescrizioneContoAnalitico = codContoAnalitico.LastBrowserResult.Description;
                }
            }
        }

        /// <summary>
        /// Recomputes the purchase-side default unit cost of a material row when its valuation
        /// criterion changes.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CriterioValorizzazioneMateriale(RigaMovimentoAnaliticoPreventivo currentRow, ProdottiArticoli prodottiArticoliEDI)
        {
            // The Nessuno criterion means no automatic valuation. The cost stays as it is and the
            // cost-change handler is not called.
            if (currentRow.CriterioValorizzazione != (short)Enum.CriterioStampaCosti.Nessuno)
            {
                // Suppresses change notifications while CostoUnitario is written, so that write
                // does not start the handler chain. The explicit call after the block runs it
                // once.
                RunWithoutNotification(() =>
                {
                    // The conversion factor is for the purchase unit, matching the unit passed to
                    // GetDefaultValoreUnitarioCosto.
                    FattoreConversioneResult fattoreConversioneEDI = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiArticoliEDI.UnitaMisuraAcquisto);
                    currentRow.CostoUnitario = GetDefaultValoreUnitarioCosto(prodottiArticoliEDI.CategoriaMerceologica, GetDataValutazione(currentRow), prodottiArticoliEDI.CodiceProdotto, currentRow.Quantita, prodottiArticoliEDI.UnitaMisuraAcquisto, fattoreConversioneEDI.FattoreConversione, Entity.CambioEDI, currentRow.CriterioValorizzazione, currentRow.IdFornitore, TipoArticolo.Articolo, currentRow.IdRiga);
                });

                // Propagates the new unit cost to the dependent values after notifications are
                // back on.
                OnDataSlaveChanged_CostoUnitario(currentRow);
            }
        }

        /// <summary>
        /// Revenue version of the material handler. It uses the sales unit of measure and
        /// GetDefaultValoreUnitarioRicavo, and its result is still stored in CostoUnitario.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CriterioValorizzazioneMaterialeRicavo(RigaMovimentoAnaliticoPreventivo currentRow, ProdottiArticoli prodottiArticoliEDI)
        {
            if (currentRow.CriterioValorizzazione != (short)Enum.CriterioStampaCosti.Nessuno)
            {
                RunWithoutNotification(() =>
                {
                    FattoreConversioneResult fattoreConversioneEDI = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiArticoliEDI.UnitaMisuraVendita);
                    // Passes 0 instead of the row supplier, so the revenue default does not depend
                    // on IdFornitore.
                    currentRow.CostoUnitario = GetDefaultValoreUnitarioRicavo(prodottiArticoliEDI.CategoriaMerceologica, GetDataValutazione(currentRow), prodottiArticoliEDI.CodiceProdotto, currentRow.Quantita, prodottiArticoliEDI.UnitaMisuraVendita, fattoreConversioneEDI.FattoreConversione, Entity.CambioEDI, currentRow.CriterioValorizzazione, 0, TipoArticolo.Articolo, currentRow.IdRiga);
                });

                OnDataSlaveChanged_CostoUnitario(currentRow);
            }
        }
        
        /// <summary>
        /// Service cost version. It follows the same steps as the material cost handler but passes
        /// an empty category and TipoArticolo.Servizio.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CriterioValorizzazioneServizio(RigaMovimentoAnaliticoPreventivo currentRow, ProdottiArticoli prodottiArticoliEDI)
        {
            if (currentRow.CriterioValorizzazione != (short)Enum.CriterioStampaCosti.Nessuno)
            {
                RunWithoutNotification(() =>
                {
                    FattoreConversioneResult fattoreConversioneEDI = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiArticoliEDI.UnitaMisuraAcquisto);
                    currentRow.CostoUnitario = GetDefaultValoreUnitarioCosto(string.Empty, GetDataValutazione(currentRow), prodottiArticoliEDI.CodiceProdotto, currentRow.Quantita, prodottiArticoliEDI.UnitaMisuraAcquisto, fattoreConversioneEDI.FattoreConversione, Entity.CambioEDI, currentRow.CriterioValorizzazione, currentRow.IdFornitore, TipoArticolo.Servizio, currentRow.IdRiga);
                });

                OnDataSlaveChanged_CostoUnitario(currentRow);
            }
        }

        /// <summary>
        /// Service revenue version. It uses the sales unit, an empty category, supplier 0 and
        /// GetDefaultValoreUnitarioRicavo.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CriterioValorizzazioneServizioRicavo(RigaMovimentoAnaliticoPreventivo currentRow, ProdottiArticoli prodottiArticoliEDI)
        {
            if (currentRow.CriterioValorizzazione != (short)Enum.CriterioStampaCosti.Nessuno)
            {
                RunWithoutNotification(() =>
                {
                    FattoreConversioneResult fattoreConversioneEDI = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiArticoliEDI.UnitaMisuraVendita);
                    currentRow.CostoUnitario = GetDefaultValoreUnitarioRicavo(string.Empty, GetDataValutazione(currentRow), prodottiArticoliEDI.CodiceProdotto, currentRow.Quantita, prodottiArticoliEDI.UnitaMisuraVendita, fattoreConversioneEDI.FattoreConversione, Entity.CambioEDI, currentRow.CriterioValorizzazione, 0, TipoArticolo.Servizio, currentRow.IdRiga);
                });
                
                OnDataSlaveChanged_CostoUnitario(currentRow);
            }
        }

        /// <summary>
        /// Cost handler for external processing rows. No conversion lookup is done: the factor is
        /// passed as 1 and the processing's purchase unit is used directly.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CriterioValorizzazioneLavorazioneEsterna(RigaMovimentoAnaliticoPreventivo currentRow, ProdottiLavorazioni prodottiLavorazioniEDI)
        {
            if (currentRow.CriterioValorizzazione != (short)Enum.CriterioStampaCosti.Nessuno)
            {
                RunWithoutNotification(() =>
                {
                    currentRow.CostoUnitario = GetDefaultValoreUnitarioCosto(prodottiLavorazioniEDI.CategoriaLavorazione, GetDataValutazione(currentRow), prodottiLavorazioniEDI.CodiceProdotto, currentRow.Quantita, prodottiLavorazioniEDI.UnitaMisuraAcquisto, 1, Entity.CambioEDI, currentRow.CriterioValorizzazione, currentRow.IdFornitore, TipoArticolo.LavorazioneInterna, currentRow.IdRiga);
                });

                OnDataSlaveChanged_CostoUnitario(currentRow);
            }
        }

        /// <summary>
        /// Revenue handler for external processing rows. It uses the sales unit and factor 1, and
        /// unlike the other revenue handlers it passes the row's IdFornitore.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CriterioValorizzazioneLavorazioneEsternaRicavo(RigaMovimentoAnaliticoPreventivo currentRow, ProdottiLavorazioni prodottiLavorazioniEDI)
        {
            if (currentRow.CriterioValorizzazione != (short)Enum.CriterioStampaCosti.Nessuno)
            {
                RunWithoutNotification(() =>
                {
                    currentRow.CostoUnitario = GetDefaultValoreUnitarioRicavo(prodottiLavorazioniEDI.CategoriaLavorazione, GetDataValutazione(currentRow), prodottiLavorazioniEDI.CodiceProdotto, currentRow.Quantita, prodottiLavorazioniEDI.UnitaMisuraVendita, 1, Entity.CambioEDI, currentRow.CriterioValorizzazione, currentRow.IdFornitore, TipoArticolo.LavorazioneInterna, currentRow.IdRiga);
                });

                OnDataSlaveChanged_CostoUnitario(currentRow);
            }
        }

        /// <summary>
        /// Runs after the article of a row changes. For a valid product it copies non-blank
        /// defaults onto the row and recomputes dependent values, then picks the default analytic
        /// account.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Articolo(RigaMovimentoAnaliticoPreventivo currentRow, ProdottiOperativi prodottiOperativiEDI)
        {
            // An invalid product skips the field copy and the cost-change call, but still reaches
            // the default-account step below.
            if (prodottiOperativiEDI.IsValid)
            {
                RunWithoutNotification(() =>
                {
                    // Each field is copied only when the product value is non-blank, so blank
                    // product data never clears a value already on the row.
                    if (!String.IsNullOrWhiteSpace(prodottiOperativiEDI.AnagraficaLavorazioni))
                        currentRow.AnagraficaLavorazioni = prodottiOperativiEDI.AnagraficaLavorazioni;
                    if (!String.IsNullOrWhiteSpace(prodottiOperativiEDI.Deposito))
                        currentRow.CodDeposito = prodottiOperativiEDI.Deposito;
                    // When both the product depot and CodFamRifEsplosi are set, this later
                    // assignment wins for CodDeposito.
                    if (!String.IsNullOrWhiteSpace(prodottiOperativiEDI.CodFamRifEsplosi))
                        currentRow.CodDeposito = prodottiOperativiEDI.CodFamRifEsplosi;
                });

                // Called once after notifications are back on, so the field writes above do not
                // each start their own recalculation.
                OnDataSlaveChanged_CostoUnitario(currentRow);
            }
            // Runs whether or not the product is valid, using the product's TipoProdotto to choose
            // the account.
            GetDefaultContoAnalitico(currentRow, prodottiOperativiEDI.TipoProdotto);
        }

        /// <summary>
        /// Returns the unit value unchanged. Overrides can add tax by item type and row id.
        /// </summary>
        protected virtual decimal ApplicaImposta(decimal valoreUnitario, TipoArticolo tipoArticolo, decimal idRiga)
        {
            return valoreUnitario;
        }
        #endregion

        #region Gestioni visibilità colonne
        /// <summary>
        /// Shows or hides the CodLineaProdotto and CodUnitaBusiness columns on all sixteen row
        /// collections, based on two analytic parameters. Both columns are set on each call, so
        /// calling it again after the parameters change brings the grids back in line.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonne()
        {
            // When product lines are managed, the column is taken out of the hidden list of each
            // collection so it shows.
            if (Entity.ParametriAnaliticaEDI.GestisciLineaProdotto)
            {
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Remove("CodLineaProdotto");

                RigheMovimentoAnaliticoManodopera.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Remove("CodLineaProdotto");

                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Remove("CodLineaProdotto");

                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Remove("CodLineaProdotto");

                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Remove("CodLineaProdotto");
            }
            else
            {
                // When product lines are not managed, the column is added to each hidden list.
                // These are the same sixteen collections as the branch above, listed in a slightly
                // different order.
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add("CodLineaProdotto");

                RigheMovimentoAnaliticoManodopera.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add("CodLineaProdotto");

                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add("CodLineaProdotto"); 
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add("CodLineaProdotto");

                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add("CodLineaProdotto");

                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add("CodLineaProdotto");
            }

            // This flag works the same way as the product-line flag, for the business-unit column.
            if (Entity.ParametriAnaliticaEDI.GestisciUnitaBusiness)
            {
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Remove("CodUnitaBusiness");

                RigheMovimentoAnaliticoManodopera.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Remove("CodUnitaBusiness");

                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Remove("CodUnitaBusiness");

                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Remove("CodUnitaBusiness");

                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Remove("CodUnitaBusiness");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Remove("CodUnitaBusiness");
            }
            else
            {
                // When business units are not managed, CodUnitaBusiness is hidden on all sixteen
                // collections.
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add("CodUnitaBusiness");

                RigheMovimentoAnaliticoManodopera.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add("CodUnitaBusiness");

                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add("CodUnitaBusiness");

                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add("CodUnitaBusiness");

                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add("CodUnitaBusiness");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add("CodUnitaBusiness");
            }
        }
        #endregion

        #region Eventi
        /// <summary>
        /// Limits the worker browser on cost rows to workers whose Disattivo column in PRDOperai is
        /// false.
        /// </summary>
        private void RigheMovimentoAnalitico_Operaio_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Applies the same active-worker filter to the worker browser on revenue rows.
        /// </summary>
        private void RigheMovimentoAnalitico_Operaio_Ricavo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Does nothing in this class. Overrides can set up the linked SAL lookup before it opens.
        /// </summary>
        protected virtual void RigheMovimentoAnalitico_SALCollegato_BeforeOpen(BeforeOpenArg arg)
        {

        }

        /// <summary>
        /// Limits the processing browser on labour rows to phases of the row's work centre. It
        /// reads the grid's current item and needs that item to be a
        /// RigaMovimentoAnaliticoPreventivo.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoManodopera_AnagraficaLavorazioni_BrowserFilter(BrowserFilterArg arg)
        {
            RigaMovimentoAnaliticoPreventivo rigaMovimentoAnalitico = RigheMovimentoAnaliticoManodopera.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            // With no work centre on the row, no filter is added and all processings are listed.
            if (!String.IsNullOrWhiteSpace(rigaMovimentoAnalitico.CentroLavoro))
                arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDFasi", DataType.String, Operator.Equal, rigaMovimentoAnalitico.CentroLavoro));
        }

        #endregion
    }
}
