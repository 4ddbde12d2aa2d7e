/*
 * Lists sales offers into a temporary selection table and moves the chosen ones to a new offer
 * state. Read presets the document date range. The "Refresh" action runs LeggiOfferte, which fills
 * the table through CreateTempTable. The "Save" action runs ImpostaNuovoStatoOfferta, which
 * updates every document whose row in the selection table is not marked unselected. For Save,
 * CheckEntity also adds an error when that table holds no selected row, so both depend on the
 * table name held in Entity.SelezioneOfferte.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Vendite
{
    public class ManutenzioneStatoOfferteEngine : ActionViewEngineBase
    {
        #region Protected constructor

        protected ManutenzioneStatoOfferteEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion
        #region Protected properties

        protected ManutenzioneStatoOfferteEntity Entity
        {
            get { return mEntity as ManutenzioneStatoOfferteEntity; }
        }

        #endregion
        #region Protected methodes

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The date range defaults to the month bounds that DateUtility computes from the
            // current date.
            Entity.DallaDataDocumento = DateUtility.PrimoGiornoMese(DateTime.Now);
            Entity.AllaDataDocumento = DateUtility.UltimoGiornoMese(DateTime.Now);
            return mEntity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            // Action names are matched exactly; any other name falls through and returns the
            // freshly created result untouched.
            switch (actionName)
            {
                case "Refresh":
                    LeggiOfferte(result);
                    break;
                case "Save":
                    ImpostaNuovoStatoOfferta(result);
                    break;
            }
            return result;
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            // Only Save needs the selection check; every other action gets just the base checks.
            if (action == "Save")
            {
                RigheSelezionate(messageList);
            }
        }

        #endregion
        #region Private

        private void ImpostaNuovoStatoOfferta(ResultEntity resultEntity)
        {
            // Both updates share one connection and one transaction, so on an exception neither
            // the offer headers nor the document rows keep a partial change.
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder query = new StringBuilder();
            StringBuilder queryDocRighe = new StringBuilder();
            // in base alla selezione delle teste imposta il nuovo stato dell'offerta
            query.AppendFormat("UPDATE ATTDocOfferte ");
            query.AppendFormat("SET IdStatoOfferta = @NuovoStatoOfferta ");
            // A document counts as selected when its IsSelected value differs from the unselected
            // marker, so any other marker value selects it.
            query.AppendFormat("WHERE IdDoc IN ( ");
            	query.AppendFormat("SELECT IdDoc ");
            	query.AppendFormat("FROM {0} ", Entity.SelezioneOfferte.TableName);
            	query.AppendFormat("WHERE IsSelected <> @IsSelectedUnSelected ");
            query.AppendFormat(" ) ");
            // in base alla selezione delle righe imposta il nuovo stato dell'offerta
            queryDocRighe.AppendFormat("UPDATE ATTDocRighe ");
            queryDocRighe.AppendFormat("SET IdStatoOfferta = @NuovoStatoOfferta ");
            queryDocRighe.AppendFormat("WHERE IdDoc IN ( ");
            queryDocRighe.AppendFormat("SELECT IdDoc ");
            queryDocRighe.AppendFormat("FROM {0} ", Entity.SelezioneOfferte.TableName);
            queryDocRighe.AppendFormat("WHERE IsSelected <> @IsSelectedUnSelected ");
            queryDocRighe.AppendFormat(" ) ");

            // One parameter set serves both statements, which use the same two placeholders.
            DataParameters spParameters = new DataParameters();
            spParameters.Add(new DataParameter("@NuovoStatoOfferta", DataType.Int, Entity.NuovoStatoOfferta));
            spParameters.Add(new DataParameter("IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));

            try
            {
                db.Open();
                db.BeginTransaction();

                db.ExecuteCommand(query.ToString(), spParameters);
                db.ExecuteCommand(queryDocRighe.ToString(), spParameters);

                db.CommitTransaction();
                // The success message is added only after the commit returns.
                resultEntity.MessageList.Add(new MessageItem("Operazione avvenuta con successo", -1, MessageType.Info));
            }
            catch (Exception ex)
            {
                // Rollback is attempted only while a transaction is active, because the exception
                // may come from Open or BeginTransaction before any transaction exists. The error
                // message shows the inner exception of the caught one.
                if (db.IsTranctionActive)
                    db.RollbackTransaction();
                resultEntity.MessageList.Add(new MessageItem(String.Format("Sono avvenuti degli errori: {0}", ex.InnerException), -1, MessageType.Error));
            }
            finally
            {
                // Close runs in every case, after the commit or after the rollback.
                db.Close();
            }
        }

        /// <summary>
        /// Reads the same selection table and with the same unselected test as the update, so the
        /// check and the update agree on what counts as selected.
        /// </summary>
        private void RigheSelezionate(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT IdDoc ");
            query.AppendFormat("FROM {0} ", Entity.SelezioneOfferte.TableName);
            query.AppendFormat("WHERE IsSelected <> @IsSelectedUnSelected ");

            DataParameters spParameters = new DataParameters();
            spParameters.Add(new DataParameter("IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));

            DataTable table = new DataTable();

            db.ExecuteRead(table, query.ToString(), spParameters);
            // Zero selected rows adds a blocking error to the list; one or more adds nothing.
            if (table.Rows.Count == 0)
            {
                messageList.Add(new MessageItem("Selezionare almeno una Offerta da aggiornare.", -1, MessageType.Error));
            }
        }

        private void LeggiOfferte(ResultEntity result)
        {
            DataDBFactory.DBCreate();
            // ricava i parametri di ricerca
            DataParameters spParameters = Entity.GetDataParameters("LeggiOfferte");

            // se inseriti dal_al numero documento aggiunge i dati per la query
            var block = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
                                        Entity.DalNumeroDocumento,
                                        Entity.AlNumeroDocumento,
                                        Entity.GetStringLenFromAttribute("AlNumeroDocumento"),
                                        true,
                                        "ATTDocTeste",
                                        "NumeroDocumento");
            
			// When CodBetween returns bounds, its first two elements become the lower and upper
			// limits of the document number range.
			if (block.Count > 0)
			{
                spParameters.Add(new DataParameter("@DalNumeroDocumento", DataType.String, block[0]));
                spParameters.Add(new DataParameter("@AlNumeroDocumento", DataType.String, block[1]));
            }

            StringBuilder query = new StringBuilder();

            // carica la query
            query.AppendFormat("SELECT ATTDocTeste.IdDoc, ATTDocTeste.DataDocumento,ATTDocOfferte.DataFineVal as DataFineValidita, ATTDocTeste.NumeroDocumento, ");
            // The contact registry type is written into the SQL as its integer value, so Contatto
            // is 1 for contacts and 0 for customers, suppliers or leads.
            query.AppendFormat("ATTDocTeste.CodDivisa, CASE ATTDocTeste.TipoAnagrafica WHEN {0} THEN 1 ELSE 0 END AS Contatto, ", (Int32)Enum.TipoAnagrafica.Contatto);
            query.AppendFormat("Anagrafiche.RagioneSociale, ATTDocTeste.IdAnagrafica, ");
            query.AppendFormat("STDStatoOfferta.Descrizione As DescrizioneStatoOfferta, STDStatoOfferta.IdStatoOfferta ");
            // The rows are written into the temporary table that CreateTempTable substitutes for
            // the placeholder, not returned directly.
            query.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            query.AppendFormat("FROM ATTDocTeste ");
            // The inner joins drop offers that lack a registry, tail or offer record. The left
            // join keeps offers whose state has no description row, with nulls in both state
            // columns.
            query.AppendFormat("INNER JOIN STDViewAnagraficheClientiFornitoriLeads Anagrafiche ON ATTDocTeste.IdAnagrafica = Anagrafiche.IdAnagrafica AND ATTDocTeste.TipoAnagrafica = Anagrafiche.TipoAnagrafica ");
            query.AppendFormat("INNER JOIN ATTDocCoda ON ATTDocTeste.IdDoc = ATTDocCoda.IdDoc ");
            query.AppendFormat("INNER JOIN ATTDocOfferte ON ATTDocTeste.IdDoc = ATTDocOfferte.IdDoc ");
            query.AppendFormat("LEFT JOIN STDStatoOfferta ON ATTDocOfferte.IdStatoOfferta = STDStatoOfferta.IdStatoOfferta ");
            query.AppendFormat("WHERE TipoDocumento = {0} ", (Int32)Enum.TipologiaDocumento.OffertaDiVendita);
            // Each optional filter switches itself off through its parameter: null for dates, 0
            // for ids, state and StatoChiusura, and empty for the class code. For example
            // @IdStatoOfferta = 0 keeps offers in every state.
            query.AppendFormat("AND	(	@DallaDataDocumento	IS NULL ");
            query.AppendFormat("OR		DataDocumento		>= @DallaDataDocumento) ");
            query.AppendFormat("AND	(	@AllaDataDocumento		IS NULL ");
            query.AppendFormat("OR		DataDocumento		<= @AllaDataDocumento) ");
            query.AppendFormat("AND	(	@DallaDataFineValidita	IS NULL ");
            query.AppendFormat("OR		ATTDocOfferte.DataFineVal		>= @DallaDataFineValidita) ");
            query.AppendFormat("AND	(	@AllaDataFineValidita		IS NULL ");
            query.AppendFormat("OR		ATTDocOfferte.DataFineVal		<= @AllaDataFineValidita) ");
            // The number range has no switch-off clause, so both number parameters take part in
            // every search.
            query.AppendFormat("AND		NumeroDocumento BETWEEN @DalNumeroDocumento AND @AlNumeroDocumento ");
            query.AppendFormat("AND	(	@IdAnagrafica		= 0 ");
            query.AppendFormat("OR		ATTDocTeste.IdAnagrafica		= @IdAnagrafica) ");
            query.AppendFormat("AND	(	@IdStatoOfferta		= 0 ");
            query.AppendFormat("OR		ATTDocOfferte.IdStatoOfferta		= @IdStatoOfferta) ");
            query.AppendFormat("AND	(	LEN(ISNULL(@CodClasseOfferta, '')) = 0 ");
            query.AppendFormat("OR		CodClasseOfferta		= @CodClasseOfferta) ");
            query.AppendFormat("AND	(	@StatoChiusura		= 0 ");
            query.AppendFormat("OR		StatoChiusura		= @StatoChiusura) ");
            // Highest document numbers come first.
            query.AppendFormat("ORDER BY ATTDocTeste.NumeroDocumento DESC ");
            // The table is created under the name SelezioneOfferte and added to the result data;
            // the Save and check queries read from the table named in Entity.SelezioneOfferte.
            result.Data.Add(CreateTempTable<SelezioneManutenzioneStatoOfferte>("SelezioneOfferte", query.ToString(), spParameters));

        }

        #endregion
    }
}
