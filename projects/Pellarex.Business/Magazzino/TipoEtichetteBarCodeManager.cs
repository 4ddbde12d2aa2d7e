/*
 * Drives the edit form for a barcode label type. On init it creates a card command and limits the
 * schema picker to schemas of the current barcode type. After load, and whenever the barcode type
 * changes, the schema field is made read-only for five barcode types. A type change also clears
 * the chosen schema and its documents-only flag. Picking a schema copies that flag from the schema
 * read through the server command. The label text lives in Etichetta while editing: it is filled
 * from EtichettaBase64 via Base64Helper.Decrypt on load and written back via Encrypt just before
 * Save.
 */
using System;
using Pellarex;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Magazzino
{
    public class TipoEtichetteBarCodeManager : UIManagerBase
    {

        protected CardCommand mServerCommand;
        public TipoEtichetteBarCodeEntity Entity { get { return mEntity as TipoEtichetteBarCodeEntity; } }

        public TipoEtichetteBarCodeManager()
        {
            
        }
        
        public CodeControlDescriptor SchemaImportazioneBarCode { get; protected set; }
        public TextControlDescriptor Etichetta { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();
            // The command must exist before OnDataChanged handles a schema change, because its
            // AlbeTor is passed to the schema lookup.
            mServerCommand = CreateCommand<CardCommand>();

            SchemaImportazioneBarCode.ViewName = "SchemiImportazioneBarCode";
            // The filter is built each time the browser asks for it, so it uses the barcode type
            // current at that moment, not the one at init.
            SchemaImportazioneBarCode.BrowserFilter = SchemaImportazioneBarCode_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            // This five-type list is repeated in OnDataChanged; changing one copy without the
            // other makes loaded and edited records behave differently.
            SchemaImportazioneBarCode.IsReadOnly = Entity.TipoBarCode == TipoBarCode.EANElettricPalletNormale ||
                                                       Entity.TipoBarCode == TipoBarCode.EANElettricPalletOmogeneo ||
                                                       Entity.TipoBarCode == TipoBarCode.Drug ||
                                                       Entity.TipoBarCode == TipoBarCode.Normale ||
                                                       Entity.TipoBarCode == TipoBarCode.Qualifica;
            Etichetta.IsReadOnly = Entity.UsaEtichettaDaFileSystem;

            // An empty or whitespace EtichettaBase64 skips decoding and leaves Etichetta as
            // loaded.
            if (!string.IsNullOrWhiteSpace(Entity.EtichettaBase64))
            {
                Entity.Etichetta = Base64Helper.Decrypt(Entity.EtichettaBase64);
            }
        }
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList ret = base.OnBeforeAction(action);
            if (action == "Save")
            {
                // Runs for every Save after the base check, whatever messages it returned, so the
                // stored copy always matches the edited text.
                Entity.EtichettaBase64 = Base64Helper.Encrypt(Entity.Etichetta);
            }
            return ret;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(Entity.TipoBarCode):
                    SchemaImportazioneBarCode.IsReadOnly = Entity.TipoBarCode == TipoBarCode.EANElettricPalletNormale ||
                                                           Entity.TipoBarCode == TipoBarCode.EANElettricPalletOmogeneo ||
                                                           Entity.TipoBarCode == TipoBarCode.Drug ||
                                                           Entity.TipoBarCode == TipoBarCode.Normale ||
                                                           Entity.TipoBarCode == TipoBarCode.Qualifica;
                    // Schemas are filtered by barcode type, so a type change drops the old schema
                    // and resets its dependent flag to keep the two consistent.
                    Entity.SchemaImportazioneBarCode = "";
                    Entity.SchemaBarCodeSoloDocumenti = false;
                    break;
                case nameof(Entity.SchemaImportazioneBarCode):
                    if (!string.IsNullOrWhiteSpace(Entity.SchemaImportazioneBarCode))
                    {
                        SchemaImportazioneFile sc = Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(mServerCommand.AlbeTor, Entity.SchemaImportazioneBarCode);
                        Entity.SchemaBarCodeSoloDocumenti = sc.SchemaBarCodeSoloDocumenti;
                    }
                    else
                    {
                        Entity.SchemaBarCodeSoloDocumenti = false;
                    }
                    break;
                case nameof(Entity.UsaEtichettaDaFileSystem):
                    Etichetta.IsReadOnly = Entity.UsaEtichettaDaFileSystem;
                    break;
                    
            }
        }

        
        private void SchemaImportazioneBarCode_BrowserFilter(BrowserFilterArg arg)
        {
            // Adds an integer equality filter on the TipoBarCode column; for example, if the
            // entity's type casts to 3, only schemas with TipoBarCode = 3 are listed.
            arg.Filters.Add(new DataParameter(nameof(Entity.TipoBarCode),nameof(Entity.TipoBarCode),null,DataType.Int, Operator.Equal, (int)Entity.TipoBarCode));
        }

    }
}
