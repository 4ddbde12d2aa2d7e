/*
 * Shows the possible duplicate anagrafiche found for one lead row and lets the user pick at most
 * one. Read copies that lead's rows from a caller-named table into a dialog temp table, and
 * CheckEntity rejects more than one selected row. The AggiornaTemporaneaLeadsDuplicati action
 * copies the selections back to the caller's table. It then reports through IgnoraDuplicazione
 * whether nothing was picked.
 */
namespace Pellarex.CRM
{
	using System;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Engines;
	using System.Text;
	using System.Data;

	public class LeadsDuplicatiEngine : ModalEngineBase
	{
		#region Fields
		#endregion

		#region Constructors

		protected LeadsDuplicatiEngine(string itemName)
			: base(itemName)
		{ }
		#endregion

		#region Properties
		public LeadsDuplicatiEntity Entity { get { return mEntity as LeadsDuplicatiEntity; } }
		#endregion

		#region Methods

		protected override AbstractModalEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param);

			LeadsDuplicatiParamEntity paramEntity = param as LeadsDuplicatiParamEntity;
			Entity.TabellaAnagraficheDuplicate = paramEntity.TabellaAnagraficheDuplicate;
            // Reset on each Read so that a value from an earlier run cannot carry over; only the
            // action sets it to true.
            Entity.IgnoraDuplicazione = false;

            Entity.AnagraficheDuplicate = LeggiAnagraficheDuplicate(paramEntity.TabellaAnagraficheDuplicate, paramEntity.IdRigaLeads);

			return Entity;
		}

		protected override ResultEntity Action(string actionName)
		{
			ResultEntity result = new ResultEntity();

			if (actionName == "AggiornaTemporaneaLeadsDuplicati")
			{
				AggiornaTemporaneaLeadsDuplicati(ref result);
			}

			return result;
		}

        /// <summary>
        /// Counts the selected rows in the dialog temp table; two or more add an error, while zero
        /// or one pass.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            StringBuilder strbCommand = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable tabella = new DataTable();
            DataParameter dataParameter = new DataParameter("@IsSelected", DataType.Int, TempTableColumnIsSelected.Selected);

            strbCommand.Append("SELECT IsSelected ");
            strbCommand.AppendFormat("FROM {0} ", Entity.AnagraficheDuplicate.TableName);
            strbCommand.Append("WHERE IsSelected = @IsSelected ");

            dataDB.ExecuteRead(tabella, strbCommand.ToString(), dataParameter);

            if(tabella.Rows.Count > 1)
            {
                messageList.Add(new MessageItem(
                    "Non è possibile selezionare più di una anagrafica.", -1, MessageType.Error));
            }
        }

        private void AggiornaTemporaneaLeadsDuplicati(ref ResultEntity result)
        {
            DataParameters dataParameters = new DataParameters();
            StringBuilder strbCommand = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();

            // Rows are matched on both IdRigaLeads and IdRiga, so only this lead's candidates in
            // the caller table receive the new IsSelected values.
            strbCommand.Append("UPDATE L SET L.IsSelected = T.IsSelected ");
            strbCommand.AppendFormat("FROM {0} L ", Entity.TabellaAnagraficheDuplicate);
            strbCommand.AppendFormat("INNER JOIN {0} T ON L.IdRigaLeads = T.IdRigaLeads AND L.IdRiga = T.IdRiga ", Entity.AnagraficheDuplicate.TableName);

            dataDB.ExecuteCommand(strbCommand.ToString());

            DataTable tabella = new DataTable();
            DataParameter dataParameter = new DataParameter("@IsSelected", DataType.Int, TempTableColumnIsSelected.Selected);

            strbCommand.Clear();
            strbCommand.Append("SELECT IsSelected ");
            strbCommand.AppendFormat("FROM {0} ", Entity.AnagraficheDuplicate.TableName);
            strbCommand.Append("WHERE IsSelected = @IsSelected ");

            dataDB.ExecuteRead(tabella, strbCommand.ToString(), dataParameter);

            // No selected candidate sets IgnoraDuplicazione to true, and one selection leaves it
            // false; either way the value is returned in result.Data.
            if(tabella.Rows.Count == 0)
            {
                Entity.IgnoraDuplicazione = true;
            }

            result.Data.Add("IgnoraDuplicazione", Entity.IgnoraDuplicazione);
        }

        private TempTable LeggiAnagraficheDuplicate(string nomeTabella, int idRigaLeads)
        {
            DataParameters dataParameters = new DataParameters();
            StringBuilder strbCommand = new StringBuilder();

            // The parameter is named @IdRiga but carries the lead's row id, which the WHERE clause
            // matches against IdRigaLeads.
            dataParameters.Add(new DataParameter("@IdRiga", DataType.Int, idRigaLeads));

            strbCommand.Append("SELECT IsSelected, IdRigaLeads, IdRiga, Rank, TipoAnagrafica, RagioneSociale, RagioneSociale2, PartitaIva, CodiceFiscale, VecchioCodice ");
            strbCommand.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            // Table names cannot be SQL parameters, so the caller's table name is formatted into
            // the command text.
            strbCommand.AppendFormat("FROM {0} ", nomeTabella);
            strbCommand.Append("WHERE IdRigaLeads = @IdRiga ");

            return CreateTempTable<RigaLeadsDuplicati>("AnagraficheDuplicate", strbCommand.ToString(), dataParameters);
        }
        #endregion
    }
}
