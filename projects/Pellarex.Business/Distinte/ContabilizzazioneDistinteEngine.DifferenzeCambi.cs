/*
 * Builds the exchange-difference and bank-charge rows of the prima nota produced when a distinta
 * is posted. CreaRigheDifferenzeCambi reads the scadenze involved and computes, for each one, its
 * opening amount in base currency minus its closing amount revalued at the current rate. Each
 * nonzero result goes to CreaRigaDifferenzaCambiCliFor, which adds a customer or supplier row with
 * its closing scadenze. The methods share the class fields mDifferenzaCambi, mScostamentoVB and
 * mScostamento as running totals. The single balancing row on the gain or loss account comes last,
 * because CreaRigaDifferenzaCambiContabile needs the sum that the rows before it have built up in
 * mDifferenzaCambi.
 */
using System;
using System.Data;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;

namespace Pellarex.Distinte
{
    public partial class ContabilizzazioneDistinteEngine : WizardEngineBase
    {
        #region Funzioni Private Specifiche
        /// <summary>
        /// Adds one debit row for the bank transfer charges on the expense account held in the
        /// header. The account's settings, the comment and the amount all come from testaPrimaNota.
        /// The amount is then added to both scostamento totals.
        /// </summary>
        private void CreaRigaSpeseBancarieSpese(PrimaNotaContabileEntity primaNota, RigaTemporaneoPrimeNoteDaContabilizzare testaPrimaNota, bool docInDivisaBase, Cambio cambioDocumento)
        {
            // The row is created by the prima nota's own row collection and added to it at once,
            // so every later assignment acts on a row that is already part of the entry.
            var newRiga = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(newRiga);
            var pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(AlbeTor, testaPrimaNota.CodContoSpese);
            newRiga.TipoRiga = TipoRigaPrimaNota.Standard;
            newRiga.CodiceConto = testaPrimaNota.CodContoSpese;
            newRiga.GeneraMovimentoAnaliticoCDC = testaPrimaNota.ContoSpeseGeneraCdc;
            newRiga.GeneraMovimentoAnaliticoCom = testaPrimaNota.ContoSpeseGeneraCom;
            newRiga.SezioneBilancio = testaPrimaNota.ContoSpeseSezioneBilancio;
            newRiga.CodModelloRiparto = testaPrimaNota.ModelloRiparto;
            newRiga.Commento = testaPrimaNota.CommentoSpese;
            // The lock date is copied from the chart-of-accounts record of the expense account
            // read just above.
            newRiga.DataBlocco = pianoDeiConti.DataBlocco;
            if (Entity.GestioneInfragruppo())
            {
                newRiga.ContoInfragruppo = pianoDeiConti.Infragruppo;
            }
            // ImportoDare holds the amount in document currency. The base-currency amount is the
            // same number when the document is already in base currency, and otherwise is the
            // value returned by ControvaloreVB at the document rate.
            newRiga.ImportoDare = testaPrimaNota.SpeseBonifico;
            if (docInDivisaBase)
            {
                newRiga.ImportoDareVB = testaPrimaNota.SpeseBonifico;
            }
            else
            {
                newRiga.ImportoDareVB = cambioDocumento.ControvaloreVB(testaPrimaNota.SpeseBonifico);
            }
            // Both running totals grow by the debit, so the later balancing logic sees the charges
            // in base currency and in document currency.
            mScostamentoVB += newRiga.ImportoDareVB;
            mScostamento += newRiga.ImportoDare;
            newRiga.CodiceDivisa = primaNota.Divisa;
            // The fixing comes from the prima nota's CambioEDI, not from cambioDocumento, even
            // when the amount was converted with cambioDocumento.
            newRiga.Fixing = primaNota.CambioEDI.Fixing;
        }

