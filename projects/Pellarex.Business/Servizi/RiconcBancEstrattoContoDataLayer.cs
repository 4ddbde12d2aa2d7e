/*
 * Two data layers that back bank reconciliation: they match ledger rows of a bank's account
 * against rows of that bank's statement and persist the links in COGPrimeNoteRiconciliate.
 * RiconcBancSchedaContabileDataLayer builds the account card, reads both sides, auto-matches rows
 * and returns both lists sorted by state; its save method then turns each ledger row's
 * semicolon-separated list of statement NrRiga values into link rows.
 * RiconcBancEstrattoContoDataLayer reloads statement rows and saves statement-side edits, removing
 * links for rows to cancel and writing the exclusion flag. Every read widens the requested period
 * by giorniTolleranza days on both sides.
 */
namespace Pellarex.Servizi
{
    using Pellarex.Contabilita;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Pellarex.Common;
    using Pellarex.Enum;

    /// <summary>
    /// Reads and saves rows of a bank statement; the protected constructor means instances can only
    /// be built through a derived class or from inside the class itself.
    /// </summary>
    public class RiconcBancEstrattoContoDataLayer : DataLayerBase
    {

        protected RiconcBancEstrattoContoDataLayer(string itemName) : base(itemName)
        {
        }

        public ObservableList<RigaEstrattoContoBanca> RefreshEstrattoConto(int idBancaDitta, int giorniTolleranza, DateTime dallaData, DateTime allaData, bool soloEsclusi, StatoRigaEstratto stato)
        {
            // Definisco i parametri
            DataParameters args = new DataParameters
            {
                new DataParameter("@IdBancaDitta", DataType.Int, idBancaDitta),
                new DataParameter("@DallaData", DataType.Date, dallaData.AddDays(-giorniTolleranza)),
                new DataParameter("@AllaData", DataType.Date, allaData.AddDays(giorniTolleranza)),
                new DataParameter("@Stato", DataType.Int, stato),
                new DataParameter("@SoloEffetti", DataType.Boolean, false),
                new DataParameter("@SoloEsclusi", DataType.Boolean, soloEsclusi)
            };

            return DataDBFactory.DBCreate().ExecuteStoredProc<ObservableList<RigaEstrattoContoBanca>>("COGRigheEstrattoContoBanca", args);
        }

        /// <summary>
        /// Both steps share one DataDB instance and run in this order, so a row that is both
        /// DaAnnullare and DaSalvare first loses its reconciliation links and then has its Esclusa
        /// flag written.
        /// </summary>
        public void SalvaEstrattoConto(ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca)
        {
            DataDB db = DataDBFactory.DBCreate();

            EliminaEstrattiConto(db, righeEstrattoContoBanca);

            EscludiEstrattiConto(db, righeEstrattoContoBanca);
        }

        /// <summary>
        /// Runs one UPDATE per row whose DaSalvare is true, keyed by IdEstratto and IdRiga; a list
        /// with no such rows runs no command.
        /// </summary>
        private void EscludiEstrattiConto(DataDB db, ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca)
        {
            // Only the Esclusa column is written; amounts, state and links of the statement row
            // are left unchanged.
            string q = @"UPDATE COGEstrattiContoBancaRighe SET Esclusa = @Esclusa WHERE IdEstratto = @IdEstratto AND IdRiga = @IdRigaEstratto ";

            foreach(RigaEstrattoContoBanca riga in righeEstrattoContoBanca.Where(r => r.DaSalvare))
            {
                // Definisco i parametri
                DataParameters updArgs = new DataParameters
                {
                     new DataParameter("@IdEstratto", DataType.Int, riga.IdEstratto),
                     new DataParameter("@IdRigaEstratto", DataType.Int, riga.IdRiga),
                     new DataParameter("@Esclusa", DataType.Boolean, riga.Esclusa)

                };
                db.ExecuteCommand(q, updArgs);
            }
        }

        /// <summary>
        /// Removes every link in COGPrimeNoteRiconciliate that points at a statement row in state
        /// DaAnnullare; the statement row itself is not deleted, so it can be matched again on a
        /// later reconciliation.
        /// </summary>
        private void EliminaEstrattiConto(DataDB db, ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca)
        {
            // Eliminare righe estratto da annullare (cancella da COGPrimeNoteRiconciliate)
            string q = @"DELETE FROM COGPrimeNoteRiconciliate WHERE IdEstratto = @IdEstratto AND IdRigaEstratto = @IdRigaEstratto ";

            // Cancello la riconciliazione se la riga estratto è da annullare
            foreach (RigaEstrattoContoBanca riga in righeEstrattoContoBanca.Where(r => r.Stato == StatoRigaEstratto.DaAnnullare))
            {
                // Definisco i parametri
                DataParameters updArgs = new DataParameters
                {
                     new DataParameter("@IdEstratto", DataType.Int, riga.IdEstratto),
                     new DataParameter("@IdRigaEstratto", DataType.Int, riga.IdRiga)
                };
                db.ExecuteCommand(q, updArgs);
            }
        }

    }

