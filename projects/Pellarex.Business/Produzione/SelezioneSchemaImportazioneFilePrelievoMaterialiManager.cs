/*
 * Handles the dialog that imports a materials-withdrawal file through a chosen import schema,
 * building on the generic schema-selection manager. The file-type combo switches the open-file
 * filter between text, XML and Excel. On "Ok", the server validates the data first. If it reports
 * no messages and the path exists, the file is loaded and a second server call imports the rows.
 * The resulting tables, row lists and messages about items not imported are packed into the dialog
 * result. Other actions go to the base manager.
 */
using System.Collections.Generic;
using System.IO;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Tabelle;

namespace Pellarex.Produzione
{
    public class SelezioneSchemaImportazioneFilePrelievoMaterialiManager : SelezioneSchemaImportazioneFileManager
    {
        protected ModalCommand mServerCommand;

        public SelezioneSchemaImportazioneFilePrelievoMaterialiEntity Entity
        {
            get 
            {
                return (SelezioneSchemaImportazioneFilePrelievoMaterialiEntity)mEntity; 
            }
        }

        public SelezioneSchemaImportazioneFilePrelievoMaterialiManager()
        {

        }
        public ComboControlDescriptor TipoFile { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
            // Value 3 is hidden from the file-type combo at init, so the user cannot pick it.
            TipoFile.HiddenValues.Add(3);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // This check runs only on load, and changing TipoFile later does not unlock the path.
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
                    // Text is the fallback, so any type other than Xml or Xls shows the *.txt
                    // filter.
                    string filtro = "File di Testo (*.txt)|*.txt";
                    if (Entity.TipoFile == TipoEstensioneFileImportazione.Xml)
                    {
                        filtro = "File XML (*.xml)|*.xml";
                    }
                    if(Entity.TipoFile == TipoEstensioneFileImportazione.Xls)
                    {
                        filtro = "File Excel (*.xlsx)|*.xlsx";
                    }
                    PercorsoNomeFile.Filter = filtro;
                    break;
                default:
                    break;
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    ResultEntity response = mServerCommand.ExecuteAction("ControllaDati", Entity);
                    // If the data check fails or the path does not exist nothing is imported and Result stays unset.
                    if (!response.HasMessages && File.Exists(Entity.PercorsoNomeFile))
                    {
                        // Excel content is passed as a BinaryResultEntity built from the path.
                        // Other types are passed as the full text read into TestoFile.
                        if (Entity.TipoFile == TipoEstensioneFileImportazione.Xls)
                        {
                            Entity.BinaryResult = new BinaryResultEntity(Entity.PercorsoNomeFile);
                        }
                        else
                        {
                            Entity.TestoFile = File.ReadAllText(Entity.PercorsoNomeFile);
                        }

                        SelezioneSchemaImportazioneFilePrelievoMaterialiEntity parametriEntity = Entity;
                        response = mServerCommand.ExecuteAction("ImportaArticoli", parametriEntity);
                        // A null import response is skipped in the same way, leaving Result unset.
                        if (response != null)
                        {
                            SelezioneSchemaImportazionePrelievoMaterialiOutput output = new SelezioneSchemaImportazionePrelievoMaterialiOutput();
                            output.RigheSelezionate = response.Data.Get<List<RigaDocumentoSelezioniPrelievoMateriali>>("RigheSelezionate");
                            output.RigheDettagliMovimentazione = response.Data.Get<List<RigaDettaglioMovimentazioneBase>>("RigheDettagliMovimentazione");
                            output.OrdiniProduzione = response.Data.Get<TempTable>("OrdiniProduzione");                            
                            output.TabellaDettagliMovimentazione = response.Data.Get<TempTable>("TabellaDettagliMovimentazione");
                            output.TabellaDettagliMovimentazioneWIP = response.Data.Get<TempTable>("TabellaDettagliMovimentazioneWIP");
                            // The import response's messages become ArticoliNonImportati, so the
                            // caller receives skipped items as data instead of as a failed call.
                            output.ArticoliNonImportati = response.MessageList;
                            Entity.Result = output;
                        }
                    }
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        protected override void SchemaImportazione_BrowserFilter(BrowserFilterArg arg)
        {
            // This replaces the base filter so that only schemas whose TipoFamiglia equals the
            // entity's family are listed.
            arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, Entity.TipoFamiglia));
        }
    }
}
