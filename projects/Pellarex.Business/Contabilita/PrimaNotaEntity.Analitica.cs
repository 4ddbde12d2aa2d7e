/*
 * Holds the validation checks, the handling of linked analytic movements, the accrual/deferral
 * definitions and the numbering assignment for a prima nota. The validation methods do not throw:
 * each appends MessageItem entries to the MessageList it is given, and some then call a
 * VBScriptWrapper hook with the method's own name. The linked cost-centre movements are kept in
 * mMovimentiAnaliticiCDC, a master/slave list whose heads and rows are joined by IdRelation.
 * Deleting a head queues its positive IdMovCDC in MovimentiAnaliticiCDCDaCancellare, and the field
 * is set back to null once no head is left. The Genera... methods build parameter objects from
 * header fields, settings and the accounting rows flagged for generation.
 * AssegnaInformazioniNumerazione spreads the number, protocol, reference and partita to the
 * header, the accounting rows and the opening scadenze.
 */
using CommonEntity;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Tutti i dati della Prima Nota 
    /// </summary>
    public abstract partial class PrimaNotaEntity : DocumentoEntityBase
    {
        /// <summary>
        /// Check dati obbligatori.
        /// </summary>
        /// <param name="result">Il risultato delle validazioni</param>
        protected virtual void CheckDatiObbligatori(MessageList result)
        {
            // The rule flags each accounting row whose CodiceConto is null, empty or whitespace.
            // The message names the side and amount: a row with ImportoDare 0 and ImportoAvere 150
            // is reported as "Avere" with "150.00", formatted with the current culture's decimal
            // separator.
            RowValidations validations = new RowValidations();
            validations.Add(new RowValidation<PrimaNotaRigaContabileBase>()
            {
                Predicate = row => string.IsNullOrWhiteSpace(row.CodiceConto),
                Message = (row, pos) => new MessageItem("Riga: {0} Importo {1}: {2} - Codice conto assente", -1, MessageType.Error, pos,
                                                            row.ImportoDare != 0 ? "Dare" : "Avere",
                                                            row.ImportoDare != 0 ? row.ImportoDare.ToString("0.00") : row.ImportoAvere.ToString("0.00"))
            });

            // Every row from GetRigheContabili is run through the rules, and the rows that match
            // add their messages to result.
            GetRigheContabili().CheckValidationRules(validations, result);

            // The script hook runs after the built-in rule and gets the same list, so it can add
            // more messages; when no wrapper is set, nothing else runs.
            this.VBScriptWrapper?.Invoke("CheckDatiObbligatori", result);
        }

        /// <summary>
        /// Completa i dati in testa al documento
        /// </summary>
        protected virtual void CompletaDatiMancantiTestaDocumento()
        {
            // The base class does nothing here except call the script hook, if a wrapper is set.
            this.VBScriptWrapper?.Invoke("CompletaDatiMancantiTestaDocumento");
        }

        /// <summary>
        /// Check congruenza delle date di testa
        /// </summary>
        /// <param name="result">Il risultato delle validazioni</param>
        protected virtual void CheckCongruenzaDateTesta(MessageList result)
        {
            // The comparison only runs when a document date is present. A document date later than
            // the registration date is an error, and equal dates pass: a document dated the 10th
            // and registered on the 9th fails.
            if (!DBHelper.IsNullDate(DataDocumento))
            {
                if (DataDocumento.CompareTo(DataRegistrazione) > 0)
                {
                    result.Add(new MessageItem("La data del documento non è compatibile con la data di registrazione", -1, nameof(DataDocumento), MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Check esercizio in questione.
        /// </summary>
        /// <param name="result">Il risultato delle validazioni</param>
        protected virtual void CheckEsercizioCompetenza(MessageList result)
        {
            // Because of the else-if, at most one message is added, and a closed financial year
            // takes precedence over closed accounting.
            if (EsercizioContabileEDI.EsercizioChiuso)
            {
                result.Add(new MessageItem("Data di competenza in un esercizio già chiuso", -1, MessageType.Error));
            }
            else if (EsercizioContabileEDI.ContabilitaChiusa)
            {
                result.Add(new MessageItem("Data di competenza in un esercizio con contabilità già chiusa", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Check quadratura totali carichi/scarichi
        /// </summary>
        /// <param name="result">Il risultato delle validazioni</param>
        protected virtual void CheckQuadraturaContabile(MessageList result)
        {
            // The net of dare minus avere over the VB amounts must be exactly zero, with no
            // tolerance. Dare 100.00 against avere 99.99 gives 0.01 and raises the error.
            decimal totaleNetto = GetRigheContabili().Sum(a => a.ImportoDareVB - a.ImportoAvereVB);
            if (totaleNetto != 0)
            {
                result.Add(new MessageItem("Totale dare diverso dal totale avere. Verificare la quadratura della prima nota", -1, MessageType.Error));
            }

            // The second balance check uses ImportoDare/ImportoAvere rather than the VB amounts.
            // It runs only when currency is not handled per row and the document is in a foreign
            // currency.
            if (Impostazioni.DivisaSuRighe == false)
            {
                if (DocumentoInDivisa)
                {
                    decimal totaleNettoValuta = GetRigheContabili().Sum(a => a.ImportoDare - a.ImportoAvere);
                    if (totaleNettoValuta != 0)
                    {
                        result.Add(new MessageItem("Totale dare valuta diverso dal totale avere valuta. Verificare la quadratura della prima nota in valuta", -1, MessageType.Error));
                    }
                }
            }
        }

        /// <summary>
        /// Check tipo conto.
        /// </summary>
        /// <param name="messageList">Il risultato delle validazioni</param>
        private void CheckTipoConto(MessageList messageList)
        {
            // Flags each row whose NotSottoconto is true and reports its position and account
            // code. This check is private and has no script hook.
            RowValidations validations = new RowValidations();
            validations.Add(new RowValidation<PrimaNotaRigaContabileBase>()
            {
                Predicate = a => a.NotSottoconto,
                Message = (row, pos) => new MessageItem("Riga: {0} Conto {1}: tipo diverso da Sottoconto", -1, MessageType.Error, pos, row.CodiceConto)
            });

            GetRigheContabili().CheckValidationRules(validations, messageList);
        }


        /// <summary>
        /// Restituisce le righe del documento per la Bene/Locazione.
        /// </summary>
        /// <returns>una lista con le righe del documento</returns> 
        protected virtual List<ParametriGenerazioneBLRiga> GetRigheDocumentoBL()
        {
            // The base implementation returns a single row with an empty CodIva and zero taxable
            // and tax amounts; derived classes override it to supply real rows.
            ParametriGenerazioneBLRiga riga = new ParametriGenerazioneBLRiga()
            {
                CodIva = string.Empty,
                ImponibileVB = 0,
                ImpostaVB = 0,
            };

            return new List<ParametriGenerazioneBLRiga>() { riga }.ToList();
        }

        /// <summary>
        /// Calcola l'importo delle righe da escludere
        /// </summary>
        /// <param name="beni">Dati dei beni o locazione</param>
        /// <returns>l'importo calcolato</returns>
        protected virtual decimal CalcolaImportoRigheBLEscluse(bool beni)
        {
            // The base implementation excludes nothing, whatever the value of beni.
            return 0;
        }

        /// <summary>
        /// Restituisce le testate dei movimenti analitici per np legati da una specifica riga contabile
        /// </summary>
        /// <param name="idRigaContabile">identificativo della riga contabile</param>
        /// <returns>la lista delle teste dei movimenti analitici per CdC collegati</returns>
        public IEnumerable<TestaMovimentoAnaliticoCdcCollegatoEntity> GetTesteMovimentiAnaliticiCdcCollegati(int idRigaContabile)
        {
            // With no linked movements set, an empty list is returned instead of null, so callers
            // can enumerate the result without a check. The Where result is lazy, so it reflects
            // Master as it stands when the caller enumerates it.
            if (mMovimentiAnaliticiCDC != null)
            {
                return mMovimentiAnaliticiCDC.Master.Where(t => t.IdRigaContabile == idRigaContabile);
            }
            else
            {
                IEnumerable<TestaMovimentoAnaliticoCdcCollegatoEntity> lista = new List<TestaMovimentoAnaliticoCdcCollegatoEntity>();
                return lista;
            }
        }

        /// <summary>
        /// Setta le righe dei Ratei/Risconti
        /// </summary>
        /// <param name="righeDefinizioneRateiRisconti">Righe dei ratei/risconti</param>
        public void SetRateiRisconti(List<RigaDefinizioneRateiRisconti> righeDefinizioneRateiRisconti)
        {
            // The list reference is stored as given, so later changes made by the caller to that
            // list show up in the entity.
            RigheDefinizioneRateiRisconti = righeDefinizioneRateiRisconti;
        }

        /// <summary>
        /// Setta i movimenti analitici per CdC collegati.
        /// </summary>
        /// <param name="movimentiAnaliticiCDC">i movimenti analitici per CdC collegati</param>
        public void SetMovimentiAnaliticiCDC(ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentiAnaliticiCDC)
        {
            // Passing null is allowed; the delete methods use null to mean that no linked
            // movements are left.
            mMovimentiAnaliticiCDC = movimentiAnaliticiCDC;
        }

        /// <summary>
        /// Restituisce i movimenti analitici per CdC collegati.
        /// </summary>
        /// <returns>i movimenti analitici per CdC collegati</returns>
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> GetMovimentiAnaliticiCDC()
        {
            return mMovimentiAnaliticiCDC;
        }

        /// <summary>
        /// Restituisce il movimento analitico per commessa.
        /// </summary>
        /// <returns>il movimento analitico per commessa</returns>
        public MovimentoAnaliticoCom GetMovimentoAnaliticoCom()
        {
            // Can be null; AggiornaDateMovimentoAnalitico checks for this before touching the
            // movement.
            return mMovimentoAnaliticoCom;
        }

        /// <summary>
        /// Restituisce il movimento con dettaglio analitico per CdC.
        /// </summary>
        /// <returns>il movimento con dettaglio analitico per CdC</returns>
        public MovimentoAnaliticoCdc GetMovimentoAnaliticoCdc()
        {
            return mMovimentoAnaliticoCdcDettagli;
        }

        /// <summary>
        /// Resituisce i dati della parcella.
        /// </summary>
        /// <returns>i dati della parcella</returns>
        public DatiParcelle GetDatiParcelle()
        {
            return mDatiParcelle;
        }

        /// <summary>
        /// elimina il movimento analitico di CdC
        /// </summary>
        /// <param name="idRigaContabile">identificativo della riga contabile</param>
        /// <param name="messageList">messaggio in risposta dal server</param>
        public void DeleteMovimentoAnaliticoCDC(int idRigaContabile, MessageList messageList)
        {
            if (this.mMovimentiAnaliticiCDC != null)
            {
                // The matching heads are copied with ToList first, because each call to the
                // overload removes its head from Master. Enumerating the live query instead would
                // change the collection while it is being read.
                foreach (TestaMovimentoAnaliticoCdcCollegatoEntity t in mMovimentiAnaliticiCDC.Master.Where(t => t.IdRigaContabile == idRigaContabile).ToList())
                {
                    DeleteMovimentoAnaliticoCDC(t);
                }
            }

            // The overload already resets to null when it removes the last head. This repeat also
            // covers the case where no head matched but Master was already empty.
            if (this.mMovimentiAnaliticiCDC != null && mMovimentiAnaliticiCDC.Master.Count() == 0)
            {
                SetMovimentiAnaliticiCDC(null);
            }

            // The warning is added whenever a list is passed, even if nothing matched
            // idRigaContabile. Passing null suppresses it.
            if (messageList != null)
            {
                messageList.Add(new MessageItem("Modificando tale impostazione i movimenti analitici per Centri di Costo collegati verranno eliminati al salvataggio", -1, Pellarex.EstroAF.MessageType.Warning));
            }
        }

        /// <summary>
        /// elimina la testata del movimenti analitici di CdC
        /// </summary>
        /// <param name="testa">testata del movimento</param>
        public void DeleteMovimentoAnaliticoCDC(TestaMovimentoAnaliticoCdcCollegatoEntity testa)
        {
            // Only heads with a positive IdMovCDC are queued for deletion; heads with zero or less
            // are just dropped from memory.
            if (testa.IdMovCDC > 0)
            {
                this.MovimentiAnaliticiCDCDaCancellare.Add(testa.IdMovCDC);
            }

            if (this.mMovimentiAnaliticiCDC != null)
            {
                // The head is removed first, then every slave row that shares its IdRelation. The
                // rows are taken from UnfilteredSlave and copied with ToList before removal.
                mMovimentiAnaliticiCDC.Master.Remove(testa);

                foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in mMovimentiAnaliticiCDC.UnfilteredSlave.Where(r => r.IdRelation == testa.IdRelation).ToList())
                {
                    mMovimentiAnaliticiCDC.UnfilteredSlave.Remove(riga);
                }
            }

            // Once the last head is gone, the field goes back to null, so GetMovimentiAnaliticiCDC
            // returns null and GetTesteMovimentiAnaliticiCdcCollegati returns an empty list.
            if (this.mMovimentiAnaliticiCDC != null && mMovimentiAnaliticiCDC.Master.Count() == 0)
            {
                SetMovimentiAnaliticiCDC(null);
            }
        }

        /// <summary>
        /// Elimina la riga dei ratei/risconti
        /// </summary>
        /// <param name="idRiga">Identificativo della riga dei ratei/risconti</param>
        public void DeleteRigheRateiRisconti(int idRiga)
        {
            // First removes every definition tied to the given accounting row id, then renumbers
            // the rest from their accounting rows. For example, if the definition for row id 9 had
            // NumeroRiga 3 and that row is now numbered 2, it takes 2. Each remaining definition
            // must match an accounting row by IdRiga, otherwise FirstOrDefault returns null and
            // reading NumeroRiga throws.
            RigheDefinizioneRateiRisconti.RemoveAll(r => r.IdRigaContabile == idRiga);
            foreach (RigaDefinizioneRateiRisconti riga in RigheDefinizioneRateiRisconti)
            {
                riga.NumeroRiga = this.GetRigheContabili().FirstOrDefault(r => r.IdRiga == riga.IdRigaContabile).NumeroRiga;
            }
        }

        /// <summary>
        /// elimina tutte le righe dei ratei/risconti
        /// </summary>
        public void DeleteRigheRateiRisconti()
        {
            // Assigns a new empty list instead of clearing the current one, so any other holder of
            // the old list keeps its contents.
            SetRateiRisconti(new List<RigaDefinizioneRateiRisconti>());
        }

        /// <summary>
        /// Genera i sorgenti dei ratei/risconti
        /// </summary>
        /// <returns>la classe per la generazione dei ratei/risconti</returns>
        public ParametriDefinizioneRateiRisconti GeneraParametriRateiRisconti()
        {
            // The header fields are copied first, then the subclass hook SetParametriAnagrafiche
            // adds registry data; the base hook is empty.
            ParametriDefinizioneRateiRisconti passaggioParametri = new ParametriDefinizioneRateiRisconti();
            passaggioParametri.IdPrimaNota = IdPrimaNota;
            passaggioParametri.TipoDocumento = TipoDocumento;
            passaggioParametri.NumeroDocumento = NumeroDocumento;
            SetParametriAnagrafiche(passaggioParametri);

            // Hands over the entity's own definitions list by reference, not a copy.
            passaggioParametri.RigheDefinizioneRateiRisconti = RigheDefinizioneRateiRisconti;
            passaggioParametri.DataCompetenza = DataCompetenzaContabile;
            passaggioParametri.DataDocumento = DataDocumento;
            // Only rows flagged GeneraRateiRisconti become defaults. ImportoVB adds both sides, so
            // a row with dare 0 and avere 200 gives 200.
            passaggioParametri.ParametriRigheContabiliDefault = this.GetRigheContabili().Where(r => r.GeneraRateiRisconti).Select(r => new ParametriDefinizioneRateiRiscontiDettagli
            {
                CodContoContropartita = r.CodiceConto,
                NumeroGiorniRateiRisconti = r.NumeroGiorniRateiRisconti,
                ImportoVB = r.ImportoAvereVB + r.ImportoDareVB,
                NumeroRigaContabile = r.NumeroRiga,
                IdRigaContabile = r.IdRiga,
                DescrizioneContropartita = r.Descrizione
            }).ToList();

            return passaggioParametri;
        }

        /// <summary>
        /// Setta i parametri delle anagrafiche per la generazione dei ratei/risconti.
        /// </summary>
        /// <param name="parametri">i parametri per la generazione dei ratei/risconti</param>
        protected virtual void SetParametriAnagrafiche(ParametriDefinizioneRateiRisconti parametri)
        {
        }

        /// <summary>
        /// Genera i sorgenti dei movimenti analitici per commessa
        /// </summary>
        /// <returns>la classe per la generazione dei movimenti analitici per commessa</returns>
        public virtual ParametriMovimentiAnaliticiComEntity GeneraParametriMovimentoAnaliticoCom()
        {
            // Builds the input for generating the job analytic movement from the header, the
            // settings and the current movement. It does not change the entity.
            ParametriMovimentiAnaliticiComEntity passaggioParametri = new ParametriMovimentiAnaliticiComEntity();

            passaggioParametri.IdDocumento = this.IdPrimaNota;
            passaggioParametri.TipoDocumento = this.TipoDocumento;

            passaggioParametri.DataRegistrazione = this.DataRegistrazione;
            passaggioParametri.DataCompetenza = this.DataCompetenzaContabile;

            passaggioParametri.CodCausaleCommessa = this.CodCausaleCommessa;
            passaggioParametri.Commessa = this.Commessa;
            passaggioParametri.Sottocommessa = this.Sottocommessa;

            // Passes the current job movement reference, which may be null.
            passaggioParametri.MovimentoAnaliticoCom = mMovimentoAnaliticoCom;
            passaggioParametri.TipoPianoContiAnalitica = this.Impostazioni.TipoPianoContiAnalitica;
            passaggioParametri.ForzaContoAnaliticoSeNonValorizzatoCom = this.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCom;
            passaggioParametri.TipoRegistro = this.TipoRegistroIva;

            // Default rows come only from the accounting rows flagged GeneraMovimentoAnaliticoCom,
            // turned into defaults by CreateDefaultRigheContabiliPerCom.
            passaggioParametri.DefaultRighe = this.CreateDefaultRigheContabiliPerCom(this.GetRigheContabili().Where(r => r.GeneraMovimentoAnaliticoCom));
            passaggioParametri.CausaleContabile = this.CausaleEDI;
            // OnlyBrowsing is true exactly when EntityState is None.
            passaggioParametri.OnlyBrowsing = this.EntityState == CardEntityState.None;
            // Carries the NumeroRiga of the first CliFor row, or 0 when there is none. With CliFor
            // rows numbered 1 and 4, it passes 1.
            if (GetRigheContabili().Where(r => r.TipoRiga == TipoRigaPrimaNota.CliFor).FirstOrDefault() != null)
            {
                passaggioParametri.NrRigaContabileCliFor = GetRigheContabili().Where(r => r.TipoRiga == TipoRigaPrimaNota.CliFor).FirstOrDefault().NumeroRiga;
            }
            else
            {
                passaggioParametri.NrRigaContabileCliFor = 0;
            }

            return passaggioParametri;
        }

        /// <summary>
        /// Setta i dati della parcella.
        /// </summary>
        /// <param name="datiParcelle">i dati della parcella</param>
        public void SetDatiParcelle(DatiParcelle datiParcelle)
        {
            mDatiParcelle = datiParcelle;
        }

        /// <summary>
        /// Genera i sorgenti dei movimenti analitici per CdC
        /// </summary>
        /// <returns>la classe per la generazione dei movimenti analitici per CdC</returns>
        public virtual ParametriMovimentiAnaliticiCDCEntity GeneraParametriMovimentiAnaliticiCDC()
        {
            // The cost-centre version also carries the family type, the Rettifica flag, the
            // ANASegueCOGE setting, the linked movements list, the detailed CdC movement and the
            // linked document type.
            ParametriMovimentiAnaliticiCDCEntity passaggioParametri = new ParametriMovimentiAnaliticiCDCEntity();

            passaggioParametri.IdDocumento = this.IdPrimaNota;
            passaggioParametri.TipoDocumento = this.TipoDocumento;

            passaggioParametri.TipoFamiglia = this.TipoFamiglia;
            passaggioParametri.OnlyBrowsing = this.EntityState == CardEntityState.None;

            passaggioParametri.DataRegistrazione = this.DataRegistrazione;
            passaggioParametri.DataCompetenza = this.DataCompetenzaContabile;

            passaggioParametri.CentroDiCosto = this.CentroDiCosto;
            passaggioParametri.SottocentroDiCosto = this.SottocentroDiCosto;

            passaggioParametri.AttivaDettagliAnaliticaCdC = this.DettagliCdc;

            passaggioParametri.MovimentiAnaliticiCDC = mMovimentiAnaliticiCDC;
            passaggioParametri.TipoPianoContiAnalitica = this.Impostazioni.TipoPianoContiAnalitica;
            passaggioParametri.ForzaContoAnaliticoSeNonValorizzatoCdc = this.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCdc;
            passaggioParametri.Rettifica = this.Rettifica;

            passaggioParametri.MovimentoAnaliticoDettagliatoCDC = mMovimentoAnaliticoCdcDettagli;
            // CausaleAnalitica is filled from CodCausaleCommessa, the same field used as
            // CodCausaleCommessa in the job parameters.
            passaggioParametri.CausaleAnalitica = this.CodCausaleCommessa;
            passaggioParametri.TipoRegistro = this.TipoRegistroIva;
            // Default rows come only from the accounting rows flagged GeneraMovimentoAnaliticoCDC.
            passaggioParametri.DefaultRighe = this.CreateDefaultRigheContabiliPerCdc(this.GetRigheContabili().Where(r => r.GeneraMovimentoAnaliticoCDC));
            passaggioParametri.CausaleContabile = this.CausaleEDI;
            passaggioParametri.ANASegueCOGE = this.Impostazioni.ANASegueCOGE;

            passaggioParametri.TipoDocumentoCollegato = TipoDocumentoCollegato;

            // Same rule as for the job movement: the first CliFor row's number, or 0 when there is
            // none.
            if (GetRigheContabili().Where(r => r.TipoRiga == TipoRigaPrimaNota.CliFor).FirstOrDefault() != null)
            {
                passaggioParametri.NrRigaContabileCliFor = GetRigheContabili().Where(r => r.TipoRiga == TipoRigaPrimaNota.CliFor).FirstOrDefault().NumeroRiga;
            }
            else
            {
                passaggioParametri.NrRigaContabileCliFor = 0;
            }

            return passaggioParametri;
        }

        /// <summary>
        /// Rimuove le scadenze.
        /// </summary>
        /// <param name="scadenzeDaPulire">le scadenze da pulire</param>
        /// <param name="idScadenza">l'identificativo della scadenza</param>
        public void RimuoviScadenze(List<RigaScadenza> scadenzeDaPulire, int idScadenza)
        {
            // Changes the list passed in, removing every scadenza with a matching IdScadenza. The
            // entity's own fields are not touched, and the list must not be null.
            if (scadenzeDaPulire.Count > 0)
            {
                scadenzeDaPulire.RemoveAll(a => a.IdScadenza == idScadenza);
            }
        }

        /// <summary>
        /// Set dei valori originari del documento.
        /// </summary>
        public void SetValoriOriginari()
        {
            // Records the registration year, sezionale and document type into ValoriOriginari. The
            // exercise code is only written when EsercizioContabileEDI is set, otherwise its old
            // value stays.
            this.ValoriOriginari.OldAnnoRegistrazione = this.DataRegistrazione.Year;
            this.ValoriOriginari.OldSezionale = this.SezionaleIva;
            this.ValoriOriginari.OldTipoDocumento = this.TipoDocumento;
            if (this.EsercizioContabileEDI != null)
            {
                this.ValoriOriginari.OldCodiceEsercizio = this.EsercizioContabileEDI.CodiceEsercizio;
            }
        }

        /// <summary>
        /// Aggiorna le date sui movimenti analitici se non hanno vita propria
        /// </summary>
        public void AggiornaDateMovimentoAnalitico()
        {
            // Movements flagged MovimentoManuale keep their own dates. The others take the
            // document's registration and competence dates on the head, and the competence date on
            // every row.
            if (GetMovimentoAnaliticoCom() != null && !GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
            {
                GetMovimentoAnaliticoCom().Testa.DataRegistrazione = this.DataRegistrazione;
                GetMovimentoAnaliticoCom().Testa.DataCompetenza = this.DataCompetenzaContabile;
                GetMovimentoAnaliticoCom().Righe.ToList().ForEach(r => r.DataCompetenza = this.DataCompetenzaContabile);
            }

            if (GetMovimentoAnaliticoCdc() != null && !GetMovimentoAnaliticoCdc().Testa.MovimentoManuale)
            {
                GetMovimentoAnaliticoCdc().Testa.DataRegistrazione = this.DataRegistrazione;
                GetMovimentoAnaliticoCdc().Testa.DataCompetenza = this.DataCompetenzaContabile;
                GetMovimentoAnaliticoCdc().Righe.ToList().ForEach(r => r.DataCompetenza = this.DataCompetenzaContabile);
            }

            // The same rule applies to each linked cost-centre head. Its slave rows are found by
            // IdRelation in UnfilteredSlave.
            if (GetMovimentiAnaliticiCDC() != null)
            {
                foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in GetMovimentiAnaliticiCDC().Master)
                {
                    if (!testa.MovimentoManuale)
                    {
                        testa.DataRegistrazione = this.DataRegistrazione;
                        testa.DataCompetenza = this.DataCompetenzaContabile;
                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.IdRelation == testa.IdRelation))
                        {
                            riga.DataCompetenza = this.DataCompetenzaContabile;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assegna le informazioni sulla numerazione del documento (se il protocollo è pieno non le modifica)
        /// </summary>
        /// <param name="numerazione">Numerzaione del documento</param>
        /// <param name="forzaAggiornamentoControlli">true per forzare l'aggiornamento</param>
        public void AssegnaInformazioniNumerazione(NumerazioneDocumento numerazione, bool forzaAggiornamentoControlli)
        {
            // Passes an empty number, so the call always takes the branch driven by the
            // numerazione argument.
            AssegnaInformazioniNumerazione(numerazione, forzaAggiornamentoControlli, string.Empty);
        }

        /// <summary>
        /// Assegna le informazioni sulla numerazione del documento (se il protocollo è pieno non le modifica)
        /// </summary>
        /// <param name="numerazione">Numerzaione del documento</param>
        /// <param name="forzaAggiornamentoControlli">true per forzare l'aggiornamento</param>
        public void AssegnaInformazioniNumerazione(NumerazioneDocumento numerazione, bool forzaAggiornamentoControlli, string numeroDocumento)
        {
            // This branch works on NumerazioneDocumentoEDI, not on the numerazione argument. For
            // Fatture and Corrispettivi the given number is formatted and used. For every other
            // registry the current NumeroDocumento is kept, and the given number is ignored.
            if (!string.IsNullOrWhiteSpace(numeroDocumento))
            {
                string numero = this.NumeroDocumento;
                if (this.TipoRegistro == TipoRegistro.Fatture || this.TipoRegistro == TipoRegistro.Corrispettivi)
                {
                    numero = this.NumerazioneDocumentoEDI.FormattaNumeroDocumento(numeroDocumento);
                }
                this.NumeroDocumentoModificato = true;
                this.NumeroDocumento = numero;
                this.NumerazioneDocumentoEDI.NumeroCompleto = numero;
                // UltimoNumero is read back from the numbering after NumeroCompleto has been set,
                // and Protocollo copies that value.
                this.NumerazioneDocumentoEDI.UltimoNumero = this.NumerazioneDocumentoEDI.GetUltimoNumero();
                this.Protocollo = this.NumerazioneDocumentoEDI.UltimoNumero;
                this.Riferimento = this.NumerazioneDocumentoEDI.GetRiferimento(this.DataRegistrazione, this.TipoDocumento, this.TipoRegistro, this.CodiceNumerazione);
                this.NumerazioneDocumentoEDI.Riferimento = this.Riferimento;
                // The new partita is computed here. The old partita in NumerazioneDocumentoEDI is
                // only overwritten at the end of the block, so the comparisons in between still
                // use the old value.
                string partita = this.NumerazioneDocumentoEDI.GetPartita(this.DataRegistrazione, this.Impostazioni.PartitaDaNumeroDocumento);

                // A header partita is replaced only if it still equals the numbering's old partita
                // or is blank, so a partita edited by hand survives. For example, old "2024/15"
                // with header "2024/15" is replaced, while header "XYZ" is kept.
                if (this.Partita == this.NumerazioneDocumentoEDI.Partita || string.IsNullOrWhiteSpace(this.Partita))
                {
                    this.Partita = partita;
                    // Accounting rows are retagged only when they still carry the old numbering
                    // partita.
                    foreach (PrimaNotaRigaContabileBase riga in GetRigheContabili().Where(a => a.Partita == this.NumerazioneDocumentoEDI.Partita))
                    {
                        riga.Partita = partita;
                    }

                    if (this.ScadenzeApertura != null)
                    {
                        // Opening scadenze are retagged when they carry the old partita or none at
                        // all.
                        foreach (RigaScadenza riga in this.ScadenzeApertura.Where(a => a.Partita == this.NumerazioneDocumentoEDI.Partita || string.IsNullOrWhiteSpace(a.Partita)))
                        {
                            riga.Partita = partita;
                        }
                    }

                    // The numbering's partita is updated last, so all the comparisons above match
                    // against the previous value.
                    this.NumerazioneDocumentoEDI.Partita = partita;
                }
            }
            else
            {
                // Without its own numbering, the entity takes values from the argument only while
                // it is being edited and an argument is given. Protocollo and NumeroDocumento are
                // overwritten, while Riferimento and Partita are filled only when blank.
                if (this.NumerazioneDocumentoEDI == null)
                {
                    //modifica di variazione
                    if (this.EntityState != CardEntityState.None && numerazione != null)
                    {
                        this.Protocollo = numerazione.UltimoNumero;
                        if (string.IsNullOrWhiteSpace(this.Riferimento))
                        {
                            this.Riferimento = numerazione.Riferimento;
                        }
                        this.NumeroDocumento = numerazione.NumeroCompleto;
                        if (string.IsNullOrWhiteSpace(this.Partita))
                        {
                            this.Partita = numerazione.Partita;
                        }
                    }
                }
                else
                {
                    //forza tutti i valori
                    if (forzaAggiornamentoControlli)
                    {
                        // With the force flag, all four values are overwritten from the argument
                        // whether or not they were edited.
                        this.Protocollo = numerazione.UltimoNumero;
                        this.Riferimento = numerazione.Riferimento;
                        this.NumeroDocumento = numerazione.NumeroCompleto;
                        this.Partita = numerazione.Partita;
                    }
                    else
                    {
                        //aggiorno i valori non effettivi
                        if (this.TipoRegistro == TipoRegistro.Fatture || this.TipoRegistro == TipoRegistro.Corrispettivi)
                        {
                            string numero = numerazione.FormattaNumeroDocumento(this.NumeroDocumento);
                        }

                        // The partita is computed from the new numbering and the registration
                        // date, and the setting decides whether it derives from the document
                        // number.
                        string partita = numerazione.GetPartita(this.DataRegistrazione, this.Impostazioni.PartitaDaNumeroDocumento);

                        // The protocol follows the new numbering only if it still equals the
                        // previous numbering's last number or is 0.
                        if (this.Protocollo == this.NumerazioneDocumentoEDI.UltimoNumero || this.Protocollo == 0)
                        {
                            this.Protocollo = numerazione.UltimoNumero;
                        }

                        // An invalid numbering clears the header partita. A valid one replaces it
                        // only when it is untouched or blank.
                        if (numerazione.IsValid)
                        {
                            if (this.Partita == this.NumerazioneDocumentoEDI.Partita || string.IsNullOrWhiteSpace(this.Partita))
                            {
                                this.Partita = partita;
                            }
                        }
                        else
                        {
                            this.Partita = string.Empty;
                        }

                        // Rows and opening scadenze that still carry the previous numbering's
                        // partita take the computed partita, whatever the IsValid result above.
                        foreach (PrimaNotaRigaContabileBase riga in GetRigheContabili().Where(a => a.Partita == this.NumerazioneDocumentoEDI.Partita))
                        {
                            riga.Partita = partita;
                        }

                        if (this.ScadenzeApertura != null)
                        {
                            foreach (RigaScadenza riga in this.ScadenzeApertura.Where(a => a.Partita == this.NumerazioneDocumentoEDI.Partita || string.IsNullOrWhiteSpace(a.Partita)))
                            {
                                riga.Partita = partita;
                            }
                        }

                        // The reference and the document number follow the same rule: they are
                        // replaced only when they still equal the previous numbering's value or
                        // are blank.
                        if (this.Riferimento == this.NumerazioneDocumentoEDI.Riferimento || string.IsNullOrWhiteSpace(this.Riferimento))
                        {
                            this.Riferimento = numerazione.Riferimento;
                        }

                        if (this.NumeroDocumento == this.NumerazioneDocumentoEDI.NumeroCompleto || string.IsNullOrWhiteSpace(this.NumeroDocumento))
                        {
                            this.NumeroDocumento = numerazione.NumeroCompleto;
                        }
                    }
                }

                // Called once, after every comparison with NumerazioneDocumentoEDI in this branch
                // has been done. It is reached on every path of the branch.
                this.SetNumerazioneDocumento(numerazione);
            }
        }

        /// <summary>
        /// Calcola i cambi delle righe in seguito al cambio di fixing
        /// </summary>
        public virtual void CalcolaCambiRigheDaCambioFixing()
        {
        }
    }
}
