/*
 * Manages a purchase return document on the client and adds one action that opens the importer on
 * supplier orders. That action is offered only when the base allows it, the Acquisti module is
 * licensed and the record is new or modified.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
	public class DocumentoResoAcquistiManager : DocumentoResoOperativoManager
	{
		public DocumentoResoAcquistiManager()
			: base()
		{ }

		public DocumentoResoAcquistiEntity Entity {
			get { return (DocumentoResoAcquistiEntity)mEntity; }
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);

			// Base handling has already run, so this only adds the importer launch for one action
			// name.
			if (action == "ImportatoreOrdiniFornitori")
				ApriImportatore("ImportatorePerRitiriFornitore", TipologiaDocumento.OrdineAFornitore, null);
		}

		protected override bool OnAllowAction(string action)
		{
			if (action == "ImportatoreOrdiniFornitori")
			{
				return base.OnAllowAction(action) && 
					LicenseHelper.IsEnabled(ModuliGestionali.Acquisti) &&
					(Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified);
			}
			return base.OnAllowAction(action);
		}
	}
}
