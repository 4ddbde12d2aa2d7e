/*
 * Reconciles bank-statement rows with the effetti (bills) presented to a company bank in distinte,
 * then posts the accounting for the ones the user matched. RiconciliaEffetti reads both sides for
 * one bank over a date window that the tolerance widens. SalvaRiconciliazioneEffetti groups the
 * selected effetti linked to each selected statement row by distinta and StatoEffetto, and
 * GeneraPNIncassoInsoluto builds one prima nota per group: a collection (incasso) or an unpaid
 * (insoluto) entry with bank, portfolio, customer and withholding-tax rows. When both the journal
 * entry and the distinta validate, one transaction saves the distinta, the journal entry, the new
 * effetto states, the suspended-VAT references and the reconciliation links. The field
 * mIdRigheBancaList carries the journal row ids from the row builders to
 * AggiornaCogPrimeNoteRiconciliate, so within a group it must be reset first, filled while rows
 * are built, and read last.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;
using System;
using Pellarex.Enum;
using Pellarex.Distinte;
using System.Data;
using System.Text;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Data layer specifico
    /// </summary>
    public class RiconcBancEffettiDataLayer : DataLayerBase
    {
        /// <summary>
        /// Holds the IdRiga of the journal rows built for the group being posted: every bank row
        /// from CreaRigaBanca, plus portfolio rows from CreaRigaChiusuraPortafoglioCliente when
        /// daInsoluto is true. It stays null until GeneraPNIncassoInsoluto assigns a new list, so
        /// both adders need that assignment to run first. AggiornaCogPrimeNoteRiconciliate writes
        /// one reconciliation record per entry.
        /// </summary>
        List<int> mIdRigheBancaList;

        /// <summary>
        /// The constructor only forwards itemName to DataLayerBase. Being protected, it can be
        /// called directly only from this class or its subclasses.
        /// </summary>
        protected RiconcBancEffettiDataLayer(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Runs two independent reads with the same bank, dates and tolerance and returns them as a
        /// tuple. The statement rows come from a stored procedure and the effetti from an inline
        /// query. This class only reads NrRigaEstrattoCollegata and IsSelected on the returned rows
        /// and never sets them, so the pairing reaches SalvaRiconciliazioneEffetti through the
        /// caller.
        /// </summary>
        public (ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca, ObservableList<RigaEffetti> righeEffetti) RiconciliaEffetti(int idBancaDitta, DateTime dallaData, DateTime allaData,
            int giorniTolleranza, bool soloEsclusi, StatoRigaEstratto stato)
        {
            // soloEsclusi and stato filter only the statement side. The effetti query below takes
            // just the bank and the widened dates.
            ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca = LeggiRigheEstrattoConto(idBancaDitta, dallaData, allaData, giorniTolleranza, soloEsclusi, stato);
            ObservableList<RigaEffetti> righeEffetti = LeggiRigheEffetti(idBancaDitta, dallaData, allaData, giorniTolleranza);

            return (righeEstrattoContoBanca, righeEffetti);
        }

        /// <summary>
        /// Widens the window on both ends by giorniTolleranza. Example: window day 10 to day 31
        /// with tolerance 5 reads day 5 to day 36 (that is, 5 days into the next month). A negative
        /// tolerance narrows the window instead.
        /// </summary>
        private ObservableList<RigaEstrattoContoBanca> LeggiRigheEstrattoConto(int idBancaDitta, DateTime dallaData, DateTime allaData, 
            int giorniTolleranza, bool soloEsclusi, StatoRigaEstratto stato)
        {
            // @SoloEffetti is always true here, so the procedure is always asked for the effetti
            // subset of statement rows. stato is passed as its enum value under DataType.Int.
            DataParameters dataParameters = new DataParameters()
            {
                new DataParameter("@IdBancaDitta", DataType.Int, idBancaDitta),
                new DataParameter("@DallaData", DataType.Date, dallaData.AddDays(-giorniTolleranza)),
                new DataParameter("@AllaData", DataType.Date,  allaData.AddDays(giorniTolleranza)),
                new DataParameter("@Stato", DataType.Int,  stato),
                new DataParameter("@SoloEffetti", DataType.Boolean, true),
                new DataParameter("@SoloEsclusi", DataType.Boolean, soloEsclusi)
            };

            // A new DataDB comes from DataDBFactory.DBCreate for each read. No transaction is
            // involved, because this method only reads.
            return DataDBFactory.DBCreate().ExecuteStoredProc<ObservableList<RigaEstrattoContoBanca>>("COGRigheEstrattoContoBanca", dataParameters);
        }

        /// <summary>
        /// Uses the same date widening as the statement read, but on
        /// COGScadenzeAperture.DataScadenza, the effetto due date. The bank filter applies to the
        /// distinta's company bank, not to the customer's bank.
        /// </summary>
        private ObservableList<RigaEffetti> LeggiRigheEffetti(int idBancaDitta, DateTime dallaData, DateTime allaData, int giorniTolleranza)
        {
            DataParameters dataParameters = new DataParameters()
            {
                new DataParameter("@BancaDitta", DataType.Int, idBancaDitta),
                new DataParameter("@DallaData", DataType.Date, dallaData.AddDays(-giorniTolleranza)),
                new DataParameter("@AllaData", DataType.Date,  allaData.AddDays(giorniTolleranza))
            };

            // Each opening rata is joined to its journal row (an INNER JOIN, so a rata without a
            // COGPrimeNoteRCont row is dropped) and to its distinta, company bank, customer and
            // customer bank. ImportoVB is base-currency dare minus avere, with nulls counted as 0.
            // The WHERE tests COGDistinte columns, so rows without a distinta fall out despite the
            // LEFT JOIN. Logically the state test keeps StatoEffetto 2, plus StatoEffetto 1 when
            // the distinta is in state 3 for a bank with Accettazione 0 or in state 4 otherwise.
            // GROUP BY collapses join duplicates into one row per listed column combination,
            // CodConto included.
            string query = @"SELECT COGScadenzeAperture.IdDistinta, COGScadenzeAperture.DataScadenza, COGScadenzeAperture.IdScadenza, COGScadenzeAperture.NrRata, 
                                COGScadenzeAperture.StatoEffetto, COGScadenzeAperture.IdAnagrafica, COGScadenzeAperture.IdBancaCliente, COGScadenzeAperture.ImportoIrpef, 
                                COGScadenzeAperture.ImportoIrpefVB, COGScadenzeAperture.Partita, STDBancheClienti.Descrizione as BancaCliente, 
                                ((ISNULL(COGScadenzeAperture.ImportoDareVB, 0) - (ISNULL(COGScadenzeAperture.ImportoAvereVB, 0)))) AS ImportoVB, 
                                STDBancheDitta.IDBanca AS IDBancaDitta, STDBancheDitta.Descrizione as Banca, STDBancheDitta.Accettazione AS Accettazione, 
                                COGDistinte.StatoDistinta, COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, COGDistinte.DistintaAccorpata, 
                                COGScadenzeAperture.NumeroDocumento AS NumDocEme, COGScadenzeAperture.DataDoc AS DataDocEme, STDAnagrafiche.RagioneSociale as Cliente,  
                                CogPrimeNoteRCont.Codconto
                            FROM COGScadenze AS COGScadenzeAperture 
                            INNER JOIN COGPrimeNoteRCont On COGScadenzeAperture.IdScadenza = COGPrimeNoteRCont.IdScadenza 
                            LEFT OUTER JOIN COGScadenze AS COGScadenzeChiusure 
                                ON ((COGScadenzeChiusure.TipoRata = 1 AND COGScadenzeChiusure.TipoAnagrafica = 1 
                                    AND COGScadenzeAperture.IdScadenza = COGScadenzeChiusure.LinkApertura AND COGScadenzeAperture.NrRata  = COGScadenzeChiusure.RataApertura) 
                                    AND (COGScadenzeChiusure.IDDistinta IS NULL OR COGScadenzeChiusure.IDDistinta <> COGScadenzeAperture.IDDistinta)) 
                            LEFT OUTER JOIN STDAnagrafiche ON COGScadenzeAperture.IdAnagrafica = STDAnagrafiche.IdAnagrafica 
                            LEFT OUTER JOIN COGDistinte ON COGScadenzeAperture.IdDistinta = COGDistinte.IdDistinta      
                            LEFT OUTER JOIN STDBancheDitta ON COGDistinte.IdBancaDitta = STDBancheDitta.IdBanca     
                            LEFT OUTER JOIN STDBancheClienti 
                                ON COGScadenzeAperture.IdBancaCliente = STDBancheClienti.IdBanca And COGScadenzeAperture.IdAnagrafica = STDBancheClienti.IdAnagrafica           
                            WHERE COGDistinte.IdBancaDitta = @BancaDitta
                            AND COGScadenzeAperture.DataScadenza BETWEEN @DallaData AND @AllaData          
                            AND Not COGScadenzeAperture.IDDistinta Is Null AND COGDistinte.TipoDocumento = 25       
                            AND ((COGScadenzeAperture.StatoEffetto = 1 AND ((STDBancheDitta.Accettazione = 0 AND StatoDistinta = 3) 
                                OR (STDBancheDitta.Accettazione <> 0 AND StatoDistinta = 4))) 
                                OR (COGScadenzeAperture.StatoEffetto = 2 OR (COGScadenzeAperture.StatoEffetto = 1 AND ((STDBancheDitta.Accettazione = 0 AND StatoDistinta = 3) 
                                OR (STDBancheDitta.Accettazione <> 0 AND StatoDistinta = 4))))) 
                            GROUP BY COGScadenzeAperture.NumeroDocumento, COGScadenzeAperture.DataDoc, COGScadenzeAperture.IdDistinta, COGScadenzeAperture.DataScadenza, 
                                COGScadenzeAperture.IdScadenza, COGScadenzeAperture.NrRata, COGScadenzeAperture.StatoEffetto, COGScadenzeAperture.IdAnagrafica, 
                                COGScadenzeAperture.IdBancaCliente, COGScadenzeAperture.ImportoIrpef, CogScadenzeAperture.ImportoIrpefVB, COGScadenzeAperture.Partita, 
                                COGScadenzeAperture.ImportoDareVB, COGScadenzeAperture.ImportoAvereVB, STDBancheDitta.IDBanca, STDBancheDitta.Descrizione, STDBancheDitta.Accettazione, 
                                COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, COGDistinte.DistintaAccorpata, COGDistinte.StatoDistinta, 
                                STDAnagrafiche.RagioneSociale, COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, COGPrimeNoteRCont.CodConto, 
                                STDBancheClienti.Descrizione 
                            ORDER BY COGScadenzeAperture.DataScadenza, Cliente, COGDistinte.DataDistinta, COGDistinte.NumeroDistinta";
            // The column aliases (BancaCliente, ImportoVB, IDBancaDitta, NumDocEme, DataDocEme,
            // Cliente and so on) are the names the reader receives. Renaming one changes what
            // reaches the RigaEffetti list.
            return DataDBFactory.DBCreate().ExecuteRead<ObservableList<RigaEffetti>>(query, dataParameters);
        }

        /// <summary>
        /// Processes the selected statement rows in list order. Each one can produce several
        /// journal entries, one per (distinta, StatoEffetto) group, and each entry is saved in its
        /// own transaction. Validation failures are only collected in result.MessageList. A
        /// database exception propagates and stops the loop, but groups committed before it stay
        /// saved. warningBloccanti reaches both entities inverted, as WarningOff.
        /// </summary>
        public ResultEntity SalvaRiconciliazioneEffetti(bool warningBloccanti, int idBancaDitta, string causaleContabile, string codProprieta, string sezionale,
            DateTime dataRegistrazione, bool forzaDataRegDaRigaEstratto, bool forzaDataCompDaValutaRigaEstratto, ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca,
            ObservableList<RigaEffetti> righeEffettiTotale)
        {
            // Starts with no messages. If no statement row is selected, this empty result is
            // returned unchanged.
            ResultEntity result = new ResultEntity();
            
            foreach (RigaEstrattoContoBanca rigaEstrattoBanca in righeEstrattoContoBanca.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected))
            {
                // Only selected effetti whose NrRigaEstrattoCollegata equals this statement row's
                // NrRiga are kept. They are grouped by (IdDistinta, StatoEffetto), and each group
                // becomes a summary row: header fields come from the first member and the amounts
                // are summed. Example: selected effetti of distinta 7 with Da_Emettere 100 and 50
                // plus Incassato 30 give two summaries, (7, Da_Emettere, 150) and (7, Incassato,
                // 30), and each is posted separately. The summaries carry no IdScadenza or NrRata,
                // so the detail rows are filtered again later.
                List<RigaEffetti> righeEffettiDistinte = righeEffettiTotale.Where(b => b.NrRigaEstrattoCollegata == rigaEstrattoBanca.NrRiga
                                                    && b.IsSelected == TempTableColumnIsSelected.Selected)
                                                .GroupBy(a => new { a.IdDistinta, a.StatoEffetto })
                                                .Select(group => new RigaEffetti 
                                                { 
                                                    IdDistinta = group.First().IdDistinta, 
                                                    NumeroDistinta = group.First().NumeroDistinta,
                                                    DataDistinta = group.First().DataDistinta,
                                                    DistintaAccorpata = group.First().DistintaAccorpata,
                                                    ImportoVB = group.Sum(a => a.ImportoVB),
                                                    ImportoIrpef = group.Sum(a => a.ImportoIrpef),
                                                    ImportoIrpefVB = group.Sum(a => a.ImportoIrpefVB),
                                                    StatoEffetto = group.First().StatoEffetto
                                                }).ToList();

                // The statement row's TipoCausaleEffetto decides incasso or insoluto for every
                // group of this row. With an empty group list, nothing is posted for it.
                if (righeEffettiDistinte != null)
                    GeneraPNIncassoInsoluto(rigaEstrattoBanca.TipoCausaleEffetto, warningBloccanti, idBancaDitta, causaleContabile, codProprieta, sezionale, dataRegistrazione,
                        forzaDataRegDaRigaEstratto, forzaDataCompDaValutaRigaEstratto, righeEffettiDistinte, rigaEstrattoBanca, righeEffettiTotale, result);
            }

            return result;
        }

        /// <summary>
        /// Posts one journal entry per summary group. The sequence is: read a fresh prima nota and
        /// the distinta, fill the header, add the incasso or insoluto rows, add the withholding
        /// rows, validate the journal entry, update and validate the distinta counters, then save
        /// everything in one transaction. The counters and the list of reconciled row ids are
        /// rebuilt for each group.
        /// </summary>
        private void GeneraPNIncassoInsoluto(TipoCausaleCBIEffetto tipoOperazione, bool warningBloccanti, int idBancaDitta, string causaleContabile, string codProprieta, string sezionale,
            DateTime dataRegistrazione, bool forzaDataRegDaRigaEstratto, bool forzaDataCompDaValutaRigaEstratto, List<RigaEffetti> righeEffetti, RigaEstrattoContoBanca rigaEstrattoBanca,
            ObservableList<RigaEffetti> righeEffettiTotale, ResultEntity result)
        {
            foreach (RigaEffetti rigaEffetto in righeEffetti)
            {
                // Only one branch fills these. EffettuaIncasso sets nrEffettiSelezionatiDistinta
                // and EffettuaInsoluto sets the four insoluto values. The others stay zero, and
                // SistemaNumeroEffettiImportiDistinta reads only the ones that match
                // tipoOperazione.
                int nrEffettiSelezionatiDistinta = 0;
                int nrEffettiInsolutiDaEmessi = 0;
                int nrEffettiInsolutiDaIncassati = 0;
                decimal importoEffettiInsolutiDaEmessi = 0;
                decimal importoEffettiInsolutiDaIncassati = 0;
                
                // Must be reset before any row builder runs for this group. Otherwise the ids of
                // rows from the previous group's journal entry would be linked to this entry in
                // COGPrimeNoteRiconciliate.
                mIdRigheBancaList = new List<int>();

                // These are the individual effetti behind the summary, selected by the same filter
                // as the grouping plus the two group keys. The insoluto builders use them for
                // per-effetto rows, and AggiornaTabelleCollegate uses them for the state updates
                // and suspended-VAT references.
                List<RigaEffetti> righeEffettiDettagliate = righeEffettiTotale.Where(b => b.NrRigaEstrattoCollegata == rigaEstrattoBanca.NrRiga 
                        && b.IsSelected == TempTableColumnIsSelected.Selected
                        && b.IdDistinta == rigaEffetto.IdDistinta
                        && b.StatoEffetto == rigaEffetto.StatoEffetto).ToList();

                // creazione primanota
                PrimaNotaEngine primaNotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
                // The engine returns the entity it later checks and saves; ExecuteCheckEntity and
                // ExecuteUpdate take no entity argument. The entity therefore has to be filled
                // through this same primaNotaEngine instance.
                PrimaNotaContabileEntity primaNota = primaNotaEngine.ExecuteRead<PrimaNotaContabileEntity>();

                // recuperare distinta attiva
                DistinteEffettiEngine distintaEffettiEngine = CreateEngine<DistinteEffettiEngine>("DistintaEffetti");
                // The distinta is re-read for every group. Two groups of the same distinta
                // (different StatoEffetto) each start from the stored values, which include the
                // counters saved by the earlier group's commit.
                DistinteEffettiEntity distinta = distintaEffettiEngine.ExecuteRead<DistinteEffettiEntity>(rigaEffetto.IdDistinta, false);

                // Both entities get the same inverted flag. Passing warningBloccanti = true leaves
                // WarningOff false on both.
                distinta.WarningOff = !warningBloccanti;
                primaNota.WarningOff = !warningBloccanti;

                // Set unconditionally, whatever warningBloccanti is.
                primaNota.IgnoraWarningAnno = true;


                // The header gets the group's summed ImportoVB, the distinta number and date, and
                // the statement row's CBI causale, registration date and value date. It must run
                // before any row is added, because the row builders read DataCompetenzaContabile
                // and DataRegistrazione from the header.
                CreaTestaPrimaNotaEffetti(rigaEffetto.ImportoVB, rigaEffetto.NumeroDistinta, rigaEffetto.DataDistinta, rigaEstrattoBanca.CodCausaleCBI,
                    rigaEstrattoBanca.DataRegistrazione, rigaEstrattoBanca.DataValuta, tipoOperazione,
                    causaleContabile, codProprieta, sezionale, dataRegistrazione, forzaDataRegDaRigaEstratto, forzaDataCompDaValutaRigaEstratto, primaNota);

                // Bank data is loaded from the idBancaDitta parameter. The effetti query already
                // restricted the distinte to this company bank.
                BancaDitta bancaEDI = AlbeTorCommon.GetBancheDitta(base.AlbeTor, idBancaDitta);

                // Every value other than Incasso takes the insoluto path.
                if (tipoOperazione == TipoCausaleCBIEffetto.Incasso)
                {
                    // INCASSO
                    EffettuaIncasso(rigaEstrattoBanca.NrRiga, rigaEffetto, primaNota, bancaEDI, righeEffettiTotale, out nrEffettiSelezionatiDistinta);
                }
                else
                {
                    // INSOLUTO
                    EffettuaInsoluto(rigaEstrattoBanca.NrRiga, rigaEffetto, righeEffettiDettagliate, primaNota, bancaEDI, righeEffettiTotale,
                        out nrEffettiInsolutiDaEmessi, out nrEffettiInsolutiDaIncassati, out importoEffettiInsolutiDaEmessi, out importoEffettiInsolutiDaIncassati);
                }

                // Uses the group's summed withholding amounts. The last argument swaps the dare
                // and avere sides for an insoluto.
                ImpostaRigheRitenutaAccontoAttiva(primaNota, rigaEffetto.ImportoIrpef, rigaEffetto.ImportoIrpefVB, (tipoOperazione == TipoCausaleCBIEffetto.Insoluto));

                // Called once every contabile row has been added, so the check covers the complete
                // entry.
                primaNota.VerificaPresenzaRigheInfragruppo();

                // The distinta is changed only after the journal entry validates, so a rejected
                // entry leaves the distinta counters untouched. The messages are used only on
                // failure.
                MessageList messages = primaNotaEngine.ExecuteCheckEntity();
                if (primaNota.IsValidated)
                {
                    // Applies the group's amount and counts to the distinta read for this group.
                    SistemaNumeroEffettiImportiDistinta(tipoOperazione, rigaEffetto.ImportoVB, nrEffettiSelezionatiDistinta,
                        nrEffettiInsolutiDaEmessi, nrEffettiInsolutiDaIncassati, importoEffettiInsolutiDaEmessi, importoEffettiInsolutiDaIncassati, distinta);

                    // Marks the distinta as modified before its check and its update run.
                    distinta.EntityState = CardEntityState.Modified;
                    MessageList messagesDistinta = distintaEffettiEngine.ExecuteCheckEntity();

                    if (distinta.IsValidated)
                    {
                        // Everything written for the group shares this one connection and
                        // transaction. The order is distinta, journal entry, effetto states with
                        // suspended-VAT references, then reconciliation links. Any exception rolls
                        // back the whole group and is rethrown, and the connection is closed in
                        // every case.
                        DataDB db = DataDBFactory.DBCreate();
                        try
                        {
                            db.Open();
                            db.BeginTransaction();

                            distintaEffettiEngine.ExecuteUpdate(db);
                            primaNotaEngine.ExecuteUpdate(db);

                            AggiornaTabelleCollegate(righeEffettiDettagliate, tipoOperazione, db);

                            // Runs after primaNotaEngine.ExecuteUpdate and reads
                            // primaNota.IdPrimaNota and the collected row ids at that point. It
                            // links them to the statement's IdEstratto and IdRiga.
                            AggiornaCogPrimeNoteRiconciliate(rigaEstrattoBanca.IdEstratto, rigaEstrattoBanca.IdRiga, primaNota.IdPrimaNota, db);

                            db.CommitTransaction();
                        }
                        catch (Exception)
                        {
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
                        // Each distinta message is wrapped with the distinta number and its date,
                        // formatted with the current user's date pattern. The journal entry is not
                        // saved in this case.
                        foreach (MessageItem message in messagesDistinta)
                        {
                            result.MessageList.Add(new MessageItem("Distinta Nr {0} del {1}: {2}"
                                , -1, message.Type, new string[] { distinta.NumeroDistinta, distinta.DataDistinta.ToString(CurrentUserContext.Data(UserContext.Current)), message.Text }));
                        }
                    }
                }
                else
                {
                    // No save happens when the journal entry fails validation. Only its messages
                    // are returned, each prefixed.
                    foreach (MessageItem message in messages)
                    {
                        result.MessageList.Add(new MessageItem("Errore nella creazione della prima nota: {0}", -1, message.Type, new string[] { message.Text }));
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one COGPrimeNoteRiconciliate record per id in mIdRigheBancaList, each with its
        /// own counter value, the application date and the current user. An empty list inserts
        /// nothing. The ids are the IdRiga values the rows had when they were created.
        /// </summary>
        private void AggiornaCogPrimeNoteRiconciliate(int idEstratto, int idRigaEstratto, int idPrimaNota, DataDB db)
        {
            foreach (int idRigaBanca in mIdRigheBancaList)
            {
                // A new counter value is requested for every inserted record. Two rows of the same
                // entry therefore get two different IdRiconciliazione values.
                int idRiconciliazione = GetNextCounter("COGPrimeNoteRiconciliate");
                DataParameters dataParameters = new DataParameters()
                {
                    new DataParameter("@IdRiconciliazione", DataType.Int, idRiconciliazione),
                    new DataParameter("@IdEstratto", DataType.Int, idEstratto),
                    new DataParameter("@IdRigaEstratto", DataType.Int, idRigaEstratto),
                    new DataParameter("@IdPrimaNota", DataType.Int, idPrimaNota),
                    new DataParameter("@IdRigaPrimaNota", DataType.Int, idRigaBanca),
                    new DataParameter("@DataRiconciliazione", DataType.Date, UserContext.Current.DataApplicazione),
                    new DataParameter("@UtenteRiconciliazione", DataType.String, UserContext.Current.User),
                };

                string query = @"INSERT INTO COGPrimeNoteRiconciliate (IdRiconciliazione, IdEstratto, IdRigaEstratto, IdPrimaNota, IdRigaPrimaNota, 
                                                    DataRiconciliazione, UtenteRiconciliazione) 
                                                VALUES (@IdRiconciliazione, @IdEstratto, @IdRigaEstratto, @IdPrimaNota, @IdRigaPrimaNota, @DataRiconciliazione, 
                                                    @UtenteRiconciliazione)";
                db.ExecuteCommand(query, dataParameters);
            }
        }

        /// <summary>
        /// For each detail effetto, the state update runs before GeneraIncassoInSospensione, and
        /// both use the transaction's db. The reference query therefore sees the state just written
        /// for that rata.
        /// </summary>
        private void AggiornaTabelleCollegate(List<RigaEffetti> righeEffettiDettagliate, TipoCausaleCBIEffetto tipoOperazione, DataDB db)
        {
            foreach (RigaEffetti rigaDettagliata in righeEffettiDettagliate)
            {
                // AGGIORNA LO STATO EFFETTO A INCASSATA O INSOLUTA
                AggiornaStatoEffetto(rigaDettagliata, tipoOperazione, db);

                // GESTIONE INCASSO IN SOSPENSIONE
                GeneraIncassoInSospensione(rigaDettagliata, tipoOperazione, db);
            }
        }

        /// <summary>
        /// For one effetto rata, finds the payments (closing scadenze LinkCh) of its opening rata.
        /// It keeps them only when the document of the opening is in VAT suspension and the opening
        /// is not flagged InsolutoNoSosp. For a rata that came from an insoluto, the original
        /// document before the insoluto is the one tested. For each payment it builds a
        /// COGPrimeNoteRiferimenti row with the amount paid and its share of VAT, then inserts them
        /// all through db.
        /// </summary>
        protected void GeneraIncassoInSospensione(RigaEffetti riga, TipoCausaleCBIEffetto tipoOperazione, DataDB db)
        {
            StringBuilder query = new StringBuilder("");
            query.Append("SELECT ");
            query.Append("SUM(LinkCh.ImportoAvereVB) as ImportoAvereVB, SUM(LinkCh.ImportoDareVB) as ImportoDareVB, TestaChiusura.DataRegistrazione, ");
            // The document total depends on the header TipoDocumento. Type 21 uses the header
            // TotDocumentoVB, types 4, 5 and 6 use the ATTDocTeste total to pay plus the down
            // payment, and any other type uses the PASDocTeste figures. Each ISNULL prefers the
            // original pre-insoluto document when LinkScadenzaOriginale points to one.
            query.Append("CASE ISNULL(TestaAperturaInsoluto.TipoDocumento,TestaApertura.TipoDocumento) WHEN 21 THEN ISNULL(TestaAperturaInsoluto.TotDocumentoVB , TestaApertura.TotDocumentoVB) ");
            query.Append("WHEN 4 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB WHEN 5 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB WHEN 6 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB ELSE PASDocTeste.TotDaPagareVB + PASDocTeste.AccontoVB END AS TotDocumentoVB, ");
            query.Append("ISNULL(TestaAperturaInsoluto.TotImpostaVB,TestaApertura.TotImpostaVB) AS TotImpostaVB , ISNULL(TestaAperturaInsoluto.Insospensione, TestaApertura.InSospensione) AS InSospensione, ISNULL(LinkApInsoluto.IdDoc,LinkAp.IdDoc) AS IdDoc, ");
            query.Append("IdPrimaNotaChiusura = TestaChiusura.IdPrimaNota, LinkAp.DataScadenza, LinkAp.InsolutoNoSosp ");
            query.Append("FROM COGScadenze AS LinkCh ");
            // SS and LinkAp join the same opening rata. SS carries the filter on the effetto's
            // IdScadenza and NrRata, and LinkAp supplies the due date, the suspension flag and the
            // link to the original rata.
            query.AppendFormat("INNER JOIN COGScadenze AS SS ON LinkCh.LinkApertura = SS.IdScadenza AND LinkCh.RataApertura = SS.NrRata ");
            query.Append("INNER JOIN COGScadenze AS LinkAp ON (LinkCh.LinkApertura = LinkAp.IdScadenza AND LinkCh.RataApertura = LinkAp.NrRata) ");
            query.Append("INNER JOIN COGPrimeNoteTeste AS TestaApertura ON LinkAp.IdDoc = TestaApertura.IdPrimaNota ");
            query.Append("INNER JOIN COGPrimeNoteTeste AS TestaChiusura ON LinkCh.IdDoc = TestaChiusura.IdPrimaNota ");
            query.Append("LEFT OUTER JOIN ATTDocTeste ON TestaApertura.IdDoc = ATTDocTeste.IdDoc ");
            query.Append("LEFT OUTER JOIN PASDocTeste ON TestaApertura.IdDoc = PASDocTeste.IdDoc ");
            query.Append("LEFT OUTER JOIN COGScadenze AS LinkApInsoluto ON (LinkAp.LinkScadenzaOriginale = LinkApInsoluto.IdScadenza AND LinkAp.LinkRataOriginale = LinkApInsoluto.NrRata) ");
            query.Append("LEFT OUTER JOIN COGPrimeNoteTeste AS TestaAperturaInsoluto ON LinkApInsoluto.IdDoc = TestaAperturaInsoluto.IdPrimaNota ");
            query.Append("WHERE ISNULL(TestaAperturaInsoluto.Insospensione, TestaApertura.InSospensione) <> 0 AND LinkAp.InsolutoNoSosp = 0 ");
            query.Append(string.Format("AND SS.IdScadenza = {0} AND SS.NrRata = {1}", riga.IdScadenza, riga.NrRata));
            // Only for an insoluto, the rata's own StatoEffetto must differ from Incassato. This
            // compares the value AggiornaStatoEffetto has just written in the same transaction.
            if (tipoOperazione == TipoCausaleCBIEffetto.Insoluto)
                query.AppendFormat("AND SS.statoEffetto <> {0} ", (int)StatoEffetto.Incassato);
            query.Append("GROUP BY LinkCh.LinkApertura, TestaApertura.TipoDocumento, TestaApertura.TotDocumentoVB, ATTDocTeste.TotDaPagareVB, ");
            query.Append("PASDocTeste.TotDaPagareVB, TestaApertura.TotImpostaVB , TestaChiusura.DataRegistrazione, TestaApertura.InSospensione, LinkAp.IdDoc, ");
            query.Append("TestaAperturaInsoluto.TipoDocumento,TestaAperturaInsoluto.TotDocumentoVB, ");
            query.Append("TestaAperturaInsoluto.TotImpostaVB , TestaAperturaInsoluto.Insospensione, LinkApInsoluto.IdDoc, ");
            query.Append("TestaChiusura.IdPrimaNota, ATTDocTeste.AccontoVB, PASDocTeste.AccontoVB ");
            query.Append(", LinkAp.DataScadenza, LinkAp.InsolutoNoSosp ");
            // Sorting by the closing journal entry keeps the rows of one entry together, which the
            // NumeroRiga numbering below depends on.
            query.Append("ORDER BY TestaChiusura.IdPrimaNota");

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@selected", DataType.Int, TempTableColumnIsSelected.Selected));

            DataTable dataTable = new DataTable();
            db.ExecuteRead(dataTable, query.ToString(), dataParameters);

            DataTable atBllBuilder = new DataTable();
            // WHERE 0 = 1 returns no rows and only loads the COGPrimeNoteRiferimenti column
            // schema. New rows are built on that schema, and the same SELECT is handed to
            // ExecuteUpdate for the insert.
            db.ExecuteRead(atBllBuilder, "SELECT * FROM COGPrimeNoteRiferimenti WHERE 0 = 1");

            DataRow riferimentiRow;
            decimal importoPagato = 0;
            decimal impostaVb;

            decimal totDocNCVB;
            decimal totImpostaNCVB;

            decimal totalePagatoIncassi;
            decimal totaleImpostaIncassi;

            // Tracks the current closing entry and the last NumeroRiga given to it. Example: entry
            // 900 already has rows up to 3, so its two payments get 4 and 5; entry 901 with no
            // rows then starts at 1.
            int idPrimaNotaChiusuraPrec = 0;
            short nrRiga = 0;

            bool isSplitPayment = false;

            foreach (DataRow dataRow in dataTable.Rows)
            {
                int idPN = dataRow.GetField<int>("IdDoc");
                // The split-payment check runs per row, on the journal entry of the opening
                // document.
                isSplitPayment = CheckIsDocumentoSplitpayment(idPN);

                riferimentiRow = atBllBuilder.NewRow();
                riferimentiRow["IdPrimaNota"] = dataRow.GetField<int>("IdPrimaNotaChiusura");

                // Only the first row of each closing entry asks the database for its highest
                // existing NumeroRiga. The following rows of the same entry add 1 in memory.
                if (dataRow.GetField<int>("IdPrimaNotaChiusura") != idPrimaNotaChiusuraPrec)
                {
                    riferimentiRow["NumeroRiga"] = CercaUltimoNrRiga(dataRow.GetField<int>("IdPrimaNotaChiusura")) + 1;
                    idPrimaNotaChiusuraPrec = dataRow.GetField<int>("IdPrimaNotaChiusura");
                    nrRiga = (short)riferimentiRow["NumeroRiga"];
                }
                else
                {
                    nrRiga = (short)(nrRiga + 1);
                    riferimentiRow["NumeroRiga"] = nrRiga;
                }

                // For an incasso, DataIva is the day after the due date while the VAT settlement
                // for that day is still open. Otherwise it is the closing entry's registration
                // date.
                switch (tipoOperazione)
                {
                    case TipoCausaleCBIEffetto.Incasso:
                        if (!VerificaInsolutiIvaChiusa(dataRow.GetField<DateTime>("DataScadenza").AddDays(1)))
                        {
                            riferimentiRow["DataIva"] = dataRow.GetField<DateTime>("DataScadenza").AddDays(1);
                        }
                        else
                        {
                            riferimentiRow["DataIva"] = dataRow.GetField<DateTime>("DataRegistrazione");
                        }
                        break;
                    // For an insoluto, the day after the due date is tried first, then the closing
                    // entry's registration date, each only while its VAT settlement is open. If
                    // both settlements are closed, DataIva is left unassigned.
                    case TipoCausaleCBIEffetto.Insoluto:
                        if (tipoOperazione == TipoCausaleCBIEffetto.Insoluto)
                        {
                            if (!VerificaInsolutiIvaChiusa(dataRow.GetField<DateTime>("DataScadenza").AddDays(1)))
                            {
                                riferimentiRow["DataIva"] = dataRow.GetField<DateTime>("DataScadenza").AddDays(1);
                            }
                            else if (!VerificaInsolutiIvaChiusa(dataRow.GetField<DateTime>("DataRegistrazione")))
                            {
                                riferimentiRow["DataIva"] = dataRow.GetField<DateTime>("DataRegistrazione");
                            }
                        }
                        else
                        {
                            if (!VerificaInsolutiIvaChiusa(dataRow.GetField<DateTime>("DataScadenza").AddDays(1)))
                            {
                                riferimentiRow["DataIva"] = dataRow.GetField<DateTime>("DataScadenza").AddDays(1);
                            }
                        }
                        break;
                }

                riferimentiRow["IdLinkPrimaNota"] = dataRow.GetField<int>("IdDoc");
                // Totals already counted for this document are taken from
                // ContabilitaDataLayer.GetTotaliIncassiInSosp with false as the second argument.
                GetTotaliIncassiInSosp(dataRow.GetField<int>("IdDoc"), out totalePagatoIncassi, out totaleImpostaIncassi);

                // The paid amount is the avere sum of the payments. When that is zero, the dare
                // sum is used instead.
                if (dataRow.GetField<decimal>("ImportoAvereVB") != decimal.Zero)
                {
                    importoPagato = dataRow.GetField<decimal>("ImportoAvereVB");
                }
                else
                {
                    importoPagato = dataRow.GetField<decimal>("ImportoDareVB");
                }

                riferimentiRow["ImportoPagatoVB"] = importoPagato;

                // When payments reach the document total (or, with split payment, exactly the
                // total minus VAT), this payment takes all the VAT not yet counted. Example: VAT
                // 220 with 180.33 already counted gives 39.67. Split-payment example: total 1220,
                // VAT 220, 500 prior plus 500 now equals 1000, so the remainder rule applies.
                if (importoPagato + totalePagatoIncassi >= dataRow.GetField<decimal>("TotDocumentoVB") || (isSplitPayment && importoPagato + totalePagatoIncassi == dataRow.GetField<decimal>("TotDocumentoVB") - dataRow.GetField<decimal>("TotImpostaVB")))
                {
                    impostaVb = dataRow.GetField<decimal>("TotImpostaVB") - totaleImpostaIncassi;
                }
                else
                {
                    // Otherwise the VAT is proportional. The net total is the document total minus
                    // the credit-note total (minus VAT too for split payment), and VAT =
                    // round(paid × (VAT − credit-note VAT) / net). Example: total 1220, VAT 220,
                    // no credit notes, paid 610 gives 610 × 220 / 1220 = 110.00.
                    GetTotaliNC(dataRow.GetField<int>("IdDoc"), out totDocNCVB, out totImpostaNCVB);

                    // Only its base currency is used, to round the proportional VAT.
                    Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor);

                    decimal totNedDocVB = dataRow.GetField<decimal>("TotDocumentoVB") - totDocNCVB;
                    if (isSplitPayment)
                        totNedDocVB -= dataRow.GetField<decimal>("TotImpostaVB");

                    // A zero net total would divide by zero, so in that case the whole paid amount
                    // is recorded as ImpostaVB.
                    if (totNedDocVB != decimal.Zero)
                    {
                        impostaVb = cambio.ValutaBase.Arrotonda(importoPagato * (dataRow.GetField<decimal>("TotImpostaVB") - totImpostaNCVB) / totNedDocVB);
                    }
                    else
                    {
                        impostaVb = importoPagato;
                    }
                }

                riferimentiRow["ImpostaVB"] = impostaVb;

                atBllBuilder.Rows.Add(riferimentiRow);
            }

            // The insert runs only when at least one reference row was built.
            if (atBllBuilder.Rows.Count != 0)
            {
                
                db.ExecuteUpdate(atBllBuilder, "SELECT * FROM COGPrimeNoteRiferimenti WHERE 0 = 1");
            }
        }

        /// <summary>
        /// Same ContabilitaDataLayer call as GetTotaliIncassiInSosp below, but with true as the
        /// second argument. Its two outputs are the subtractions used in the proportional VAT
        /// formula.
        /// </summary>
        protected void GetTotaliNC(int idLinkPN, out decimal totDocNCVB, out decimal totImpostaNCVB)
        {
            ContabilitaDataLayer contabilitaDataLayer = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
            contabilitaDataLayer.GetTotaliIncassiInSosp(idLinkPN, true, out totDocNCVB, out totImpostaNCVB);
        }

        private void GetTotaliIncassiInSosp(int idLinkPN, out decimal totalePagato, out decimal totaleImposta)
        {
            ContabilitaDataLayer contabilitaDataLayer = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
            contabilitaDataLayer.GetTotaliIncassiInSosp(idLinkPN, false, out totalePagato, out totaleImposta);
        }

        /// <summary>
        /// Each of these helpers creates a new ContabilitaDataLayer per call. Inside
        /// GeneraIncassoInSospensione they run once per row or once per closing entry.
        /// </summary>
        private short CercaUltimoNrRiga(int idPrimaNotaChiusura)
        {
            ContabilitaDataLayer contabilitaDataLayer = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
            return contabilitaDataLayer.CercaUltimoNrRigaCogPrimeNoteRiferimenti(idPrimaNotaChiusura);
        }

        private bool CheckIsDocumentoSplitpayment(int idPN)
        {
            ContabilitaDataLayer contabilitaDataLayer = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
            return contabilitaDataLayer.CheckIsDocumentoSplitpayment(idPN);
        }


        /// <summary>
        /// Sets StatoEffetto on exactly one rata, chosen by IdScadenza and NrRata, to Incassato or
        /// Insoluto according to the operation, and sets AnnotazioneModificata to 1. It runs on the
        /// transaction's db.
        /// </summary>
        private void AggiornaStatoEffetto(RigaEffetti riga, TipoCausaleCBIEffetto tipoOperazione, DataDB db)
        {
            StringBuilder query = new StringBuilder();
            query.Append("UPDATE COGScadenze ");
            query.Append("SET StatoEffetto = @StatoEffetto, AnnotazioneModificata = CAST(1 AS BIT) ");
            query.Append("FROM COGScadenze ");
            query.Append(string.Format("WHERE IdScadenza = {0} AND NrRata = {1}", riga.IdScadenza, riga.NrRata));

            DataParameters dataParameters = new DataParameters();

            switch (tipoOperazione)
            {
                case TipoCausaleCBIEffetto.Incasso:
                    dataParameters.Add(new DataParameter("@StatoEffetto", DataType.Int, StatoEffetto.Incassato));
                    break;
                case TipoCausaleCBIEffetto.Insoluto:
                    dataParameters.Add(new DataParameter("@StatoEffetto", DataType.Int, StatoEffetto.Insoluto));
                    break;
            }

            db.ExecuteCommand(query.ToString(), dataParameters);
        }

        /// <summary>
        /// Moves amounts and counts between the distinta's buckets. An incasso moves the amount
        /// from "awaiting outcome" to "paid". An insoluto moves emitted effetti out of "awaiting
        /// outcome", collected ones out of "paid", and adds both to "unpaid". Example: awaiting
        /// 1000 over 10 effetti, incasso 300 over 3 gives paid +300, awaiting 700, and counts +3 /
        /// 7. The distinta is set to Chiusa only when the awaiting amount reaches exactly 0.
        /// </summary>
        private void SistemaNumeroEffettiImportiDistinta(TipoCausaleCBIEffetto tipoOperazione, decimal importo, int nrEffettiSelezionatiDistinta, int nrEffettiInsolutiDaEmessi,
            int nrEffettiInsolutiDaIncassati, decimal importoEffettiInsolutiDaEmessi, decimal importoEffettiInsolutiDaIncassati, DistinteEffettiEntity distinta)
        {
            if (tipoOperazione == TipoCausaleCBIEffetto.Incasso)
            {
                distinta.ImportoEffettiPagatiVB += importo;
                distinta.ImportoEffettiAttesaEsitoVB -= importo;
                distinta.NrEffettiPagati += nrEffettiSelezionatiDistinta;
                distinta.NrEffettiAttesaEsito -= nrEffettiSelezionatiDistinta;
            }
            else
            {
                distinta.ImportoEffettiAttesaEsitoVB -= importoEffettiInsolutiDaEmessi;
                distinta.ImportoEffettiPagatiVB -= importoEffettiInsolutiDaIncassati;
                distinta.ImportoEffettiInsolutiVB += importoEffettiInsolutiDaEmessi + importoEffettiInsolutiDaIncassati;
                distinta.NrEffettiAttesaEsito -= nrEffettiInsolutiDaEmessi;
                distinta.NrEffettiPagati -= nrEffettiInsolutiDaIncassati;
                distinta.NrEffettiInsoluti += nrEffettiInsolutiDaEmessi + nrEffettiInsolutiDaIncassati;
            }

            if (distinta.ImportoEffettiAttesaEsitoVB == 0)
                distinta.StatoDistinta = TipologieDistinte.Chiusa;
        }

        /// <summary>
        /// Adds two balancing rows for the same amount: one on the "to be verified" withholding
        /// account and one on the "verified" account. An incasso puts the first in avere and the
        /// second in dare, and an insoluto swaps them. Nothing is added when both amounts are zero.
        /// </summary>
        private void ImpostaRigheRitenutaAccontoAttiva(PrimaNotaContabileEntity primaNota, decimal importoIrfep,
            decimal importoIrfepVB, bool insoluto)
        {
            // LA GESTIONE DEVE ESSERE USATA SU INCASSI O INSOLUTI SENZA SCADENZE

            /* La contabilizzazione delle ritenute deve restituire questo risultato:
                2128001 SOFTWARE
	               Rigo 1 Tipo movimento: A Causale: 0001 Cliente Impon IVA: 0,00 Imposta: 0,00 IMPONIBILE: 0,00 Importo: 0,00
	               Rigo 2 Tipo movimento: A Causale: 0002 Ritenuta Accontoda accertare Impon IVA: 0,00 Imposta: 0,00 IMPONIBILE: 0,00 Importo: 3,46
	           1311004 ATT.RITENUTE
	               Rigo 2 Tipo movimento: D Causale: 0002 Ritenuta Accontoda accertare Impon IVA: 0,00 Imposta: 0,00 IMPONIBILE: 0,00 Importo: 3,46
	           1374001 ATT.RITENUTE
	               Rigo 3 Tipo movimento: D Causale: 0003 Ritenuta AccontoAccertata Impon IVA: 0,00 Imposta: 0,00 IMPONIBILE: 0,00 Importo: 3,46
            */

            if (importoIrfep == 0 && importoIrfepVB == 0)
                return;

            // Both account codes come from the company sales parameters.
            ParametriAziendaVendite parametriVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            string contoRARitenutaAccontoDaAccertare = parametriVendite.CodRitenutaAccontoAttivaDaAccertare;
            string contoRARitenutaAccontoAccertata = parametriVendite.CodRitenutaAccontoAttivaAccertata;

            // Rows are created from the collection, added, and only then filled. The same pattern
            // is used by every row builder below.
            PrimaNotaRigaContabile rigaRaDaAccertare = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaRaDaAccertare);
            rigaRaDaAccertare.TipoRiga = TipoRigaPrimaNota.Contropartita;

            rigaRaDaAccertare.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaRaDaAccertare.IdAnagrafica = 0;
            rigaRaDaAccertare.CodiceConto = contoRARitenutaAccontoDaAccertare;

            // The account lookup uses the header's competence and registration dates, so
            // CreaTestaPrimaNotaEffetti must have set them before this runs.
            rigaRaDaAccertare.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor,
                rigaRaDaAccertare.CodiceConto, rigaRaDaAccertare.TipoAnagrafica, rigaRaDaAccertare.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));

            rigaRaDaAccertare.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaRaDaAccertare.CodiceConto),
                primaNota.GeneraMovimentoCommessa,
                primaNota.GeneraMovimentoCentroDiCosto);

            // GESTIONE INSOLUTO
            if (insoluto)
            {
                rigaRaDaAccertare.ImportoDare = importoIrfep;
                rigaRaDaAccertare.ImportoDareVB = importoIrfepVB;
            }
            else
            {
                rigaRaDaAccertare.ImportoAvere = importoIrfep;
                rigaRaDaAccertare.ImportoAvereVB = importoIrfepVB;
            }

            rigaRaDaAccertare.Commento = "Giroconto Ritenuta d'Acconto da Accertare";

            // The second row sets no TipoAnagrafica or IdAnagrafica here before its account
            // lookup, unlike the first, which sets Nessuna and 0 explicitly.
            PrimaNotaRigaContabile rigaRaAccertata = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaRaAccertata);
            rigaRaAccertata.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaRaAccertata.CodiceConto = contoRARitenutaAccontoAccertata;

            rigaRaAccertata.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor,
                rigaRaAccertata.CodiceConto, rigaRaAccertata.TipoAnagrafica, rigaRaAccertata.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));

            rigaRaAccertata.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaRaAccertata.CodiceConto),
                primaNota.GeneraMovimentoCommessa,
                primaNota.GeneraMovimentoCentroDiCosto);

            if (insoluto)
            {
                rigaRaAccertata.ImportoAvere = importoIrfep;
                rigaRaAccertata.ImportoAvereVB = importoIrfepVB;
            }
            else
            {
                rigaRaAccertata.ImportoDare = importoIrfep;
                rigaRaAccertata.ImportoDareVB = importoIrfepVB;
            }

            rigaRaAccertata.Commento = "Giroconto Ritenuta d'Acconto Accertata";
        }

        /// <summary>
        /// Chooses the builders by whether the bank's portfolio account generates scadenze. They
        /// accumulate the unpaid counts and amounts. For an accorpata distinta, the count for the
        /// group's state is then replaced by the number of distinct (customer, customer bank, due
        /// date, account) combinations, while the amounts are kept. Example: four rate of two
        /// customers with one due date and one account count as 2, not 4.
        /// </summary>
        private void EffettuaInsoluto(int nrRigaEstrattoBanca, RigaEffetti rigaEffetto, List<RigaEffetti> righeEffettiDettagliate, PrimaNotaContabileEntity primaNota,
            BancaDitta bancaEDI, ObservableList<RigaEffetti> righeEffettiTotale,
            out int nrEffettiInsolutiDaEmessi, out int nrEffettiInsolutiDaIncassati, out decimal importoEffettiInsolutiDaEmessi, out decimal importoEffettiInsolutiDaIncassati)
        {
            nrEffettiInsolutiDaEmessi = 0;
            nrEffettiInsolutiDaIncassati = 0;
            importoEffettiInsolutiDaEmessi = 0;
            importoEffettiInsolutiDaIncassati = 0;

            bool dividiRigheEsitazioneEffetti = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).DividiRigheEsitazioneEffetti;

            if (bancaEDI.ContoPortafoglioGeneraScadenze)
            {
                InsolutoPortafoglioScadenze(rigaEffetto, righeEffettiDettagliate, primaNota, bancaEDI, ref nrEffettiInsolutiDaEmessi,
                    ref nrEffettiInsolutiDaIncassati, ref importoEffettiInsolutiDaEmessi, ref importoEffettiInsolutiDaIncassati);
            }
            else
            {
                InsolutoPortafoglioNoScadenze(rigaEffetto, righeEffettiDettagliate, primaNota, bancaEDI, ref nrEffettiInsolutiDaEmessi,
                    ref nrEffettiInsolutiDaIncassati, ref importoEffettiInsolutiDaEmessi, ref importoEffettiInsolutiDaIncassati);
            }

            // For a distinta that is not accorpata, the per-effetto counts from the builders
            // stand.
            if (!rigaEffetto.DistintaAccorpata)
                return;

            // This branch counts only Da_Emettere effetti. The else branch counts only Incassato
            // ones, whatever other state the group has.
            if (rigaEffetto.StatoEffetto == StatoEffetto.Da_Emettere)
            {
                nrEffettiInsolutiDaEmessi = righeEffettiTotale.Where(b => b.NrRigaEstrattoCollegata == nrRigaEstrattoBanca
                            && b.IsSelected == TempTableColumnIsSelected.Selected
                            && b.IdDistinta == rigaEffetto.IdDistinta
                            && b.StatoEffetto == StatoEffetto.Da_Emettere)
                    .GroupBy(a => new { a.IdAnagrafica, a.BancaCliente, a.DataScadenza, a.CodiceConto }).Count();
            }
            else
            {
                nrEffettiInsolutiDaIncassati = righeEffettiTotale.Where(b => b.NrRigaEstrattoCollegata == nrRigaEstrattoBanca
                        && b.IsSelected == TempTableColumnIsSelected.Selected
                        && b.IdDistinta == rigaEffetto.IdDistinta
                        && b.StatoEffetto == StatoEffetto.Incassato)
                    .GroupBy(a => new { a.IdAnagrafica, a.BancaCliente, a.DataScadenza, a.CodiceConto }).Count();
            }
        }

        /// <summary>
        /// The bank's portfolio account does not generate scadenze on this path. The
        /// DividiRigheEsitazioneEffetti parameter chooses one bank row per effetto or one bank row
        /// for the whole group.
        /// </summary>
        private void InsolutoPortafoglioNoScadenze(RigaEffetti rigaEffetto, List<RigaEffetti> righeEffettiDettagliate, PrimaNotaContabileEntity primaNota, BancaDitta bancaEDI,
            ref int nrEffettiInsolutiDaEmessi, ref int nrEffettiInsolutiDaIncassati, ref decimal importoEffettiInsolutiDaEmessi, ref decimal importoEffettiInsolutiDaIncassati)
        {
            bool dividiRigheEsitazioneEffetti = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).DividiRigheEsitazioneEffetti;

            if (dividiRigheEsitazioneEffetti)
                InsolutoPortafoglioNoScadenzeConDivisioneBanca(rigaEffetto, righeEffettiDettagliate, primaNota, bancaEDI, ref nrEffettiInsolutiDaEmessi,
                    ref nrEffettiInsolutiDaIncassati, ref importoEffettiInsolutiDaEmessi, ref importoEffettiInsolutiDaIncassati);
            else
                InsolutoPortafoglioNoScadenzeSenzaDivisioneBanca(rigaEffetto, righeEffettiDettagliate, primaNota, bancaEDI, ref nrEffettiInsolutiDaEmessi,
                    ref nrEffettiInsolutiDaIncassati, ref importoEffettiInsolutiDaEmessi, ref importoEffettiInsolutiDaIncassati);
        }

        /// <summary>
        /// A single avere row for the group total goes to the portfolio account when the group is
        /// Da_Emettere, and to the bank ledger account otherwise. Then each effetto gets a customer
        /// dare row reopening its rata. The counts are split by each effetto's own state.
        /// </summary>
        private void InsolutoPortafoglioNoScadenzeSenzaDivisioneBanca(RigaEffetti rigaEffetto, List<RigaEffetti> righeEffettiDettagliate, PrimaNotaContabileEntity primaNota, BancaDitta bancaEDI,
            ref int nrEffettiInsolutiDaEmessi, ref int nrEffettiInsolutiDaIncassati, ref decimal importoEffettiInsolutiDaEmessi, ref decimal importoEffettiInsolutiDaIncassati)
        {
            if (rigaEffetto.StatoEffetto == StatoEffetto.Da_Emettere)
            {
                CreaRigaBanca(0, rigaEffetto.ImportoVB, bancaEDI, false, primaNota);
            }
            else
            {
                CreaRigaBanca(0, rigaEffetto.ImportoVB, bancaEDI, true, primaNota);
            }

            foreach (RigaEffetti rigaDettagliata in righeEffettiDettagliate)
            {
                CreaRigaClienteApertura(bancaEDI.IdBanca, rigaDettagliata.NumeroDistinta, rigaDettagliata.IdScadenza, rigaDettagliata.NrRata, rigaDettagliata.CodiceConto, primaNota);

                if (rigaDettagliata.StatoEffetto == StatoEffetto.Da_Emettere)
                {
                    nrEffettiInsolutiDaEmessi++;
                    importoEffettiInsolutiDaEmessi += rigaDettagliata.ImportoVB;
                }
                else
                {
                    nrEffettiInsolutiDaIncassati++;
                    importoEffettiInsolutiDaIncassati += rigaDettagliata.ImportoVB;
                }
            }
        }

        /// <summary>
        /// Each effetto gets its own bank avere row, on the portfolio account for Da_Emettere and
        /// on the ledger account otherwise, followed by its customer reopening row.
        /// </summary>
        private void InsolutoPortafoglioNoScadenzeConDivisioneBanca(RigaEffetti rigaEffetto, List<RigaEffetti> righeEffettiDettagliate, PrimaNotaContabileEntity primaNota, BancaDitta bancaEDI,
            ref int nrEffettiInsolutiDaEmessi, ref int nrEffettiInsolutiDaIncassati, ref decimal importoEffettiInsolutiDaEmessi, ref decimal importoEffettiInsolutiDaIncassati)
        {
            foreach (RigaEffetti rigaDettagliata in righeEffettiDettagliate)
            {
                if (rigaDettagliata.StatoEffetto == StatoEffetto.Da_Emettere)
                {
                    CreaRigaBanca(0, rigaDettagliata.ImportoVB, bancaEDI, false, primaNota);

                    nrEffettiInsolutiDaEmessi++;
                    importoEffettiInsolutiDaEmessi += rigaDettagliata.ImportoVB;
                }
                else
                {
                    CreaRigaBanca(0, rigaDettagliata.ImportoVB, bancaEDI, true, primaNota);

                    nrEffettiInsolutiDaIncassati++;
                    importoEffettiInsolutiDaIncassati += rigaDettagliata.ImportoVB;
                }
                CreaRigaClienteApertura(bancaEDI.IdBanca, rigaEffetto.NumeroDistinta, rigaDettagliata.IdScadenza, rigaDettagliata.NrRata, rigaDettagliata.CodiceConto, primaNota);
            }
        }

        /// <summary>
        /// The bank's portfolio account generates scadenze on this path. The
        /// DividiRigheEsitazioneEffetti parameter again picks per-effetto or grouped bank rows.
        /// </summary>
        private void InsolutoPortafoglioScadenze(RigaEffetti rigaEffetto, List<RigaEffetti> righeEffettiDettagliate, PrimaNotaContabileEntity primaNota, BancaDitta bancaEDI,
            ref int nrEffettiInsolutiDaEmessi, ref int nrEffettiInsolutiDaIncassati, ref decimal importoEffettiInsolutiDaEmessi, ref decimal importoEffettiInsolutiDaIncassati)
        {
            bool dividiRigheEsitazioneEffetti = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).DividiRigheEsitazioneEffetti;

            if (dividiRigheEsitazioneEffetti)
                InsolutoPortafoglioScadenzeConDivisioneBanca(righeEffettiDettagliate, primaNota, bancaEDI,
                    ref nrEffettiInsolutiDaEmessi, ref nrEffettiInsolutiDaIncassati, ref importoEffettiInsolutiDaEmessi, ref importoEffettiInsolutiDaIncassati);
            else
                InsolutoPortafoglioScadenzeSenzaDivisioneBanca(rigaEffetto, righeEffettiDettagliate, primaNota, bancaEDI,
                    ref nrEffettiInsolutiDaEmessi, ref nrEffettiInsolutiDaIncassati, ref importoEffettiInsolutiDaEmessi, ref importoEffettiInsolutiDaIncassati);
        }

        /// <summary>
        /// Da_Emettere effetti each close the portfolio with their own row, marked daInsoluto so
        /// that its id is reconciled, and then reopen the customer rata. For other states, one
        /// ledger avere row covers the group total and each effetto only reopens its customer rata.
        /// </summary>
        private void InsolutoPortafoglioScadenzeSenzaDivisioneBanca(RigaEffetti rigaEffetto, List<RigaEffetti> righeEffettiDettagliate, PrimaNotaContabileEntity primaNota, BancaDitta bancaEDI,
            ref int nrEffettiInsolutiDaEmessi, ref int nrEffettiInsolutiDaIncassati, ref decimal importoEffettiInsolutiDaEmessi, ref decimal importoEffettiInsolutiDaIncassati)
        {
            if (rigaEffetto.StatoEffetto == StatoEffetto.Da_Emettere)
            {
                foreach (RigaEffetti rigaDettagliata in righeEffettiDettagliate)
                {
                    CreaRigaChiusuraPortafoglioClienti(bancaEDI, primaNota, rigaDettagliata, true);
                    CreaRigaClienteApertura(bancaEDI.IdBanca, rigaDettagliata.NumeroDistinta, rigaDettagliata.IdScadenza, rigaDettagliata.NrRata, rigaDettagliata.CodiceConto, primaNota);
                    nrEffettiInsolutiDaEmessi++;
                    importoEffettiInsolutiDaEmessi += rigaDettagliata.ImportoVB;
                }
            }
            else
            {
                CreaRigaBanca(0, rigaEffetto.ImportoVB, bancaEDI, true, primaNota);

                foreach (RigaEffetti rigaDettagliata in righeEffettiDettagliate)
                {
                    CreaRigaClienteApertura(bancaEDI.IdBanca, rigaDettagliata.NumeroDistinta, rigaDettagliata.IdScadenza, rigaDettagliata.NrRata, rigaDettagliata.CodiceConto, primaNota);
                    nrEffettiInsolutiDaIncassati++;
                    importoEffettiInsolutiDaIncassati += rigaDettagliata.ImportoVB;
                }
            }
        }

        /// <summary>
        /// Same per-state handling as the grouped variant, except that collected effetti also get
        /// one ledger bank row each instead of a single row for the total.
        /// </summary>
        private void InsolutoPortafoglioScadenzeConDivisioneBanca(List<RigaEffetti> righeEffettiDettagliate, PrimaNotaContabileEntity primaNota, BancaDitta bancaEDI,
            ref int nrEffettiInsolutiDaEmessi, ref int nrEffettiInsolutiDaIncassati, ref decimal importoEffettiInsolutiDaEmessi, ref decimal importoEffettiInsolutiDaIncassati)
        {
            foreach (RigaEffetti rigaDettagliata in righeEffettiDettagliate)
            {
                if (rigaDettagliata.StatoEffetto == StatoEffetto.Da_Emettere)
                {
                    CreaRigaChiusuraPortafoglioClienti(bancaEDI, primaNota, rigaDettagliata, true);
                    CreaRigaClienteApertura(bancaEDI.IdBanca, rigaDettagliata.NumeroDistinta, rigaDettagliata.IdScadenza, rigaDettagliata.NrRata, rigaDettagliata.CodiceConto, primaNota);
                    nrEffettiInsolutiDaEmessi++;
                    importoEffettiInsolutiDaEmessi += rigaDettagliata.ImportoVB;
                }
                else
                {
                    CreaRigaBanca(0, rigaDettagliata.ImportoVB, bancaEDI, true, primaNota);
                    CreaRigaClienteApertura(bancaEDI.IdBanca, rigaDettagliata.NumeroDistinta, rigaDettagliata.IdScadenza, rigaDettagliata.NrRata, rigaDettagliata.CodiceConto, primaNota);
                    nrEffettiInsolutiDaIncassati++;
                    importoEffettiInsolutiDaIncassati += rigaDettagliata.ImportoVB;
                }
            }
        }

        /// <summary>
        /// Reads the effetto's opening rata, adds a customer dare row for the rata's ImportoDare,
        /// and adds a new opening scadenza to the journal entry. The scadenza copies that rata, is
        /// flagged RataDaInsoluto, and links back to the first original rata in the insoluto chain.
        /// </summary>
        private void CreaRigaClienteApertura(int bancaDitta, string numeroDistinta, int idScadenza, short nrRata, string contoCliente, PrimaNotaContabileEntity primaNota)
        {
            ScadenzeDataLayer scadenzeDataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
            // Of the openings that ReadAperture returns, only the one with this exact IdScadenza
            // and NumeroRata is used.
            RigaScadenza rigaScadenza = scadenzeDataLayer.ReadAperture(idScadenza, nrRata).Aperture.Find(a => a.IdScadenza == idScadenza && a.NumeroRata == nrRata);

            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;

            AnagraficaOperativa cliente = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Cliente, rigaScadenza.IdAnagrafica);
            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
            rigaContabile.IdAnagrafica = rigaScadenza.IdAnagrafica;
            rigaContabile.CodiceConto = contoCliente;
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica,
                rigaContabile.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            rigaContabile.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaContabile.CodiceConto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
            rigaContabile.SezioneBilancio = cliente.SezioneBilancio;
            rigaContabile.CodModelloRiparto = cliente.ModelloRiparto;
            rigaContabile.Partita = rigaScadenza.Partita;
            rigaContabile.GeneraScadenze = true;
            rigaContabile.Fixing = 1;
            // The comment text takes the distinta number given by the caller.
            rigaContabile.Commento = new TextItem("Insoluto effetto distinta {0}", -1, new string[] { numeroDistinta }).ToString();

            rigaContabile.ImportoDare = rigaScadenza.ImportoDare;
            rigaContabile.ImportoDareVB = rigaScadenza.ImportoDareVB;

            rigaContabile.TipoScadenzaCollegata = TipoRata.Normale;

            if (GestioneInfragruppo())
            {
                rigaContabile.ContoInfragruppo = cliente.Infragruppo;
            }

            // The new opening starts as a clone, so any field not reset below keeps the source
            // rata's value.
            RigaScadenza rigaScadenzaAperturaInsoluto = rigaScadenza.Clone() as RigaScadenza;
            rigaScadenzaAperturaInsoluto.State = EntityState.Added;
            rigaScadenzaAperturaInsoluto.TipoRata = TipoRata.Normale;
            ParametriAziendaContabili parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            // TipologiaPagamentoInsoluto replaces the payment type only when it is non-zero.
            // Otherwise the rata's own type is kept.
            rigaScadenzaAperturaInsoluto.TipologiaPagamento = (short)(parametriAziendaContabili.TipologiaPagamentoInsoluto != 0 ? parametriAziendaContabili.TipologiaPagamentoInsoluto : rigaScadenzaAperturaInsoluto.TipologiaPagamento);
            rigaScadenzaAperturaInsoluto.DataModificata = false;
            rigaScadenzaAperturaInsoluto.AnnotazioneModificata = false;
            rigaScadenzaAperturaInsoluto.ImportoModificato = false;
            rigaScadenzaAperturaInsoluto.DataDocumentoModificata = false;
            rigaScadenzaAperturaInsoluto.NumeroDocumentoModificato = false;
            rigaScadenzaAperturaInsoluto.RataDaInsoluto = true;
            rigaScadenzaAperturaInsoluto.BancaDitta = bancaDitta;
            rigaScadenzaAperturaInsoluto.IdScadenza = -rigaContabile.IdRiga;
            rigaScadenzaAperturaInsoluto.IdRiga = rigaContabile.IdRiga;
            rigaScadenzaAperturaInsoluto.NumeroRata = 1;
            rigaScadenzaAperturaInsoluto.TipoDocumento = TipologiaDocumento.DocumentoContabile;
            rigaScadenzaAperturaInsoluto.IdDocumento = rigaContabile.IdPrimaNota;
            rigaScadenzaAperturaInsoluto.NumeroDocumento = rigaScadenza.Partita;
            rigaScadenzaAperturaInsoluto.DataDocumento = primaNota.DataDocumento;

            rigaScadenzaAperturaInsoluto.DataScadenza = rigaScadenzaAperturaInsoluto.DataScadenza;
            // With no distinta and state Da_Emettere, the reopened rata is outside any distinta.
            rigaScadenzaAperturaInsoluto.IdDistinta = 0;
            rigaScadenzaAperturaInsoluto.Partita = rigaScadenza.Partita;
            rigaScadenzaAperturaInsoluto.StatoEffetto = StatoEffetto.Da_Emettere;

            rigaScadenzaAperturaInsoluto.ImportoDare = rigaContabile.ImportoDare;
            rigaScadenzaAperturaInsoluto.ImportoDareVB = rigaContabile.ImportoDareVB;
            rigaScadenzaAperturaInsoluto.ImportoAvere = rigaContabile.ImportoAvere;
            rigaScadenzaAperturaInsoluto.ImportoAvereVB = rigaContabile.ImportoAvereVB;

            // When the rata itself came from an insoluto, its origin link is followed instead of
            // the rata. Example: rata 500/1 created from 120/2 carries link 120/2, so the new
            // opening links to 120/2, not to 500/1.
            int idScadenzaOrigin = rigaScadenza.LinkScadenzaOriginale != 0 ? rigaScadenza.LinkScadenzaOriginale : rigaScadenza.IdScadenza;
            short nrRataOrigin = rigaScadenza.LinkRataOriginale != 0 ? rigaScadenza.LinkRataOriginale : rigaScadenza.NumeroRata;
            rigaScadenzaAperturaInsoluto.LinkScadenzaOriginale = idScadenzaOrigin;
            rigaScadenzaAperturaInsoluto.LinkRataOriginale = nrRataOrigin;

            // The flag is true only when the original document is in VAT suspension and the
            // settlement for the day after the due date is closed.
            rigaScadenzaAperturaInsoluto.InsolutoNoSopensione = AggiornaSospensioneInsoluto(idScadenzaOrigin, nrRataOrigin, rigaScadenzaAperturaInsoluto.DataScadenza);

            primaNota.ScadenzeApertura.Add(rigaScadenzaAperturaInsoluto);

            // GENERAZIONE ANALITICA
            if (EstroAF.LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                // Runs only when the Analitica module is licensed.
                GeneraAnaliticaChiusuraRiaperturaCliente(primaNota, rigaContabile, rigaScadenza);
            }

            //ASSEGNA ID SCADENZA PER SOTTOFATTURA
            rigaContabile.IdScadenza = -rigaContabile.IdRiga;
        }

        /// <summary>
        /// Copies the analytic attributes of the opening document onto the customer row. CDC
        /// movements take the row's dare and avere as they are. Commessa movements take a signed
        /// amount that is negative for an economic row in dare or a patrimonial row in avere.
        /// Example: a patrimonial row with dare 100 gives +100.
        /// </summary>
        private void GeneraAnaliticaChiusuraRiaperturaCliente(PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile, RigaScadenza rigaScadenza)
        {
            decimal importo = rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB;
            if ((rigaContabile.SezioneBilancio == SezioneBilancio.Economico && rigaContabile.ImportoDareVB != 0)
                || ((rigaContabile.SezioneBilancio == SezioneBilancio.Patrimoniale && rigaContabile.ImportoAvereVB != 0)))
            {
                importo = importo * -1;
            }

            // CDC movements are added only when the analytic settings follow general accounting,
            // recover the CDC from openings, find an analytic row for the opening document, and
            // allow CDC generation on the row.
            if (primaNota.Impostazioni.ANASegueCOGE && primaNota.Impostazioni.RecuperaAnaCdcAperture)
            {
                MovimentiAnaliticiCDCDettagliDataLayer dl = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
                RigaMovimentoAnaliticoCdcCollegatoEntity rigaAnalitica = dl.GetInfoAnaliticaRigaApertura(rigaScadenza.IdDocumento, rigaScadenza.TipoAnagrafica, rigaScadenza.IdAnagrafica);
                if (rigaAnalitica != null && rigaContabile.GeneraMovimentoAnaliticoCDC)
                {
                    dl.AddMovimentoAnaliticoCDCDettagli(primaNota, rigaContabile.ImportoDareVB, rigaContabile.ImportoAvereVB, rigaContabile.CodiceConto,
                       rigaAnalitica.CodiceCDC, rigaAnalitica.CodSottoCdc, rigaAnalitica.ContoAnalitico,rigaAnalitica.CausaleAnalitica,
                       rigaAnalitica.CodLineaProdotto, rigaAnalitica.CodUnitaBusiness, rigaContabile.IdRiga,
                       rigaContabile.SezioneBilancio, 0);
                }
            }

            // Commessa movements need only the recovery setting, an analytic row for the opening,
            // and the row's GeneraMovimentoAnaliticoCom flag.
            if (primaNota.Impostazioni.RecuperaAnaComAperture)
            {
                MovimentiAnaliticiComDataLayer dl = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                RigaMovimentoAnaliticoComCollegatoEntity rigaAnalitica = dl.GetInfoAnaliticaRigaApertura(rigaScadenza.IdDocumento, rigaScadenza.TipoAnagrafica, rigaScadenza.IdAnagrafica);

                if (rigaAnalitica != null && rigaContabile.GeneraMovimentoAnaliticoCom)
                {
                    // routine x movimento contrario:
                    dl.AddMovimentoAnaliticoCom(primaNota, importo, rigaContabile.CodiceConto, rigaAnalitica.CodCommessa, rigaAnalitica.CodSottoCommessa,
                       rigaAnalitica.ContoAnalitico, rigaAnalitica.CausaleAnalitica, rigaAnalitica.CodLineaProdotto, rigaAnalitica.CodUnitaBusiness, rigaContabile.IdRiga,
                       rigaContabile.SezioneBilancio, 0, rigaAnalitica.TipoMovimento);
                }
            }
        }

        /// <summary>
        /// Returns true only when both checks hold: the original rata's document is in suspension
        /// and the VAT settlement for the day after the due date is closed.
        /// </summary>
        private bool AggiornaSospensioneInsoluto(int idScadenzaOriginale, short rataOriginale, DateTime dataScadenza)
        {
            ContabilitaDataLayer contabilitaDataLayer = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");

            if (contabilitaDataLayer.VerificaDocumentoInSospensione(idScadenzaOriginale, rataOriginale) && VerificaInsolutiIvaChiusa(dataScadenza.AddDays(1)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Delegates to VerificaLiquidazioneIvaChiusa for the exact date given. Callers usually
        /// pass the day after a due date.
        /// </summary>
        private bool VerificaInsolutiIvaChiusa(DateTime dataScadenza)
        {
            ContabilitaDataLayer contabilitaDataLayer = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");

            return contabilitaDataLayer.VerificaLiquidazioneIvaChiusa(dataScadenza);
        }

        /// <summary>
        /// Puts the group total in dare on the bank ledger account. If the portfolio account
        /// generates no scadenze, the same total goes in avere on the portfolio account. Otherwise
        /// each effetto closes the portfolio through its own row, not flagged daInsoluto.
        /// </summary>
        private void EffettuaIncasso(int nrRigaEstrattoBanca, RigaEffetti rigaEffetto, PrimaNotaContabileEntity primaNota, BancaDitta banca,
            ObservableList<RigaEffetti> righeEffettiTotale, out int nrEffettiSelezionatiDistinta)
        {
            CreaRigaBanca(rigaEffetto.ImportoVB, 0, banca, true, primaNota);

            // Protezione per errore su distinta di sola banca senza movimenti di portafoglio
            if (!banca.ContoPortafoglioGeneraScadenze)
            {
                CreaRigaBanca(0, rigaEffetto.ImportoVB, banca, false, primaNota);
            }
            else
            {
                foreach (RigaEffetti rigaDettagliata in righeEffettiTotale.Where(b => b.NrRigaEstrattoCollegata == nrRigaEstrattoBanca
                        && b.IsSelected == TempTableColumnIsSelected.Selected
                        && b.IdDistinta == rigaEffetto.IdDistinta
                        && b.StatoEffetto == rigaEffetto.StatoEffetto).ToList())
                {
                    CreaRigaChiusuraPortafoglioClienti(banca, primaNota, rigaDettagliata, false);
                }
            }

            // The count includes every selected effetto of this distinta linked to the statement
            // row, in all states, not only the group's state. For an accorpata distinta, effetti
            // sharing customer, customer bank, due date and account count once.
            if (rigaEffetto.DistintaAccorpata)
            {
                nrEffettiSelezionatiDistinta = righeEffettiTotale.Where(b => b.NrRigaEstrattoCollegata == nrRigaEstrattoBanca
                        && b.IsSelected == TempTableColumnIsSelected.Selected
                        && b.IdDistinta == rigaEffetto.IdDistinta)
                    .GroupBy(a => new { a.IdAnagrafica, a.BancaCliente, a.DataScadenza, a.CodiceConto }).Count();
            }
            else
            {
                nrEffettiSelezionatiDistinta = righeEffettiTotale.Count(b => b.NrRigaEstrattoCollegata == nrRigaEstrattoBanca
                    && b.IsSelected == TempTableColumnIsSelected.Selected
                    && b.IdDistinta == rigaEffetto.IdDistinta);
            }
        }

        private void CreaRigheChiusuraPortafoglioClienti(int nrRigaEstratto, BancaDitta banca, ObservableList<RigaEffetti> righeEffettiTotale, PrimaNotaContabileEntity primaNota)
        {
            foreach (RigaEffetti rigaDettagliata in righeEffettiTotale.Where(b => b.NrRigaEstrattoCollegata == nrRigaEstratto
                    && b.IsSelected == TempTableColumnIsSelected.Selected).ToList())
            {
                CreaRigaChiusuraPortafoglioClienti(banca, primaNota, rigaDettagliata, false);
            }
        }

        /// <summary>
        /// Adds a portfolio avere row for the effetto, then looks for a normal rata (tiporata 0)
        /// with the same customer and Partita in the distinta's own journal entry. If one is found
        /// and has an opening, that opening is closed. Otherwise a new opening scadenza is created
        /// for the row. daInsoluto only decides whether the row id is reconciled.
        /// </summary>
        private void CreaRigaChiusuraPortafoglioClienti(BancaDitta banca, PrimaNotaContabileEntity primaNota, RigaEffetti rigaEffetto, bool daInsoluto)
        {
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            CreaRigaChiusuraPortafoglioCliente(rigaEffetto.ImportoVB, rigaEffetto.IdAnagrafica, banca, primaNota, rigaContabile, daInsoluto);

            // This lookup uses its own connection from DBCreate, not the transaction's db. A null
            // Partita is sent as an empty string.
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters()
            {
                new DataParameter("@IdDistinta", DataType.Int, rigaEffetto.IdDistinta),
                new DataParameter("@IdAnagrafica", DataType.Int, rigaEffetto.IdAnagrafica),
                new DataParameter("@Partita", DataType.String, rigaEffetto.Partita ?? string.Empty)
            };
            string query = @"SELECT TOP 1 S.*
                                FROM COGscadenze S
                                LEFT JOIN COGDistinte D ON D.idPrimanota = S.Iddoc 
                                WHERE S.tiporata = 0  AND D.IdDistinta = @IdDistinta  
                                AND IdAnagrafica = @IdAnagrafica AND Partita = @Partita ";
            List<RigaScadenza> listRigaScadenza = db.ExecuteRead<List<RigaScadenza>>(query, dataParameters);
            // No matching rata, or a rata whose ReadAperture yields no opening, leads to a new
            // opening instead of a closure.
            if (listRigaScadenza.Count() == 0)
            {
                CreaScadenzaApertura(rigaEffetto.IdAnagrafica, banca.IdBanca, primaNota, rigaContabile);
            }
            else
            {
                ScadenzeDataLayer scadenzeDataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
                RigaScadenza rigaApertura = scadenzeDataLayer.ReadAperture(listRigaScadenza[0].IdScadenza, listRigaScadenza[0].NumeroRata).Aperture.FirstOrDefault();
                if (rigaApertura == null)
                {
                    CreaScadenzaApertura(rigaEffetto.IdAnagrafica, banca.IdBanca, primaNota, rigaContabile);
                }
                else
                {
                    CreaScadenzaChiusura(rigaEffetto.ImportoVB, rigaApertura, primaNota, rigaContabile);
                }
            }
        }

        /// <summary>
        /// Builds a closing scadenza from a clone of the opening. The whole effetto amount goes in
        /// avere and in the closure amounts, and the clone links to the opening through
        /// LinkApertura and RataApertura. Its id is the negative row id, and its due date is the
        /// document date.
        /// </summary>
        private void CreaScadenzaChiusura(decimal importo, RigaScadenza rigaApertura, PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile)
        {
            rigaContabile.TipoScadenzaCollegata = TipoRata.Chiusura;

            RigaScadenza rigaPNScadenza = rigaApertura.Clone() as RigaScadenza;
            rigaPNScadenza.ImportoDare = 0;
            rigaPNScadenza.ImportoDareVB = 0;
            rigaPNScadenza.ImportoAvere = importo;
            rigaPNScadenza.ImportoAvereVB = importo;
            rigaPNScadenza.ImportoChiusura = importo;
            rigaPNScadenza.ImportoChiusuraVB = importo;
            rigaPNScadenza.IdScadenza = -rigaContabile.IdRiga;
            rigaPNScadenza.NumeroRata = rigaApertura.NumeroRata;
            rigaPNScadenza.TipoRata = TipoRata.Chiusura;
            rigaPNScadenza.Partita = rigaApertura.Partita;
            rigaPNScadenza.LinkApertura = rigaApertura.IdScadenza;
            rigaPNScadenza.RataApertura = rigaApertura.NumeroRata;
            rigaPNScadenza.IdDocumento = 0;
            rigaPNScadenza.IdRiga = rigaContabile.IdRiga;
            rigaPNScadenza.TipologiaPagamento = 5;
            rigaPNScadenza.DataScadenza = primaNota.DataDocumento;
            rigaPNScadenza.TipoDocumento = TipologiaDocumento.DocumentoContabile;
            rigaPNScadenza.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            rigaPNScadenza.DataModificata = true;

            rigaPNScadenza.ImportoModificato = true;
            rigaPNScadenza.AnnotazioneModificata = true;
            rigaPNScadenza.RataDaInsoluto = false;
            rigaPNScadenza.BancaCliente = 0;
            rigaPNScadenza.InsolutoNoSopensione = false;
            primaNota.ScadenzeChiusura.Add(rigaPNScadenza);
        }

        /// <summary>
        /// Creates a new opening scadenza for the row's avere amount, due on the document date,
        /// with rata 1 and the header's Partita. Both the scadenza and the row get the negative row
        /// id so that they stay paired.
        /// </summary>
        private void CreaScadenzaApertura(int idAnagrafica, int idBanca, PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile)
        {
            rigaContabile.TipoScadenzaCollegata = TipoRata.Normale;

            RigaScadenza rigaPNScadenza = new RigaScadenza();
            rigaPNScadenza.State = EntityState.Added;
            rigaPNScadenza.TipoRata = TipoRata.Normale;
            rigaPNScadenza.TipologiaPagamento = 5;
            rigaPNScadenza.BancaDitta = idBanca;
            rigaPNScadenza.IdScadenza = -rigaContabile.IdRiga;
            rigaPNScadenza.IdRiga = rigaContabile.IdRiga;
            rigaPNScadenza.NumeroRata = 1;
            rigaPNScadenza.TipoDocumento = TipologiaDocumento.DocumentoContabile;
            rigaPNScadenza.IdDocumento = rigaContabile.IdPrimaNota;
            rigaPNScadenza.IdAnagrafica = idAnagrafica;
            rigaPNScadenza.DataDocumento = primaNota.DataDocumento;
            rigaPNScadenza.DataScadenza = primaNota.DataDocumento;
            rigaPNScadenza.Partita = primaNota.Partita;
            rigaPNScadenza.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            rigaPNScadenza.ImportoAvere = rigaContabile.ImportoAvere;
            rigaPNScadenza.ImportoAvereVB = rigaContabile.ImportoAvereVB;
            primaNota.ScadenzeApertura.Add(rigaPNScadenza);

            rigaContabile.IdScadenza = -rigaContabile.IdRiga;
        }

        /// <summary>
        /// The row is added to the journal entry before the caller builds its scadenza, because
        /// CreaScadenzaApertura and CreaScadenzaChiusura read its IdRiga and amounts. The account
        /// lookup uses TipoAnagrafica Nessuna even though the row carries the customer.
        /// </summary>
        private void CreaRigaChiusuraPortafoglioCliente(decimal importo, int idAnagrafica, BancaDitta banca,
            PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile, bool daInsoluto)
        {
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.ImportoDare = 0;
            rigaContabile.ImportoDareVB = 0;
            rigaContabile.ImportoAvere = importo;
            rigaContabile.ImportoAvereVB = importo;
            rigaContabile.CodiceConto = banca.CodiceContoPortafoglio;
            rigaContabile.Fixing = 1;

            rigaContabile.GeneraScadenze = true;
            rigaContabile.GeneraMovimentoAnaliticoCDC = banca.ContoPortafoglioGeneraCdc;
            rigaContabile.GeneraMovimentoAnaliticoCom = banca.ContoPortafoglioGeneraCom;
            rigaContabile.SezioneBilancio = banca.ContoPortafoglioSezioneBilancio;
            rigaContabile.CodModelloRiparto = banca.ContoPortafoglioModelloRiparto;
            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
            rigaContabile.IdAnagrafica = idAnagrafica;
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, TipoAnagraficaOperativa.Nessuna,
                0, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));

            if (daInsoluto)
            {
                mIdRigheBancaList.Add(rigaContabile.IdRiga);
            }
        }

        /// <summary>
        /// rigaContoContabile picks the bank ledger account and its attributes, or the portfolio
        /// account and its attributes. Dare and avere are written equally in currency and base
        /// currency with fixing 1. Every bank row is added to mIdRigheBancaList.
        /// </summary>
        private void CreaRigaBanca(decimal importoDare, decimal importoAvere, BancaDitta banca, bool rigaContoContabile, PrimaNotaContabileEntity primaNota)
        {
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            // Contropartita banca (conto contabile o portafoglio)
            if (rigaContoContabile)
            {
                rigaContabile.CodiceConto = banca.CodiceContoContabile;
                rigaContabile.DataBlocco = banca.ContoContabileDataBlocco;

                rigaContabile.GeneraMovimentoAnaliticoCDC = banca.ContoContabileGeneraCdc;
                rigaContabile.GeneraMovimentoAnaliticoCom = banca.ContoContabileGeneraCom;
                rigaContabile.SezioneBilancio = banca.ContoContabileSezioneBilancio;
                rigaContabile.CodModelloRiparto = banca.ContoContabileModelloRiparto;
            }
            else
            {
                rigaContabile.CodiceConto = banca.CodiceContoPortafoglio;
                rigaContabile.DataBlocco = banca.ContoportafoglioDataBlocco;

                rigaContabile.GeneraMovimentoAnaliticoCDC = banca.ContoPortafoglioGeneraCdc;
                rigaContabile.GeneraMovimentoAnaliticoCom = banca.ContoPortafoglioGeneraCom;
                rigaContabile.SezioneBilancio = banca.ContoPortafoglioSezioneBilancio;
                rigaContabile.CodModelloRiparto = banca.ContoPortafoglioModelloRiparto;
            }
            rigaContabile.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
            rigaContabile.Fixing = 1;
            rigaContabile.ImportoDare = importoDare;
            rigaContabile.ImportoDareVB = importoDare;
            rigaContabile.ImportoAvere = importoAvere;
            rigaContabile.ImportoAvereVB = importoAvere;

            // GESTIONE INFRAGRUPPO
            if (GestioneInfragruppo())
            {
                // The intragroup account is looked up from the ledger account code, for portfolio
                // rows as well.
                PianoDeiContiSemplificato pianoDeiConti = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, banca.CodiceContoContabile);
                rigaContabile.ContoInfragruppo = pianoDeiConti.Infragruppo;
            }

            mIdRigheBancaList.Add(rigaContabile.IdRiga);
        }

        /// <summary>
        /// Requires both the Infragruppo license and the company accounting parameter.
        /// </summary>
        private bool GestioneInfragruppo()
        {
            return LicenseHelper.IsEnabled(Enum.ModuliGestionali.Infragruppo)
                                && AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).GestisciPrimeNoteInfragruppo;
        }

        /// <summary>
        /// Fills the header in dependency order. The causale comes first (a valid CBI causale with
        /// a code overrides the one passed in), then the property and the dates. The dates come
        /// before the numbering, which uses DataRegistrazione, and before the fiscal years. The
        /// numbering is looked up before NumeroDocumento is set to the distinta number. Currency,
        /// totals, comment, parameters and exchange rate follow.
        /// </summary>
        private void CreaTestaPrimaNotaEffetti(decimal importo, string numeroDistinta, DateTime dataDistinta, string codCausaleCBI, DateTime dataRegistrazioneRigaEstratto, DateTime dataValutaRigaEstratto,
            TipoCausaleCBIEffetto tipoOperazione, string causaleContabile, string codProprieta, string sezionale, DateTime dataRegistrazione,
            bool forzaDataRegDaRigaEstratto, bool forzaDataCompDaValutaRigaEstratto, PrimaNotaContabileEntity primaNota)
        {
            primaNota.CausaleContabile = causaleContabile;
            CausaleCBI causale = AlbeTorCommon.GetCausaleCBI(AlbeTor, codCausaleCBI);
            // An invalid CBI causale, or one with an empty code, leaves the causaleContabile
            // passed by the caller.
            if (causale.IsValid && !string.IsNullOrEmpty(causale.CodCausale))
            {
                primaNota.CausaleContabile = causale.CodCausale;
            }
            primaNota.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, primaNota.CausaleContabile), true);

            primaNota.Proprieta = codProprieta;
            primaNota.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, primaNota.Proprieta), false);

            ImpostaDateTestaPrimaNota(dataRegistrazioneRigaEstratto, dataValutaRigaEstratto, dataRegistrazione, forzaDataRegDaRigaEstratto, forzaDataCompDaValutaRigaEstratto, primaNota);

            primaNota.TipoDocumentoCollegato = TipologiaDocumento.DocumentoContabile;

            primaNota.SezionaleIva = sezionale;
            // Runs right after SezionaleIva is set, since RefreshNumerazioni skips a blank one.
            RefreshNumerazioni(primaNota);

            primaNota.NumeroDocumento = numeroDistinta;

            primaNota.ScadenzeManuali = true;
            primaNota.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            primaNota.Fixing = 1;

            primaNota.TotaleDocumento = importo;
            primaNota.TotaleDocumentoVB = importo;
            primaNota.Commento = GetCommento(tipoOperazione, numeroDistinta, dataDistinta);

            primaNota.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));

            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                primaNota.CodCausaleCommessa = primaNota.Impostazioni.CodCausaleCommessa;
                primaNota.SetDatiDefaultAnalitica();
            }

            // The accounting year comes from the competence date and the registration year from
            // the registration date, so ImpostaDateTestaPrimaNota must run before these calls.
            primaNota.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, primaNota.DataCompetenzaContabile));
            primaNota.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, primaNota.DataRegistrazione));

            primaNota.SetCambio(AlbeTorCommon.GetCambio(AlbeTor));
        }

        /// <summary>
        /// Builds "&lt;prefix&gt; Distinta &lt;number&gt; del &lt;short date&gt;" and falls back to
        /// the bare prefix when the result exceeds 50 characters. The prefix ends with a space, so
        /// the text has two spaces before Distinta. With a 10-character date, an incasso keeps the
        /// full text for distinta numbers up to 9 characters and an insoluto up to 8.
        /// </summary>
        private string GetCommento(TipoCausaleCBIEffetto tipoOperazione, string numeroDistinta, DateTime dataDistinta)
        {
            string commento = string.Empty;
            string commentoCompleto = string.Empty;

            if (tipoOperazione == TipoCausaleCBIEffetto.Incasso)
            {
                commento = "Incasso effetti ";
            }
            else
            {
                commento = "Insoluto effetti ";
            }

            commentoCompleto = commento + " Distinta " + numeroDistinta + " del " + dataDistinta.ToShortDateString();
            if (commentoCompleto.Length <= 50)
            {
                return commentoCompleto;
            }
            return commento;
        }

        /// <summary>
        /// With a blank sezionale nothing is looked up. Otherwise the numbering is fetched from the
        /// header's current fields and assigned back to the header.
        /// </summary>
        private void RefreshNumerazioni(PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            if (string.IsNullOrWhiteSpace(primaNotaContabileEntity.SezionaleIva))
            {
                return;
            }

            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(
                AlbeTor,
                primaNotaContabileEntity.TipoDocumento,
                primaNotaContabileEntity.DataRegistrazione,
                primaNotaContabileEntity.TipoFamiglia,
                primaNotaContabileEntity.TipoRegistro,
                primaNotaContabileEntity.SezionaleIva,
                primaNotaContabileEntity.NumeroDocumento,
                primaNotaContabileEntity.Protocollo,
                !primaNotaContabileEntity.NumerazioneDaAssegnare);
            primaNotaContabileEntity.AssegnaInformazioniNumerazione(numerazione, false);
        }

        /// <summary>
        /// DataDocumento always equals the chosen registration date. The competence date is the
        /// statement's value date when forced, otherwise the registration date.
        /// </summary>
        private void ImpostaDateTestaPrimaNota(DateTime dataRegistrazioneRigaEstratto, DateTime dataValutaRigaEstratto, DateTime dataRegistrazione, 
            bool forzaDataRegDaRigaEstratto, bool forzaDataCompDaValutaRigaEstratto,
            PrimaNotaContabileEntity primaNota)
        {
            //imposta data registrazione e data documento di testata in base alla proprietà impostata dal parametro nella schermata iniziale
            if (forzaDataRegDaRigaEstratto)
            {
                primaNota.DataRegistrazione = dataRegistrazioneRigaEstratto;
            }
            else
            {
                primaNota.DataRegistrazione = dataRegistrazione;
            }
            primaNota.DataDocumento = primaNota.DataRegistrazione;

            //imposta data competenza contabile di testata in base alla proprietà impostata dal parametro nella schermata iniziale
            if (forzaDataCompDaValutaRigaEstratto)
            {
                primaNota.DataCompetenzaContabile = dataValutaRigaEstratto;
            }
            else
            {
                primaNota.DataCompetenzaContabile = primaNota.DataRegistrazione;
            }
        }

        /// <summary>
        /// For each effetto of an accorpata distinta linked to any statement row, selected or not,
        /// looks for an unselected effetto with the same distinta, due date, customer and customer
        /// bank but a different linked row. Each such match adds one warning, so several rate of
        /// one customer can produce repeated warnings. Nothing is posted or changed.
        /// </summary>
        public void CheckRateAccorpateEffetti(ObservableList<RigaEffetti> righeEffettiTotale, MessageList messageList)
        {
            foreach (RigaEffetti rigaSelezionata in righeEffettiTotale.Where(a => a.DistintaAccorpata && a.NrRigaEstrattoCollegata != 0).ToList())
            {
                RigaEffetti rigaMancante = righeEffettiTotale.FirstOrDefault(a => a.IsSelected == TempTableColumnIsSelected.Unselected
                                    && a.IdDistinta == rigaSelezionata.IdDistinta && a.DataScadenza == rigaSelezionata.DataScadenza
                                    && a.IdAnagrafica == rigaSelezionata.IdAnagrafica && a.BancaCliente == rigaSelezionata.BancaCliente
                                    && a.NrRigaEstrattoCollegata != rigaSelezionata.NrRigaEstrattoCollegata);

                if (rigaMancante != null)
                    messageList.Add(new MessageItem("Per la distinta {0} non sono state selezionate tutte le scadenze del cliente {1} con data scadenza {2}",
                        -1, MessageType.Warning, new string[] { rigaSelezionata.NumeroDistinta, rigaSelezionata.Cliente,
                            rigaSelezionata.DataScadenza.ToString(CurrentUserContext.Data(UserContext.Current)) }));
            }
        }
    }
}
