/*
 * Turns a free bank-transfer document (BonificiLiberiEntity) into a manual accounting journal
 * entry (PrimaNotaContabileEntity). FillPrimaNota first copies the header, then builds the
 * accounting rows, then recalculates the totals. The counterpart account takes the debit side, as
 * one row for the whole document or one row per transfer line. Each transfer line gets a supplier
 * row on the credit side. Opening schedules are added to the entry's ScadenzeApertura, and
 * supplier schedules are also added to the source document's RigheScadenzeFornitori.
 */
using Pellarex.Contabilita;
using Pellarex.Distinte;
using System;
using System.Data;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;
using Pellarex.Tabelle;

namespace Pellarex.Common
{
    /// <summary>
    /// Builds journal rows and their schedules through the AlbeTor lookups that DataLayerBase
    /// exposes; it keeps no state of its own between calls.
    /// </summary>
    public class PrimaNotaContabileBonificiPrepare : EstroAF.Engines.DataLayerBase
    {
        #region Constructors

        /// <summary>
        ///     Costruttore protetto
        /// </summary>
        /// <param name="itemName">Nome dell'oggetto</param>
        protected PrimaNotaContabileBonificiPrepare(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The header must be filled first because the row builders read DataCompetenzaContabile,
        /// DataRegistrazione, IdPrimaNota and the analytic flags from the entry; CalcolaTotali runs
        /// last so that it sees every row just added.
        /// </summary>
        public void FillPrimaNota(BonificiLiberiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            PrepareTestaPrimaNotaContabile(documentoSorgenteEntity, primaNotaContabileEntity);
            PreparaRigheContabili(documentoSorgenteEntity, primaNotaContabileEntity);
            primaNotaContabileEntity.CalcolaTotali();
        }

        /// <summary>
        /// Picks one of three layouts from the counterpart account's chart-of-accounts settings; in
        /// every layout each transfer line still produces exactly one supplier row via
        /// CreaRigaFornitore.
        /// </summary>
        public void PreparaRigheContabili(BonificiLiberiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            var pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(AlbeTor, documentoSorgenteEntity.Contropartita);
            if (pianoDeiConti.GeneraScadenze)
            {
                // A counterpart account with no registry type gets a single debit row for the
                // document total and a single schedule with no registry (idAnagrafica 0).
                if (pianoDeiConti.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
                {
                    AggiungiRigaContabileContropartita(documentoSorgenteEntity.Totale, documentoSorgenteEntity.TotaleVB, TipoRigaPrimaNota.SpesaTerzi, documentoSorgenteEntity.Contropartita, primaNotaContabileEntity, documentoSorgenteEntity.TipologiaPagamento, documentoSorgenteEntity.IdBancaDitta, documentoSorgenteEntity.DataOperativa, documentoSorgenteEntity.Divisa, documentoSorgenteEntity.GestioneInfragruppo(), string.Empty, string.Empty, string.Empty, 0);
                    foreach (RigaBonificiLiberi riga in documentoSorgenteEntity.RigheBonificiLiberi)
                    {
                        CreaRigaFornitore(riga, documentoSorgenteEntity, primaNotaContabileEntity);
                    }
                }
                else
                {
                    // A counterpart account tied to a registry gets one debit row and schedule per
                    // line, carrying that line's amount, analytic codes and IdAnagrafica, each
                    // followed by the line's supplier row.
                    foreach (RigaBonificiLiberi riga in documentoSorgenteEntity.RigheBonificiLiberi)
                    {
                        AggiungiRigaContabileContropartita(riga.Importo, riga.ImportoVB, TipoRigaPrimaNota.SpesaTerzi, documentoSorgenteEntity.Contropartita, primaNotaContabileEntity, documentoSorgenteEntity.TipologiaPagamento, documentoSorgenteEntity.IdBancaDitta, documentoSorgenteEntity.DataOperativa, documentoSorgenteEntity.Divisa, documentoSorgenteEntity.GestioneInfragruppo(), riga.ContoAnalitico,  riga.CentroDiCosto, riga.SottocentroDiCosto, riga.IdAnagrafica);

                        CreaRigaFornitore(riga, documentoSorgenteEntity, primaNotaContabileEntity);
                    }
                }
            }
            else
            {
                // When the counterpart account does not generate schedules, only one debit row for
                // the total is added and no counterpart schedule is built; supplier rows and their
                // schedules are still created.
                AggiungiRigaContabile(documentoSorgenteEntity.Totale, documentoSorgenteEntity.TotaleVB, 0, 0, TipoRigaPrimaNota.SpesaTerzi, documentoSorgenteEntity.Contropartita, string.Empty, documentoSorgenteEntity.GestioneInfragruppo(), string.Empty, string.Empty, string.Empty, 0, primaNotaContabileEntity);
                foreach (RigaBonificiLiberi riga in documentoSorgenteEntity.RigheBonificiLiberi)
                {
                    CreaRigaFornitore(riga, documentoSorgenteEntity, primaNotaContabileEntity);
                }
            }
        }

        /// <summary>
        /// Adds the counterpart debit row and then its opening schedule, which is keyed on the row
        /// id returned by AggiungiRigaContabile, so the row must be added before the schedule.
        /// </summary>
        private void AggiungiRigaContabileContropartita(decimal totale, decimal totaleVB, TipoRigaPrimaNota tipoRiga, string contropartita, PrimaNotaContabileEntity primaNotaContabileEntity, int tipologiaPagamento, int idBancaDitta, DateTime dataOperativa, string divisa,                                                        bool gestioneInfragruppo, string contoAnalitico, string codCdc, string sottoCdc, int idAnagrafica)
        {
            var idRiga = AggiungiRigaContabile(totale, totaleVB, 0, 0, tipoRiga, contropartita, string.Empty, gestioneInfragruppo, contoAnalitico, codCdc, sottoCdc, idAnagrafica, primaNotaContabileEntity);
            GeneraScadenzaAperturaConto(tipologiaPagamento, idBancaDitta, dataOperativa, divisa, primaNotaContabileEntity, idRiga, idAnagrafica, TipoAnagraficaOperativa.Nessuna, totale, totaleVB, 0, 0);
        }

        /// <summary>
        /// Builds a single-instalment standard schedule due on the operative date itself, with the
        /// debit/credit amounts exactly as passed in; counterpart callers pass only a debit amount.
        /// </summary>
        private void GeneraScadenzaAperturaConto(int tipologiaPagamento, int idBancaDitta, DateTime dataOperativa, string divisa, PrimaNotaContabileEntity primaNotaContabileEntity, int idRiga, int idAnagrafica, TipoAnagraficaOperativa tipoAnagrafica, decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB)
        {
            var rigaScadenza = new RigaScadenza();
            rigaScadenza.State = EntityState.Added;
            rigaScadenza.TipoRata = TipoRata.Standard;
            rigaScadenza.TipologiaPagamento = (short)tipologiaPagamento;
            rigaScadenza.DataModificata = false;
            rigaScadenza.AnnotazioneModificata = false;
            rigaScadenza.ImportoModificato = false;
            rigaScadenza.DataDocumentoModificata = false;
            rigaScadenza.NumeroDocumentoModificato = false;
            rigaScadenza.BancaDitta = idBancaDitta;
            // The schedule id is the negated row id (row 7 gives -7), which ties the schedule to
            // its row before a real counter value exists.
            rigaScadenza.IdScadenza = -idRiga;
            rigaScadenza.IdRiga = idRiga;
            rigaScadenza.NumeroRata = 1;
            rigaScadenza.TipoDocumento = TipologiaDocumento.PrimeNoteContabiliManuali;
            rigaScadenza.IdDocumento = primaNotaContabileEntity.IdPrimaNota;
            rigaScadenza.DataDocumento = dataOperativa;
            rigaScadenza.DataScadenza = dataOperativa;
            rigaScadenza.Divisa = divisa;
            rigaScadenza.ImportoDare = importoDare;
            rigaScadenza.ImportoDareVB = importoDareVB;
            rigaScadenza.ImportoAvere = importoAvere;
            rigaScadenza.ImportoAvereVB = importoAvereVB;
            rigaScadenza.IdAnagrafica = idAnagrafica;
            // The registry type follows idAnagrafica alone: 0 gives Nessuna and any other value
            // gives Fornitore, whatever tipoAnagrafica was passed.
            rigaScadenza.TipoAnagrafica = idAnagrafica == 0 ? TipoAnagraficaOperativa.Nessuna : TipoAnagraficaOperativa.Fornitore;
            
            primaNotaContabileEntity.ScadenzeApertura.Add(rigaScadenza);
        }

        /// <summary>
        /// Creates the credit-side supplier row for one transfer line, taking the account,
        /// balance-sheet section and allocation model from the supplier's registry, then creates
        /// and links its schedule.
        /// </summary>
        private void CreaRigaFornitore(RigaBonificiLiberi riga, BonificiLiberiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // The row is added to the collection right after creation, before its fields are
            // filled, unlike AggiungiRigaContabile, which adds the row only at the end.
            var rigaContabile = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
            rigaContabile.TipoRiga = TipoRigaPrimaNota.SpesaTerzi;
            rigaContabile.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;
            var anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Fornitore, riga.IdAnagrafica);
            rigaContabile.CodiceConto = anagraficaOperativa.Conto;
            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
            rigaContabile.IdAnagrafica = riga.IdAnagrafica;
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica, primaNotaContabileEntity.DataCompetenzaContabile, primaNotaContabileEntity.DataRegistrazione));
            rigaContabile.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaContabile.CodiceConto), primaNotaContabileEntity.GeneraMovimentoCommessa, primaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
            rigaContabile.SezioneBilancio = anagraficaOperativa.SezioneBilancio;
            rigaContabile.CodModelloRiparto = anagraficaOperativa.ModelloRiparto;
            // Partita is set to a fixed placeholder text, not to a reference taken from the
            // document.
            rigaContabile.Partita = "Da Assegnare";
            rigaContabile.CodiceDivisa = documentoSorgenteEntity.Divisa;
            rigaContabile.GeneraScadenze = true;
            // The whole line amount goes to the credit side with debit zero; the counterpart rows
            // carry the matching debit.
            rigaContabile.ImportoAvere = riga.Importo;
            rigaContabile.ImportoAvereVB = riga.ImportoVB;
            rigaContabile.ImportoDare = 0;
            rigaContabile.ImportoDareVB = 0;
            // The row's linked schedule id starts as the negated row id and is replaced by the
            // schedule's id when the schedule is built, so it must be set after IdRiga is available.
            rigaContabile.IdScadenza = -rigaContabile.IdRiga;
            rigaContabile.TipoScadenzaCollegata = TipoRata.Standard;
            rigaContabile.ContoAnalitico = riga.ContoAnalitico;
            rigaContabile.CentroDiCosto = riga.CentroDiCosto;
            rigaContabile.SottocentroDiCosto = riga.SottocentroDiCosto;
            rigaContabile.Commento = riga.Commento;