    /// <summary>
    /// Ledger side of the reconciliation: RiconciliaBanca prepares and auto-matches the rows shown
    /// to the user, and SalvaRiconciliazioneBanca writes the links for the rows the user leaves
    /// reconciled.
    /// </summary>
    public class RiconcBancSchedaContabileDataLayer : DataLayerBase
    {
        protected RiconcBancSchedaContabileDataLayer(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Returns the account card rows and the statement rows as a pair, after the automatic
        /// matching has updated state, selection and displayed residual on both lists. Both the
        /// account card and the statement are read over the same widened window of giorniTolleranza
        /// days before dallaData and after allaData.
        /// </summary>
        public (ObservableList<RigaSchedaContabileBanca>, ObservableList<RigaEstrattoContoBanca>) RiconciliaBanca(int idBancaDitta, DateTime dallaData, DateTime allaData, int giorniTolleranza, bool soloEsclusi, StatoRigaEstratto stato)
        {
            // The filters must be set before EseguiPreparazioneDati, and the preparation must run
            // before the Master table name is read, because LeggiSchedaContabileBanca queries that
            // prepared table. The account range is the bank's CodiceContoContabile as both lower
            // and upper bound, so only that single account is prepared.
            SchedaContabileDataLayer schedaContabile = CreateDataLayer<SchedaContabileDataLayer>("SchedaContabileDataLayer");

            // Leggo i dati della banca
            BancaDitta banca = this.AlbeTor.GetBancheDitta(idBancaDitta);

            // Inizializzo la scheda contabile
            schedaContabile.InizializzaFiltri(false, false, false, string.Empty, false, false, true, true, false, true, banca.CodiceContoContabile, banca.CodiceContoContabile, string.Empty, CurrentUserContext.DivisaBase(UserContext.Current), string.Empty, 
                TipoAnagraficaOperativa.Cliente, 0, DBHelper.NullDateValue, DBHelper.NullDateValue, dallaData.AddDays(-giorniTolleranza), allaData.AddDays(giorniTolleranza), false, true, TipoBilancio.ConsuntivoDinamico, true);

            // Eseguo preparazione dati scheda contabile
            schedaContabile.EseguiPreparazioneDati();

            // Leggo le prime note
            ObservableList<RigaSchedaContabileBanca> righeSchedaContabile = LeggiSchedaContabileBanca((schedaContabile.TabelleSchedaContabileAVideo.Master as AbstractPagedData).TableName, stato);

            // Leggo le righe dell'estratto conto
            ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca = LeggiRigheEstrattoConto(idBancaDitta, dallaData, allaData, soloEsclusi, giorniTolleranza, stato);

            // Effettuo l'associa tra le prime note e l'estratto conto
            EffettuaAssociazione(giorniTolleranza, righeSchedaContabile, righeEstrattoContoBanca);

            // Ordino le righe della scheda contabile per stato
            righeSchedaContabile = new ObservableList<RigaSchedaContabileBanca>(righeSchedaContabile.OrderByDescending(r => r.Stato).ToList());

            // Ordino le righe dell'estratto conto per stato
            righeEstrattoContoBanca = new ObservableList<RigaEstrattoContoBanca>(righeEstrattoContoBanca.OrderByDescending(r => r.Stato).ToList());

            // Both lists are rebuilt as new ObservableList instances ordered by descending Stato
            // enum value, so callers get new objects, not the lists read above.
            return (righeSchedaContabile, righeEstrattoContoBanca);
        }

        /// <summary>
        /// Reads the prepared account card rows together with a reconciliation state computed in
        /// SQL, filtered by the requested state.
        /// </summary>
        private ObservableList<RigaSchedaContabileBanca> LeggiSchedaContabileBanca(string tabella, StatoRigaEstratto stato)
        {
            // Definisco i parametri
            DataParameters args = new DataParameters
            {
                new DataParameter("@Stato", DataType.Int, stato),
            };

            // For each card row (IdPrimaNota, NumeroRiga) the CTE sums the linked statement
            // amounts on the row's dominant side and subtracts them from it, floored at zero.
            // Example: Dare 100 with linked statement Dare rows of 30 and 50 gives
            // ImportoDaRiconciliare 20 and Stato 1; with no links it equals ImportoRiga, giving
            // Stato 0; with 100 or more linked it is 0, giving Stato 2. @Stato 5 returns every row
            // whose Stato is not 2, any other value an exact match; the outer join back to the
            // table adds all original card columns.
            string q = @" ;WITH CTE_RigheSchedaContabileBanca AS ( 
                                SELECT SCB.IdPrimaNota, SCB.NumeroRiga, PNRC.IdRiga,
                                    (CASE 
			                            WHEN SCB.ImportoDare > SCB.ImportoAvere 
                                        THEN
                                            (CASE
                                                WHEN SCB.ImportoDare > Sum(ISNULL(COGEstrattiContoBancaRighe.ImportoDare, 0))
                                                THEN SCB.ImportoDare - Sum(ISNULL(COGEstrattiContoBancaRighe.ImportoDare, 0)) 
                                                ELSE 0
                                            END)
			                            ELSE 
                                            (CASE
                                                WHEN SCB.ImportoAvere > SUm(ISNULL(COGEstrattiContoBancaRighe.ImportoAvere, 0))
                                                THEN SCB.ImportoAvere - SUm(ISNULL(COGEstrattiContoBancaRighe.ImportoAvere, 0))
                                                ELSE 0
                                            END)
			                        END) AS ImportoDaRiconciliareVideo, 
                                    (CASE 
			                            WHEN SCB.ImportoDare > SCB.ImportoAvere 
                                        THEN
                                            (CASE
                                                WHEN SCB.ImportoDare > Sum(ISNULL(COGEstrattiContoBancaRighe.ImportoDare, 0))
                                                THEN SCB.ImportoDare - Sum(ISNULL(COGEstrattiContoBancaRighe.ImportoDare, 0)) 
                                                ELSE 0
                                            END)
			                            ELSE 
                                            (CASE
                                                WHEN SCB.ImportoAvere > SUm(ISNULL(COGEstrattiContoBancaRighe.ImportoAvere, 0))
                                                THEN SCB.ImportoAvere - SUm(ISNULL(COGEstrattiContoBancaRighe.ImportoAvere, 0))
                                                ELSE 0
                                            END)
			                        END) AS ImportoDaRiconciliare, 
                                    (CASE 
			                            WHEN SCB.ImportoDare > SCB.ImportoAvere 
                                        THEN SCB.ImportoDare 
			                            ELSE SCB.ImportoAvere 
			                        END) AS ImportoRiga 
                                FROM " + tabella + @" AS SCB 
                                LEFT JOIN COGPrimeNoteRCont AS PNRC ON SCB.IdPrimaNota = PNRC.IdPrimaNota AND SCB.NumeroRiga = PNRC.NumeroRiga
                                LEFT JOIN COGPrimeNoteRiconciliate ON PNRC.IdPrimaNota = COGPrimeNoteRiconciliate.IdPrimaNota AND PNRC.IdRiga = COGPrimeNoteRiconciliate.IdRigaPrimaNota 
                                LEFT JOIN COGEstrattiContoBancaRighe ON COGPrimeNoteRiconciliate.IdEstratto = COGEstrattiContoBancaRighe.IdEstratto AND COGPrimeNoteRiconciliate.IdRigaEstratto = COGEstrattiContoBancaRighe.IdRiga 
                                Group by SCB.IdPrimaNota, SCB.NumeroRiga, PNRC.IdRiga, SCB.ImportoDare, SCB.ImportoAvere
                            ) 
                            SELECT *
                            FROM (
                                SELECT *, 
                                    (CASE 
                                        WHEN ImportoDaRiconciliare = ImportoRiga THEN 0 
                                        WHEN ImportoDaRiconciliare > 0 THEN 1 
                                        WHEN ImportoDaRiconciliare = 0 THEN 2 
                                        WHEN ImportoDaRiconciliare < 0 THEN 2 
                                    END) AS Stato 
                                FROM CTE_RigheSchedaContabileBanca
                            ) AS RigheSchedaContabileBanca
                            LEFT JOIN " + tabella + @" AS SCB ON RigheSchedaContabileBanca.IdPrimaNota = SCB.IdPrimaNota AND RigheSchedaContabileBanca.NumeroRiga = SCB.NumeroRiga 
                            WHERE 
                                (@Stato = 5 AND Stato <> 2) OR
                                Stato = @Stato
                            ";

            // ExecuteRead maps each result row, original card columns plus the computed amounts
            // and Stato, onto a RigaSchedaContabileBanca.
            ObservableList<RigaSchedaContabileBanca> righeSchedaContabileBanca = DataDBFactory.DBCreate().ExecuteRead<ObservableList<RigaSchedaContabileBanca>>(q, args);

            return righeSchedaContabileBanca;
        }

