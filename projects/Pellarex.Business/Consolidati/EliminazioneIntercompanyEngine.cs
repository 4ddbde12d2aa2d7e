/*
 * Drives a wizard that builds, checks and saves intercompany elimination entries for one
 * consolidation period. It moves through the states Filtri, Selezione, Simulazione and
 * ListaControllo. The Filtri step runs a stored procedure for the chosen period and keeps its
 * output as temp tables on the wizard entity. Every later step reads those tables by name, so they
 * must exist before any conversion runs. ConvertiScritture builds, for each selected company and
 * account, a balanced entry through a ScrittureBilanciEngine, plus a display copy of its heads and
 * rows. CreaDocumenti wraps it with fresh outcome tables, and each entry is then either saved and
 * logged as positive or logged as negative with its messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Gestione dell'omonimo processo in <b>module CO</b>
    /// </summary>
    public class EliminazioneIntercompanyEngine : Pellarex.EstroAF.Engines.WizardEngineBase
    {
        /// <summary>
        /// Created once in the constructor and shared by ToNextState and ToLastState. Each of those
        /// calls adds its data and messages to this same instance and returns it, unless
        /// ToLastState replaces it.
        /// </summary>
        private Pellarex.EstroAF.ResultEntity result;
        #region Constructor

        /// <summary>
        /// Costruttore per <b>EliminazioneIntercompanyEngine</b>
        /// </summary>
        /// <param name="itemName">Nome dell'entit&agrave;</param>
        protected EliminazioneIntercompanyEngine(string itemName) : base(itemName)
        {
            // The field is set here so the navigation overrides can add to it without a null
            // check.
            result = new Pellarex.EstroAF.ResultEntity();
        }


        #endregion

        #region Properties

        /// <summary>
        /// Getter proprietà concreta, wrapper dell'entit&agrave; della transazione
        /// </summary>
        protected EliminazioneIntercompanyEntity Entity
        {
            get
            {
                // Uses `as`, so this yields null rather than throwing when the base entity is of
                // another type; every method below assumes it is not null.
                return this.mEntity as EliminazioneIntercompanyEntity;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Override lettura
        /// </summary>
        /// <returns>L'entit&agrave; letta</returns>
        protected override Pellarex.EstroAF.AbstractWizardEntity Read()
        {
            // The base read must run first so that Entity is populated before the parameters are
            // attached to it.
            base.Read();
            // Loads the company consolidation parameters, which later supply the two elimination
            // causali and the patrimonial and economic intercompany accounts used in
            // ConvertiScritture.
            Entity.SetParametriConsolidati(Pellarex.Common.AlbeTorCommon.GetParametriAziendaConsolidati(base.AlbeTor));
            return Entity;
        }



        /// <summary>
        /// Override controllo entit&agrave;
        /// </summary>
        /// <param name="messageList">Messaggi generati dal controllo dell'entit&agrave;</param>
        /// <param name="operation">operazione di wizard associata al controllo</param>
        protected override void CheckEntity(Pellarex.EstroAF.MessageList messageList, Pellarex.EstroAF.WizardOperation operation)
        {
            // Neither the builder nor this DB instance is needed in the Filtri branch; DB is used
            // only by the Selezione count query.
            StringBuilder SB = new StringBuilder();
            Pellarex.EstroAF.DataDB DB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            // The state names are matched as exact strings; a state not listed here adds no
            // messages, so the operation is not blocked.
            switch (this.Entity.CurrentState)
            {
                case ("Filtri"):
                    // The period is required only when the user applies or confirms, so moving
                    // back or cancelling with an empty Periodo is still allowed.
                    if ((operation == EstroAF.WizardOperation.Apply || operation == EstroAF.WizardOperation.Confirm) && String.IsNullOrEmpty(Entity.Periodo))
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Selezionare un Periodo", -1));
                    }
                    break;
                case ("Selezione"):
                    // This counts the rows flagged IsSelected in the selection temp table, so it
                    // needs the table built by DaImpostazioniASelezione in the Filtri step.
                    if (operation == EstroAF.WizardOperation.Apply || operation == EstroAF.WizardOperation.Confirm)
                    {
                        int Qta = DB.ExecuteScalar<int>("Select count(*) from " + Entity.SelezioneEliminazioneIntercompany.Master.TableName + " where IsSelected = 1", (Pellarex.EstroAF.DataParameters)null);
                        // Zero selected companies would make ConvertiScritture's grouped query
                        // return nothing, leaving no entry to generate.
                        if (Qta == 0)
                        {
                            messageList.Add(new Pellarex.EstroAF.MessageItem("Selezionare almeno un'azienda", -1));
                        }
                    }

                    break;
            }

        }

        /// <summary>
        /// Override operazione di passaggio alla prima transazione
        /// </summary>
        /// <returns>Tipo di risultato dell'operazione</returns>
        protected override Pellarex.EstroAF.ResultEntity ToFirstState()
        {
            // Going back to the first state only returns an empty result; the temp tables already
            // built stay on the entity.
            return new Pellarex.EstroAF.ResultEntity();
        }

        /// <summary>
        /// Override operazione di passaggio all'ultima transazione
        /// </summary>
        /// <returns>Tipo di risultato dell'operazione</returns>
        protected override Pellarex.EstroAF.ResultEntity ToLastState()
        {
           

            // Jumping to the end always finishes with CreaDocumenti in non-simulation mode, so
            // entries that pass their checks are saved through the engine from whichever state
            // this starts.
            switch (this.Entity.CurrentState)
            {
                case ("Filtri"):

                    // From Filtri the selection step has not run yet, so the temp tables are built
                    // first.
                    DaImpostazioniASelezione(result);
                    // Continues only when building the tables produced no error messages.
                    if (!result.MessageList.HasErrors)
                    {
                        // With the selection page skipped, every company in the selection table is
                        // flagged so that all of them are processed.
                        SelezionaAziende();
                        // Builds the draft heads and rows only (daSelezione true), with
                        // isLastState true so the draft table is not added to the result.
                        ConvertiScritture(result, true,false,true);
                        // Replaces the shared result so the value returned holds only what
                        // CreaDocumenti adds.
                        result = new Pellarex.EstroAF.ResultEntity();
                        // Calls ConvertiScritture again, this time checking each entry and saving
                        // it or logging it as an outcome.
                        CreaDocumenti(result, false);                        
                    }
                    break;
                case ("Selezione"):
                    // From Selezione, Simulazione or ListaControllo the temp tables already exist,
                    // so the documents are created directly.
                    CreaDocumenti(result, false);
                    break;
                case ("Simulazione"):
                    CreaDocumenti(result, false);
                    break;
                case ("ListaControllo"):
                    CreaDocumenti(result, false);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Override operazione di passaggio alla prossima transazione
        /// </summary>
        /// <returns>Tipo di risultato dell'operazione</returns>
        protected override Pellarex.EstroAF.ResultEntity ToNextState()
        {
            // Each step prepares what the next state shows: Filtri builds the selection, Selezione
            // builds the draft entries, Simulazione runs the checks without saving, and
            // ListaControllo saves.
            switch (this.Entity.CurrentState)
            {
                case ("Filtri"):
                    // Reads the period's data into temp tables and fills the selection grid.
                    DaImpostazioniASelezione(result);
                    break;
                case ("Selezione"):
                    // Only builds the draft entries for the selected companies; nothing is checked
                    // or saved here.
                    ConvertiScritture(result,true,false);
                    break;
                case ("Simulazione"):
                    // Simulation mode: each entry is checked and sorted into positive or negative
                    // outcomes, but ExecuteUpdate is skipped.
                    CreaDocumenti(result,true);
                    break;
                case ("ListaControllo"):
                    // Same as the simulation branch, except that entries passing their checks are
                    // saved through the engine.
                    CreaDocumenti(result, false);
                    break;

            }
           

            return result;
        }

        /// <summary>
        /// Override operazione di passaggio alla precedente transazione
        /// </summary>
        /// <returns>Tipo di risultato dell'operazione</returns>
        protected override Pellarex.EstroAF.ResultEntity ToPreviousState()
        {
            // Going back adds no work and leaves every temp table on the entity unchanged.
            return new Pellarex.EstroAF.ResultEntity();
        }

        #endregion

        #region Private Method
        /// <summary>
        /// Flags every row of the selection master table as selected. The UPDATE has no WHERE
        /// clause, so the whole table is updated, whatever was selected before.
        /// </summary>
        private void SelezionaAziende()
        {
            Pellarex.EstroAF.DataDB DB = Pellarex.EstroAF.DataDBFactory.DBCreate();

            StringBuilder SB = new StringBuilder();

            // The table name is joined into the SQL text; it comes from the temp table built in
            // DaImpostazioniASelezione, so that must have run first.
            SB.AppendFormat("UPDATE {0} ", Entity.SelezioneEliminazioneIntercompany.Master.TableName);
            SB.AppendFormat("SET {0}.IsSelected = 1 ", Entity.SelezioneEliminazioneIntercompany.Master.TableName);

            DB.ExecuteCommand(SB.ToString());
        }
        /// <summary>
        /// Runs the CNSEliminazioneIntercompany procedure for Entity.Periodo and turns its output
        /// into the temp tables the wizard uses. It stores the company selection with its
        /// counterpart detail, the analytic data, and an empty ScrittureDaGenerare pair. Messages
        /// go into the caller's result.
        /// </summary>
        private void DaImpostazioniASelezione(Pellarex.EstroAF.ResultEntity result)
        {
            Pellarex.EstroAF.DataDB DB = Pellarex.EstroAF.DataDBFactory.DBCreate();

            Pellarex.EstroAF.DataParameters Params = new EstroAF.DataParameters();
            // The period code is the only parameter passed to the stored procedure.
            Params.Add(new Pellarex.EstroAF.DataParameter("CodPeriodo", Pellarex.EstroAF.DataType.String, Entity.Periodo));

            string[] Names;
            // Links the selection master to its detail rows by company code; the same variable is
            // reused later for the draft-entry relation.
            Pellarex.EstroAF.PropertyRelation Relations = new EstroAF.PropertyRelation("CodAzienda", "CodAzienda", Pellarex.EstroAF.DataType.String);
            // The order of these names matches the order of the generic type arguments and of the
            // key lists below. The returned array follows it: [0] holds the data, [1] the detail
            // and [2] the selection.
            Names = new string[3] { "DatiEliminazioneIntercompany", "DettaglioSelezioneEliminazioneIntercompany", "SelezioneEliminazioneIntercompany" };


            // Each entry of the last array is the key of the matching table: CodAzienda for the
            // data, CodAzienda plus CodAziendaControparte for the detail, and CodAzienda for the
            // selection.
            EstroAF.TempTable[] temp = CreateTempTableSP<DatiEliminazioneIntercompany, DettaglioSelezioneEliminazioneIntercompany, SelezioneEliminazioneIntercompany>(Names, "CNSEliminazioneIntercompany", Params, new string[3] { "CodAzienda","CodAzienda,CodAziendaControparte", "CodAzienda" });


            
            // An empty data table means there is nothing to eliminate for the period. A message is
            // added, and the early return leaves any tables already on the entity unchanged.
            if (temp[0].IsEmpty)
            {
                result.MessageList.Add(new Pellarex.EstroAF.MessageItem("Non ci sono Eliminazioni Intercompany da Elaborare", -1));
                return;
            }                

            StringBuilder SB = new StringBuilder();
            // Copies the per-company totals from the selection output ([2]) into a new table,
            // written into the base class's temp-table placeholder.
            SB.AppendFormat("SELECT CodPeriodo \r\n                                           ,CodAzienda\r\n                                           ,DescrizioneAzienda\r\n\t\t                                   ,Attivita\r\n\t\t                                   ,Passivita\r\n\t\t                                   ,Costi\r\n\t\t                                   ,Ricavi\r\n                                            into {0}\r\n                                        FROM {1} ", base.TempTablePlaceHolder, temp[2].TableName);
            StringBuilder SB2 = new StringBuilder();
            // Copies the per-counterpart totals from the detail output ([1]); the CodAzienda
            // column lets the rows join to the master above.
            SB2.AppendFormat("SELECT  CodAzienda\r\n\t\t                                   ,CodAziendaControparte\r\n                                           ,DescrizioneAziendaControparte\r\n\t\t                                   ,Attivita\r\n\t\t                                   ,Passivita\r\n\t\t                                   ,Costi\r\n\t\t                                   ,Ricavi\r\n                                            into {0}\r\n                                      FROM {1} ", base.TempTablePlaceHolder, temp[1].TableName);



            // Builds the master/detail selection table that the grid shows and that the IsSelected
            // flag lives on.
            Pellarex.EstroAF.TempTable1N TempSel = CreateTempTable1N<SelezioneEliminazioneIntercompany, DettaglioSelezioneEliminazioneIntercompany>("SelezioneEliminazioneIntercompany", SB.ToString(), SB2.ToString(),Relations);
            
           
                SB.Clear();
                // WHERE 1 = 0 copies only the column layout of CNSScrittureTeste, with description
                // and total columns added, so the draft-entry head table starts empty.
                SB.AppendFormat("SELECT *,\r\n                                        DescrizionePeriodo = CONVERT(varchar(40),''),\r\n                                        DescrizioneCausale = CONVERT(varchar(40),''),\r\n                                        DescrizioneAzienda = CONVERT(varchar(40),''),\r\n                                        DescrizioneDivisa = CONVERT(varchar(40),''),\r\n                                        TotaleAvere = CONVERT(Decimal(19,8),0),\r\n                                        TotaleAvereVB = CONVERT(Decimal(19,8),0),\r\n                                        TotaleDare = CONVERT(Decimal(19,8),0),\r\n                                        TotaleDareVB = CONVERT(Decimal(19,8),0)\r\n                                        into {0}\r\n                                        FROM {1} WHERE 1 = 0",base.TempTablePlaceHolder,"CNSScrittureTeste");
                SB2.Clear();
                // The same empty-layout copy for the draft rows from CNSScrittureRighe, with
                // description columns and integer NaturaConto and TipoConto added.
                SB2.AppendFormat("SELECT *,\r\n                                    DescrizioneAzienda = CONVERT(varchar(40),''),\r\n                                    DescrizioneConto = CONVERT(varchar(60),''),\r\n                                    DescrizioneAziendaControparte = CONVERT(varchar(40),''),\r\n                                    DescrizioneCausale = CONVERT(varchar(40),''),\r\n                                    NaturaConto = 0,\r\n                                    TipoConto = 0\r\n                                      into {0}\r\n                                      FROM {1} where 1 = 0",TempTablePlaceHolder,"CNSScrittureRighe");
                

                // Draft heads and rows are joined on the integer IdScrittura that
                // ConvertiScritture numbers from 1.
                Relations = new EstroAF.PropertyRelation("IdScrittura", "IdScrittura", EstroAF.DataType.Int);
                EstroAF.TempTable1N Scritture = CreateTempTable1N<ScrittureDaGenerareTeste, ScrittureDaGenerareRighe>("ScrittureDaGenerare", SB.ToString(), SB2.ToString(), Relations);

                // The entity must hold these tables before ConvertiScritture or CheckEntity runs,
                // because both read the table names from it.
                Entity.SelezioneEliminazioneIntercompany = TempSel;
                Entity.DatiEliminazioneIntercompany = temp[0];
                Entity.ScrittureDaGenerare = Scritture;

                // Only the selection and data tables are refreshed; the draft table was just
                // created empty.
                base.Refresh(Entity.SelezioneEliminazioneIntercompany);
                base.Refresh(Entity.DatiEliminazioneIntercompany);

                // All three tables are returned so the next page can bind to them.
                result.Data.Add(Entity.SelezioneEliminazioneIntercompany);
                result.Data.Add(Entity.DatiEliminazioneIntercompany);
                result.Data.Add(Entity.ScrittureDaGenerare);
                
            
        }

        /// <summary>
        /// Creates new empty outcome tables for the current run, drops the ones from any earlier
        /// run, and then calls ConvertiScritture in checking mode. ConvertiScritture fills
        /// EsitoPositivo through AddPositivo and EsitoNegativo through AddNegativo.
        /// </summary>
        private void CreaDocumenti(Pellarex.EstroAF.ResultEntity result, bool isSimulazione)
        {
            Pellarex.EstroAF.DataDB DB = Pellarex.EstroAF.DataDBFactory.DBCreate();

            StringBuilder Sb = new StringBuilder();
            // Layout of the positive outcome table: entry id, company and account, copied with no
            // rows from StdParametriAzienda through WHERE 0 = 1.
            Sb.Append("SELECT IdScrittura =0, CodAzienda=  CONVERT(VarChar(20),''),CodConto = CONVERT(VarChar(20),'')  ");
            Sb.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
            Sb.Append("FROM StdParametriAzienda WHERE 0 = 1 ");

            StringBuilder Sb2 = new StringBuilder();
            // Layout of the negative outcome head, which adds period and causale so an entry that
            // failed can be identified.
            Sb2.Append("SELECT IdScrittura = 0,CodAzienda = CONVERT(VarChar(40),''),CodPeriodo =  CONVERT(VarChar(20),''),CodCausale= CONVERT(VarChar(20),''),CodConto = CONVERT(VarChar(20),'')");
            Sb2.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
            Sb2.Append("FROM StdParametriAzienda WHERE 0 = 1 ");
            

            StringBuilder Sb3 = new StringBuilder();
            // Layout of the message rows that AddNegativo writes, one per blocking message of an
            // entry.
            Sb3.Append("SELECT IdScrittura = 0,Messaggio =  REPLICATE(100, '')");
            Sb3.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
            Sb3.Append("FROM StdParametriAzienda WHERE 0 = 1 ");

            // Links each failed entry head to its message rows by IdScrittura.
            EstroAF.PropertyRelation Relations = new EstroAF.PropertyRelation("IdScrittura", "IdScrittura", EstroAF.DataType.String);


            EstroAF.TempTable Positivo = CreateTempTable<TestaEsitoEliminazioneIntercompany>("EsitoPositivo", Sb.ToString());
            EstroAF.TempTable1N Negativo = CreateTempTable1N<TestaEsitoEliminazioneIntercompany, RigaEsitoEliminazioneIntercompany>("EsitoNegativo", Sb2.ToString(), Sb3.ToString(),Relations);

            // Drops the tables of an earlier run so that running Simulazione and then
            // ListaControllo does not leave stale temp tables behind.
            if (Entity.EsitoPositivo != null)
                DropTempTable(Entity.EsitoPositivo);
            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);

            }



            // The new tables are assigned before ConvertiScritture runs because AddPositivo and
            // AddNegativo write to them through Entity.
            Entity.EsitoPositivo = Positivo;
            Entity.EsitoNegativo = Negativo;


            // daSelezione false turns on checking and outcome logging; isSimulazione decides
            // whether entries passing their checks are also saved.
            ConvertiScritture(result, false,isSimulazione);
            // The tables are refreshed after the conversion so they carry the rows inserted during
            // it.
            base.Refresh(Positivo);
            result.Data.Add(Positivo);
            base.Refresh(Negativo);
            result.Data.Add(Negativo);


        }


        /// <summary>
        /// Overload for callers outside the last-state path; the draft table is always added to the
        /// result.
        /// </summary>
        private void ConvertiScritture(Pellarex.EstroAF.ResultEntity result,bool daSelezione,bool isSimulazione)
        {
            ConvertiScritture(result, daSelezione, isSimulazione, false);
        }


        /// <summary>
        /// Builds one elimination entry per selected company and account. For each pair it sums the
        /// data rows, adds one row per counterpart on the matching intercompany account, and closes
        /// the entry with a balancing row on the original account. It also writes a display copy of
        /// every head and row into a fresh ScrittureDaGenerare pair. When daSelezione is false,
        /// each entry is also checked, saved unless simulating, and logged as an outcome.
        /// </summary>
        private void ConvertiScritture(Pellarex.EstroAF.ResultEntity result, bool daSelezione, bool isSimulazione, bool isLastState)
        {
            Pellarex.EstroAF.DataDB DB = Pellarex.EstroAF.DataDBFactory.DBCreate(); 
            List<ScrittureBilanciEntity> EliminazioniIntercompany = new List<ScrittureBilanciEntity>();
            List<TestaEliminazioneIntercompany> EliminazioniDaGenerare = new List<TestaEliminazioneIntercompany>();

            List<DatiEliminazioneIntercompany> EliminazioniIntercompanyDaGenerare = new List<DatiEliminazioneIntercompany>();

            Pellarex.EstroAF.MessageList messageList = new Pellarex.EstroAF.MessageList();


            // The period is read once and applied to every entry and draft head.
            PeriodiBilanci Periodo = AlbeTorConsolidati.GetPeriodoBilancio(base.AlbeTor, Entity.Periodo);


            StringBuilder SB = new StringBuilder();


            // Sums the Dare and Avere amounts, in both currency and base value, per company and
            // account. Only companies with IsSelected = 1 in the selection table are included.
            SB.Append("SELECT DATI.CodAzienda,DATI.CodConto,ImportoDareVB = SUM(DATI.ImportoDareVB),ImportoAvereVB = SUM(DATI.ImportoAvereVB),ImportoDare = SUM(DATI.ImportoDare),ImportoAvere = SUM(DATI.ImportoAvere) ");
            SB.Append("FROM " + Entity.SelezioneEliminazioneIntercompany.Master.TableName  + " SEL INNER JOIN " + Entity.DatiEliminazioneIntercompany.TableName + " DATI ON SEL.CodAzienda = DATI.CodAzienda ");
            SB.Append("WHERE SEL.isSelected = 1 GROUP BY DATI.CodAzienda, DATI.CodConto");


            // Each item of this list becomes one entry; the list is also kept on the entity as
            // TesteEliminazione.
            EliminazioniDaGenerare = DB.ExecuteRead<List<TestaEliminazioneIntercompany>>(SB.ToString());
            // Two causali are loaded: the first is used when the company's currency equals the
            // user's base currency, the second otherwise.
            CausaliScritture CausaleIntra = AlbeTorConsolidati.GetCausaleScrittura(base.AlbeTor, Entity.ParametriAziendaConsolidatiEDI.CausaleEliminazioneIntercompany);
            CausaliScritture CausaleExtra = AlbeTorConsolidati.GetCausaleScrittura(base.AlbeTor, Entity.ParametriAziendaConsolidatiEDI.CausaleEliminazioneIntercompanyEstera);

            // One engine serves every entry; each iteration reads its entity from it and then
            // checks or saves through it.
            Pellarex.Consolidati.ScrittureBilanciEngine Engine = CreateEngine<ScrittureBilanciEngine>("ScrittureBilanci");
            SB.Clear();
            // This query has no IsSelected filter, but the rows are later matched by company and
            // account to the grouped heads, which hold only selected companies.
            SB.AppendFormat("  SELECT DATI.* FROM {0} SEL\r\n                                INNER JOIN {1} DATI \r\n                                    ON SEL.CodAzienda = DATI.CodAzienda\r\n                           ",Entity.SelezioneEliminazioneIntercompany.Master.TableName,Entity.DatiEliminazioneIntercompany.TableName);

            EliminazioniIntercompanyDaGenerare = DB.ExecuteRead<List<DatiEliminazioneIntercompany>>(SB.ToString());

            List<ScrittureDaGenerareTeste> teste = new List<ScrittureDaGenerareTeste>();
            List<ScrittureDaGenerareRighe> righe = new List<ScrittureDaGenerareRighe>();
             


            // Numbers entries from 1 in loop order; this is the IdScrittura that relates draft
            // heads, draft rows and outcome rows.
            int IdScrittura = 1;
            foreach(var testaEliminazione in EliminazioniDaGenerare)
            {
                // A new list per entry, so one entry's messages never reach another entry's
                // outcome.
                messageList = new Pellarex.EstroAF.MessageList();

                ScrittureDaGenerareTeste Test = new ScrittureDaGenerareTeste();


                // The analytic rows for this company and account, one per counterpart; each
                // becomes one counterpart row of the entry.
                var eliminazioniAnalitico = EliminazioniIntercompanyDaGenerare.Where(p => p.Azienda == testaEliminazione.Azienda && p.Conto == testaEliminazione.Conto).ToList();

                



                // Reads the entry entity that is filled in below and later checked or saved
                // through the same engine.
                Pellarex.Consolidati.ScrittureBilanciEntity Scrittura = Engine.ExecuteRead<ScrittureBilanciEntity>();

                // The company's consolidation perimeter supplies its currency and description.
                PerimetroConsolidamento Perimetro = AlbeTorConsolidati.GetPerimetroConsolidamento(base.AlbeTor, testaEliminazione.Azienda);

                //Se la divisa è quella di Capogruppo allora metto la Causale Intra Gruppo
                if (Perimetro.CodiceDivisa == Common.CurrentUserContext.DivisaBase(Pellarex.EstroAF.UserContext.Current))
                {
                    // The causale code and the full causale object are both set on the entry.
                    Scrittura.Causale = CausaleIntra.CodCausale;
                    Scrittura.SetCausaleScrittura(CausaleIntra);
                }
                else
                {
                    Scrittura.Causale = CausaleExtra.CodCausale;
                    Scrittura.SetCausaleScrittura(CausaleExtra);
                }

                // Period, company and exchange rate are set before any row is built, because the
                // base-value conversion below uses the entry's CambioConsolidatiEDI.
                Scrittura.Periodo = Entity.Periodo;
                Scrittura.SetPeriodoBilanci(Periodo);
                Scrittura.Azienda = testaEliminazione.Azienda;
                Scrittura.SetAzienda(Perimetro);


                // The exchange rate is looked up by the company's currency and the entry's period.
                CambioConsolidati CambioAzienda = AlbeTorConsolidati.GetCambioConsolidati(base.AlbeTor, Perimetro.CodiceDivisa, Scrittura.Periodo);
                Scrittura.SetCambioConsolidati(CambioAzienda);


                // The nature of the head account decides which intercompany account the
                // counterpart rows use and how amounts convert to base value.
                PianoDeiContiAggregato PianoConto = AlbeTorConsolidati.GetPianoDeiContiAggregato(base.AlbeTor, testaEliminazione.Conto);

                // The draft head copies the fixings and descriptions so the grid can show them
                // without further lookups.
                Test.FixingEconomico = CambioAzienda.FixingEconomico;
                Test.FixingPatrimoniale = CambioAzienda.FixingPatrimoniale;
                Test.Azienda = testaEliminazione.Azienda;
                Test.Causale = Scrittura.Causale;
                Test.DescrizioneAzienda = Perimetro.Descrizione;
                Test.DescrizioneCausale = CausaleIntra.Descrizione;
                Test.DescrizioneDivisa = CambioAzienda.DescrizioneCambio;
                Test.DescrizionePeriodo = Periodo.Descrizione;
                Test.Divisa = Perimetro.CodiceDivisa;
                Test.Periodo = Periodo.CodicePeriodo;

                // The draft head shares the loop's IdScrittura with its draft rows and with any
                // outcome rows.
                Test.IdScrittura = IdScrittura;


                ScrittureDaGenerareRighe RigaToAdd;
                ScrittureBilanciRiga RowTesta;

                // Each analytic row becomes one entry row on the counterpart company, plus a
                // matching draft row for display.
                foreach(Pellarex.Consolidati.DatiEliminazioneIntercompany i in eliminazioniAnalitico)
                {//scorro i conti intercompany da generare
                    ScrittureDaGenerareRighe Riga = new ScrittureDaGenerareRighe();

                    PerimetroConsolidamento Perimetrocontro = AlbeTorConsolidati.GetPerimetroConsolidamento(base.AlbeTor, i.AziendaControparte);

                    // The row is added to the entry before its fields are set, so the row count
                    // read below already includes it.
                    ScrittureBilanciRiga Rigaeli = (ScrittureBilanciRiga)Scrittura.RigheScrittureBilanci.CreateRow();
                    Scrittura.RigheScrittureBilanci.Add(Rigaeli);
                    // The entry row belongs to the counterpart company, while the entry itself
                    // belongs to the head company.
                    Rigaeli.Azienda = i.AziendaControparte;
                    Rigaeli.Causale = CausaleIntra.CodCausale;

                    //il conto elimina intercompany è diverso a seconda del fatto se il conto da simulare è patrimoniale o economico
                    if (PianoConto.Natura == Pellarex.Enum.NaturaContoAggregato.Patrimoniale)
                    {
                        // Patrimonial accounts use the patrimonial intercompany account from the
                        // parameters, and economic ones the economic account. For any other nature
                        // no account is assigned here.
                        Rigaeli.Conto = Entity.ParametriAziendaConsolidatiEDI.ContoIntercompanyPatrimoniale;
                    }
                    if (PianoConto.Natura == Pellarex.Enum.NaturaContoAggregato.Economico)
                    {
                        Rigaeli.Conto = Entity.ParametriAziendaConsolidatiEDI.ContoIntercompanyEconomico;
                    }
                    
                    // SetRigaConto is given the account plan of the intercompany account actually
                    // used, not of the source account.
                    PianoDeiContiAggregato PianoCtoCEispetto = AlbeTorConsolidati.GetPianoDeiContiAggregato(base.AlbeTor, Rigaeli.Conto);
                    Scrittura.SetRigaConto(Rigaeli, PianoCtoCEispetto);


                    // Base-value amounts are converted from the currency amounts by the entry's
                    // exchange rate, using the nature of the source account.
                    Rigaeli.ImportoAvereVB = Scrittura.CambioConsolidatiEDI.ControvaloreVB(i.ImportoAvere, PianoConto.Natura);
                    Rigaeli.ImportoDareVB = Scrittura.CambioConsolidatiEDI.ControvaloreVB(i.ImportoDare, PianoConto.Natura);
                    Rigaeli.ImportoAvere = i.ImportoAvere;
                    Rigaeli.ImportoDare = i.ImportoDare;



                    // IdRiga runs across all entries: before the first row of the first entry
                    // righe is empty, so it gets 1. NumeroRiga and IdRigaScrittura are this row's
                    // position inside its own entry.
                    Riga.IdRiga = righe.Count() + 1;
                    Riga.IdRigaScrittura = Scrittura.RigheScrittureBilanci.Count();
                    Riga.IdScrittura = IdScrittura;
                    Riga.ImportoAvere = Rigaeli.ImportoAvere;
                    Riga.ImportoAvereVB = Rigaeli.ImportoAvereVB;
                    Riga.ImportoDare = Rigaeli.ImportoDare;
                    Riga.ImportoDareVB = Rigaeli.ImportoDareVB;
                    Riga.NumeroRiga = Scrittura.RigheScrittureBilanci.Count();
                    Riga.NaturaConto = PianoConto.Natura;
                    Riga.TipoConto = PianoConto.TipologiaConto;
                    Riga.DescrizioneAzienda = Perimetrocontro.Descrizione;
                    Riga.DescrizioneCausale = CausaleIntra.Descrizione;
                    Riga.Azienda = i.AziendaControparte;
                    Riga.Causale = CausaleIntra.CodCausale;
                    Riga.Conto = Rigaeli.Conto;
                    // Marked as added so that DB.ExecuteUpdate at the end inserts it into the
                    // draft rows table.
                    Riga.State = Pellarex.EstroAF.EntityState.Added;
                    Riga.DescrizioneConto = PianoConto.Descrizione;

                    righe.Add(Riga);

                }



                // The totals here cover only the counterpart rows; they decide the amount of the
                // balancing row below.
                Scrittura.CalcolaTotali();


                //Scrittura Test può non quadrare, faccio un aggiustamento per far quadrare tutto
                //L'eventuale scostamento intercompany su bilancio uso la stessa causale e lo stesso conto.
                RigaToAdd = new ScrittureDaGenerareRighe();
                // The balancing row sits on the head company and its own account, under the first
                // causale loaded above.
                RowTesta = (ScrittureBilanciRiga)Scrittura.RigheScrittureBilanci.CreateRow();
                Scrittura.RigheScrittureBilanci.Add(RowTesta);
                RowTesta.Azienda = testaEliminazione.Azienda;
                RowTesta.Causale = CausaleIntra.CodCausale;
                RowTesta.Conto = testaEliminazione.Conto;
                PianoDeiContiAggregato PianoContoDaagg = AlbeTorConsolidati.GetPianoDeiContiAggregato(base.AlbeTor, RowTesta.Conto);
                Scrittura.SetRigaConto(RowTesta, PianoContoDaagg);
                // When both sides already have amounts, only the difference is posted: a positive
                // ScostamentoVB goes to Avere and a negative one to Dare, each as an absolute
                // value. If it is zero, the row keeps no amount.
                if (Scrittura.TotaleAvereVB != 0 && Scrittura.TotaleDareVB != 0)
                {
                    //devo dare
                    if (Scrittura.ScostamentoVB > 0)
                    {
                        RowTesta.ImportoAvereVB = Math.Abs(Scrittura.ScostamentoVB);
                        RowTesta.ImportoAvere = Math.Abs(Scrittura.Scostamento);
  
                    }
                    //devo avere
                    if (Scrittura.ScostamentoVB < 0)
                    {
                        RowTesta.ImportoDareVB = Math.Abs(Scrittura.ScostamentoVB);
                        RowTesta.ImportoDare = Math.Abs(Scrittura.Scostamento);
                    }
                }
                else //ci sono solo importi su un lato della partita doppia
                {
                    // With amounts on one side only, the totals are mirrored. Counterpart rows
                    // totalling Dare 100 and Avere 0 give a balancing row of Avere 100 and Dare 0.
                    RowTesta.ImportoAvereVB = Scrittura.TotaleDareVB;
                    RowTesta.ImportoDareVB = Scrittura.TotaleAvereVB;
                    RowTesta.ImportoAvere = Scrittura.TotaleDare;
                    RowTesta.ImportoDare = Scrittura.TotaleAvere;
                }
                // Totals are recomputed so they include the balancing row before they are copied
                // to the draft head.
                Scrittura.CalcolaTotali();

                //Salvo i dati della riga 
                RigaToAdd.Azienda = testaEliminazione.Azienda;
                // The draft row mirrors the balancing row, with the same company, account and
                // amounts.
                RigaToAdd.Causale = CausaleIntra.CodCausale;
                RigaToAdd.Conto = testaEliminazione.Conto;
                RigaToAdd.DescrizioneAzienda = Perimetro.Descrizione;
                RigaToAdd.DescrizioneCausale = CausaleIntra.Descrizione;
                RigaToAdd.IdScrittura = Test.IdScrittura;
                // Computed after all counterpart rows were added: with two counterparts in the
                // first entry this gives IdRiga 3 and NumeroRiga 3.
                RigaToAdd.IdRiga = righe.Count() + 1;
                RigaToAdd.IdRigaScrittura = Scrittura.RigheScrittureBilanci.Count();
                RigaToAdd.NaturaConto = PianoConto.Natura;
                RigaToAdd.TipoConto = PianoConto.TipologiaConto;
                RigaToAdd.NumeroRiga = Scrittura.RigheScrittureBilanci.Count();
                RigaToAdd.DescrizioneConto = PianoConto.Descrizione;
                RigaToAdd.State = Pellarex.EstroAF.EntityState.Added;
                RigaToAdd.ImportoAvere = RowTesta.ImportoAvere;
                RigaToAdd.ImportoAvereVB = RowTesta.ImportoAvereVB;
                RigaToAdd.ImportoDare = RowTesta.ImportoDare;
                RigaToAdd.ImportoDareVB = RowTesta.ImportoDareVB;
                righe.Add(RigaToAdd);

          


                // The head shows the totals after balancing.
                Test.TotaleAvere = Scrittura.TotaleAvere;
                Test.TotaleAvereVB = Scrittura.TotaleAvereVB;
                Test.TotaleDare = Scrittura.TotaleDare;
                Test.TotaleDareVB = Scrittura.TotaleDareVB;
                Test.State = Pellarex.EstroAF.EntityState.Added;
                teste.Add(Test);
                // In draft-only mode (daSelezione true) nothing is checked, saved or logged; only
                // the draft tables are built.
                if (!daSelezione)
                {
                    // A new list per entry, so it holds only this entry's check messages.
                    messageList = new EstroAF.MessageList();
                    // Errors, and warnings when WarningBloccanti is set, make the entry fail: it
                    // is neither posted nor listed as successful.
                    Scrittura.WarningOff = !Entity.WarningBloccanti;
                    // The engine checks the entry it read above, which is the Scrittura filled in
                    // this iteration.
                    messageList.Add((Engine.ExecuteCheckEntity()));
                    // An entry passes when it has no errors and, if WarningBloccanti is set, no
                    // warnings either.
                    if (!messageList.HasErrors && !(Entity.WarningBloccanti && messageList.HasWarnings))
                    {
                        // In simulation mode entries that pass are logged as positive but not
                        // saved.
                        if (!isSimulazione)
                        {
                            Engine.ExecuteUpdate();
                        }
                        AddPositivo(Scrittura, testaEliminazione);
                    }
                    else
                    {
                        // The failed entry is logged by its draft-head id together with its
                        // blocking messages.
                        AddNegativo(messageList, Test, testaEliminazione);
                    }
                }
                // The id advances once per grouped head, whether or not the entry passed.
                IdScrittura = IdScrittura + 1;
            }
            // The draft tables are rebuilt empty with the columns of the current ones, so each run
            // replaces the previous draft instead of appending to it.
            SB.Clear();
            // The column list is fixed here, so every column written by the draft head objects
            // must be among these.
            SB.AppendFormat("SELECT [IdScrittura]\r\n                                      ,[CodPeriodo]\r\n                                      ,[DescrizionePeriodo]\r\n                                      ,[CodCausale]\r\n                                      ,[DescrizioneCausale]\r\n                                      ,[CodAzienda]\r\n                                      ,[DescrizioneAzienda]\r\n                                      ,[Commento]\r\n                                      ,[CodDivisa]\r\n                                      ,[DescrizioneDivisa]\r\n                                      ,[FixingPatrimoniale]\r\n                                      ,[FixingEconomico]\r\n                                      ,[TotaleDareVB]\r\n                                      ,[TotaleAvereVB]\r\n                                        into {0}\r\n                                  FROM {1} where 1=0",TempTablePlaceHolder,Entity.ScrittureDaGenerare.Master.TableName);
            StringBuilder SB2 = new StringBuilder();
            // The same for the draft rows, including the counterpart and nature columns.
            SB2.AppendFormat("SELECT [IdScrittura]\r\n                                      ,[IdRiga]\r\n                                      ,[NrRiga]\r\n                                      ,[CodCausale]\r\n                                      ,[DescrizioneCausale]\r\n                                      ,[CodAzienda]\r\n                                      ,[DescrizioneAzienda]\r\n                                      ,[CodConto]\r\n                                      ,[DescrizioneConto]\r\n                                      ,[ImportoDare]\r\n                                      ,[ImportoAvere]\r\n                                      ,[ImportoDareVB]\r\n                                      ,[ImportoAvereVB]\r\n                                      ,[Commento]\r\n                                      ,[CodAziendaControparte]\r\n                                      ,[DescrizioneAziendaControparte]\r\n                                      ,[NaturaConto]\r\n                                      ,[TipoConto]\r\n                                        into {0}\r\n                                  FROM {1} where 1=0",TempTablePlaceHolder,Entity.ScrittureDaGenerare.Slave.TableName);

            EstroAF.PropertyRelation Relations = new EstroAF.PropertyRelation("IdScrittura", "IdScrittura", EstroAF.DataType.Int);
            // The draft head and row tables are again related by the integer IdScrittura.
            Pellarex.EstroAF.TempTable1N Scritture = CreateTempTable1N<ScrittureDaGenerareTeste, ScrittureDaGenerareRighe>("ScrittureDaGenerare", SB.ToString(), SB2.ToString(),Relations);




            // Heads and rows are written with state Added, so these calls insert them into the new
            // tables.
            DB.ExecuteUpdate(teste, "Select * from " + Scritture.Master.TableName);
            DB.ExecuteUpdate(righe, "Select * from " + Scritture.Slave.TableName);

            // Replaces the draft table reference on the entity; any previous table is not dropped
            // here.
            Entity.ScrittureDaGenerare = Scritture;
            // Keeps the grouped company and account list on the entity for later use.
            Entity.TesteEliminazione = EliminazioniDaGenerare;

            base.Refresh(Entity.ScrittureDaGenerare);
                
            // The last-state path skips this, so its returned result carries only the outcome
            // tables added by CreaDocumenti.
            if (!isLastState)
            {
                result.Data.Add(Entity.ScrittureDaGenerare);
            }
        }


        /// <summary>
        /// Logs a passing entry by copying the entry's matching fields into a positive-outcome head
        /// and inserting it into the EsitoPositivo table built by CreaDocumenti.
        /// </summary>
        private void AddPositivo(Pellarex.Consolidati.ScrittureBilanciEntity Scrittura,TestaEliminazioneIntercompany Eliminazione)
        {

             Pellarex.Consolidati.TestaEsitoEliminazioneIntercompany OutTesta = new TestaEsitoEliminazioneIntercompany();
             // Copies the fields of the entry that match the outcome head, such as company, onto
             // OutTesta.
             Pellarex.EstroAF.EntityMapper.Copy(Scrittura, OutTesta);
             // The account is taken from the grouped head, because the entry itself spans several
             // accounts.
             OutTesta.Conto = Eliminazione.Conto;


            EstroAF.DataDB DBASB = Pellarex.EstroAF.DataDBFactory.DBCreate();

            StringBuilder SB = new StringBuilder();
  
            // The Added state is what makes ExecuteUpdate insert the row into the outcome table.
            OutTesta.State = EstroAF.EntityState.Added;


            // Writes to the EsitoPositivo table, so CreaDocumenti must have assigned it first.
            DBASB.ExecuteUpdate(OutTesta, "Select * from " + Entity.EsitoPositivo.TableName);

        }

        /// <summary>
        /// Logs a failed entry: one head row in the EsitoNegativo master, then one detail row per
        /// error, and per warning when WarningBloccanti is set.
        /// </summary>
        private void AddNegativo(Pellarex.EstroAF.MessageList messageList, Pellarex.Consolidati.ScrittureDaGenerareTeste testa, TestaEliminazioneIntercompany Eliminazione)
        {
            Pellarex.EstroAF.DataParameters Par = new EstroAF.DataParameters();
            
            EstroAF.DataDB DBASB = Pellarex.EstroAF.DataDBFactory.DBCreate();

            StringBuilder SB = new StringBuilder();

            // All values go in as parameters; only the temp-table names are joined into the SQL
            // text.
            Par.Add(new Pellarex.EstroAF.DataParameter("IdScrittura", Pellarex.EstroAF.DataType.Int, testa.IdScrittura));
            Par.Add(new Pellarex.EstroAF.DataParameter("CodAzienda", Pellarex.EstroAF.DataType.String, testa.Azienda));
            Par.Add(new Pellarex.EstroAF.DataParameter("CodPeriodo", Pellarex.EstroAF.DataType.String, testa.Periodo));
            Par.Add(new Pellarex.EstroAF.DataParameter("CodCausale", Pellarex.EstroAF.DataType.String, testa.Causale));
            Par.Add(new Pellarex.EstroAF.DataParameter("CodConto", Pellarex.EstroAF.DataType.String, Eliminazione.Conto));
            // The IF NOT EXISTS guard keeps a second call with the same IdScrittura from adding a
            // duplicate head; message rows are still added each time.
            SB.AppendFormat("IF NOT EXISTS (Select * from {0} where IdScrittura = @IdScrittura) ", Entity.EsitoNegativo.Master.TableName);
            SB.Append("BEGIN ");
            SB.AppendFormat("insert into {0} ", Entity.EsitoNegativo.Master.TableName);
            SB.Append("(IdScrittura, CodAzienda,CodPeriodo,CodCausale,CodConto) ");
            SB.Append("Values ");
            SB.Append("(@IdScrittura, @CodAzienda,@CodPeriodo,@CodCausale,@CodConto) ");
            SB.Append("END");

            // The head is written before the message rows so each message always has a matching
            // master row.
            DBASB.ExecuteCommand(SB.ToString(), Par);


            
            // Other message types, and warnings when WarningBloccanti is off, are not written.
            foreach (Pellarex.EstroAF.MessageItem Item in messageList)
            {
                // Warnings are stored only when WarningBloccanti is set.
                if (Item.Type == EstroAF.MessageType.Error || (Entity.WarningBloccanti && Item.Type == EstroAF.MessageType.Warning))
                {
                    Pellarex.EstroAF.DataParameters XPar = new EstroAF.DataParameters();
                    XPar.Add(new Pellarex.EstroAF.DataParameter("IdScrittura", Pellarex.EstroAF.DataType.Int, testa.IdScrittura));
                    // Each message is cast to TextItem to read its text.
                    XPar.Add(new Pellarex.EstroAF.DataParameter("Messaggio", Pellarex.EstroAF.DataType.String, ((EstroAF.TextItem)Item).Text));
                    SB.Clear();
                    // One insert per message, all related to the head through the same
                    // IdScrittura.
                    SB.AppendFormat("insert into {0} (IdScrittura, Messaggio) Values (@IdScrittura,@Messaggio)", Entity.EsitoNegativo.Slave.TableName);
                    DBASB.ExecuteCommand(SB.ToString(), XPar);



                }

            }

        }
        

        #endregion
        



    }
}
