/*
 * Builds the automatic contra-entry rows of a prima nota, and stores the data that other code
 * passes in on this partial entity. The split-payment giroconto and the two withholding-tax
 * (ritenuta d'acconto attiva) rows are posted in the currency and fixing held in Divisa and
 * Fixing, so SetCambio must run before them. The setter methods store exchange, exercises,
 * scadenze, provvigioni and analytic movements. The Aggiorna and Delete methods remove analytic
 * lines that are linked to accounting rows no longer flagged to generate them.
 * GeneraParametriBlackList gathers header and current-row data into a parameter object, and
 * SetCausaleAnalitica picks default commessa and cost-centre values from the analytic causale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;
using Pellarex.Enum;
using Pellarex.Intrastat;


namespace Pellarex.Contabilita
{
	public abstract partial class PrimaNotaEntity : DocumentoEntityBase
    {

        /// <summary>
        /// Aggiunge la riga di giroconto automatico per Split Payment, con l'imposta in valore assoluto
        /// nella sezione contabile indicata.
        /// </summary>
        /// <param name="totaleImposta">Totale valore dell'imposta</param>
        /// <param name="totaleImpostaVB">Totale valore dell'imposta in VB</param>
        /// <param name="tipoSezioneContabile">Tipo sezione contabile</param>
        /// <param name="codiceConto">Codice del conto</param>
        /// <param name="idCliFor">Codice del cliente o del fornitore</param>
        public void ImpostaGirocontoSplitPayment(decimal totaleImposta, decimal totaleImpostaVB, TipoSezioneContabile tipoSezioneContabile, string codiceConto, int idCliFor)
        {
            // Gestione SplitPayment
            if (idCliFor == 0)
            {
                // A zero tax in both currency and VB adds no row. Any non-zero amount, even in one
                // currency only, adds one.
                if (totaleImposta != 0 || totaleImpostaVB != 0)
                {
                    // The sign of the input is dropped, so the section argument alone decides the
                    // side. For example, -22 with Dare gives 22 in the first amount pair.
                    totaleImposta = Math.Abs(totaleImposta);
                    totaleImpostaVB = Math.Abs(totaleImpostaVB);

                    // Dare puts the tax in the first pair of amount arguments. Any other section
                    // puts it in the second pair.
                    if (tipoSezioneContabile == TipoSezioneContabile.Dare)
                    {
                        // When idCliFor is 0, the row is added with anagrafica 0.
                        AggiungiRigaSplitPayment(totaleImposta, totaleImpostaVB, 0, 0, TipoRigaPrimaNota.Contropartita, codiceConto, $"{new TextItem("Giroconto automatico per Split Payment")}", 0);
                    }
                    else
                    {
                        AggiungiRigaSplitPayment(0, 0, totaleImposta, totaleImpostaVB, TipoRigaPrimaNota.Contropartita, codiceConto, $"{new TextItem("Giroconto automatico per Split Payment")}", 0);
                    }
                }
            }
            else
            {
                // Same as the branch above, except that the client or supplier id is passed
                // through to the new row.
                if (totaleImposta != 0 || totaleImpostaVB != 0)
                {
                    totaleImposta = Math.Abs(totaleImposta);
                    totaleImpostaVB = Math.Abs(totaleImpostaVB);

                    if (tipoSezioneContabile == TipoSezioneContabile.Dare)
                    {
                        AggiungiRigaSplitPayment(totaleImposta, totaleImpostaVB, 0, 0, TipoRigaPrimaNota.Contropartita, codiceConto, $"{new TextItem("Giroconto automatico per Split Payment")}", idCliFor);
                    }
                    else
                    {
                        AggiungiRigaSplitPayment(0, 0, totaleImposta, totaleImpostaVB, TipoRigaPrimaNota.Contropartita, codiceConto, $"{new TextItem("Giroconto automatico per Split Payment")}", idCliFor);
                    }
                }
            }
        }

        /// <summary>
        /// Always appends two new rows and never looks for existing ones, so calling it twice adds
        /// four rows. The pair balances: the da-accertare account takes the IRPEF total in Avere,
        /// and the accertata account takes the same total in Dare.
        /// </summary>
        public void ImpostaRigheRitenutaAccontoAttiva(decimal totaleIrpef, decimal totaleIrpefVB)
        {
            string CodRitenutaDaAccertare = string.Empty;
            // The account code comes from the settings. If that setting is blank, the row is still
            // added with that blank code.
            CodRitenutaDaAccertare = Impostazioni.CodRitenutaAccontoAttivaDaAccertare;

            // riga che movimenta il conto della ritenuta da accertare
            var rigaDaAccertare = (PrimaNotaRigaContabileBase)GetRigheContabili().CreateRow();
            rigaDaAccertare.IdPrimaNota = IdPrimaNota;
            rigaDaAccertare.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaDaAccertare.CodiceConto = CodRitenutaDaAccertare;
            rigaDaAccertare.TipoAnagrafica = TipoAnagraficaOperativa.ClienteFornitore;
            // Anagrafica type is ClienteFornitore with id 0, so the row is not tied to a specific
            // client or supplier.
            rigaDaAccertare.IdAnagrafica = 0;
            // Currency and fixing are copied from the header, so SetCambio or an equivalent
            // assignment must have run first.
            rigaDaAccertare.CodiceDivisa = Divisa;
            rigaDaAccertare.Fixing = Fixing;
            rigaDaAccertare.ImportoDare = 0;
            rigaDaAccertare.ImportoDareVB = 0;
            // The da-accertare account is credited with the full withholding amount in both
            // currencies.
            rigaDaAccertare.ImportoAvere = totaleIrpef;
            rigaDaAccertare.ImportoAvereVB = totaleIrpefVB;
            rigaDaAccertare.Commento = "Giroconto Ritenuta d'Acconto da Accertare";
            rigaDaAccertare.Partita = "";

            GetRigheContabili().Add(rigaDaAccertare);

            // Riga che movimenta il conto della ritenuta accertata
            var rigaAccertata = (PrimaNotaRigaContabileBase)GetRigheContabili().CreateRow();
            string codRitenutaAccertata = string.Empty;

            codRitenutaAccertata = Impostazioni.CodRitenutaAccontoAttivaAccertata;

            rigaAccertata.IdPrimaNota = IdPrimaNota;
            rigaAccertata.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaAccertata.CodiceConto = codRitenutaAccertata;
            rigaAccertata.TipoAnagrafica = TipoAnagraficaOperativa.ClienteFornitore;
            rigaAccertata.IdAnagrafica = 0;
            rigaAccertata.CodiceDivisa = Divisa;
            rigaAccertata.Fixing = Fixing;
            // The accertata account is debited with the same amounts, closing the giroconto.
            rigaAccertata.ImportoDare = totaleIrpef;
            rigaAccertata.ImportoDareVB = totaleIrpefVB;
            rigaAccertata.ImportoAvere = 0;
            rigaAccertata.ImportoAvereVB = 0;
            rigaAccertata.Commento = "Giroconto Ritenuta d'Acconto Accertata";
            rigaAccertata.Partita = "";

            GetRigheContabili().Add(rigaAccertata);
        }

        /// <summary>
        /// Reuses existing rows where possible. Run the two helpers in this order; each first
        /// searches the current rows for its own account in the header currency and overwrites the
        /// match, so repeated calls update the pair instead of appending new rows.
        /// </summary>
        public void ImpostaRigheRitenutaAccontoAttiva(decimal totaleIrpef, decimal totaleIrpefVB, TipoSezioneContabile sezioneContabile)
        {
            CreaRigaContabileRitenutaDaAccertare(totaleIrpef, totaleIrpefVB, sezioneContabile);
            CreaRigaContabileRitenutaAccertata(totaleIrpef, totaleIrpefVB, sezioneContabile);
        }

        /// <summary>
        /// For Avere the row's Avere is set to the negated total. For Dare the row's Dare is set to
        /// the positive total. Example: totaleIrpef 100 with Avere gives ImportoAvere -100; with
        /// Dare it gives ImportoDare 100.
        /// </summary>
        private void CreaRigaContabileRitenutaAccertata(decimal totaleIrpef, decimal totaleIrpefVB, TipoSezioneContabile sezioneContabile)
        {
            // Riga che movimenta il conto della ritenuta accertata
            var rigaContabileAccertata = (PrimaNotaRigaContabileBase)GetRigheContabili().CreateRow();
            var contoRitenutaAccertata = Impostazioni.CodRitenutaAccontoAttivaAccertata;
            // The search looks for a non-zero amount on the same side that will be written below.
            // A row written by an earlier call with a non-zero total is therefore found again, but
            // a row left at zero is not, and a later call adds another row.
            if (sezioneContabile == TipoSezioneContabile.Avere)
            {
                rigaContabileAccertata = GetRigheContabili()
                    .Where(r => r.CodiceConto == contoRitenutaAccertata && r.CodiceDivisa == Divisa && r.ImportoAvere != 0)
                    .FirstOrDefault();
            }
            else
            {
                rigaContabileAccertata = GetRigheContabili()
                    .Where(r => r.CodiceConto == contoRitenutaAccertata && r.CodiceDivisa == Divisa && r.ImportoDare != 0)
                    .FirstOrDefault();
            }

            // No matching row is found, so a new one is created and added to the collection before
            // its fields are filled in.
            if (rigaContabileAccertata == null)
            {
                rigaContabileAccertata = (PrimaNotaRigaContabileBase)GetRigheContabili().CreateRow();
                GetRigheContabili().Add(rigaContabileAccertata);
            }

            // Common fields are set before the amounts, and they also overwrite IdPrimaNota,
            // account and currency on a reused row.
            ImpostaCampiRitenutaAccontoAttiva(contoRitenutaAccertata, rigaContabileAccertata);

            if (sezioneContabile == TipoSezioneContabile.Avere)
            {
                rigaContabileAccertata.ImportoDare = 0;
                rigaContabileAccertata.ImportoDareVB = 0;
                // The amounts are negated, so a positive totaleIrpef ends up as a negative Avere
                // value.
                rigaContabileAccertata.ImportoAvere = totaleIrpef * -1;
                rigaContabileAccertata.ImportoAvereVB = totaleIrpefVB * -1;
            }
            else
            {
                rigaContabileAccertata.ImportoDare = totaleIrpef;
                rigaContabileAccertata.ImportoDareVB = totaleIrpefVB;
                rigaContabileAccertata.ImportoAvere = 0;
                rigaContabileAccertata.ImportoAvereVB = 0;
            }

            rigaContabileAccertata.Commento = "Giroconto Ritenuta d'Acconto Accertata";
        }

        /// <summary>
        /// Mirrors CreaRigaContabileRitenutaAccertata with the sides swapped. For Dare the
        /// da-accertare row gets the positive total in Avere. For Avere it gets the negated total
        /// in Dare. Example: 100 with Avere gives ImportoDare -100.
        /// </summary>
        private void CreaRigaContabileRitenutaDaAccertare(decimal totaleIrpef, decimal totaleIrpefVB, TipoSezioneContabile sezioneContabile)
        {
            PrimaNotaRigaContabileBase rigaContabileDaAccertare;
            var contoRitenutaDaAccertare = Impostazioni.CodRitenutaAccontoAttivaDaAccertare;
            // The section chosen here selects the side searched, which matches the side written
            // below. Dare looks for an existing non-zero Avere row, and any other section looks
            // for a non-zero Dare row.
            if (sezioneContabile == TipoSezioneContabile.Dare)
            {
                // Riga che movimenta il conto della ritenuta da accertare
                rigaContabileDaAccertare = GetRigheContabili()
                    .Where(r => r.CodiceConto == contoRitenutaDaAccertare && r.CodiceDivisa == Divisa && r.ImportoAvere != 0)
                    .FirstOrDefault();
            }
            else
            {
                rigaContabileDaAccertare = GetRigheContabili()
                    .Where(r => r.CodiceConto == contoRitenutaDaAccertare && r.CodiceDivisa == Divisa && r.ImportoDare != 0)
                    .FirstOrDefault();
            }

            if (rigaContabileDaAccertare == null)
            {
                rigaContabileDaAccertare = (PrimaNotaRigaContabileBase)GetRigheContabili().CreateRow();
                GetRigheContabili().Add(rigaContabileDaAccertare);
            }

            ImpostaCampiRitenutaAccontoAttiva(contoRitenutaDaAccertare, rigaContabileDaAccertare);

            // Both sides are written every time, so a reused row loses any amount it held on the
            // side not being set.
            if (sezioneContabile == TipoSezioneContabile.Dare)
            {
                rigaContabileDaAccertare.ImportoDare = 0;
                rigaContabileDaAccertare.ImportoDareVB = 0;
                rigaContabileDaAccertare.ImportoAvere = totaleIrpef;
                rigaContabileDaAccertare.ImportoAvereVB = totaleIrpefVB;
            }
            else
            {
                rigaContabileDaAccertare.ImportoDare = totaleIrpef * -1;
                rigaContabileDaAccertare.ImportoDareVB = totaleIrpefVB * -1;
                rigaContabileDaAccertare.ImportoAvere = 0;
                rigaContabileDaAccertare.ImportoAvereVB = 0;
            }

            rigaContabileDaAccertare.Commento = "Giroconto Ritenuta d'Acconto da Accertare";
        }

        /// <summary>
        /// Sets the fields shared by both withholding rows and leaves amounts and Commento to the
        /// caller. The row always gets anagrafica type ClienteFornitore with id 0, the header
        /// currency and fixing, and an empty Partita.
        /// </summary>
        private void ImpostaCampiRitenutaAccontoAttiva(string conto, PrimaNotaRigaContabileBase rigaContabile)
        {
            rigaContabile.IdPrimaNota = IdPrimaNota;
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.CodiceConto = conto;
            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.ClienteFornitore;
            rigaContabile.IdAnagrafica = 0;
            rigaContabile.CodiceDivisa = Divisa;
            rigaContabile.Fixing = Fixing;
            rigaContabile.Partita = string.Empty;
        }

        public void SetNumerazioneDocumento(NumerazioneDocumento numerazione)
        {
            NumerazioneDocumentoEDI = numerazione;
        }

        /// <summary>
        /// Besides storing the exchange object, it copies its document currency and fixing into the
        /// header. Rows built afterwards, and the currency filter used when looking up withholding
        /// rows, therefore depend on this call.
        /// </summary>
        public void SetCambio(Cambio cambio)
        {
            CambioEDI = cambio;
            Divisa = CambioEDI.ValutaDocumento.Divisa;
            Fixing = CambioEDI.Fixing;
        }

        public void SetEsercizioContabile(Esercizio esercizio)
        {
            EsercizioContabileEDI = esercizio;
        }
        public void SetEsercizioDataApplicazione(Esercizio esercizio)
        {
            EsercizioDataApplicazioneEDI = esercizio;
        }

        public void SetEsercizioRegistrazione(Esercizio esercizio)
        {
            EsercizioRegistrazioneEDI = esercizio;
        }

        public void SetScadenze(Scadenze scadenzeEDI)
        {
            // If both lists are missing, both lists are reset to empty. Otherwise the rows of each
            // present list are added to the current lists rather than replacing them.
            if (scadenzeEDI.Aperture == null && scadenzeEDI.Chiusure == null)
            {
                // Fresh empty lists replace the current ones. This is also how both collections
                // become non-null before CollegaScadenzeARighe reads them.
                ScadenzeApertura = new List<RigaScadenza>();
                ScadenzeChiusura = new List<RigaScadenza>();
            }
            else
            {
                if (scadenzeEDI.Aperture != null)
                {
                    AggiungiNuovaScadenza(scadenzeEDI.Aperture, ScadenzeApertura);
                }
                if (scadenzeEDI.Chiusure != null)
                {
                    AggiungiNuovaScadenza(scadenzeEDI.Chiusure, ScadenzeChiusura);
                }
            }
        }

        /// <summary>
        /// The lists are filled first and then linked, because CollegaScadenzeARighe searches the
        /// updated ScadenzeApertura and ScadenzeChiusura for the current row.
        /// </summary>
        public void SetScadenze(Scadenze scadenzeEDI, PrimaNotaRigaContabileBase current)
        {
            SetScadenze(scadenzeEDI);
            CollegaScadenzeARighe(current);
        }

        public void SetScadenzeProvvigioni(List<RigaScadenzaProvvigione> scadenzaProvvigione)
        {
            ScadenzaProvvigioniEDI = scadenzaProvvigione;
        }

        public void SetContiPercipientiDaScadenza(List<ContiPercipientiDaScadenze> contiPercipientiDaScadenze)
        {
            ContiPercipientiDaScadenzeEDI = contiPercipientiDaScadenze;
        }

        public List<ContiPercipientiDaScadenze> GetContiPercipientiDaScadenze() => ContiPercipientiDaScadenzeEDI;

        /// <summary>
        /// Collects the header data and, when given, the current row into a parameter object. A
        /// null rigaCorrente is accepted: the row id is then left unset and the header anagrafica
        /// is used.
        /// </summary>
        public ParametriGenerazioneBlackList GeneraParametriBlackList(PrimaNotaRigaContabileBase rigaCorrente)
        {
            var parametri = new ParametriGenerazioneBlackList();
            parametri.IdDocumento = IdDocumento;
            parametri.DataRegistrazione = DataRegistrazione;
            parametri.SegnoIVA = CausaleEDI.SegnoIVA;
            parametri.TipoDocumento = TipoDocumento;
            parametri.TipoRegistro = TipoRegistro;
            parametri.CodCausale = CausaleContabile;
            parametri.datiFiscalitaAgevolata = DatiFiscalitaAgevolata;
            if (rigaCorrente != null)
            {
                parametri.IdRigaContabile = rigaCorrente.IdRiga;
            }

            parametri.EntityState = EntityState;
            // The row's anagrafica is used only when the header has none (id 0) and a row is
            // available. In every other case the header id is kept.
            if (IdAnagrafica == 0 && rigaCorrente != null)
            {
                // Questo serve per differenziare le anagrafiche con lo stesso id di tabelle diverse (clienti e
                // fornitori).
                parametri.IdAnagrafica = rigaCorrente.IdAnagrafica;
            }
            else
            {
                // per le prime note solitamente non ci sono righe vendite/acquisti, quindi l'anagrafica corretta
                // è quella indicata nell'ultima interrogazione della stampa.
                parametri.IdAnagrafica = IdAnagrafica;
            }

            parametri.RigheDocumento = GetRigheDocumentoBL();
            // Outside the Documento register, the operation is passive only for Acquisti. Only
            // active operations get the excluded taxable amounts, computed with true for goods and
            // false for services.
            if (TipoRegistro != TipoRegistro.Documento)
            {
                parametri.OperazionePassiva = TipoRegistro == TipoRegistro.Acquisti;
                if (!parametri.OperazionePassiva)
                {
                    parametri.ImponibileRigheBeniEscluse = CalcolaImportoRigheBLEscluse(true);
                    parametri.ImponibileRigheServiziEscluse = CalcolaImportoRigheBLEscluse(false);
                }
            }
            else if (rigaCorrente != null)
            {
                // In the Documento register, with a current row, the passive flag comes from
                // whether that row's anagrafica is a Fornitore. Without a row it keeps its default
                // value.
                var righeFiscalitaAgevolata = GetRigheContabili().Where(r => r.FiscalitaAgevolata);
                if (righeFiscalitaAgevolata != null)
                {
                    parametri.OperazionePassiva = rigaCorrente.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore;
                }
            }

            return parametri;
        }

        /// <summary>
        /// Metodo per la verifica di esistenza di una riga contabile infragruppo e impostazione del flag Infragruppo
        /// della prima nota.
        /// </summary>
        /// <remarks>Il metodo come prima cosa verifica che ci sia la licenza di attivazione del modulo Gruppo Commerciale,
        /// se non c'è la licenza è inutile verificare se ci sono righe infragruppo</remarks>
        public void VerificaPresenzaRigheInfragruppo()
        {
            // The conditions are evaluated left to right and stop at the first false one, so the
            // row scan runs only when the module is licensed and the setting is on. The flag is
            // only ever set to true here; an existing true value is never cleared.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) &&
                Impostazioni.GestisciPrimeNoteInfragruppo && EsistonoRigheInfragruppo())
            {
                Infragruppo = true;
            }
        }

        public void SetMovimentoAnaliticoCom(MovimentoAnaliticoCom movimentoAnaliticoCom)
        {
            mMovimentoAnaliticoCom = movimentoAnaliticoCom;
        }

        /// <summary>
        /// For every accounting row that no longer generates a commessa movement, it removes the
        /// analytic lines linked to it. A null message list is passed, so no message is produced.
        /// </summary>
        public void AggiornaMovimentoCommessa()
        {
            foreach (PrimaNotaRigaContabileBase contabileBase in this.GetRigheContabili().Where(r => !r.GeneraMovimentoAnaliticoCom))
            {
                if (GetMovimentoAnaliticoCom() != null && contabileBase.HasRigheComCollegate(this.GetMovimentoAnaliticoCom()))
                {
                    DeleteRigheMovimentoAnaliticoCom(contabileBase, null);
                }
            }
        }

        public void DeleteRigheMovimentoAnaliticoCom(PrimaNotaRigaContabileBase rigaContabile, MessageList messageList)
        {
            // ToList takes a snapshot before removing items, since removing from the collection
            // while enumerating it directly would throw. This method reads mMovimentoAnaliticoCom
            // directly, so the field must be set.
            foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaCollegata in mMovimentoAnaliticoCom.Righe.Where(r => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga).ToList())
            {
                mMovimentoAnaliticoCom.Righe.Remove(rigaCollegata);
            }

            // Se il movimento analitico per commessa non ha più righe collegate lo si può eliminare
            if (mMovimentoAnaliticoCom.Righe.Where(r => r.State != Pellarex.EstroAF.EntityState.Deleted).Count() == 0)
            {
                // The header id is recorded only if it is already saved (id above 0) and no other
                // id is pending deletion, so an earlier pending id is never overwritten.
                if (mMovimentoAnaliticoCom.Testa.IdMovCommessa > 0 && IdMovCommessaDaCancellare == 0)
                    IdMovCommessaDaCancellare = mMovimentoAnaliticoCom.Testa.IdMovCommessa;
                // Detaching the movement means later calls to this method, which read the field
                // directly, need a new movement to be set first.
                SetMovimentoAnaliticoCom(null);
            }

            // Callers that pass a list get a confirmation message. The message is added even when
            // no line was linked.
            messageList?.Add(new MessageItem("Le righe del movimento analitico per Commessa collegate sono state eliminate"));
        }

        public void SetMovimentoAnaliticoCdcDettagli(MovimentoAnaliticoCdc movimentoAnaliticoCdc)
        {
            mMovimentoAnaliticoCdcDettagli = movimentoAnaliticoCdc;
        }

        /// <summary>
        /// Same flow as AggiornaMovimentoCommessa, applied to cost-centre detail lines of rows that
        /// no longer generate a CDC movement.
        /// </summary>
        public void AggiornaMovimentoCdcDettagli()
        {
            foreach (PrimaNotaRigaContabileBase contabileBase in this.GetRigheContabili().Where(r => !r.GeneraMovimentoAnaliticoCDC))
            {
                if (GetMovimentoAnaliticoCdc() != null && contabileBase.HasRigheCdcDettagliCollegate(this.GetMovimentoAnaliticoCdc()))
                {
                    DeleteRigheMovimentoAnaliticoCdcDettagli(contabileBase, null);
                }
            }
        }

        public void DeleteRigheMovimentoAnaliticoCdcDettagli(PrimaNotaRigaContabileBase rigaContabile, MessageList messageList)
        {
            // The snapshot avoids changing the collection during enumeration. The method
            // dereferences mMovimentoAnaliticoCdcDettagli, which must not be null.
            foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaCollegata in mMovimentoAnaliticoCdcDettagli.Righe.Where(r => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga).ToList())
            {
                mMovimentoAnaliticoCdcDettagli.Righe.Remove(rigaCollegata);
            }

            // Se il movimento analitico di Cdc a dettagli non ha più righe collegate lo si può eliminare
            if (mMovimentoAnaliticoCdcDettagli.Righe.Where(r => r.State != Pellarex.EstroAF.EntityState.Deleted).Count() == 0)
            {
                // As with commessa, only a saved header id is queued for deletion, and only if no
                // other id is already pending.
                if (mMovimentoAnaliticoCdcDettagli.Testa.IdMovCDC > 0 && IdMovCdcDettagliDaCancellare == 0)
                    IdMovCdcDettagliDaCancellare = mMovimentoAnaliticoCdcDettagli.Testa.IdMovCDC;
                SetMovimentoAnaliticoCdcDettagli(null);
            }

            messageList?.Add(new MessageItem("Le righe del movimento analitico per Centri di costo a dettagli sono state eliminate"));
        }

        /// <summary>
        /// Imposta i dati di default della testata per commessa e centri di costo a dettagli
        /// </summary>
        public virtual void SetDatiDefaultAnalitica()
        {
            // Defaults apply only to newly added entities. An existing entity keeps its current
            // values.
            if (EntityState == CardEntityState.Added)
            {
                // Cost-centre defaults are copied only when cost-centre detail analytics is
                // enabled. The commessa defaults below are copied in any case.
                if (Impostazioni.AttivaDettagliAnaliticaCdC)
                {
                    CentroDiCosto = Impostazioni.CentroDiCosto;
                    SottocentroDiCosto = Impostazioni.SottocentroDiCosto;
                    DettagliCdc = Impostazioni.AttivaDettagliAnaliticaCdC;
                }

                Commessa = Impostazioni.Commessa;
                Sottocommessa = Impostazioni.Sottocommessa;
            }
        }

        /// <summary>
        /// An empty causale code forces the reparto type to Nessuno. With Nessuno, only the
        /// Entrambi setting can match below, so the commessa and centre defaults are cleared unless
        /// the setting is Entrambi.
        /// </summary>
        public virtual void SetCausaleAnalitica(CausaleMovimentoAnalitico causaleAnalitica)
        {
            GeneraMovimentoCentroDiCosto = causaleAnalitica.GeneraMovimentoCentroDiCosto;
            GeneraMovimentoCommessa = causaleAnalitica.GeneraMovimentoCommessa;
            if (string.IsNullOrWhiteSpace(causaleAnalitica.CodCausale))
            {
                TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
            }
            else
            {
                TipoRipartoCausaleAnalitica = causaleAnalitica.TipoRipartizione;
            }

            // Commessa and cost-centre fields are changed only when a commessa causale code is
            // present. Otherwise they keep whatever they held.
            if (!string.IsNullOrWhiteSpace(CodCausaleCommessa))
            {
                if (GeneraMovimentoCommessa)
                {
                    // The default commessa is applied when the setting covers both types, or when
                    // it matches the causale type. Example: setting Costi with a Ricavo causale
                    // clears both fields.
                    if (this.Impostazioni.TipoRipartoCommessa == TipoRipartoCdcCom.Entrambi ||
                        (this.Impostazioni.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi &&
                        this.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo) ||
                        (this.Impostazioni.TipoRipartoCommessa == TipoRipartoCdcCom.Costi &&
                        this.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo))
                    {
                        Commessa = this.Impostazioni.Commessa;
                        Sottocommessa = this.Impostazioni.Sottocommessa;
                    }
                    else
                    {
                        Commessa = string.Empty;
                        Sottocommessa = string.Empty;
                    }
                }
                else
                {
                    Commessa = string.Empty;
                    Sottocommessa = string.Empty;
                }

                // The CDC defaults need both the causale flag and the detail-analytics setting.
                if (GeneraMovimentoCentroDiCosto && Impostazioni.AttivaDettagliAnaliticaCdC)
                {
                    if (this.Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Entrambi ||
                        (this.Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Ricavi &&
                        this.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo) ||
                        (this.Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Costi &&
                        this.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo))
                    {
                        CentroDiCosto = this.Impostazioni.CentroDiCosto;
                        SottocentroDiCosto = this.Impostazioni.SottocentroDiCosto;
                        DettagliCdc = Impostazioni.AttivaDettagliAnaliticaCdC;
                    }
                    else
                    {
                        // A reparto mismatch clears centre and subcentre but leaves DettagliCdc as
                        // it was. The branch below also resets DettagliCdc to false.
                        CentroDiCosto = string.Empty;
                        SottocentroDiCosto = string.Empty;
                    }
                }
                else
                {
                    CentroDiCosto = string.Empty;
                    SottocentroDiCosto = string.Empty;
                    DettagliCdc = false;
                }
            }
        }

        public void SetFiscalitaAgevolata(DatiFiscalitaAgevolata datiFiscalita)
        {
            DatiFiscalitaAgevolata = datiFiscalita;
        }

        /// <summary>
        /// The row's own exchange object is used, not the header's. Both VB amounts and the fixing
        /// are recalculated from the current Dare and Avere values.
        /// </summary>
        public void CalcolaCambioRigaContabile(PrimaNotaRigaContabileBase rigaContabile)
        {
            rigaContabile.ImportoDareVB = rigaContabile.CambioEDI.ControvaloreVB(rigaContabile.ImportoDare);
            rigaContabile.ImportoAvereVB = rigaContabile.CambioEDI.ControvaloreVB(rigaContabile.ImportoAvere);
            rigaContabile.Fixing = rigaContabile.CambioEDI.Fixing;
        }

        /// <summary>
        /// Picks the cash-fund account in order of priority. ContoCassaAlbo wins when it is not
        /// blank. Otherwise the parcel rows of the relevant cash type are examined: if any uses
        /// CodiceCompensi, that code is returned; if none does, the first row's account is
        /// returned; if there are no such rows, CodiceCompensi is returned.
        /// </summary>
        private string GetCodiceContoCassa()
        {
            if (!string.IsNullOrWhiteSpace(GetDatiParcelle().ContoCassaAlbo))
                return GetDatiParcelle().ContoCassaAlbo;

            string codiceCassa = string.Empty;
            // The CassaSoggIva flag chooses the row type examined: CassaPrev when it is set,
            // CassaProf when it is not.
            if (GetDatiParcelle().CassaSoggIva)
            {
                List<RigaParcellaEntity> cassaIVA = GetDatiParcelle().Righe.Where(a => a.TipoRiga == TipoRigaParcella.CassaPrev).ToList();
                if (cassaIVA.Count > 0)
                {
                    // Example: CassaPrev rows with accounts A and B, and CodiceCompensi equal to
                    // B, return B. If CodiceCompensi were C, the result would be A, the first
                    // row's account.
                    if (cassaIVA.Where(r => r.CodiceConto == GetDatiParcelle().CodiceCompensi).ToList().Count > 0)
                    {
                        codiceCassa = GetDatiParcelle().CodiceCompensi;
                    }
                    else codiceCassa = cassaIVA[0].CodiceConto;
                }
                else
                    codiceCassa = GetDatiParcelle().CodiceCompensi;
            }
            else
            {

                List<RigaParcellaEntity> cassa = GetDatiParcelle().Righe.Where(a => a.TipoRiga == TipoRigaParcella.CassaProf).ToList();                
                if (cassa.Count > 0)
                {
                    if (cassa.Where(r => r.CodiceConto == GetDatiParcelle().CodiceCompensi).ToList().Count > 0)
                        codiceCassa = GetDatiParcelle().CodiceCompensi;
                    else codiceCassa = cassa[0].CodiceConto;
                }
                else
                    codiceCassa = GetDatiParcelle().CodiceCompensi;
            }
            return codiceCassa;
        }

        /// <summary>
        /// Links the row to a scadenza with the same IdRiga. An apertura match takes precedence
        /// over a chiusura match. With no match, the row's IdScadenza and link type are left
        /// unchanged.
        /// </summary>
        private void CollegaScadenzeARighe(PrimaNotaRigaContabileBase rigaContabileCorrente)
        {
            var rigaApertura = ScadenzeApertura.FirstOrDefault(a => a.IdRiga == rigaContabileCorrente.IdRiga);

            if (rigaApertura == null)
            {
                // The chiusura list is searched only when no apertura matches, so a row present in
                // both lists is linked as Apertura.
                var rigaChiusura = ScadenzeChiusura.FirstOrDefault(a => a.IdRiga == rigaContabileCorrente.IdRiga);
                if (rigaChiusura != null)
                {
                    rigaContabileCorrente.IdScadenza = rigaChiusura.IdScadenza;
                    rigaContabileCorrente.TipoScadenzaCollegata = TipoRata.Chiusura;
                }
            }
            else
            {
                rigaContabileCorrente.IdScadenza = rigaApertura.IdScadenza;
                rigaContabileCorrente.TipoScadenzaCollegata = TipoRata.Apertura;
            }
        }       
    }
}
