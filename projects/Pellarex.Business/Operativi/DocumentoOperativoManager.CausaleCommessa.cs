/*
 * Works out, for a row of an operational document, whether the details, bill-of-materials
 * explode/implode and accrual actions are available, and it rebuilds a bill-of-materials row's
 * component rows from its quantity. It also realigns the job-cost and cost-centre analytic
 * movements when the analytic causale code or a row amount changes. The enabling helpers read only
 * the document's type, state, causale and the row's fields. The change handlers write back into
 * the document and its attached analytic movements. OnDataChanged_CodCausaleCommessa reads the
 * document's previous generation flags before replacing them with the new causale's, so that
 * comparison must stay ahead of the assignments.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Vendite;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        #region Abilitazione controlli

        #region Metodi Ausiliari

        /// <summary>
        /// Returns true only when the row has an article, causale 1 and deposit 1 (plus causale 2
        /// and deposit 2 for deposit-to-deposit moves) and something to detail: details or
        /// locations, variants, or a deposit that manages locations with a non-zero coordinate
        /// count. A null row gives false.
        /// </summary>
        private Boolean AbilitaDettagli(RigaDocumentoOperativo riga)
        {
            if (riga != null)
            {
                // For purchase, sales, internal delivery note and shipping documents, a row with
                // neither details nor variants is refused at once, even if its deposit manages
                // locations.
                if (Entity.TipoDocumento == TipologiaDocumento.DocumentoAcquisto ||
                    Entity.TipoDocumento == TipologiaDocumento.DocumentoVendita ||
                    Entity.TipoDocumento == TipologiaDocumento.BollaInterna ||
                    Entity.TipoDocumento == TipologiaDocumento.DocumentoSpedizione)
                {
                    if (!riga.GestitoDettagli && !riga.GestitoVarianti)
                    {
                        return false;
                    }
                }

                // Only the first evasion entry for this row is checked.
                RigaDettaglioEvasioneCommon dettEvasione = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                if (dettEvasione != null)
                {
                    // A linked evasion entry blocks the details when the document is not
                    // accompanying, the entry has no linked document (id 0) and the type is none
                    // of the five listed; for example a document of another type with
                    // IdDocumentoCollegato 0 returns false here.
                    if (!Entity.Accompagnatoria && dettEvasione.IdDocumentoCollegato == 0 &&
                        Entity.TipoDocumento != TipologiaDocumento.DocumentoInterno &&
                        Entity.TipoDocumento != TipologiaDocumento.DocumentoAcquisto &&
                        Entity.TipoDocumento != TipologiaDocumento.DocumentoVendita &&
                        Entity.TipoDocumento != TipologiaDocumento.BollaInterna &&
                        Entity.TipoDocumento != TipologiaDocumento.DocumentoSpedizione)
                    {
                        return false;
                    }
                }
                // A deposit-to-deposit move needs both sides filled: with Deposito2 blank the
                // result is false even if everything else is set.
                if (Entity.CausaleMagazzinoEDI != null && Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                {
                    if (!String.IsNullOrWhiteSpace(riga.Articolo) &&
                        !String.IsNullOrWhiteSpace(riga.Causale1) &&
                        !String.IsNullOrWhiteSpace(riga.Deposito1) &&
                       !String.IsNullOrWhiteSpace(riga.Causale2) &&
                       !String.IsNullOrWhiteSpace(riga.Deposito2) &&
                       (riga.GestitoDettagliOrUbicazioni ||
                        riga.GestitoVarianti ||
                        (riga.Deposito1_GestisceUbicazioni == true && riga.Deposito1_NumeroCoordinate != 0) ||
                        (riga.Deposito2_GestisceUbicazioni == true && riga.Deposito2_NumeroCoordinate != 0)))
                        return true;
                    else
                        return false;
                }
                else
                {
                    // A single-deposit move needs only the first causale and deposit; here only
                    // deposit 1's locations count.
                    if (!String.IsNullOrWhiteSpace(riga.Articolo) &&
                        !String.IsNullOrWhiteSpace(riga.Causale1) &&
                        !String.IsNullOrWhiteSpace(riga.Deposito1) &&
                        (riga.GestitoDettagliOrUbicazioni ||
                        riga.GestitoVarianti ||
                        (riga.Deposito1_GestisceUbicazioni == true &&
                        riga.Deposito1_NumeroCoordinate != 0)))
                        return true;
                    else
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Explode is refused when the entity state is None and allowed when no row is selected.
        /// </summary>
        private Boolean AbilitaEsplosioneDistintaBase(RigaDocumentoOperativo riga)
        {
            if (Entity.EntityState == CardEntityState.None)
            {
                return false;
            }
            if (riga != null)
            {
                // Non-footnote rows already linked to this row show it has been exploded before.
                var righeRelDistintaBase = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == riga.IdRiga && a.TipoRiga != TipoRigaDocumento.Footnote).ToList();
                // Needs the bill-of-materials licence and either a blank article, or a
                // bill-of-materials article of type VenditaConsegna or Montaggio with no linked
                // rows; for example a Montaggio row with two linked component rows returns false.
                return LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase) && ((!String.IsNullOrWhiteSpace(riga.Articolo) && riga.IsDistintaBase && (riga.TipoDistinta == TipoDistintaBase.VenditaConsegna || riga.TipoDistinta == TipoDistintaBase.Montaggio) && righeRelDistintaBase.Count == 0) || (String.IsNullOrWhiteSpace(riga.Articolo)));

            }
            return true;
        }

        private Boolean AbilitaImplodiDistintaBase(RigaDocumentoOperativo riga)
        {
            if (Entity.EntityState == CardEntityState.None)
            {
                return false;
            }
            return riga != null && riga.IsDistintaBase;
        }

        /// <summary>
        /// Opens the accruals and deferrals dialog for a row, or warns the user when the accounting
        /// competence date is missing.
        /// </summary>
        private void VisualizzaPeriodoCompetenza(RigaDocumentoOperativo riga)
        {
            if (DBHelper.IsNullDate(Entity.DataCompetenza))
            {
                MessageList lstMessage = new MessageList();
                // When the competence date follows the document date and that date is empty, the
                // message asks for the document date instead.
                if (Entity.Impostazioni.CompetenzaDaDataDocumento && DBHelper.IsNullDate(Entity.DataDocumento))
                {
                    lstMessage.Add(new MessageItem("Complilare la data documento.", -1));
                }
                else
                {
                    lstMessage.Add(new MessageItem("Complilare la data competenza contabile.", -1));
                }
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), lstMessage);
            }
            else
            {
                // The second argument is true when the document is being added, telling the
                // parameter builder it is new.
                ParametriDefinizioneRateiRiscontiDoc parametri = Entity.GeneraParametriRateiRisconti(Entity.DataCompetenza, Entity.EntityState == CardEntityState.Added, riga);
                // The last argument is true when the entity state is None.
                List<RigaDefinizioneRateiRisconti> lstDefinizioneRateiRisconti = ClientCommand.ShowModal<List<RigaDefinizioneRateiRisconti>>("DefinizioneRateiRisconti",
                    null,
                    null,
                    parametri,
                    Entity.EntityState == CardEntityState.None);
                // A null result means the dialog returned nothing and the row is left untouched.
                if (lstDefinizioneRateiRisconti != null)
                {
                    // An empty list yields null here, and the row then gets an empty definition
                    // with the flag set to true.
                    RigaDefinizioneRateiRisconti rigaDefinizioneRateiRisconti = lstDefinizioneRateiRisconti.FirstOrDefault();
                    Entity.SetRateiRisconti(rigaDefinizioneRateiRisconti ?? new RigaDefinizioneRateiRisconti(),
                           rigaDefinizioneRateiRisconti == null,
                           riga);
                }
            }
        }

        /// <summary>
        /// Gives the reason the row details cannot be shown, as the first failed check in fixed
        /// order, or null when none fails or the row is null.
        /// </summary>
        protected virtual MessageItem GetMessaggioAbilitazioneDettagli(RigaDocumentoOperativo riga)
        {
            // Documents coming from a conversion are refused before any row check, even for a null
            // row.
            if (Entity.DaConversione)
            {
                return new MessageItem("Impossibile visualizzare i dettagli: documento derivante da conversione.", -1);
            }
            if (riga != null)
            {
                // Deposit-to-deposit moves also need causale 2 and deposit 2, checked after the
                // first pair.
                if (Entity.CausaleMagazzinoEDI != null && Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                {
                    if (String.IsNullOrWhiteSpace(riga.Articolo))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non presente.", -1);
                    }
                    if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);
                    }
                    if (String.IsNullOrWhiteSpace(riga.Causale1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 1 non presente.", -1);
                    }
                    if (String.IsNullOrWhiteSpace(riga.Deposito1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 1 non presente.", -1);
                    }
                    if (String.IsNullOrWhiteSpace(riga.Causale2))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 2 non presente.", -1);
                    }
                    if (String.IsNullOrWhiteSpace(riga.Deposito2))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 2 non presente.", -1);
                    }
                }
                else
                {
                    if (String.IsNullOrWhiteSpace(riga.Articolo))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non presente.", -1);
                    }
                    // Here a row with neither details, locations nor variants is refused; deposit
                    // location settings are not considered.
                    if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);
                    }
                    if (String.IsNullOrWhiteSpace(riga.Causale1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 1 non presente.", -1);
                    }
                    if (String.IsNullOrWhiteSpace(riga.Deposito1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 1 non presente.", -1);
                    }
                }
            }
            return null;
        }
        #endregion

        #region Metodi

        /// <summary>
        /// Replaces the component rows linked to a bill-of-materials row with rows generated for
        /// its current quantity, placing them where the old ones began. The whole work runs inside
        /// RunWithoutNotification.
        /// </summary>
        protected virtual void RicalcolaRigheDistintaBase(decimal oldValue, RigaDocumentoOperativo rigaCorrente)
        {
            RunWithoutNotification(() =>
            {
                Decimal quantita = rigaCorrente.Quantita;
                CausaleManager caumng = new CausaleManager();
                // The causale lookup always uses the internal delivery note type with the row's
                // causale 1, article and variants, whatever the document type.
                CausaleManager._GetParam param = new CausaleManager._GetParam(ConfigHelper, Entity.EDIEnvironment,
                    Entity.DataDocumento, TipoRigaDocumento.Articolo, TipologiaDocumento.BollaInterna, rigaCorrente.Causale1, true, rigaCorrente.Articolo, rigaCorrente.VariantiAttributi.ToVariantiAttributi());
                param.UsaDateContabili = ConfigHelper.AttivaDateContabiliCausali;
                CausaleCommand cmd = CommandHelper.CreateCommand(param, caumng);
                // The rows to replace are the non-footnote rows linked to the current row.
                List<RigaDocumentoOperativo> lstRigaSostituites = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == rigaCorrente.IdRiga && a.TipoRiga != TipoRigaDocumento.Footnote).ToList();
                // The component rows are generated for the current quantity with only the
                // bill-of-materials module passed in.
                RigaCompDBList<RigaDocumentoOperativo> docDBlst = CommandHelper.GetDettagliOrdineManagement(rigaCorrente, EDIEnvironment.AutomaticoGestionale, cmd.CausaleReference, ConfigHelper, Entity.ValoriDefault, quantita, cmd.CausaleReference.GestConsegnaCliente, false, false, true, true, null, Entity.InformazioneProvvigioneParam, Entity.InformazioneScontistica, moduliGestionali: new ModuliGestionali[] { ModuliGestionali.DistintaBase });
                // Picks the lowest-numbered of the linked rows as the insertion point.
                RigaDocumentoOperativo primaRiga = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => lstRigaSostituites.Select(b => b.IdRiga).Contains(a.IdRiga)).OrderBy(b => b.NumeroRiga).FirstOrDefault();
                // With old components, new rows start at the first old row's number; with none, at
                // the current row's number.
                if (primaRiga != null)
                {
                    decimal indiceInsertionFirstRow = primaRiga.NumeroRiga;
                    // The old rows are deleted before insertion so the new rows can take their
                    // positions.
                    Entity.DeleteRighe(lstRigaSostituites, true);
                    decimal indexRow = indiceInsertionFirstRow;
                    foreach (RigaDocumentoOperativo riga in docDBlst)
                    {
                        // Each new row copies both deposits from the parent row.
                        riga.Deposito1 = rigaCorrente.Deposito1;
                        riga.Deposito2 = rigaCorrente.Deposito2;
                        // Rows flagged ImplodeDistintaBase also copy the parent's export type,
                        // header discount or surcharge and report.
                        if (riga.ImplodeDistintaBase)
                        {
                            riga.TipoEsportazione = rigaCorrente.TipoEsportazione;
                            riga.ScontoMaggiorazioneTestata = rigaCorrente.ScontoMaggiorazioneTestata;
                            riga.Report = rigaCorrente.Report;
                        }
                        // AddRiga returns the position for the next row, so the rows are chained
                        // in list order.
                        indexRow = Entity.AddRiga(riga, indexRow);
                    }
                }
                else
                {
                    Entity.DeleteRighe(lstRigaSostituites, true);
                    decimal indexRow = rigaCorrente.NumeroRiga;
                    foreach (RigaDocumentoOperativo riga in docDBlst)
                    {
                        riga.Deposito1 = rigaCorrente.Deposito1;
                        riga.Deposito2 = rigaCorrente.Deposito2;
                        if (riga.ImplodeDistintaBase)
                        {
                            riga.TipoEsportazione = rigaCorrente.TipoEsportazione;
                            riga.ScontoMaggiorazioneTestata = rigaCorrente.ScontoMaggiorazioneTestata;
                            riga.Report = rigaCorrente.Report;
                        }
                        indexRow = Entity.AddRiga(riga, indexRow);
                    }
                }
                // When nothing was generated, the old rows are already gone and the rows are
                // marked in error.
                if (docDBlst.Count == 0)
                {
                    Entity.SetRigheInError("Nessuna riga selezionata.", MessageType.Error);
                }
                else
                {
                    if (cmd.CausaleReference != null)
                    {
                        // The change text filled by Applica_Causale is not read afterwards.
                        String changes = string.Empty;
                        Entity.Applica_Causale(cmd.CausaleReference, true, ref changes);
                    }
                }
            });
        }

        /// <summary>
        /// Reacts to a change of the analytic causale code: clears or defaults job and cost-centre
        /// fields, realigns the analytic movements and refreshes the related columns, all only when
        /// the job-costing licence is enabled.
        /// </summary>
        protected virtual void OnDataChanged_CodCausaleCommessa(DataChangedEventArgs e)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                // Clearing the code also clears job, subjob, cost centre, subcentre and the
                // cost-centre details flag.
                if (String.IsNullOrEmpty(Entity.CodCausaleCommessa))
                {
                    Entity.Commessa = String.Empty;
                    Entity.Sottocommessa = String.Empty;
                    Entity.CentroDiCosto = String.Empty;
                    Entity.SottocentroDiCosto = String.Empty;
                    Entity.DettagliCdc = false;
                }
                // The causale is looked up even when the code is empty; the code below reads its
                // flags in both cases.
                CausaleMovimentoAnalitico cau = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CodCausaleCommessa);
                // An empty code stores -1 cast to the distribution type.
                if (String.IsNullOrEmpty(Entity.CodCausaleCommessa))
                    Entity.TipoRipartoCausaleAnalitica = (TipoRipartoAnalitico)(-1);
                else
                {
                    // Only a real change of distribution type removes, for every row, the detail
                    // rows of whichever analytic movements exist.
                    if (Entity.TipoRipartoCausaleAnalitica != cau.TipoRipartizione)
                    {
                        Entity.TipoRipartoCausaleAnalitica = cau.TipoRipartizione;

                        foreach (RigaDocumentoOperativo riga in Entity.GetRigheDocumento<RigaDocumentoOperativo>())
                        {
                            if (Entity.GetMovimentoAnaliticoCdc() != null)
                                Entity.DeleteRigheMovimentoAnaliticoCdcDettagli(riga, null);

                            if (Entity.GetMovimentoAnaliticoCom() != null)
                                Entity.DeleteRigheMovimentoAnaliticoCom(riga, null);
                        }
                    }
                }

                // On a modified document, expense rows whose amount still matches the footer
                // expense take the new causale code.
                if (Entity.State == EntityState.Modified)
                {
                    if (Entity.GetMovimentoAnaliticoCom() != null)
                    {
                        List<RigaMovimentoAnaliticoComCollegatoEntity> lstRigaComSpese = Entity.GetMovimentoAnaliticoCom().Righe.
                            Where(a => a.DescrizioneLinkIdRiga.Contains("Spese")).ToList();
                        foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaSpesa in lstRigaComSpese)
                        {
                            // The amount is the absolute sum of cost and revenue; for example cost
                            // 0 and revenue -15 gives 15, which matches a shipping expense of 15.
                            decimal valSpesa = Math.Abs(rigaSpesa.CostoVB + rigaSpesa.RicavoVB);
                            // Each description is compared only with its own footer expense; a row
                            // whose amount differs keeps its old causale.
                            if (rigaSpesa.DescrizioneLinkIdRiga == "Spese Spedizione" && valSpesa == Entity.CodaDocumento.SpeseSpedizioneVB ||
                               rigaSpesa.DescrizioneLinkIdRiga == "Spese Bolli" && valSpesa == Entity.CodaDocumento.SpeseBolliVB ||
                               rigaSpesa.DescrizioneLinkIdRiga == "Spese Accessorie" && valSpesa == Entity.CodaDocumento.SpeseAccessorieVB ||
                               rigaSpesa.DescrizioneLinkIdRiga == "Spese Imballo" && valSpesa == Entity.CodaDocumento.SpeseImballoVB ||
                               rigaSpesa.DescrizioneLinkIdRiga == "Spese Incasso" && valSpesa == Entity.CodaDocumento.SpeseIncassoVB ||
                               rigaSpesa.DescrizioneLinkIdRiga == "Spese Varie" && valSpesa == Entity.CodaDocumento.SpeseVarieVB)
                            {
                                rigaSpesa.CausaleAnalitica = Entity.CodCausaleCommessa;
                            }
                        }
                    }

                    if (Entity.GetMovimentoAnaliticoCdc() != null)
                    {
                        List<RigaMovimentoAnaliticoCdcCollegatoEntity> lstRigaCDCSpese = Entity.GetMovimentoAnaliticoCdc().Righe.
                            Where(a => a.DescrizioneLinkIdRiga.Contains("Spese")).ToList();
                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaSpesa in lstRigaCDCSpese)
                        {
                            decimal valSpesa = Math.Abs(rigaSpesa.CostoVB + rigaSpesa.RicavoVB);
                            if (rigaSpesa.DescrizioneLinkIdRiga == "Spese Spedizione" && valSpesa == Entity.CodaDocumento.SpeseSpedizioneVB ||
                                rigaSpesa.DescrizioneLinkIdRiga == "Spese Bolli" && valSpesa == Entity.CodaDocumento.SpeseBolliVB ||
                                rigaSpesa.DescrizioneLinkIdRiga == "Spese Accessorie" && valSpesa == Entity.CodaDocumento.SpeseAccessorieVB ||
                                rigaSpesa.DescrizioneLinkIdRiga == "Spese Imballo" && valSpesa == Entity.CodaDocumento.SpeseImballoVB ||
                                rigaSpesa.DescrizioneLinkIdRiga == "Spese Incasso" && valSpesa == Entity.CodaDocumento.SpeseIncassoVB ||
                                rigaSpesa.DescrizioneLinkIdRiga == "Spese Varie" && valSpesa == Entity.CodaDocumento.SpeseVarieVB)
                            {
                                rigaSpesa.CausaleAnalitica = Entity.CodCausaleCommessa;
                            }
                        }
                    }
                }

                // GeneraMovimentoCommessa still holds the previous causale's flag here; it is
                // overwritten only after this block.
                if (Entity.GeneraMovimentoCommessa)
                {
                    // Switching off job movements on a modified document records the movement id
                    // for deletion and detaches the movement.
                    if (Entity.State == EntityState.Modified && cau.GeneraMovimentoCommessa == false && Entity.GetMovimentoAnaliticoCom() != null)
                    {
                        Entity.IdMovCommessaDaCancellare = Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa;
                        Entity.SetMovimentoAnaliticoCom(null);
                    }
                    // A movement that survives takes the new causale's code and distribution type
                    // on its header and every row.
                    if (Entity.GetMovimentoAnaliticoCom() != null && cau.IsValid)
                    {
                        Entity.GetMovimentoAnaliticoCom().Testa.CodCausale = cau.CodCausale;
                        Entity.GetMovimentoAnaliticoCom().Testa.TipoRipartizione = cau.TipoRipartizione;

                        foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoC in Entity.GetMovimentoAnaliticoCom().Righe)
                        {
                            rigaMovimentoC.CausaleAnalitica = cau.CodCausale;
                        }

                    }
                    // Job and subjob are cleared whenever the new causale does not generate job
                    // movements.
                    if (cau.GeneraMovimentoCommessa == false)
                    {
                        Entity.Commessa = String.Empty;
                        Entity.Sottocommessa = String.Empty;
                    }
                }
                else if (cau.GeneraMovimentoCommessa)
                {
                    Entity.Commessa = Entity.Impostazioni.ParametriAziendaAnaliticaEDI.CodCommessaDefault;
                    Entity.Sottocommessa = Entity.Impostazioni.ParametriAziendaAnaliticaEDI.CodSottoCommessaDefault;
                    // Subjob stays read-only while no job is set.
                    Sottocommessa.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Commessa);
                }
                Entity.GeneraMovimentoCommessa = cau.GeneraMovimentoCommessa;

                #region CDC
                // Cost centres follow the same steps as jobs, using the previous
                // GeneraMovimentoCentroDiCosto flag before it is replaced.
                if (Entity.GeneraMovimentoCentroDiCosto)
                {
                    // Switching off cost-centre movements on a modified document records the
                    // movement id for deletion and detaches the movement.
                    if (Entity.State == EntityState.Modified && cau.GeneraMovimentoCentroDiCosto == false && Entity.GetMovimentoAnaliticoCdc() != null)
                    {
                        Entity.IdMovCdcDettagliDaCancellare = Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC;
                        Entity.SetMovimentoAnaliticoCdcDettagli(null);
                    }
                    if (Entity.GetMovimentoAnaliticoCdc() != null && cau.IsValid)
                    {
                        Entity.GetMovimentoAnaliticoCdc().Testa.CausaleAnalitica = cau.CodCausale;
                        Entity.GetMovimentoAnaliticoCdc().Testa.TipoRipartizione = cau.TipoRipartizione;

                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoC in Entity.GetMovimentoAnaliticoCdc().Righe)
                        {
                            rigaMovimentoC.CausaleAnalitica = cau.CodCausale;
                        }

                    }
                    // The cost-centre details flag is cleared along with the cost centre and
                    // subcentre.
                    if (cau.GeneraMovimentoCentroDiCosto == false)
                    {
                        Entity.CentroDiCosto = String.Empty;
                        Entity.SottocentroDiCosto = String.Empty;
                        Entity.DettagliCdc = false;
                    }
                }
                else if (cau.GeneraMovimentoCentroDiCosto)
                {
                    Entity.CentroDiCosto = Entity.Impostazioni.CentroDiCosto;
                    Entity.DettagliCdc = Entity.Impostazioni.ParametriAziendaAnaliticaEDI.AttivaDettagliAnaliticaCdC;
                }
                Entity.GeneraMovimentoCentroDiCosto = cau.GeneraMovimentoCentroDiCosto;

                #endregion

                // Columns and enabling are refreshed only after both flags have been updated.
                ImpostaVisibilitaColonneCommessa();
                ImpostaAbilitazioneCommessa();
                ImpostaVisibilitaColonneCDC();
                ImpostaAbilitazioneCentriDiCosto();
            }
        }
        /// <summary>
        /// Metodo che viene invocato a seguito di una modifica a livello di campo riga documento.
        /// </summary>
        protected virtual void OnDataSlaveChanged_RigheDocumento_Importo(RigaDocumentoOperativo rigaDocumentoOperativo)
        {
            // A job movement row is updated only when exactly one row links to this document row
            // and the movement is not manual.
            if (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga) == 1)
            {
                MovimentoAnaliticoCom movimento = Entity.GetMovimentoAnaliticoCom();
                if (!movimento.Testa.MovimentoManuale)
                {
                    if (movimento.Righe.Where(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga).Count() == 1)
                    {
                        // After AggiornaRigaMovimentoCom runs, the unit cost is set from the
                        // document row's unit value.
                        RigaMovimentoAnaliticoComCollegatoEntity rigaMovimento = movimento.Righe.First(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga);
                        AggiornaRigaMovimentoCom(rigaDocumentoOperativo, movimento, rigaMovimento);
                        rigaMovimento.CostoUnitario = rigaDocumentoOperativo.ValoreUnitario;
                    }
                }
            }
            // The cost-centre movement follows the same single-link, non-manual rule.
            if (Entity.GetMovimentoAnaliticoCdc() != null && Entity.GetMovimentoAnaliticoCdc().Righe.Count(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga) == 1)
            {
                MovimentoAnaliticoCdc movimento = Entity.GetMovimentoAnaliticoCdc();
                if (!movimento.Testa.MovimentoManuale)
                {
                    RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimento = movimento.Righe.First(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga);
                    // The company setting ANASegueCOGE picks which update method is used.
                    if (!Entity.Impostazioni.ParametriAziendaAnaliticaEDI.ANASegueCOGE)
                        AggiornaRigaMovimentoCDC(rigaDocumentoOperativo, movimento, rigaMovimento);
                    else
                        AggiornaRigaMovimentoCDC_ANASegueCOGE(rigaDocumentoOperativo, rigaMovimento);
                }
            }
        }

        /// <summary>
        /// Writes the row's taxable plus non-deductible amounts into cost when cost is non-zero,
        /// otherwise into revenue; the result takes the document row's sign.
        /// </summary>
        private void AggiornaRigaMovimentoCDC_ANASegueCOGE(RigaDocumentoOperativo rigaDocumentoOperativo, RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimento)
        {
            if (rigaMovimento.CostoVB != 0)
            {
                // For example taxable 100, non-deductible 22 and non-deductible cost 0 gives 122.
                rigaMovimento.CostoVB = rigaDocumentoOperativo.ImponibileVB + rigaDocumentoOperativo.IndetraibileVB + rigaDocumentoOperativo.IndetraibileCostoVB;
            }
            else
            {
                rigaMovimento.RicavoVB = rigaDocumentoOperativo.ImponibileVB + rigaDocumentoOperativo.IndetraibileVB + rigaDocumentoOperativo.IndetraibileCostoVB;
            }
        }


        /// <summary>
        /// Rewrites the cost or revenue of a cost-centre row from the document row's amounts,
        /// choosing the side from the movement's distribution type and keeping the row's current
        /// sign.
        /// </summary>
        private void AggiornaRigaMovimentoCDC(RigaDocumentoOperativo rigaDocumentoOperativo, MovimentoAnaliticoCdc movimentoAnaliticoCdc, RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimento)
        {
            if (movimentoAnaliticoCdc.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
            {
                // A negative cost stays negative: with taxable 100 and non-deductible 22, a cost
                // of -50 becomes -122.
                if (rigaMovimento.CostoVB < 0)
                {
                    rigaMovimento.CostoVB = (rigaDocumentoOperativo.ImponibileVB + rigaDocumentoOperativo.IndetraibileVB + rigaDocumentoOperativo.IndetraibileCostoVB) * -1;
                }
                else
                {
                    rigaMovimento.CostoVB = rigaDocumentoOperativo.ImponibileVB + rigaDocumentoOperativo.IndetraibileVB + rigaDocumentoOperativo.IndetraibileCostoVB;
                }
            }
            else
            {
                // Any distribution type other than Costo updates revenue, and a negative revenue
                // stays negative.
                if (rigaMovimento.RicavoVB < 0)
                {
                    rigaMovimento.RicavoVB = (rigaDocumentoOperativo.ImponibileVB + rigaDocumentoOperativo.IndetraibileVB + rigaDocumentoOperativo.IndetraibileCostoVB) * -1;
                }
                else
                {
                    rigaMovimento.RicavoVB = rigaDocumentoOperativo.ImponibileVB + rigaDocumentoOperativo.IndetraibileVB + rigaDocumentoOperativo.IndetraibileCostoVB;
                }
            }

        }
        #endregion
        #endregion
    }
}
