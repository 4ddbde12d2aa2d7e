/*
 * Part of the prima nota screen manager that deals with the accounting rows. It builds the headers
 * of the commessa and CDC analytic movements from the document and its analytic causale. It writes
 * the results of closing scadenze onto a row, including split payment and withholding-payment
 * rows. It validates and filters the account and anagrafica lookups typed on a row, and refreshes
 * a row's amounts, totals, analytic defaults and cash check after edits. It also realigns exchange
 * rates with the daily fixing and sets which header fields are read-only. All members work on the
 * shared state in this.Entity, the context this.cz.AlbeTor and the account mask mMask.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Pellarex.Common;
using Pellarex.Scadenziario;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
    public partial class PrimeNoteManager : Pellarex.EstroAF.UIManagerBase
    {
        /// <summary>
        /// Aggiorna i dati completi della testa movimento analitico di commessa
        /// </summary>
        private void CreaTestaMovAnaCom()
        {
            // The header copies the registration date, competence date, document id and type and
            // the commessa causale code from the document.
            var cm = new MovimentoAnaliticoCom();
            cm.Testa.DataRegistrazione = this.Entity.DataRegistrazione;
            cm.Testa.DataCompetenza = this.Entity.DataCompetenzaContabile;
            cm.Testa.IdDoc = this.Entity.IdPrimaNota;
            cm.Testa.TipoDocumento = this.Entity.TipoDocumento;
            cm.Testa.CodCausale = this.Entity.CodCausaleCommessa;
            // TipoRipartizione and Segno do not come from the document: they are read from the
            // analytic causale registered under the document's commessa causale code.
            var causale = Pellarex.Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.cz.AlbeTor, this.Entity.CodCausaleCommessa);
            cm.Testa.TipoRipartizione = causale.TipoRipartizione;
            cm.Testa.Segno = causale.Segno;

            // The movement is handed to the entity only after every header field has been set, so
            // the entity receives a complete header.
            this.Entity.SetMovimentoAnaliticoCom(cm);
        }

        /// <summary>
        /// Aggiorna i dati completi della testa movimento analitico di CDC
        /// </summary>
        private void CreaTestaMovAnaCdc()
        {
            // Same header as the commessa movement, except that the causale code is stored in
            // CausaleAnalitica.
            var cm = new MovimentoAnaliticoCdc();
            cm.Testa.DataRegistrazione = this.Entity.DataRegistrazione;
            cm.Testa.DataCompetenza = this.Entity.DataCompetenzaContabile;
            cm.Testa.IdDoc = this.Entity.IdPrimaNota;
            cm.Testa.TipoDocumento = this.Entity.TipoDocumento;
            cm.Testa.CausaleAnalitica = this.Entity.CodCausaleCommessa;
            // The lookup uses the same commessa causale code as the commessa header.
            var causale = Pellarex.Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.cz.AlbeTor, this.Entity.CodCausaleCommessa);
            cm.Testa.TipoRipartizione = causale.TipoRipartizione;
            cm.Testa.Segno = causale.Segno;

            // The CDC movement is stored through the entity's CDC-details setter.
            this.Entity.SetMovimentoAnaliticoCdcDettagli(cm);
        }



        /// <summary>
        /// Setta i dati sulla riga in seguito alla chiusura intera scadenza
        /// </summary>
        private void ChiudiScadenze_SetRiga(PrimaNotaRigaContabileBase riga, ChiusuraScadenzeOutput result)
        {
            
            // A closing total goes either to Dare or to Avere, and the other side is zeroed so the
            // row carries a single section.
            if(result.SezioneContabile == Enum.TipoSezioneContabile.Dare)
            {
                riga.ImportoDare = result.TotaleChiusura;
                riga.ImportoDareVB = result.TotaleChiusuraVB;
                riga.ImportoAvere = 0;
                riga.ImportoAvereVB = 0;
            }
            else
            {
                riga.ImportoDare = 0;
                riga.ImportoDareVB = 0;
                // Avere amounts are stored with their sign flipped. For example, a closing total
                // of -120 becomes ImportoAvere 120, and the VB amount is flipped the same way.
                riga.ImportoAvere = result.TotaleChiusura * -1;
                riga.ImportoAvereVB = result.TotaleChiusuraVB * -1;
            }
            riga.Partita = result.Partita;
            // The comment is cut to its first 50 characters, so a 63-character comment keeps
            // characters 0 to 49.
            riga.Commento = result.Commento.Length <= 50 ? result.Commento : result.Commento.Substring(0, 50);
            // Rows produced by a closing carry no analytic data, so the CDC, sottocentro and
            // analytic account fields are cleared.
            riga.CentroDiCosto = "";
            riga.SottocentroDiCosto = "";
            riga.ContoAnalitico = "";
            riga.DescrizioneContoAnalitico = "";
        }


        /// <summary>
        /// Effettua la chiusura delle scadenze con giroconto split
        /// </summary>
        private void EffettuaChiusuraScadenzeGirocontoSplit(PrimaNotaRigaContabileBase riga, ChiusuraScadenzeOutput result, bool passivo,
            string codContoIva, decimal totaleImposta, decimal totaleImpostaVB)
        {
            // The tax totals are passed by ref and are replaced only when the split-payment lookup
            // finds a result. Otherwise the caller's values reach the entity unchanged.
            ImpostaRigaGirocontoSplitPayment(result.ScadenzeEDI.Chiusure, passivo, ref totaleImposta, ref totaleImpostaVB);
            // The entity builds the split-payment giroconto in the closing's section, using the
            // given VAT account and the row's anagrafica.
            this.Entity.ImpostaGirocontoSplitPayment(totaleImposta, totaleImpostaVB, result.SezioneContabile, codContoIva, riga.IdAnagrafica);
        }

        /// <summary>
        /// Effettua la chiusura delle scadenze per quanto riguarda le righe relative ai percenipienti
        /// </summary>
        private void EffettuaChiusuraScadenzePercipienti(PrimaNotaRigaContabileBase riga, ChiusuraScadenzeOutput result, List<RigaScadenza> scadenzeGiaPresenti)
        {
            // Four company-contribution accumulators, filled by CalcolaContributiAziendaInpsInail
            // through ref parameters.
            decimal contributiInps;

            decimal contributiInail;

            decimal contributiEnasarco;

            decimal contributiEnpals;


            // They start at zero so the calculation adds to known values.
            contributiInps = 0;
            contributiInail = 0;
            contributiEnasarco = 0;
            contributiEnpals = 0;

            // The section comes from the closures of this row's scadenza that have a nonzero
            // Irpef, Inps, Inail or Enasarco VB amount. The sum of Dare minus Avere VB picks Dare
            // when it is zero or more, and Avere otherwise. For example, Dare 100 and Avere 30
            // give 70, so Dare.
            var SezContab = this.Entity.ScadenzeChiusura.Where(a => a.IdScadenza == riga.IdScadenza && (a.ImportoIrpefVB != 0 || a.ImportoInpsVB != 0 || a.ImportoInailVB != 0 || a.ImportoEnasarcoVB != 0)).Sum(b => b.ImportoDareVB - b.ImportoAvereVB) >= 0 ? Enum.TipoSezioneContabile.Dare : Enum.TipoSezioneContabile.Avere;

            // The contributions are computed for this row id in the section chosen above, so the
            // section must be known first.
            CalcolaContributiAziendaInpsInail(SezContab, result.ScadenzeEDI.Chiusure, riga.IdRiga, ref contributiInps, ref contributiInail, ref contributiEnasarco, ref contributiEnpals);


            var codDivisa = "";
            Cambio cambioDivisa = null;
            // The row's own currency and rate are used only in a contabile prima nota with
            // currency per row. Otherwise the document's currency and rate apply.
            if (Entity.TipoPrimaNotaContDoc == Enum.TipoPrimaNotaContabileDoc.Contabile && Entity.Impostazioni.DivisaSuRighe)
            {
                codDivisa = riga.CodiceDivisa;
                cambioDivisa = riga.CambioEDI;
            }
            else
            {
                codDivisa = Entity.Divisa;
                cambioDivisa = Entity.CambioEDI;
            }


            // The entity builds the payment rows from the withholding totals and their per-closure
            // breakdowns, the contributions, the currency and the row's identifiers. The already
            // present scadenze are passed along.
            Entity.ImpostaRighePagamento(SezContab, result.TotaleIrpef, result.TotaleIrpefVB, result.TotaleEnasarco, result.TotaleEnasarcoVB, result.TotaleInps, result.TotaleInpsVB, result.TotaleInail, result.TotaleInailVB,
                result.TotaliChiusureIrpef, result.TotaliChiusureEnasarco,
                contributiInps, contributiInail, contributiEnasarco, contributiEnpals,
                codDivisa, cambioDivisa,
                riga.IdAnagrafica, riga.IdScadenza, riga.IdRiga, result.Partita, result.Commento, scadenzeGiaPresenti);
        }

        private void ImpostaRigaGirocontoSplitPayment(List<RigaScadenza> Chiusure, bool passivo, ref decimal totaleImposta,
            ref decimal totaleImpostaVB)
        {
            // Passive closings call the overload that takes the passivo flag. Active ones call the
            // two-argument overload.
            Scadenziario.SplitPayment splitPayment = passivo ? Scadenziario.AlbeTorScadenze.GetTotaleImposta(this.cz.AlbeTor, Chiusure, passivo) :
                Scadenziario.AlbeTorScadenze.GetTotaleImposta(this.cz.AlbeTor, Chiusure);

            // With a null result the ref totals keep the values they came in with.
            if (splitPayment != null)
            {
                totaleImposta = splitPayment.TotaleImposta;
                totaleImpostaVB = splitPayment.TotaleImpostaVB;
            }
        }

        /// <summary>
        /// Imposta le scadenze come manuali o automatiche nell'entità
        /// </summary>
        private void ImpostaScadenzeManuali()
        {
            // The payment condition is locked while scadenze are manual, and it is emptied so that
            // no automatic schedule is derived from it.
            this.CondizionePagamento.IsReadOnly = this.Entity.ScadenzeManuali;
            if (this.Entity.ScadenzeManuali)
            {
                this.Entity.CondizionePagamento = string.Empty;
            }
        }

        /// <summary>
        /// Evento che renderizza le condizioni di pagamento disabilitate nel caso siano su riga contabile
        /// </summary>
        private void RigheContabili_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // The row is obtained with an as cast and then used to set the anagrafica type for the
            // current position.
            PrimaNotaRigaContabileBase riga = arg.CurrentItem as PrimaNotaRigaContabileBase;
            ImpostaTipoAnagrafica(riga);

            // Only in partite management with a free-registration causale are the row's Dare and
            // Avere re-proposed. Totals are recalculated after both so they include the new
            // amounts.
            if (this.Entity.TipoRegistroIva == Enum.TipoRegistro.GestionePartite && this.Entity.CausaleEDI.RegistrazioneLibera)
            {
                this.Entity.SettaImportoDare(riga);
                this.Entity.SettaImportoAvere(riga);
                this.Entity.CalcolaTotali();

            }

        }

        /// <summary>
        /// Imposta il filtro del codice codice conto in silenzioso
        /// in base a tipo anagrafica e id anagrafica
        /// </summary>
        private void RigheContabili_InfoConto_BrowserFilter(BrowserFilterArg arg)
        {
            // Filters the account lookup on the row's anagrafica type.
            PrimaNotaRigaContabileBase riga = this.RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;

            // The pattern is assigned, which replaces any earlier one. Its words are the parameter
            // names added below, so each name must match the first DataParameter argument.
            arg.Filters.ForceWherePattern = "TipoCliFor AND IdAnagrafica";
            arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, (int)riga.TipoAnagrafica));


            // Rows with no anagrafica type see only entries with IdAnagrafica 0. Other rows see
            // only entries tied to an anagrafica.
            if (riga.TipoAnagrafica == Enum.TipoAnagraficaOperativa.Nessuna)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, 0));
            }
            else
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.NotEqual, 0));
            }

            // With validity dates enabled, an entry qualifies if its end of validity is on or
            // after the registration date, or if it has no end date. Both parameters point at the
            // FineValidita column.
            if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                // Here the pattern is never empty because the TipoCliFor clause was assigned
                // above, so the AND is always added.
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += " AND "; ;
                }

                arg.Filters.ForceWherePattern += "(DataFineValidita OR FineValiditaNulla) ";

                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", null, DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Imposta il filtro del codice conto se la prima nota è IVA, in base a tipo anagrafica e id anagrafica
        /// </summary>
        protected virtual void RigheContabili_Conto_BrowserFilter(BrowserFilterArg arg)
        {
            PrimaNotaRigaContabileBase riga = this.RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;

            // The clause is appended rather than assigned, and unlike the InfoConto filter there
            // is no IdAnagrafica condition.
            arg.Filters.ForceWherePattern += "TipoCliFor";
            arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, (int)riga.TipoAnagrafica));


            if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += " AND "; ;
                }
                // Same validity rule as the InfoConto filter. The parameter is named
                // FineValiditaData, and the pattern must use that name.
                arg.Filters.ForceWherePattern += "(FineValiditaData OR FineValiditaNulla) ";

                // These parameters name the STDPianoDeiConti table for the FineValidita column.
                arg.Filters.Add(new DataParameter("FineValiditaData", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, this.Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
            }
        }


        /// <summary>
        /// Imposta il filtro del codice locale in base a tipo anagrafica e id anagrafica
        /// </summary>
        private void RigheContabili_IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            PrimaNotaRigaContabileBase riga = this.RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;


            // When validity dates are off, the anagrafica lookup receives no extra filter.
            if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
            {

                // The pattern is assigned, replacing any earlier one, with only the validity
                // clause.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";

                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", null, DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Efffettua il controllo di ammissibilità o meno dei caratteri inseriti nella key del codice conto
        /// </summary>
        private void RigheContabili_InfoConto_BrowserStart(BrowserStartArg arg)
        {
            // Without a current row the method returns and leaves arg.Key as it was.
            PrimaNotaRigaContabileBase riga = this.RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;

            if (riga == null)
            {
                return;
            }

            // Rows with no anagrafica type are checked against the account mask. Other rows must
            // contain a numeric anagrafica code.
            if (riga.TipoAnagrafica == Enum.TipoAnagraficaOperativa.Nessuna)
            {
                this.BrowserStartInfoConto(arg);
            }
            else
            {
                this.BrowserStartInfoContoAnagrafiche(arg);
            }


        }

        /// <summary>
        /// Efffettua il controllo di ammissibilità o meno dei caratteri inseriti nella key del codice conto se la prima nota è IVA
        /// </summary>
        private void RigheContabili_Conto_BrowserStart(BrowserStartArg arg)
        {

            // Any row type is checked against the account mask here. A current item that is not an
            // accounting row leaves the key untouched.
            if (!(this.RigheContabili.CurrentItem is PrimaNotaRigaContabileBase))
            {
                return;
            }

            this.BrowserStartInfoConto(arg);
        }


        /// <summary>
        /// Efffettua il controllo di ammissibilità o meno dei caratteri inseriti nella key del codice locale
        /// </summary>
        private void RigheContabili_IdAnagrafica_BrowserStart(BrowserStartArg arg)
        {
            // The anagrafica lookup always uses the numeric check.
            if (!(this.RigheContabili.CurrentItem is PrimaNotaRigaContabileBase))
            {
                return;
            }

            this.BrowserStartInfoContoAnagrafiche(arg);
        }

        private void BrowserStartInfoConto(BrowserStartArg arg)
        {
            try
            {
                // The typed text is validated as a prefix of the account mask.
                string tmp = arg.CurrentText;

                // Empty or blank text is still allowed to open the lookup, limited to digits.
                if (string.IsNullOrWhiteSpace(tmp))
                {
                    arg.Key = BrowserStartKey.InsertOnlyDigit;
                    return;
                }

                string mask = mMask;

                // Dots become the literal character p in both strings. In MaskedTextProvider masks
                // a dot is a culture-dependent decimal placeholder, while a literal forces a typed
                // separator to sit exactly where the mask has one.
                mask = mask.Replace(".", "p");
                tmp = tmp.Replace(".", "p");


                // Text longer than the mask can never match, so the lookup is aborted.
                if (tmp.Length > mask.Length)
                {
                    arg.Key = BrowserStartKey.AbortBrowserStart;
                    return;
                }
                // The mask is cut to the typed length so partial input is checked. With a mask of
                // 99.999, the text 12. is verified as 12p against 99p and passes.
                MaskedTextProvider provider = new MaskedTextProvider(mask.Substring(0, tmp.Length));

                bool res = provider.VerifyString(tmp);

                if (res)
                {
                    arg.Key = BrowserStartKey.InsertOnlyDigit;
                    return;
                }
                // Any character that does not fit its mask position aborts the lookup.
                arg.Key = BrowserStartKey.AbortBrowserStart;
            }
            catch (Exception ex)
            {
                // The arg reference, the mask and the typed text are attached to the exception as
                // debug data. throw; then rethrows it with its original stack.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("argc " + (arg == null ? "= null" : "!= null"));
                sb.AppendLine("mask " + (mMask == null ? "= null" : mMask));
                sb.AppendLine("valDigitato " + (arg.CurrentText == null ? "= null" : arg.CurrentText));
                ex.AddDebugData(sb.ToString());
                throw;
            }
        }


        private void BrowserStartInfoContoAnagrafiche(BrowserStartArg arg)
        {
            string tmp = arg.CurrentText;

            // Unlike the account check, empty text aborts the lookup.
            if (string.IsNullOrWhiteSpace(tmp))
            {
                arg.Key = BrowserStartKey.AbortBrowserStart;
                return;
            }

            int anagError;

            // Text accepted by int.TryParse opens the lookup with any characters allowed. For
            // example, 123 is accepted and 12a aborts.
            if (int.TryParse(tmp, out anagError))
            {
                arg.Key = BrowserStartKey.InsertAnyChar;
                return;
            }

            arg.Key = BrowserStartKey.AbortBrowserStart;

        }

        /// <summary>
        /// Imposta l'esercizio contabile di registrazione
        /// </summary>
        private void ImpostaEsercizioRegistrazione()
        {
            //se l'esercizio è vuoto lo setta
            if ((this.Entity.EsercizioRegistrazioneEDI != null && this.Entity.EsercizioRegistrazioneEDI.IsValid) &&
                ((this.Entity.DataRegistrazione.CompareTo(this.Entity.EsercizioRegistrazioneEDI.DataInizio) >= 0) &&
                (this.Entity.DataRegistrazione.CompareTo(this.Entity.EsercizioRegistrazioneEDI.DataFine) <= 0)))
            {
                // The current fiscal year is kept when it is set, valid, and contains the
                // registration date, bounds included.
                return;
            }

            // Otherwise the fiscal year is looked up again from the registration date.
            this.Entity.SetEsercizioRegistrazione(Pellarex.Common.AlbeTorCommon.GetEsercizio(cz.AlbeTor,
                this.Entity.DataRegistrazione));
        }

        private void AggiornaDatiRigaContabile(PrimaNotaRigaContabileBase riga)
        {
            // With currency per row, a row without a currency takes the document's currency.
            if (this.Entity.Impostazioni.DivisaSuRighe &&
                string.IsNullOrEmpty(riga.CodiceDivisa))
            {
                riga.CodiceDivisa = this.Entity.Divisa;
            }
            // Dare and Avere are re-proposed unless the settings disable proposing the difference.
            if (!this.Entity.Impostazioni.NonProporreScostamento)
            {
                this.Entity.SettaImportoDare(riga);
                this.Entity.SettaImportoAvere(riga);
            }

            // Totals are recalculated after the amounts, then the intercompany rows are checked
            // against the updated data.
            this.Entity.CalcolaTotali();
            this.Entity.VerificaPresenzaRigheInfragruppo();

            // The negative-cash warning runs after totals so it sees the updated row.
            CheckSaldoCassaNeg(riga);

            // Rows that generate scadenze, and every row of a Documento prima nota, get a
            // placeholder partita.
            if (riga.GeneraScadenze || this.Entity.TipoPrimaNotaContDoc == Enum.TipoPrimaNotaContabileDoc.Documento)
            {
                riga.Partita = "Da Assegnare";
            }

            // The anagrafica type comes from the VAT register: Acquisti gives Fornitore, Vendite
            // gives Cliente, and any other register gives Nessuna.
            Enum.TipoAnagraficaOperativa tipoAnagrafica = Enum.TipoAnagraficaOperativa.Nessuna;

            switch (this.Entity.TipoRegistroIva)
            {
                case Enum.TipoRegistro.Acquisti:
                    tipoAnagrafica = Enum.TipoAnagraficaOperativa.Fornitore;
                    break;
                case Enum.TipoRegistro.Vendite:
                    tipoAnagrafica = Enum.TipoAnagraficaOperativa.Cliente;
                    break;
            }

            AggiornaInfoAnaliticheRigaCont(riga, tipoAnagrafica);

            // The first row and rows that already have a comment keep theirs. Only later rows with
            // an empty comment go through CopiaCommentoRiga.
            if (riga.NumeroRiga <= 1 || !string.IsNullOrWhiteSpace(riga.Commento))
            {
                return;
            }

            this.CopiaCommentoRiga(riga);
        }


        protected void AggiornaInfoAnaliticheRigaCont(PrimaNotaRigaContabileBase riga, Enum.TipoAnagraficaOperativa tipoAnagrafica = Enum.TipoAnagraficaOperativa.Nessuna)
        {
            // Analytic defaults apply only when both the row and the document generate a CDC
            // movement. Otherwise all four analytic fields are cleared.
            if (riga.GeneraMovimentoAnaliticoCDC
                && this.Entity.GeneraMovimentoCentroDiCosto)
            {
                string categoria = string.Empty;
                int idAnagrafica = 0;

                // The document's anagrafica category is read only when an anagrafica id is set and
                // the type is Cliente or Fornitore. An invalid anagrafica leaves the category
                // empty.
                if (this.Entity.IdAnagrafica != 0 && tipoAnagrafica != Enum.TipoAnagraficaOperativa.Nessuna)
                {
                    switch (tipoAnagrafica)
                    {
                        case Enum.TipoAnagraficaOperativa.Cliente:
                            AnagraficaCliente cliente = AlbeTorCommon.GetAnagraficaCliente(this.cz.AlbeTor, this.Entity.IdAnagrafica);
                            if (cliente.IsValid)
                                categoria = cliente.Categoria;
                            break;
                        case Enum.TipoAnagraficaOperativa.Fornitore:
                            AnagraficaFornitore fornitore = AlbeTorCommon.GetAnagraficaFornitore(this.cz.AlbeTor, 
                                this.Entity.IdAnagrafica);
                            if (fornitore.IsValid)
                                categoria = fornitore.Categoria;
                            break;
                    }
                }



                // On a customer or supplier row the lookup is not specialised by anagrafica: id 0
                // and an empty category are used. Any other row uses the document's anagrafica id.
                if (riga.TipoAnagrafica == Enum.TipoAnagraficaOperativa.Cliente ||
                    riga.TipoAnagrafica == Enum.TipoAnagraficaOperativa.Fornitore)
                {
                    idAnagrafica = 0;
                    categoria = string.Empty;
                }
                else
                    idAnagrafica = this.Entity.IdAnagrafica;

                // The default analytic account is resolved from the row's account, the anagrafica
                // type, the register, the category and the id chosen above.
                var dca = AlbeTorCommon.GetDefaultContoAnaliticoCDCPrimaNota(this.cz.AlbeTor, 
                    riga.CodiceConto, tipoAnagrafica, this.Entity.TipoRegistroIva, 
                    categoria, idAnagrafica);


                riga.ContoAnalitico = dca.Conto;
                riga.DescrizioneContoAnalitico = dca.Descrizione;

                // The default CDC and sottocentro are resolved from the row's account, the
                // document's CDC and sottocentro, and the commessa causale code.
                var deCdc = AlbeTorCommon.GetDefaultCDC(this.cz.AlbeTor, riga.CodiceConto, this.Entity.CentroDiCosto, 
                    this.Entity.SottocentroDiCosto, this.Entity.CodCausaleCommessa);

                riga.CentroDiCosto = deCdc.CentroDiCosto;
                riga.SottocentroDiCosto = deCdc.Sottocentro;
            }
            else
            {
                riga.ContoAnalitico = "";
                riga.DescrizioneContoAnalitico = "";
                riga.CentroDiCosto = "";
                riga.SottocentroDiCosto = "";
            }
        }

        /// <summary>
        /// Empty hook called when a later row has no comment. Derived managers can override it to
        /// fill the comment.
        /// </summary>
        protected virtual void CopiaCommentoRiga(PrimaNotaRigaContabileBase riga)
        {

        }
        /// <summary>
        /// Warns when a row on the company's cash account leaves the cash balance negative. The
        /// warning is only a message and does not block the row.
        /// </summary>
        private void CheckSaldoCassaNeg(PrimaNotaRigaContabileBase riga)
        {
            //Controllo relativo al saldo conto generalc
            string contoCassa = AlbeTorCommon.GetParametriAziendaContabili(this.cz.AlbeTor).ContoCassa;

            //Il controllo viene eseguito solo nel caso esista un conto cassa
            if (string.IsNullOrWhiteSpace(contoCassa))
            {
                // Without a configured cash account the check is skipped.
                return;
            }

            //controllo conto generale se è quello di cassa
            if (riga.CodiceConto == contoCassa)
            {
                //Non bado alla segnalazione di totale righe = 0, si potrebbe inserire
                //un documento che fa movimentato cassa e banca, la singola riga potrebbe essere 0
                if (this.SaldoCassaNeg(riga))
                {
                    // The warning is shown with an Attenzione title.
                    MessageList msgList = new MessageList();
                    msgList.Add(new MessageItem("Il saldo cassa è negativo"));
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msgList);
                }
            }
        }

        private void AggiornaFixing()
        {
            // Documents with linked closed scadenze keep their rates. The user is told why, and
            // nothing is changed.
            if (Entity.ChiusureCollegate)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Il documento ha delle scadenze chiuse. Non è possibile aggiornare il fixing"));
                return;
            }

            // With currency per row, the rows are grouped by currency and fixing pair. For
            // example, rows in EUR at 1 and two rows in USD at 1.08 give two pairs and so two
            // lookups.
            if (this.Entity.Impostazioni.DivisaSuRighe)
            {
                //Controllo la divisa e il cambio presenti nel documento con quelli del cambio giornaliero
                var divisaCambio = this.Entity.GetRigheContabili().GroupBy(a => new { a.CodiceDivisa, a.Fixing })
                .Select(b => new { b.First().CodiceDivisa, b.First().Fixing });

                bool cambioDiverso = false;

                foreach (var el in divisaCambio.ToList())
                {
                    // Each pair is compared with the daily rate for the date returned by
                    // GetDataCambio. The first difference ends the loop.
                    if (AlbeTorCommon.GetCambio(this.cz.AlbeTor, el.CodiceDivisa, GetDataCambio()).Fixing != el.Fixing)
                    {
                        cambioDiverso = true;
                        break;
                    }
                }

                if (cambioDiverso)
                {
                    //Controllo il cambio se la gestione automatica è disabilitata
                    if (!this.Entity.GestioneAutomaticaDate)
                    {
                        // With automatic date management off, the user must confirm before the
                        // rates are replaced and the counter-values recalculated. With it on, they
                        // are replaced without asking.
                        if (this.ClientCommand.ShowUserMessage(new TextItem("Il cambio di almeno una delle righe è diverso dal cambio memorizzato nei cambi giornalieri.\n" +
                            "Si desidera modificarlo ed effetture il ricalcolo dei controvalori?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                        {
                            // The parameterless overload is used to realign the per-row rates.
                            this.ImpostaInfoDivisa();
                        }
                    }
                    else
                    {
                        this.ImpostaInfoDivisa();
                    }
                }

            }
            else
            {
                // Without currency per row there is a single comparison, between the document's
                // rate and the daily rate for its currency.
                Cambio cambio = AlbeTorCommon.GetCambio(this.cz.AlbeTor, this.Entity.Divisa, this.GetDataCambio());
                if (cambio.Fixing != this.Entity.CambioEDI.Fixing)
                {
                    if (!this.Entity.GestioneAutomaticaDate)
                    {
                        if (this.ClientCommand.ShowUserMessage(new TextItem("Il cambio del documento è diverso dal cambio memorizzato nei cambi giornalieri.\nSi desidera modificare il valore ed effetture il ricalcolo dei controvalori?"), UserMessageButton.YesNo) ==
                                                                UserMessageResult.Yes)
                        {
                            // The fetched daily rate is passed so the document takes exactly that
                            // fixing.
                            this.ImpostaInfoDivisa(cambio);
                        }
                    }
                    else
                    {
                        this.ImpostaInfoDivisa(cambio);
                    }
                }
            }
        }

        protected void ImpostaAbilitazioneCondizionePagamento()
        {
            // Without a causale both fields stay editable.
            if (this.Entity.CausaleEDI != null)
            {
                // && binds before ||. The payment condition is locked by linked closings, by a
                // partite causale on ClienteFornitore, or by manual scadenze.
                this.CondizionePagamento.IsReadOnly = this.Entity.ChiusureCollegate || this.Entity.CausaleEDI.TipoRegistro == Enum.TipoRegistro.GestionePartite && this.Entity.CausaleEDI.TipoAnagrafica == Enum.TipoAnagraficaOperativa.ClienteFornitore || this.Entity.ScadenzeManuali;
                // The manual-scadenze flag is locked when the causale has no accounting operation,
                // in the same partite and ClienteFornitore case, or when closings are linked.
                this.ScadenzeManuali.IsReadOnly = this.Entity.CausaleEDI.Operazione == Enum.OperazioneContabile.Nessuna || (this.Entity.CausaleEDI.TipoRegistro == Enum.TipoRegistro.GestionePartite && this.Entity.CausaleEDI.TipoAnagrafica == Enum.TipoAnagraficaOperativa.ClienteFornitore) || this.Entity.ChiusureCollegate;
            }
            else
            {
                this.CondizionePagamento.IsReadOnly = false;
                this.ScadenzeManuali.IsReadOnly = false;
            }
        }

        protected void ImpostaAbilitazioneAnalitica()
        {
            // Commessa is editable only when the document generates a commessa movement.
            this.Commessa.IsReadOnly = (!Entity.GeneraMovimentoCommessa);

            // Without an analytic causale all commessa and CDC fields are cleared. This happens
            // before the read-only states below, so Sottocommessa and SottocentroDiCosto then
            // lock.
            if (string.IsNullOrEmpty(Entity.CodCausaleCommessa))
            {
                Entity.Commessa = string.Empty;
                Entity.Sottocommessa = string.Empty;
                Entity.CentroDiCosto = string.Empty;
                Entity.SottocentroDiCosto = string.Empty;
                Entity.DettagliCdc = false;
            }

            // Sottocommessa requires a commessa.
            this.Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

            // CDC details are locked when no CDC movement is generated or when analytic entries
            // follow general ledger entries.
            this.DettagliCdc.IsReadOnly = (this.Entity.GeneraMovimentoCentroDiCosto == false) || this.Entity.Impostazioni.ANASegueCOGE;

            // The condition reduces to locking unless a CDC movement is generated and DettagliCdc
            // is set.
            this.CentroDiCosto.IsReadOnly =
                !this.Entity.GeneraMovimentoCentroDiCosto ||
                (this.Entity.GeneraMovimentoCentroDiCosto
                && this.Entity.DettagliCdc == false);

            // Sottocentro follows the lock on CentroDiCosto and also requires a CDC code.
            this.SottocentroDiCosto.IsReadOnly = this.CentroDiCosto.IsReadOnly
                                                 || string.IsNullOrWhiteSpace(this.Entity.CentroDiCosto);
        }

        protected void AggiornaInfoRigaContabile()
        {
            foreach (PrimaNotaRigaContabileBase riga in this.Entity.GetRigheContabili())
            {
                // Each row's account information is reloaded from its account, anagrafica type and
                // id, the competence date and the registration date.
                riga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.cz.AlbeTor,
                    riga.CodiceConto, riga.TipoAnagrafica, riga.IdAnagrafica, this.Entity.DataCompetenzaContabile, this.Entity.DataRegistrazione));
            }

            // The intercompany check runs once, after every row has been refreshed.
            this.Entity.VerificaPresenzaRigheInfragruppo();
        }
    }
}
