/*
 * Closes a payment or collection against a scadenza that carries withholding amounts by posting
 * the scadenza line and the related withholding and contribution lines into
 * mPrimaNotaContabileEntity. SetImportiERigheAutomatiche is the entry point: it reads the
 * withholding totals for the scadenza and picks one of four closure methods, based on whether the
 * line's anagrafica is a supplier and whether the amount paid equals the rounded net balance.
 * Supplier closures book IRPEF, Enasarco, INPS and INAIL lines, either as new lines or, in total
 * closures without detailed registration, by netting into lines already on the same account
 * through AggiornaRigaPercipiente. Other closures book the active withholding lines to be
 * ascertained and ascertained. The closure methods take the Dare/Avere side from GetSegnoImporto,
 * and SistemaScostamento separately absorbs a leftover base-currency imbalance into the last line
 * without anagrafica.
 */
namespace Pellarex.Servizi
{
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Data;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Cespiti;
public partial class  FlussiDocFinanceEngine : ActionViewEngineBase
{
    /// <summary>
    /// Riga contabile di chiusura di fatture da pagare/ricevere
    /// </summary>
    /// <param name="rigaMovimento">riga del movimento</param>
    /// <param name="rigaPN">riga di primanota</param>
    /// <param name="ritenuta">ritenuta</param>
    private PrimaNotaRigaContabile SetImportiERigheAutomatiche(string rigaMovimento,
                                                               PrimaNotaRigaContabile rigaPN,
                                                               ref RitenutaDF ritenuta)
    {
        // Without a co/ge key no withholding lines are built, and the line is only valued by
        // ValorizzaImportiRigaContabile, as in the zero-withholding case.
        if (!string.IsNullOrWhiteSpace(GetChiaveCoge()))
        {
            // Exchange for the company's base currency at the registration date; its
            // ValutaDocumento does every rounding in this file.
            Cambio cam = AlbeTorCommon.GetCambio(AlbeTor, CurrentUserContext.DivisaBase(UserContext.Current), this.GetDataRegistrazione());
            decimal importoRitenuta = 0;
            // A null or empty totals table leaves importoRitenuta at 0, which routes to the plain
            // valuation branch; this keeps the later Rows[0] reads from running on an empty table.
            DataTable dt = GetTotaliRitenuta();
            if (dt != null && dt.Rows.Count > 0)
                importoRitenuta = cam.ValutaDocumento.Arrotonda(dt.Rows[0].Field<decimal>("TotaleRitenuta"));

            if (importoRitenuta != 0)
            {
                // Amount of the movement in document currency, compared below with the rounded
                // SaldoNetto to tell a total closure from a partial one. E.g. with SaldoNetto
                // 1000, an importoDivisa of 1000 gives a total closure and 400 a partial one.
                decimal importoDivisa = GetImportoDivisa();
                
                // Base-currency value of the movement; the supplier partial closure uses it as the
                // paid amount, the other partial closure as the VB paid amount.
                decimal importoPagatoInLireCoge = this.GetControvaloreVB();
                // Suppliers go through the percipiente closures with IRPEF, Enasarco, INPS and
                // INAIL lines; any other anagrafica type goes through the ritenuta d'acconto
                // closures with the active withholding lines.
                if (rigaPN.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                {
                    // The comparison is exact after rounding, so a one-cent difference already
                    // counts as a partial closure.
                    if (importoDivisa == cam.ValutaDocumento.Arrotonda(dt.Rows[0].Field<decimal>("SaldoNetto")))
                    {
                        CreaChiusuraTotalePercipiente(rigaPN,
                                                      ritenuta,
                                                      cam,
                                                      dt);
                    }
                    else
                    {
                        CreaChiusuraParzialePercipiente(rigaPN,
                                                        ritenuta,
                                                        cam,
                                                        importoRitenuta,
                                                        dt,
                                                        importoPagatoInLireCoge);
                    }
                }
                else
                {
                    if (importoDivisa == cam.ValutaDocumento.Arrotonda(dt.Rows[0].Field<decimal>("SaldoNetto")))
                    {
                        CreaChiusuraTotaleRitenutaAcconto(rigaPN,
                                                          ritenuta,
                                                          cam,
                                                          dt);
                    }
                    else
                    {
                        // importoDivisa is passed as the paid amount in document currency and the
                        // base-currency value as its VB counterpart.
                        CreaChiusuraParzialeRitenutaAcconto(rigaPN,
                                                            ritenuta,
                                                            cam,
                                                            dt,
                                                            importoDivisa,
                                                            importoPagatoInLireCoge);
                    }
                }
            }
            else
            {
                // Withholding total is zero after rounding, so no withholding lines are needed.
                ValorizzaImportiRigaContabile(rigaPN);
            }
        }
        else
        {
            ValorizzaImportiRigaContabile(rigaPN);
        }
        // The same instance passed in is returned, with its amounts updated in place.
        return rigaPN;
    }

    /// <summary>
    /// Creo le righe contabili per la gestione di un acconto da parte di un percipiente.
    /// </summary>
    /// <param name="rigaPN">Riga contabile relativa alla scadenza</param>
    /// <param name="ritenuta">Ritenuta da aggiornare</param>
    /// <param name="cambio">Cambio del documento</param>
    /// <param name="importoRitenuta">Importo della ritenuta</param>
    /// <param name="totaliRitenuta">Totali ritenuta</param>
    /// <param name="importoPagato">Importo pagato con traascinamento su co/ge</param>
    private void CreaChiusuraParzialePercipiente(PrimaNotaRigaContabile rigaPN,
                                                 RitenutaDF ritenuta,
                                                 Cambio cambio,
                                                 decimal importoRitenuta,
                                                 DataTable totaliRitenuta,
                                                 decimal importoPagato)
    {
        // perc only takes effect inside the guard below; with a zero net balance the method
        // changes nothing, not even rigaPN.
        decimal perc = 1;
        // Sign of the amount decides the side of every line built below.
        Segno segno = this.GetSegnoImporto();
        // The causale of the scadenza supplies the Enasarco account; the company parameters supply
        // the INPS and INAIL accounts.
        CausaliPercipienti causalePercipiente = AlbeTorCommon.GetCausaliPercipienti(AlbeTor, this.GetIdScadenzaChiaveCoge());
        ParametriAziendaPercipienti parAzzPercipienti = AlbeTorCommon.GetParametriAziendaPercipienti(AlbeTor);

        decimal importoDivisaDocumento = totaliRitenuta.Rows[0].Field<decimal>("SaldoNetto");
        decimal saldoDocumento = totaliRitenuta.Rows[0].Field<decimal>("SaldoNetto");
        
        // Guards the divisions by saldoDocumento.
        if (saldoDocumento != 0)
        {
            decimal totale = cambio.ValutaDocumento.Arrotonda((importoDivisaDocumento * importoPagato) / saldoDocumento);
            decimal totaleRitenuta = cambio.ValutaDocumento.Arrotonda((importoRitenuta * importoPagato) / saldoDocumento);
            // perc is the unrounded share of the net balance being paid. E.g. paying 500 on a net
            // 1000 gives 0.5, so a Saldo of 1200 puts
            // 600 on the scadenza line and every contribution is halved.
            perc = importoPagato / saldoDocumento;

            // Gross amount (Saldo, withholdings included) scaled by perc and stored in the shared
            // field mImportoConRitenuta; the absolute value is taken so that the sign only picks
            // the side below.
            mImportoConRitenuta = Math.Abs(cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("Saldo") * perc));

            // A negative sign puts the amount in Dare, otherwise in Avere; document and
            // base-currency fields get the same value, with no exchange applied.
            if (segno == Segno.Negativo)
            {
                rigaPN.ImportoDareVB += cambio.ValutaDocumento.Arrotonda(mImportoConRitenuta);
                rigaPN.ImportoDare += cambio.ValutaDocumento.Arrotonda(mImportoConRitenuta);
            }
            else
            {
                rigaPN.ImportoAvereVB += cambio.ValutaDocumento.Arrotonda(mImportoConRitenuta);
                rigaPN.ImportoAvere += cambio.ValutaDocumento.Arrotonda(mImportoConRitenuta);
            }

            //riga ritenuta fiscale relativa a questo parziale
            AddRigaRitenutaPercipienti(segno,
                                       cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpef") * perc));

            //aggiorno ritenuta di questo parziale
            ritenuta.EnasarcoPerc = cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("EnasarcoPercVB") * perc);
            // ImportoEnasarco is taken whole while the percipiente share subtracted from it is
            // scaled: with ImportoEnasarco 100, EnasarcoPercVB 40 and perc 0.5 the company share
            // is 100 − 20 = 80.
            ritenuta.EnasarcoAzienda = cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoEnasarco") -
                                                                        totaliRitenuta.Rows[0].Field<decimal>("EnasarcoPercVB") * perc);
            ritenuta.Inps = cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoInps") * perc);
            // Company INPS share is two thirds of the scaled INPS: 90 gives 90 / 3 * 2 = 60, then
            // rounded to the document currency.
            ritenuta.InpsAzienda = cambio.ValutaDocumento.Arrotonda(ritenuta.Inps / 3 * 2);
            ritenuta.Inail = cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoInail") * perc);
            // Same two-thirds rule for the company INAIL share.
            ritenuta.InailAzienda = cambio.ValutaDocumento.Arrotonda(ritenuta.Inail / 3 * 2);
            ritenuta.Irpef = cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpef") * perc);

            //crea le righe per il parziale
            AddRigaEnasarco(segno, ritenuta.EnasarcoPerc, causalePercipiente.ContoEnasarcoPercipiente, rigaPN.IdAnagrafica);
            // The partial closure always adds new lines and does not look at
            // RegistrazioneRitenuteDettagliate, unlike the total closure.
            AddRigaInpsInail(segno,
                             ritenuta.Inps,
                             ritenuta.InpsAzienda,
                             parAzzPercipienti.ContoInps,
                             parAzzPercipienti.ContoContributiInpsAzienda);
            AddRigaInpsInail(segno,
                             ritenuta.Inail,
                             ritenuta.InailAzienda,
                             parAzzPercipienti.ContoInail,
                             parAzzPercipienti.ContoContributiInailAzienda);
        }
    }