        /// <summary>
        /// Same query and widened window as RefreshEstrattoConto, but note the parameter order
        /// here: soloEsclusi comes before giorniTolleranza.
        /// </summary>
        private ObservableList<RigaEstrattoContoBanca> LeggiRigheEstrattoConto(int idBancaDitta, DateTime dallaData, DateTime allaData, bool soloEsclusi, int giorniTolleranza, StatoRigaEstratto stato)
        {
            // Definisco i parametri
            DataParameters args = new DataParameters
            {
                new DataParameter("@IdBancaDitta", DataType.Int, idBancaDitta),
                new DataParameter("@DallaData", DataType.Date, dallaData.AddDays(-giorniTolleranza)),
                new DataParameter("@AllaData", DataType.Date, allaData.AddDays(giorniTolleranza)),
                new DataParameter("@Stato", DataType.Int, stato),
                new DataParameter("@SoloEffetti", DataType.Boolean, false),
                new DataParameter("@SoloEsclusi", DataType.Boolean, soloEsclusi)
            };

            ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca = DataDBFactory.DBCreate().ExecuteStoredProc<ObservableList<RigaEstrattoContoBanca>>("COGRigheEstrattoContoBanca", args);

            return righeEstrattoContoBanca;
        }

        /// <summary>
        /// Matches only card rows and statement rows both still in DaRiconciliareAutomatico.
        /// Because a matched statement row changes state, the candidate filter, evaluated anew for
        /// each card row, no longer returns it, so one call links each statement row to at most one
        /// card row.
        /// </summary>
        private void EffettuaAssociazione(int giorniTolleranza, ObservableList<RigaSchedaContabileBanca> righeSchedaContabileBanca, ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca)
        {
            foreach (RigaSchedaContabileBanca rigaSchedaContabileBanca in righeSchedaContabileBanca.Where(a => a.Stato == StatoRigaEstratto.DaRiconciliareAutomatico))
            {
                List<RigaEstrattoContoBanca> righeEstratto;

                // The side is chosen from the card row: Dare 0 and Avere 250 looks for statement
                // rows with ImportoAvere exactly 250, while any non-zero Dare compares Dare
                // amounts only.
                if (rigaSchedaContabileBanca.ImportoDareVB != 0)
                    righeEstratto = righeEstrattoContoBanca.Where(a => a.ImportoDare == rigaSchedaContabileBanca.ImportoDareVB && a.Stato == StatoRigaEstratto.DaRiconciliareAutomatico).ToList();
                else
                    righeEstratto = righeEstrattoContoBanca.Where(a => a.ImportoAvere == rigaSchedaContabileBanca.ImportoAvereVB && a.Stato == StatoRigaEstratto.DaRiconciliareAutomatico).ToList();

                // 1. Check righe estratto conto con lo stesso importo di dare o avere della riga prima nota
                if (righeEstratto.Count() != 0)
                {
                    // Candidates are tried in list order and the first acceptable one wins, even
                    // if another candidate is closer in date.
                    foreach (RigaEstrattoContoBanca rigaEstratto in righeEstratto)
                    {
                        // A candidate for which ConfrontaDate returns false with the given
                        // tolerance is skipped and the next one is tried.
                        if (!UtilityGestionale.ConfrontaDate(rigaEstratto.DataRegistrazione, rigaSchedaContabileBanca.DataRegistrazione, giorniTolleranza))
                            continue;

                        // When the statement row carries a CBI causal that differs from the card
                        // row's causal, the whole search for this card row ends and it stays
                        // unmatched, even if later candidates would fit.
                        if (!String.IsNullOrEmpty(rigaEstratto.CausaleContabileAssociazioneCBI) && rigaSchedaContabileBanca.Causale != rigaEstratto.CausaleContabileAssociazioneCBI)
                            break;

                        // Aggiorno lo Stato
                        rigaSchedaContabileBanca.Stato = StatoRigaEstratto.RiconciliataTotalmente;
                        // Overwrites any previous content with a single entry: NrRiga 7 becomes
                        // "7;", the format that SalvaRiconciliazioneBanca splits on semicolons.
                        rigaSchedaContabileBanca.RigheEstrattoCollegate = rigaEstratto.NrRiga.ToString() + ";";
                        // Marks the card row as selected, the same flag set on the matched
                        // statement row.
                        rigaSchedaContabileBanca.IsSelected = TempTableColumnIsSelected.Selected;
                        // Only the displayed residual is cleared; ImportoDaRiconciliare keeps the
                        // value read from the database.
                        rigaSchedaContabileBanca.ImportoDaRiconciliareVideo = 0;

                        // Changing the state here is what takes this statement row out of the
                        // candidates for the card rows still to be examined.
                        rigaEstratto.Stato = StatoRigaEstratto.RiconciliataTotalmente;
                        rigaEstratto.IsSelected = TempTableColumnIsSelected.Selected;
                        rigaEstratto.ImportoDaRiconciliareVideo = 0;

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one link row per statement NrRiga listed on each card row whose state is Effetto
        /// or RiconciliataTotalmente; rows in any other state are ignored. Statement rows are found
        /// by NrRiga in the list passed in, so it must be the same list used to build
        /// RigheEstrattoCollegate.
        /// </summary>
        public void SalvaRiconciliazioneBanca(ObservableList<RigaSchedaContabileBanca> righeSchedaContabileBanca, ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca)
        {
            // ciclo tutte le righe SchedaContabiileBanca
            foreach (RigaSchedaContabileBanca rigaSC in righeSchedaContabileBanca.Where(r => r.Stato == StatoRigaEstratto.Effetto || r.Stato == StatoRigaEstratto.RiconciliataTotalmente))
            {
                List<int> nrRight = new List<int>();
                // "7;12;" splits into "7", "12" and a trailing empty piece; the empty piece fails
                // TryParse and is dropped, as is any other text that is not an integer.
                string[] righiEstrattoCont = rigaSC.RigheEstrattoCollegate.Split(';');
                foreach (string nr in righiEstrattoCont)
                {
                    int n;
                    if (int.TryParse(nr, out n) == true)
                        nrRight.Add(n);
                }

                // con le varie NrRighe ricavo le righe dell'estratto conto dal foreach precedente
                foreach (int nrRiga in nrRight)
                {
                    // calcolo IdEstratto
                    int idEstratto = righeEstrattoContoBanca.FirstOrDefault(a => a.NrRiga == nrRiga).IdEstratto;
                    // calcolo IdRiga
                    int idRigaEstratto = righeEstrattoContoBanca.FirstOrDefault(a => a.NrRiga == nrRiga).IdRiga;

                    // aggiorno COGPrimeNoteRiconciliate
                    AggiornaCogPrimeNoteRiconciliate(idEstratto, idRigaEstratto, rigaSC.IdPrimaNota, rigaSC.IdRiga);
                }

            }
        }

        /// <summary>
        /// Inserts one link between a statement row and a ledger row; each call opens its own
        /// DataDB and consumes one counter value.
        /// </summary>
        private void AggiornaCogPrimeNoteRiconciliate(int idEstratto, int idRigaEstratto, int idPrimaNota, int idRigaPrimaNota)
        {
            DataDB db = DataDBFactory.DBCreate();

            // The key comes from the application counter for COGPrimeNoteRiconciliate before the
            // insert, so every link row gets a new IdRiconciliazione.
            int idRiconciliazione = GetNextCounter("COGPrimeNoteRiconciliate");

            // Definisco i parametri
            DataParameters args = new DataParameters
            {
                new DataParameter("@IdRiconciliazione", DataType.Int, idRiconciliazione),
                new DataParameter("@IdEstratto", DataType.Int, idEstratto),
                new DataParameter("@IdRigaEstratto", DataType.Int, idRigaEstratto),
                new DataParameter("@IdPrimaNota", DataType.Int, idPrimaNota),
                new DataParameter("@IdRigaPrimaNota", DataType.Int, idRigaPrimaNota),
                new DataParameter("@DataRiconciliazione", DataType.Date, UserContext.Current.DataApplicazione),
                new DataParameter("@UtenteRiconciliazione", DataType.String, UserContext.Current.User),
            };

            // DataRiconciliazione is the application date from UserContext, not the system clock,
            // and UtenteRiconciliazione is the current user.
            string q = @"INSERT INTO COGPrimeNoteRiconciliate (IdRiconciliazione, IdEstratto, IdRigaEstratto, IdPrimaNota, IdRigaPrimaNota, 
                                                    DataRiconciliazione, UtenteRiconciliazione) 
                                                VALUES (@IdRiconciliazione, @IdEstratto, @IdRigaEstratto, @IdPrimaNota, @IdRigaPrimaNota, @DataRiconciliazione, 
                                                    @UtenteRiconciliazione)";

            db.ExecuteCommand(q, args);
        }
    }
}