        private void CreaRigheDifferenzeCambi(TipologiaDocumento tipoDocumento, Int32 idDistinta, PrimaNotaContabileEntity primaNota, string numeroDocumento, Cambio cambio, DataParameters parameters, DateTime dataFixing)
        {
            var dtbDifferenzeCambi = new DataTable();
            // The query text comes from SqlScadenzeDiffCambi and is run with the caller's
            // parameters, which fill dtbDifferenzeCambi with one row per scadenza to check.
            DataDBFactory.DBCreate().ExecuteRead(dtbDifferenzeCambi, SqlScadenzeDiffCambi().ToString(), parameters);
            // With no rows the method returns before the balancing row is considered, so no gain
            // or loss row is added here even if mDifferenzaCambi is already nonzero.
            if (dtbDifferenzeCambi.Rows.Count == 0)
            {
                return;
            }
            foreach (DataRow scadenza in dtbDifferenzeCambi.Rows)
            {
                decimal importoDiffCambio;
                importoDiffCambio = 0;

                // When the prima nota carries a currency on each row, every scadenza is revalued
                // with the rate of its own CodDivisa at dataFixing. Otherwise the single rate
                // passed in is used for all of them.
                if (primaNota.Impostazioni.DivisaSuRighe)
                {
                    Cambio cambioRiga = AlbeTorCommon.GetCambio(AlbeTor, scadenza.GetField<string>("CodDivisa"), dataFixing);
                    // Collections compare debit openings with credit closings, and payments the
                    // reverse. Example: ApertureDareVB 1000, with ChiusureAvere worth 980 in base
                    // currency, gives a difference of 20.
                    if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
                    {
                        importoDiffCambio = (scadenza.GetField<decimal>("ApertureDareVB") - cambioRiga.ControvaloreVB(scadenza.GetField<decimal>("ChiusureAvere")));
                    }
                    else
                    {
                        importoDiffCambio = (scadenza.GetField<decimal>("ApertureAvereVB") - cambioRiga.ControvaloreVB(scadenza.GetField<decimal>("ChiusureDare")));
                    }
                    // A zero difference creates no row and leaves mDifferenzaCambi unchanged.
                    if (importoDiffCambio != 0)
                    {
                        CreaRigaDifferenzaCambiCliFor(tipoDocumento, idDistinta, primaNota, scadenza, importoDiffCambio, cambioRiga);
                    }
                }
                else
                {
                    if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
                    {
                        importoDiffCambio = (scadenza.GetField<decimal>("ApertureDareVB") - cambio.ControvaloreVB(scadenza.GetField<decimal>("ChiusureAvere")));
                    }
                    else
                    {
                        importoDiffCambio = (scadenza.GetField<decimal>("ApertureAvereVB") - cambio.ControvaloreVB(scadenza.GetField<decimal>("ChiusureDare")));
                    }
                    if (importoDiffCambio != 0)
                    {
                        CreaRigaDifferenzaCambiCliFor(tipoDocumento, idDistinta, primaNota, scadenza, importoDiffCambio, cambio);
                    }
                }
            }
            // The rows created in the loop have been adding their signed differences to
            // mDifferenzaCambi. A single row on the gain or loss account now offsets their total.
            if (mDifferenzaCambi != 0)
            {
                CreaRigaDifferenzaCambiContabile(primaNota, numeroDocumento);
            }
        }
        /// <summary>
        /// Picks the loss account (ContoDifferenzaCambiPassiva) or the gain account
        /// (ContoDifferenzaCambiAttiva) from the distinta type and the sign of mDifferenzaCambi. It
        /// posts only the absolute value in base currency, and moves mScostamentoVB by the same
        /// amount in the same direction as the posting.
        /// </summary>
        private void CreaRigaDifferenzaCambiContabile(PrimaNotaContabileEntity primaNota, String numeroDocumento)
        {
            var newRiga = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(newRiga);
            newRiga.TipoRiga = TipoRigaPrimaNota.Standard;
            newRiga.CodiceDivisa = primaNota.Divisa;
            newRiga.Fixing = primaNota.CambioEDI.Fixing;
            var parContabilta = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
            {
                // For collections a positive total is a loss. Continuing the example of 20: the
                // customer rows have taken 20 off mScostamentoVB, and this debit of 20 puts it
                // back, leaving the base-currency balance unchanged.
                if (mDifferenzaCambi > 0)
                {
                    newRiga.CodiceConto = parContabilta.ContoDifferenzaCambiPassiva;
                    newRiga.GeneraMovimentoAnaliticoCDC = parContabilta.ContoDifferenzaCambiPassivaGeneraCdc;
                    newRiga.GeneraMovimentoAnaliticoCom = parContabilta.ContoDifferenzaCambiPassivaGeneraCom;
                    newRiga.SezioneBilancio = parContabilta.ContoDifferenzaCambiPassivaSezioneBilancio;
                    newRiga.CodModelloRiparto = parContabilta.ContoDifferenzaCambiPassivaModelloRiparto;
                    newRiga.ImportoDareVB = Math.Abs(mDifferenzaCambi);
                    mScostamentoVB += Math.Abs(mDifferenzaCambi);
                }
                else
                {
                    newRiga.CodiceConto = parContabilta.ContoDifferenzaCambiAttiva;
                    newRiga.GeneraMovimentoAnaliticoCDC = parContabilta.ContoDifferenzaCambiAttivaGeneraCdc;
                    newRiga.GeneraMovimentoAnaliticoCom = parContabilta.ContoDifferenzaCambiAttivaGeneraCom;
                    newRiga.SezioneBilancio = parContabilta.ContoDifferenzaCambiAttivaSezioneBilancio;
                    newRiga.CodModelloRiparto = parContabilta.ContoDifferenzaCambiAttivaModelloRiparto;
                    newRiga.ImportoAvereVB = Math.Abs(mDifferenzaCambi);
                    mScostamentoVB -= Math.Abs(mDifferenzaCambi);

                }
            }
            else
            {
                // For payments the mapping is reversed, so a positive total is a gain posted in
                // credit.
                if (mDifferenzaCambi > 0)
                {
                    newRiga.CodiceConto = parContabilta.ContoDifferenzaCambiAttiva;
                    newRiga.GeneraMovimentoAnaliticoCDC = parContabilta.ContoDifferenzaCambiAttivaGeneraCdc;
                    newRiga.GeneraMovimentoAnaliticoCom = parContabilta.ContoDifferenzaCambiAttivaGeneraCom;
                    newRiga.SezioneBilancio = parContabilta.ContoDifferenzaCambiAttivaSezioneBilancio;
                    newRiga.CodModelloRiparto = parContabilta.ContoDifferenzaCambiAttivaModelloRiparto;
                    newRiga.ImportoAvereVB = Math.Abs(mDifferenzaCambi);
                    mScostamentoVB -= Math.Abs(mDifferenzaCambi);
                }
                else
                {
                    newRiga.CodiceConto = parContabilta.ContoDifferenzaCambiPassiva;
                    newRiga.GeneraMovimentoAnaliticoCDC = parContabilta.ContoDifferenzaCambiPassivaGeneraCdc;
                    newRiga.GeneraMovimentoAnaliticoCom = parContabilta.ContoDifferenzaCambiPassivaGeneraCom;
                    newRiga.SezioneBilancio = parContabilta.ContoDifferenzaCambiPassivaSezioneBilancio;
                    newRiga.CodModelloRiparto = parContabilta.ContoDifferenzaCambiPassivaModelloRiparto;
                    newRiga.ImportoDareVB = Math.Abs(mDifferenzaCambi);
                    mScostamentoVB += Math.Abs(mDifferenzaCambi);

                }
            }
            // The account is looked up only after a branch has chosen it, because the lock date
            // and the intragroup flag belong to that account.
            var pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, newRiga.CodiceConto);
            newRiga.Commento = new TextItem("Distinta numero {0}", -1, numeroDocumento).ToString();
            newRiga.DataBlocco = pdc.DataBlocco;
            if (Entity.GestioneInfragruppo())
            {
                newRiga.ContoInfragruppo = pdc.Infragruppo;
            }

        }