            // Called last so that the schedule copies the row's final amounts, account, registry
            // and IdRiga.
            GeneraScadenzaApertura(riga, documentoSorgenteEntity, primaNotaContabileEntity, rigaContabile);
        }

        /// <summary>
        /// Builds the supplier's opening schedule for one line, mirroring the amounts of its
        /// accounting row and using the line's bank as the customer bank.
        /// </summary>
        private void GeneraScadenzaApertura(RigaBonificiLiberi riga, BonificiLiberiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity, PrimaNotaRigaContabile rigaContabile)
        {
            var rigaScadenza = new RigaScadenza();
            var userContext = CurrentUserContext.Data(UserContext.Current);
            rigaScadenza.State = EntityState.Added;
            rigaScadenza.TipoRata = TipoRata.Standard;
            rigaScadenza.TipologiaPagamento = (short)documentoSorgenteEntity.TipologiaPagamento;
            rigaScadenza.DataModificata = false;
            rigaScadenza.AnnotazioneModificata = false;
            rigaScadenza.ImportoModificato = false;
            rigaScadenza.DataDocumentoModificata = false;
            rigaScadenza.NumeroDocumentoModificato = false;
            rigaScadenza.BancaDitta = documentoSorgenteEntity.IdBancaDitta;
            rigaScadenza.BancaCliente = riga.IdBanca;
            // A real id is drawn from the shared counter and written back to the row, replacing
            // the provisional negated-row-id value that CreaRigaFornitore set.
            rigaScadenza.IdScadenza = GetNextCounter("CogScadenze");
            rigaContabile.IdScadenza = rigaScadenza.IdScadenza;
            rigaScadenza.IdRiga = rigaContabile.IdRiga;
            rigaScadenza.NumeroRata = 1;
            rigaScadenza.TipoDocumento = TipologiaDocumento.PrimeNoteContabiliManuali;
            rigaScadenza.IdDocumento = rigaContabile.IdPrimaNota;
            rigaScadenza.DataDocumento = documentoSorgenteEntity.DataOperativa;
            rigaScadenza.DataScadenza = documentoSorgenteEntity.DataOperativa;
            rigaScadenza.Divisa = documentoSorgenteEntity.Divisa;
            rigaScadenza.ImportoDare = rigaContabile.ImportoDare;
            rigaScadenza.ImportoDareVB = rigaContabile.ImportoDareVB;
            rigaScadenza.ImportoAvere = rigaContabile.ImportoAvere;
            rigaScadenza.ImportoAvereVB = rigaContabile.ImportoAvereVB;
            rigaScadenza.IdAnagrafica = rigaContabile.IdAnagrafica;
            rigaScadenza.TipoAnagrafica = rigaContabile.TipoAnagrafica;
            rigaScadenza.CodiceContoRigaContabile = rigaContabile.CodiceConto;
            // The note is the document's causal code followed by the operative date, formatted
            // with the current user's context.
            rigaScadenza.Annotazioni = $"{documentoSorgenteEntity.Causale} del {documentoSorgenteEntity.DataOperativa.ToString(userContext)}";
            // Without the authorization module, StatoAutorizzScad is not assigned here and keeps
            // whatever value the new RigaScadenza starts with.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
            {
                var classeAutorizzazione = AlbeTorTabelle.GetClasseAutorizzazione(AlbeTor, primaNotaContabileEntity.Impostazioni.ClasseAutorizzazione);
                if (classeAutorizzazione.IsValid)
                {
                    var sogliaSingolaScadenza = classeAutorizzazione.SogliaSingolaScadenza;
                    // A pure credit schedule is checked on its credit amount, and anything else on
                    // its debit amount. The comparison is inclusive: with a threshold of 1000, a
                    // credit of 1000 needs authorization and a credit of 999.99 is authorized.
                    if(rigaScadenza.ImportoAvereVB != 0 && rigaScadenza.ImportoDareVB == 0)
                    {
                        rigaScadenza.StatoAutorizzScad = rigaScadenza.ImportoAvereVB >= sogliaSingolaScadenza ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
                    }
                    else
                    {
                        rigaScadenza.StatoAutorizzScad = rigaScadenza.ImportoDareVB >= sogliaSingolaScadenza ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
                    }
                }
                else
                {
                    // An invalid authorization class does not block the schedule; it is treated as
                    // already authorized.
                    rigaScadenza.StatoAutorizzScad = StatoAutorizzazioneScadenze.Autorizzata;
                }
            }

            // The same RigaScadenza instance is added to both the journal entry and the source
            // document, so a later change to it shows in both lists.
            primaNotaContabileEntity.ScadenzeApertura.Add(rigaScadenza);
            documentoSorgenteEntity.RigheScadenzeFornitori.Add(rigaScadenza);
        }

        /// <summary>
        /// Copies the document header into the entry, using the operative date as registration,
        /// document and accounting-competence date, then resolves numbering, causal code, fiscal
        /// years and company parameters from those values.
        /// </summary>
        public void PrepareTestaPrimaNotaContabile(BonificiLiberiEntity bonificiLiberiEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            primaNotaContabileEntity.CausaleContabile = bonificiLiberiEntity.Causale;
            primaNotaContabileEntity.DataRegistrazione = bonificiLiberiEntity.DataOperativa;
            primaNotaContabileEntity.DataDocumento = bonificiLiberiEntity.DataOperativa;
            primaNotaContabileEntity.DataCompetenzaContabile = bonificiLiberiEntity.DataOperativa;
            primaNotaContabileEntity.Fixing = bonificiLiberiEntity.Fixing;
            primaNotaContabileEntity.Divisa = bonificiLiberiEntity.Divisa;
            primaNotaContabileEntity.SetCambio(bonificiLiberiEntity.CambioEDI);
            primaNotaContabileEntity.Commento = bonificiLiberiEntity.Commento;
            primaNotaContabileEntity.Proprieta = bonificiLiberiEntity.CodProprieta;

            // The lookup needs DataRegistrazione and CodiceNumerazione already set; it queries the
            // manual-entry numbering under the sales register type.
            var numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.PrimeNoteContabiliManuali, primaNotaContabileEntity.DataRegistrazione, TipoFamigliaDocumento.Contabile, TipoRegistro.Vendite, primaNotaContabileEntity.CodiceNumerazione);

            // The protocol number is taken from the numbering only when the entry has a card state
            // other than None; Riferimento is always copied.
            if (primaNotaContabileEntity.EntityState != CardEntityState.None)
            {
                primaNotaContabileEntity.Protocollo = numerazioneDocumento.UltimoNumero;
            }

            primaNotaContabileEntity.Riferimento = numerazioneDocumento.Riferimento;
            primaNotaContabileEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, bonificiLiberiEntity.CodProprieta), true);
            // The job-order causal code and default analytic data are applied only when the
            // job-order module is licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                primaNotaContabileEntity.CodCausaleCommessa = primaNotaContabileEntity.Impostazioni.CodCausaleCommessa;
                primaNotaContabileEntity.SetDatiDefaultAnalitica();
            }

            // The causal code and both fiscal years are resolved from values set above, so these
            // calls must stay after the header assignments.
            primaNotaContabileEntity.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, primaNotaContabileEntity.CausaleContabile), true);
            primaNotaContabileEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, primaNotaContabileEntity.DataRegistrazione));
            primaNotaContabileEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, primaNotaContabileEntity.DataCompetenzaContabile));
            primaNotaContabileEntity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
            // Schedules are marked manual; the opening schedules are the ones this class builds
            // and adds to ScadenzeApertura.
            primaNotaContabileEntity.ScadenzeManuali = true;
             primaNotaContabileEntity.WarningOff = bonificiLiberiEntity.WarningOff;
        }

        /// <summary>
        /// Creates one journal row for the given account and returns its IdRiga, which callers use
        /// to link a schedule to the row.
        /// </summary>
        private int AggiungiRigaContabile(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, TipoRigaPrimaNota tipoRiga, string conto, string commento, bool gestioneInfragruppo, string contoAnalitico, string Cdc, string sottoCdc, int idAnagrafica, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            var piano = AlbeTorCommon.GetPianoDeiConti(AlbeTor, conto);

            var rigaContabile = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            rigaContabile.TipoRiga = tipoRiga;
            rigaContabile.IdAnagrafica = idAnagrafica;
            rigaContabile.TipoAnagrafica = idAnagrafica == 0 ? TipoAnagraficaOperativa.Nessuna : TipoAnagraficaOperativa.Fornitore;
            rigaContabile.CodiceConto = conto;

            // Account result data is loaded only when an account code is present; the analytic
            // info below is set from the chart-of-accounts lookup even when the code is null.
            if (rigaContabile.CodiceConto != null)
                rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica,                    primaNotaContabileEntity.DataCompetenzaContabile, primaNotaContabileEntity.DataRegistrazione));
            rigaContabile.SetInfoAnalitica(piano, primaNotaContabileEntity.GeneraMovimentoCommessa, primaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
            rigaContabile.ImportoDare = importoDare;
            rigaContabile.ImportoDareVB = importoDareVB;
            rigaContabile.ImportoAvere = importoAvere;
            rigaContabile.ImportoAvereVB = importoAvereVB;
            rigaContabile.ContoAnalitico = contoAnalitico;
            rigaContabile.CentroDiCosto = Cdc;
            rigaContabile.SottocentroDiCosto = sottoCdc;

            // The intercompany account comes from the chart of accounts only when the caller
            // reports intercompany management as active.
            if (gestioneInfragruppo)
            {
                rigaContabile.ContoInfragruppo = piano.Infragruppo;
            }

            // A blank or whitespace-only comment leaves the row's existing comment untouched.
            if (!string.IsNullOrWhiteSpace(commento))
            {
                rigaContabile.Commento = commento;
            }

            // The entry id is copied only when it is positive; otherwise the row keeps whatever
            // IdPrimaNota it was created with.
            if (primaNotaContabileEntity.IdPrimaNota > 0)
            {
                rigaContabile.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;
            }

            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);

            // IdRiga is read after the row is added, so callers get the id the row holds once it
            // is in the collection.
            return rigaContabile.IdRiga;
        }

        /// <summary>
        /// Intercompany management requires both the licensed module and the company accounting
        /// parameter to be enabled; either one off gives false.
        /// </summary>
        private bool GestioneInfragruppo()
        {
            return LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) && AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).GestisciPrimeNoteInfragruppo;
        }

        #endregion
    }
}
