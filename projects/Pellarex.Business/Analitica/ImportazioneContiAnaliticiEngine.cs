/*
 * Drives the import of ledger accounts into the analytic chart of accounts. Read sets the
 * defaults, and Refresh fills a temporary table with the lowest-level ledger accounts not yet
 * enabled for both analytic movement kinds. The user marks rows in that table, and Save passes the
 * table's name to the ANAImportazioneContiAnalitici stored procedure. CheckEntity runs the
 * validations for the PrepareSetAndSave and Save actions. Refresh and Save work only when the
 * company's analytic parameters use a unified chart of accounts; otherwise they return an error
 * message.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine
    /// API_HIDE_MEMBER
    public class ImportazioneContiAnaliticiEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Values of Entity.OpzioniDiVisualizzazione that add an extra filter to the Refresh query;
        /// any other value adds none.
        /// </summary>
        private const int ESCLUDI_CDC = 1;
        private const int ESCLUDI_COM = 2;

        protected ImportazioneContiAnaliticiEngine(string itemName) : base(itemName)
        {
        }

        protected ImportazioneContiAnaliticiEntity Entity => mEntity as ImportazioneContiAnaliticiEntity;

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // Leggo l'entity dalla base implementation di EstroAF: legge i dati dalla GenericParam, setta default e valori a cascata.
            base.Read(param);

            // Setto i valori di default necessari
            Entity.MovAnaCdc = true;
            // Both movement kinds start enabled.
            Entity.MovAnaCom = true;

            ParametriAziendaAnalitica parametriAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            // True only when the analytic chart of accounts is unified with the ledger one, which
            // is the same condition Refresh and Save check.
            Entity.PianoDeiContiAnaliticoContenuto = parametriAnalitica.TipoPianoContiAnalitica == TipoContoAnalitico.Unificato;

            return Entity;
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);

            switch (action)
            {
                case "PrepareSetAndSave":
                    CheckEntity_PrepareSetAndSave(messageList);
                    break;
                case "Save":
                    CheckEntity_Save(messageList);
                    break;
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            // A null result from the base is replaced by an empty one, so the handlers below
            // always have a result to add data and messages to.
            ResultEntity result = base.Action(actionName) ?? new();

            switch (actionName)
            {
                case "Refresh":
                    Action_Refresh(result);
                    break;
                case "Save":
                    Action_Save(result);
                    break;
            }
            return result;
        }

        private void Action_Refresh(ResultEntity resultEntity)
        {
            ParametriAziendaAnalitica parametriAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            if (parametriAnalitica.TipoPianoContiAnalitica == TipoContoAnalitico.Unificato)
            {
                if (Entity.ContiContabiliImportabili != null)
                {
                    // A repeated Refresh drops the earlier temp table before it builds a new one.
                    DropTempTable(Entity.ContiContabiliImportabili);
                }
                var result = CreateTempTableContiContabiliImportabili();
                // The new temp table reaches the caller through the result data.
                resultEntity.Data.Add(result);
            }
            else
            {
                resultEntity.MessageList.Add(new MessageItem("Non è possibile importare alcun conto: la gestione dei conti analitici è separata da quella dei conti contabili", -1, MessageType.Error));
            }
        }

        private void CheckEntity_Save(MessageList messageList)
        {
            ParametriAziendaAnalitica parametriAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            if (parametriAnalitica.IsValid)
            {
                if (parametriAnalitica.TipoPianoContiAnalitica == TipoContoAnalitico.Unificato)
                {
                    // With a unified chart, the analytic account mask must equal the current
                    // user's ledger account mask; otherwise the import is refused.
                    if (parametriAnalitica.MaskContoAnalitica != CurrentUserContext.MaskConto(UserContext.Current))
                    {
                        messageList.Add(new MessageItem("Impossibile effettuare l'importazione perchè il Piano dei Conti Analitico risulta contenuto, ma il MaskConto analitico differisce da quello contabile. Verificare i Parametri Azienda Analitica", -1, MessageType.Error));
                    }
                }
            }
            else
            {
                // Invalid analytic parameters also block the save.
                messageList.Add(new MessageItem("Attenzione!, controllare i Parametri Azienda Analitica", -1, MessageType.Error));
            }
        }

        private void CheckEntity_PrepareSetAndSave(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new();

            query.Append("SELECT TOP 1 IsSelected ");
            // The temp table name goes into the SQL text because the table is created at run time,
            // so Refresh must already have created ContiContabiliImportabili.
            query.AppendFormat("FROM {0} ", Entity.ContiContabiliImportabili.TableName);
            query.Append("WHERE IsSelected <> @Unselected ");

            // A null scalar means no row has IsSelected different from Unselected, that is,
            // nothing is selected.
            object? last = db.ExecuteScalar(query.ToString(), new DataParameter("@Unselected", DataType.Int, TempTableColumnIsSelected.Unselected));

            if (last == null)
            {
                messageList.Add(new MessageItem("Non ci sono conti selezionati. Occorre selezionare almeno un conto", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// ciclo i conti contabili di livello più basso
        /// </summary>
        private TempTable CreateTempTableContiContabiliImportabili()
        {
            StringBuilder query = new();
            // GetDataParameters must supply @DalContoContabile and @AlContoContabile, because the
            // query below references them and only @TipoContoSottoconto is added here.
            DataParameters parameters = Entity.GetDataParameters("Refresh");

            parameters.Add(new DataParameter("@TipoContoSottoconto", DataType.Int, TipoConto.Normale));

            query.Append("SELECT PDC.CodConto, PDC.Descrizione, PDC.TipoConto, PDC.Natura, PDC.SezioneBilancio, ");
            // ISNULL treats accounts with no ANAPianoConti row as having both flags at 0.
            query.Append("MovAnaCdc = ISNULL(APDC.MovAnaCdc, 0), ");
            query.Append("MovAnaCom = ISNULL(APDC.MovAnaCom, 0) ");
            query.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            query.Append("FROM STDPianoDeiConti PDC ");
            query.Append("LEFT OUTER JOIN ANAPianoConti APDC ON (PDC.CodConto = APDC.CodConto) ");
            query.Append("WHERE PDC.TipoConto = @TipoContoSottoconto ");
            // Keeps accounts where at least one of the two flags is not 1, so accounts already
            // enabled for both kinds are left out.
            query.Append("AND (IsNull(APDC.MovAnaCdc, 0) <> 1 OR IsNull(APDC.MovAnaCom,0) <> 1) ");

            // Example: an account with MovAnaCdc = 1 and MovAnaCom = 0 is listed with no option or
            // with ESCLUDI_COM, and hidden with ESCLUDI_CDC.
            switch (Entity.OpzioniDiVisualizzazione)
            {
                case ESCLUDI_CDC:
                    query.Append("AND ISNULL(APDC.MovAnaCdc, 0) = 0 ");
                    break;
                case ESCLUDI_COM:
                    query.Append("AND ISNULL(APDC.MovAnaCom, 0) = 0 ");
                    break;
            }

            // Both range bounds are inclusive, and each is applied only when set, so a blank bound
            // leaves that side open.
            if (!string.IsNullOrWhiteSpace(Entity.DalContoContabile))
            {
                query.Append("AND PDC.CodConto >= @DalContoContabile ");
            }
            if (!string.IsNullOrWhiteSpace(Entity.AlContoContabile))
            {
                query.Append("AND PDC.CodConto <= @AlContoContabile ");
            }

            return CreateTempTable<RigaContiDaImportare>("ContiContabiliImportabili", query.ToString(), parameters);
        }

        private void Action_Save(ResultEntity resultEntity)
        {
            ParametriAziendaAnalitica parametriAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            if (parametriAnalitica.TipoPianoContiAnalitica == TipoContoAnalitico.Unificato)
            {
                DataParameters parameters = Entity.GetDataParameters("Save");
                // The procedure receives the temp table name created by Refresh, so Save relies on
                // a prior Refresh.
                parameters.Add(new DataParameter("@ContiContabiliImportabiliTableName", DataType.String, Entity.ContiContabiliImportabili.TableName));
                parameters.Add(new DataParameter("@ContoContabile", DataType.String, string.Empty));

                DataDB db = DataDBFactory.DBCreate();
                db.ExecuteStoredProc("ANAImportazioneContiAnalitici", parameters);

                resultEntity.MessageList.Add(new MessageItem("Operazione eseguita correttamente.", -1, MessageType.Info));
            }
            else
            {
                resultEntity.MessageList.Add(new MessageItem("Non è possibile importare alcun conto: la gestione dei conti analitici è separata da quella dei conti contabili", -1, MessageType.Error));
            }
        }
    } // class
}//namespace
