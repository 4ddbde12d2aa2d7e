/*
 * Reacts to edits in the operational document editor that touch analytic accounting (cost centre
 * "CDC" and job "COM"), units of measure, conversion factors, VAT and discounts on rows, and
 * decides whether shipping charges can be edited. Most handlers load master data through the
 * AlbeTor helpers on mServerCommand.AlbeTor and write defaults into the row through Entity
 * methods. Several then recompute the row with CalcolaTotaliRiga and the document with
 * CalcolaTotali(false). Linked analytic movements held by Entity are removed from the entity, and
 * their ids are kept in IdMovCdcDettagliDaCancellare or IdMovCommessaDaCancellare for deletion.
 * Warnings collect in a MessageList and reach the user through ClientCommand.ShowUserMessage.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Analitica;
using Pellarex.Operativi;
using Pellarex.Contabilita;
using Pellarex.Tabelle;
using Pellarex.DistintaBase;
using Pellarex.Magazzino;
using Pellarex.Acquisti;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Intrastat;
using Pellarex.Terzisti;
using Pellarex.Agenti;
using System.ComponentModel.DataAnnotations;
using Pellarex.Vendite;
using Pellarex.Qualita;
using System.Diagnostics.Contracts;
using Pellarex.Trasporti;
using Pellarex.CRM;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        /// <summary>
        /// Determina se SpeseSpedizione o meno readonly.
        /// </summary>
        protected void AbilitazioneSpeseSpedizione()
        {
            // Because && binds tighter than ||, the field is read-only when shipping charges are
            // not charged, or when the Sales module is licensed, transport cost categories are in
            // use and manual shipping charges are off. Example: charged, Sales licensed,
            // categories on, manual off gives read-only; turning manual on makes it editable.
            SpeseSpedizione.IsReadOnly = !Entity.CodaDocumento.AddebitaSpeseSpedizione || LicenseHelper.IsEnabled(ModuliGestionali.Vendite) && Entity.CodaDocumento.UsaCategorieCostoTrasporto && !Entity.CodaDocumento.SpeseSpedizioneManuali;
        }

        /// <summary>
        /// Event Method on slave data changed for DocumentoOperativoRiga
        /// </summary>
        protected void OnDataSlaveChanged_CausaleAnalitica(RigaDocumentoOperativo riga, string oldValue)
        {
            // The article, the new causal and the chart-of-accounts entry are loaded whatever the
            // row holds; causaleRiga and analiticaCdcCom start as empty objects so they are never
            // null below.
            ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
            CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, riga.CausaleAnalitica);
            PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(mServerCommand.AlbeTor, riga.ContoContabile);
            CausaleMovimentoAnalitico causaleRiga = new CausaleMovimentoAnalitico();
            DefaultAnaliticaCdcCom analiticaCdcCom = new DefaultAnaliticaCdcCom();

            // With a blank causal code, causaleRiga stays empty and no default CDC/COM values are
            // fetched.
            if (!string.IsNullOrWhiteSpace(riga.CausaleAnalitica))
            {
                // The same code as causaleAnalitica is looked up again, so SetCausaleAnaliticaRiga
                // receives two objects describing the new causal.
                causaleRiga = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, riga.CausaleAnalitica);
                // Defaults start from the header job, sub-job, cost centre and subcentre, the
                // DettagliCdc flag, the article and the document date.
                analiticaCdcCom = AlbeTorOperativo.GetDefaultCDC(mServerCommand.AlbeTor, riga, Entity.CodCausaleCommessa, Entity.DettagliCdc, riga.Articolo, Entity.DataDocumento, Entity.Commessa, Entity.Sottocommessa, Entity.CentroDiCosto, Entity.SottocentroDiCosto);
            }

            // The sign of the causal being replaced is read from oldValue and passed, with
            // oldValue itself, to SetCausaleAnaliticaRiga.
            Segno segnoCausaleVecchia = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, oldValue).Segno;

            // The register type comes from the new causal's allocation type, not from
            // Entity.TipoRegistro, and it drives both default analytic account lookups below.
            TipoRegistro tipoRegistro = UtilityGestionale.GetTipoRegistroDaCausaleAnalitica(causaleRiga.TipoRipartizione);

            // The CDC and COM default account lookups take identical arguments; only the account
            // family differs.
            Entity.SetCausaleAnaliticaRiga(riga, articolo, AlbeTorCommon.GetDefaultContoAnaliticoCDC(mServerCommand.AlbeTor, riga.ContoContabile, Entity.TipologiaControparte, tipoRegistro, string.Empty,
                                                                Entity.IdAnagrafica, riga.CategoriaMerceologica, articolo.TipoProdotto, riga.Articolo),
                                                                AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, riga.ContoContabile, Entity.TipologiaControparte, tipoRegistro, string.Empty,
                                                                Entity.IdAnagrafica, riga.CategoriaMerceologica, articolo.TipoProdotto, riga.Articolo), causaleAnalitica, pianoDeiConti, causaleRiga, analiticaCdcCom, segnoCausaleVecchia, oldValue);
        }

        /// <summary>
        /// Imposta sulla riga i conti analitici di default tramite il conto contabile
        /// </summary>
        /// <param name="riga"></param>
        private void ImpostaContiAnalitici(RigaDocumentoOperativo riga, bool causaleRigaGeneraCOM, bool causaleRigaGeneraCDC, PianoDeiConti pianoDeiConti)
        {
            ProdottiArticoli articolo;

            // The CDC account survives only if both the causal and the ledger account generate CDC
            // movements. Example: causal generates CDC but the account's
            // GeneraMovimentoAnaliticoCDC is false, so ContoAnaliticoCDC becomes empty.
            if (!causaleRigaGeneraCDC || !pianoDeiConti.GeneraMovimentoAnaliticoCDC)
                riga.ContoAnaliticoCDC = string.Empty;
            else
            {
                articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                // Unlike the causal handler, the lookup here uses the document's own register
                // type.
                riga.ContoAnaliticoCDC = AlbeTorCommon.GetDefaultContoAnaliticoCDC(mServerCommand.AlbeTor, riga.ContoContabile, Entity.TipologiaControparte, Entity.TipoRegistro,
                    string.Empty, Entity.IdAnagrafica, riga.CategoriaMerceologica, articolo.TipoProdotto, riga.Articolo).Conto;
            }

            // Same rule for the job account; the return ends the method once the COM account is
            // cleared, and the CDC result above is already set.
            if (!causaleRigaGeneraCOM || !pianoDeiConti.GeneraMovimentoAnaliticoCom)
            {
                riga.ContoAnaliticoCOM = string.Empty;
                return;
            }

            ProdottiArticoli articoloC = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
            riga.ContoAnaliticoCOM = AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, riga.ContoContabile, Entity.TipologiaControparte, Entity.TipoRegistro, string.Empty,
                Entity.IdAnagrafica, riga.CategoriaMerceologica, articoloC.TipoProdotto, riga.Articolo).Conto;
        }

        #region FIRE-EVENT

        /// <summary>
        /// Recalculation happens for rows that were not imported, or for imported rows when the
        /// document asks to recalculate them, and only when the row has a price list (IdListino not
        /// 0).
        /// </summary>
        protected virtual void OnDataSlaveChanged_RigheDocumento_FattoreConversione(RigaDocumentoOperativo riga)
        {
            if (!riga.RigaImportata || Entity.RicalcolaValoriRigheImportate)
            {
                if (riga.IdListino != 0)
                {
                    PrezziScontiProdottoRigaDocumento result = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, Entity, riga);

                    Entity.SetPrezziArticolo(riga, result);
                    // Row totals use the document exchange rate, the VAT rate read from the VAT
                    // summary for the row's code, and the discount settings; CalcolaTotali runs
                    // afterwards so document totals take in the new row amounts.
                    Entity.CalcolaTotaliRiga(riga, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio,
                                                    Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), Entity.ValoreUnitarioIvato,
                                                    Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
                    CalcolaTotali(false);
                }
            }
        }

        protected virtual void OnDataSlaveChanged_RigheDocumento_UnMis(RigaDocumentoOperativo riga, MessageList list)
        {
            // Movement details are deleted on every unit change; the user is warned only when the
            // row manages details, locations or variants.
            Entity.CancellaDettagliMovimentazione(riga);
            if (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
            {
                list.Add(new MessageItem("I precedenti dettagli di movimentazione sono stati eliminati", -1, MessageType.Warning));
                // The warning is appended to the caller's list, so any messages already in it are
                // shown in the same dialog.
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), list);
            }

            FattoreConversioneResult result = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, riga.Articolo, riga.UnitaMisura);
            riga.FattoreConversione = result.FattoreConversione;
            // Base quantity is quantity times the factor for the new unit, rounded by
            // ArrotondaQuantita. Example: 3 boxes with factor 12 give QuantitaBase 36.
            riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * result.FattoreConversione);

            // Weights and packages are not reloaded when the request source is "calcolatotali";
            // otherwise only article, gift, kit and variant rows with an article code get them.
            if (Entity.RestSource != "calcolatotali")
            {
                if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Omaggio ||
                    riga.TipoRiga == TipoRigaDocumento.Kit || riga.TipoRiga == TipoRigaDocumento.Variante)
                {
                    if (!String.IsNullOrWhiteSpace(riga.Articolo))
                    {
                        ImpostaPesiColliArticolo(riga);
                    }
                }
            }

            // Unlike the conversion factor handler, prices and discounts are reloaded here without
            // checking the import flag or the price list.
            PrezziScontiProdottoRigaDocumento prezziSconti = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, Entity, riga);
            Entity.SetPrezziArticolo(riga, prezziSconti);
            Entity.CalcolaTotaliRiga(riga, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio,
                                                Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), Entity.ValoreUnitarioIvato,
                                                Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
            CalcolaTotali(false);
        }

        private bool ControlloValoreSconto(RigaDocumentoOperativo riga, decimal sconto)
        {
            // Accepts values from -100 to 100 inclusive; the price/discount handler runs before
            // the amount handler. Example: 15 runs both and returns true, 120 shows a warning and
            // returns false without changing any row value.
            if(sconto >= -100 && sconto <= 100)
            {
                OnDataSlaveChanged_PrezziSconti(riga);
                OnDataSlaveChanged_RigheDocumento_Importo(riga);
                return true;
            }
            else
            {
                ClientCommand.ShowUserMessage(new MessageItem("Il valore dello sconto deve essere compreso tra 0% e 100%. Verrà ripristinato il valore precedente.", -1, MessageType.Warning));
                return false;
            }
        }

        private void SvuotaSituazioneCorrenteAnalitica()
        {
            // Only movements not flagged as manual are cleared; manual ones stay attached to the
            // document.
            if (Entity.GetMovimentoAnaliticoCdc() != null && !Entity.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale)
            {
                // The id is captured before the movement is detached on the next line, so it can
                // be deleted at save.
                Entity.IdMovCdcDettagliDaCancellare = Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC;
                Entity.SetMovimentoAnaliticoCdcDettagli(null);
            }
            if (Entity.GetMovimentoAnaliticoCom() != null && !Entity.GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
            {
                Entity.IdMovCommessaDaCancellare = Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa;
                Entity.SetMovimentoAnaliticoCom(null);
            }
        }

        private void OnDataSlaveChanged_RigheDocumento_Iva(RigaDocumentoOperativo riga)
        {
            // Every COM movement row linked to this document row through LinkIdRiga is removed,
            // unless the movement is manual.
            if (Entity.GetMovimentoAnaliticoCom() != null && !Entity.GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
                if (Entity.GetMovimentoAnaliticoCom().Righe.Count((r => r.LinkIdRiga == riga.IdRiga)) > 0)
                {
                    // ToList copies the matches first, so removing from Righe does not break the
                    // enumeration.
                    foreach (RigaMovimentoAnaliticoComCollegatoEntity mvR in Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga == riga.IdRiga).ToList())
                    {
                        Entity.GetMovimentoAnaliticoCom().Righe.Remove(mvR);
                    }
                }
            if (Entity.GetMovimentoAnaliticoCdc() != null && !Entity.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale)
                if (Entity.GetMovimentoAnaliticoCdc().Righe.Count((r => r.LinkIdRiga == riga.IdRiga)) > 0)
                {
                    // Same pruning for the CDC movement, with the same manual-movement guard.
                    foreach (RigaMovimentoAnaliticoCdcCollegatoEntity mvR in Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga == riga.IdRiga).ToList())
                    {
                        Entity.GetMovimentoAnaliticoCdc().Righe.Remove(mvR);
                    }
                }

            CalcolaTotali(false);
        }

        protected virtual void OnDataChanged_DettagliCdc()
        {
            // The header cost centre can be edited only while CDC details are on.
            CentroDiCosto.IsReadOnly = !Entity.DettagliCdc;
            if (Entity.DettagliCdc)
            {
                // Turning details on copies the cost centre and subcentre from the document
                // settings.
                Entity.CentroDiCosto = Entity.Impostazioni.CentroDiCosto;
                Entity.SottocentroDiCosto = Entity.Impostazioni.SottocentroDiCosto;

                // Supplier orders, customer orders and quotes skip the refresh of linked CDC
                // movements.
                if (Entity.TipoDocumento != TipologiaDocumento.OrdineAFornitore
                    && Entity.TipoDocumento != TipologiaDocumento.OrdineDaCliente
                    && Entity.TipoDocumento != TipologiaDocumento.Preventivo)
                {
                    foreach (RigaDocumentoOperativo riga in Entity.GetRigheDocumento<RigaDocumentoOperativo>())
                    {
                        // A new list is built per row and ShowUserMessage is called inside the
                        // loop, so each row gives its own dialog.
                        MessageList messageList = new MessageList();
                        Entity.AggiornaMovimentiAnaliticiCdcCollegati(riga, messageList);
                        // When CDC movements were already generated, the user is told they will be
                        // removed at save.
                        if (Entity.MovimentiCDCGenerati)
                        {
                            messageList.Add(new MessageItem("I movimenti analitici per Centri di Costo verranno eliminati al salvataggio", -1, MessageType.Warning));
                        }
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                    }
                }
            }
            else
            {
                Entity.CentroDiCosto = string.Empty;
                Entity.SottocentroDiCosto = string.Empty;

                // Turning details off clears the header centre and, if a CDC movement exists,
                // schedules it for deletion.
                if (Entity.GetMovimentoAnaliticoCdc() != null)
                {
                    EliminaMovimentoAnaliticoCdcDettagli();
                }
            }
            // The subcentre stays read-only until a cost centre is filled in.
            SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);
            ImpostaVisibilitaColonneCDC();
        }

        private void EliminaMovimentoAnaliticoCdcDettagli()
        {
            // Requires an existing CDC movement; unlike SvuotaSituazioneCorrenteAnalitica it does
            // not check the manual flag before scheduling deletion and detaching.
            Entity.IdMovCdcDettagliDaCancellare = Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC;
            MessageList messageList = new MessageList();
            messageList.Add(new MessageItem("I movimenti analitici per Centri di Costo verranno eliminati al salvataggio", -1, MessageType.Warning));
            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
            Entity.SetMovimentoAnaliticoCdcDettagli(null);
        }

        /// <summary>
        /// Event Method on slave data changed for DocumentoOperativoRiga
        /// </summary>
        protected virtual void OnDataSlaveChanged_RigheDocumento_ContoContabile(RigaDocumentoOperativo riga, PianoDeiConti pianoDeiConti, bool showUserMessage, MessageList messageList)
        {
            // Accrual and analytic flags are reset first, so a module that is not licensed leaves
            // them false.
            bool causaleRigaGeneraCOM = false;
            bool causaleRigaGeneraCDC = false;
            riga.GeneraRateiRisconti = false;
            riga.GeneraMovimentoAnaliticoCDC = false;
            riga.GeneraMovimentoAnaliticoCom = false;

            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
            {
                // Accruals and deferrals are not set for supplier orders or quotes.
                if(this.Entity.TipoDocumento != TipologiaDocumento.OrdineAFornitore && this.Entity.TipoDocumento != TipologiaDocumento.Preventivo)
                    this.Entity.ImpostaRateiRisconti(riga, pianoDeiConti);
            }
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                CausaleMovimentoAnalitico causaleRiga = new CausaleMovimentoAnalitico();
                // The row's causal wins; without one the header job causal is used, and its code
                // is written back onto the row.
                if (!string.IsNullOrWhiteSpace(riga.CausaleAnalitica))
                {
                    causaleRiga = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, riga.CausaleAnalitica);
                }
                else
                    causaleRiga = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, this.Entity.CodCausaleCommessa);

                riga.CausaleAnalitica = causaleRiga.CodCausale;
                causaleRigaGeneraCDC = causaleRiga.GeneraMovimentoCentroDiCosto;
                causaleRigaGeneraCOM = causaleRiga.GeneraMovimentoCommessa;
                this.Entity.ImpostaAnaliticaCDC(riga, pianoDeiConti, causaleRigaGeneraCDC);

                // With CDC details on, CDC movement rows linked to this row are deleted; otherwise
                // linked CDC movements are updated.
                if (this.Entity.DettagliCdc)
                {
                    if (this.Entity.GetMovimentoAnaliticoCdc() != null && this.Entity.GetMovimentoAnaliticoCdc().Righe.Count(r => r.LinkIdRiga == riga.IdRiga) > 0)
                    {
                        this.Entity.DeleteRigheMovimentoAnaliticoCdcDettagli(riga, messageList);
                    }
                }
                else
                {
                    this.Entity.AggiornaMovimentiAnaliticiCdcCollegati(riga, messageList);
                }

                // Defaults give the job values, applied through ImpostaInfoAnaliticheCommessaRiga,
                // and the cost centre, subcentre and allocation model, which overwrite the row
                // directly.
                DefaultAnaliticaCdcCom defaultCdc = AlbeTorOperativo.GetDefaultCDC(mServerCommand.AlbeTor, riga, this.Entity.CodCausaleCommessa, this.Entity.DettagliCdc,
                    riga.Articolo, this.Entity.DataDocumento, this.Entity.Commessa, this.Entity.Sottocommessa, this.Entity.CentroDiCosto, this.Entity.SottocentroDiCosto);

                ImpostaInfoAnaliticheCommessaRiga(riga, pianoDeiConti, messageList, causaleRigaGeneraCOM, defaultCdc.Commessa, defaultCdc.Sottocommessa);

                riga.CentroDiCosto = defaultCdc.CentroDiCosto;
                riga.Sottocentro = defaultCdc.Sottocentro;
                riga.ModelloRiparto = defaultCdc.ModelloRiparto;

                ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                Entity.ImpostaContiAnalitici(riga, causaleRigaGeneraCOM, causaleRigaGeneraCDC, pianoDeiConti, articolo,
               AlbeTorCommon.GetDefaultContoAnaliticoCDC(mServerCommand.AlbeTor, riga.ContoContabile, Entity.TipologiaControparte, Entity.TipoRegistro, string.Empty,
                                                                Entity.IdAnagrafica, riga.CategoriaMerceologica, articolo.TipoProdotto, riga.Articolo),
                                                                AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, riga.ContoContabile, Entity.TipologiaControparte, Entity.TipoRegistro, string.Empty,
                                                                Entity.IdAnagrafica, riga.CategoriaMerceologica, articolo.TipoProdotto, riga.Articolo));
            }

            // Messages are shown only when the list holds infos and the caller asked for display.
            if (messageList.HasInfos && showUserMessage) ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);

            // Finds the first free-goods child row: a gift row when merchandise-discount
            // promotions are off, or an article row with Sconto1 of 100 when they are on.
            RigaDocumentoOperativo rigaOmaggioFiglia = Entity.GetRigheDocumento<RigaDocumentoOperativo>().FirstOrDefault((a => a.RigaCollegata == riga.IdRiga && ((a.TipoRiga == TipoRigaDocumento.Omaggio && !this.Entity.Impostazioni.PromozioniScontoMerce) ||
            ((a.TipoRiga == TipoRigaDocumento.Articolo) && a.Sconto1 == 100 && this.Entity.Impostazioni.PromozioniScontoMerce))));
            if (rigaOmaggioFiglia != null)
            {
                // The child row takes the parent's ledger account and is reprocessed by the
                // one-argument overload inside RunWithoutNotification.
                RunWithoutNotification(() =>
                {
                    rigaOmaggioFiglia.ContoContabile = riga.ContoContabile;
                    this.OnDataSlaveChanged_RigheDocumento_ContoContabile(rigaOmaggioFiglia);
                });
            }

            ImpostaVisibilitaColonneRateiRisconti();
        }

        protected void ImpostaInfoAnaliticheCommessaRiga(RigaDocumentoOperativo riga, PianoDeiConti pianoDeiConti, MessageList messageList, bool causaleRigaGeneraCOM, string commessa, string sottoCommessa)
        {
            // The job analytic flags are set and this row's linked COM movement rows are deleted
            // before the job values are chosen.
            Entity.ImpostaAnaliticaCOM(riga, pianoDeiConti, causaleRigaGeneraCOM);
            if (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.LinkIdRiga == riga.IdRiga) > 0)
            {
                Entity.DeleteRigheMovimentoAnaliticoCom(riga, messageList);
            }

            // The row keeps its job only when both it and the default are non-empty. Example: row
            // "A", default "B" stays "A"; row "A", default empty becomes empty; row empty, default
            // "B" becomes "B".
            riga.Commessa = string.IsNullOrEmpty(riga.Commessa) || string.IsNullOrEmpty(commessa) ? commessa : riga.Commessa;
            // The sub-job is filled from the default only when the row has none.
            riga.Sottocommessa = string.IsNullOrEmpty(riga.Sottocommessa) ? sottoCommessa : riga.Sottocommessa;
        }

        protected virtual void OnDataSlaveChanged_CentroDiCosto(RigaDocumentoOperativo riga, CentroDiCosto centroDiCostoEDI)
        {
            // The subcentre is reset to the chosen centre's default inside RunWithoutNotification,
            // then the CDC detail data are refreshed.
            RunWithoutNotification(() => { riga.Sottocentro = centroDiCostoEDI.SottoCentroDefault; });
            AggiornaDatiAnaliticacdcDettagli(riga);
        }
        #endregion
    }
}
