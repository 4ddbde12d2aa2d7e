/*
 * Extends the import manager for documents with a checklist descriptor whose read-only and hidden
 * options mirror the entity's OperazioniDocumento. After the data loads, both lists are copied
 * from the entity. When one of four operation flags changes, fresh parameters are built from the
 * entity's current flags and document type. They are passed to Imposta along with the flag that
 * changed, and the outcome is written back through SetOperazioniDocumenti. The read-only list is
 * recopied after every data change, while the hidden list is recopied only on load.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
	public class ImportXMLDocumentiManager : ImportXMLManager
	{
		/// <summary>
		/// Describes the UI checklist. Its ReadonlyValues and HiddenValues are refilled from the
		/// entity, so it must be set before data loads.
		/// </summary>
		public ChecklistControlDescriptor OperazioniDocumento { get; protected set; }

		public new ImportXMLDocumentoEntity Entity
		{
			get
			{
				return (ImportXMLDocumentoEntity)mEntity;
			}
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			ImpostaCampiReadOnly();
			ImpostaVisibilitaOpzioni();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				// Each flag case passes the changed flag so Imposta can tell which option the user
				// toggled.
				case nameof(ImportXMLDocumentoEntity.NumeraDocumento):
					Entity.OperazioniDocumento.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.NumeraDocumento);
					Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
					break;
				case nameof(ImportXMLDocumentoEntity.RegistraDocumento):
					Entity.OperazioniDocumento.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraDocumento);
					Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
					break;
				case nameof(ImportXMLDocumentoEntity.RegistraMagazzino):
					Entity.OperazioniDocumento.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraMagazzino);
					Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
					break;
				case nameof(ImportXMLDocumentoEntity.AggiornaValoriMagazzino):
					Entity.OperazioniDocumento.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.AggiornaValoriMagazzino);
					Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
					break;
				default:
					break;
			}
			// This runs for every property, so a changed flag that locks other options shows up at
			// once.
			ImpostaCampiReadOnly();
		}

		/// <summary>
		/// Takes a snapshot of the entity's current flags and keeps the existing document type.
		/// </summary>
		private OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
		{
			return new OperazioniDocumentiParamEntity
			{
				TipoDocumento = Entity.OperazioniDocumento.TipoDocumento,
				AggiornaValoriMagazzino = Entity.AggiornaValoriMagazzino,
				NumeraDocumento = Entity.NumeraDocumento,
				RegistraDocumento = Entity.RegistraDocumento,
				RegistraMagazzino = Entity.RegistraMagazzino
			};
		}

		/// <summary>
		/// Clears the list before copying, so values no longer read-only are dropped rather than
		/// kept.
		/// </summary>
		private void ImpostaCampiReadOnly()
		{
			OperazioniDocumento.ReadonlyValues.Clear();
			foreach (string v in Entity.OperazioniDocumento.ReadOnlyValues)
			{
				OperazioniDocumento.ReadonlyValues.Add(v);
			}
		}

		private void ImpostaVisibilitaOpzioni()
		{
			OperazioniDocumento.HiddenValues.Clear();
			foreach (string v in Entity.OperazioniDocumento.HiddenValues)
			{
				OperazioniDocumento.HiddenValues.Add(v);
			}
		}
	}
}