        /// <summary>
        /// Adds a customer or supplier row that carries the exchange difference for one scadenza.
        /// The account and party come from the query row, and the row is marked to generate closing
        /// scadenze. It then reads the opening scadenze that this row closes and adds one closing
        /// entry per opening to primaNota.ScadenzeChiusura.
        /// </summary>
        private void CreaRigaDifferenzaCambiCliFor(TipologiaDocumento tipoDocumento, Int32 idDistinta, PrimaNotaContabileEntity primaNota, DataRow row, decimal importoDiffCambio, Cambio cambio)
        {
            var newRiga = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(newRiga);
            newRiga.TipoRiga = TipoRigaPrimaNota.Standard;
            // The party record supplies the balance-sheet section, the allocation model and the
            // intragroup flag set below.
            var anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, row.GetField<TipoAnagraficaOperativa>("TipoAnagrafica"), row.GetField<int>("IdAnagrafica"));
            newRiga.CodiceConto = row.GetField<string>("CodConto");
            newRiga.TipoAnagrafica = row.GetField<TipoAnagraficaOperativa>("TipoAnagrafica");
            newRiga.IdAnagrafica = row.GetField<int>("IdAnagrafica");
            newRiga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, newRiga.CodiceConto, newRiga.TipoAnagrafica, newRiga.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            newRiga.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, newRiga.CodiceConto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
            newRiga.SezioneBilancio = anagraficaOperativa.SezioneBilancio;
            newRiga.CodModelloRiparto = anagraficaOperativa.ModelloRiparto;
            // The closing type, together with GeneraScadenze, marks the row as one that closes
            // open items rather than opening new ones.
            newRiga.TipoScadenzaCollegata = TipoRata.Chiusura;
            newRiga.GeneraScadenze = true;
            newRiga.CodiceDivisa = row.GetField<string>("CodDivisa");
            newRiga.Fixing = cambio.Fixing;
            if (Entity.GestioneInfragruppo())
            {
                newRiga.ContoInfragruppo = anagraficaOperativa.Infragruppo;
            }
            // The value is rounded to the decimals of the base currency before any total is
            // updated. With 2 decimals, 12.345 becomes 12.34 because Math.Round on decimal rounds
            // halves to even.
            importoDiffCambio = Math.Round(importoDiffCambio, cambio.ValutaBase.FormatInfoValuta.DecimalNumber);
            // mDifferenzaCambi always receives the signed difference, while the posting side
            // depends on the distinta type and the sign. For collections a positive 20 is posted
            // as a credit of 20, and mScostamentoVB falls by 20.
            if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
            {
                if (importoDiffCambio < 0)
                {
                    newRiga.Commento = new TextItem("Differenza cambi attiva").ToString();
                    newRiga.ImportoDareVB = Math.Abs(importoDiffCambio);
                    mDifferenzaCambi += importoDiffCambio;
                    mScostamentoVB += Math.Abs(importoDiffCambio);
                }
                else
                {
                    newRiga.Commento = new TextItem("Differenza cambi passiva").ToString();
                    newRiga.ImportoAvereVB = Math.Abs(importoDiffCambio);
                    mDifferenzaCambi += importoDiffCambio;
                    mScostamentoVB -= Math.Abs(importoDiffCambio);
                }
            }
            else
            {
                if (importoDiffCambio < 0)
                {
                    newRiga.Commento = new TextItem("Differenza cambi passiva").ToString();
                    newRiga.ImportoAvereVB = Math.Abs(importoDiffCambio);
                    mDifferenzaCambi += importoDiffCambio;
                    mScostamentoVB -= Math.Abs(importoDiffCambio);
                }
                else
                {
                    newRiga.Commento = new TextItem("Differenza cambi attiva").ToString();
                    newRiga.ImportoDareVB = Math.Abs(importoDiffCambio);
                    mDifferenzaCambi += importoDiffCambio;
                    mScostamentoVB += Math.Abs(importoDiffCambio);
                }
            }