    /// <summary>
    /// Creo le righe contabili per la gestione di una fattura o nota credito vendita del percipiente.
    /// </summary>
    /// <param name="rigaPN">Riga contabile relativa alla scadenza</param>
    /// <param name="ritenuta">Ritenuta da aggiornare</param>
    /// <param name="cambio">Cambio del documento</param>
    /// <param name="totaliRitenuta">Totali ritenuta</param>
    private void CreaChiusuraTotalePercipiente(PrimaNotaRigaContabile rigaPN,
                                               RitenutaDF ritenuta,
                                               Cambio cambio,
                                               DataTable totaliRitenuta)
    {
        Segno segno = this.GetSegnoImporto();
        CausaliPercipienti causale = AlbeTorCommon.GetCausaliPercipienti(AlbeTor, this.GetIdScadenzaChiaveCoge());
        ParametriAziendaPercipienti parametriPercipienti = AlbeTorCommon.GetParametriAziendaPercipienti(AlbeTor);

        // The full gross Saldo goes on the scadenza line with no scaling; its absolute value is
        // also kept in mImportoConRitenuta.
        mImportoConRitenuta = Math.Abs(cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("Saldo")));
        if (segno == Segno.Negativo)
        {
            rigaPN.ImportoDareVB += mImportoConRitenuta;
            rigaPN.ImportoDare += mImportoConRitenuta;
        }
        else
        {
            rigaPN.ImportoAvereVB += mImportoConRitenuta;
            rigaPN.ImportoAvere += mImportoConRitenuta;
        }
        // With detailed registration every withholding gets its own new line; otherwise the amount
        // is merged into a line already on the same account, if there is one.
        if (parametriPercipienti.RegistrazioneRitenuteDettagliate)
        {
            AddRigaRitenutaPercipienti(segno, totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpef"));
        }
        else
        {
            // Only the first line on the withholding account is merged into, matched on
            // CodiceConto alone.
            PrimaNotaRigaContabileBase rigaModifica = mPrimaNotaContabileEntity.GetRigheContabili().Where(r => r.CodiceConto == GetCodiceContoRitenuta()).FirstOrDefault();
            if (rigaModifica != null)
            {
                // Sides mirror the scadenza line: with a negative sign the scadenza is in Dare, so
                // IRPEF goes to Avere, and the other way round.
                if (segno == Segno.Negativo)
                    AggiornaRigaPercipiente(0, 0, totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpef"), totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpefVB"), rigaModifica);
                else
                    AggiornaRigaPercipiente(totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpef"), totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpefVB"), 0, 0, rigaModifica);
            }
            else
                AddRigaRitenutaPercipienti(segno, totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpef"));
        }
        // These full amounts are written to ritenuta in either registration mode, so the caller
        // sees the same values in both.
        ritenuta.EnasarcoPerc = cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("EnasarcoPercVB"));
        ritenuta.EnasarcoAzienda = cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoEnasarco") -
                                                                    totaliRitenuta.Rows[0].Field<decimal>("EnasarcoPercVB"));
        ritenuta.Inps = cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoInps"));
        ritenuta.InpsAzienda = cambio.ValutaDocumento.Arrotonda(ritenuta.Inps / 3 * 2);
        ritenuta.Inail = cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoInail"));
        ritenuta.InailAzienda = cambio.ValutaDocumento.Arrotonda(ritenuta.Inail / 3 * 2);
        ritenuta.Irpef = cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpef"));

        if (parametriPercipienti.RegistrazioneRitenuteDettagliate)
        {
            AddRigaEnasarco(segno, ritenuta.EnasarcoPerc, causale.ContoEnasarcoPercipiente, rigaPN.IdAnagrafica);
            AddRigaInpsInail(segno,
                    ritenuta.Inps,
                    ritenuta.InpsAzienda,
                    parametriPercipienti.ContoInps,
                    parametriPercipienti.ContoContributiInpsAzienda);
            AddRigaInpsInail(segno,
                             ritenuta.Inail,
                             ritenuta.InailAzienda,
                             parametriPercipienti.ContoInail,
                             parametriPercipienti.ContoContributiInailAzienda);
        }
        else
        {
            PrimaNotaRigaContabileBase rigaModifica = null;
            PrimaNotaRigaContabileBase rigaModificaAzienda = null;
            // For the Enasarco merge the percipiente amount is used as both the document and the
            // base-currency value.
            rigaModifica = mPrimaNotaContabileEntity.GetRigheContabili().Where(r => r.CodiceConto == causale.ContoEnasarcoPercipiente).FirstOrDefault();
            if (rigaModifica != null)
            {
                // The existing Enasarco line is only updated when the company share is nonzero;
                // with a zero company share it is left as is and no new line is added.
                if (ritenuta.EnasarcoAzienda != 0)
                {
                    if (segno == Segno.Negativo)
                        AggiornaRigaPercipiente(0 , 0, ritenuta.EnasarcoPerc, ritenuta.EnasarcoPerc, rigaModifica);
                    else
                        AggiornaRigaPercipiente(ritenuta.EnasarcoPerc, ritenuta.EnasarcoPerc, 0, 0, rigaModifica);
                }
            }
            else
                AddRigaEnasarco(segno, ritenuta.EnasarcoPerc, causale.ContoEnasarcoPercipiente, rigaPN.IdAnagrafica);
            
            // The INPS merge looks up both the percipiente line and the company contribution line;
            // the company amount goes on the side opposite the percipiente amount.
            rigaModifica = mPrimaNotaContabileEntity.GetRigheContabili().Where(r => r.CodiceConto == parametriPercipienti.ContoInps).FirstOrDefault();
            if (rigaModifica != null)
            {
                rigaModificaAzienda = mPrimaNotaContabileEntity.GetRigheContabili().Where(r => r.CodiceConto == parametriPercipienti.ContoContributiInpsAzienda).FirstOrDefault();

                // With both INPS amounts zero there is nothing to merge; when the INPS account has
                // no line yet, AddRigaInpsInail builds new lines instead.
                if (ritenuta.Inps != 0 || ritenuta.InpsAzienda != 0)
                {
                    if (segno == Segno.Negativo)
                    {
                        AggiornaRigaPercipiente(0, 0, ritenuta.Inps, ritenuta.Inps, rigaModifica);
                        AggiornaRigaPercipiente(ritenuta.InpsAzienda, ritenuta.InpsAzienda, 0, 0, rigaModificaAzienda);
                    }
                    else
                    {
                        AggiornaRigaPercipiente(ritenuta.Inps, ritenuta.Inps, 0, 0, rigaModifica);
                        AggiornaRigaPercipiente(0, 0, ritenuta.InpsAzienda, ritenuta.InpsAzienda, rigaModificaAzienda);
                    }
                }
            }
            else
                AddRigaInpsInail(segno,
                                 ritenuta.Inps,
                                 ritenuta.InpsAzienda,
                                 parametriPercipienti.ContoInps,
                                 parametriPercipienti.ContoContributiInpsAzienda);

            // Same pattern for INAIL, with its own two accounts.
            rigaModifica = mPrimaNotaContabileEntity.GetRigheContabili().Where(r => r.CodiceConto == parametriPercipienti.ContoInail).FirstOrDefault();
            if (rigaModifica != null)
            {
                rigaModificaAzienda = mPrimaNotaContabileEntity.GetRigheContabili().Where(r => r.CodiceConto == parametriPercipienti.ContoContributiInailAzienda).FirstOrDefault();

                if (ritenuta.Inail != 0 || ritenuta.InailAzienda != 0)
                {
                    if (segno == Segno.Negativo)
                    {
                        AggiornaRigaPercipiente(0, 0, ritenuta.Inail, ritenuta.Inail, rigaModifica);
                        AggiornaRigaPercipiente(ritenuta.InailAzienda, ritenuta.InailAzienda, 0, 0, rigaModificaAzienda);
                    }
                    else
                    {
                        AggiornaRigaPercipiente(ritenuta.Inail, ritenuta.Inail, 0, 0, rigaModifica);
                        AggiornaRigaPercipiente(0, 0, ritenuta.InailAzienda, ritenuta.InailAzienda, rigaModificaAzienda);
                    }
                }
            }
            else
                AddRigaInpsInail(segno,
                                 ritenuta.Inail,
                                 ritenuta.InailAzienda,
                                 parametriPercipienti.ContoInail,
                                 parametriPercipienti.ContoContributiInailAzienda);
        }
    }

    /// <summary>
    /// Aggiorna il dare o l'avere in base alla nuova scrittura.
    /// </summary>
    /// <param name="importoDare">Importo dare da aggiungere</param>
    /// <param name="importoDareVB">Importo dare in valuta di base da aggiungere</param>
    /// <param name="importoAvere">Importo avere da aggiungere</param>
    /// <param name="importoAvereVB">Importo avere in valuta di base da aggiungere</param>
    /// <param name="rigaContabile">Riga di primanota da modificare</param>
    private void AggiornaRigaPercipiente(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, PrimaNotaRigaContabileBase rigaContabile)
    {
        // The new amount lands on a side the line already uses, so all four values are simply
        // added. E.g. a line in Avere 50 plus importoAvere 20 gives Avere 70.
        if ((importoDareVB != 0 && rigaContabile.ImportoDareVB != 0) || 
            (importoAvereVB != 0 && rigaContabile.ImportoAvereVB != 0))
        {
            rigaContabile.ImportoDare += importoDare;
            rigaContabile.ImportoDareVB += importoDareVB;
            rigaContabile.ImportoAvere += importoAvere;
            rigaContabile.ImportoAvereVB += importoAvereVB;
        }
        else
        {
            // Otherwise the amount is netted against the opposite side. Each test compares
            // base-currency values, while the same update is applied to both currencies. Here the
            // line's Avere covers the incoming Dare: Avere 100 with importoDare 30 gives Avere 70
            // and Dare 0, and equal values leave Avere 0.
            if (rigaContabile.ImportoAvereVB > importoDareVB || 
                (rigaContabile.ImportoAvereVB == importoDareVB && rigaContabile.ImportoAvereVB != 0))
            {
                rigaContabile.ImportoDare = 0;
                rigaContabile.ImportoDareVB = 0;
                rigaContabile.ImportoAvere -= importoDare;
                rigaContabile.ImportoAvereVB -= importoDareVB;
            }
            else
            {
                // Incoming Avere reaches or exceeds the line's Dare, so the line flips to Avere
                // for the difference; Avere is set, not added to. E.g. Dare 40 with importoAvere
                // 100 gives Avere 60 and Dare 0.
                if (rigaContabile.ImportoDareVB < importoAvereVB || 
                    (rigaContabile.ImportoDareVB == importoAvereVB && rigaContabile.ImportoDareVB != 0))
                {
                    rigaContabile.ImportoAvere = importoAvere - rigaContabile.ImportoDare;
                    rigaContabile.ImportoAvereVB = importoAvereVB - rigaContabile.ImportoDareVB;
                    rigaContabile.ImportoDare = 0;
                    rigaContabile.ImportoDareVB = 0;
                }
                else
                {
                    // Incoming Dare exceeds the line's Avere, so the line flips to Dare. E.g.
                    // Avere 20 with importoDare 50 gives Dare 30 and Avere 0.
                    if (importoDareVB > rigaContabile.ImportoAvereVB)
                    {
                        rigaContabile.ImportoDare = importoDare - rigaContabile.ImportoAvere;
                        rigaContabile.ImportoDareVB = importoDareVB - rigaContabile.ImportoAvereVB;
                        rigaContabile.ImportoAvere = 0;
                        rigaContabile.ImportoAvereVB = 0;
                    }
                    else
                    {
                        // The line's Dare covers the incoming Avere: Dare 100 with importoAvere 30
                        // gives Dare 70. When no test matches, the line is left unchanged.
                        if (rigaContabile.ImportoDareVB > importoAvereVB)
                        {
                            rigaContabile.ImportoDare -= importoAvere;
                            rigaContabile.ImportoDareVB -= importoAvereVB;
                            rigaContabile.ImportoAvere = 0;
                            rigaContabile.ImportoAvereVB = 0;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creo le righe contabili per la gestione di un acconto di un cliente o fornitore.
    /// </summary>
    /// <param name="rigaPN">Riga contabile relativa alla scadenza</param>
    /// <param name="ritenuta">Ritenuta da aggiornare</param>
    /// <param name="cambio">Cambio del documento</param>
    /// <param name="totaliRitenuta">Totali ritenuta</param>
    private void CreaChiusuraTotaleRitenutaAcconto(PrimaNotaRigaContabile rigaPN,
                                                   RitenutaDF ritenuta,
                                                   Cambio cambio,
                                                   DataTable totaliRitenuta)
    {
        Segno segno = this.GetSegnoImporto();
        // Sales parameters supply the two active withholding account codes.
        ParametriAziendaVendite parVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);

        // The net balance, withholding excluded, goes on the scadenza line, and its base value
        // comes from SaldoNettoVb rather than from the document figure, unlike the percipiente
        // closures.
        decimal importoDivisa = Math.Abs(cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("SaldoNetto")));
        decimal importoDivisaVB = Math.Abs(cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("SaldoNettoVb")));

        if (segno == Segno.Negativo)
        {
            rigaPN.ImportoDareVB += importoDivisaVB;
            rigaPN.ImportoDare += importoDivisa;
        }
        else
        {
            rigaPN.ImportoAvereVB += importoDivisaVB;
            rigaPN.ImportoAvere += importoDivisa;
        }

        //aggiungo le righe contabili di chiusura
        AddRigaRitenutaAttivaDaAccertare(segno,
                                         totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpef"),
                                         totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpefVB"),
                                         parVendite.CodRitenutaAccontoAttivaDaAccertare);
        // Both withholding lines get the full IRPEF amounts, one on the account to be ascertained
        // and one on the ascertained account.
        AddRigaRitenutaAttivaAccertata(segno,
                                       totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpef"),
                                       totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpefVB"),
                                       parVendite.CodRitenutaAccontoAttivaAccertata);
    }

    /// <summary>
    /// Creo le righe contabili per la gestione di un acconto di un cliente o fornitore.
    /// </summary>
    /// <param name="rigaPN">Riga contabile relativa alla scadenza</param>
    /// <param name="ritenuta">Ritenuta da aggiornare</param>
    /// <param name="cambio">Cambio del documento</param>
    /// <param name="totaliRitenuta">Totali ritenuta</param>
    /// <param name="importoPagato">Importo pagato con traascinamento su co/ge</param>
    private void CreaChiusuraParzialeRitenutaAcconto(PrimaNotaRigaContabile rigaPN,
                                                     RitenutaDF ritenuta,
                                                     Cambio cambio,
                                                     DataTable totaliRitenuta,
                                                     decimal importoPagato,
                                                     decimal importoPagatoVB)
    {
        Segno segno = this.GetSegnoImporto();
        ParametriAziendaVendite parVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);

        // Shares are taken on the net balance, so perc is the part of the net being paid.
        decimal totaleScadenza = totaliRitenuta.Rows[0].Field<decimal>("SaldoNetto");
        decimal perc = 0;
        // Only a positive net balance sets perc; zero or negative leaves it at 0, so both
        // withholding lines get zero amounts while the scadenza still takes the paid amount.
        if (totaleScadenza > 0)
            perc = importoPagato / totaleScadenza;

        // E.g. SaldoNetto 800 and a payment of 400 give perc 0.5, so an ImportoIrpef of 200 puts
        // 100 on each withholding line. The VB amount is scaled by the same document-currency
        // perc.
        decimal aggiornaImportoRitenuta = Math.Abs(cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpef") * perc));
        decimal aggiornaImportoRitenutaVB = Math.Abs(cambio.ValutaDocumento.Arrotonda(totaliRitenuta.Rows[0].Field<decimal>("ImportoIrpefVB") * perc));

        // The scadenza takes the paid amounts as given, not a share of the gross as in the
        // supplier partial closure.
        if (segno == Segno.Negativo)
        {
            rigaPN.ImportoDareVB += importoPagatoVB;
            rigaPN.ImportoDare += importoPagato;
        }
        else
        {
            rigaPN.ImportoAvereVB += importoPagatoVB;
            rigaPN.ImportoAvere += importoPagato;
        }

        AddRigaRitenutaAttivaDaAccertare(segno,
                                         aggiornaImportoRitenuta,
                                         aggiornaImportoRitenutaVB,
                                         parVendite.CodRitenutaAccontoAttivaDaAccertare);
        AddRigaRitenutaAttivaAccertata(segno,
                                       aggiornaImportoRitenuta,
                                       aggiornaImportoRitenutaVB,
                                       parVendite.CodRitenutaAccontoAttivaAccertata);
    }

    /// <summary>
    /// Sistema differenze create nelle righe contabili
    /// </summary>
    private void SistemaScostamento()
    {
        // Imbalance in base currency only; a positive value means Dare exceeds Avere.
        // Document-currency fields are not checked.
        decimal scostamento = mPrimaNotaContabileEntity.GetRigheContabili().Sum(a => a.ImportoDareVB - a.ImportoAvereVB);
        if (scostamento == 0)
            return;

        // The last line with no anagrafica absorbs the difference; without such a line the
        // imbalance is left as is.
        PrimaNotaRigaContabile rigaScadenza = mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>()
                                                                       .LastOrDefault(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna);
        if (rigaScadenza == null)
            return;

        // Dare excess: a line in Dare is reduced, a line in Avere is increased. E.g. totals of
        // Dare 1000.01 and Avere 1000 give 0.01, so a line with Dare 250.01 becomes 250.
        if (scostamento >= 0)
        {
            // ImportoDare in document currency picks the side, although the difference is computed
            // on base-currency values; both fields move by the same amount.
            if (rigaScadenza.ImportoDare != 0)
            {
                rigaScadenza.ImportoDare -= Math.Abs(scostamento);
                rigaScadenza.ImportoDareVB -= Math.Abs(scostamento);
            }
            else
            {
                rigaScadenza.ImportoAvere += Math.Abs(scostamento);
                rigaScadenza.ImportoAvereVB += Math.Abs(scostamento);
            }
        }
        else
        {
            // Avere excess: a line in Dare is increased, a line in Avere is reduced, by the same
            // absolute amount in both currencies.
            if (rigaScadenza.ImportoDare != 0)
            {
                rigaScadenza.ImportoDare += Math.Abs(scostamento);
                rigaScadenza.ImportoDareVB += Math.Abs(scostamento);

            }
            else
            {
                rigaScadenza.ImportoAvere -= Math.Abs(scostamento);
                rigaScadenza.ImportoAvereVB -= Math.Abs(scostamento);
            }
        }
    }
}
}
