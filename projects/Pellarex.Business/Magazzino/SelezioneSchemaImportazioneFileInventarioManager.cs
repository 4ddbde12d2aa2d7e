/*
 * Specialises schema-based file import for inventories. Value 3 is removed from the file-type
 * combo. The file picker becomes read-only when the entity already carries file text. The picker's
 * extension filter follows the chosen file type. The schema browser is narrowed to the entity's
 * TipoFamiglia only, replacing the base filter.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace  Pellarex.Magazzino
{
	public class SelezioneSchemaImportazioneFileInventarioManager : SelezioneSchemaImportazioneFileManager
	{
		protected ModalCommand mServerCommand;
        /// <summary>
        /// Hides the base Entity property with a typed view of the same underlying mEntity.
        /// </summary>
        public new SelezioneSchemaImportazioneFileEntity Entity { get { return (SelezioneSchemaImportazioneFileEntity)mEntity; } }

        #region Fields
        public ComboControlDescriptor TipoFile { get; protected set; }

        #endregion

        public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<ModalCommand>();
			// Hides the value 3 from the selectable file types.
			TipoFile.HiddenValues.Add(3);

		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
            // When TestoFile already holds non-blank text, the path cannot be changed.
            if (!string.IsNullOrWhiteSpace(Entity.TestoFile))
            {
                PercorsoNomeFile.IsReadOnly = true;
            }
        }

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
                case "TipoFile":
                    // Text files are the default. Xml switches the filter to .xml, and Xls
                    // switches it to .xlsx. Any other type keeps the .txt filter.
                    string filtro="File di Testo (*.txt)|*.txt";
                    if(Entity.TipoFile== TipoEstensioneFileImportazione.Xml)
                    {
                        filtro = "File XML (*.xml)|*.xml";
                    }
                    if (Entity.TipoFile == TipoEstensioneFileImportazione.Xls)
                    {
                        filtro = "File Excel (*.xlsx)|*.xlsx";
                    }
                    PercorsoNomeFile.Filter = filtro;
                    break;
			}
		}

		/// <summary>
		/// This override replaces the base filter with just the TipoFamiglia condition on
		/// STDSchemiImportazioneFileTeste.
		/// </summary>
		protected override void SchemaImportazione_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, Entity.TipoFamiglia));
        }
	}
}