            var dataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
            var dtbScadChiusure = new DataTable();
            // The closing document type picks the scadenze of this distinta on the collection side
            // or on the payment side.
            var docTypeChiusura = Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi ? TipologiaDocumento.DistintaRiBAttiveChiusura : TipologiaDocumento.DistintaRiBPassiveChiusura;
            // The criterion chooses which overload of ReadDifferenzaCambi to call: per party, per
            // instalment or per partita. Any other value leaves the table empty, so no closing
            // scadenze are added.
            switch (Entity.CriterioRigaCambi)
            {
                case TipoCriterioGenerazioneRiga.UnaRigaPerCliente:
                    dtbScadChiusure = dataLayer.ReadDifferenzaCambi(docTypeChiusura, idDistinta, row.GetField<TipoAnagraficaOperativa>("TipoAnagrafica"), row.GetField<int>("IdAnagrafica"), row.GetField<string>("CodConto"));
                    break;
                case TipoCriterioGenerazioneRiga.UnaRigaPerRata:
                    // NrRata is read as a short and widened to int for the per-instalment
                    // overload.
                    int nrRata = row.GetField<short>("NrRata");
                    dtbScadChiusure = dataLayer.ReadDifferenzaCambi(docTypeChiusura, idDistinta, nrRata, row.GetField<string>("CodConto"), row.GetField<string>("CodDivisa"));
                    break;
                case TipoCriterioGenerazioneRiga.UnaRigaPerPartita:
                    dtbScadChiusure = dataLayer.ReadDifferenzaCambi(docTypeChiusura, idDistinta, row.GetField<TipoAnagraficaOperativa>("TipoAnagrafica"), row.GetField<int>("IdAnagrafica"), row.GetField<string>("Partita"), row.GetField<string>("CodConto"));
                    break;
            }
            // Closing instalment numbers start at 1 and rise by one for each opening that is
            // closed.
            short count = 1;
            foreach (DataRow scadenza in dtbScadChiusure.Rows)
            {
                // The closing entry takes the negated row id as its IdScadenza, the same value the
                // row receives on its last line. LinkApertura and RataApertura point to the
                // opening being closed.
                var scadChiusura = new RigaScadenza
                {
                    IdScadenza = -newRiga.IdRiga,
                    IdRiga = newRiga.IdRiga,
                    NumeroRata = count++,
                    TipoDocumento = tipoDocumento,
                    IdDocumento = newRiga.IdPrimaNota,
                    NumeroDocumento = primaNota.NumeroDocumento,
                    DataDocumento = primaNota.DataDocumento,
                    TipoRata = TipoRata.Chiusura,
                    LinkApertura = scadenza.GetField<int>("IdScadenza"),
                    RataApertura = scadenza.GetField<short>("NrRata"),
                    IdAnagrafica = scadenza.GetField<int>("IdAnagrafica"),
                    TipoAnagrafica = scadenza.GetField<TipoAnagraficaOperativa>("TipoAnagrafica"),
                    Divisa = newRiga.CodiceDivisa,
                };
                // When the prima nota has no document date, the registration date becomes the due
                // date.
                if (DBHelper.IsNullDate(primaNota.DataDocumento))
                {
                    scadChiusura.DataScadenza = primaNota.DataRegistrazione;
                }
                else
                {
                    scadChiusura.DataScadenza = primaNota.DataDocumento;
                }
                // The difference is recomputed from each closing row with the row's rate and
                // rounded again. Each closing entry therefore carries its own share rather than
                // the total posted on the row.
                if (dtbScadChiusure.Rows.Count >= 1)
                {
                    if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
                    {
                        importoDiffCambio = (scadenza.GetField<decimal>("ApertureDareVB") - cambio.ControvaloreVB(scadenza.GetField<decimal>("ChiusureAvere")));
                    }
                    else
                    {
                        importoDiffCambio = (scadenza.GetField<decimal>("ApertureAvereVB") - cambio.ControvaloreVB(scadenza.GetField<decimal>("ChiusureDare")));
                    }
                    importoDiffCambio = Math.Round(importoDiffCambio, cambio.ValutaBase.FormatInfoValuta.DecimalNumber);
                }
                // The closing entry follows the same side mapping as the row: for collections a
                // negative difference goes in debit and a positive one in credit, and for payments
                // the mapping is reversed.
                if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
                {
                    if (importoDiffCambio < 0)
                    {
                        scadChiusura.ImportoDareVB = Math.Abs(importoDiffCambio);
                    }
                    else
                    {
                        scadChiusura.ImportoAvereVB = Math.Abs(importoDiffCambio);
                    }
                }
                else
                {
                    if (importoDiffCambio < 0)
                    {
                        scadChiusura.ImportoAvereVB = Math.Abs(importoDiffCambio);
                    }
                    else
                    {
                        scadChiusura.ImportoDareVB = Math.Abs(importoDiffCambio);
                    }
                }
                primaNota.ScadenzeChiusura.Add(scadChiusura);
            }
            // This runs after all closing scadenze have been added, so that it sees the finished
            // set for newRiga.
            SistemaScostamentoContabilitaPartite(primaNota, newRiga);
            // Setting the row's IdScadenza to the negated row id ties it to the closing entries
            // created above, which carry the same value.
            newRiga.IdScadenza = -newRiga.IdRiga;
        }
        #endregion
    }
}
