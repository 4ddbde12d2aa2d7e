/*
 * Drives a label-printing action view in which the user picks a label type, the request is
 * validated, and the server renders label text that is sent raw to a local printer. Changing
 * TipoEtichetteBarCode loads that type through AlbeTorCommon and copies it into the entity.
 * OnBeforeAction checks the required settings for Execute and CMStampaEtichette, and OnAction runs
 * StampaEtichette for those same two actions. Printing runs in this order: the client picks a
 * printer, the server action CMStampaEtichette returns the text, the text is decoded, written to a
 * temporary file and printed, then AfterStampaEtichette notifies the server and advances the
 * protocol number.
 */
using Pellarex.Common;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;
using System.IO;

namespace Pellarex.Magazzino {
    public class StampaEtichetteProtocolloManager : Common.CategorieArticoliActionViewManager {

        public StampaEtichetteProtocolloEntity Entity {
            get { return (StampaEtichetteProtocolloEntity)mEntity; }
        }

        public CodeControlDescriptor TipoEtichetteBarCode { get; protected set; }

        public GridControlDescriptor RigheEtichetteBarCode { get; protected set; }

        public override void OnInit() {
            base.OnInit();
            this.mServerCommand = CreateCommand<ActionViewCommand>();
            this.TipoEtichetteBarCode.ViewName = "TipoEtichetteBarCode";
            // The filter runs each time the label-type browser opens, so it reads the current
            // print type at that moment.
            TipoEtichetteBarCode.BrowserFilter = TipoEtichetteBarCode_BrowserFilter;
        }

        protected override void OnDataLoaded() {
            base.OnDataLoaded();
        }

        /// <summary>
        /// Unless the print type is StampaEtichetteBarCodeDocumenti, the label-type browser only
        /// lists entries whose SchemaBarCodeSoloDocumenti and TipoBarCode are both false; for
        /// document printing no filter is added.
        /// </summary>
        private void TipoEtichetteBarCode_BrowserFilter(BrowserFilterArg arg) {
            if (Entity.TipoStampaEtichetteBarCode != TipoStampaEtichetteBarCode.StampaEtichetteBarCodeDocumenti) {
                arg.Filters.Add(new DataParameter("SchemaBarCodeSoloDocumenti", "SchemaBarCodeSoloDocumenti", null, DataType.Boolean, Operator.Equal, false));
                arg.Filters.Add(new DataParameter("TipoBarCode", "TipoBarCode", null, DataType.Boolean, Operator.Equal, false));
            }
        }

        /// <summary>
        /// Returns warnings instead of throwing; for Execute and CMStampaEtichette every unmet
        /// requirement goes into one list, and any other action is handed to the base class.
        /// </summary>
        protected override MessageList OnBeforeAction(string action) {
            MessageList list = new MessageList();
            if (action == "Execute" ||
                action == "CMStampaEtichette") {
                if (string.IsNullOrWhiteSpace(Entity.TipoEtichetteBarCode)) {
                    list.Add(new MessageItem(
                        "Impostare il Tipo Etichette",
                        -1, "TipoEtichetteBarCode", MessageType.Warning));
                }
                // The import schema is required only when barcodes come from a file or from the
                // label type itself.
                if (string.IsNullOrWhiteSpace(Entity.SchemaImportazioneBarCode)) {
                    if (Entity.TipoBarCode == TipoBarCode.BarCode_DaFile ||
                        Entity.TipoBarCode == TipoBarCode.BarCode_DaTipoEtichettaBarCode) {
                        list.Add(new MessageItem(
                            "Impostare lo Schema Importazione BarCode nel Tipo Etichette",
                            -1, "TipoEtichetteBarCode", MessageType.Warning));
                    }
                }
                // A label name is needed only when the label is not taken from the file system,
                // and again only for those two barcode sources.
                if (!Entity.UsaEtichettaDaFileSystem && string.IsNullOrWhiteSpace(Entity.Etichetta)) {
                    if (Entity.TipoBarCode == TipoBarCode.BarCode_DaFile ||
                        Entity.TipoBarCode == TipoBarCode.BarCode_DaTipoEtichettaBarCode) {
                        list.Add(new MessageItem(
                            "Impostare l'Etichetta nel Tipo Etichette",
                            -1, "TipoEtichetteBarCode", MessageType.Warning));
                    }
                }
                // Unlike the other warnings, this one names no field.
                if (Entity.TipoLinguaggioStampante == Enum.TipoLinguaggioStampante.Nessuno) {
                    list.Add(new MessageItem(
                        "Impostare il linguaggio stampante desiderato.", -1,
                        MessageType.Warning));
                }
            } else {
                return base.OnBeforeAction(action);
            }
            return list;
        }

