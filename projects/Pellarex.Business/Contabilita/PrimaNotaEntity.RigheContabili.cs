/*
 * Builds and maintains the accounting rows of a prima nota entry. It checks analytic cost-centre
 * movements and due dates, derives default parameter lists for commessa and cost-centre analytic
 * rows from the accounting rows, and recomputes the VB amounts from exchange rates. It also adds,
 * merges or nets rows for percipienti, Enasarco and split payment. Every row method works on the
 * collection from GetRigheContabili, creating rows with CreateRow followed by Add, and the
 * validators append Error messages to a MessageList instead of throwing.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
    public abstract partial class PrimaNotaEntity : DocumentoEntityBase
    {
        #region Metodi

        /// <summary>
        /// Runs only when the Analitica module is licensed and the cost-centre movements are
        /// loaded; otherwise it adds nothing, even if rows lack an analytic account.
        /// </summary>
        private void OnIsValid_CentriDiCosto(MessageList messageList)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && mMovimentiAnaliticiCDC != null)
            {
                // Reads UnfilteredSlave and skips Deleted rows itself, so a row marked for
                // deletion with a blank ContoAnalitico does not block validation.
                int righeSenzaContoAnalitico = (from
                                              r in mMovimentiAnaliticiCDC.UnfilteredSlave
                                          where r.State != Pellarex.EstroAF.EntityState.Deleted && String.IsNullOrWhiteSpace(r.ContoAnalitico)
                                          select r).Count();
                if (righeSenzaContoAnalitico > 0)
                {
                    // One message is added whatever the count, so three bad rows give the same
                    // single error as one.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Alcuni movimenti analitici per centri di costo collegati non hanno definito il Conto Analitico", -1, MessageType.Error));
                }
            }
        }


        /// <summary>
        /// Builds one ParametriDefaultRigaPerCom per accounting row left after filtering. When the
        /// entity is Added and a commessa movement exists, it keeps only rows already linked to it.
        /// A Copy of a linked document gets the same filter when the settings say the register's
        /// costs are not considered; in every other case all rows pass.
        /// </summary>
        private List<ParametriDefaultRigaPerCom> CreateDefaultRigheContabiliPerCom(IEnumerable<PrimaNotaRigaContabileBase> righeContabili)
        {
            List<ParametriDefaultRigaPerCom> result = new List<ParametriDefaultRigaPerCom>();
            if (EntityState == CardEntityState.Added && mMovimentoAnaliticoCom != null)
            {
                // The query is deferred, so mMovimentoAnaliticoCom.Righe is read when the foreach
                // enumerates it; a row with no LinkIdRigaPrimaNota pointing at its IdRiga is
                // dropped.
                righeContabili = from r in righeContabili where mMovimentoAnaliticoCom.Righe.Any(t => t.LinkIdRigaPrimaNota == r.IdRiga) select r;
            }

            if (EntityState == CardEntityState.Copy && IdDocumentoCollegato != 0)
            {
                if ((TipoRegistroIva == TipoRegistro.Acquisti && Impostazioni.SpeseAcquistiCOMConsiderate == false)
                    || (TipoRegistroIva == TipoRegistro.Vendite && Impostazioni.SpeseVenditeCOMConsiderate == false))
                {
                    if (mMovimentoAnaliticoCom != null)
                    {
                        righeContabili =
                        from
                            r in righeContabili
                        where
                            mMovimentoAnaliticoCom.Righe.Any(t => t.LinkIdRigaPrimaNota == r.IdRiga)
                        select
                            r;
                    }
                }
            }

            foreach (PrimaNotaRigaContabileBase riga in righeContabili)
            {
                // Importo is the row total Dare plus Avere and Saldo is the signed difference; for
                // Dare 100, Avere 0 both are 100, and for Avere 100 Importo is 100 while Saldo is
                // -100.
                ParametriDefaultRigaPerCom p = new ParametriDefaultRigaPerCom()
                {
                    IdMovCommessa = -1,
                    IdRiga = riga.IdRiga,
                    NrRiga = riga.NumeroRiga,
                    CodConto = riga.CodiceConto,
                    Importo = riga.ImportoDareVB + riga.ImportoAvereVB,
                    SezioneBilancio = riga.SezioneBilancio,
                    Saldo = riga.ImportoDareVB - riga.ImportoAvereVB,
                    DataCompetenza = DataCompetenzaContabile,
                    CodCausaleAnalitica = CodCausaleCommessa,
                };

                // A non-zero analytic total replaces Importo only when it differs in absolute
                // value and the entity is not a Copy. With Importo 100, a total of 80 gives 80,
                // while a total of -100 keeps 100.
                if (riga.TotaleAnaliticaRigaCom != 0m && p.Importo != Math.Abs(riga.TotaleAnaliticaRigaCom) && EntityState != CardEntityState.Copy)
                {
                    p.Importo = riga.TotaleAnaliticaRigaCom;
                }

                // && binds tighter than ||, so this reads as (Attivo with Dare) or (Passivo with
                // Avere). Such rows get a negative Importo, and the flip also applies to an amount
                // taken from the analytic total: Attivo, Dare 100 becomes -100.
                if (riga.SezioneBilancio == SezioneBilancio.Attivo && riga.ImportoDareVB != 0m
                    || riga.SezioneBilancio == SezioneBilancio.Passivo && riga.ImportoAvereVB != 0m)
                {
                    p.Importo *= -1m;
                }
                SetUnitaBusiness(p);

                // When SetUnitaBusiness leaves UnitaBusiness blank on a purchases register, the
                // value falls back to Impostazioni.LineaBusinessDaCommessa.
                if (TipoRegistro == TipoRegistro.Acquisti && String.IsNullOrWhiteSpace(p.UnitaBusiness))
                {
                    p.UnitaBusiness = Impostazioni.LineaBusinessDaCommessa;
                }

                result.Add(p);
            }

            return result;
        }




        /// <summary>
        /// Builds cost-centre defaults the same way as the commessa version, but the filter looks
        /// in two places. The first is mMovimentiAnaliticiCDC.Master matched on IdRigaContabile;
        /// only when that is null does it use mMovimentoAnaliticoCdcDettagli.Righe matched on
        /// LinkIdRigaPrimaNota. With both null no rows are filtered.
        /// </summary>
        private List<ParametriDefaultRigaPerCDC> CreateDefaultRigheContabiliPerCdc(IEnumerable<PrimaNotaRigaContabileBase> righeContabili)
        {
            List<ParametriDefaultRigaPerCDC> result = new List<ParametriDefaultRigaPerCDC>();
            // Unlike the commessa version, an Added entity is filtered by whichever cost-centre
            // source is loaded, without any check of the settings.
            if (EntityState == CardEntityState.Added)
            {
                if (mMovimentiAnaliticiCDC != null)
                {
                    righeContabili = from r in righeContabili where mMovimentiAnaliticiCDC.Master.Any(t => t.IdRigaContabile == r.IdRiga) select r;
                }
                else if (mMovimentoAnaliticoCdcDettagli != null)
                {
                    righeContabili = from r in righeContabili where mMovimentoAnaliticoCdcDettagli.Righe.Any(t => t.LinkIdRigaPrimaNota == r.IdRiga) select r;
                }


            }


            if (EntityState == CardEntityState.Copy && IdDocumentoCollegato != 0)
            {
                // A linked Copy is filtered only if the settings for its register type say costs
                // are not considered for cost centres.
                if ((TipoRegistroIva == TipoRegistro.Acquisti && Impostazioni.SpeseAcquistiCDCConsiderate == false) || (TipoRegistroIva == TipoRegistro.Vendite && Impostazioni.SpeseVenditeCDCConsiderate == false))
                {
                    if (mMovimentiAnaliticiCDC != null)
                    {
                        righeContabili = from r in righeContabili where mMovimentiAnaliticiCDC.Master.Any(t => t.IdRigaContabile == r.IdRiga) select r; ;
                    }
                    else if (mMovimentoAnaliticoCdcDettagli != null)
                    {
                        righeContabili = from r in righeContabili where mMovimentoAnaliticoCdcDettagli.Righe.Any(t => t.LinkIdRigaPrimaNota == r.IdRiga) select r;
                    }

                }
            }

            foreach (PrimaNotaRigaContabileBase riga in righeContabili)
            {
                ParametriDefaultRigaPerCDC p = new ParametriDefaultRigaPerCDC()
                {
                    IdMovCDC = -1,
                    IdRiga = riga.IdRiga,
                    NrRiga = riga.NumeroRiga,
                    CodConto = riga.CodiceConto,
                    Importo = riga.ImportoDareVB + riga.ImportoAvereVB,
                    ModelloRiparto = riga.CodModelloRiparto,
                    SezioneBilancio = riga.SezioneBilancio,
                    Saldo = riga.ImportoDareVB - riga.ImportoAvereVB,
                    DataCompetenza = DataCompetenzaContabile,
                    CodCausaleAnalitica = CodCausaleCommessa,
                    CentroDiCosto = riga.CentroDiCosto,
                    SottoCentroDiCosto = riga.SottocentroDiCosto,
                    ContoAnaliticoCdc = riga.ContoAnalitico,
                    DescrizioneContoAnaliticoCdc = riga.DescrizioneContoAnalitico,
                    TipoAnagrafica = riga.TipoAnagrafica,
                    GeneraScadenze = riga.GeneraScadenze,
                };

                // The same replacement rule as for commessa rows, using TotaleAnaliticaRigaCdc.
                if (riga.TotaleAnaliticaRigaCdc != 0m && p.Importo != Math.Abs(riga.TotaleAnaliticaRigaCdc) && EntityState != CardEntityState.Copy)
                {
                    p.Importo = riga.TotaleAnaliticaRigaCdc;
                }

                // Called before the sign flip, so within this method the flip is the last change
                // made to Importo.
                SetDatiPrimaNotaDocumento(p, riga);
                if (riga.SezioneBilancio == SezioneBilancio.Attivo && riga.ImportoDareVB != 0m
                  || riga.SezioneBilancio == SezioneBilancio.Passivo && riga.ImportoAvereVB != 0m)
                {
                    p.Importo *= -1m;
                }

                result.Add(p);
            }

            return result;
        }
        /// <summary>
        /// Replaces every existing due-date row that shares the IdScadenza of the first new row,
        /// then appends all the new rows; an empty list changes nothing.
        /// </summary>
        private void AggiungiNuovaScadenza(List<RigaScadenza> scadenzeNuove, List<RigaScadenza> scadenzeGiaPresenti)
        {
            if (scadenzeNuove.Count() == 0)
            {
                return;
            }

            int idScadenza = scadenzeNuove[0].IdScadenza;
            // Removal must come before the adds, or RemoveAll would also drop the rows just
            // appended. Example: existing ids 5, 5, 7 plus new 5, 5, 5 gives 7, 5, 5, 5. Only the
            // first new row's id is used for removal.
            scadenzeGiaPresenti.RemoveAll(a => a.IdScadenza == idScadenza);
            foreach (RigaScadenza scadenza in scadenzeNuove)
            {
                scadenzeGiaPresenti.Add(scadenza);
            }
        }
        /// <summary>
        /// Recomputes ImportoDareVB, ImportoAvereVB, Fixing and CodiceDivisa for every row, then
        /// totals the entry and pushes any VB rounding gap onto the last row before calling the
        /// script hook.
        /// </summary>
        private void CalcolaCambiRigheContabili()
        {
            // Returning early on an empty collection keeps Last() further down from throwing, and
            // it also skips the script hook.
            if (GetRigheContabili().Count() == 0)
            {
                return;
            }

            foreach (PrimaNotaRigaContabileBase rigaContabile in GetRigheContabili())
            {
                // With DivisaSuRighe each row converts through its own CambioEDI; otherwise every
                // row uses the document-level CambioEDI.
                if (Impostazioni.DivisaSuRighe)
                {
                    rigaContabile.ImportoDareVB = rigaContabile.CambioEDI.ControvaloreVB(rigaContabile.ImportoDare);
                    rigaContabile.ImportoAvereVB = rigaContabile.CambioEDI.ControvaloreVB(rigaContabile.ImportoAvere);
                    rigaContabile.Fixing = rigaContabile.CambioEDI.Fixing;
                    rigaContabile.CodiceDivisa = rigaContabile.CambioEDI.ValutaDocumento.Divisa;
                }
                else
                {
                    rigaContabile.ImportoDareVB = CambioEDI.ControvaloreVB(rigaContabile.ImportoDare);
                    rigaContabile.ImportoAvereVB = CambioEDI.ControvaloreVB(rigaContabile.ImportoAvere);
                    rigaContabile.Fixing = CambioEDI.Fixing;
                    rigaContabile.CodiceDivisa = CambioEDI.ValutaDocumento.Divisa;
                }
            }

            CalcolaTotaliContabili();

            // Totals are recomputed first so that Scostamento and ScostamentoVB reflect the
            // converted amounts.
            if (Scostamento != 0m || ScostamentoVB != 0m)
            {
                PrimaNotaRigaContabileBase rigaContabile = GetRigheContabili().Last();

                // Only the document-currency mode adjusts the last row. Subtracting from Dare or
                // adding to Avere both lower its Dare minus Avere balance by ScostamentoVB; for
                // example, Dare 50.00 with ScostamentoVB 0.01 becomes 49.99. With DivisaSuRighe
                // the totals are recomputed and nothing else changes.
                if (Impostazioni.DivisaSuRighe == false)
                {
                    if (rigaContabile.ImportoDareVB != 0m)
                    {
                        rigaContabile.ImportoDareVB -= ScostamentoVB;
                    }
                    else
                    {
                        rigaContabile.ImportoAvereVB += ScostamentoVB;
                    }
                }

                // Recomputed so the totals match the adjusted row.
                CalcolaTotaliContabili();
            }
            VBScriptWrapper?.Invoke("CalcolaCambiRigheContabili");
            return;
        }

        private void AggiungiRigaContabilePercipienti(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, TipoRigaPrimaNota tipoRiga, String conto, String commento, String divisa, Cambio cambioEDI, String partita, int idAnagrafica, PianoDeiContiSemplificato contoEnasarco)
        {
            // contoEnasarco is dereferenced, so it must not be null; only its TipoAnagrafica is
            // forwarded.
            AggiungiRigaContabilePercipienti(importoDare, importoDareVB, importoAvere, importoAvereVB,
                tipoRiga, conto, commento, divisa, cambioEDI, partita, idAnagrafica, contoEnasarco.TipoAnagrafica);
        }
        /// <summary>
        /// An existing Saldo row is reused when it has the same anagrafica and account and already
        /// has a VB amount on the same side as the new VB amounts. Otherwise a new row is added.
        /// The row's amounts are then overwritten, not summed.
        /// </summary>
        private void AggiungiRigaContabilePercipienti(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, TipoRigaPrimaNota tipoRiga, String conto, String commento, String divisa, Cambio cambioEDI, String partita, int idAnagrafica, TipoAnagraficaOperativa contoEnasarcoTipoAnagrafica)
        {
            // Non-Saldo calls with all four amounts zero add nothing; a Saldo row is written even
            // at zero.
            if (tipoRiga != TipoRigaPrimaNota.Saldo && importoDare == 0m && importoAvere == 0m && importoDareVB == 0m && importoAvereVB == 0m)
            {
                return;
            }

            // Matching needs a non-zero VB amount on the same side in both the row and the call,
            // so an all-zero Saldo call never matches and always creates a new row.
            PrimaNotaRigaContabileBase result = GetRigheContabili().FirstOrDefault(a =>
                a.TipoRiga == TipoRigaPrimaNota.Saldo
                && a.IdAnagrafica == idAnagrafica
                && a.CodiceConto == conto
                && ((a.ImportoDareVB != 0m && importoDareVB != 0m) || (a.ImportoAvereVB != 0m && importoAvereVB != 0m))
                );
            if (result == null)
            {
                // The row is added to the collection before its fields are set.
                result = (PrimaNotaRigaContabileBase)this.GetRigheContabili().CreateRow();
                this.GetRigheContabili().Add(result);
            }
            result.IdPrimaNota = IdPrimaNota;
            result.TipoRiga = tipoRiga;
            // Any non-Nessuna type is stored as Fornitore with GeneraScadenze set. In the else
            // branch GeneraScadenze is left as it was on a reused row.
            if (idAnagrafica != 0 && contoEnasarcoTipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
            {
                result.IdAnagrafica = idAnagrafica;
                result.TipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
                result.GeneraScadenze = true;
            }
            else
            {
                result.IdAnagrafica = 0;
                result.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            }

            result.CodiceConto = conto;

            // The chain picks a side from the non-VB amounts only, and the VB amount of the same
            // argument follows it. Dare 20 goes to Dare, Avere 20 goes to Avere, and Dare -30
            // becomes Avere 30. Everything else, including negative Avere and an all-zero Saldo,
            // ends in Dare as an absolute value.
            if (importoDare > 0m)
            {
                result.ImportoDare = importoDare;
                result.ImportoDareVB = importoDareVB;
                result.ImportoAvere = 0m;
                result.ImportoAvereVB = 0m;
            }
            else if (importoAvere > 0m)
            {
                result.ImportoDare = 0m;
                result.ImportoDareVB = 0m;
                result.ImportoAvere = importoAvere;
                result.ImportoAvereVB = importoAvereVB;
            }
            else if (importoDare < 0m)
            {
                result.ImportoDare = 0m;
                result.ImportoDareVB = 0m;
                result.ImportoAvere = Math.Abs(importoDare);
                result.ImportoAvereVB = Math.Abs(importoDareVB);
            }
            else
            {
                result.ImportoDare = Math.Abs(importoAvere);
                result.ImportoDareVB = Math.Abs(importoAvereVB);
                result.ImportoAvere = 0m;
                result.ImportoAvereVB = 0m;
            }
            result.CodiceDivisa = divisa;
            result.CambioEDI = cambioEDI;
            // cambioEDI is dereferenced here and must not be null.
            result.Fixing = cambioEDI.Fixing;
            result.Partita = partita;

            // A blank comment keeps whatever comment a reused row already had.
            if (!String.IsNullOrWhiteSpace(commento))
            {
                result.Commento = commento;
            }
        }
        /// <summary>
        /// Follows the same matching, anagrafica and sign rules as
        /// AggiungiRigaContabilePercipienti. It also copies the account's two analytic-generation
        /// flags and always sets Partita to the fixed text "Da Assegnare".
        /// </summary>
        private void AggiungiRigaContabileEnasarco(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, TipoRigaPrimaNota tipoRiga, PianoDeiConti conto, String commento, String divisa, Cambio cambioEDI, int idAnagrafica)
        {
            if (tipoRiga != TipoRigaPrimaNota.Saldo && importoDare == 0m && importoAvere == 0m && importoDareVB == 0m && importoAvereVB == 0m)
            {
                return;
            }

            PrimaNotaRigaContabileBase result = GetRigheContabili().FirstOrDefault(a =>
                a.TipoRiga == TipoRigaPrimaNota.Saldo
                && a.IdAnagrafica == idAnagrafica
                && a.CodiceConto == conto.Conto
                && ((a.ImportoDareVB != 0m && importoDareVB != 0m) || (a.ImportoAvereVB != 0m && importoAvereVB != 0m))
                );
            if (result == null)
            {
                result = (PrimaNotaRigaContabileBase)this.GetRigheContabili().CreateRow();
                this.GetRigheContabili().Add(result);
            }
            result.IdPrimaNota = IdPrimaNota;
            result.TipoRiga = tipoRiga;
            if (idAnagrafica != 0 && conto.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
            {
                result.IdAnagrafica = idAnagrafica;
                result.TipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
                result.GeneraScadenze = true;
            }
            else
            {
                result.IdAnagrafica = 0;
                result.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            }

            result.CodiceConto = conto.Conto;
            result.GeneraMovimentoAnaliticoCom = conto.GeneraMovimentoAnaliticoCom;
            result.GeneraMovimentoAnaliticoCDC = conto.GeneraMovimentoAnaliticoCDC;

            if (importoDare > 0m)
            {
                result.ImportoDare = importoDare;
                result.ImportoDareVB = importoDareVB;
                result.ImportoAvere = 0m;
                result.ImportoAvereVB = 0m;
            }
            else if (importoAvere > 0m)
            {
                result.ImportoDare = 0m;
                result.ImportoDareVB = 0m;
                result.ImportoAvere = importoAvere;
                result.ImportoAvereVB = importoAvereVB;
            }
            else if (importoDare < 0m)
            {
                result.ImportoDare = 0m;
                result.ImportoDareVB = 0m;
                result.ImportoAvere = Math.Abs(importoDare);
                result.ImportoAvereVB = Math.Abs(importoDareVB);
            }
            else
            {
                result.ImportoDare = Math.Abs(importoAvere);
                result.ImportoDareVB = Math.Abs(importoAvereVB);
                result.ImportoAvere = 0m;
                result.ImportoAvereVB = 0m;
            }
            result.CodiceDivisa = divisa;
            result.CambioEDI = cambioEDI;
            result.Fixing = cambioEDI.Fixing;
            result.Partita = "Da Assegnare";

            if (!String.IsNullOrWhiteSpace(commento))
            {
                result.Commento = commento;
            }
        }
        /// <summary>
        /// Applies new amounts to an existing row in one of three ways, then removes the row if all
        /// four amounts end at zero. When more than one Fornitore row exists and
        /// chiusuraFornitoreStessaRiga is false, the amounts are netted against the row. Otherwise
        /// iscontributo adds them, and in any other case they overwrite.
        /// </summary>
        private void AggiornaRigaContabilePercipienti(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, PrimaNotaRigaContabileBase rigacontabile, bool chiusuraFornitoreStessaRiga = false, bool iscontributo = false)
        {

            // The count covers the whole collection, not just rows linked to this one.
            if (GetRigheContabili().Where(r => r.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore).Count() > 1 && !chiusuraFornitoreStessaRiga)
            {
                // Amounts on the same side add up: row Dare 100 plus incoming Dare 20 gives 120.
                if (importoDareVB != 0m && rigacontabile.ImportoDareVB != 0m || (importoAvereVB != 0m && rigacontabile.ImportoAvereVB != 0m))
                {
                    rigacontabile.ImportoDare = rigacontabile.ImportoDare + importoDare;
                    rigacontabile.ImportoDareVB = rigacontabile.ImportoDareVB + importoDareVB;
                    rigacontabile.ImportoAvere = rigacontabile.ImportoAvere + importoAvere;
                    rigacontabile.ImportoAvereVB = rigacontabile.ImportoAvereVB + importoAvereVB;
                }
                else if (rigacontabile.ImportoAvereVB > importoDareVB || rigacontabile.ImportoAvereVB == importoDareVB && rigacontabile.ImportoAvereVB != 0m)
                {
                    rigacontabile.ImportoDare = 0m;
                    rigacontabile.ImportoDareVB = 0m;
                    rigacontabile.ImportoAvere = rigacontabile.ImportoAvere - importoDare;
                    rigacontabile.ImportoAvereVB = rigacontabile.ImportoAvereVB - importoDareVB;
                }
                else if (rigacontabile.ImportoDareVB < importoAvereVB || (rigacontabile.ImportoDareVB == importoAvereVB && rigacontabile.ImportoDareVB != 0m))
                {
                    rigacontabile.ImportoAvere = importoAvere - rigacontabile.ImportoDare;
                    rigacontabile.ImportoAvereVB = importoAvereVB - rigacontabile.ImportoDareVB;
                    rigacontabile.ImportoDare = 0m;
                    rigacontabile.ImportoDareVB = 0m;
                }
                else if (importoDareVB > rigacontabile.ImportoAvereVB)
                {
                    rigacontabile.ImportoDare = importoDare - rigacontabile.ImportoAvere;
                    rigacontabile.ImportoDareVB = importoDareVB - rigacontabile.ImportoAvereVB;
                    rigacontabile.ImportoAvere = 0m;
                    rigacontabile.ImportoAvereVB = 0m;
                }
                else if (rigacontabile.ImportoDareVB > importoAvereVB)
                {
                    rigacontabile.ImportoDare = rigacontabile.ImportoDare - importoAvere;
                    rigacontabile.ImportoDareVB = rigacontabile.ImportoDareVB - importoAvereVB;
                    rigacontabile.ImportoAvere = 0m;
                    rigacontabile.ImportoAvereVB = 0m;
                }

            }
            else if (iscontributo)
            {
                rigacontabile.ImportoDare = rigacontabile.ImportoDare + importoDare;
                rigacontabile.ImportoDareVB = rigacontabile.ImportoDareVB + importoDareVB;
                rigacontabile.ImportoAvere = rigacontabile.ImportoAvere + importoAvere;
                rigacontabile.ImportoAvereVB = rigacontabile.ImportoAvereVB + importoAvereVB;
            }
            else
            {
                rigacontabile.ImportoDare = importoDare;
                rigacontabile.ImportoDareVB = importoDareVB;
                rigacontabile.ImportoAvere = importoAvere;
                rigacontabile.ImportoAvereVB = importoAvereVB;
            }

            // After removal the caller's reference points to a row no longer in the collection.
            if (rigacontabile.ImportoDare == 0m && rigacontabile.ImportoDareVB == 0m && rigacontabile.ImportoAvere == 0m && rigacontabile.ImportoAvereVB == 0m)
            {
                GetRigheContabili().Remove(rigacontabile);
            }
        }
        /// <summary>
        /// With a non-zero idCliFor that already tags a row, the amounts are netted into that row
        /// using the same rules as AggiornaRigaContabilePercipienti. Otherwise a new row is created
        /// with the amounts exactly as passed, with no sign normalisation and no currency or
        /// exchange fields set.
        /// </summary>
        private void AggiungiRigaSplitPayment(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, TipoRigaPrimaNota tipoRiga, String conto, String commento, int idCliFor = 0)
        {
            if (idCliFor != 0 && GetRigheContabili().FirstOrDefault(r => r.IdCliForSplitPayment == idCliFor) != null)
            {
                // The first row tagged with idCliFor is the one updated. Unlike
                // AggiornaRigaContabilePercipienti, a row netted down to zero stays in the
                // collection.
                PrimaNotaRigaContabileBase rigacontabile = GetRigheContabili().FirstOrDefault(r => r.IdCliForSplitPayment == idCliFor);
                if (importoDareVB != 0m && rigacontabile.ImportoDareVB != 0m || (importoAvereVB != 0m && rigacontabile.ImportoAvereVB != 0m))
                {
                    rigacontabile.ImportoDare = rigacontabile.ImportoDare + importoDare;
                    rigacontabile.ImportoDareVB = rigacontabile.ImportoDareVB + importoDareVB;
                    rigacontabile.ImportoAvere = rigacontabile.ImportoAvere + importoAvere;
                    rigacontabile.ImportoAvereVB = rigacontabile.ImportoAvereVB + importoAvereVB;
                }
                else
                {
                    // Example: a row with Avere 100 receiving Dare 30 ends as Avere 70 and Dare 0.
                    if (rigacontabile.ImportoAvereVB > importoDareVB || rigacontabile.ImportoAvereVB == importoDareVB && rigacontabile.ImportoAvereVB != 0m)
                    {
                        rigacontabile.ImportoDare = 0m;
                        rigacontabile.ImportoDareVB = 0m;
                        rigacontabile.ImportoAvere = rigacontabile.ImportoAvere - importoDare;
                        rigacontabile.ImportoAvereVB = rigacontabile.ImportoAvereVB - importoDareVB;
                    }

                    // These four checks form an else-if chain, so only the first matching one
                    // applies to the amounts.
                    else if (rigacontabile.ImportoDareVB < importoAvereVB || (rigacontabile.ImportoDareVB == importoAvereVB && rigacontabile.ImportoDareVB != 0m))
                    {
                        rigacontabile.ImportoAvere = importoAvere - rigacontabile.ImportoDare;
                        rigacontabile.ImportoAvereVB = importoAvereVB - rigacontabile.ImportoDareVB;
                        rigacontabile.ImportoDare = 0m;
                        rigacontabile.ImportoDareVB = 0m;
                    }

                    else if (importoDareVB > rigacontabile.ImportoAvereVB)
                    {
                        rigacontabile.ImportoDare = importoDare - rigacontabile.ImportoAvere;
                        rigacontabile.ImportoDareVB = importoDareVB - rigacontabile.ImportoAvereVB;
                        rigacontabile.ImportoAvere = 0m;
                        rigacontabile.ImportoAvereVB = 0m;
                    }

                    else if (rigacontabile.ImportoDareVB > importoAvereVB)
                    {
                        rigacontabile.ImportoDare = rigacontabile.ImportoDare - importoAvere;
                        rigacontabile.ImportoDareVB = rigacontabile.ImportoDareVB - importoAvereVB;
                        rigacontabile.ImportoAvere = 0m;
                        rigacontabile.ImportoAvereVB = 0m;
                    }
                }
            }
            else
            {
                PrimaNotaRigaContabileBase result = (PrimaNotaRigaContabileBase)this.GetRigheContabili().CreateRow();
                result.IdPrimaNota = this.IdPrimaNota;
                result.TipoRiga = tipoRiga;
                result.IdAnagrafica = 0;
                result.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                result.CodiceConto = conto;
                result.ImportoDare = importoDare;
                result.ImportoDareVB = importoDareVB;
                result.ImportoAvere = importoAvere;
                result.ImportoAvereVB = importoAvereVB;

                if (!String.IsNullOrWhiteSpace(commento))
                {
                    result.Commento = commento;
                }

                // With idCliFor 0 the row is left untagged, so every call with 0 creates a new
                // row.
                if (idCliFor != 0)
                {
                    result.IdCliForSplitPayment = idCliFor;
                }

                this.GetRigheContabili().Add(result);
            }
        }
        /// <summary>
        /// Runs the four checks in order into one list, then passes the same list to the script
        /// hook so it can add its own messages.
        /// </summary>
        private void CheckCongruenzaDati(MessageList result)
        {
            this.CheckCongruenzaDateTesta(result);

            this.CheckCongruenzaDateScadenze(result);

            this.CheckEsercizioCompetenza(result);

            this.CheckDefinizioniRateiRisconti(result);
            VBScriptWrapper?.Invoke("CheckCongruenzaDati", result);
        }

        private void CheckCongruenzaDateScadenze(MessageList result)
        {
            // A single error covers every opening or closing due date that IsNullDate reports as
            // empty, however many there are.
            if (ScadenzeApertura.Where(a => a.DataScadenza.IsNullDate()).Count() != 0 || ScadenzeChiusura.Where(a => a.DataScadenza.IsNullDate()).Count() != 0)
            {
                result.Add(new Pellarex.EstroAF.MessageItem("Alcune scadenze non hanno la data", -1, MessageType.Error));
            }
        }

        #endregion
    }
}
