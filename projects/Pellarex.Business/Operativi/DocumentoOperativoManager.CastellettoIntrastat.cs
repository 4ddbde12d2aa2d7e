/*
 * Applies bulk row edits (VAT rate, warehouse causale, depot, discounts) and then runs the same
 * change handlers a single-field edit would. It also opens the VAT summary and Intrastat dialogs,
 * and reapplies server-computed defaults and agent commissions to rows. Other methods toggle
 * read-only fields and hidden row columns, and check changes to the counterparty. Nearly every
 * method reads or writes the shared Entity, reaches the server through AlbeTor helpers on
 * mServerCommand, and shows dialogs or messages through ClientCommand. Row recalculations run
 * inside RunWithoutNotification, and those that change amounts end with CalcolaTotali(false).
 */
using CommonEntity;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Intrastat;
using Pellarex.Produzione;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        #region Methods

        /// <summary>
        /// Sets the bulk-edit VAT code on one row. When the caller has no current rate (ivaCorrente
        /// null), the VAT summary's rate list is reloaded from the server first. The price/discount
        /// handler runs before the VAT handler, so the VAT handler works on the updated prices.
        /// </summary>
        protected virtual void EseguiModificaIva(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, AliquotaIva ivaCorrente)
        {
            riga.Iva = resultModificaMassiva.Iva;

            if (ivaCorrente == null)
            {
                Entity.CastellettoIvaEDI.SetAliquoteIva(AlbeTorCommon.GetAliquotaIvaArray(mServerCommand.AlbeTor));
            }

            OnDataSlaveChanged_PrezziSconti(riga);
            OnDataSlaveChanged_RigheDocumento_Iva(riga);
        }

        protected virtual void EseguiModificaCausale1(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems, CausaleMagazzinoResult causaleMagazzino)
        {
            // The previous value is kept so the change handler gets both the old and the new
            // causale, together with the resolved warehouse causale and the message list it can
            // fill.
            string causale1Old = riga.Causale1;
            riga.Causale1 = resultModificaMassiva.Causale1;

            OnDataSlaveChanged_Causale1(causale1Old, messageItems, riga, causaleMagazzino);
        }

        protected virtual void EseguiModificaDeposito1(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems, Deposito deposito)
        {
            // Same pattern as the causale edit: the old depot code is captured before the
            // overwrite and passed to the depot change handler.
            string deposito1Old = riga.Deposito1;
            riga.Deposito1 = resultModificaMassiva.Deposito1;

            OnDataSlaveChanged_Deposito1(deposito1Old, messageItems, riga, deposito);
        }

        /// <summary>
        /// Clearing flags are applied first and new values second, so a positive value always wins.
        /// For example, AzzeraSconto2 true with Sconto2 = 5 leaves the row at 5, and AzzeraSconto3
        /// true with Sconto3 = 0 leaves it at 0. A zero or negative value leaves the row's discount
        /// as it was. ScontoAValore has no clearing flag here: it can only be replaced by a
        /// positive amount.
        /// </summary>
        protected virtual void EseguiModificaSconti(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva)
        {
            if (resultModificaMassiva.AzzeraSconto1) riga.Sconto1 = decimal.Zero;
            if (resultModificaMassiva.AzzeraSconto2) riga.Sconto2 = decimal.Zero;
            if (resultModificaMassiva.AzzeraSconto3) riga.Sconto3 = decimal.Zero;
            if (resultModificaMassiva.AzzeraSconto4) riga.Sconto4 = decimal.Zero;

            if (resultModificaMassiva.Sconto1 > decimal.Zero) riga.Sconto1 = resultModificaMassiva.Sconto1;
            if (resultModificaMassiva.Sconto2 > decimal.Zero) riga.Sconto2 = resultModificaMassiva.Sconto2;
            if (resultModificaMassiva.Sconto3 > decimal.Zero) riga.Sconto3 = resultModificaMassiva.Sconto3;
            if (resultModificaMassiva.Sconto4 > decimal.Zero) riga.Sconto4 = resultModificaMassiva.Sconto4;

            if (resultModificaMassiva.ScontoAValore > decimal.Zero)
            {
                riga.ScontoAValore = resultModificaMassiva.ScontoAValore;
            }

            // Prices and discounts are recomputed before the row amount handler, which then works
            // from the new discounts.
            OnDataSlaveChanged_PrezziSconti(riga);
            OnDataSlaveChanged_RigheDocumento_Importo(riga);
        }

        /// <summary>
        /// Has no body here. Derived managers can override it to set the purchase value from a
        /// depot and causale code.
        /// </summary>
        protected virtual void ImpostaValoreAcquisto(RigaDocumentoOperativo riga, string codDep, string codCausale)
        {
        }

        /// <summary>
        /// With deferred VAT payability, the VAT date is locked for every document type except
        /// fiscal receipts; for receipts DataIva is left in whatever state it had. Both
        /// down-payment fields follow the flag for all document types.
        /// </summary>
        protected void AbilitaIvaEsigibiltaDifferita()
        {
            if (Entity.TipoDocumento != TipologiaDocumento.RicevutaFiscale)
            {
                if (Entity.IvaEsigibilitaDifferita)
                {
                    DataIva.IsReadOnly = true;
                }
                else
                {
                    DataIva.IsReadOnly = false;
                }
            }

            AccontoInCassa.IsReadOnly = Entity.IvaEsigibilitaDifferita;
            Acconto.IsReadOnly = Entity.IvaEsigibilitaDifferita;
        }

        /// <summary>
        /// Runs only when the Trasporti module is licensed. With no carrier category
        /// (IdCategoriaVettore zero or negative), tariff type and network are cleared first.
        /// AbilitaCampiVettore then locks them, so the user cannot see or keep stale values.
        /// </summary>
        protected virtual void ImpostaCampiVettore()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
            {
                if (Entity.IdCategoriaVettore <= 0)
                {
                    Entity.CodaDocumento.TipologiaTariffario = string.Empty;
                    Entity.CodaDocumento.Network = string.Empty;
                }

                AbilitaCampiVettore();
            }
        }

        /// <summary>
        /// Tariff type and network are editable exactly when a carrier category is set (id &gt; 0).
        /// Without the Trasporti license their read-only state is not touched.
        /// </summary>
        protected virtual void AbilitaCampiVettore()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
            {
                if (Entity.IdCategoriaVettore > 0)
                {
                    TipologiaTariffario.IsReadOnly = false;
                    Network.IsReadOnly = false;
                }
                else
                {
                    TipologiaTariffario.IsReadOnly = true;
                    Network.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Opens the VAT summary dialog. If the cached summary is invalid, it is rebuilt from the
        /// server first.
        /// </summary>
        protected void ApriCastellettoIva()
        {
            decimal impNeg;
            impNeg = 0;

            if (!Entity.CastellettoIvaEDI.IsValid)
            {
                Entity.SetCastellettoIva(AlbeTorOperativo.GetCastellettoIva(mServerCommand.AlbeTor, Entity));
            }

            impNeg = Entity.TotaleImponibile;

            CastellettoIvaEntity ent = mServerCommand.GetEntity<CastellettoIvaEntity>("CastellettoIva");
            // The dialog works on a new list built from the summary rows. Non-taxable rows are
            // shown with zero taxable amounts.
            ObservableList<RigaCastelletto> operativo = new ObservableList<RigaCastelletto>(Entity.CastellettoIvaEDI.Castelletto);
            List<Action> ripristino = new List<Action>();
            foreach (RigaCastelletto dip in operativo)
            {
                if (dip.TipoNonImponibile == true)
                {
                    RigaCastelletto rigaOriginale = dip;
                    var imponibileOriginale = dip.Imponibile;
                    var imponibileVBOriginale = dip.ImponibileVB;
                    // Each action closes over locals declared inside the loop, so every action
                    // restores its own row's two amounts, not the last row's.
                    ripristino.Add(() => { rigaOriginale.Imponibile = imponibileOriginale; rigaOriginale.ImponibileVB = imponibileVBOriginale; });
                    dip.Imponibile = 0;
                    dip.ImponibileVB = 0;
                }
            }
            ent.RigheCastelletto = operativo;

            ent.TotaleImponibileDocumento = impNeg;
            // A newly added document takes the currency-rounding flag from the VAT summary; an
            // existing one takes it from the document itself.
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                ent.QuadraImpostaInValuta = Entity.CastellettoIvaEDI.QuadraImpostaInValuta;
            }
            else
            {
                ent.QuadraImpostaInValuta = Entity.QuadraImpostaInValuta;
            }

            // 16/03/2022: imposto gli sta tati delle aliquote in modo da poter mostrare gli stati del corrispettivo
            ent.AliquoteIva = Entity.CastellettoIvaEDI.GetAliquoteIva;
            // The last argument is true only when the document's state is None.
            CastellettoIvaEntity castelletto = ClientCommand.ShowModal<CastellettoIvaEntity>("CastellettoIva", ent, Entity, null, this.Entity.EntityState == CardEntityState.None);

            // A non-null result means the dialog was confirmed. The document's summary is rebuilt
            // from the returned rows and manual flag, and totals are recalculated from it.
            if (castelletto != null)
            {
                // Rileggo i dati da form
                Entity.RigeneraCastellettoIva(castelletto.RigheCastelletto, castelletto.CastellettoIvaManuale);
                // Ricalcolo i totali del documento
                CalcolaTotali(false);
            }
            else
            {
                // On cancel, the zeroed non-taxable rows get back their original Imponibile and
                // ImponibileVB.
                foreach (Action azione in ripristino)
                {
                    azione();
                }
            }
        }

        /// <summary>
        /// Checks run in order and return at the first failure. A null result means the Intrastat
        /// dialog can be opened.
        /// </summary>
        protected MessageList VerificaApriIntrastat()
        {
            // Controlli su parametri impostati su testa documento
            if (Entity.GeneraIntrastat && string.IsNullOrWhiteSpace(Entity.CausaleIntrastat))
            {
                // This error is raised only when Intrastat generation is on and the causale is
                // blank. The field name lets the client point at CausaleIntrastat.
                return new MessageList() { new MessageItem("Impostare la Causale Intrastat", -1, "CausaleIntrastat", MessageType.Error) };
            }

            // A document without a date fails this check even when Intrastat generation is off.
            if (DBHelper.IsNullDate(Entity.DataDocumento))
            {
                return new MessageList() { new MessageItem("La data documento deve essere compilata prima di aprire la maschera dei dati intrastat", -1, MessageType.Error) };
            }

            return null;
        }

        protected void ApriIntrastat()
        {
            // When the document has no Intrastat header yet, one is loaded from the server for the
            // linked document's type and id, and it is set before the parameters are built from
            // it.
            if (Entity.TestaIntrastat == null)
            {
                DatiIntrastat intrastatRiferimento = AlbeTorIntrastat.GetIntrastat(mServerCommand.AlbeTor, Entity.TipoDocumentoEntitaCollegate, Entity.IdDocumentoEntitaCollegate);
                Entity.SetIntrastat(intrastatRiferimento);
            }

            ParametriGenerazioneIntrastat parametri = Entity.GeneraParametriIntrastat();

            TestaIntrastat intra = ClientCommand.ShowModal<TestaIntrastat>("Intrastat", null, null, parametri, false);

            // A null result is a cancelled dialog: the Intrastat data already on the document is
            // kept.
            if (intra == null)
            {
                return;
            }

            Entity.SetIntrastat(intra);
        }

        /// <summary>
        /// Each result is matched to the document row at the same position. A valid note result
        /// only turns the row into a note and copies its description. Every other valid result
        /// overwrites the row's data and then re-signs the linked analytic movements. Invalid
        /// results leave their row unchanged. Totals are recalculated once, after the loop.
        /// </summary>
        protected virtual void RicalcolaDefaultRigheDocumentoAsync(List<RigaDocumentoOperativoResult> righeResult)
        {
            RunWithoutNotification(() =>
            {
                for (int i = 0; i <= righeResult.Count() - 1; i++)
                {
                    if (righeResult[i].IsValid == true)
                    {
                        RigaDocumentoOperativo riga = (RigaDocumentoOperativo)Entity.GetRigheDocumento()[i];

                        if (righeResult[i].TipoRiga == TipoRigaDocumento.Nota)
                        {
                            riga.TipoRiga = TipoRigaDocumento.Nota;
                            riga.Descrizione = righeResult[i].Descrizione;
                        }
                        else
                        {
                            MovimentoAnaliticoCdc movimentoAnaliticoCdc = Entity.GetMovimentoAnaliticoCdc();
                            MovimentoAnaliticoCom movimentoAnaliticoCom = Entity.GetMovimentoAnaliticoCom();

                            // The sign and split type of the row's current analytic causale are
                            // read before SetRigaDocumento, because the new causale is applied to
                            // the row from righeResult[i]. Each value comes from a separate server
                            // lookup.
                            Segno segnoCausaleAnaliticaRigaOriginale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, riga.CausaleAnalitica).Segno;
                            TipoRipartoAnalitico tipoRipartoOriginale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, riga.CausaleAnalitica).TipoRipartizione;
                            Segno segnoCausaleRigaNuova = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, righeResult[i].CausaleAnalitica).Segno;

                            // After this call the row carries the result's data;
                            // RicalcolaSegniMovimentiAnalitici then uses the old and new signs
                            // captured above.
                            Entity.SetRigaDocumento(riga, righeResult[i]);

                            RicalcolaSegniMovimentiAnalitici(riga, movimentoAnaliticoCdc, movimentoAnaliticoCom, segnoCausaleAnaliticaRigaOriginale, segnoCausaleRigaNuova, righeResult[i].CausaleAnalitica, tipoRipartoOriginale);
                        }
                    }
                }

                CalcolaTotali(false);
            });
        }

        /// <summary>
        /// Uses the same position matching as the defaults recalculation, but only updates agent
        /// commissions on valid non-note rows. Document totals are not recalculated here.
        /// </summary>
        protected virtual void RicalcolaProvvigioniAgentiAsync(List<RigaDocumentoOperativoResult> righeResult)
        {
            RunWithoutNotification(() =>
            {
                for (int i = 0; i <= righeResult.Count() - 1; i++)
                {
                    if (righeResult[i].IsValid == true)
                    {
                        RigaDocumentoOperativo riga = (RigaDocumentoOperativo)Entity.GetRigheDocumento()[i];

                        if (righeResult[i].TipoRiga != TipoRigaDocumento.Nota)
                        {
                            Entity.SetRigaProvvigioni(riga, righeResult[i]);
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Re-signs the analytic lines of both movements, project first and then cost centre, after
        /// a row's analytic causale has changed. A movement is changed only when it exists, is not
        /// manual, and has exactly one analytic line linked to this row's IdRiga. For example, a
        /// row linked to two cost-centre lines leaves that movement untouched. The single line gets
        /// the new causale code, and the entity recomputes its signs from the old and new signs.
        /// </summary>
        void RicalcolaSegniMovimentiAnalitici(RigaDocumentoOperativo riga, MovimentoAnaliticoCdc movimentoAnaliticoCdc, MovimentoAnaliticoCom movimentoAnaliticoCom, Segno segnoCausaleAnaliticaRigaOriginale, Segno segnoCausaleRigaNuova, string causaleAnalitica, TipoRipartoAnalitico tipoRipartoOriginale)
        {
            //RICALCOLA SEGNI MOVIMENTI ANALITICI COMMESSE
            if (movimentoAnaliticoCom != null && movimentoAnaliticoCom.Righe.Count(r => r.LinkIdRiga == riga.IdRiga) == 1
                    && movimentoAnaliticoCom.Testa.MovimentoManuale == false
                    && movimentoAnaliticoCom.Righe.Where(r => r.LinkIdRiga == riga.IdRiga).Count() == 1)
            {
                RigaMovimentoAnaliticoComCollegatoEntity RigaAnalitica = movimentoAnaliticoCom.Righe.First(r => r.LinkIdRiga == riga.IdRiga);
                RigaAnalitica.CausaleAnalitica = causaleAnalitica;
                Entity.RicalcolaSegniCOMDaCambioCausale(segnoCausaleAnaliticaRigaOriginale, segnoCausaleRigaNuova, RigaAnalitica);
            }

            //RICALCOLA SEGNI MOVIMENTI ANALITICI CdC
            if (movimentoAnaliticoCdc != null && movimentoAnaliticoCdc.Righe.Count(r => r.LinkIdRiga == riga.IdRiga) == 1
                && movimentoAnaliticoCdc.Testa.MovimentoManuale == false
                && movimentoAnaliticoCdc.Righe.Where(r => r.LinkIdRiga == riga.IdRiga).Count() == 1)
            {
                RigaMovimentoAnaliticoCdcCollegatoEntity RigaAnalitica = movimentoAnaliticoCdc.Righe.First(r => r.LinkIdRiga == riga.IdRiga);
                RigaAnalitica.CausaleAnalitica = causaleAnalitica;
                Entity.RicalcolaSegniCDCDaCambioCausale(segnoCausaleAnaliticaRigaOriginale, segnoCausaleRigaNuova, RigaAnalitica);
            }
        }

        protected virtual void RicalcolaDefaultRigheDocumento()
        {
        }

        protected virtual void RicalcolaProvvigioniAgenti()
        {
        }

        /// <summary>
        /// With a warehouse causale, Deposito1 is always shown. Deposito2 and Causale2 are shown
        /// only for depot-to-depot movements, and Causale1 only when the causale asks to show it
        /// (MostraCausale). The row causale lookup view is also switched to match the movement
        /// type. Without a causale, Causale1, Causale2 and Deposito2 are hidden and the
        /// non-depot-to-depot view is used, while Deposito1's visibility is left as it was.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneMagazzinoSulleRighe()
        {
            if (!string.IsNullOrWhiteSpace(Entity.CausaleMagazzino))
            {
                RigheDocumento.HiddenColumns.Remove("Deposito1");
                if (Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                {
                    RigheDocumento.HiddenColumns.Remove("Deposito2");
                }
                else
                {
                    RigheDocumento.HiddenColumns.Add("Deposito2");
                }

                if (Entity.CausaleMagazzinoEDI.MostraCausale)
                {
                    RigheDocumento.HiddenColumns.Remove("Causale1");
                    if (Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                    {
                        RigheDocumento.HiddenColumns.Remove("Causale2");
                    }
                    else
                    {
                        RigheDocumento.HiddenColumns.Add("Causale2");
                    }
                }
                else
                {
                    RigheDocumento.HiddenColumns.Add("Causale1");
                    RigheDocumento.HiddenColumns.Add("Causale2");
                }

                if (Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                {
                    RigheDocumento_CausaleMagazzino.ViewName = "CausaliMagMovimentiDepToDep";
                }
                else
                {
                    RigheDocumento_CausaleMagazzino.ViewName = "CausaliMagMovimentiNODepToDep";
                }
            }
            else
            {
                RigheDocumento.HiddenColumns.Add("Causale1");
                RigheDocumento.HiddenColumns.Add("Causale2");
                RigheDocumento.HiddenColumns.Add("Deposito2");

                RigheDocumento_CausaleMagazzino.ViewName = "CausaliMagMovimentiNODepToDep";
            }

            // Header depot and second causale/depot take the warehouse causale's defaults only
            // when they are blank, so values the user already entered are kept.
            if (string.IsNullOrWhiteSpace(Entity.Deposito) && Entity.CausaleMagazzinoEDI != null)
            {
                Entity.Deposito = Entity.CausaleMagazzinoEDI.Deposito1;
            }

            if (string.IsNullOrWhiteSpace(Entity.CausaleMagazzino2) && Entity.CausaleMagazzinoEDI != null)
            {
                Entity.CausaleMagazzino2 = Entity.CausaleMagazzinoEDI.Causale2;
            }

            if (string.IsNullOrWhiteSpace(Entity.Deposito2) && Entity.CausaleMagazzinoEDI != null)
            {
                Entity.Deposito2 = Entity.CausaleMagazzinoEDI.Deposito2;
            }
        }

        /// <summary>
        /// Gets the numbering for the document type, registration date, family, register and
        /// numbering code. It applies that numbering to the document and returns its complete
        /// number string.
        /// </summary>
        protected string GetNumeroDocumento()
        {
            NumerazioneDocumento operativo = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, Entity.TipoDocumento, Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.TipoRegistro, Entity.CodiceNumerazione);
            Entity.SetNumerazioneDocumento(operativo, true, true);

            return operativo.NumeroCompleto;
        }

        /// <summary>
        /// Non-empty messages are shown with a Cliente or Fornitore heading based on the
        /// counterparty type. For any other type nothing is shown.
        /// </summary>
        protected void ControlloMessaggiAnagraficaDaDuplicazione(MessageList messageList)
        {
            // Se ci sono messaggi li devo mostrare all'utente
            if (messageList != null && messageList.Count > 0)
            {
                if (Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Cliente:"), messageList);
                }
                if (Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Fornitore:"), messageList);
                }
            }
        }
        /// <summary>
        /// When Intrastat is on, the causale field is unlocked and a blank causale gets a default.
        /// The default is the warehouse causale's Intrastat causale when a warehouse causale exists
        /// and has one; otherwise it is the one set for the document type. A causale already on the
        /// document is never overwritten.
        /// </summary>
        protected virtual void OnDataChanged_Intrastat()
        {
            // Se il flag Intrastat è impostato a Si apro i campi di testa relativi all'intrastat
            if (Entity.Intrastat)
            {
                CodCausaleIntra.IsReadOnly = false;

                // Se non è stata già impostata nel documento, si prende il default dal tipo documento
                if (string.IsNullOrWhiteSpace(Entity.CausaleIntrastat))
                {
                    // Sul magazzino si prende la causale intrastat
                    if (Entity.CausaleMagazzinoEDI != null)
                    {
                        if (string.IsNullOrWhiteSpace(Entity.CausaleMagazzinoEDI.CausaleIntrastat))
                        {
                            Entity.CausaleIntrastat = Entity.ProprietaEDI.CausaleIntrastat;
                        }
                        else
                        {
                            Entity.CausaleIntrastat = Entity.CausaleMagazzinoEDI.CausaleIntrastat;
                        }
                    }
                    else
                    {
                        // Si prende la causale intrastat impostata per il tipo documento
                        Entity.CausaleIntrastat = Entity.ProprietaEDI.CausaleIntrastat;
                    }
                }
            }
            else
            {
                // Turning Intrastat off locks the field, empties the causale and clears both
                // exclusion flags, so no Intrastat data remains on the document.
                CodCausaleIntra.IsReadOnly = true;
                // Altrimenti li chiudo e resetto
                Entity.CausaleIntrastat = string.Empty;
                Entity.NoIntraBis = false;
                Entity.NoIntraQuater = false;
            }

            // Il check delle opzioni intrastat va inserito tra i campi abilitati solo quando l'intrastat è attivato sul documento
            if (!Entity.Intrastat)
            {
                // The two exclusion options in OpzioniIntrastat are editable only while Intrastat
                // is active on the document.
                OpzioniIntrastat.ReadonlyValues.Add("NoIntraBis");
                OpzioniIntrastat.ReadonlyValues.Add("NoIntraQuater");
            }
            else
            {
                OpzioniIntrastat.ReadonlyValues.Remove("NoIntraBis");
                OpzioniIntrastat.ReadonlyValues.Remove("NoIntraQuater");
            }
        }

        /// <summary>
        /// Rejects a counterparty change when the previous id was non-zero and
        /// ControlloRigheImportate returns false. In that case the user sees an error naming the
        /// counterparty type, and the old id is written back. A first assignment from 0 is never
        /// checked.
        /// </summary>
        protected virtual void OnDataChanged_IdAnagrafica(DataChangedEventArgs e)
        {
            if ((int)e.OldValue != 0)
            {
                if (ControlloRigheImportate() == false)
                {
                    MessageList messageList = new MessageList();

                    // The {0} placeholder receives the counterparty type name, such as Cliente.
                    messageList.Add(new MessageItem("Non è possibile modificare il {0} in quanto sono già state inserite delle righe importate da altri documenti.", -1, "IdAnagrafica", Entity.TipologiaAnagrafica.ToString()));
                    this.ClientCommand.ShowUserMessage(new TextItem("Errore"), messageList);
                    Entity.IdAnagrafica = (int)e.OldValue;
                    return;
                }
            }
        }

        /// <summary>
        /// Only warns, and changes no data. The warning appears when the document is
        /// accounting-relevant, already numbered, has a VAT section, and its accounting causale is
        /// not of Magazzino type. The counterparty result must also carry a valid numbering and a
        /// non-blank VAT section.
        /// </summary>
        protected void ControlloDSezionaleDocumentoRegistrato()
        {
            if (Entity.DocumentoContabile && Entity.NumerazioneGiaAssegnata && !string.IsNullOrWhiteSpace(Entity.SezionaleIva)
                && Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica != TipoAnagraficaOperativa.Magazzino
                && mControparteResult.NumerazioneDocumentoEDI != null && mControparteResult.NumerazioneDocumentoEDI.IsValid && !string.IsNullOrWhiteSpace(mControparteResult.SezionaleIva))
            {
                MessageList messageList = new MessageList();

                messageList.Add(new MessageItem("Il documento è già stato Registrato. Il Sezionale Iva non verrà aggiornato.", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem(UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, true)), messageList);
            }
        }

        /// <summary>
        /// Both out values start false. Whenever the counterparty result carries a block message,
        /// that message is shown as a warning and warningOff becomes true. On every path,
        /// anagraficaModificabile takes the value of ControlloRateChiuseModificaAngrafica for this
        /// change.
        /// </summary>
        protected void IdAnagraficaModificabile(DataChangedEventArgs e, out bool warningOff, out bool anagraficaModificabile)
        {
            warningOff = false;
            anagraficaModificabile = false;

            if (mControparteResult.MessaggioBlocco != null)
            {
                if (mControparteResult.MessaggioBlocco.Type == MessageType.Error && Entity.TipoDocumento != TipologiaDocumento.Statistica)
                {
                    MessageList messageList = new MessageList();
                    // The block message is shown as a warning, even when its own type is Error.
                    messageList.Add(new MessageItem($"{mControparteResult.MessaggioBlocco}", -1, "IdAnagrafica", MessageType.Warning));

                    ClientCommand.ShowUserMessage(new TextItem("Info"), messageList);
                    warningOff = true;
                    // Aggiungo un controllo se sono state pagate o parzialmente pagate le rate di scadenziario 
                    // la modifica dell'anagrafica deve essere possibile
                    anagraficaModificabile = ControlloRateChiuseModificaAngrafica(e);
                }
                else
                {
                    MessageList messageList = new MessageList();
                    messageList.Add(new MessageItem($"{mControparteResult.MessaggioBlocco}", -1, "IdAnagrafica", MessageType.Warning));

                    ClientCommand.ShowUserMessage(new TextItem("Info"), messageList);
                    warningOff = true;
                    // Aggiungo un controllo se sono state pagate o parzialmente pagate le rate di scadenziario 
                    // la modifica dell'anagrafica deve essere possibile
                    anagraficaModificabile = ControlloRateChiuseModificaAngrafica(e);
                }
            }
            else
            {
                // Aggiungo un controllo se sono state pagate o parzialmente pagate le rate di scadenziario 
                anagraficaModificabile = ControlloRateChiuseModificaAngrafica(e);
            }
        }

        #endregion
    }
}
