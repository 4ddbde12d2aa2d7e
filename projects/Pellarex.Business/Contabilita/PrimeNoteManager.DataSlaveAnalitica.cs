/*
 * Keeps a journal entry's linked analytic data in step with edits to its accounting rows, and
 * opens the reports and dialogs that work on the entry. The property-change handlers first check
 * the module licence. They then look up the analytic rows, cost-centre headers or accrual
 * definitions linked by the row's IdRiga. If nothing is linked, they stop. A change of account
 * deletes the linked data. A change of amount recomputes it through the matching _Importo method,
 * which skips movements flagged as manual. The remaining methods prepare report parameters,
 * refresh document numbering, open the parcel and preferential-taxation dialogs, and guard row
 * deletion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;
using Pellarex.Scadenziari;

namespace Pellarex.Contabilita;

public partial class PrimeNoteManager : UIManagerBase
{
    /// <summary>
    /// Copies the accounting row's analytic account code and description onto every cost-centre
    /// detail row linked to it. Nothing happens when there is no cost-centre movement, no linked
    /// detail row, or the movement is flagged as manual.
    /// </summary>
    protected void AggiornaContoAnaliticoCdcDettagli(PrimaNotaRigaContabileBase rigaContabile)
    {
        if (Entity.GetMovimentoAnaliticoCdc() != null && Entity.GetMovimentoAnaliticoCdc().Righe.Count((RigaMovimentoAnaliticoCdcCollegatoEntity r) => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga) > 0)
        {
            MovimentoAnaliticoCdc movimentoAnaliticoCdc = Entity.GetMovimentoAnaliticoCdc();
            if (!movimentoAnaliticoCdc.Testa.MovimentoManuale)
            {
                foreach (RigaMovimentoAnaliticoCdcCollegatoEntity item in from r in movimentoAnaliticoCdc.Righe
                    where r.LinkIdRigaPrimaNota == rigaContabile.IdRiga
                    select r)
                {
                    item.ContoAnalitico = rigaContabile.ContoAnalitico;
                    item.DescrizioneContoAnalitico = rigaContabile.DescrizioneContoAnalitico;
                }
            }
        }
    }

    /// <summary>
    /// Runs only with the Analitica module licensed and at least one linked cost-centre detail row.
    /// An account change removes the linked detail rows. An amount change recomputes them. Changes
    /// to any other property are ignored.
    /// </summary>
    private void OnDataSlaveChanged_RigheContabili_CdcDettagli(DataSlaveChangedEventArgs e, MessageList messageList)
    {
        if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
        {
            PrimaNotaRigaContabileBase primaNotaRigaContabileBase = e.CurrentItem as PrimaNotaRigaContabileBase;
            if (Entity.GetMovimentoAnaliticoCdc() == null || Entity.GetMovimentoAnaliticoCdc().Righe.Count((RigaMovimentoAnaliticoCdcCollegatoEntity r) => r.LinkIdRigaPrimaNota == primaNotaRigaContabileBase.IdRiga) <= 0)
            {
                return;
            }
            switch (e.Property)
            {
                case "InfoContoPk":
                case "CodiceConto":
                    Entity.DeleteRigheMovimentoAnaliticoCdcDettagli(primaNotaRigaContabileBase, messageList);
                    break;
                case "ImportoDareVB":
                case "ImportoAvereVB":
                case "ImportoDare":
                case "ImportoAvere":
                    OnDataSlaveChanged_RigheContabili_CdcDettagli_Importo(primaNotaRigaContabileBase);
                    break;
            }
        }
    }

    /// <summary>
    /// Same flow as the cost-centre handler, but it works on the job movement, its linked rows and
    /// its own delete method.
    /// </summary>
    private void OnDataSlaveChanged_RigheContabili_Commesse(DataSlaveChangedEventArgs e, MessageList messageList)
    {
        if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
        {
            PrimaNotaRigaContabileBase primaNotaRigaContabileBase = e.CurrentItem as PrimaNotaRigaContabileBase;
            if (Entity.GetMovimentoAnaliticoCom() == null || Entity.GetMovimentoAnaliticoCom().Righe.Count((RigaMovimentoAnaliticoComCollegatoEntity r) => r.LinkIdRigaPrimaNota == primaNotaRigaContabileBase.IdRiga) <= 0)
            {
                return;
            }
            switch (e.Property)
            {
                case "InfoContoPk":
                case "CodiceConto":
                    Entity.DeleteRigheMovimentoAnaliticoCom(primaNotaRigaContabileBase, messageList);
                    break;
                case "ImportoDareVB":
                case "ImportoAvereVB":
                case "ImportoDare":
                case "ImportoAvere":
                    OnDataSlaveChanged_RigheContabili_Commesse_Importo(primaNotaRigaContabileBase);
                    break;
            }
        }
    }

    /// <summary>
    /// Recomputes the job amount only when exactly one job row is linked to the accounting row and
    /// the movement is not manual. With two or more linked rows, the split is left untouched.
    /// </summary>
    protected void OnDataSlaveChanged_RigheContabili_Commesse_Importo(PrimaNotaRigaContabileBase rigaContabile)
    {
        if (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Count((RigaMovimentoAnaliticoComCollegatoEntity r) => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga) == 1)
        {
            MovimentoAnaliticoCom movimentoAnaliticoCom = Entity.GetMovimentoAnaliticoCom();
            if (movimentoAnaliticoCom.Testa.MovimentoManuale || movimentoAnaliticoCom.Righe.Count((RigaMovimentoAnaliticoComCollegatoEntity r) => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga) != 1)
            {
                return;
            }
            RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoAnaliticoComCollegatoEntity = movimentoAnaliticoCom.Righe.First((RigaMovimentoAnaliticoComCollegatoEntity r) => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga);
            // The two amounts are summed, and the debit/credit side is read from which one is
            // non-zero.
            decimal num = rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB;
            // The sum is negated for a debit on an Attivo row, or for a credit on any other
            // section. Example: Attivo with ImportoDareVB 100 and ImportoAvereVB 0 gives -100.
            if ((rigaContabile.SezioneBilancio == SezioneBilancio.Attivo && rigaContabile.ImportoDareVB != decimal.Zero) || (rigaContabile.SezioneBilancio != SezioneBilancio.Attivo && rigaContabile.ImportoAvereVB != decimal.Zero))
            {
                num *= decimal.MinusOne;
            }
            // The header's Segno, taken as its integer value, scales the result. Continuing the
            // example, a Segno of 1 leaves -100, which goes to CostoVB or RicavoVB according to
            // TipoRipartizione.
            num *= (decimal)(int)movimentoAnaliticoCom.Testa.Segno;
            if (movimentoAnaliticoCom.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
            {
                rigaMovimentoAnaliticoComCollegatoEntity.CostoVB = num;
            }
            else
            {
                rigaMovimentoAnaliticoComCollegatoEntity.RicavoVB = num;
            }
        }
    }

    /// <summary>
    /// Cost-centre counterpart of the job amount update. It acts only when exactly one detail row
    /// is linked and the movement is not manual. The signed amount is worked out as for jobs. How
    /// it is stored depends on the ANASegueCOGE setting.
    /// </summary>
    protected void OnDataSlaveChanged_RigheContabili_CdcDettagli_Importo(PrimaNotaRigaContabileBase rigaContabile)
    {
        if (Entity.GetMovimentoAnaliticoCdc() != null && Entity.GetMovimentoAnaliticoCdc().Righe.Count((RigaMovimentoAnaliticoCdcCollegatoEntity r) => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga) == 1)
        {
            MovimentoAnaliticoCdc movimentoAnaliticoCdc = Entity.GetMovimentoAnaliticoCdc();
            if (movimentoAnaliticoCdc.Testa.MovimentoManuale)
            {
                return;
            }
            RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoCdcCollegatoEntity = movimentoAnaliticoCdc.Righe.First((RigaMovimentoAnaliticoCdcCollegatoEntity r) => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga);
            decimal num = rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB;
            if ((rigaContabile.SezioneBilancio == SezioneBilancio.Attivo && rigaContabile.ImportoDareVB != decimal.Zero) || (rigaContabile.SezioneBilancio != SezioneBilancio.Attivo && rigaContabile.ImportoAvereVB != decimal.Zero))
            {
                num *= decimal.MinusOne;
            }
            // Without ANASegueCOGE, the header's Segno and TipoRipartizione decide the sign and
            // the target field, as for jobs.
            if (!Entity.Impostazioni.ANASegueCOGE)
            {
                num *= (decimal)(int)movimentoAnaliticoCdc.Testa.Segno;
                if (movimentoAnaliticoCdc.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
                {
                    rigaMovimentoAnaliticoCdcCollegatoEntity.CostoVB = num;
                }
                else
                {
                    rigaMovimentoAnaliticoCdcCollegatoEntity.RicavoVB = num;
                }
            }
            else if ((rigaContabile.SezioneBilancio == SezioneBilancio.Attivo && num > decimal.Zero) || (rigaContabile.SezioneBilancio == SezioneBilancio.Passivo && num < decimal.Zero))
            {
                rigaMovimentoAnaliticoCdcCollegatoEntity.RicavoVB = Math.Abs(num);
            }
            else
            {
                rigaMovimentoAnaliticoCdcCollegatoEntity.CostoVB = Math.Abs(num);
            }
        }
    }

    /// <summary>
    /// Works on the cost-centre movement headers linked through IdRigaContabile. An account change
    /// deletes the movement for the row's IdRiga. An amount change updates the headers through the
    /// _Importo method.
    /// </summary>
    private void OnDataSlaveChanged_RigheContabili_CentriDiCosto(DataSlaveChangedEventArgs e, MessageList messageList)
    {
        if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
        {
            PrimaNotaRigaContabileBase primaNotaRigaContabileBase = e.CurrentItem as PrimaNotaRigaContabileBase;
            if (Entity.GetMovimentiAnaliticiCDC() == null || Entity.GetMovimentiAnaliticiCDC().Master.Count((TestaMovimentoAnaliticoCdcCollegatoEntity t) => t.IdRigaContabile == primaNotaRigaContabileBase.IdRiga) <= 0)
            {
                return;
            }
            switch (e.Property)
            {
                case "InfoContoPk":
                case "CodiceConto":
                    Entity.DeleteMovimentoAnaliticoCDC(primaNotaRigaContabileBase.IdRiga, messageList);
                    break;
                case "ImportoDareVB":
                case "ImportoAvereVB":
                case "ImportoDare":
                case "ImportoAvere":
                    OnDataSlaveChanged_RigheContabili_CentriDiCosto_Importo(primaNotaRigaContabileBase);
                    break;
            }
        }
    }

    /// <summary>
    /// Refreshes the cost-centre headers linked to the row. The total comes from ImportoDare plus
    /// ImportoAvere, not from the VB fields.
    /// </summary>
    protected void OnDataSlaveChanged_RigheContabili_CentriDiCosto_Importo(PrimaNotaRigaContabileBase rigaContabile)
    {
        List<TestaMovimentoAnaliticoCdcCollegatoEntity> list = Entity.GetTesteMovimentiAnaliticiCdcCollegati(rigaContabile.IdRiga).ToList();
        // With a single header, the distribution may also be realigned. With zero or several
        // headers, the else branch only refreshes total and deviation.
        if (list.Count() == 1)
        {
            TestaMovimentoAnaliticoCdcCollegatoEntity testaMovimentoAnaliticoCdcCollegatoEntity = list.First();
            testaMovimentoAnaliticoCdcCollegatoEntity.TotaleImportoVB = rigaContabile.ImportoDare + rigaContabile.ImportoAvere;
            // The deviation is taken against the MovimentoVB held before the realignment below. It
            // therefore keeps the previous gap even when MovimentoVB is then set equal to the
            // total.
            testaMovimentoAnaliticoCdcCollegatoEntity.ScostamentoVB = testaMovimentoAnaliticoCdcCollegatoEntity.TotaleImportoVB - testaMovimentoAnaliticoCdcCollegatoEntity.MovimentoVB;
            if (!testaMovimentoAnaliticoCdcCollegatoEntity.MovimentoManuale)
            {
                // A header with IdMovCDC above zero is realigned. A non-manual header without one
                // is deleted instead. A manual header keeps its MovimentoVB and distribution.
                if (testaMovimentoAnaliticoCdcCollegatoEntity.IdMovCDC > 0)
                {
                    testaMovimentoAnaliticoCdcCollegatoEntity.MovimentoVB = testaMovimentoAnaliticoCdcCollegatoEntity.TotaleImportoVB;
                    {
                        // The rows sharing the header's IdRelation are re-split by percentage.
                        // Example: MovimentoVB 200 and Percentuale 25 give CostoVB 50 on a cost
                        // header, or RicavoVB 50 otherwise.
                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity item in from r in Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave
                                                                                 where r.IdRelation == testaMovimentoAnaliticoCdcCollegatoEntity.IdRelation
                                                                                 select r)
                        {
                            if (testaMovimentoAnaliticoCdcCollegatoEntity.TipoRipartizione == TipoRipartoAnalitico.Costo)
                            {
                                item.CostoVB = testaMovimentoAnaliticoCdcCollegatoEntity.MovimentoVB * item.Percentuale / 100m;
                                continue;
                            }
                            item.RicavoVB = testaMovimentoAnaliticoCdcCollegatoEntity.MovimentoVB * item.Percentuale / 100m;
                        }
                        // The return skips the delete call that follows, which is reached only
                        // when IdMovCDC is zero or negative.
                        return;
                    }
                }
                Entity.DeleteMovimentoAnaliticoCDC(testaMovimentoAnaliticoCdcCollegatoEntity);
            }
        }
        else
        {
            foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in list)
            {
                testa.TotaleImportoVB = rigaContabile.ImportoDare + rigaContabile.ImportoAvere;
                testa.ScostamentoVB = testa.TotaleImportoVB - testa.MovimentoVB;
            }
        }
    }

    /// <summary>
    /// Needs the RateiRisconti module licence. For account or amount changes, linked accrual and
    /// deferral rows are removed only on a provisional entry whose row has GeneraRateiRisconti set
    /// and a definition row linked to it. A warning is then added to the message list.
    /// </summary>
    private void OnDataSlaveChanged_RigheContabili_RateiRisconti(DataSlaveChangedEventArgs e, MessageList messageList)
    {
        if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
        {
            switch (e.Property)
            {
                case "CodiceConto":
                case "InfoContoPk":
                case "ImportoDareVB":
                case "ImportoAvereVB":
                case "ImportoDare":
                case "ImportoAvere":
                    {
                        PrimaNotaRigaContabileBase primaNotaRigaContabileBase = e.CurrentItem as PrimaNotaRigaContabileBase;
                        if (Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Provvisoria && primaNotaRigaContabileBase.GeneraRateiRisconti && Entity.RigheDefinizioneRateiRisconti != null && Entity.RigheDefinizioneRateiRisconti.Select((RigaDefinizioneRateiRisconti r) => r.IdRigaContabile).Contains(primaNotaRigaContabileBase.IdRiga))
                        {
                            Entity.DeleteRigheRateiRisconti(primaNotaRigaContabileBase.IdRiga);
                            messageList.Add(new MessageItem("Le righe di ratei e risconti collegate sono state eliminate", -1, MessageType.Warning));
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Fills the client situation report parameters for the given registry entry: overdue analysis,
    /// detailed print, effects summary by presentation due date. A definitive entry includes all
    /// journal entries; otherwise only provisional ones are included. Open instalments are
    /// considered up to one year after the end of the application fiscal year. Ordering by registry
    /// account is set only with the Contabilita module licensed.
    /// </summary>
    protected void ApriStampaSituazioneClienti(int idAnagrafica, string ragioneSociale)
    {
        SituazioneClientiEntity entity = cz.GetEntity<SituazioneClientiEntity>("RptSituazioneClienti");
        entity.IdAnagrafica = idAnagrafica;
        entity.RagioneSociale = ragioneSociale;
        entity.TipoAnalisi = TipoAnalisiSituazione.Scaduto;
        entity.TipologiaScadenze = Pellarex.Scadenziari.TipoScadenze.Lavorazione;
        entity.TipoStampa = TipoStampaSinteticaDettagliata.Dettagliata;
        entity.RiepilogoEffetti = true;
        entity.ConsideraEffetti = ConsideraEffetti.ScadenzaPresentazione;
        entity.TipoPrimeNote = ((Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva) ? TipoPrimaNota.Tutte : TipoPrimaNota.Provvisoria);
        DateTime rateAperteFinoAl = Entity.EsercizioDataApplicazioneEDI.DataFine.AddYears(1);
        entity.RateAperteFinoAl = rateAperteFinoAl;
        if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
        {
            entity.OrdinaContoAnagrafico = true;
        }
        ClientCommand.ShowReport("RptSituazioneClienti", entity);
    }

    /// <summary>
    /// Supplier counterpart of the client report, with the same filters except the effects options,
    /// which this report does not set.
    /// </summary>
    protected void ApriStampaSituazioneFornitori(int idAnagrafica, string ragioneSociale)
    {
        SituazioneFornitoriEntity entity = cz.GetEntity<SituazioneFornitoriEntity>("RptSituazioneFornitori");
        entity.IdAnagrafica = idAnagrafica;
        entity.RagioneSociale = ragioneSociale;
        entity.TipoAnalisi = TipoAnalisiSituazione.Scaduto;
        entity.TipologiaScadenze = Pellarex.Scadenziari.TipoScadenze.Lavorazione;
        entity.TipoStampa = TipoStampaSinteticaDettagliata.Dettagliata;
        DateTime rateAperteFinoAl = Entity.EsercizioDataApplicazioneEDI.DataFine.AddYears(1);
        entity.RateAperteFinoAl = rateAperteFinoAl;
        entity.TipoPrimeNote = ((Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva) ? TipoPrimaNota.Tutte : TipoPrimaNota.Provvisoria);
        if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
        {
            entity.OrdinaContoAnagrafico = true;
        }
        ClientCommand.ShowReport("RptSituazioneFornitori", entity);
    }

    /// <summary>
    /// Skipped when no VAT sectional is set. The numbering is fetched from the current document
    /// data. The final argument is the negation of NumerazioneDaAssegnare.
    /// </summary>
    protected void RefreshNumerazioni()
    {
        if (string.IsNullOrWhiteSpace(Entity.SezionaleIva))
        {
            return;
        }
        NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(cz.AlbeTor, Entity.TipoDocumento, Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.TipoRegistro, Entity.SezionaleIva, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare);
        // An invalid result only shows a warning bound to SezionaleIva. The numbering information
        // is still assigned afterwards.
        if (!numerazioneDocumento.IsValid)
        {
            MessageList messageList = new MessageList();
            messageList.Add(new MessageItem("Sezionale non presente", -1, "SezionaleIva"));
            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
        }
        Entity.AssegnaInformazioniNumerazione(numerazioneDocumento, false);
    }

    /// <summary>
    /// Opens the parcel dialog for the current accounting row, using row id 1 when there is no
    /// current row. The last ShowModal argument is true when the card state is None.
    /// </summary>
    protected virtual void ApriDatiParcella(int idAnagrafica)
    {
        PrimaNotaRigaContabileBase primaNotaRigaContabileBase = RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;
        int idRiga = 1;
        if (primaNotaRigaContabileBase != null)
        {
            idRiga = primaNotaRigaContabileBase.IdRiga;
        }
        ParametriDatiParcelle parametriDatiParcelle = GetParametriParcella(idAnagrafica, idRiga, primaNotaRigaContabileBase);
        Entity.ResultDatiParcella = ClientCommand.ShowModal<DatiParcellaResult>("DefinizioneDatiParcella", null, null, parametriDatiParcelle, Entity.EntityState == CardEntityState.None);
        // A null result means the dialog returned nothing, and the entry is left unchanged.
        if (Entity.ResultDatiParcella != null)
        {
            Entity.SetDatiParcelle(Entity.ResultDatiParcella.DatiParcella);
            EstraiDatiParcella();
            // Whether each Enasarco account generates due dates is read from the chart of accounts
            // before the withholding rows are added.
            bool generaScadenzePercipiente = AlbeTorCommon.GetPianoDeiConti(cz.AlbeTor, Entity.ResultDatiParcella.ImpostazioniPercipienti.ContoEnasarcoPercipiente).GeneraScadenze;
            bool generaScadenzeTotale = AlbeTorCommon.GetPianoDeiConti(cz.AlbeTor, Entity.ResultDatiParcella.ImpostazioniPercipienti.ContoEnasarcoTotale).GeneraScadenze;
            Entity.AggiungiRigheContabiliPercipienti(Entity.ResultDatiParcella.ImpostazioniPercipienti, parametriDatiParcelle.Divisa, parametriDatiParcelle.CambioEDI, idAnagrafica, generaScadenzeTotale, generaScadenzePercipiente);
            // Row info and analytic info are refreshed for all rows, including the ones just
            // added. Totals are recomputed last, so that they include those rows.
            AggiornaInfoRigaContabile();
            foreach (PrimaNotaRigaContabileBase item in Entity.GetRigheContabili())
            {
                AggiornaInfoAnaliticheRigaCont(item, TipoAnagraficaOperativa.Nessuna);
            }
            Entity.CalcolaTotali();
        }
    }

    /// <summary>
    /// Hook called after the parcel data is stored. It does nothing here, so any work belongs in an
    /// override.
    /// </summary>
    protected virtual void EstraiDatiParcella()
    {
    }

    /// <summary>
    /// Opens the preferential-taxation dialog with parameters built from the given row. On a
    /// result, the data is stored on the entry and, when a row was passed, its IdFiscalitaAgevolata
    /// is linked. A null result changes nothing.
    /// </summary>
    protected void ApriFiscalitaAgevolata(PrimaNotaRigaContabileBase riga)
    {
        ParametriGenerazioneBlackList args = Entity.GeneraParametriBlackList(riga);
        DatiFiscalitaAgevolata datiFiscalitaAgevolata = null;
        datiFiscalitaAgevolata = ClientCommand.ShowModal<DatiFiscalitaAgevolata>("FiscalitaAgevolata", null, null, args, Entity.EntityState == CardEntityState.None);
        if (datiFiscalitaAgevolata != null)
        {
            Entity.SetFiscalitaAgevolata(datiFiscalitaAgevolata);
            if (riga != null)
            {
                riga.IdFiscalitaAgevolata = Entity.DatiFiscalitaAgevolata.IdFiscalita;
            }
        }
    }

    /// <summary>
    /// Uses the document date when the company's accounting parameters say so and that date is not
    /// null. Otherwise it falls back to the registration date.
    /// </summary>
    protected DateTime GetDataCambio()
    {
        if (AlbeTorCommon.GetParametriAziendaContabili(cz.AlbeTor).DataCambioDaDataDocumento && !DBHelper.IsNullDate(Entity.DataDocumento))
        {
            return Entity.DataDocumento;
        }
        return Entity.DataRegistrazione;
    }

    /// <summary>
    /// Default used when no override supplies an operative registry type.
    /// </summary>
    protected virtual TipoAnagraficaOperativa GetTipoAnagraficaOperativa()
    {
        return TipoAnagraficaOperativa.Nessuna;
    }

    /// <summary>
    /// Default returns empty parameters, and overrides supply the real ones.
    /// </summary>
    protected virtual ParametriDatiParcelle GetParametriParcella(int idAnagrafica, int idRiga, PrimaNotaRigaContabileBase rigaCorrente)
    {
        return new ParametriDatiParcelle();
    }

    /// <summary>
    /// Items that are not accounting rows pass through untouched. Unless the causale allows free
    /// registration, a debit or credit row with an account code cannot be deleted.
    /// </summary>
    protected virtual void RigheContabili_BeforeDelete(BeforeDeleteArg arg)
    {
        if (!(arg.CurrentItem is PrimaNotaRigaContabileBase current))
        {
            return;
        }
        if (!Entity.CausaleEDI.RegistrazioneLibera && (current.TipoRiga == TipoRigaPrimaNota.Dare || current.TipoRiga == TipoRigaPrimaNota.Avere) && !string.IsNullOrEmpty(current.CodiceConto))
        {
            arg.CancelMessage = new TextItem("Non è possibile cancellare la riga");
            return;
        }
        // Deletion is also refused when any opening due date of this row carries a non-zero
        // closing amount.
        if (current.IdScadenza != 0 && Entity.ScadenzeApertura.Count() != 0 && Entity.ScadenzeApertura.Where((RigaScadenza a) => a.IdScadenza == current.IdScadenza && a.ImportoChiusuraVB != decimal.Zero).Count() != 0)
        {
            arg.CancelMessage = new TextItem("Esistono delle chiusure collegate alle scadenza di apertura di riga");
        }
        // The due-date id is stored even when the closing check above set a cancel message,
        // because that branch does not return.
        mIdScadenzaRigaCancellata = current.IdScadenza;
    }

    protected virtual void EliminaRigheRitenutaAccontoAttiva()
    {
    }

    /// <summary>
    /// When validity dates are enabled, the analytic account browser lists only accounts whose end
    /// of validity is null or on or after the user's application date. The forced pattern joins the
    /// two named filters with OR.
    /// </summary>
    private void RigheContabili_ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
    {
        if (Entity.Impostazioni.AbilitaGestioneDateValidita)
        {
            arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
            arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
            arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
        }
    }
}