        protected override void OnAction(string action) {
            // Any other action is ignored here and does not reach the base class.
            if (action == "Execute" || action == "CMStampaEtichette") {
                StampaEtichette();
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e) {
            base.OnDataChanged(e);
            // A selected code is looked up and copied into the entity; a cleared code passes a
            // new, empty TipoEtichettaBarCode instead, and in both cases the out value replaces
            // schemaImportazioneEDI.
            if (e.Property == "TipoEtichetteBarCode") {
                TipoEtichettaBarCode tipoEtichetta = new TipoEtichettaBarCode();
                if (!string.IsNullOrWhiteSpace(Entity.TipoEtichetteBarCode)) {
                    tipoEtichetta = AlbeTorCommon.GetTipoEtichetteBarCode(
                        mServerCommand.AlbeTor,
                        Entity.TipoEtichetteBarCode);
                    // A lookup that returns null or an invalid result leaves the entity and
                    // schemaImportazioneEDI unchanged.
                    if (tipoEtichetta != null && tipoEtichetta.IsValid) {
                        Entity.SetTipoEtichettaBarCode(tipoEtichetta, out schemaImportazioneEDI);
                    }
                }
                else {
                    schemaImportazioneEDI = new Common.SchemaImportazioneFile();
                    Entity.SetTipoEtichettaBarCode(tipoEtichetta, out schemaImportazioneEDI);
                }
            }
        }
        protected virtual void StampaEtichette() {
            // The client chooses the printer; a null or blank answer stops here without any server
            // call and without advancing the protocol number.
            string Stampante = ClientCommand.CustomCommand<string>("StampaEtichette");
            if (!string.IsNullOrWhiteSpace(Stampante)) {
                // The server returns the label text in the action result's Data under the key
                // newFileText, in the form that Base64Decode undoes on the next line.
                string newFileText = mServerCommand.ExecuteAction("CMStampaEtichette", Entity).Data.Get<string>("newFileText");
                newFileText = Entity.Base64Decode(newFileText);
                string TempFile = TempFileHelper.GetTempFileName(".txt");
                // RawPrinterHelper takes a file path, so the text goes through a temporary .txt
                // file that is deleted after sending.
                File.WriteAllText(TempFile, newFileText);
                Common.RawPrinterHelper.SendFileToPrinter(Stampante, TempFile);
                File.Delete(TempFile);
                // Runs only after a printer was chosen and the file was sent.
                AfterStampaEtichette();
            }
        }
        /// <summary>
        /// Tells the server the print is done, then raises the local protocol number by one, for
        /// example from 41 to 42.
        /// </summary>
        protected virtual void AfterStampaEtichette() {
            mServerCommand.ExecuteAction("CMAfterStampaEtichette", Entity);
            Entity.NumeroProtocollo = Entity.NumeroProtocollo + 1;
        }
        /// <summary>
        /// Created in OnInit; used for the label-type lookup and for both print actions.
        /// </summary>
        protected ActionViewCommand mServerCommand;
        /// <summary>
        /// Receives the import schema returned by SetTipoEtichettaBarCode each time the label type
        /// changes.
        /// </summary>
        Common.SchemaImportazioneFile schemaImportazioneEDI;
    }
}
