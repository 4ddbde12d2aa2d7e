/*
 * Assigns a new document-class category its primary key by reading one past the highest
 * IdCategoria in DMSCategorie. This happens once when a blank entity is read for insertion, and
 * again on the save connection when an added entity is written, so the key shown before saving may
 * differ from the one stored.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
	public class CategorieClassiDocumentaliEngine : CardEngineBase
	{
		// Constructors
		//******************************************************************************
		protected CategorieClassiDocumentaliEngine(string item) : base(item) { }

		protected override AbstractCardEntity Read()
		{
			base.Read();

			// Fills the proposed key on a fresh entity through a separate connection made by
			// DataDBFactory.
			Entity.IdCategoria = ProssimoIdCategoria();

			return Entity;
		}

		// Protected methods
		//******************************************************************************
		protected CategorieClassiDocumentaliEntity Entity { get { return (CategorieClassiDocumentaliEntity)mBusinessEntity; } }

		protected override void Update(DataDB db)
		{
			if (Entity.EntityState == CardEntityState.Added)
			{
				// The key is read again on the db used by the save, because the value proposed at
				// Read may be out of date by now. PropagatePrimaryKey runs only after the final
				// key is set.
				Entity.IdCategoria = ProssimoIdCategoria(db);
				PropagatePrimaryKey();
			}

			base.Update(db);
		}

		// Private methods
		//******************************************************************************
		private int ProssimoIdCategoria()
		{
			DataDB dB = DataDBFactory.DBCreate();
			return ProssimoIdCategoria(dB);
		}

		private int ProssimoIdCategoria(DataDB db)
		{
			const string sql = "SELECT MAX(IdCategoria) + 1 AS IdLibera FROM DMSCategorie";
			return db.ExecuteScalar<int>(sql, (DataParameters)null);
		}

	}
}
