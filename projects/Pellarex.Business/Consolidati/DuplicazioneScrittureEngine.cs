/*
 * Drives a wizard that copies selected consolidation entries into a destination period and,
 * optionally, a destination company. The Filtri step loads candidate entries through a stored
 * procedure into a master-detail temp table. The simulation step reads each selected entry through
 * a ScrittureBilanciEngine, converts it and stores the result in a second temp table. The final
 * steps convert each entry again from its source, check it, and either save it or only list the
 * outcome, splitting entries between a positive table and a negative table with messages. Temp
 * tables are kept on the entity, each step drops the table it replaces, and later steps read
 * tables built by earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class DuplicazioneScrittureEngine : WizardEngineBase
    {
        protected DuplicazioneScrittureEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Uses `as`, so this is null rather than throwing when the base entity is of another type.
        /// </summary>
        protected DuplicazioneScrittureEntity Entity { get { return mEntity as DuplicazioneScrittureEntity; } }

        protected override AbstractWizardEntity Read()
        {
            // The base read fills the entity first. The parameters must be set before the two
            // account lookups, because both take their account codes from
            // ParametriAziendaConsolidatiEDI.
            base.Read();
            Entity.SetParametriConsolidati(AlbeTorCommon.GetParametriAziendaConsolidati(AlbeTor));
            Entity.SetContoUtilePerditaEsercizioPrecedente(AlbeTorConsolidati.GetPianoDeiContiAggregato(AlbeTor, Entity.ParametriAziendaConsolidatiEDI.ContoUtilePerditaEsPrecedente));
            Entity.SetContoSquadratura(AlbeTorConsolidati.GetPianoDeiContiAggregato(AlbeTor, Entity.ParametriAziendaConsolidatiEDI.ContoSquadraturaBilancio));
            return Entity;

        }

        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // Checked only when leaving Filtri forward. Replacing the account needs
            // ContoUtilePerditaEsPrecedente in the company parameters, because ConvertiScritture
            // writes the account loaded from it onto rows.
            if (Entity.CurrentState == "Filtri")
            {
                if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
                {

                    if (Entity.SostituisciConto && string.IsNullOrEmpty(Entity.ParametriAziendaConsolidatiEDI.ContoUtilePerditaEsPrecedente))
                    {
                        messageList.Add(new MessageItem("Definire un conto di Utili-Perdite portati a nuovo", -1));
                    }
                }
            }
        }

        /// <summary>
        /// Backward moves do no work here and return an empty result.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }
        /// <summary>
        /// Jumps to the end by running, in order, every step still left after the current one. Only
        /// the CreaDocumenti call passes false, so reaching the end this way saves the entries that
        /// pass their checks.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            var result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    DaImpostazioniASelezione(result);
                    // Stops when the selection step reported errors, because the later steps read
                    // the selection table.
                    if (result.MessageList.HasErrors) break;
                    // The user never saw the Selezione grid here, so every loaded entry is marked
                    // selected.
                    SelezionaScritture();
                    Simulazione(result);
                    // The result is replaced, so only the outcome tables from CreaDocumenti are
                    // returned, not the selection or simulation tables.
                    result = new ResultEntity();
                    CreaDocumenti(result, false);
                    break;
                case "Selezione":
                    Simulazione(result);
                    CreaDocumenti(result, false);
                    break;
                case "Simulazione":
                    CreaDocumenti(result, false);
                    break;

                case "ListaControllo":
                    CreaDocumenti(result, false);
                    break;
            }
            return result;
        }

        private void SelezionaScritture()
        {
            // Sets IsSelected = 1 on every row of the selection master table; the UPDATE has no
            // WHERE clause.
            var db = DataDBFactory.DBCreate();
            var sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} ", Entity.ScrittureDaDuplicare.Master.TableName);
            sb.AppendFormat("SET {0}.IsSelected = 1 ", Entity.ScrittureDaDuplicare.Master.TableName);
            db.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Each forward move runs the work of the step being left. From Simulazione,
        /// CreaDocumenti(true) checks entries without saving them, giving a check list. From
        /// ListaControllo, false saves the entries that pass.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            var result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    DaImpostazioniASelezione(result);
                    break;
                case "Selezione":
                    Simulazione(result);
                    break;
                case "Simulazione":
                    CreaDocumenti(result, true);
                    break;
                case "ListaControllo":
                    CreaDocumenti(result, false);
                    break;
            }

            return result;
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }
        /// <summary>
        /// Runs the stored procedure CNSScrittureDaDuplicare with the Filtri parameters into a
        /// master-detail temp table linked on IdScrittura.
        /// </summary>
        private void DaImpostazioniASelezione(ResultEntity result)
        {
            var dNotaDiLavoro = Entity.GetDataParameters("Filtri");
            var rel = new PropertyRelation("IdScrittura", "IdScrittura", DataType.Int);
            // The previous selection is dropped first, so going through Filtri again replaces it.
            if (Entity.ScrittureDaDuplicare != null) base.DropTempTable(Entity.ScrittureDaDuplicare);
            TempTable1N scrittureDaStampare = base.CreateTempTable1NSP<ScrittureDaDuplicareTeste, ScrittureDaDuplicareRighe>("ScrittureDaDuplicare", "CNSScrittureDaDuplicare", dNotaDiLavoro, rel,
                "DescrizioneAzienda,IdScrittura", "NrRiga");
            // With no master rows a message is added and the method returns before storing the new
            // table on the entity.
            if (scrittureDaStampare.Master.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non ci sono Scritture da Duplicare", -1));
                return;
            }
            Entity.ScrittureDaDuplicare = scrittureDaStampare;
            base.Refresh(Entity.ScrittureDaDuplicare);
            result.Data.Add(Entity.ScrittureDaDuplicare);
        }

        /// <summary>
        /// SELECT ... INTO ... WHERE 0 = 1 copies a source's columns but no rows. Positives get the
        /// CNSScrittureTeste columns plus two money totals set to 0. The negative master gets the
        /// same columns without the totals. The negative detail gets IdScrittura, a message and an
        /// error type. StdParametriAzienda only supplies a FROM clause.
        /// </summary>
        private void CreaDocumenti(ResultEntity result,bool isSimulazione)
        {
            var sbTrovato = new StringBuilder();
            sbTrovato.Append("select *, TotaleDareVB = Convert(money,0),TotaleAvereVB = Convert(money,0) ");
            sbTrovato.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sbTrovato.Append("from CNSScrittureTeste where 0 = 1 ");

            var sbNoTrovato = new StringBuilder();
            sbNoTrovato.Append("select * ");
            sbNoTrovato.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sbNoTrovato.Append("from CNSScrittureTeste where 0 = 1 ");

            var sbNoTrovato2 = new StringBuilder();
            sbNoTrovato2.Append("SELECT IdScrittura = Convert(int,0), REPLICATE(100, '') AS Messaggio, CAST(0 AS INT) AS TipoErrore ");
            sbNoTrovato2.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sbNoTrovato2.Append("from StdParametriAzienda where 0 = 1 ");

            var rel = new PropertyRelation("IdScrittura", "IdScrittura", DataType.Int);
            TempTable positivi = base.CreateTempTable<ScrittureDaDuplicareTeste>("EsitoPositivo", sbTrovato.ToString());
            TempTable1N negativo = base.CreateTempTable1N<ScrittureDaDuplicareTeste, RigaEsitoNegativoDuplicazioneScritture>("EsitoNegativo", sbNoTrovato.ToString(), sbNoTrovato2.ToString(), rel);
            // The new tables already exist when the old ones are dropped.
            if (Entity.EsitoPositivo != null) base.DropTempTable(Entity.EsitoPositivo);
            if (Entity.EsitoNegativo != null)
            {
                base.DropTempTable(Entity.EsitoNegativo.Master);
                base.DropTempTable(Entity.EsitoNegativo.Slave);
            }
            // The entity must point at the new tables before GeneraScritture runs, because
            // AddPositivo and AddNegativo insert into Entity.EsitoPositivo and
            // Entity.EsitoNegativo.
            Entity.EsitoPositivo = positivi;
            Entity.EsitoNegativo = negativo;
            GeneraScritture(result, isSimulazione);
            base.Refresh(positivi);
            result.Data.Add(positivi);

            base.Refresh(negativo);
            result.Data.Add(negativo);
        }

        /// <summary>
        /// Builds a preview of the converted entries. Nothing is saved through the engine here.
        /// </summary>
        private void Simulazione(ResultEntity result)
        {
            // Only rows flagged isSelected in the selection table are copied.
            List<ScrittureDaDuplicareTeste> testeDaCopiare = GetListe<ScrittureDaDuplicareTeste>(Entity.ScrittureDaDuplicare.Master.TableName);
            List<ScrittureDaDuplicareTeste> testeModificate = new List<ScrittureDaDuplicareTeste>();
            List<ScrittureDaDuplicareRighe> nuoveRighe = new List<ScrittureDaDuplicareRighe>();
            PeriodiBilanci p = AlbeTorConsolidati.GetPeriodoBilancio(AlbeTor, Entity.PeriodoDestinazione);
            if (Entity.ScrittureDaGenerare != null)
            {
                DropTempTable(Entity.ScrittureDaGenerare);
            }
            var engine = CreateEngine<ScrittureBilanciEngine>("ScrittureBilanci");
            foreach (var testa in testeDaCopiare)
            {
                // Reads the source entry by IdScrittura and converts it in memory.
                ScrittureBilanciEntity scrittureBilanciEntity = (ScrittureBilanciEntity)engine.ExecuteReadFromEntity(testa.IdScrittura);
                ConvertiScritture(scrittureBilanciEntity, testa, p);
                // Converted header values overwrite the selection row, except IdScrittura. The
                // generated row therefore still names the source entry, which GeneraScritture
                // reads again.
                EntityMapper.Copy(scrittureBilanciEntity, testa, new List<string> { "IdScrittura" });
                testa.State = EntityState.Added;
                testeModificate.Add(testa);
                scrittureBilanciEntity.RigheScrittureBilanci.ToList().ForEach(x =>
                {
                    var rigaModificata = new ScrittureDaDuplicareRighe();
                    // Each converted row is tied to its head through the source IdScrittura.
                    rigaModificata.IdScrittura = testa.IdScrittura;
                    EntityMapper.Copy(x, rigaModificata, new List<string> { "IdScrittura" });
                    rigaModificata.State = EntityState.Added;
                    nuoveRighe.Add(rigaModificata);
                });
            }
            // Empty copies of the selection master and detail, limited to the listed columns,
            // receive the converted heads and rows.
            var sbTrovato = new StringBuilder();
            sbTrovato.AppendFormat(@"SELECT [IdScrittura]
      ,[CodPeriodo]
      ,[DescrizionePeriodo]
      ,[CodCausale]
      ,[DescrizioneCausale]
      ,[CodAzienda]
      ,[DescrizioneAzienda]
      ,[Commento]
      ,[CodDivisa]
      ,[DescrizioneDivisa]
      ,[FixingPatrimoniale]
      ,[FixingEconomico]
      ,[TotaleDareVB]
      ,[TotaleAvereVB]
      ,[SimboloValuta]
        into {0}
  FROM {1} where 1=0", TempTablePlaceHolder, Entity.ScrittureDaDuplicare.Master.TableName);
            var sbNoTrovato = new StringBuilder();
            sbNoTrovato.AppendFormat(@"SELECT [IdScrittura]
      ,[IdRiga]
      ,[NrRiga]
      ,[CodCausale]
      ,[DescrizioneCausale]
      ,[CodAzienda]
      ,[DescrizioneAzienda]
      ,[CodConto]
      ,[DescrizioneConto]
      ,[ImportoDare]
      ,[ImportoAvere]
      ,[ImportoDareVB]
      ,[ImportoAvereVB]
      ,[Commento]
      ,[CodAziendaControparte]
      ,[DescrizioneAziendaControparte]
      ,[NaturaConto]
      ,[TipoConto]
        into {0}
  FROM {1} where 1=0", TempTablePlaceHolder, Entity.ScrittureDaDuplicare.Slave.TableName);
            var rel = new PropertyRelation("IdScrittura", "IdScrittura", DataType.Int);
            TempTable1N negativo = base.CreateTempTable1N<ScrittureDaDuplicareTeste, ScrittureDaDuplicareRighe>("ScrittureDaGenerare", sbTrovato.ToString(), sbNoTrovato.ToString(), rel);
            var db = DataDBFactory.DBCreate();
            // The heads and rows are in Added state and are written into the new tables by
            // ExecuteUpdate with a Select * over each table.
            db.ExecuteUpdate(testeModificate, "Select * from " + negativo.Master.TableName);
            db.ExecuteUpdate(nuoveRighe, "Select * from " + negativo.Slave.TableName);
            Entity.ScrittureDaGenerare = negativo;
            base.Refresh(Entity.ScrittureDaGenerare);
            result.Data.Add(Entity.ScrittureDaGenerare);
        }

        /// <summary>
        /// Returns the rows of the given table whose isSelected is 1.
        /// </summary>
        private List<T> GetListe<T>(string tabella) where T : AbstractTempTableItem
        {
            var db = DataDBFactory.DBCreate();
            var sb = new StringBuilder();
            sb.AppendFormat("Select * from {0} where isSelected = 1", tabella);
            return db.ExecuteRead<List<T>>(sb.ToString());
        }

        /// <summary>
        /// Reads the selected rows of the generated table, then reads each entry again from its
        /// source and converts it. Of the generated row's own values, ConvertiScritture uses only
        /// its Commento. A false flag saves each entry that passes its checks; true only records
        /// the outcome.
        /// </summary>
        private void GeneraScritture(ResultEntity result,bool isListaDiControllo)
        {
            var testeModificate = GetListe<ScrittureDaDuplicareTeste>(Entity.ScrittureDaGenerare.Master.TableName);
            var messageList = new MessageList();
            PeriodiBilanci p = AlbeTorConsolidati.GetPeriodoBilancio(AlbeTor, Entity.PeriodoDestinazione);
            var engine = CreateEngine<ScrittureBilanciEngine>("ScrittureBilanci");
            foreach (var testa in testeModificate)
            {
                // A new list for each entry keeps one entry's messages from sending the next entry
                // to the negative list.
                messageList = new MessageList();
                
                ScrittureBilanciEntity scrittureBilanciEntity = (ScrittureBilanciEntity)engine.ExecuteReadFromEntity(testa.IdScrittura);
                ConvertiScritture(scrittureBilanciEntity, testa, p);
                // Warnings are turned off on the entry unless WarningBloccanti is set.
                scrittureBilanciEntity.WarningOff = !Entity.WarningBloccanti;
                messageList.Add(engine.ExecuteCheckEntity());
                // Errors, and warnings when WarningBloccanti is set, send the entry to the
                // negative list, matching the messages AddNegativo stores.
                if (!messageList.HasErrors && !(Entity.WarningBloccanti && messageList.HasWarnings))
                {   
                    // In check-list mode the entry is not saved, but it still appears in the
                    // positive table.
                    if(!isListaDiControllo) engine.ExecuteUpdate();
                    AddPositivo(scrittureBilanciEntity);
                }
                else
                {
                    AddNegativo(messageList, testa);
                }
            }
        }
        /// <summary>
        /// Moves an entry to the destination period and company, rate and account, then rebalances
        /// it.
        /// </summary>
        private void ConvertiScritture(ScrittureBilanciEntity scrittureBilanciEntity, ScrittureDaDuplicareTeste testaModificata, PeriodiBilanci periodoDestinazione)
        {
            // Periodo must be set first, because the exchange-rate lookup below uses
            // scrittureBilanciEntity.Periodo.
            scrittureBilanciEntity.Periodo = Entity.PeriodoDestinazione;
            scrittureBilanciEntity.SetPeriodoBilanci(periodoDestinazione);
            // An empty AziendaDestinazione keeps the source company.
            scrittureBilanciEntity.Azienda = string.IsNullOrEmpty(Entity.AziendaDestinazione) ? scrittureBilanciEntity.Azienda : Entity.AziendaDestinazione;
            scrittureBilanciEntity.Commento = testaModificata.Commento;
            CambioConsolidati c = AlbeTorConsolidati.GetCambioConsolidati(AlbeTor, scrittureBilanciEntity.Divisa, scrittureBilanciEntity.Periodo);
            scrittureBilanciEntity.SetCambioConsolidati(c);
            scrittureBilanciEntity.RigheScrittureBilanci.ToList().ForEach(x =>
            {
                // Only rows whose nature is UtilePerditaPortatoANuovo get the account loaded in
                // Read, and only when SostituisciConto is set.
                if(Entity.SostituisciConto && x.NaturaConto == Enum.NaturaContoAggregato.UtilePerditaPortatoANuovo)
                {
                    x.Conto = Entity.ContoUtilePerditaEsercizioPrecedenteEDI.Conto;
                    scrittureBilanciEntity.SetRigaConto(x, Entity.ContoUtilePerditaEsercizioPrecedenteEDI);
                }
            });
            // Row amounts are recomputed after the new rate and accounts are in place.
            scrittureBilanciEntity.CalcolaCambiRighe(false);
            // Balancing runs last, so any difference is measured on the recalculated amounts and
            // goes to the ContoSquadraturaEDI account loaded in Read.
            scrittureBilanciEntity.QuadraScostamento(Entity.ContoSquadraturaEDI, 0);
        }
        /// <summary>
        /// Copies the checked entry's fields into a new Added row and inserts it into the positive
        /// outcome table.
        /// </summary>
        private void AddPositivo(ScrittureBilanciEntity scrittureBilanciEntity)
        {
            var rigaOk = new RigaEsitoGenerazioneScrittura();
            EntityMapper.Copy(scrittureBilanciEntity, rigaOk);
            var db = DataDBFactory.DBCreate();
            rigaOk.State = EntityState.Added;
            db.ExecuteUpdate(rigaOk, "Select * from "+Entity.EsitoPositivo.TableName);
        }
        /// <summary>
        /// Records a failed entry: one master row keyed by IdScrittura, plus one detail row for
        /// each message that made it fail.
        /// </summary>
        private void AddNegativo(MessageList messageList, ScrittureDaDuplicareTeste scrittureDaDuplicareTeste)
        {
            var parameters = new DataParameters();
            var db = DataDBFactory.DBCreate();
            var sb = new StringBuilder();
            parameters.Add(new DataParameter("IdScrittura", DataType.Int, scrittureDaDuplicareTeste.IdScrittura));
            parameters.Add(new DataParameter("CodAzienda", DataType.String, scrittureDaDuplicareTeste.Azienda));
            parameters.Add(new DataParameter("CodPeriodo", DataType.String, scrittureDaDuplicareTeste.Periodo));
            parameters.Add(new DataParameter("CodCausale", DataType.String, scrittureDaDuplicareTeste.Causale));
            // IF NOT EXISTS keeps a single master row for each IdScrittura.
            sb.AppendFormat("IF NOT EXISTS (Select * from {0} where IdScrittura = @IdScrittura) ", Entity.EsitoNegativo.Master.TableName);
            sb.Append("BEGIN ");
            sb.AppendFormat("insert into {0} ", Entity.EsitoNegativo.Master.TableName);
            sb.Append("(IdScrittura, CodAzienda,CodPeriodo,CodCausale) ");
            sb.Append("Values ");
            sb.Append("(@IdScrittura, @CodAzienda,@CodPeriodo,@CodCausale) ");
            sb.Append("END");
            db.ExecuteCommand(sb.ToString(), parameters);
            foreach (MessageItem messaggio in messageList)
            {
                // This is the same condition GeneraScritture uses, so only errors, and warnings
                // when WarningBloccanti is set, are stored.
                if (messaggio.Type == EstroAF.MessageType.Error || (Entity.WarningBloccanti && messaggio.Type == EstroAF.MessageType.Warning))
                {
                    var parameters2 = new DataParameters();
                    parameters2.Add(new DataParameter("IdScrittura", DataType.Int, scrittureDaDuplicareTeste.IdScrittura));
                    parameters2.Add(new DataParameter("Messaggio", DataType.String, messaggio.Text));
                    parameters2.Add(new DataParameter("@TipoErrore", DataType.Int, messaggio.Type));
                    // The builder is cleared and reused for each detail insert.
                    sb.Clear();
                    sb.AppendFormat("insert into {0} (IdScrittura, Messaggio, TipoErrore) Values (@IdScrittura,@Messaggio, @TipoErrore)", Entity.EsitoNegativo.Slave.TableName);
                    db.ExecuteCommand(sb.ToString(), parameters2);
                }
            }
        }
    }
}
