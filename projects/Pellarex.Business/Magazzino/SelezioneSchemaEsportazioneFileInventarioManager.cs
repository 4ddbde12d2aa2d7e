/*
 * Lets the user pick an export schema and a destination .xlsx file for inventory data, building on
 * the shared Excel export manager. The schema browser is limited to schemas that match the
 * entity's TipoFamiglia and the Xls file type. The file path control, inherited from the base,
 * opens a save dialog rather than an open dialog.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.Magazzino
{
	public class SelezioneSchemaEsportazioneFileInventarioManager : Pellarex.Common.EsportazioneXlsManager
	{
		protected ModalCommand mServerCommand;

		public new SelezioneSchemaEsportazioneFileInventarioEntity Entity
		{
			get { return (SelezioneSchemaEsportazioneFileInventarioEntity)mEntity; }
		}

		public CodeControlDescriptor SchemaImportazione { get; protected set; }
		public override void OnInit()
		{
			// Base initialisation runs first, because PercorsoNomeFile is used below and comes
			// from the base class.
			base.OnInit();
			mServerCommand = CreateCommand<ModalCommand>();



			SchemaImportazione.ViewName = "SchemiImportazioneFile";
			SchemaImportazione.BrowserFilter = SchemaImportazione_BrowserFilter;
			PercorsoNomeFile.Filter = "File Excel (*.xlsx)|*.xlsx";
			PercorsoNomeFile.DialogType = DialogType.SaveFile;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
		}
		/// <summary>
		/// Filters on the STDSchemiImportazioneFileTeste table. Entity.TipoFamiglia is read each
		/// time the browser opens, so it reflects the current entity.
		/// </summary>
		protected void SchemaImportazione_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, Entity.TipoFamiglia));
            arg.Filters.Add(new DataParameter("TipoFile", "TipoFile", "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, TipoEstensioneFileImportazione.Xls));
        }

	}
}
