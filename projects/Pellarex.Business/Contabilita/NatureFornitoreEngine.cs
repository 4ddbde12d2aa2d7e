/*
 * Loads and validates records pairing IdAnagrafica with CodNatura, stored in TELNatureFornitore.
 * Both reads copy the company's separate-activities and validity-date settings onto the entity.
 * Before a save that is not a deletion, a query looks for another row with the same IdAnagrafica
 * and CodNatura and adds an Error message if one is found.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Text;
using System.Data;

namespace Pellarex.Contabilita
{
	public class NatureFornitoreEngine : Pellarex.EstroAF.Engines.CardEngineBase
	{
		protected NatureFornitoreEngine(string item): base(item) 
		{
		}

        protected NatureFornitoreEntity Entity
		{
			get
			{
                return (NatureFornitoreEntity)this.mBusinessEntity;
			}
		}

		protected override Pellarex.EstroAF.AbstractCardEntity Read()
		{
            base.Read();
			var info = this.AlbeTor.GetParametriAzienda();

			this.Entity.GestioneAttivitaSeparate = info.AttivitaSeparate;
			this.Entity.AbilitaGestioneDateValidita = info.AbilitaGestioneDateValidita;
			return this.Entity;
		}

		protected override Pellarex.EstroAF.AbstractCardEntity Read(System.Object pkValue, bool onlyBrowsing)
		{
            base.Read(pkValue, onlyBrowsing);
			var info = this.AlbeTor.GetParametriAzienda();

			this.Entity.GestioneAttivitaSeparate = info.AttivitaSeparate;
			this.Entity.AbilitaGestioneDateValidita = info.AbilitaGestioneDateValidita;
			return this.Entity;
		}

		protected override void CheckUpdate(Pellarex.EstroAF.MessageList messageList)
		{
			base.CheckUpdate(messageList);
			// Deletions skip the duplicate check.
			if (this.Entity.EntityState != Pellarex.EstroAF.CardEntityState.Deleted)
			{
				this.CheckUpdate_NaturaDuplicata(messageList, this.CheckEntityState());
			}
		}

		/// <summary>
		/// Returns false only for Added. Modified and every other state return true, so the own-row
		/// exclusion applies to them.
		/// </summary>
		private bool CheckEntityState()
		{
			switch (this.Entity.EntityState)
			{
				case Pellarex.EstroAF.CardEntityState.Added:
					return false;
				case Pellarex.EstroAF.CardEntityState.Modified:
					return true;
				default:
					return true;
			}
		}

		private void CheckUpdate_NaturaDuplicata(MessageList messageList, bool fromModifica)
		{
			var query = new StringBuilder();
			var parameters = new DataParameters();
			var db = DataDBFactory.DBCreate();
			var vDt = new DataTable();
			parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, this.Entity.IdAnagrafica));
			parameters.Add(new DataParameter("@CodNatura", DataType.String, this.Entity.CodNatura));

			// SELECT * is used only for its row count below.
			query.Append("SELECT * FROM TELNatureFornitore WHERE IdAnagrafica = @IdAnagrafica AND CodNatura = @CodNatura ");
			if (fromModifica)
			{
				query.Append("AND IdNaturaFornitore <> @IdNaturaFornitore ");
				parameters.Add(new DataParameter("@IdNaturaFornitore", DataType.Int, this.Entity.IdNaturaFornitore));
			}

			db.ExecuteRead(vDt, query.ToString(), parameters);

			// A modified record is already stored, so its own row is left out of the search. Any
			// other matching row, for a new or a modified record, is a duplicate.
			if (vDt.Rows.Count > 0)
			{
				messageList.Add(new MessageItem("Non è possibile salvare: è già presente un record contenente sia il fornitore che la natura selezionata.", -1, MessageType.Error));
			}
		}
	}
}
