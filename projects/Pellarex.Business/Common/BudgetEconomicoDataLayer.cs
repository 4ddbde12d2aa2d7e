/*
 * Reads actual figures for the economic budget, fills budget rows from allocation selections, and
 * checks whether an operational document or accounting entry overruns an account's budget.
 * PrepareRettificheBDGEconomico groups the document's amounts by account and analytic codes, loads
 * them into temp tables, gets monthly budget and actuals from the stored procedure
 * BDGCheckCapienzaBDGEconomico, flags overruns and takes them from rows with spare budget.
 * CheckRettificheBDGEconomico and GeneraRettificheBDGEconomico read the flags, Rettifica and
 * ChiusuraRettifica left on that list, so they must run after it. DeleteMovimentiRettifica removes
 * the rows that generation tags with the document.
 */
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// Data access for the economic budget, built on DataLayerBase, which supplies AlbeTor,
    /// CreateTempTable, CreateEngine and TempTablePlaceHolder used below. All database work goes
    /// through DataDB instances, either created here with DataDBFactory.DBCreate or passed in by
    /// the caller.
    /// </summary>
    public class BudgetEconomicoDataLayer : DataLayerBase
    {
        /// <summary>
        /// Budget parameters read once, when the instance is built. CheckRettificheBDGEconomico and
        /// the ImpostaRettifiche methods read AnaliticaBloccanteInCompilazioneBudget and
        /// TipoRettificaDefault from here, while PreparaRettifiche fetches its own copy. A change
        /// to the parameters after construction is therefore seen by PreparaRettifiche but not by
        /// the methods that use this field.
        /// </summary>
        ParametriBDGEconomico mParametriBDGEconomico;
        /// <summary>
        /// Protected, so instances come only from derived classes; the parameters are loaded
        /// through AlbeTorCommon with the AlbeTor value inherited from the base class.
        /// </summary>
        protected BudgetEconomicoDataLayer(string itemName) : base(itemName)
        {
            this.mParametriBDGEconomico = AlbeTorCommon.GetParametriBDGEconomico(AlbeTor);
        }
        /// <summary>
        /// Returns the actual rows for one account. The parameters must carry CodConto, which is
        /// used by the first query and read back for the placeholder row, and CodEsercizio for the
        /// economic branch. The account's type decides where rows come from: nothing for
        /// patrimonial accounts, the per-month balance table for economic and mixed accounts, and a
        /// stored procedure for any other type. Every returned row has TipoConto set to that type.
        /// </summary>
        public List<RigaBudgetEconomicoConsuntivo> GetConsuntivoBudgetEconomico(DataParameters param)
        {
            StringBuilder query = new StringBuilder();
            
            DataDB dataDB = DataDBFactory.DBCreate();
            // Reads the account type as a smallint and casts it to TipologiaContoAggregato, so the
            // stored values must match that enum's numeric values.
            query.Append("select TipoConto from STDPianoDeiConti where CodConto = @CodConto");
            TipologiaContoAggregato tipologiaContoAggregato = (TipologiaContoAggregato) dataDB.ExecuteScalar<Int16>(query.ToString(), param);
            // The same builder is reused for the second query, so it has to be emptied first.
            query.Clear();
            List<RigaBudgetEconomicoConsuntivo> righeBudgetEconomico = new List<RigaBudgetEconomicoConsuntivo>();
            switch (tipologiaContoAggregato)
            {
                // Patrimonial accounts get no rows: the list stays empty and the method returns an
                // empty list.
                case TipologiaContoAggregato.ContoPatrimoniale:
                    break;
                case TipologiaContoAggregato.ContoEconomico:
                case TipologiaContoAggregato.ContoMistoEconomicoPatrimoniale:
                    // Left joins keep every balance row even when its cost centre, sub cost centre
                    // or analytic account has no description; those description columns then come
                    // back null.
                    query.Append(@"SELECT t.*, 
                                DescrizioneCdc = cc.Descrizione ,
                                DescrizioneSottoCdc = scc.Descrizione,
                                DescrizioneContoAnalitico = pc.Descrizione
                                FROM _TMPBDGSaldiPerMese t
                                left join ANACentriCosto cc on cc.CodCdc = t.CodCdc
                                left join ANASottoCentriCosto scc on scc.CodSottoCdc = t.CodSottoCdc
                                left join ANAPianoConti pc on t.CodContoAnalitico = pc.CodConto 
                                where CodEsercizio = @CodEsercizio and 
                                t.CodConto = @CodConto");  
                    righeBudgetEconomico = dataDB.ExecuteRead<List<RigaBudgetEconomicoConsuntivo>>(query.ToString(), param);
                    // An economic account with no balances still yields one row carrying only the
                    // requested account code, so callers always receive at least one row for these
                    // types.
                    if(righeBudgetEconomico.Count == 0)
                    {
                        righeBudgetEconomico.Add(new RigaBudgetEconomicoConsuntivo() { CodConto = param.FindByName("CodConto").Value.ToString() });
                    }
                    break;
                default:
                    // Other account types are read through the stored procedure with the same
                    // parameters, without the placeholder row for an empty result.
                    righeBudgetEconomico = dataDB.ExecuteStoredProc<List<RigaBudgetEconomicoConsuntivo>>("BDGGetConsuntivoBudgetEconomicoLivelli", param);
                    break;
            }

            // The type is applied last so it also reaches the placeholder row and the
            // stored-procedure rows.
            righeBudgetEconomico.ForEach(p => { p.TipoConto = tipologiaContoAggregato;});
            return righeBudgetEconomico;
        }
        /// <summary>
        /// Runs the stored procedure BDGGetConsuntivoBudgetEconomico with the given parameters and
        /// ignores any result.
        /// </summary>
        public void RicalcoloBudgetConsuntivo(DataParameters param)
        {
            DataDBFactory.DBCreate().ExecuteStoredProc("BDGGetConsuntivoBudgetEconomico", param);
        }
        /// <summary>
        /// Merges allocation selections into the budget entity. A selection whose
        /// IdGestioneStanziamento already exists in RigheBudgetEconomicoCompleta overwrites that
        /// row and marks it Modified; any other selection becomes a new Added row. Grouping by
        /// ContoContabile only changes the processing order: selections for the same account are
        /// handled together, groups in order of first appearance.
        /// </summary>
        public void SetRigheBudgetEconomicoFromStanziamento(BudgetEconomicoEntity budgetEconomicoEntity, List<RigaSelezioneGestioneStanziamento> gestioneStanziamenti)
        {
            var righeGruppoContratti = gestioneStanziamenti.GroupBy(p => new { p.ContoContabile }, (key, group) => new { key.ContoContabile, Contratti = group.ToList() });

            // New rows continue after the largest existing identifiers. Example: existing IdRiga
            // up to 5 and NrRiga up to 7 give new rows IdRiga 6, 7… and NrRiga 8, 9…; an empty
            // entity starts both at 1.
            int idRiga = 1;
            int nrRiga = 1;
            if (budgetEconomicoEntity.RigheBudgetEconomicoCompleta.Count > 0)
            {
                idRiga = budgetEconomicoEntity.RigheBudgetEconomicoCompleta.Max(p => p.IdRiga) + 1;
                nrRiga = budgetEconomicoEntity.RigheBudgetEconomicoCompleta.Max(p => p.NrRiga) + 1;
            }
            foreach (var contoGruppato in righeGruppoContratti)
            {
                foreach (RigaSelezioneGestioneStanziamento contrattoStanziamento in contoGruppato.Contratti)
                {
                    RigaBudgetEconomicoBudget rigaBudgetEconomico;
                    // Matching is by IdGestioneStanziamento; if several rows share it, Find
                    // updates only the first.
                    if (budgetEconomicoEntity.RigheBudgetEconomicoCompleta.Exists(p => p.IdGestioneStanziamento == contrattoStanziamento.IdGestioneStanziamento))
                    {
                        rigaBudgetEconomico = budgetEconomicoEntity.RigheBudgetEconomicoCompleta.Find(p => p.IdGestioneStanziamento == contrattoStanziamento.IdGestioneStanziamento);
                        SetRigaBudgetEconomicoFromStanziamento(contrattoStanziamento, rigaBudgetEconomico);
                        // The existing row is marked Modified even if the copied values are
                        // unchanged.
                        rigaBudgetEconomico.State = EntityState.Modified;
                    }
                    else
                    {
                        // Only added rows consume identifiers, so the counters advance here and
                        // not in the update branch.
                        rigaBudgetEconomico = new RigaBudgetEconomicoBudget()
                        {
                            State = EntityState.Added,
                            IdBudget = budgetEconomicoEntity.IdBudget,
                            IdRiga = idRiga,
                            NrRiga = nrRiga,
                        };

                        SetRigaBudgetEconomicoFromStanziamento(contrattoStanziamento, rigaBudgetEconomico);
                        budgetEconomicoEntity.RigheBudgetEconomicoCompleta.Add(rigaBudgetEconomico);

                        idRiga++;
                        nrRiga++;
                    }
                }
            }
        }
        /// <summary>
        /// Adds one message per row with a monthly or total overrun. The text states whether
        /// adjustments will be generated, decided by AggiungiRettifica over the whole list with the
        /// stored parameters, so every message carries the same answer. controlloBloccante only
        /// chooses Error versus Info. Example: rows flagged for March and for the total give two
        /// messages; a list with no flags adds none.
        /// </summary>
        public void CheckRettificheBDGEconomico(List<RigaCheckCapienza> rettificheBDGEconomico, MessageList messageList, bool controlloBloccante)
        {
            foreach (RigaCheckCapienza riga in rettificheBDGEconomico.Where(p => p.ProblemaMese != RicorrenzaAnnualeMese.Nessuno || p.ProblemaTotale == true))
            {
                messageList.Add(new MessageItem(GetMessaggioErroreCheck(riga, AggiungiRettifica(rettificheBDGEconomico, mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget, mParametriBDGEconomico.TipoRettificaDefault)), messageType: controlloBloccante ? MessageType.Error : MessageType.Info));
            }
        }
        /// <summary>
        /// Builds the capacity check for a document and appends the result to
        /// rettificheBDGEconomico. Document amounts are gathered per account and analytic codes,
        /// written to two temp tables, compared by the stored procedure with budget and actuals,
        /// then flagged and balanced by PreparaRettifiche. Operational documents and accounting
        /// entries are handled; any other type sends empty lists to the procedure.
        /// </summary>
        public void PrepareRettificheBDGEconomico(DocumentoEntityBase documentoEntityBase, List<RigaCheckCapienza> rettificheBDGEconomico)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            // The competence date picks the fiscal year and, through ImpostaMesiCheck, the month
            // that receives the document's amount. Types not handled by GetDataCompetenza get
            // DBHelper.NullDateValue.
            DateTime dataCompetenza = GetDataCompetenza(documentoEntityBase);
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, dataCompetenza);

            DataParameters parametri = new DataParameters();
            List<RigaCheckCapienza> righeConsuntivo = new List<RigaCheckCapienza>();
            List<RigaEsclusioni> righeEscluse = new List<RigaEsclusioni>();
            // For operational documents, linked lines from DettaglioEvasione become exclusion
            // rows. Grouping on the full link key removes duplicates, so a linked line evaded in
            // several details is listed once. Lines with IdDocumentoCollegato of zero or less are
            // left out.
            if (documentoEntityBase is DocumentoOperativoEntity documentoOperativoEntity)
            {
                righeConsuntivo = GetRigheCheckCapienzaOperativo(documentoOperativoEntity, esercizio);
                righeEscluse = documentoOperativoEntity.DettaglioEvasione
                .Where(p => p.IdDocumentoCollegato > 0)
                .GroupBy(
                    p => new { p.IdDocumentoCollegato, p.IdRigaDocumentoCollegato, p.NrDettaglioDocumentoCollegato, p.NrDettaglioMovimentazioneDocumentoCollegato, p.NrDettaglioEvasioneDocumentoCollegato })
                .Select(p => new RigaEsclusioni() { TipoFamiglia = documentoOperativoEntity.TipoFamiglia, IdDoc = p.Key.IdDocumentoCollegato, IdRiga = p.Key.IdRigaDocumentoCollegato, NrDettaglio = p.Key.NrDettaglioDocumentoCollegato, NrDettaglioMov = p.Key.NrDettaglioMovimentazioneDocumentoCollegato, NrDettaglioEvasione = p.Key.NrDettaglioEvasioneDocumentoCollegato, State = EntityState.Added }).ToList();
            }
            else if (documentoEntityBase is PrimaNotaEntity primaNotaEntity)
            {
                righeConsuntivo = GetRigheCheckCapienzaContabile(primaNotaEntity, esercizio);
            }
            // Copies each row's total into its competence month, so the document's amount is
            // checked against that month's budget.
            ImpostaMesiCheck(righeConsuntivo, dataCompetenza);
            string sqlTmp = GetSqlTempTableCheck();
            // Each temp table is created from a SELECT INTO with no rows, giving the column layout
            // the lists below are written into.
            TempTable tempTableConsuntivo = CreateTempTable<RigaCheckCapienza>("CheckCapienza", sqlTmp);
            sqlTmp = GetSqlTempTableEsclusione();
            TempTable tempTableEscluse = CreateTempTable<RigaEsclusioni>("RigheEscluseTable", sqlTmp);
            query.Clear();
            // Both lists are written through ExecuteUpdate against a select over the temp table;
            // the stored procedure later finds them by the names passed as TabellaInput and
            // TabellaRigheEscluse.
            query.AppendFormat("Select * from {0}", tempTableConsuntivo.TableName);
            dataDB.ExecuteUpdate(righeConsuntivo, query.ToString());
            query.Clear();
            query.AppendFormat("Select * from {0}", tempTableEscluse.TableName);
            dataDB.ExecuteUpdate(righeEscluse, query.ToString());
            parametri.Add(new DataParameter("CodEsercizio", DataType.Int, (object)esercizio.CodiceEsercizio));
            parametri.Add(new DataParameter("DataCompetenza", DataType.Date, (object)dataCompetenza));
            parametri.Add(new DataParameter("IdDocumento", DataType.Int, (object)documentoEntityBase.IdDocumento));
            parametri.Add(new DataParameter("TipoDocumento", DataType.Int, (object)documentoEntityBase.TipoDocumento));
            parametri.Add(new DataParameter("TabellaInput", DataType.String, (object)tempTableConsuntivo.TableName));
            parametri.Add(new DataParameter("TabellaRigheEscluse", DataType.String, (object)tempTableEscluse.TableName));

            // Each returned row carries monthly and total budget and actual values for one account
            // and analytic combination, which the flagging and redistribution below read.
            List<RigaCheckCapienza> righeRettifiche = dataDB.ExecuteStoredProc<List<RigaCheckCapienza>>("BDGCheckCapienzaBDGEconomico", parametri);

            // A row is flagged on the total only when actuals strictly exceed budget; equal
            // amounts are not an overrun.
            foreach (RigaCheckCapienza rigaCheckCapienza in righeRettifiche.Where(p => p.ConsuntivoTotale > p.BudgetTotale))
            {
                rigaCheckCapienza.ProblemaTotale = true;
            }
            // Months are checked from January to December and each pass overwrites ProblemaMese,
            // so a row over budget in several months keeps the latest. Example: over in February
            // and May, it ends with Maggio.
            for (int mese = 1; mese <= 12; mese++)
            {
                CheckRigheCapienza(righeRettifiche, (RicorrenzaAnnualeMese)mese);
            }
            // Called as non-blocking: no branch then sets creaRettifiche to false, so Rettifica
            // values are kept and each flagged row's ChiusuraRettifica is reduced by what stayed
            // uncovered.
            PreparaRettifiche(righeRettifiche, false);
            // Results are appended, so repeated calls on the same list accumulate rows from
            // several documents.
            rettificheBDGEconomico.AddRange(righeRettifiche);
        }
        /// <summary>
        /// Writes the computed adjustments into the budget of the highest Esercizio in the list and
        /// saves through the caller's db. The list must not be empty, since Max on an empty
        /// sequence throws. The budget is read through the BudgetEconomico engine, marked modified
        /// with warnings switched off, extended with one row per flagged line and one per donor
        /// line, checked, then saved.
        /// </summary>
        public void GeneraRettificheBDGEconomico(List<RigaCheckCapienza> rettificheBDGEconomico, DocumentoEntityBase documentoEntityBase, string tipoRettificaDefault, DataDB db)
        {
            int idBudgetEconomico = db.ExecuteScalar<int>("Select IdBudget from BDGBudgetEconomicoTeste where CodEsercizio = @Esercizio", new DataParameter("Esercizio", DataType.Int, rettificheBDGEconomico.Max(p => p.Esercizio)));
            ActiveCardEngineBase budgetEconomicoEngine = CreateEngine<ActiveCardEngineBase>("BudgetEconomico");
            BudgetEconomicoEntity budgetEconomicoEntity = budgetEconomicoEngine.ExecuteRead<BudgetEconomicoEntity>(idBudgetEconomico);
            budgetEconomicoEntity.WarningOff = true;
            budgetEconomicoEntity.EntityState = CardEntityState.Modified;
            budgetEconomicoEntity.State = EntityState.Modified;
            // The loaded budget must already have rows: Max throws on an empty collection. New
            // rows continue after the largest IdRiga and NrRiga.
            int idRiga = budgetEconomicoEntity.RigheBudgetEconomicoCompleta.Max(p => p.IdRiga) + 1;
            int nrRiga = budgetEconomicoEntity.RigheBudgetEconomicoCompleta.Max(p => p.NrRiga) + 1;

            // Each overrun row gets a closing row holding its ChiusuraRettifica in the overrun
            // month, or in Totale when only the total was flagged.
            foreach (RigaCheckCapienza rigaCheckCapienza in rettificheBDGEconomico.Where(p => p.ProblemaTotale || p.ProblemaMese != RicorrenzaAnnualeMese.Nessuno))
            {
                RigaBudgetEconomicoBudget rigaBudgetEconomicoBudget = new RigaBudgetEconomicoBudget()
                {
                    State = EntityState.Added,
                    TipoRettifica = tipoRettificaDefault,
                    IdBudget = idBudgetEconomico,
                    IdRiga = idRiga,
                    NrRiga = nrRiga,
                };
                SetRigaBudgetEconomico(rigaCheckCapienza, rigaBudgetEconomicoBudget, documentoEntityBase, rigaCheckCapienza.ProblemaMese, false);
                budgetEconomicoEntity.RigheBudgetEconomicoCompleta.Add(rigaBudgetEconomicoBudget);

                idRiga++;
                nrRiga++;
            }
            // Each donor row gets a row holding minus its Rettifica in MeseInRettifica. Example:
            // an overrun of 150 covered by donors giving 100 and 50 yields +150 on the overrun row
            // and −100 and −50 on the donors, so the month's budget moves without growing.
            foreach (RigaCheckCapienza riga in rettificheBDGEconomico.Where(p => p.Rettifica > 0))
            {
                RigaBudgetEconomicoBudget rigaBudgetEconomicoBudget = new RigaBudgetEconomicoBudget()
                {
                    State = EntityState.Added,
                    TipoRettifica = tipoRettificaDefault,
                    IdBudget = idBudgetEconomico,
                    IdRiga = idRiga,
                    NrRiga = nrRiga,
                };
                SetRigaBudgetEconomico(riga, rigaBudgetEconomicoBudget, documentoEntityBase, riga.MeseInRettifica, true);
                budgetEconomicoEntity.RigheBudgetEconomicoCompleta.Add(rigaBudgetEconomicoBudget);

                idRiga++;
                nrRiga++;
            }
            // Nothing is saved unless the engine's entity check is free of errors; otherwise the
            // first error text is raised in an exception and the added rows are not written.
            MessageList messagesCheck = budgetEconomicoEngine.ExecuteCheckEntity();
            if (!messagesCheck.HasErrors)
            {
                budgetEconomicoEngine.ExecuteUpdate(db);
            }
            else
            {
                throw new Exception("Si è verificato un errore in fase di salvataggio del budget economico " + messagesCheck.First(p => p.Type == MessageType.Error).Text);
            }
        }
        /// <summary>
        /// Deletes rows from the budget of the document's fiscal year whose IdDocumento and
        /// TipoFamiglia match the document, the same pair that SetRigaBudgetEconomico stamps on
        /// generated adjustments. Any other row carrying that pair is deleted too.
        /// </summary>
        public void DeleteMovimentiRettifica(DocumentoEntityBase documentoEntity, DataDB db)
        {
            StringBuilder query = new StringBuilder();
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, GetDataCompetenza(documentoEntity));
            query.Append(@"delete r from 
                        BDGBudgetEconomicoTeste t
                        inner join BDGBudgetEconomicoRighe r on t.IdBudget = r.IdBudget
                        where t.CodEsercizio = @CodEsercizio and r.IdDocumento = @IdDocumento and TipoFamiglia = @TipoFamiglia");
            DataParameters parametri = new DataParameters()
            {
                new DataParameter("CodEsercizio", DataType.Int, (object)esercizio.CodiceEsercizio),
                new DataParameter("IdDocumento", DataType.Int, (object)documentoEntity.IdDocumento),
                new DataParameter("TipoFamiglia", DataType.Int, (object)documentoEntity.TipoFamiglia)
            };

            db.ExecuteCommand(query.ToString(), parametri);
        }
        /// <summary>
        /// Copies one allocation selection into a budget row, overwriting description, supplier,
        /// account, analytic codes, every month and the total.
        /// </summary>
        private void SetRigaBudgetEconomicoFromStanziamento(RigaSelezioneGestioneStanziamento rigaSelezioneContrattoStanziamento, RigaBudgetEconomicoBudget rigaBudgetEconomicoBudget)
        {
            string rigaDescrizione = rigaSelezioneContrattoStanziamento.DescrizioneContratto();
            // Descriptions are cut to 100 characters; a 130-character contract description keeps
            // only its first 100.
            rigaBudgetEconomicoBudget.Descrizione = rigaDescrizione.Length > 100 ? rigaDescrizione.Substring(0, 100) : rigaDescrizione;
            rigaBudgetEconomicoBudget.IdGestioneStanziamento = rigaSelezioneContrattoStanziamento.IdGestioneStanziamento;
            rigaBudgetEconomicoBudget.IdFornitore = rigaSelezioneContrattoStanziamento.IdAnagrafica;
            rigaBudgetEconomicoBudget.CodConto = rigaSelezioneContrattoStanziamento.ContoContabile;
            rigaBudgetEconomicoBudget.CodCdc = rigaSelezioneContrattoStanziamento.CodCdc;
            rigaBudgetEconomicoBudget.CodSottoCdc = rigaSelezioneContrattoStanziamento.CodSottoCdc;
            rigaBudgetEconomicoBudget.CodContoAnalitico = rigaSelezioneContrattoStanziamento.CodContoAnalitico;
            rigaBudgetEconomicoBudget.Gennaio = rigaSelezioneContrattoStanziamento.Gennaio;
            rigaBudgetEconomicoBudget.Febbraio = rigaSelezioneContrattoStanziamento.Febbraio;
            rigaBudgetEconomicoBudget.Marzo = rigaSelezioneContrattoStanziamento.Marzo;
            rigaBudgetEconomicoBudget.Aprile = rigaSelezioneContrattoStanziamento.Aprile;
            rigaBudgetEconomicoBudget.Maggio = rigaSelezioneContrattoStanziamento.Maggio;
            rigaBudgetEconomicoBudget.Giugno = rigaSelezioneContrattoStanziamento.Giugno;
            rigaBudgetEconomicoBudget.Luglio = rigaSelezioneContrattoStanziamento.Luglio;
            rigaBudgetEconomicoBudget.Agosto = rigaSelezioneContrattoStanziamento.Agosto;
            rigaBudgetEconomicoBudget.Settembre = rigaSelezioneContrattoStanziamento.Settembre;
            rigaBudgetEconomicoBudget.Ottobre = rigaSelezioneContrattoStanziamento.Ottobre;
            rigaBudgetEconomicoBudget.Novembre = rigaSelezioneContrattoStanziamento.Novembre;
            rigaBudgetEconomicoBudget.Dicembre = rigaSelezioneContrattoStanziamento.Dicembre;
            rigaBudgetEconomicoBudget.Totale = rigaSelezioneContrattoStanziamento.TotaleAnno;
        }
        /// <summary>
        /// Builds the SELECT INTO that defines the check temp table: a typed, zero-valued column
        /// per field, with WHERE 0=1 so no row is selected and only the structure is created. {0}
        /// receives TempTablePlaceHolder, and the column names must match the RigaCheckCapienza
        /// properties written into it.
        /// </summary>
        private string GetSqlTempTableCheck()
        {
            StringBuilder query = new StringBuilder();
            query.AppendFormat(@"select 
            Esercizio = Convert(smallint,0), 
            IdFornitore = convert(int,0),
            CodConto = REPLICATE(20, ''), 
            CodCdc = REPLICATE(20, ''), 
            CodSottoCdc = REPLICATE(20, ''), 
            CodContoAnalitico = REPLICATE(20, ''), 
            ConsuntivoTotale = convert(money,0),
	        BudgetTotale = convert(money,0),
	        ConsuntivoGennaio = convert(money,0),
	        ConsuntivoFebbraio = convert(money,0),
	        ConsuntivoMarzo = convert(money,0),
	        ConsuntivoAprile = convert(money,0),
	        ConsuntivoMaggio = convert(money,0),
	        ConsuntivoGiugno = convert(money,0),
	        ConsuntivoLuglio = convert(money,0),
	        ConsuntivoAgosto = convert(money,0),
	        ConsuntivoSettembre = convert(money,0),
	        ConsuntivoOttobre = convert(money,0),
	        ConsuntivoNovembre = convert(money,0),
	        ConsuntivoDicembre = convert(money,0),
	        BudgetGennaio = convert(money,0),
	        BudgetFebbraio = convert(money,0),
	        BudgetMarzo = convert(money,0),
	        BudgetAprile = convert(money,0),
	        BudgetMaggio = convert(money,0),
	        BudgetGiugno = convert(money,0),
	        BudgetLuglio = convert(money,0),
	        BudgetAgosto = convert(money,0),
	        BudgetSettembre = convert(money,0),
	        BudgetOttobre = convert(money,0),
	        BudgetNovembre = convert(money,0),
	        BudgetDicembre = convert(money,0)
            INTO {0} 
            WHERE 0=1",
            TempTablePlaceHolder);
            return query.ToString();
        }
        /// <summary>
        /// Same pattern for the exclusion table; its columns match the RigaEsclusioni properties
        /// built in PrepareRettificheBDGEconomico.
        /// </summary>
        private string GetSqlTempTableEsclusione()
        {
            StringBuilder query = new StringBuilder();
            query.AppendFormat(@"select 
             TipoFamiglia = Convert(smallint,0),  
             IdDoc = Convert(int,0),     
             IdRiga = Convert(int,0),   
             NrDettaglio = Convert(int,0),   
             NrDettaglioMov = Convert(int,0),  
             NrDettaglioEvasione = Convert(int,0)
            INTO {0} 
            WHERE 0=1",
            TempTablePlaceHolder);
            return query.ToString();
        }
        /// <summary>
        /// Puts each row's ConsuntivoTotale into the monthly field for the competence month and
        /// leaves the other months untouched. Example: competence 15 April and a total of 500 set
        /// ConsuntivoAprile to 500. A month value outside January to December matches no case and
        /// changes nothing.
        /// </summary>
        private void ImpostaMesiCheck(List<RigaCheckCapienza> contiGruppati, DateTime dataCompetenza)
        {
            switch ((RicorrenzaAnnualeMese)dataCompetenza.Month)
            {
                case RicorrenzaAnnualeMese.Gennaio:
                    contiGruppati.ForEach(p => { p.ConsuntivoGennaio = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Febbraio:
                    contiGruppati.ForEach(p => { p.ConsuntivoFebbraio = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Marzo:
                    contiGruppati.ForEach(p => { p.ConsuntivoMarzo = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Aprile:
                    contiGruppati.ForEach(p => { p.ConsuntivoAprile = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Maggio:
                    contiGruppati.ForEach(p => { p.ConsuntivoMaggio = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Giugno:
                    contiGruppati.ForEach(p => { p.ConsuntivoGiugno = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Luglio:
                    contiGruppati.ForEach(p => { p.ConsuntivoLuglio = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Agosto:
                    contiGruppati.ForEach(p => { p.ConsuntivoAgosto = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Settembre:
                    contiGruppati.ForEach(p => { p.ConsuntivoSettembre = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Ottobre:
                    contiGruppati.ForEach(p => { p.ConsuntivoOttobre = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Novembre:
                    contiGruppati.ForEach(p => { p.ConsuntivoNovembre = p.ConsuntivoTotale; });
                    break;
                case RicorrenzaAnnualeMese.Dicembre:
                    contiGruppati.ForEach(p => { p.ConsuntivoDicembre = p.ConsuntivoTotale; });
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Composes the overrun message. A monthly overrun reports that month's name with budget
        /// and actual; otherwise the totals are shown. Amounts use the N2 format of the current
        /// culture, and the supplier part is omitted when RagioneSociale is null or empty.
        /// </summary>
        private string GetMessaggioErroreCheck(RigaCheckCapienza rigaCheckCapienza, bool aggiungiRettifica)
        {
            StringBuilder message = new StringBuilder();
            string descrizioneFornitore = string.IsNullOrEmpty(rigaCheckCapienza.RagioneSociale) ? string.Empty : $"Fornitore {rigaCheckCapienza.RagioneSociale}";
            message.AppendFormat("E' stato superato il Budget Economico per il conto {0} {1}. ", rigaCheckCapienza.CodConto, descrizioneFornitore);
            if (rigaCheckCapienza.ProblemaMese != RicorrenzaAnnualeMese.Nessuno)
            {
                message.AppendFormat("Importo Budget {0}: {1}. Consuntivo {2}. {3}", DateUtility.NomeMeseLong((int)rigaCheckCapienza.ProblemaMese),
                                                                                                                        GetValoreBudgetMese(rigaCheckCapienza, rigaCheckCapienza.ProblemaMese),
                                                                                                                        GetValoreConsuntivoMese(rigaCheckCapienza, rigaCheckCapienza.ProblemaMese),
                                                                                                                        aggiungiRettifica ? "Verranno generate delle rettifiche automatiche al budget" : "");
            }
            else
            {
                message.AppendFormat("Importo Budget: {0}, Totale a Consuntivo: {1}. {2}", rigaCheckCapienza.BudgetTotale.ToString("N2"),
                                                                                                    rigaCheckCapienza.ConsuntivoTotale.ToString("N2"),
                                                                                                    aggiungiRettifica ? "Verranno generate delle rettifiche automatiche al budget" : "");
            }
            return message.ToString();
        }
        /// <summary>
        /// Formats the budget for the given month with N2; Nessuno or any other value gives an
        /// empty string.
        /// </summary>
        string GetValoreBudgetMese(RigaCheckCapienza rigaCheckCapienza, RicorrenzaAnnualeMese mese)
        {
            switch (mese)
            {
                case RicorrenzaAnnualeMese.Gennaio:
                    return rigaCheckCapienza.BudgetGennaio.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Febbraio:
                    return rigaCheckCapienza.BudgetFebbraio.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Marzo:
                    return rigaCheckCapienza.BudgetMarzo.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Aprile:
                    return rigaCheckCapienza.BudgetAprile.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Maggio:
                    return rigaCheckCapienza.BudgetMaggio.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Giugno:
                    return rigaCheckCapienza.BudgetGiugno.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Luglio:
                    return rigaCheckCapienza.BudgetLuglio.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Agosto:
                    return rigaCheckCapienza.BudgetAgosto.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Settembre:
                    return rigaCheckCapienza.BudgetSettembre.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Ottobre:
                    return rigaCheckCapienza.BudgetOttobre.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Novembre:
                    return rigaCheckCapienza.BudgetNovembre.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Dicembre:
                    return rigaCheckCapienza.BudgetDicembre.ToString("N2"); ;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Formats the actual value for the given month with N2; Nessuno or any other value gives
        /// an empty string.
        /// </summary>
        string GetValoreConsuntivoMese(RigaCheckCapienza rigaCheckCapienza, RicorrenzaAnnualeMese mese)
        {
            switch (mese)
            {
                case RicorrenzaAnnualeMese.Gennaio:
                    return rigaCheckCapienza.ConsuntivoGennaio.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Febbraio:
                    return rigaCheckCapienza.ConsuntivoFebbraio.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Marzo:
                    return rigaCheckCapienza.ConsuntivoMarzo.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Aprile:
                    return rigaCheckCapienza.ConsuntivoAprile.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Maggio:
                    return rigaCheckCapienza.ConsuntivoMaggio.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Giugno:
                    return rigaCheckCapienza.ConsuntivoGiugno.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Luglio:
                    return rigaCheckCapienza.ConsuntivoLuglio.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Agosto:
                    return rigaCheckCapienza.ConsuntivoAgosto.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Settembre:
                    return rigaCheckCapienza.ConsuntivoSettembre.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Ottobre:
                    return rigaCheckCapienza.ConsuntivoOttobre.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Novembre:
                    return rigaCheckCapienza.ConsuntivoNovembre.ToString("N2"); ;
                case RicorrenzaAnnualeMese.Dicembre:
                    return rigaCheckCapienza.ConsuntivoDicembre.ToString("N2"); ;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Turns an operational document into check rows. With cost-centre details and a single
        /// analytic movement, analytic lines are joined to document lines; with linked analytic
        /// movements, their heads and lines are joined; otherwise only document lines are used.
        /// Analytic amounts are cost minus revenue per account, cost centre, sub cost centre and
        /// analytic account. Every row takes the document's IdAnagrafica as supplier.
        /// </summary>
        private List<RigaCheckCapienza> GetRigheCheckCapienzaOperativo(DocumentoOperativoEntity documentoOperativoEntity, Esercizio esercizio)
        {
            List<RigaCheckCapienza> righeContigruppatePerConto = new List<RigaCheckCapienza>();
            if (documentoOperativoEntity.DettagliCdc && documentoOperativoEntity.GetMovimentoAnaliticoCdc() != null)
            {
                // An inner join on LinkIdRiga and IdRiga, so analytic lines with no matching
                // document line are dropped.
                righeContigruppatePerConto = documentoOperativoEntity.GetMovimentoAnaliticoCdc().Righe.Join(documentoOperativoEntity.GetRigheDocumento<RigaDocumentoOperativo>(),
                    rigaAnalitica => rigaAnalitica.LinkIdRiga,
                    rigaDocumento => rigaDocumento.IdRiga, (rigaAnalitica, rigaDocumento) => new { rigaAnalitica, rigaDocumento })
                .GroupBy(a => new { a.rigaDocumento.ContoContabile, a.rigaAnalitica.CodiceCDC, a.rigaAnalitica.CodSottoCdc, a.rigaAnalitica.ContoAnalitico }, (key, contigruppati) => new RigaCheckCapienza()
                {
                    State = EntityState.Added,
                    Esercizio = esercizio.CodiceEsercizio,
                    IdFornitore = documentoOperativoEntity.IdAnagrafica,
                    CodConto = key.ContoContabile,
                    CodContoAnalitico = key.ContoAnalitico,
                    CodCdc = key.CodiceCDC,
                    CodSottoCdc = key.CodSottoCdc,
                    ConsuntivoTotale = contigruppati.Sum(p => p.rigaAnalitica.CostoVB - p.rigaAnalitica.RicavoVB)
                }).ToList();
                // Document lines that generate no analytic movement are added per account without
                // analytic codes, so they are checked at total level. Only positive amounts on
                // lines of type ConMagazzino, SenzaMagazzino or DirittoFisso count.
                righeContigruppatePerConto.AddRange(documentoOperativoEntity.GetRigheDocumento<RigaDocumentoOperativo>().Where(p => p.ImponibileVB > 0 && !p.GeneraMovimentoAnaliticoCDC).Where(p => p.ImponibileVB != 0 && (p.TipoRiga == TipoRigaDocumento.ConMagazzino || p.TipoRiga == TipoRigaDocumento.SenzaMagazzino || p.TipoRiga == TipoRigaDocumento.DirittoFisso)).GroupBy(p => new { p.ContoContabile }, (key, group) => new { key.ContoContabile, ImportoCostoVB = group.Sum(p => p.ImponibileVB) }).Select(p => new RigaCheckCapienza()
                {
                    State = EntityState.Added,
                    Esercizio = esercizio.CodiceEsercizio,
                    IdFornitore = documentoOperativoEntity.IdAnagrafica,
                    CodConto = p.ContoContabile,
                    ConsuntivoTotale = p.ImportoCostoVB
                }).ToList());
            }
            else if (documentoOperativoEntity.GetMovimentiAnaliticiCDC() != null)
            {
                ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentoAnalitico = documentoOperativoEntity.GetMovimentiAnaliticiCDC();
                // Heads and lines are paired on IdRelation; the account comes from the head and
                // the analytic codes from the line.
                righeContigruppatePerConto = movimentoAnalitico.Master.Join(movimentoAnalitico.Slave,
                    testa => testa.IdRelation,
                    riga => riga.IdRelation, (testa, riga) => new { testa, riga })
                .GroupBy(a => new { a.testa.CodContoContabile, a.riga.CodiceCDC, a.riga.CodSottoCdc, a.riga.ContoAnalitico }, (key, contigruppati) => new RigaCheckCapienza()
                {
                    State = EntityState.Added,
                    Esercizio = esercizio.CodiceEsercizio,
                    IdFornitore = documentoOperativoEntity.IdAnagrafica,
                    CodConto = key.CodContoContabile,
                    CodContoAnalitico = key.ContoAnalitico,
                    CodCdc = key.CodiceCDC,
                    CodSottoCdc = key.CodSottoCdc,
                    ConsuntivoTotale = contigruppati.Sum(p => p.riga.CostoVB - p.riga.RicavoVB)
                }).ToList();
                righeContigruppatePerConto.AddRange(documentoOperativoEntity.GetRigheDocumento<RigaDocumentoOperativo>().Where(p => p.ImponibileVB > 0 && !p.GeneraMovimentoAnaliticoCDC).Where(p => p.ImponibileVB != 0 && (p.TipoRiga == TipoRigaDocumento.ConMagazzino || p.TipoRiga == TipoRigaDocumento.SenzaMagazzino || p.TipoRiga == TipoRigaDocumento.DirittoFisso)).GroupBy(p => new { p.ContoContabile }, (key, group) => new { key.ContoContabile, ImportoCostoVB = group.Sum(p => p.ImponibileVB) }).Select(p => new RigaCheckCapienza()
                {
                    State = EntityState.Added,
                    Esercizio = esercizio.CodiceEsercizio,
                    IdFornitore = documentoOperativoEntity.IdAnagrafica,
                    CodConto = p.ContoContabile,
                    ConsuntivoTotale = p.ImportoCostoVB
                }).ToList());
            }
            else
            {
                // Without any analytic movement, every qualifying line counts, negative amounts
                // included, summed per account. Example: 300 and −50 on one account give 250.
                righeContigruppatePerConto = documentoOperativoEntity.GetRigheDocumento<RigaDocumentoOperativo>().Where(p => p.ImponibileVB != 0 && (p.TipoRiga == TipoRigaDocumento.ConMagazzino || p.TipoRiga == TipoRigaDocumento.SenzaMagazzino || p.TipoRiga == TipoRigaDocumento.DirittoFisso)).GroupBy(p => new { p.ContoContabile }, (key, group) => new { key.ContoContabile, ImportoCostoVB = group.Sum(p => p.ImponibileVB) }).Select(p => new RigaCheckCapienza()
                {
                    State = EntityState.Added,
                    Esercizio = esercizio.CodiceEsercizio,
                    IdFornitore = documentoOperativoEntity.IdAnagrafica,
                    CodConto = p.ContoContabile,
                    ConsuntivoTotale = p.ImportoCostoVB
                }).ToList();
            }
            return righeContigruppatePerConto;
        }
        /// <summary>
        /// Turns an accounting entry into check rows, choosing between a single analytic movement,
        /// linked analytic movements and plain accounting lines. A branch is taken only if its
        /// movement has rows or heads, so an empty movement falls through to the next. Supplier is
        /// the line's IdAnagrafica only when TipoAnagrafica is Cliente, otherwise 0.
        /// </summary>
        private List<RigaCheckCapienza> GetRigheCheckCapienzaContabile(PrimaNotaEntity primaNotaEntity, Esercizio esercizio)
        {
            List<RigaCheckCapienza> righeConsuntivo = new List<RigaCheckCapienza>();
            if (primaNotaEntity.DettagliCdc && primaNotaEntity.GetMovimentoAnaliticoCdc() != null && primaNotaEntity.GetMovimentoAnaliticoCdc().Righe.Count > 0)
            {
                // Analytic lines join accounting lines on LinkIdRigaPrimaNota; groups also split
                // on anagrafica, so one account with two parties yields two rows.
                righeConsuntivo = primaNotaEntity.GetMovimentoAnaliticoCdc().Righe.Join(primaNotaEntity.GetRigheContabili<PrimaNotaRigaContabileBase>(),
                rigaAnalitica => rigaAnalitica.LinkIdRigaPrimaNota,
                rigaDocumento => rigaDocumento.IdRiga, (rigaAnalitica, rigaDocumento) => new { rigaAnalitica, rigaDocumento })
                .GroupBy(a => new { a.rigaDocumento.IdAnagrafica, a.rigaDocumento.TipoAnagrafica, a.rigaDocumento.CodiceConto, a.rigaAnalitica.CodiceCDC, a.rigaAnalitica.CodSottoCdc, a.rigaAnalitica.ContoAnalitico }, (key, contigruppati) => new RigaCheckCapienza()
                {
                    State = EntityState.Added,
                    Esercizio = esercizio.CodiceEsercizio,
                    IdFornitore = key.TipoAnagrafica == TipoAnagraficaOperativa.Cliente ? key.IdAnagrafica : 0,
                    CodConto = key.CodiceConto,
                    CodContoAnalitico = key.ContoAnalitico,
                    CodCdc = key.CodiceCDC,
                    CodSottoCdc = key.CodSottoCdc,
                    ConsuntivoTotale = contigruppati.Sum(p => p.rigaAnalitica.CostoVB - p.rigaAnalitica.RicavoVB)
                }).ToList();
                // Lines that generate no analytic movement add debit minus credit per account and
                // party, without analytic codes. Example: debit 300, credit 50 give 250.
                righeConsuntivo.AddRange(primaNotaEntity.GetRigheContabili<PrimaNotaRigaContabileBase>().Where(p => !p.GeneraMovimentoAnaliticoCDC).GroupBy(p => new { p.CodiceConto, p.IdAnagrafica, p.TipoAnagrafica }, (key, group) => new { key.IdAnagrafica, key.TipoAnagrafica, key.CodiceConto, ImponibileVB = group.Sum(p => p.ImportoDareVB - p.ImportoAvereVB) }).Select(p => new RigaCheckCapienza()
                {
                    State = EntityState.Added,
                    Esercizio = esercizio.CodiceEsercizio,
                    IdFornitore = p.TipoAnagrafica == TipoAnagraficaOperativa.Cliente ? p.IdAnagrafica : 0,
                    CodConto = p.CodiceConto,
                    ConsuntivoTotale = p.ImponibileVB
                }).ToList());
            }
            else if (primaNotaEntity.GetMovimentiAnaliticiCDC() != null && primaNotaEntity.GetMovimentiAnaliticiCDC().Master.Count > 0)
            {
                ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentoAnalitico = primaNotaEntity.GetMovimentiAnaliticiCDC();
                // Two joins: head to line on IdRelation, then head to accounting line on
                // IdRigaContabile to get the party; unmatched entries are dropped.
                righeConsuntivo = movimentoAnalitico.Master.Join(movimentoAnalitico.Slave,
                testa => testa.IdRelation,
                riga => riga.IdRelation, (testa, riga) => new { testa, riga }).
                Join(primaNotaEntity.GetRigheContabili<PrimaNotaRigaContabileBase>(),
                    a => a.testa.IdRigaContabile,
                    rigaContabile => rigaContabile.IdRiga, (a, rigaContabile) => new { a, rigaContabile })
                    .GroupBy(a => new { a.rigaContabile.IdAnagrafica, a.rigaContabile.TipoAnagrafica, a.a.testa.CodContoContabile, a.a.riga.CodiceCDC, a.a.riga.CodSottoCdc, a.a.riga.ContoAnalitico }, (key, contigruppati) => new RigaCheckCapienza()
                    {
                        State = EntityState.Added,
                        Esercizio = esercizio.CodiceEsercizio,
                        IdFornitore = key.TipoAnagrafica == TipoAnagraficaOperativa.Cliente ? key.IdAnagrafica : 0,
                        CodConto = key.CodContoContabile,
                        CodContoAnalitico = key.ContoAnalitico,
                        CodCdc = key.CodiceCDC,
                        CodSottoCdc = key.CodSottoCdc,
                        ConsuntivoTotale = contigruppati.Sum(p => p.a.riga.CostoVB - p.a.riga.RicavoVB)
                    }).ToList();
                righeConsuntivo.AddRange(primaNotaEntity.GetRigheContabili<PrimaNotaRigaContabileBase>().Where(p => !p.GeneraMovimentoAnaliticoCDC).GroupBy(p => new { p.CodiceConto, p.IdAnagrafica, p.TipoAnagrafica }, (key, group) => new { key.IdAnagrafica, key.TipoAnagrafica, key.CodiceConto, ImponibileVB = group.Sum(p => p.ImportoDareVB - p.ImportoAvereVB) }).Select(p => new RigaCheckCapienza()
                {
                    State = EntityState.Added,
                    IdFornitore = p.TipoAnagrafica == TipoAnagraficaOperativa.Cliente ? p.IdAnagrafica : 0,
                    Esercizio = esercizio.CodiceEsercizio,
                    CodConto = p.CodiceConto,
                    ConsuntivoTotale = p.ImponibileVB
                }).ToList());
            }
            else
            {
                // Without analytic data, every accounting line counts, summed as debit minus
                // credit per account and party.
                righeConsuntivo = primaNotaEntity.GetRigheContabili().GroupBy(p => new { p.CodiceConto, p.IdAnagrafica, p.TipoAnagrafica }, (key, group) => new { key.IdAnagrafica, key.TipoAnagrafica, key.CodiceConto, Saldo = group.Sum(p => p.ImportoDareVB - p.ImportoAvereVB) }).Select(p => new RigaCheckCapienza()
                {
                    State = EntityState.Added,
                    Esercizio = esercizio.CodiceEsercizio,
                    IdFornitore = p.TipoAnagrafica == TipoAnagraficaOperativa.Cliente ? p.IdAnagrafica : 0,
                    CodConto = p.CodiceConto,
                    ConsuntivoTotale = p.Saldo
                }).ToList();
            }
            return righeConsuntivo;
        }
        /// <summary>
        /// Flags rows over budget in the given month, considering only
        /// SoggettoAConsiderazioneOrdine and EccezioneOrdine splits. Rows are only set, never
        /// cleared, and a strict comparison means equal amounts are not flagged.
        /// </summary>
        private void CheckRigheCapienza(List<RigaCheckCapienza> righeCheckCapienza, RicorrenzaAnnualeMese meseCompetenza)
        {
            switch (meseCompetenza)
            {
                case RicorrenzaAnnualeMese.Gennaio:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoGennaio > p.BudgetGennaio))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Gennaio;
                    }
                    break;
                case RicorrenzaAnnualeMese.Febbraio:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoFebbraio > p.BudgetFebbraio))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Febbraio;
                    }
                    break;
                case RicorrenzaAnnualeMese.Marzo:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoMarzo > p.BudgetMarzo))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Marzo;
                    }
                    break;
                case RicorrenzaAnnualeMese.Aprile:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoAprile > p.BudgetAprile))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Aprile;
                    }
                    break;
                case RicorrenzaAnnualeMese.Maggio:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoMaggio > p.BudgetMaggio))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Maggio;
                    }
                    break;
                case RicorrenzaAnnualeMese.Giugno:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoGiugno > p.BudgetGiugno))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Giugno;
                    }
                    break;
                case RicorrenzaAnnualeMese.Luglio:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoLuglio > p.BudgetLuglio))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Luglio;
                    }
                    break;
                case RicorrenzaAnnualeMese.Agosto:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoAgosto > p.BudgetAgosto))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Agosto;
                    }
                    break;
                case RicorrenzaAnnualeMese.Settembre:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoSettembre > p.BudgetSettembre))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Settembre;
                    }
                    break;
                case RicorrenzaAnnualeMese.Ottobre:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoOttobre > p.BudgetOttobre))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Ottobre;
                    }
                    break;
                case RicorrenzaAnnualeMese.Novembre:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoNovembre > p.BudgetNovembre))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Novembre;
                    }
                    break;
                case RicorrenzaAnnualeMese.Dicembre:
                    foreach (RigaCheckCapienza rigaCheckCapienza in righeCheckCapienza.Where(p => (p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.SoggettoAConsiderazioneOrdine || p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.EccezioneOrdine) && p.ConsuntivoDicembre > p.BudgetDicembre))
                    {
                        rigaCheckCapienza.ProblemaMese = RicorrenzaAnnualeMese.Dicembre;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Redistributes overruns according to the analytic view in freshly read parameters. When
        /// AnaliticaBloccanteInCompilazioneBudget is true, or the view is Totale, nothing is
        /// redistributed and Rettifica keeps what the procedure returned. A detailed view calls the
        /// matching ImpostaRettifiche method, which may clear creaRettifiche.
        /// </summary>
        private void PreparaRettifiche(List<RigaCheckCapienza> righeCheckCapienza, bool controlloSforamentoBloccante)
        {
            ParametriBDGEconomico parametri = AlbeTorCommon.GetParametriBDGEconomico(AlbeTor);
            bool creaRettifiche = true;
            if (!parametri.AnaliticaBloccanteInCompilazioneBudget)
            {
                switch (parametri.TipoVisualizzazioneAnalitica)
                {
                    case TipoVisualizzazioneAnalitica.Totale:
                        break;
                    case TipoVisualizzazioneAnalitica.SoloCdC:
                        ImpostaRettificheSoloCdC(righeCheckCapienza, controlloSforamentoBloccante, ref creaRettifiche);
                        break;
                    case TipoVisualizzazioneAnalitica.SoloCA:
                        ImpostaRettificheSoloCA(righeCheckCapienza, controlloSforamentoBloccante, ref creaRettifiche);
                        break;
                    case TipoVisualizzazioneAnalitica.CdCPiuCA:
                        ImpostaRettificheCdCPiuCA(righeCheckCapienza, controlloSforamentoBloccante, ref creaRettifiche);
                        break;
                    case TipoVisualizzazioneAnalitica.CdCPiuSC:
                        ImpostaRettificheCdCPiuSC(righeCheckCapienza, controlloSforamentoBloccante, ref creaRettifiche);
                        break;
                    case TipoVisualizzazioneAnalitica.CdCPiuScPiuCA:
                        ImpostaRettificheCdCPiuScPiuCA(righeCheckCapienza, controlloSforamentoBloccante, ref creaRettifiche);
                        break;
                    default:
                        break;
                }
            }
            // When a blocking check left part of an overrun uncovered, all Rettifica values are
            // zeroed, so AggiungiRettifica returns false and generation adds no donor rows.
            if (!creaRettifiche)
            {
                righeCheckCapienza.ForEach(p => { p.Rettifica = 0; });
            }
        }
        /// <summary>
        /// Handles the cost centre plus sub cost centre plus analytic account view. Overrun rows
        /// are collected at the finest level and coarser levels are tried only while none are
        /// found. Each row, suppliers first by descending IdFornitore, computes its overrun and
        /// takes it from donors at its own level, then sub cost centre, cost centre and total,
        /// stopping once covered.
        /// </summary>
        private void ImpostaRettificheCdCPiuScPiuCA(List<RigaCheckCapienza> righeCheckCapienza, bool controlloSforamentoBloccante, ref bool creaRettifiche)
        {
            decimal scoperto = 0;
            List<RigaCheckCapienza> righeProblematiche = new List<RigaCheckCapienza>();
            AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.CdCPiuScPiuCA);
            if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
            {
                AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.CdCPiuSC);
                if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
                {
                    AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.CdCPiuCA);
                    if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
                    {
                        AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.SoloCdC);
                        if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
                        {
                            AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.SoloCA);
                            if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
                            {
                                AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.Totale);
                            }
                        }
                    }
                }
            }
            // Descending IdFornitore serves supplier-specific overruns before general ones, since
            // a supplier's rows may draw on the same supplier's donors as well as general ones.
            foreach (RigaCheckCapienza rigaCheckCapienza in righeProblematiche.OrderByDescending(p => p.IdFornitore))
            {
                // ChiusuraRettifica starts as the full overrun; a zero or negative value skips
                // every donor search.
                scoperto = GetScopertoMese(rigaCheckCapienza);
                rigaCheckCapienza.ChiusuraRettifica = scoperto;
                if (scoperto > 0 && rigaCheckCapienza.IdFornitore > 0) //se scoperto > 0 e anagrafica associata controllo gli scoperti dello stesso fornitore anche sul totale
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.CdCPiuScPiuCA);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (scoperto > 0)
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.CdCPiuSC);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (scoperto > 0)
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.SoloCdC);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (scoperto > 0)
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.Totale);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                // Blocking mode stops at the first overrun not fully covered and clears
                // creaRettifiche. Non-blocking mode lowers ChiusuraRettifica by the uncovered
                // rest, leaving the amount actually covered. Example: overrun 200, donors cover
                // 150, rest 50, ChiusuraRettifica 150.
                if (creaRettifiche && controlloSforamentoBloccante)
                {
                    creaRettifiche = scoperto == 0;
                }
                else if (creaRettifiche && !controlloSforamentoBloccante)
                {
                    rigaCheckCapienza.ChiusuraRettifica = rigaCheckCapienza.ChiusuraRettifica - scoperto;
                }
                if (!creaRettifiche)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Same scheme for the cost centre plus sub cost centre view: overrun rows are searched at
        /// that level, then cost centre only, then total, and each row takes from donors at its own
        /// level, then cost centre, then total.
        /// </summary>
        private void ImpostaRettificheCdCPiuSC(List<RigaCheckCapienza> righeCheckCapienza, bool controlloSforamentoBloccante, ref bool creaRettifiche)
        {
            decimal scoperto = 0;
            List<RigaCheckCapienza> righeProblematiche = new List<RigaCheckCapienza>();
            AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.CdCPiuSC);
            if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
            {
                AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.SoloCdC);
                if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
                {
                    AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.Totale);
                }
            }
            foreach (RigaCheckCapienza rigaCheckCapienza in righeProblematiche.OrderByDescending(p => p.IdFornitore))
            {
                scoperto = GetScopertoMese(rigaCheckCapienza);
                rigaCheckCapienza.ChiusuraRettifica = scoperto;
                if (scoperto > 0 && rigaCheckCapienza.IdFornitore > 0) //se scoperto > 0 e anagrafica associata controllo gli scoperti dello stesso fornitore anche sul totale
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.CdCPiuSC);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (scoperto > 0)
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.SoloCdC);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (scoperto > 0)
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.Totale);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (creaRettifiche && controlloSforamentoBloccante)
                {
                    creaRettifiche = scoperto == 0;
                }
                else if (creaRettifiche && !controlloSforamentoBloccante)
                {
                    rigaCheckCapienza.ChiusuraRettifica = rigaCheckCapienza.ChiusuraRettifica - scoperto;
                }
                if (!creaRettifiche)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Same scheme for the cost centre plus analytic account view. Overruns are ordered by
        /// supplier, cost centre and analytic account, all descending. Donors come from the own
        /// level and cost centre, from analytic account only when
        /// AnaliticaBloccanteInCompilazioneBudget is true, and finally from the total.
        /// </summary>
        private void ImpostaRettificheCdCPiuCA(List<RigaCheckCapienza> righeCheckCapienza, bool controlloSforamentoBloccante, ref bool creaRettifiche)
        {
            decimal scoperto = 0;
            List<RigaCheckCapienza> righeProblematiche = new List<RigaCheckCapienza>();
            AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.CdCPiuCA);
            if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
            {
                AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.SoloCdC);
                if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
                {
                    AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.SoloCA);
                    if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
                    {
                        AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.Totale);
                    }
                }
            }
            foreach (RigaCheckCapienza rigaCheckCapienza in righeProblematiche.OrderByDescending(p => p.IdFornitore).ThenByDescending(p => p.CodCdc).ThenByDescending(p => p.CodContoAnalitico))
            {
                scoperto = GetScopertoMese(rigaCheckCapienza);
                rigaCheckCapienza.ChiusuraRettifica = scoperto;
                if (scoperto > 0 && rigaCheckCapienza.IdFornitore > 0) //se scoperto > 0 e anagrafica associata controllo gli scoperti dello stesso fornitore anche sul totale
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.CdCPiuCA);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (scoperto > 0)
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.SoloCdC);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && scoperto > 0)
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.SoloCA);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (scoperto > 0)
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.Totale);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (creaRettifiche && controlloSforamentoBloccante)
                {
                    creaRettifiche = scoperto == 0;
                }
                else if (creaRettifiche && !controlloSforamentoBloccante)
                {
                    rigaCheckCapienza.ChiusuraRettifica = rigaCheckCapienza.ChiusuraRettifica - scoperto;
                }
                if (!creaRettifiche)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Same scheme for the analytic-account-only view: overruns at that level, or at total if
        /// none; donors from the own level, then the total.
        /// </summary>
        private void ImpostaRettificheSoloCA(List<RigaCheckCapienza> righeCheckCapienza, bool controlloSforamentoBloccante, ref bool creaRettifiche)
        {
            decimal scoperto = 0;
            List<RigaCheckCapienza> righeProblematiche = new List<RigaCheckCapienza>();
            AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.SoloCA);
            if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
            {
                AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.Totale);
            }
            foreach (RigaCheckCapienza rigaCheckCapienza in righeProblematiche.OrderByDescending(p => p.IdFornitore))
            {
                scoperto = GetScopertoMese(rigaCheckCapienza);
                rigaCheckCapienza.ChiusuraRettifica = scoperto;
                if (scoperto > 0 && rigaCheckCapienza.IdFornitore > 0) //se scoperto > 0 e anagrafica associata controllo gli scoperti dello stesso fornitore anche sul totale
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.SoloCA);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (scoperto > 0)
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.Totale);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (creaRettifiche && controlloSforamentoBloccante)
                {
                    creaRettifiche = scoperto == 0;
                }
                else if (creaRettifiche && !controlloSforamentoBloccante)
                {
                    rigaCheckCapienza.ChiusuraRettifica = rigaCheckCapienza.ChiusuraRettifica - scoperto;
                }
                if (!creaRettifiche)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Same scheme for the cost-centre-only view: overruns at that level, or at total if none;
        /// donors from the own level, then the total.
        /// </summary>
        private void ImpostaRettificheSoloCdC(List<RigaCheckCapienza> righeCheckCapienza, bool controlloSforamentoBloccante, ref bool creaRettifiche)
        {
            decimal scoperto = 0;
            List<RigaCheckCapienza> righeProblematiche = new List<RigaCheckCapienza>();
            AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.SoloCdC);
            if (!mParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget && righeProblematiche.Count == 0)
            {
                AggiungiBudgetProblematici(righeProblematiche, righeCheckCapienza, TipoVisualizzazioneAnalitica.Totale);
            }
            foreach (RigaCheckCapienza rigaCheckCapienza in righeProblematiche.OrderByDescending(p => p.IdFornitore))
            {
                scoperto = GetScopertoMese(rigaCheckCapienza);
                rigaCheckCapienza.ChiusuraRettifica = scoperto;
                if (scoperto > 0 && rigaCheckCapienza.IdFornitore > 0) //se scoperto > 0 e anagrafica associata controllo gli scoperti dello stesso fornitore anche sul totale
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.SoloCdC);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (scoperto > 0)
                {
                    List<RigaCheckCapienza> righeDaControllare = GetRigheCapienzaPerTipologia(righeCheckCapienza, rigaCheckCapienza, TipoVisualizzazioneAnalitica.Totale);
                    CalcoloScoperto(righeDaControllare, rigaCheckCapienza.ProblemaMese, rigaCheckCapienza.IdFornitore, ref scoperto);
                }
                if (creaRettifiche && controlloSforamentoBloccante)
                {
                    creaRettifiche = scoperto == 0;
                }
                else if (creaRettifiche && !controlloSforamentoBloccante)
                {
                    rigaCheckCapienza.ChiusuraRettifica = rigaCheckCapienza.ChiusuraRettifica - scoperto;
                }
                if (!creaRettifiche)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Returns donor candidates for an overrun row: rows on the same account, excluding the row
        /// itself and any row flagged monthly or on the total, so overrun rows never donate. When
        /// the row's own detail is at least the requested level, by the enum's declared order, and
        /// the request is not Totale, the row's shape picks the candidates and the requested level
        /// is ignored. Otherwise rows of exactly the requested shape are returned.
        /// </summary>
        private List<RigaCheckCapienza> GetRigheCapienzaPerTipologia(List<RigaCheckCapienza> righeCheckCapienza, RigaCheckCapienza rigaCheckCapienza, TipoVisualizzazioneAnalitica tipoVisualizzazioneAnalitica)
        {
            List<RigaCheckCapienza> righeSottostanti = new List<RigaCheckCapienza>();
            righeCheckCapienza = righeCheckCapienza.Where(p => p.CodConto == rigaCheckCapienza.CodConto).ToList();
            TipoVisualizzazioneAnalitica tipoVisualizzazioneAnaliticaRiga = GetDettaglioRigaCapienza(rigaCheckCapienza);
            // Because the same candidates can come back for several levels, a donor may be offered
            // more than once; GetResiduoMese subtracts what it already gave, so it is never drawn
            // beyond its residual.
            if (tipoVisualizzazioneAnaliticaRiga >= tipoVisualizzazioneAnalitica && tipoVisualizzazioneAnalitica != TipoVisualizzazioneAnalitica.Totale)
            {
                switch (tipoVisualizzazioneAnaliticaRiga)
                {
                    case TipoVisualizzazioneAnalitica.SoloCdC:
                    case TipoVisualizzazioneAnalitica.SoloCA:

                        // A row with only a cost centre or only an analytic account draws from
                        // total-level rows, which carry no analytic codes.
                        return righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                    case TipoVisualizzazioneAnalitica.CdCPiuSC:
                        righeSottostanti = righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (!string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                        if (righeSottostanti.Count == 0)
                        {
                            return righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                        }
                        return righeSottostanti;
                    case TipoVisualizzazioneAnalitica.CdCPiuCA:
                        righeSottostanti = righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (!string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                        if (righeSottostanti.Count == 0)
                        {
                            righeSottostanti = righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                            if (righeSottostanti.Count == 0)
                            {
                                return righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                            }
                        }
                        return righeSottostanti;
                    case TipoVisualizzazioneAnalitica.CdCPiuScPiuCA:
                        // Fallback order for the finest shape: cost centre plus sub cost centre,
                        // then cost centre plus analytic account, then cost centre only, then
                        // analytic account only, then total, taking the first non-empty set.
                        righeSottostanti = righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (!string.IsNullOrEmpty(p.CodCdc) && !string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                        if (righeSottostanti.Count == 0)
                        {
                            righeSottostanti = righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (!string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                            if (righeSottostanti.Count == 0)
                            {
                                righeSottostanti = righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (!string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                                if (righeSottostanti.Count == 0)
                                {
                                    righeSottostanti = righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                                    if (righeSottostanti.Count == 0)
                                    {
                                        return righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                                    }
                                }
                            }
                        }
                        return righeSottostanti;
                }
            }
            switch (tipoVisualizzazioneAnalitica)
            {
                case TipoVisualizzazioneAnalitica.Totale:
                    return righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                case TipoVisualizzazioneAnalitica.SoloCdC:
                    return righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (!string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                case TipoVisualizzazioneAnalitica.SoloCA:
                    return righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                case TipoVisualizzazioneAnalitica.CdCPiuCA:
                    return righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (!string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                case TipoVisualizzazioneAnalitica.CdCPiuSC:
                    return righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (!string.IsNullOrEmpty(p.CodCdc) && !string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                case TipoVisualizzazioneAnalitica.CdCPiuScPiuCA:
                    return righeCheckCapienza.Where(p => p != rigaCheckCapienza && p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == false && (!string.IsNullOrEmpty(p.CodCdc) && !string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico))).ToList();
                default:
                    // Any other level yields no candidates, so the overrun stays uncovered at that
                    // step.
                    return new List<RigaCheckCapienza>();
            }
        }
        /// <summary>
        /// Spreads an overrun across donor rows in list order, taking from each what GetResiduoMese
        /// says it has left. Each donor's Rettifica grows by the amount it gives, and scoperto
        /// drops by the same amount. Example: scoperto 150, donors with residual 100 and 80. The
        /// first gets Rettifica 100 and scoperto falls to 50; the second gets Rettifica 50,
        /// scoperto reaches 0 and the loop stops. If the donors run out first, scoperto keeps the
        /// uncovered rest for the caller's next level.
        /// </summary>
        private void CalcoloScoperto(List<RigaCheckCapienza> righeDaControllare, RicorrenzaAnnualeMese ricorrenzaAnnualeMese, int idFornitore, ref decimal scoperto)
        {
            foreach (RigaCheckCapienza rigaControllo in righeDaControllare.Where(p => p.IdFornitore == 0 || p.IdFornitore == idFornitore))
            {
                // Donors with nothing left are skipped; the IdFornitore filter admits general rows
                // and rows of the same supplier only.
                decimal residuoMese = GetResiduoMese(rigaControllo, ricorrenzaAnnualeMese);
                if (residuoMese <= 0)
                {
                    continue;
                }
                // Records where the donation belongs, so generation puts the donor's negative row
                // in that month, or in Totale for Nessuno.
                rigaControllo.MeseInRettifica = ricorrenzaAnnualeMese;
                if (scoperto > residuoMese)
                {
                    rigaControllo.Rettifica += residuoMese;
                    scoperto = scoperto - residuoMese;
                }
                else
                {
                    rigaControllo.Rettifica += scoperto;
                    scoperto = 0;
                    break;
                }
            }
        }
        /// <summary>
        /// Returns actual minus budget for the row's flagged month, or for the totals when only the
        /// total was flagged. Example: March actual 1200 and budget 1000 give 200; a value within
        /// budget is zero or negative.
        /// </summary>
        private decimal GetScopertoMese(RigaCheckCapienza rigaCheckCapienza)
        {
            switch (rigaCheckCapienza.ProblemaMese)
            {
                case RicorrenzaAnnualeMese.Nessuno:
                    return rigaCheckCapienza.ConsuntivoTotale - rigaCheckCapienza.BudgetTotale;
                case RicorrenzaAnnualeMese.Gennaio:
                    return rigaCheckCapienza.ConsuntivoGennaio - rigaCheckCapienza.BudgetGennaio;
                case RicorrenzaAnnualeMese.Febbraio:
                    return rigaCheckCapienza.ConsuntivoFebbraio - rigaCheckCapienza.BudgetFebbraio;
                case RicorrenzaAnnualeMese.Marzo:
                    return rigaCheckCapienza.ConsuntivoMarzo - rigaCheckCapienza.BudgetMarzo;
                case RicorrenzaAnnualeMese.Aprile:
                    return rigaCheckCapienza.ConsuntivoAprile - rigaCheckCapienza.BudgetAprile;
                case RicorrenzaAnnualeMese.Maggio:
                    return rigaCheckCapienza.ConsuntivoMaggio - rigaCheckCapienza.BudgetMaggio;
                case RicorrenzaAnnualeMese.Giugno:
                    return rigaCheckCapienza.ConsuntivoGiugno - rigaCheckCapienza.BudgetGiugno;
                case RicorrenzaAnnualeMese.Luglio:
                    return rigaCheckCapienza.ConsuntivoLuglio - rigaCheckCapienza.BudgetLuglio;
                case RicorrenzaAnnualeMese.Agosto:
                    return rigaCheckCapienza.ConsuntivoAgosto - rigaCheckCapienza.BudgetAgosto;
                case RicorrenzaAnnualeMese.Settembre:
                    return rigaCheckCapienza.ConsuntivoSettembre - rigaCheckCapienza.BudgetSettembre;
                case RicorrenzaAnnualeMese.Ottobre:
                    return rigaCheckCapienza.ConsuntivoOttobre - rigaCheckCapienza.BudgetOttobre;
                case RicorrenzaAnnualeMese.Novembre:
                    return rigaCheckCapienza.ConsuntivoNovembre - rigaCheckCapienza.BudgetNovembre;
                case RicorrenzaAnnualeMese.Dicembre:
                    return rigaCheckCapienza.ConsuntivoDicembre - rigaCheckCapienza.BudgetDicembre;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Returns spare budget in a month after earlier donations. Example: budget 800, actual 500
        /// and Rettifica 100 leave 200. A negative result means no spare.
        /// </summary>
        private decimal GetResiduoMese(RigaCheckCapienza rigaCheckCapienza, RicorrenzaAnnualeMese ricorrenzaAnnualeMese)
        {
            switch (ricorrenzaAnnualeMese)
            {
                case RicorrenzaAnnualeMese.Nessuno:
                    return (rigaCheckCapienza.BudgetTotale - rigaCheckCapienza.ConsuntivoTotale) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Gennaio:
                    return (rigaCheckCapienza.BudgetGennaio - rigaCheckCapienza.ConsuntivoGennaio) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Febbraio:
                    return (rigaCheckCapienza.BudgetFebbraio - rigaCheckCapienza.ConsuntivoFebbraio) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Marzo:
                    return (rigaCheckCapienza.BudgetMarzo - rigaCheckCapienza.ConsuntivoMarzo) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Aprile:
                    return (rigaCheckCapienza.BudgetAprile - rigaCheckCapienza.ConsuntivoAprile) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Maggio:
                    return (rigaCheckCapienza.BudgetMaggio - rigaCheckCapienza.ConsuntivoMaggio) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Giugno:
                    return (rigaCheckCapienza.BudgetGiugno - rigaCheckCapienza.ConsuntivoGiugno) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Luglio:
                    return (rigaCheckCapienza.BudgetLuglio - rigaCheckCapienza.ConsuntivoLuglio) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Agosto:
                    return (rigaCheckCapienza.BudgetAgosto - rigaCheckCapienza.ConsuntivoAgosto) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Settembre:
                    return (rigaCheckCapienza.BudgetSettembre - rigaCheckCapienza.ConsuntivoSettembre) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Ottobre:
                    return (rigaCheckCapienza.BudgetOttobre - rigaCheckCapienza.ConsuntivoOttobre) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Novembre:
                    return (rigaCheckCapienza.BudgetNovembre - rigaCheckCapienza.ConsuntivoNovembre) - rigaCheckCapienza.Rettifica;
                case RicorrenzaAnnualeMese.Dicembre:
                    return (rigaCheckCapienza.BudgetDicembre - rigaCheckCapienza.ConsuntivoDicembre) - rigaCheckCapienza.Rettifica;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Fills a generated row. The description names the document number and date in dd/MM/yyyy,
        /// and IdDocumento with TipoFamiglia tag the row so DeleteMovimentiRettifica finds it.
        /// Donor rows store minus Rettifica, closing rows their ChiusuraRettifica, in the given
        /// month or in Totale for Nessuno; SetTotale runs last.
        /// </summary>
        private void SetRigaBudgetEconomico(RigaCheckCapienza rigaCheckCapienza, RigaBudgetEconomicoBudget rigaBudgetEconomicoBudget, DocumentoEntityBase docBDGEconomici, RicorrenzaAnnualeMese ricorrenzaAnnualeMese, bool rigaRettifica)
        {
            rigaBudgetEconomicoBudget.Descrizione = string.Format("Rettifica Automatica Documento {0} del {1}", docBDGEconomici.NumeroDocumento, docBDGEconomici.DataDocumento.ToString("dd/MM/yyyy"));
            rigaBudgetEconomicoBudget.CodConto = rigaCheckCapienza.CodConto;
            rigaBudgetEconomicoBudget.CodCdc = rigaCheckCapienza.CodCdc;
            rigaBudgetEconomicoBudget.CodSottoCdc = rigaCheckCapienza.CodSottoCdc;
            rigaBudgetEconomicoBudget.CodContoAnalitico = rigaCheckCapienza.CodContoAnalitico;
            rigaBudgetEconomicoBudget.IdFornitore = rigaCheckCapienza.IdFornitore;
            rigaBudgetEconomicoBudget.IdDocumento = docBDGEconomici.IdDocumento;
            rigaBudgetEconomicoBudget.TipoFamiglia = docBDGEconomici.TipoFamiglia;
            decimal valoreDaInserire = 0;
            if (rigaRettifica)
            {
                valoreDaInserire = - rigaCheckCapienza.Rettifica;
            }
            else
            {
                valoreDaInserire = rigaCheckCapienza.ChiusuraRettifica;
            }
            switch (ricorrenzaAnnualeMese)
            {
                case RicorrenzaAnnualeMese.Nessuno:
                    rigaBudgetEconomicoBudget.Totale = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Gennaio:
                    rigaBudgetEconomicoBudget.Gennaio = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Febbraio:
                    rigaBudgetEconomicoBudget.Febbraio = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Marzo:
                    rigaBudgetEconomicoBudget.Marzo = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Aprile:
                    rigaBudgetEconomicoBudget.Aprile = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Maggio:
                    rigaBudgetEconomicoBudget.Maggio = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Giugno:
                    rigaBudgetEconomicoBudget.Giugno = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Luglio:
                    rigaBudgetEconomicoBudget.Luglio = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Agosto:
                    rigaBudgetEconomicoBudget.Agosto = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Settembre:
                    rigaBudgetEconomicoBudget.Settembre = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Ottobre:
                    rigaBudgetEconomicoBudget.Ottobre = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Novembre:
                    rigaBudgetEconomicoBudget.Novembre = valoreDaInserire;
                    break;
                case RicorrenzaAnnualeMese.Dicembre:
                    rigaBudgetEconomicoBudget.Dicembre = valoreDaInserire;
                    break;
                default:
                    break;
            }
            rigaBudgetEconomicoBudget.SetTotale();
        }
        /// <summary>
        /// True only when some row received a positive Rettifica, the blocking parameter is off and
        /// a default adjustment type is set. Example: Rettifica 50 on one row, non-blocking, type
        /// set gives true; an empty type gives false.
        /// </summary>
        public bool AggiungiRettifica(List<RigaCheckCapienza> RettificheBDGEconomico, bool analiticaBloccanteInCompilazioneBudget, string tipoRettificaDefault)
        {
            return RettificheBDGEconomico.Any(p => p.Rettifica > 0) && !analiticaBloccanteInCompilazioneBudget && !string.IsNullOrEmpty(tipoRettificaDefault);
        }
        /// <summary>
        /// Operational orders use DataCompetenza and accounting entries DataCompetenzaContabile;
        /// the casts need the runtime type to match TipoDocumento, or they throw
        /// InvalidCastException. Other types return DBHelper.NullDateValue.
        /// </summary>
        private DateTime GetDataCompetenza(DocumentoEntityBase documentoEntityBase)
        {
            DateTime dataCompetenza = DBHelper.NullDateValue;
            switch (documentoEntityBase.TipoDocumento)
            {
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.OrdineAFornitore:
                case TipologiaDocumento.OrdineInterno:
                    dataCompetenza = ((DocumentoOperativoEntity)documentoEntityBase).DataCompetenza;
                    break;
                case TipologiaDocumento.PrimaNotaDefinitiva:
                case TipologiaDocumento.PagamentiPlafond:
                    dataCompetenza = ((PrimaNotaEntity)documentoEntityBase).DataCompetenzaContabile;
                    break;
                default:
                    dataCompetenza = DBHelper.NullDateValue;
                    break;
            }
            return dataCompetenza;
        }
        /// <summary>
        /// Appends overrun rows whose analytic codes have exactly the shape of the given level:
        /// rows flagged monthly, plus rows flagged only on the total whose split is
        /// OrdineAConsuntivo. Total-only overruns with another split are not collected at any
        /// level.
        /// </summary>
        private void AggiungiBudgetProblematici(List<RigaCheckCapienza> budgetProblematici, List<RigaCheckCapienza> righeCheckCapienza, TipoVisualizzazioneAnalitica tipoVisualizzazioneAnalitica)
        {
            switch (tipoVisualizzazioneAnalitica)
            {
                case TipoVisualizzazioneAnalitica.Totale:
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese != RicorrenzaAnnualeMese.Nessuno && (string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))));
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == true && p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.OrdineAConsuntivo && (string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico))));
                    break;
                case TipoVisualizzazioneAnalitica.SoloCdC:
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese != RicorrenzaAnnualeMese.Nessuno && !string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico)));
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == true && p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.OrdineAConsuntivo && !string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico)));
                    break;
                case TipoVisualizzazioneAnalitica.SoloCA:
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese != RicorrenzaAnnualeMese.Nessuno && string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico)));
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == true && p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.OrdineAConsuntivo && string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico)));
                    break;
                case TipoVisualizzazioneAnalitica.CdCPiuCA:
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese != RicorrenzaAnnualeMese.Nessuno && !string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico)));
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == true && p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.OrdineAConsuntivo && !string.IsNullOrEmpty(p.CodCdc) && string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico)));
                    break;
                case TipoVisualizzazioneAnalitica.CdCPiuSC:
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese != RicorrenzaAnnualeMese.Nessuno && !string.IsNullOrEmpty(p.CodCdc) && !string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico)));
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == true && p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.OrdineAConsuntivo && !string.IsNullOrEmpty(p.CodCdc) && !string.IsNullOrEmpty(p.CodSottoCdc) && string.IsNullOrEmpty(p.CodContoAnalitico)));
                    break;
                case TipoVisualizzazioneAnalitica.CdCPiuScPiuCA:
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese != RicorrenzaAnnualeMese.Nessuno && !string.IsNullOrEmpty(p.CodCdc) && !string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico)));
                    budgetProblematici.AddRange(righeCheckCapienza.Where(p => p.ProblemaMese == RicorrenzaAnnualeMese.Nessuno && p.ProblemaTotale == true && p.TipoRipartizione == TipoRipartizioneGestioneStanziamento.OrdineAConsuntivo && !string.IsNullOrEmpty(p.CodCdc) && !string.IsNullOrEmpty(p.CodSottoCdc) && !string.IsNullOrEmpty(p.CodContoAnalitico)));

                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Classifies a row by which of cost centre, sub cost centre and analytic account are
        /// filled. Combinations not listed, such as a sub cost centre without a cost centre, fall
        /// back to Totale.
        /// </summary>
        private TipoVisualizzazioneAnalitica GetDettaglioRigaCapienza(RigaCheckCapienza rigaCheckCapienza)
        {
            if (string.IsNullOrEmpty(rigaCheckCapienza.CodCdc) && string.IsNullOrEmpty(rigaCheckCapienza.CodContoAnalitico) && string.IsNullOrEmpty(rigaCheckCapienza.CodSottoCdc))
            {
                return TipoVisualizzazioneAnalitica.Totale;
            }
            if (!string.IsNullOrEmpty(rigaCheckCapienza.CodCdc) && string.IsNullOrEmpty(rigaCheckCapienza.CodContoAnalitico) && string.IsNullOrEmpty(rigaCheckCapienza.CodSottoCdc))
            {
                return TipoVisualizzazioneAnalitica.SoloCdC;
            }
            if (string.IsNullOrEmpty(rigaCheckCapienza.CodCdc) && !string.IsNullOrEmpty(rigaCheckCapienza.CodContoAnalitico) && string.IsNullOrEmpty(rigaCheckCapienza.CodSottoCdc))
            {
                return TipoVisualizzazioneAnalitica.SoloCA;
            }
            if (!string.IsNullOrEmpty(rigaCheckCapienza.CodCdc) && !string.IsNullOrEmpty(rigaCheckCapienza.CodContoAnalitico) && string.IsNullOrEmpty(rigaCheckCapienza.CodSottoCdc))
            {
                return TipoVisualizzazioneAnalitica.CdCPiuCA;
            }
            if (!string.IsNullOrEmpty(rigaCheckCapienza.CodCdc) && string.IsNullOrEmpty(rigaCheckCapienza.CodContoAnalitico) && !string.IsNullOrEmpty(rigaCheckCapienza.CodSottoCdc))
            {
                return TipoVisualizzazioneAnalitica.CdCPiuSC;
            }
            if (!string.IsNullOrEmpty(rigaCheckCapienza.CodCdc) && !string.IsNullOrEmpty(rigaCheckCapienza.CodContoAnalitico) && !string.IsNullOrEmpty(rigaCheckCapienza.CodSottoCdc))
            {
                return TipoVisualizzazioneAnalitica.CdCPiuScPiuCA;
            }
            return TipoVisualizzazioneAnalitica.Totale;
        }
    }
}
