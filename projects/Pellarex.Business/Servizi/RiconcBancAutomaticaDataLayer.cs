/*
 * Builds proposed accounting entries from the selected lines of a bank statement and later posts
 * them. RiconciliaAutomaticamente creates a header for each selected line or group of lines, with
 * a bank row and a counterpart row. When the causal asks for a customer or supplier counterpart,
 * the payer is looked up by IBAN, tax code and name. A matching instalment is then closed, or an
 * opening instalment is created, and withholding-tax helpers may rebuild the entry's rows. Nothing
 * is written until SalvaRiconciliazioneAutomatica, which turns each complete, balanced header and
 * its rows into a PrimaNotaContabileEntity, validates it and saves it in its own transaction
 * together with reconciliation links and learned payer records. Both public methods store their
 * argument in mEntity before any helper runs, and temporary entry ids, row ids and negative
 * instalment links tie headers, rows and instalments together until saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Scadenziario;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Derives from DataLayerBase and uses its AlbeTor, CreateEngine, CreateDataLayer and
    /// GetNextCounter members for lookups, posting and counters; the only field it declares is
    /// mEntity.
    /// </summary>
    public class RiconcBancAutomaticaDataLayer : DataLayerBase
    {
        /// <summary>
        /// This is set at the start of each public method and read by every helper, so an instance
        /// serves one call at a time.
        /// </summary>
        private RiconciliazioneEstrattiContoBancaEntity mEntity;

        /// <summary>
        /// The constructor only forwards itemName to DataLayerBase; being protected, it is reached
        /// through derived types.
        /// </summary>
        protected RiconcBancAutomaticaDataLayer(string itemName) : base(itemName)
        { }
        
        /// <summary>
        /// This builds the proposed entries and rows in memory only and saves nothing.
        /// SalvaRiconciliazioneAutomatica writes them.
        /// </summary>
        public ValueTuple<List<TestaPrimaNotaDaContabilizzare>, List<RigaContabilePrimeNoteDaContabilizzare>> RiconciliaAutomaticamente(RiconciliazioneEstrattiContoBancaEntity entity)
        {
            // Temporary entry ids start at 1 and link headers, rows and instalments until saving
            // assigns real ids.
            int idPNTemp = 1;
            // In the ungrouped path this stays a lazy LINQ query over
            // mEntity.RigheEstrattoContoBanca and is evaluated once by the loop below; in the
            // grouped path it holds a materialised list of synthetic group lines.
            IEnumerable<RigaEstrattoContoBanca> righeProcessate;
            // When the RiconcDett parameter is off, the selected lines are grouped and each group
            // becomes one entry with one row pair per line. When it is on, each selected line
            // becomes its own entry.
            bool riconciliaDettagliato = !AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).RiconcDett;

            // mEntity must be set before GetListaRaggruppata runs, because the grouping keys and
            // every helper read the Forza flags, the company bank and the statement lines from it.
            mEntity = entity;

            // riconciliaDettagliato is true when RiconcDett is off, so true here selects the
            // grouped path, not the per-line one.
            if (riconciliaDettagliato)
            {
                // Group rows carry only the causal code, the dates and the summed amounts. They
                // build the header only, and the rows come from the matching ungrouped lines
                // below.
                righeProcessate = GetListaRaggruppata();
            }
            else
            {
                // Lines with nothing left to reconcile are skipped in both paths.
                righeProcessate = mEntity.RigheEstrattoContoBanca
                                    .Where(r => r.IsSelected == TempTableColumnIsSelected.Selected && r.ImportoDaRiconciliare != 0);
            }            

            // Headers and rows are kept in two flat lists; a row belongs to a header through a
            // matching IdPrimaNota, and helpers find the header with FirstOrDefault on that id.
            List<TestaPrimaNotaDaContabilizzare> teste = new List<TestaPrimaNotaDaContabilizzare>();
            List<RigaContabilePrimeNoteDaContabilizzare> righe = new List<RigaContabilePrimeNoteDaContabilizzare>();

            foreach (RigaEstrattoContoBanca riga in righeProcessate)
            {
                // The header must be created before its rows. The row builders look it up by
                // idPNTemp to read its dates and to flag it incomplete.
                CreaTestaSimulazionePrimaNotaRiconcAutomatica(idPNTemp, teste, riga);
                if (riconciliaDettagliato)
                {
                    // The group's detail lines are found again by the same key fields, and their
                    // number decides how many row pairs the entry gets, so a group of three lines
                    // gives rows 1 to 6.
                    List<RigaEstrattoContoBanca> righeRaggruppate = GetListaNonRaggruppata(riga);
                    // idRiga is pre-incremented in the calls below, so numbering starts at 1 and
                    // restarts for every entry.
                    int idRiga = 0;

                    foreach (RigaEstrattoContoBanca rigaDettagliata in righeRaggruppate)
                    {
                        // Each line adds a bank row and a counterpart row with consecutive ids.
                        // The first line gets 1 and 2, the second 3 and 4.
                        CreaRigaSimulazionePrimaNotaRiconcAutomatica(true, idPNTemp, ++idRiga, teste, righe, rigaDettagliata, entity.IdBancaDitta);
                        CreaRigaSimulazionePrimaNotaRiconcAutomatica(false, idPNTemp, ++idRiga, teste, righe, rigaDettagliata, entity.IdBancaDitta);
                    }
                }
                else
                {
                    // Without grouping, the entry always has exactly two rows: the bank row is 1
                    // and the counterpart is 2.
                    CreaRigaSimulazionePrimaNotaRiconcAutomatica(true, idPNTemp, 1, teste, righe, riga, entity.IdBancaDitta);
                    CreaRigaSimulazionePrimaNotaRiconcAutomatica(false, idPNTemp, 2, teste, righe, riga, entity.IdBancaDitta);
                }

                // Rows still carrying IdRiga 0, such as rows taken over from the withholding-tax
                // helpers, get numbers after the highest id already used in this entry. This keeps
                // row ids unique within the entry. For example, with rows 1 to 4 and two rows at
                // 0, those two become 5 and 6.
                if (righe.Count(a => a.IdPrimaNota == idPNTemp && a.IdRiga == 0) != 0)
                {
                    // Rows still at 0 don't raise the maximum, so numbering continues after the
                    // highest explicit id; if every row of the entry were at 0, the maximum would
                    // be 0 and numbering would start at 1.
                    int idRiga = righe.Where(a => a.IdPrimaNota == idPNTemp).Max(a => a.IdRiga);
                    // The Where filter is lazy, but setting IdRiga does not change the list
                    // itself, so the enumeration stays valid; each row is tested once as the loop
                    // reaches it.
                    foreach (RigaContabilePrimeNoteDaContabilizzare rigaContabile in righe.Where(a => a.IdPrimaNota == idPNTemp && a.IdRiga == 0))
                    {
                        idRiga++;
                        // NumeroRiga is kept equal to IdRiga, as in the row builders.
                        rigaContabile.NumeroRiga = idRiga;
                        rigaContabile.IdRiga = idRiga;
                    }
                }

                // The next header gets the next temporary id, so entry ids run 1, 2, 3 in the
                // order of righeProcessate.
                idPNTemp++;
            }

            // The caller gets both lists; each header also carries its instalments in
            // ScadenzeApertura and ScadenzeChiusura.
            return (teste, righe);
        }

        /// <summary>
        /// Builds one row of a simulated entry and appends it to righe: the bank row when rigaBanca
        /// is true, otherwise the counterpart row, which may also identify the payer, close or open
        /// an instalment and, through the withholding helpers, replace the entry's rows.
        /// </summary>
        private void CreaRigaSimulazionePrimaNotaRiconcAutomatica(bool rigaBanca, int idPNTemp, int idRiga, List<TestaPrimaNotaDaContabilizzare> teste, List<RigaContabilePrimeNoteDaContabilizzare> righe,
                                                    RigaEstrattoContoBanca rigaEstratto, int idBanca)
        {
            RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI = new RigaContabilePrimeNoteDaContabilizzare();
            // The row is added to the list before it is filled, so helpers called further down,
            // such as the withholding rebuild that receives righe, already see it.
            righe.Add(rigaSimulazioneCBI);
            rigaSimulazioneCBI.State = EntityState.Added;
            rigaSimulazioneCBI.IdPrimaNota = idPNTemp;

            if (rigaBanca)
            {
                rigaSimulazioneCBI.IdRiga = idRiga;
                rigaSimulazioneCBI.NumeroRiga = idRiga;

                // The company bank is read from mEntity.IdBancaDitta, the same value the caller
                // passes as idBanca.
                BancaDitta bancaDitta = AlbeTorCommon.GetBancheDitta(this.AlbeTor, mEntity.IdBancaDitta);

                // The bank row is posted on the bank's ledger account, and InfoContoPk is set to
                // the same code.
                rigaSimulazioneCBI.CodiceConto = bancaDitta.CodiceContoContabile;
                rigaSimulazioneCBI.InfoContoPk = bancaDitta.CodiceContoContabile;

                PianoDeiContiSemplificato pianoDeiContiSemplificato = AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, bancaDitta.CodiceContoContabile);
                // The row's description is the account's name from the chart of accounts.
                rigaSimulazioneCBI.Descrizione = pianoDeiContiSemplificato.Descrizione;

                // The bank row takes the statement's side, and the counterpart row below takes the
                // opposite one. For example, a Dare line of 100 gives a bank Dare of 100 and a
                // counterpart Avere of 100. Both use ImportoDaRiconciliare.
                if (rigaEstratto.ImportoDare != 0)
                {
                    rigaSimulazioneCBI.ImportoDareVB = rigaEstratto.ImportoDaRiconciliare;
                }
                else
                {
                    // Any line whose ImportoDare is 0 is treated as an Avere line.
                    rigaSimulazioneCBI.ImportoAvereVB = rigaEstratto.ImportoDaRiconciliare;
                }
                rigaSimulazioneCBI.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                rigaSimulazioneCBI.IdAnagrafica = 0;
                // Only the bank row carries IdEstratto and IdRigaEstratto; on saving,
                // reconciliation links are written just for rows with a non-zero IdEstratto, so a
                // statement line is linked to its bank row.
                rigaSimulazioneCBI.IdEstratto = rigaEstratto.IdEstratto;
                rigaSimulazioneCBI.IdRigaEstratto = rigaEstratto.IdRiga;
            }
            else
            {
                rigaSimulazioneCBI.IdRiga = idRiga;
                rigaSimulazioneCBI.NumeroRiga = idRiga;

                // The causal of the statement line decides the counterpart account, the
                // unpaid-effect case and whether a payer is searched for.
                CausaleCBI causaleCBI = AlbeTorCommon.GetCausaleCBI(AlbeTor, rigaEstratto.CodCausaleCBI);

                // An unpaid effect, when the Effetti module is enabled, is posted to the company
                // bank's expense account instead of the causal's counterpart account.
                if (causaleCBI.TipoEffetto == TipoCausaleCBIEffetto.Effetto &&
                    rigaEstratto.Stato == StatoRigaEstratto.Insoluto && LicenseHelper.IsEnabled(ModuliGestionali.Effetti))
                {
                    BancaDitta bancaDitta = AlbeTorCommon.GetBancheDitta(AlbeTor, mEntity.IdBancaDitta);
                    rigaSimulazioneCBI.CodiceConto = bancaDitta.CodiceContoSpese;
                }
                else
                {
                    rigaSimulazioneCBI.CodiceConto = causaleCBI.CodContoContropartita;
                    rigaSimulazioneCBI.InfoContoPk = causaleCBI.CodContoContropartita;
                }
                // The description is looked up only when an account was found.
                if (!string.IsNullOrEmpty(rigaSimulazioneCBI.CodiceConto))
                {
                    PianoDeiContiSemplificato pianoDeiContiSemplificato = AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, rigaSimulazioneCBI.CodiceConto);
                    rigaSimulazioneCBI.Descrizione = pianoDeiContiSemplificato.Descrizione;
                }

                // Both sides are written, so with a non-zero ImportoDaRiconciliare the counterpart
                // row has exactly one non-zero side, opposite to the bank row.
                if (rigaEstratto.ImportoDare != 0)
                {
                    rigaSimulazioneCBI.ImportoDareVB = 0;
                    rigaSimulazioneCBI.ImportoAvereVB = rigaEstratto.ImportoDaRiconciliare;
                }
                else
                {
                    rigaSimulazioneCBI.ImportoDareVB = rigaEstratto.ImportoDaRiconciliare;
                    rigaSimulazioneCBI.ImportoAvereVB = 0;
                }

                // When the causal's counterpart is a customer or supplier, the row goes to the
                // payer lookup, which may change its account, its amounts and the entry's other
                // rows.
                if (causaleCBI.ContropartitaAnagrafica)
                {
                    CreaRigaAnagrafica(idPNTemp, teste, rigaEstratto, rigaSimulazioneCBI, righe, idBanca);
                }
                else
                {
                    // Without a payer, the row is explicitly cleared of any customer, supplier or
                    // instalment link.
                    rigaSimulazioneCBI.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                    rigaSimulazioneCBI.IdAnagrafica = 0;
                    rigaSimulazioneCBI.IdScadenza = 0;
                }
            }
            // A row without an account flags the whole entry incomplete, and saving skips
            // incomplete entries.
            if (string.IsNullOrEmpty(rigaSimulazioneCBI.CodiceConto))
            {
                // FirstOrDefault finds the header created at the start of this iteration of the
                // caller's loop; headers built earlier have different temporary ids.
                teste.FirstOrDefault(a => a.IdPrimaNota == idPNTemp).Incompleta = true;
            }

            // The comment keeps at most the first 50 characters. DescrizioneEstesa must not be
            // null here.
            rigaSimulazioneCBI.Commento = rigaEstratto.DescrizioneEstesa.Length > 50 ? rigaEstratto.DescrizioneEstesa.Substring(0, 50) : rigaEstratto.DescrizioneEstesa;
            // The row has no match reference, and an opening instalment built from it copies this
            // empty Partita.
            rigaSimulazioneCBI.Partita = string.Empty;

            rigaSimulazioneCBI.DescrizioneEstesa = rigaEstratto.DescrizioneEstesa;
            // The payer identifiers travel with the row so that saving can record them in
            // STDAnagraficheRiconciliate once a customer or supplier is known.
            rigaSimulazioneCBI.IBANOrdinante = rigaEstratto.IbanOrdinante;
            rigaSimulazioneCBI.CodificaFiscaleOrdinante = rigaEstratto.CodificaFiscaleOrdinante;
            rigaSimulazioneCBI.ClienteOrdinante = rigaEstratto.ClienteOrdinante;
        }

        /// <summary>
        /// Identifies the payer of a counterpart row and, when one is found, fills the row from the
        /// customer or supplier record and settles its instalment.
        /// </summary>
        private void CreaRigaAnagrafica(int idPNTemp, List<TestaPrimaNotaDaContabilizzare> teste, RigaEstrattoContoBanca rigaEstratto, RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI, 
                                        List<RigaContabilePrimeNoteDaContabilizzare> righe, int idBanca)
        {
            // The lookup writes IdAnagrafica and TipoAnagrafica on the row, leaving 0 and Nessuna
            // when nothing matches.
            AssegnaIdAnagrafica(rigaSimulazioneCBI, rigaEstratto, idPNTemp, teste);

            // Instalments are handled only when a customer or supplier was found. Otherwise the
            // row keeps IdAnagrafica 0.
            if (rigaSimulazioneCBI.IdAnagrafica != 0)
            {
                // GeneraScadenze is set only for rows with a payer; when saving, instalments are
                // generated from the payment condition for such rows that still have IdScadenza 0.
                rigaSimulazioneCBI.GeneraScadenze = true;
                AssegnaInformazioniAnagrafica(rigaSimulazioneCBI);
                // GestisciScadenza reads the account, the split-payment flag and the customer bank
                // that the call above passes from the customer or supplier record.
                GestisciScadenza(idPNTemp, teste, rigaEstratto, rigaSimulazioneCBI, righe, idBanca);
            }
        }

        /// <summary>
        /// Sets the row's customer or supplier by trying three payer identifiers in turn; each
        /// lookup returns 0 and Nessuna when its identifier is empty or nothing matches.
        /// </summary>
        private void AssegnaIdAnagrafica(RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI, RigaEstrattoContoBanca rigaEstratto, int idPNTemp, List<TestaPrimaNotaDaContabilizzare> teste)
        {
            int idAnagrafica = 0;
            TipoAnagraficaOperativa tipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            // AbilitaGestioneDateValidita selects the query variants that exclude customers and
            // suppliers whose validity ended before the entry's registration date.
            bool controlloDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            // The header for idPNTemp must already exist, and its date drives the validity-date
            // filter.
            DateTime dataRegistrazioneTestaPrimaNota = teste.FirstOrDefault(a=>a.IdPrimaNota == idPNTemp).DataRegistrazione;

            // The payer is looked up by IBAN first, then by tax code, then by name. The first
            // non-zero id wins.
            ValueTuple<int, TipoAnagraficaOperativa> valoreRitornato = GetIdDaIBANOrdinante(rigaEstratto, controlloDateValidita, dataRegistrazioneTestaPrimaNota);
            idAnagrafica = valoreRitornato.Item1;
            tipoAnagrafica = valoreRitornato.Item2;

            if (idAnagrafica == 0)
            {
                valoreRitornato = GetIdDaCFOrdinante(rigaEstratto, controlloDateValidita, dataRegistrazioneTestaPrimaNota);
                idAnagrafica = valoreRitornato.Item1;
                tipoAnagrafica = valoreRitornato.Item2;
            }
            if (idAnagrafica == 0)
            {
                valoreRitornato = GetIdDaClienteOrdinante(rigaEstratto, controlloDateValidita, dataRegistrazioneTestaPrimaNota);
                idAnagrafica = valoreRitornato.Item1;
                tipoAnagrafica = valoreRitornato.Item2;
            }

            rigaSimulazioneCBI.IdAnagrafica = idAnagrafica;
            rigaSimulazioneCBI.TipoAnagrafica = tipoAnagrafica;
        }

        /// <summary>
        /// Looks the payer up by name, first among learned reconciliations and then among customers
        /// and suppliers; an empty name skips the database entirely.
        /// </summary>
        private ValueTuple<int, TipoAnagraficaOperativa> GetIdDaClienteOrdinante(RigaEstrattoContoBanca rigaEstratto, bool gestioneDateValidita , DateTime dataRegistrazione)
        {
            if (!string.IsNullOrEmpty(rigaEstratto.ClienteOrdinante))
            {
                // Each lookup creates its own DataDB instance from the factory, separate from the
                // connection used when saving.
                DataDB database = DataDBFactory.DBCreate();
                DataTable table = new DataTable();
                TipoAnagraficaOperativa tipoAnagrafica;
                // Both parameters are passed to every query variant, including those that use only
                // the name.
                DataParameters parametriAttribuenti = new DataParameters
                {
                    new DataParameter("@RagioneSociale", DataType.String, rigaEstratto.ClienteOrdinante),
                    new DataParameter("@DataRegistrazione", DataType.Date, dataRegistrazione)
                };

                // The second query only runs when the first one leaves the table empty.
                database.ExecuteRead(table, GetRagioneSocialeDaAnagraficheRiconciliate(gestioneDateValidita), parametriAttribuenti);
                if (table.Rows.Count == 0)
                {
                    // ExecuteRead fills the same table, and it runs only when the first read left
                    // the table empty, so the rows read come from a single query.
                    database.ExecuteRead(table, GetRagioneSocialeDaAnagrafiche(gestioneDateValidita), parametriAttribuenti);
                }
                if (table.Rows.Count == 0)
                {
                    return (0, TipoAnagraficaOperativa.Nessuna);
                }

                // Every query variant selects TOP 1 without ordering, so row 0 is the only
                // candidate and, among several matches, the database's row order decides.
                int idAnagrafica = (int)table.Rows[0]["IdAnagrafica"];
                tipoAnagrafica = (TipoAnagraficaOperativa)(short)table.Rows[0]["TipoAnagrafica"];

                return (idAnagrafica, tipoAnagrafica);
            }

            return (0, TipoAnagraficaOperativa.Nessuna);
        }

        private string GetRagioneSocialeDaAnagrafiche(bool gestioneDateValidita)
        {
            // The validity branch joins the customer or supplier record to find the end date; a
            // record that is both customer and supplier takes the customer's end date, and a
            // missing end date counts as no limit.
            if (gestioneDateValidita)
            {
                // With validity dates on, only customers or suppliers whose end date is empty or
                // not before the registration date are returned.
                return @";WITH CTE_DateValidita AS ( 
	                        Select STDAnagrafiche.IdAnagrafica, 
	                        CASE Cliente WHEN 1 THEN STDAnagraficaClienti.FineValidita ELSE STDAnagraficaFornitori.FineValidita END as DataFineValidita
	                        FROM STDAnagrafiche 
	                        LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica AND Cliente = 1
	                        LEFT JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica AND Fornitore = 1
                        )
                        SELECT TOP 1 STDAnagrafiche.IdAnagrafica, CASE Cliente WHEN 1 THEN 1 ELSE 2 END as TipoAnagrafica 
                        FROM STDAnagrafiche 
                        LEFT JOIN CTE_DateValidita ON STDAnagrafiche.IdAnagrafica = CTE_DateValidita.IdAnagrafica 
                        WHERE (ISNULL(DataFineValidita, '') = '' OR DataFineValidita >= @DataRegistrazione)
                            AND (RagioneSociale = @RagioneSociale) AND (Cliente = 1 Or Fornitore = 1)";
            }
            else
            {
                // The type is 1 when Cliente is 1, otherwise 2.
                return @"SELECT TOP 1 IdAnagrafica, CASE Cliente WHEN 1 THEN 1 ELSE 2 END as TipoAnagrafica 
                            FROM STDAnagrafiche WHERE RagioneSociale = @RagioneSociale AND (Cliente = 1 Or Fornitore = 1)";
            }
        }

        /// <summary>
        /// Returns the name lookup against learned reconciliations; without validity dates it
        /// ignores the registration date parameter.
        /// </summary>
        private string GetRagioneSocialeDaAnagraficheRiconciliate(bool gestioneDateValidita)
        {
            if (gestioneDateValidita)
            {
                return GetQueryAnagraficheRiconciliate(TipoCampoRicercaAnagrafica.RagioneSociale);
            }
            else
            {
                return @"SELECT TOP 1 AR.IdAnagrafica, AR.TipoAnagrafica 
                                    FROM STDAnagraficheRiconciliate AR
                                    WHERE AR.RagioneSociale = @RagioneSociale";
            }
        }

        /// <summary>
        /// Looks the payer up by tax code, with the same two-step order as the name lookup.
        /// </summary>
        private ValueTuple<int, TipoAnagraficaOperativa> GetIdDaCFOrdinante(RigaEstrattoContoBanca rigaEstratto, bool gestioneDateValidita, DateTime dataRegistrazione)
        {
            if (!string.IsNullOrEmpty(rigaEstratto.CodificaFiscaleOrdinante))
            {
                DataDB database = DataDBFactory.DBCreate();
                DataTable table = new DataTable();
                TipoAnagraficaOperativa tipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                DataParameters parametriAttribuenti = new DataParameters
                {
                    new DataParameter("@CodificaFiscale", DataType.String, rigaEstratto.CodificaFiscaleOrdinante),
                    new DataParameter("@DataRegistrazione", DataType.Date, dataRegistrazione)
                };

                // The second query only runs when the first one leaves the table empty.
                database.ExecuteRead(table, GetCFDaAnagraficheRiconciliate(gestioneDateValidita), parametriAttribuenti);
                if (table.Rows.Count == 0)
                {
                    database.ExecuteRead(table, GetCFDaAnagrafiche(gestioneDateValidita), parametriAttribuenti);
                }
                if (table.Rows.Count == 0)
                {
                    return (0, TipoAnagraficaOperativa.Nessuna);
                }

                int idAnagrafica = (int)table.Rows[0]["IdAnagrafica"];
                tipoAnagrafica = (TipoAnagraficaOperativa)(short)table.Rows[0]["TipoAnagrafica"];

                return (idAnagrafica, tipoAnagrafica);
            }

            return (0, TipoAnagraficaOperativa.Nessuna);
        }

        private string GetCFDaAnagrafiche(bool gestioneDateValidita)
        {
            if (gestioneDateValidita)
            {   
                // With validity dates on, the value is matched against both CodiceFiscale and
                // PartitaIVA.
                return @";WITH CTE_DateValidita AS ( 
	                        Select STDAnagrafiche.IdAnagrafica, 
	                        CASE Cliente WHEN 1 THEN STDAnagraficaClienti.FineValidita ELSE STDAnagraficaFornitori.FineValidita END as DataFineValidita
	                        FROM STDAnagrafiche 
	                        LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica AND Cliente = 1
	                        LEFT JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica AND Fornitore = 1
                        )
                        SELECT TOP 1 STDAnagrafiche.IdAnagrafica, CASE Cliente WHEN 1 THEN 1 ELSE 2 END as TipoAnagrafica 
                        FROM STDAnagrafiche 
                        LEFT JOIN CTE_DateValidita ON STDAnagrafiche.IdAnagrafica = CTE_DateValidita.IdAnagrafica 
                        WHERE (ISNULL(DataFineValidita, '') = '' OR DataFineValidita >= @DataRegistrazione)
                            AND (CodiceFiscale = @CodificaFiscale OR PartitaIVA = @CodificaFiscale) AND (Cliente = 1 Or Fornitore = 1)";
            }
            else
            {
                // Without validity dates, only CodiceFiscale is matched.
                return @"SELECT TOP 1 IdAnagrafica, CASE Cliente WHEN 1 THEN 1 ELSE 2 END as TipoAnagrafica 
                                FROM STDAnagrafiche WHERE CodiceFiscale = @CodificaFiscale AND (Cliente = 1 Or Fornitore = 1)";
            }
            
        }

        /// <summary>
        /// Returns the tax-code lookup against learned reconciliations.
        /// </summary>
        private string GetCFDaAnagraficheRiconciliate(bool gestioneDateValidita)
        {
            if (gestioneDateValidita)
            {
                return GetQueryAnagraficheRiconciliate(TipoCampoRicercaAnagrafica.CodificaFiscale);
            }
            else
            {
                return @"SELECT TOP 1 IdAnagrafica, TipoAnagrafica FROM STDAnagraficheRiconciliate WHERE CodificaFiscale = @CodificaFiscale ";
            }
        }

        /// <summary>
        /// Looks the payer up by IBAN through up to three reads; each later read runs only when the
        /// earlier ones found nothing.
        /// </summary>
        private ValueTuple<int, TipoAnagraficaOperativa> GetIdDaIBANOrdinante(RigaEstrattoContoBanca rigaEstratto, bool gestioneDateValidita, DateTime dataRegistrazione)
        {
            if (!string.IsNullOrEmpty(rigaEstratto.IbanOrdinante))
            {
                DataDB database = DataDBFactory.DBCreate();
                DataTable table = new DataTable();
                TipoAnagraficaOperativa tipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                DataParameters parametriAttribuenti = new DataParameters
                {
                    new DataParameter("@IBAN", DataType.String, rigaEstratto.IbanOrdinante),
                    new DataParameter("@DataRegistrazione", DataType.Date, dataRegistrazione)
                };

                // Learned reconciliations are tried first, then customer banks, then supplier
                // banks. A customer IBAN therefore wins over the same IBAN on a supplier.
                database.ExecuteRead(table, GetIbanDaAnagraficheRiconciliate(gestioneDateValidita), parametriAttribuenti);
                if (table.Rows.Count == 0)
                {
                    database.ExecuteRead(table, GetIbanDaBancheClientiFornitori(true, gestioneDateValidita), parametriAttribuenti);
                }
                if (table.Rows.Count == 0)
                {
                    database.ExecuteRead(table, GetIbanDaBancheClientiFornitori(false, gestioneDateValidita), parametriAttribuenti);
                }
                if (table.Rows.Count == 0)
                {
                    return (0, TipoAnagraficaOperativa.Nessuna);
                }

                int idAnagrafica = (int)table.Rows[0]["IdAnagrafica"];
                tipoAnagrafica = (TipoAnagraficaOperativa)(short)table.Rows[0]["TipoAnagrafica"];

                return (idAnagrafica, tipoAnagrafica);
            }

            return (0, TipoAnagraficaOperativa.Nessuna);
        }

        /// <summary>
        /// Returns the IBAN lookup against learned reconciliations.
        /// </summary>
        private string GetIbanDaAnagraficheRiconciliate(bool gestioneDateValidita)
        {
            if (gestioneDateValidita)
            {
                return GetQueryAnagraficheRiconciliate(TipoCampoRicercaAnagrafica.IBAN);
            }
            else
            {
                return @"SELECT TOP 1 IdAnagrafica, TipoAnagrafica FROM STDAnagraficheRiconciliate WHERE IBAN = @IBAN ";
            }
        }

        /// <summary>
        /// cliente picks STDBancheClienti with type 1, otherwise STDBancheFornitori with type 2.
        /// </summary>
        private string GetIbanDaBancheClientiFornitori(bool cliente, bool gestioneDateValidita)
        {
            // With validity dates, the bank record is joined to the customer or supplier record
            // whose FineValidita filters the match; without them any bank with the IBAN matches.
            if (gestioneDateValidita)
            {
                // The type column is a literal in every variant: 1 for customer banks, 2 for
                // supplier banks.
                if (cliente)
                {
                    return @"SELECT TOP 1 STDAnagraficaClienti.IdAnagrafica, Cast(1 as int) as TipoAnagrafica 
                                FROM STDBancheClienti 
                                LEFT JOIN STDAnagraficaClienti 
                                    ON STDAnagraficaClienti.IdAnagrafica = STDBancheClienti.IdAnagrafica
                                WHERE IBAN = @IBAN AND (ISNULL(FineValidita, '') = '' OR FineValidita >= @DataRegistrazione) ";
                }
                else
                {
                    return @"SELECT TOP 1 STDAnagraficaFornitori.IdAnagrafica, Cast(2 as int) as TipoAnagrafica 
                                FROM STDBancheFornitori 
                                LEFT JOIN STDAnagraficaFornitori 
                                    ON STDAnagraficaFornitori.IdAnagrafica = STDBancheFornitori.IdAnagrafica
                                WHERE IBAN = @IBAN AND (ISNULL(FineValidita, '') = '' OR FineValidita >= @DataRegistrazione) ";
                }
            }
            else
            {
                if (cliente)
                {
                    return @"SELECT TOP 1 IdAnagrafica, Cast(1 as int) as TipoAnagrafica FROM STDBancheClienti WHERE IBAN = @IBAN ";
                }
                else
                {
                    return @"SELECT TOP 1 IdAnagrafica, Cast(2 as int) as TipoAnagrafica FROM STDBancheFornitori WHERE IBAN = @IBAN ";
                }
            }
        }

        /// <summary>
        /// Builds the validity-date query over STDAnagraficheRiconciliate and appends one
        /// identifier filter.
        /// </summary>
        private string GetQueryAnagraficheRiconciliate(TipoCampoRicercaAnagrafica tipoRicerca)
        {
            // The end date comes from the customer or supplier record, chosen by the reconciled
            // TipoAnagrafica.
            string query = @";WITH CTE_DateValidita AS ( 
	                        Select STDAnagraficheRiconciliate.IdAnagrafica, 
	                        CASE TipoAnagrafica WHEN 1 THEN STDAnagraficaClienti.FineValidita ELSE STDAnagraficaFornitori.FineValidita END as DataFineValidita
	                        FROM STDAnagraficheRiconciliate 
	                        LEFT JOIN STDAnagraficaClienti ON STDAnagraficheRiconciliate.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica AND TipoAnagrafica = 1
	                        LEFT JOIN STDAnagraficaFornitori ON STDAnagraficheRiconciliate.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica AND TipoAnagrafica = 2
                            LEFT JOIN STDAnagrafiche ON STDAnagraficheRiconciliate.IdAnagrafica = STDAnagrafiche.IdAnagrafica
                        )
                        SELECT TOP 1 STDAnagraficheRiconciliate.IdAnagrafica, TipoAnagrafica
                        FROM STDAnagraficheRiconciliate 
                        LEFT JOIN CTE_DateValidita ON STDAnagraficheRiconciliate.IdAnagrafica = CTE_DateValidita.IdAnagrafica 
                        WHERE (ISNULL(DataFineValidita, '') = '' OR DataFineValidita >= @DataRegistrazione) ";

            // The base string ends with a space after its WHERE condition, so each appended AND
            // clause joins it directly; the parameter it names is supplied by the calling lookup.
            switch (tipoRicerca)
            {
                case TipoCampoRicercaAnagrafica.IBAN:
                    return query + "AND IBAN = @IBAN ";
                case TipoCampoRicercaAnagrafica.CodificaFiscale:
                    return query + "AND CodificaFiscale = @CodificaFiscale ";
                case TipoCampoRicercaAnagrafica.RagioneSociale:
                    return query + "AND RagioneSociale = @RagioneSociale";
            }

            // Reached only for a value outside the three members, in which case the query has no
            // identifier filter.
            return query;
        }
        
        /// <summary>
        /// Reads the payer's instalments that match the statement amount and then closes one,
        /// creates an opening instalment, or leaves the entry to the split-payment check.
        /// </summary>
        private void GestisciScadenza(int idPNTemp, List<TestaPrimaNotaDaContabilizzare> teste, RigaEstrattoContoBanca rigaEstratto, RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI, List<RigaContabilePrimeNoteDaContabilizzare> righe, int idBanca)
        {
            // A separate ScadenzeDataLayer is created for each counterpart row with a payer.
            ScadenzeDataLayer scadenzeDataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
            List<RigaScadenza> estratto;

            // A supplier instalment matches when its net balance equals the statement amount. A
            // customer instalment matches on its closing balance, negated for Dare rows, and
            // effects are excluded.
            if (rigaSimulazioneCBI.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            { 
                // The instalments are read for this payer on the account set from its record, in
                // the base currency, and then filtered in memory.
                estratto = scadenzeDataLayer.ReadEstratto(rigaSimulazioneCBI.IdAnagrafica, rigaSimulazioneCBI.TipoAnagrafica, 0, CurrentUserContext.DivisaBase(UserContext.Current), null, null, rigaSimulazioneCBI.CodiceConto).Estratto
                                            .Where(a => a.SaldoNettoVB == rigaEstratto.ImportoDaRiconciliare).ToList();
            }
            else if (rigaSimulazioneCBI.ImportoDareVB != 0)
            {
                // Example: a customer row on Dare for 100 keeps instalments whose closing balance
                // is -100 and that are not effects.
                estratto = scadenzeDataLayer.ReadEstratto(rigaSimulazioneCBI.IdAnagrafica, rigaSimulazioneCBI.TipoAnagrafica, 0, CurrentUserContext.DivisaBase(UserContext.Current), null, null, rigaSimulazioneCBI.CodiceConto).Estratto
                                            .Where(a => a.SaldoChiusuraVB == -rigaEstratto.ImportoDaRiconciliare && !a.Effetto).ToList();
            }
            else
            {
                // Example: a customer row on Avere for 100 keeps instalments whose closing balance
                // is 100 and that are not effects.
                estratto = scadenzeDataLayer.ReadEstratto(rigaSimulazioneCBI.IdAnagrafica, rigaSimulazioneCBI.TipoAnagrafica, 0, CurrentUserContext.DivisaBase(UserContext.Current), null, null, rigaSimulazioneCBI.CodiceConto).Estratto
                                            .Where(a => a.SaldoChiusuraVB == rigaEstratto.ImportoDaRiconciliare && !a.Effetto).ToList();
            }
            // Any match goes to EffettuaChiusura, which still checks the date tolerance and may
            // fall back to an opening.
            if (estratto != null && estratto.Count() != 0)
            {
                EffettuaChiusura(idPNTemp, teste, rigaEstratto, rigaSimulazioneCBI, estratto, righe);
            }
            else if (!CheckSplitPayment(idPNTemp, teste, rigaSimulazioneCBI))
            {
                EffettuaApertura(idPNTemp, teste, rigaSimulazioneCBI);
            }
        }

        /// <summary>
        /// The opening instalment takes the row's amounts, with the document date as its due date
        /// and the causal's payment type.
        /// </summary>
        private void EffettuaApertura(int idPNTemp, List<TestaPrimaNotaDaContabilizzare> teste, RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI)
        {
            // The causal comes from the header, which holds the statement line's CBI code.
            TestaPrimaNotaDaContabilizzare testa = teste.FirstOrDefault(a => a.IdPrimaNota == idPNTemp);
            CausaleCBI causaleCBI = AlbeTorCommon.GetCausaleCBI(this.AlbeTor, testa.CodCausaleCBI);

            RigaScadenza scadenza = new RigaScadenza();
            // The row records that it is linked to an opening instalment.
            rigaSimulazioneCBI.TipoScadenzaCollegata = TipoRata.Apertura;
            scadenza.State = EntityState.Added;
            scadenza.TipoRata = TipoRata.Apertura;
            scadenza.TipologiaPagamento = causaleCBI.IdTipologiaPagamento;
            scadenza.BancaDitta = mEntity.IdBancaDitta;
            scadenza.BancaCliente = rigaSimulazioneCBI.IdBancaCliente;
            // A negative IdScadenza equal to minus the row id is the temporary link between an
            // accounting row and its instalment. Row 2, for example, links through -2. The row
            // gets the same value below.
            scadenza.IdScadenza = -rigaSimulazioneCBI.IdRiga;
            // IdRiga ties the instalment to its row within the temporary entry, and IdDocumento
            // ties it to the entry itself.
            scadenza.IdRiga = rigaSimulazioneCBI.IdRiga;
            // A new opening has a single instalment numbered 1.
            scadenza.NumeroRata = 1;
            scadenza.TipoDocumento = TipologiaDocumento.PagamentoDestinatarioVario;
            scadenza.IdDocumento = rigaSimulazioneCBI.IdPrimaNota;
            scadenza.TipoAnagrafica = rigaSimulazioneCBI.TipoAnagrafica;
            scadenza.IdAnagrafica = rigaSimulazioneCBI.IdAnagrafica;
            scadenza.DataDocumento = testa.DataDocumento;
            // Due date and document date are both the entry's document date, which equals its
            // registration date.
            scadenza.DataScadenza = testa.DataDocumento;
            scadenza.Partita = rigaSimulazioneCBI.Partita;
            scadenza.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            // The instalment repeats the row's two sides in both the plain and the VB fields,
            // since the currency is the base one.
            scadenza.ImportoAvere = rigaSimulazioneCBI.ImportoAvereVB;
            scadenza.ImportoAvereVB = rigaSimulazioneCBI.ImportoAvereVB;
            scadenza.ImportoDare = rigaSimulazioneCBI.ImportoDareVB;
            scadenza.ImportoDareVB = rigaSimulazioneCBI.ImportoDareVB;

            // Opening instalments stay on the header until saving, where they are passed to the
            // posting entity together with the closings.
            testa.ScadenzeApertura.Add(scadenza);
            // A non-zero IdScadenza also stops instalment generation from the payment condition
            // when saving.
            rigaSimulazioneCBI.IdScadenza = -rigaSimulazioneCBI.IdRiga;
        }

        /// <summary>
        /// Returns true when split payment applies to the row's customer or supplier. In that case
        /// the entry is marked incomplete and the caller creates no opening.
        /// </summary>
        private bool CheckSplitPayment(int idPNTemp, List<TestaPrimaNotaDaContabilizzare> teste, RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI)
        {
            ParametriAziendaContabili parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            // Split payment for customers and for suppliers is switched separately in the company
            // parameters.
            bool splitPayment = (parametriAzienda.GestioneSplitPayment == TipoGestioneSplitPayment.SplitPaymentAttivo);
            bool splitPaymentPassivo = (parametriAzienda.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.SplitPaymentAttivo);

            TestaPrimaNotaDaContabilizzare testa = teste.FirstOrDefault(a => a.IdPrimaNota == idPNTemp);

            // With customer split payment active, a subject customer gets no opening. The entry is
            // marked incomplete, so saving skips it.
            if (splitPayment && rigaSimulazioneCBI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && rigaSimulazioneCBI.SoggettoSplitPayment)
            {
                if (testa != null)
                    testa.Incompleta = true;
                return true;
            }
            // The supplier case also needs company split payment and, when a start date is set, a
            // document date on or after it.
            if ((rigaSimulazioneCBI.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && mEntity.AziendaSplitPayment
                && (DBHelper.IsNullDate(mEntity.DataInizioSplitPayment) || (!DBHelper.IsNullDate(mEntity.DataInizioSplitPayment) && testa != null && testa.DataDocumento >= mEntity.DataInizioSplitPayment)))
                    && splitPaymentPassivo && rigaSimulazioneCBI.SoggettoSplitPayment)
            {
                teste.FirstOrDefault(a => a.IdPrimaNota == idPNTemp).Incompleta = true;
                return true;
            }

            // Returning false lets the caller create an opening instalment.
            return false;
        }

        /// <summary>
        /// Closes the first candidate instalment within the date tolerance by creating a closing
        /// instalment that takes its closing balance.
        /// </summary>
        private void EffettuaChiusura(int idPNTemp, List<TestaPrimaNotaDaContabilizzare> teste, RigaEstrattoContoBanca rigaEstratto, RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI, List<RigaScadenza> estratto, List<RigaContabilePrimeNoteDaContabilizzare> righe)
        {
            bool scadenzaTrovata = false;
            foreach (RigaScadenza rigaScadenza in estratto)
            {
                // Only the first instalment whose due date falls within GiorniTolleranza days of
                // the statement date is closed. The loop stops there.
                if (UtilityGestionale.ConfrontaDate(rigaEstratto.DataRegistrazione, rigaScadenza.DataScadenza, (int)mEntity.GiorniTolleranza))
                {
                    rigaSimulazioneCBI.TipoScadenzaCollegata = TipoRata.Chiusura;
                    // This uses the same negative link as the closing instalment built by
                    // CreaScadenzaChiusura.
                    rigaSimulazioneCBI.IdScadenza = -rigaSimulazioneCBI.IdRiga;
                    if (rigaSimulazioneCBI.ImportoDareVB != 0)
                    {
                        // The closing's Dare takes the instalment's closing balance, and the
                        // header passed is the one for this temporary entry.
                        CreaScadenzaChiusura(rigaSimulazioneCBI, rigaScadenza.SaldoChiusuraVB, 0, rigaScadenza, teste.FirstOrDefault(a=>a.IdPrimaNota == idPNTemp), righe);
                        // The closing balance can differ from the statement amount when a supplier
                        // was matched on its net balance. In that case the row takes the closing
                        // balance.
                        if (rigaScadenza.SaldoChiusuraVB != rigaEstratto.ImportoDaRiconciliare)
                        {
                            rigaSimulazioneCBI.ImportoDareVB = rigaScadenza.SaldoChiusuraVB;
                        }
                    }
                    else
                    {
                        // The Avere case mirrors the Dare case, with the balance on the Avere
                        // side.
                        CreaScadenzaChiusura(rigaSimulazioneCBI, 0, rigaScadenza.SaldoChiusuraVB, rigaScadenza, teste.FirstOrDefault(a => a.IdPrimaNota == idPNTemp), righe);
                        if (rigaScadenza.SaldoChiusuraVB != rigaEstratto.ImportoDaRiconciliare)
                        {
                            rigaSimulazioneCBI.ImportoAvereVB = rigaScadenza.SaldoChiusuraVB;
                        }
                    }
                    // The flag tells the code after the loop that no opening is needed.
                    scadenzaTrovata = true;
                    break;
                }
            }
            // If no instalment falls within the tolerance, an opening is created instead, unless
            // split payment marks the entry incomplete.
            if (!scadenzaTrovata && !CheckSplitPayment(idPNTemp, teste, rigaSimulazioneCBI))
            {
                EffettuaApertura(idPNTemp, teste, rigaSimulazioneCBI);
            }
        }

        /// <summary>
        /// Rebuilds the entry's rows for a supplier payment with withholdings. It picks the side,
        /// scales the company INPS and INAIL contributions, totals IRPEF and Enasarco by account,
        /// and lets ImpostaRighePagamento return the complete row set.
        /// </summary>
        private void EffettuaChiusuraScadenzePercipienti(RigaContabilePrimeNoteDaContabilizzare riga, TestaPrimaNotaDaContabilizzare testa, RigaScadenza rigaChiusura, List<RigaContabilePrimeNoteDaContabilizzare> righe)
        {
            decimal contributiInpsAzienda = 0;
            decimal contributiInpsAziendaVB = 0;
            decimal contributiInailAzienda = 0;
            decimal contributiInailAziendaVB = 0;
            // The side is Dare when the closings with withholdings linked to this row sum to zero
            // or more, otherwise Avere.
            TipoSezioneContabile tipoSezioneContabile = testa.ScadenzeChiusura.Where(a => a.IdScadenza == riga.IdScadenza && (a.ImportoIrpefVB != 0 || a.ImportoInpsVB != 0 || a.ImportoInailVB != 0
                                                                                         || a.ImportoEnasarcoVB != 0)).Sum(b => b.ImportoDareVB - b.ImportoAvereVB) >= 0 ? TipoSezioneContabile.Dare : TipoSezioneContabile.Avere;

            // The contributions start at 0, are filled through ref parameters and come back as
            // magnitudes.
            CalcolaContributiAziendaInpsInail(tipoSezioneContabile, rigaChiusura, riga.IdRiga, ref contributiInpsAzienda, ref contributiInpsAziendaVB, ref contributiInailAzienda, ref contributiInailAziendaVB);

            string divisa = string.Empty;
            Pellarex.Common.Cambio cambio = null;

            // Divisa and cambio are the base currency and the exchange data passed to the row
            // builder.
            divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            cambio = AlbeTorCommon.GetCambio(this.AlbeTor);

            // The percipient parameters supply the INPS and INAIL accounts and whether
            // withholdings are posted in detail.
            ParametriAziendaPercipienti parametri = AlbeTorCommon.GetParametriAziendaPercipienti(this.AlbeTor);
            bool registrazioneRitenuteDettagliate = parametri.RegistrazioneRitenuteDettagliate;
            string contoInps = parametri.ContoInps;
            string contoInpsAzienda = parametri.ContoContributiInpsAzienda;
            string contoInail = parametri.ContoInail;
            string contoInailAzienda = parametri.ContoContributiInailAzienda;

            List<TotaliChiusuraPercipienti> totaliChiusuraIrpef = new List<TotaliChiusuraPercipienti>();
            List<TotaliChiusuraPercipienti> totaliChiusuraEnasarco = new List<TotaliChiusuraPercipienti>();
            // Both total lists start empty, so each ends with at most one entry.
            CalcolaTotaliPercipienti(rigaChiusura, totaliChiusuraIrpef, totaliChiusuraEnasarco);

            // The helper receives righe, the closing's withholding amounts and partita, and the
            // row's payer, instalment link and comment, and it returns the rows for the whole
            // entry.
            List<RigaContabilePrimeNoteDaContabilizzare> righePrimeNoteConRitenute = mEntity.ImpostaRighePagamento(testa, righe, tipoSezioneContabile, rigaChiusura.ImportoIrpef, rigaChiusura.ImportoIrpefVB,
                                                                                                rigaChiusura.ImportoEnasarco, rigaChiusura.ImportoEnasarcoVB, rigaChiusura.ImportoInps, rigaChiusura.ImportoInpsVB,
                                                                                                rigaChiusura.ImportoInail, rigaChiusura.ImportoInailVB, totaliChiusuraIrpef, totaliChiusuraEnasarco, contributiInpsAzienda,
                                                                                                contributiInpsAziendaVB, contributiInailAzienda, contributiInailAziendaVB, divisa, cambio, riga.IdAnagrafica, riga.IdScadenza,
                                                                                                rigaChiusura.Partita, riga.Commento, registrazioneRitenuteDettagliate, contoInps, contoInpsAzienda, contoInail, contoInailAzienda);
            AggiornaSlaveRiconciliazioneAutomatica(testa, righe, righePrimeNoteConRitenute);
        }

        /// <summary>
        /// Replaces all rows of an entry with a new list and fills in missing account descriptions.
        /// </summary>
        private void AggiornaSlaveRiconciliazioneAutomatica(TestaPrimaNotaDaContabilizzare testa, List<RigaContabilePrimeNoteDaContabilizzare> righe, List<RigaContabilePrimeNoteDaContabilizzare> righePrimeNoteConRitenute)
        {
            // Every existing row of this entry is dropped and replaced by the returned list, so
            // that list must hold the entry's complete row set. ToList takes a snapshot so that
            // removing rows does not break the enumeration.
            foreach (RigaContabilePrimeNoteDaContabilizzare riga in righe.Where(a => a.IdPrimaNota == testa.IdPrimaNota).ToList())
            {
                righe.Remove(riga);
            }
            foreach (RigaContabilePrimeNoteDaContabilizzare riga in righePrimeNoteConRitenute)
            {
                // Rows are appended at the end of righe, so an entry's rows need not sit next to
                // each other in the list; every lookup goes by IdPrimaNota.
                righe.Add(riga);
                if (string.IsNullOrEmpty(riga.Descrizione))
                {
                    PianoDeiContiSemplificato pianoDeiContiSemplificato = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, riga.CodiceConto);
                    riga.Descrizione = pianoDeiContiSemplificato.Descrizione;
                }
            }
        }

        /// <summary>
        /// Adds to the ref totals the company INPS and INAIL contributions of the document that the
        /// closing refers to, in proportion to the share this closing covers, in document currency
        /// and in base currency.
        /// </summary>
        private void CalcolaContributiAziendaInpsInail(TipoSezioneContabile sezioneContabile, RigaScadenza riga, int idRigaContabile, ref decimal contributiInpsAzienda, ref decimal contributiInpsAziendaVB, ref decimal contributiInailAzienda, ref decimal contributiInailAziendaVB)
        {
            Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor);
            // The document is found through LinkApertura; without a valid document the totals are
            // only made absolute.
            Parcella parcella = AlbeTorCommon.GetDatiParcella(AlbeTor, riga.LinkApertura);
            if (parcella.IsValid)
            {
                // The share of the document covered by this instalment scales the company
                // contributions. For example, 500 of a 1000 document with a company contribution
                // of 40 gives 0.5, which yields 20.
                decimal percentualeImportoAperturaator = parcella.TotaleDocumento != 0 ? (riga.SaldoChiusura > 0 ? riga.ImportoDare : riga.ImportoAvere) / parcella.TotaleDocumento : 0;
                // The sign of the closing balance decides whether the shares are added or
                // subtracted. Example: a closing balance of -500 with ImportoAvere 500 on a 1000
                // document with contribution 40 subtracts 20, and the final Math.Abs gives 20.
                if (riga.SaldoChiusura >= 0)
                {
                    contributiInpsAzienda += cambio.ValutaDocumento.Arrotonda(parcella.ContributoAzienda * percentualeImportoAperturaator);
                    contributiInailAzienda += cambio.ValutaDocumento.Arrotonda(parcella.ContributoInailAzienda * percentualeImportoAperturaator);
                }
                else
                {
                    contributiInpsAzienda -= cambio.ValutaDocumento.Arrotonda(parcella.ContributoAzienda * percentualeImportoAperturaator);
                    contributiInailAzienda -= cambio.ValutaDocumento.Arrotonda(parcella.ContributoInailAzienda * percentualeImportoAperturaator);
                }

                // The VB ratio is computed separately from the base-currency fields and rounded
                // with the base currency, so the two results can differ by rounding.
                decimal percentualeImportoAperturaatorVB = parcella.TotaleDocumentoVB != 0 ? (riga.SaldoChiusuraVB > 0 ? riga.ImportoDareVB : riga.ImportoAvereVB) / parcella.TotaleDocumentoVB : 0;
                if (riga.SaldoChiusuraVB >= 0)
                {
                    contributiInpsAziendaVB += cambio.ValutaBase.Arrotonda(parcella.ContributoAziendaVB * percentualeImportoAperturaatorVB);
                    contributiInailAziendaVB += cambio.ValutaBase.Arrotonda(parcella.ContributoInailAziendaVB * percentualeImportoAperturaatorVB);
                }
                else
                {
                    contributiInpsAziendaVB -= cambio.ValutaBase.Arrotonda(parcella.ContributoAziendaVB * percentualeImportoAperturaatorVB);
                    contributiInailAziendaVB -= cambio.ValutaBase.Arrotonda(parcella.ContributoInailAziendaVB * percentualeImportoAperturaatorVB);
                }
            }

            // Only magnitudes are returned, because the side is carried by tipoSezioneContabile.
            contributiInpsAzienda = Math.Abs(contributiInpsAzienda);
            contributiInailAzienda = Math.Abs(contributiInailAzienda);
            contributiInpsAziendaVB = Math.Abs(contributiInpsAziendaVB);
            contributiInailAziendaVB = Math.Abs(contributiInailAziendaVB);
        }

        /// <summary>
        /// Totals a closing's IRPEF and Enasarco withholdings per tax account, taken from the
        /// percipient causal of its opening, signed by the closing's side and then made absolute.
        /// </summary>
        private void CalcolaTotaliPercipienti(RigaScadenza rigaChiusura, List<TotaliChiusuraPercipienti> totaliChiusuraIrpef, List<TotaliChiusuraPercipienti> totaliChiusuraEnasarco)
        {
            if (rigaChiusura.ImportoIrpef != 0 || rigaChiusura.ImportoIrpefVB != 0
                || rigaChiusura.EnasarcoPercipienti != 0 || rigaChiusura.EnasarcoPercipientiVB != 0)
            {
                CausaliPercipienti causaleApertura = AlbeTorCommon.GetCausaliPercipienti(this.AlbeTor, rigaChiusura.LinkApertura);

                // An existing total for the same account is adjusted; otherwise a new one is added
                // with the signed amount.
                TotaliChiusuraPercipienti totaliChiusuraIrpefConBase = totaliChiusuraIrpef.Find(a => a.Conto == causaleApertura.ContoErario);
                if (totaliChiusuraIrpefConBase == null)
                {
                    // IRPEF on an Avere closing counts negatively, and the total is made absolute
                    // below.
                    if (rigaChiusura.ImportoAvereVB != 0)
                    {
                        // Example: an Avere closing with IRPEF 30 adds a total of -30 for the
                        // account, which becomes 30 below.
                        totaliChiusuraIrpef.Add(new TotaliChiusuraPercipienti(causaleApertura.ContoErario, -rigaChiusura.ImportoIrpef, -rigaChiusura.ImportoIrpefVB));
                    }
                    else
                    {
                        totaliChiusuraIrpef.Add(new TotaliChiusuraPercipienti(causaleApertura.ContoErario, rigaChiusura.ImportoIrpef, rigaChiusura.ImportoIrpefVB));
                    }
                }
                else if (rigaChiusura.ImportoAvereVB != 0)
                {
                    totaliChiusuraIrpefConBase.Totale -= rigaChiusura.ImportoIrpef;
                    totaliChiusuraIrpefConBase.TotaleVB -= rigaChiusura.ImportoIrpefVB;
                }
                else
                {
                    totaliChiusuraIrpefConBase.Totale += rigaChiusura.ImportoIrpef;
                    totaliChiusuraIrpefConBase.TotaleVB += rigaChiusura.ImportoIrpefVB;
                }

                TotaliChiusuraPercipienti totaliChiusuraEnasarcoConBase = totaliChiusuraEnasarco.Find(a => a.Conto == causaleApertura.ContoEnasarcoPercipiente);
                // The Enasarco part uses the percipient's share, EnasarcoPercipienti, and not
                // ImportoEnasarco.
                decimal importoEnasarcoPerc = rigaChiusura.EnasarcoPercipienti;
                decimal importoEnasarcoPercVB = rigaChiusura.EnasarcoPercipientiVB;

                if (totaliChiusuraEnasarcoConBase == null)
                {
                    if (rigaChiusura.ImportoAvereVB != 0)
                    {
                        totaliChiusuraEnasarco.Add(new TotaliChiusuraPercipienti(causaleApertura.ContoEnasarcoPercipiente, -importoEnasarcoPerc, -importoEnasarcoPercVB));
                    }
                    else
                    {
                        totaliChiusuraEnasarco.Add(new TotaliChiusuraPercipienti(causaleApertura.ContoEnasarcoPercipiente, importoEnasarcoPerc, importoEnasarcoPercVB));
                    }
                }
                else if (rigaChiusura.ImportoAvereVB != 0)
                {
                    totaliChiusuraEnasarcoConBase.Totale -= importoEnasarcoPerc;
                    totaliChiusuraEnasarcoConBase.TotaleVB -= importoEnasarcoPercVB;
                }
                else
                {
                    totaliChiusuraEnasarcoConBase.Totale += importoEnasarcoPerc;
                    totaliChiusuraEnasarcoConBase.TotaleVB += importoEnasarcoPercVB;
                }
            }

            // Each list holds at most one entry here. Both start empty in the caller, and this
            // method adds at most one to each.
            if (totaliChiusuraIrpef != null && totaliChiusuraIrpef.Count > 0)
            {
                totaliChiusuraIrpef[0].Totale = Math.Abs(totaliChiusuraIrpef[0].Totale);
                totaliChiusuraIrpef[0].TotaleVB = Math.Abs(totaliChiusuraIrpef[0].TotaleVB);
            }
            if (totaliChiusuraEnasarco != null && totaliChiusuraEnasarco.Count > 0)
            {
                totaliChiusuraEnasarco[0].Totale = Math.Abs(totaliChiusuraEnasarco[0].Totale);
                totaliChiusuraEnasarco[0].TotaleVB = Math.Abs(totaliChiusuraEnasarco[0].TotaleVB);
            }
        }

        /// <summary>
        /// Copies account, name, split-payment status and customer bank from the payer's record
        /// onto the row through mEntity.
        /// </summary>
        private void AssegnaInformazioniAnagrafica(RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI)
        {
            if (rigaSimulazioneCBI.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            {
                AnagraficaFornitore fornitore = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, rigaSimulazioneCBI.IdAnagrafica);
                // A supplier counts as subject to split payment unless NoSoggettoSplitPayment is
                // set.
                mEntity.AssegnaInformazioniAnagrafica(rigaSimulazioneCBI, fornitore.Conto, fornitore.RagioneSociale, !fornitore.NoSoggettoSplitPayment, fornitore.IdBancaCliente);
            }
            else
            {
                // Every type other than supplier is read as a customer; this runs only when
                // IdAnagrafica is non-zero.
                AnagraficaCliente cliente = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, rigaSimulazioneCBI.IdAnagrafica);
                // For customers the split-payment flag is SoggettoSplitPayment taken as it is.
                mEntity.AssegnaInformazioniAnagrafica(rigaSimulazioneCBI, cliente.Conto, cliente.RagioneSociale, cliente.SoggettoSplitPayment, cliente.IdBancaCliente);
            }
        }
         
        /// <summary>
        /// Adds a closing instalment for the matched opening to the header and, when the opening
        /// carries IRPEF, has the entry's rows rebuilt with withholding rows.
        /// </summary>
        private void CreaScadenzaChiusura(RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI, decimal importoDare, decimal importoAvere, RigaScadenza rigaApertura, TestaPrimaNotaDaContabilizzare testa, List<RigaContabilePrimeNoteDaContabilizzare> righe)
        {
            // The instalment starts as a clone of the opening instalment and is then reshaped into
            // a closing. Amounts are written equally to the plain and VB fields because the
            // currency is the base currency.
            RigaScadenza scadenzaChiusura = rigaApertura.Clone() as RigaScadenza;
            scadenzaChiusura.ImportoDare = importoDare;
            scadenzaChiusura.ImportoDareVB = importoDare;
            scadenzaChiusura.ImportoAvere = importoAvere;
            scadenzaChiusura.ImportoAvereVB = importoAvere;
            // Example: importoDare 0 and importoAvere 150 give a closing amount of 150.
            scadenzaChiusura.ImportoChiusura = (importoDare != 0) ? importoDare : importoAvere;
            scadenzaChiusura.ImportoChiusuraVB = (importoDare != 0) ? importoDare : importoAvere;
            // The closing links to the row through the same negative id that EffettuaChiusura
            // already gave the row.
            scadenzaChiusura.IdScadenza = -rigaSimulazioneCBI.IdRiga;
            scadenzaChiusura.NumeroRata = rigaApertura.NumeroRata;
            scadenzaChiusura.TipoRata = TipoRata.Chiusura;
            scadenzaChiusura.Partita = rigaApertura.Partita;
            // LinkApertura points to the opening's own IdScadenza and RataApertura to its
            // instalment number, so the closing names the opening it settles.
            scadenzaChiusura.LinkApertura = rigaApertura.IdScadenza;
            scadenzaChiusura.RataApertura = rigaApertura.NumeroRata;
            // IdDocumento is cleared, unlike openings, which take the temporary entry id.
            scadenzaChiusura.IdDocumento = 0;
            scadenzaChiusura.IdRiga = rigaSimulazioneCBI.IdRiga;
            // The closing's due date is the entry's document date.
            scadenzaChiusura.DataScadenza = testa.DataDocumento;
            scadenzaChiusura.TipoDocumento = TipologiaDocumento.PagamentoDestinatarioVario;
            scadenzaChiusura.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            // The three Modificata flags are set and the inherited unpaid, suspension and
            // customer-bank values are cleared, since the clone copied them from the opening.
            scadenzaChiusura.DataModificata = true;
            scadenzaChiusura.ImportoModificato = true;
            scadenzaChiusura.AnnotazioneModificata = true;
            scadenzaChiusura.RataDaInsoluto = false;
            scadenzaChiusura.BancaCliente = 0;
            scadenzaChiusura.InsolutoNoSopensione = false;
            // The withholding amounts come from the net values of the opening instalment.
            scadenzaChiusura.ImportoIrpef = rigaApertura.ImportoIrpefNetto;
            scadenzaChiusura.ImportoIrpefVB = rigaApertura.ImportoIrpefNettoVB;
            scadenzaChiusura.ImportoEnasarco = rigaApertura.ImportoEnasarcoNetto;
            scadenzaChiusura.ImportoEnasarcoVB = rigaApertura.ImportoEnasarcoNettoVB;
            scadenzaChiusura.EnasarcoPercipienti = rigaApertura.ImportoEnasarcoPercNetto;
            scadenzaChiusura.EnasarcoPercipientiVB = rigaApertura.ImportoEnasarcoPercNettoVB;
            scadenzaChiusura.EnasarcoAzienda = rigaApertura.ImportoEnasarcoAzNetto;
            scadenzaChiusura.EnasarcoAziendaVB = rigaApertura.ImportoEnasarcoAzNettoVB;
            scadenzaChiusura.ImportoInps = rigaApertura.ImportoInpsNetto;
            scadenzaChiusura.ImportoInpsVB = rigaApertura.ImportoInpsNettoVB;
            scadenzaChiusura.ImportoInail = rigaApertura.ImportoInailNetto;
            scadenzaChiusura.ImportoInailVB = rigaApertura.ImportoInailNettoVB;

            // The closing is added before the withholding helpers run, because
            // EffettuaChiusuraScadenzePercipienti reads the header's closings to choose the side.
            testa.ScadenzeChiusura.Add(scadenzaChiusura);

            // With the EngineParcella module and a supplier with IRPEF, the entry's rows are
            // rebuilt by the percipient payment helper.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Percipienti) && rigaApertura.ImportoIrpef != 0 && rigaApertura.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            {
                EffettuaChiusuraScadenzePercipienti(rigaSimulazioneCBI, testa, scadenzaChiusura, righe);
            }
            // Customer IRPEF replaces the entry's rows with the active withholding-tax rows on the
            // closing's side.
            if (rigaApertura.ImportoIrpef != 0 || rigaApertura.ImportoIrpefVB != 0)
            {
                if (rigaApertura.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                {

                    // The side follows the closing: Dare when its ImportoDareVB is non-zero.
                    TipoSezioneContabile tipoSezioneContabile = scadenzaChiusura.ImportoDareVB != 0 ? TipoSezioneContabile.Dare : TipoSezioneContabile.Avere;
                    // ImpostaRigheRitenutaAccontoAttiva gets the temporary entry id, the opening's
                    // IRPEF in base currency and the current rows, and its result replaces the
                    // entry's rows.
                    List<RigaContabilePrimeNoteDaContabilizzare> righePrimenotaConRitenute = mEntity.ImpostaRigheRitenutaAccontoAttiva(testa.IdPrimaNota, rigaApertura.ImportoIrpefVB, tipoSezioneContabile, righe);
                    AggiornaSlaveRiconciliazioneAutomatica(testa, righe, righePrimenotaConRitenute);
                }
            }
        }

        /// <summary>
        /// Returns the selected, non-zero detail lines that share the group's key fields.
        /// </summary>
        private List<RigaEstrattoContoBanca> GetListaNonRaggruppata(RigaEstrattoContoBanca testa)
        {
            return mEntity.RigheEstrattoContoBanca.Where(GetWhere(testa)).ToList();
        }

        /// <summary>
        /// The filter must use the same fields as GetCondizioneRaggruppamento. If they differ, the
        /// detail rows of a group would not add up to the header totals taken from the group sums.
        /// The comparison is against the group's first line, which shares every key field with the
        /// rest of the group.
        /// </summary>
        private Func<RigaEstrattoContoBanca, bool> GetWhere(RigaEstrattoContoBanca testa)
        {
            // The four filters match the four key shapes of GetCondizioneRaggruppamento: causal
            // only, causal with one date, or causal with both dates.
            if (mEntity.ForzaDataRegDaRigaEstratto)
            {
                if (mEntity.ForzaDataCompDaValutaRigaEstratto)
                {
                    return r => r.IsSelected == TempTableColumnIsSelected.Selected && r.ImportoDaRiconciliare != 0
                                && r.DataRegistrazione == testa.DataRegistrazione && r.DataValuta == testa.DataValuta
                                && r.CodCausaleCBI == testa.CodCausaleCBI;
                }

                return r => r.IsSelected == TempTableColumnIsSelected.Selected && r.ImportoDaRiconciliare != 0
                            && r.DataRegistrazione == testa.DataRegistrazione && r.CodCausaleCBI == testa.CodCausaleCBI;
            }

            if (mEntity.ForzaDataCompDaValutaRigaEstratto)
            {
                return r => r.IsSelected == TempTableColumnIsSelected.Selected && r.ImportoDaRiconciliare != 0
                            && r.DataValuta == testa.DataValuta && r.CodCausaleCBI == testa.CodCausaleCBI;
            }

            return r => r.IsSelected == TempTableColumnIsSelected.Selected && r.ImportoDaRiconciliare != 0 && r.CodCausaleCBI == testa.CodCausaleCBI;
        }

        /// <summary>
        /// Creates the header for one statement line or group and appends it to teste with empty
        /// instalment lists.
        /// </summary>
        private void CreaTestaSimulazionePrimaNotaRiconcAutomatica(int idPNTemp, List<TestaPrimaNotaDaContabilizzare> teste, RigaEstrattoContoBanca rigaEstratto)
        {
            TestaPrimaNotaDaContabilizzare rigaSimulazioneCBITesta = new TestaPrimaNotaDaContabilizzare();
            rigaSimulazioneCBITesta.State = EntityState.Added;
            rigaSimulazioneCBITesta.Incompleta = false;
            rigaSimulazioneCBITesta.IdPrimaNota = idPNTemp;

            CausaleCBI causaleCBI = AlbeTorCommon.GetCausaleCBI(this.AlbeTor, rigaEstratto.CodCausaleCBI);

            // The causal's own accounting causal is used when set, otherwise the one chosen on the
            // entity.
            if (!string.IsNullOrEmpty(causaleCBI.CodCausale))
            {
                rigaSimulazioneCBITesta.CausaleContabile = causaleCBI.CodCausale;
            }
            else
            {
                rigaSimulazioneCBITesta.CausaleContabile = mEntity.CausaleContabile;
            }

            // Dates must be set before EsercizioEDI, which is looked up from the registration
            // date.
            ImpostaDateTestaPrimaNota(rigaEstratto.DataRegistrazione, rigaEstratto.DataValuta, rigaSimulazioneCBITesta);

            rigaSimulazioneCBITesta.EsercizioEDI = AlbeTorCommon.GetEsercizio(this.AlbeTor, rigaSimulazioneCBITesta.DataRegistrazione);
            // Dare and Avere totals are both the line amount, with a deviation of 0. Saving
            // requires a deviation of 0.
            rigaSimulazioneCBITesta.TotDare = rigaEstratto.ImportoDaRiconciliare;
            rigaSimulazioneCBITesta.TotAvere = rigaEstratto.ImportoDaRiconciliare;
            rigaSimulazioneCBITesta.CodCausaleCBI = rigaEstratto.CodCausaleCBI;
            rigaSimulazioneCBITesta.Scostamento = 0;
            // The document property comes from the entity and is set again on the posting entity
            // when saving.
            rigaSimulazioneCBITesta.Proprieta = mEntity.CodProprieta;

            // The causal's comment is used when set, otherwise the description of the accounting
            // causal.
            if (!string.IsNullOrWhiteSpace(causaleCBI.Commento))
            {
                rigaSimulazioneCBITesta.Commento = causaleCBI.Commento;
            }
            else
            {
                CausaliContabili causaliContabiliSemplificate = AlbeTorCommon.GetCausaliContabili(AlbeTor, rigaSimulazioneCBITesta.CausaleContabile);
                rigaSimulazioneCBITesta.Commento = causaliContabiliSemplificate.Descrizione;
            }

            // The VAT section comes from the entity; when saving, it decides whether a numbering
            // is assigned.
            rigaSimulazioneCBITesta.SezionaleIva = mEntity.Sezionale;
            rigaSimulazioneCBITesta.NumeroDocumento = string.Empty;
            // Empty instalment lists are needed because the opening and closing builders add to
            // them without creating them.
            rigaSimulazioneCBITesta.ScadenzeApertura = new List<RigaScadenza>();
            rigaSimulazioneCBITesta.ScadenzeChiusura = new List<RigaScadenza>();

            teste.Add(rigaSimulazioneCBITesta);
        }

        /// <summary>
        /// Sets the header's registration, document and competence dates from the statement line or
        /// the entity.
        /// </summary>
        private void ImpostaDateTestaPrimaNota(DateTime dataRegistrazioneRigaEstratto, DateTime dataValutaRigaEstratto, TestaPrimaNotaDaContabilizzare rigaSimulazioneCBITesta)
        {
            // The registration date comes from the statement line or the entity. The competence
            // date comes from the value date or the registration date, according to the two Forza
            // flags. These same flags drive the grouping keys.
            if (mEntity.ForzaDataRegDaRigaEstratto)
            {
                rigaSimulazioneCBITesta.DataRegistrazione = dataRegistrazioneRigaEstratto;
            }
            else
            {
                rigaSimulazioneCBITesta.DataRegistrazione = mEntity.DataRegistrazione;
            }
            // The document date always equals the registration date.
            rigaSimulazioneCBITesta.DataDocumento = rigaSimulazioneCBITesta.DataRegistrazione;
            if (mEntity.ForzaDataCompDaValutaRigaEstratto)
            {
                rigaSimulazioneCBITesta.DataCompetenza = dataValutaRigaEstratto;
            }
            else
            {
                rigaSimulazioneCBITesta.DataCompetenza = rigaSimulazioneCBITesta.DataRegistrazione;
            }
        }

        /// <summary>
        /// Builds one synthetic line per group of selected, non-zero lines with the same key.
        /// Example: with both Forza flags off, two lines with causal A for 100 and 50 on Dare and
        /// one line with causal B for 30 on Avere give two groups, A with ImportoDare 150 and B
        /// with ImportoAvere 30.
        /// </summary>
        private List<RigaEstrattoContoBanca> GetListaRaggruppata()
        {
            // The dates copied from the first line are used only when they are part of the key,
            // since the header takes its dates from the entity when the matching Forza flag is
            // off.
            return mEntity.RigheEstrattoContoBanca
                                .Where(r => r.IsSelected == TempTableColumnIsSelected.Selected && r.ImportoDaRiconciliare != 0)
                                .GroupBy((b) => GetCondizioneRaggruppamento(b))
                                .Select(group => new RigaEstrattoContoBanca
                                    {
                                        CodCausaleCBI = group.First().CodCausaleCBI,
                                        DataRegistrazione = group.First().DataRegistrazione,
                                        DataValuta = group.First().DataValuta,
                                        ImportoDare = group.Sum(a => a.ImportoDare),
                                        ImportoAvere = group.Sum(a => a.ImportoAvere),
                                        ImportoDaRiconciliare = group.Sum(a => a.ImportoDaRiconciliare),
                                    }).ToList();
        }
        /// <summary>
        /// Each key is an anonymous type, which compares by value. Boxing it as object still lets
        /// GroupBy use that value equality, so lines with the same causal code and dates fall into
        /// one group.
        /// </summary>
        private object GetCondizioneRaggruppamento(RigaEstrattoContoBanca r)
        {
            // Each flag that makes the header take a date from the statement line adds that date
            // to the key, so the lines in one group share the header's dates.
            if (mEntity.ForzaDataRegDaRigaEstratto)
            {
                if (mEntity.ForzaDataCompDaValutaRigaEstratto)
                {
                    return new { ccd = r.CodCausaleCBI, dtv = r.DataValuta, dtr = r.DataRegistrazione };
                }

                return new { ccd = r.CodCausaleCBI, dtr = r.DataRegistrazione};
            }

            if (mEntity.ForzaDataCompDaValutaRigaEstratto)
            {
                return new { ccd = r.CodCausaleCBI, dtv = r.DataValuta };
            }

            return new { ccd = r.CodCausaleCBI};
        }

        /// <summary>
        /// Posts each complete, balanced header from the entity with its rows and returns the
        /// validation messages of entries that could not be posted.
        /// </summary>
        public ResultEntity SalvaRiconciliazioneAutomatica(RiconciliazioneEstrattiContoBancaEntity entity)
        {
            mEntity = entity;
            ResultEntity result = new ResultEntity();
            // Headers and rows are read from mEntity.RigheRiconciliazionePrimeNote, where they are
            // tied together by their temporary ids.
            foreach (TestaPrimaNotaDaContabilizzare testa in mEntity.RigheRiconciliazionePrimeNote.Master)
            {
                // Incomplete or unbalanced entries are skipped without a message.
                if (!testa.Incompleta && testa.Scostamento == 0)
                {
                    // A new engine and entity are used for each entry.
                    PrimaNotaEngine engine = this.CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
                    var primaNotaEntity = engine.ExecuteRead<PrimaNotaContabileEntity>();
                    // The header must be filled before the rows, because each row reads the
                    // entity's competence and registration dates to resolve its account.
                    CreaTestaPrimaNotaRiconciliazioneAutomatica(testa, primaNotaEntity);

                    // Rows are picked from UnfilteredSlave by the temporary entry id.
                    foreach (RigaContabilePrimeNoteDaContabilizzare riga in mEntity.RigheRiconciliazionePrimeNote.UnfilteredSlave.Where(a => a.IdPrimaNota == testa.IdPrimaNota))
                    {
                        CreaRigaPrimaNotaRiconciliazioneAutomatica(testa, riga, primaNotaEntity);
                    }

                    // Each valid entry is written in its own transaction, together with its
                    // reconciliation links and payer records. When validation fails, its messages
                    // are collected and the loop continues with the next entry.
                    MessageList messageList = engine.ExecuteCheckEntity();
                    if (primaNotaEntity.IsValidated)
                    {
                        DataDB db = DataDBFactory.DBCreate();
                        // The connection is opened and the transaction begun before the try, and
                        // the finally block closes it.
                        db.Open();
                        db.BeginTransaction();
                        try
                        {

                        // ExecuteUpdate runs on the transaction's connection and assigns the
                        // entry's real id.
                        engine.ExecuteUpdate(db);
 
                        foreach (RigaContabilePrimeNoteDaContabilizzare riga in mEntity.RigheRiconciliazionePrimeNote.UnfilteredSlave.Where(a => a.IdPrimaNota == testa.IdPrimaNota && a.IdEstratto != 0))
                        {
                            // This uses primaNotaEntity.IdPrimaNota, the id assigned by
                            // ExecuteUpdate, not the temporary testa.IdPrimaNota. For that reason
                            // it must run after the update.
                            AggiornaCogPrimeNoteRiconciliate(riga.IdEstratto, riga.IdRigaEstratto, primaNotaEntity.IdPrimaNota, riga.IdRiga, db);
                        }
                        // Payer identifiers from rows with a found customer or supplier are
                        // stored. The IBAN, tax code and name lookups try these records first next
                        // time.
                        foreach (RigaContabilePrimeNoteDaContabilizzare riga in mEntity.RigheRiconciliazionePrimeNote.UnfilteredSlave.Where(a => a.IdPrimaNota == testa.IdPrimaNota &&
                                                                                                                                                a.IdAnagrafica != 0 &&
                                                                                                                                                (!string.IsNullOrEmpty(a.IBANOrdinante) || !string.IsNullOrEmpty(a.CodificaFiscaleOrdinante) || !string.IsNullOrEmpty(a.ClienteOrdinante))))
                        {
                            AggiornaStdAnagraficheRiconciliate(riga, db);
                        }

                        // The commit happens only after the entry, its links and its payer records
                        // have all been written.
                        db.CommitTransaction();
                        }
                        catch
                        {
                            // Any failure rolls back this entry and rethrows, which ends the loop;
                            // entries committed earlier stay saved.
                            db.RollbackTransaction();
                            throw;
                        }
                        finally
                        {
                            db.Close();
                        }
                    }
                    else
                    {
                        foreach (MessageItem message in messageList)
                        {
                            // Each validation message is wrapped in a new message whose format
                            // text takes the original text as its only argument, keeping the
                            // original type.
                            result.MessageList.Add(new MessageItem("Errore nella creazione della prima nota: {0}", -1, message.Type, new string[] { message.Text }));
                        }
                    }
                }
            }

            // Entries skipped as incomplete or unbalanced add no message, so an empty list doesn't
            // mean every header was posted.
            return result;
        }

        /// <summary>
        /// An existing reconciled-payer record found by the chosen identifier is updated. Otherwise
        /// a new one is inserted on the same connection.
        /// </summary>
        private void AggiornaStdAnagraficheRiconciliate(RigaContabilePrimeNoteDaContabilizzare riga, DataDB db)
        {
            // All five values are bound whatever identifier is searched, so the insert or update
            // writes every one of them.
            DataTable table = new DataTable();
            DataParameters parametriAnagrafica = new DataParameters
            {
                new DataParameter("@IdAnagrafica", DataType.Int, riga.IdAnagrafica),
                new DataParameter("@TipoAnagrafica", DataType.Int, riga.TipoAnagrafica),
                new DataParameter("@IBAN", DataType.String, riga.IBANOrdinante),
                new DataParameter("@CodificaFiscale", DataType.String, riga.CodificaFiscaleOrdinante),
                new DataParameter("@RagioneSociale", DataType.String, riga.ClienteOrdinante)
            };

            // The caller passes only rows with at least one non-empty identifier, so the query
            // string is never empty here.
            string query = GetSqlCheckAnagRiconciliata(riga);
            // The read runs on the transaction's connection, so it sees records written earlier in
            // the same transaction.
            db.ExecuteRead(table, query, parametriAnagrafica);
            // An existing record is overwritten with all three identifiers from this row,
            // including any that are empty.
            if (table.Rows.Count > 0)
            {
                // IdAnagRiconciliata of the first matching record is the key that gets updated.
                UpdateAnagraficheRiconciliate(db, (int)table.Rows[0]["IdAnagRiconciliata"], parametriAnagrafica);
            }
            else
            {
                InsertAnagraficheRiconciliate(db, parametriAnagrafica);
            }
        }

        /// <summary>
        /// Chooses the lookup query on STDAnagraficheRiconciliate by the row's identifiers.
        /// </summary>
        private string GetSqlCheckAnagRiconciliata(RigaContabilePrimeNoteDaContabilizzare riga)
        {
            string query = string.Empty;
            // These checks overwrite each other, so the last non-empty field decides the lookup.
            // The name wins over the tax code, and the tax code wins over the IBAN.
            if (!string.IsNullOrEmpty(riga.IBANOrdinante))
            {
                query = @"SELECT * 
                                FROM STDAnagraficheRiconciliate 
                                WHERE IBAN = @IBAN ";
            }
            if (!string.IsNullOrEmpty(riga.CodificaFiscaleOrdinante))
            {
                query = @"SELECT * 
                                FROM STDAnagraficheRiconciliate 
                                WHERE CodificaFiscale = @CodificaFiscale ";
            }
            if (!string.IsNullOrEmpty(riga.ClienteOrdinante))
            {
                query = @"SELECT * 
                                FROM STDAnagraficheRiconciliate 
                                WHERE RagioneSociale = @RagioneSociale ";
            }
            return query;
        }

        /// <summary>
        /// GetNextCounter supplies the new record's key, and the parameter is appended to the list
        /// built by the caller.
        /// </summary>
        private void InsertAnagraficheRiconciliate(DataDB db, DataParameters parameters)
        {
            int idAnagRiconciliata = GetNextCounter("STDAnagraficheRiconciliate");
            parameters.Add(new DataParameter("@IdAnagRiconciliata", DataType.Int, idAnagRiconciliata));

            string query = @"INSERT INTO STDAnagraficheRiconciliate (IdAnagRiconciliata, IdAnagrafica, TipoAnagrafica, IBAN, CodificaFiscale, RagioneSociale) 
                                VALUES(@IdAnagRiconciliata, @IdAnagrafica, @TipoAnagrafica, @IBAN, @CodificaFiscale, @RagioneSociale)";
            db.ExecuteCommand(query, parameters);
        }

        private void UpdateAnagraficheRiconciliate(DataDB db, int idAnagRiconciliata, DataParameters parameters)
        {
            // The key is assigned its own value in SET and used in WHERE, so only that record
            // changes.
            parameters.Add(new DataParameter("@IdAnagRiconciliata", DataType.Int, idAnagRiconciliata));

            string query = @"UPDATE STDAnagraficheRiconciliate
                                SET IdAnagRiconciliata = @IdAnagRiconciliata, IdAnagrafica = @IdAnagrafica, TipoAnagrafica = @TipoAnagrafica, 
                                    IBAN = @IBAN, CodificaFiscale = @CodificaFiscale, RagioneSociale = @RagioneSociale 
                                WHERE IdAnagRiconciliata = @IdAnagRiconciliata ";
            db.ExecuteCommand(query, parameters);
        }

        /// <summary>
        /// Writes one reconciliation link between a statement line and a posted row, stamped with
        /// the application date and the current user.
        /// </summary>
        private void AggiornaCogPrimeNoteRiconciliate(int idEstratto, int idRigaEstratto, int idPrimaNota, int idRigaPrimaNota, DataDB db)
        {
            int idRiconciliazione = GetNextCounter("COGPrimeNoteRiconciliate");
            DataParameters parametriRiconciliazione = new DataParameters
            {
                new DataParameter("@IdRiconciliazione", DataType.Int, idRiconciliazione),
                new DataParameter("@IdEstratto", DataType.Int, idEstratto),
                new DataParameter("@IdRigaEstratto", DataType.Int, idRigaEstratto),
                new DataParameter("@IdPrimaNota", DataType.Int, idPrimaNota),
                new DataParameter("@IdRigaPrimaNota", DataType.Int, idRigaPrimaNota),
                new DataParameter("@DataRiconciliazione", DataType.Date, UserContext.Current.DataApplicazione),
                new DataParameter("@UtenteRiconciliazione", DataType.String, UserContext.Current.User)
            };

            string query = @"INSERT INTO COGPrimeNoteRiconciliate (IdRiconciliazione, IdEstratto, IdRigaEstratto, IdPrimaNota, IdRigaPrimaNota, 
                                                    DataRiconciliazione, UtenteRiconciliazione) 
                                                VALUES (@IdRiconciliazione, @IdEstratto, @IdRigaEstratto, @IdPrimaNota, @IdRigaPrimaNota, @DataRiconciliazione, 
                                                    @UtenteRiconciliazione)";
            db.ExecuteCommand(query, parametriRiconciliazione);
        }

        /// <summary>
        /// Adds one row to the posting entity from a simulated row.
        /// </summary>
        private void CreaRigaPrimaNotaRiconciliazioneAutomatica(TestaPrimaNotaDaContabilizzare testa, RigaContabilePrimeNoteDaContabilizzare riga, PrimaNotaContabileEntity primaNotaEntity)
        {
            // The row is created and added to the entity's row collection before its fields are
            // set.
            PrimaNotaRigaContabileDef rigaContabile = RigheContabiliExt.CreateRow(primaNotaEntity.GetRigheContabili()) as PrimaNotaRigaContabileDef;
            RigheContabiliExt.Add(primaNotaEntity.GetRigheContabili(), rigaContabile);

            rigaContabile.IdRiga = riga.IdRiga;
            rigaContabile.NumeroRiga = riga.NumeroRiga;
            rigaContabile.CodiceConto = riga.CodiceConto;
            rigaContabile.Commento = riga.Commento;
            rigaContabile.TipoAnagrafica = riga.TipoAnagrafica;
            rigaContabile.IdAnagrafica = riga.IdAnagrafica;
            // Account results are resolved after the account and payer are set, using the entity's
            // competence and registration dates.
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica,
                                                                                               primaNotaEntity.DataCompetenzaContabile, primaNotaEntity.DataRegistrazione));
            // Amounts go to both the plain and the VB fields, as the entry is in the base
            // currency.
            rigaContabile.ImportoDare = riga.ImportoDareVB;
            rigaContabile.ImportoDareVB = riga.ImportoDareVB;
            rigaContabile.ImportoAvere = riga.ImportoAvereVB;
            rigaContabile.ImportoAvereVB = riga.ImportoAvereVB;
            rigaContabile.GeneraScadenze = riga.GeneraScadenze;
            rigaContabile.IdScadenza = riga.IdScadenza;

            // Instalments are generated from the payment condition only for rows with no linked
            // instalment yet.
            if (riga.GeneraScadenze && riga.IdScadenza == 0 && !string.IsNullOrEmpty(mEntity.CondizionePagamento))
            {
                Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
                // The parameters are built from the row, the header and the exchange data, and the
                // generated instalments are set on the entity.
                ParametriScadenzeApertura parametriScadenze = mEntity.GeneraParametriScadenzeApertura(riga, testa, cambio);
                Scadenze scadenze = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").GeneraScadenze(parametriScadenze);
                primaNotaEntity.SetScadenze(scadenze);
            }
        }

        /// <summary>
        /// Fills the posting entity's header from the simulated header and the entity settings, and
        /// attaches the simulated instalments.
        /// </summary>
        private void CreaTestaPrimaNotaRiconciliazioneAutomatica(TestaPrimaNotaDaContabilizzare testa, PrimaNotaContabileEntity primaNota)
        {
            // Warnings stay on only when WarningBloccanti is set.
            primaNota.WarningOff = !mEntity.WarningBloccanti;
            primaNota.IgnoraWarningAnno = true;
            primaNota.CausaleContabile = testa.CausaleContabile;
            // SetCausale takes the causal record looked up from the code just assigned.
            primaNota.SetCausale(AlbeTorCommon.GetCausaliContabili(this.AlbeTor, primaNota.CausaleContabile), true);
            primaNota.DataRegistrazione = testa.DataRegistrazione;
            primaNota.DataCompetenzaContabile = testa.DataCompetenza;
            primaNota.DataDocumento = testa.DataDocumento;
            primaNota.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            primaNota.Commento = testa.Commento;
            primaNota.Proprieta = mEntity.CodProprieta;
            primaNota.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, primaNota.Proprieta), true);
            // The fiscal year here follows the competence date, while the header's EsercizioEDI
            // was taken from the registration date.
            primaNota.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(this.AlbeTor, primaNota.DataCompetenzaContabile));
            primaNota.SezionaleIva = testa.SezionaleIva;
            // Numbering is refreshed after the VAT section and registration date are set, since
            // both feed GetNumerazioneDocumento.
            RefreshNumerazioni(primaNota);
            primaNota.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor));

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                primaNota.CodCausaleCommessa = primaNota.Impostazioni.CodCausaleCommessa;
                primaNota.SetDatiDefaultAnalitica();
            }

            // The openings and closings built during simulation are passed as they are, and
            // ScadenzeManuali is set right after.
            primaNota.SetScadenze(new Scadenze
            {
                Aperture = testa.ScadenzeApertura,
                Chiusure = testa.ScadenzeChiusura
            });
            primaNota.ScadenzeManuali = true;
        }

        /// <summary>
        /// Looks up the document numbering for the entry and assigns it.
        /// </summary>
        private void RefreshNumerazioni(PrimaNotaEntity primaNotaContabileEntity)
        {
            // Without a VAT section no numbering is assigned.
            if (string.IsNullOrWhiteSpace(primaNotaContabileEntity.SezionaleIva))
            {
                return;
            }

            // The lookup uses the entry's document type, family, register, VAT section, number and
            // protocol, and its last argument is the negation of NumerazioneDaAssegnare.
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, primaNotaContabileEntity.TipoDocumento, primaNotaContabileEntity.DataRegistrazione,
                                                                                       primaNotaContabileEntity.TipoFamiglia, primaNotaContabileEntity.TipoRegistro, primaNotaContabileEntity.SezionaleIva,
                                                                                       primaNotaContabileEntity.NumeroDocumento, primaNotaContabileEntity.Protocollo, !primaNotaContabileEntity.NumerazioneDaAssegnare);
            primaNotaContabileEntity.AssegnaInformazioniNumerazione(numerazione, false);
        }
        
        /// <summary>
        /// This selects which identifier column the validity-date query for reconciled payers
        /// filters on.
        /// </summary>
        private enum TipoCampoRicercaAnagrafica
        {
            /// <summary>
            /// Each member selects one AND clause in GetQueryAnagraficheRiconciliate.
            /// </summary>
            IBAN,
            CodificaFiscale,
            RagioneSociale
        }
    }
}
