/*
 * Extends the VAT-liquidation engine for AccontoIvaEntity records. Validation adds an
 * informational note when partially invoiced DDT amounts were left out of the analytic
 * calculation. Saving runs the base save first. It then deletes the COGIvaVentilata rows when the
 * analytic method is off, and finally refreshes the issued-but-not-invoiced DDT figures through a
 * stored procedure that receives the same db.
 */
namespace Pellarex.Contabilita
{
	public class AccontoIvaEngine : LiquidazioneIvaEngine
	{
		protected AccontoIvaEngine(string item) : base(item)
		{
		}
		/// <summary>
		/// Direct cast of the shared business entity, so the engine must be bound to an
		/// AccontoIvaEntity or every member using Entity throws.
		/// </summary>
		protected AccontoIvaEntity Entity => (AccontoIvaEntity) this.mBusinessEntity;

		protected override void CheckUpdate(Pellarex.EstroAF.MessageList messageList)
		{
            base.CheckUpdate(messageList);
			// The note is added only when the analytic method is on and the partially closed DDT
			// amount is non-zero; it goes in as MessageType.Info, not Error.
			if (this.Entity.AccontoMetodoAnalitico == true && this.Entity.LiquidazioneIvaEDI.DDTEmessiNonFatturatiParzialmenteChiusi != 0)
			{
				var info = new Pellarex.EstroAF.MessageItem("Nel mese di dicembre sono presenti DDT parzialmente fatturati. L'importo di questi documenti non è stato considerato nel calcolo dei DDT emessi ma non ancora fatturati", -1, Pellarex.EstroAF.MessageType.Info);
				messageList.Add(info);
			}
		}

		protected override void Update(Pellarex.EstroAF.DataDB db)
		{
            base.Update(db);
			// With the analytic method off, the COGIvaVentilata rows for this Anno and Periodo are
			// deleted before the DDT refresh.
			if (this.Entity.AccontoMetodoAnalitico == false)
				this.CancellaIvaVentilata(db);
			// Runs whatever the method, after the optional delete.
			this.AggiornaDDTEmessiNonFatturati(db);
		}

		private void CancellaIvaVentilata(Pellarex.EstroAF.DataDB db)
		{
			var query = new System.Text.StringBuilder();
			var parameters = new Pellarex.EstroAF.DataParameters();
			parameters.Add(new Pellarex.EstroAF.DataParameter("@Anno", Pellarex.EstroAF.DataType.Int, this.Entity.Anno));
			parameters.Add(new Pellarex.EstroAF.DataParameter("Mese", Pellarex.EstroAF.DataType.Int, this.Entity.Periodo));

			query.Append("DELETE FROM COGIvaVentilata ");
			query.Append("WHERE Anno = @Anno AND Mese = @Mese ");

			db.ExecuteCommand(query.ToString(), parameters);
		}

		private void AggiornaDDTEmessiNonFatturati(Pellarex.EstroAF.DataDB db)
		{
			// Passed to the procedure as @RecordCancellato so it can tell a deletion from an
			// insert or edit.
			var cancellato = this.Entity.EntityState == Pellarex.EstroAF.CardEntityState.Deleted;
			var parameters = new Pellarex.EstroAF.DataParameters();
			parameters.Add(new Pellarex.EstroAF.DataParameter("@AccontoMetodoAnalitico", Pellarex.EstroAF.DataType.Boolean, this.Entity.AccontoMetodoAnalitico));
			parameters.Add(new Pellarex.EstroAF.DataParameter("@DDTEmessiModificati", Pellarex.EstroAF.DataType.Boolean, this.Entity.DDTEmessiModificati));
			// The DDT window runs from the date PrimoGiornoMese returns for month 1 of Anno up to
			// 20 December of Anno, fixed in the next line.
			parameters.Add(new Pellarex.EstroAF.DataParameter("@DallaData", Pellarex.EstroAF.DataType.Date, Pellarex.Common.DateUtility.PrimoGiornoMese(1, this.Entity.Anno)));
			parameters.Add(new Pellarex.EstroAF.DataParameter("@AllaData", Pellarex.EstroAF.DataType.Date, new System.DateTime(this.Entity.Anno, 12, 20)));
			parameters.Add(new Pellarex.EstroAF.DataParameter("@Anno", Pellarex.EstroAF.DataType.Int, this.Entity.Anno));
			parameters.Add(new Pellarex.EstroAF.DataParameter("@RecordCancellato", Pellarex.EstroAF.DataType.Boolean, cancellato));

			db.ExecuteStoredProc("COGAggiornaDDTEmessiNonFatturati", parameters);
		}
	}
}
