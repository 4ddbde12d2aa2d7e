/*
 * Imports a consolidated balance file. The Importa action reads the uploaded bytes and stages the
 * parsed rows in a temporary table. It returns the data layer's result, tagged with the company,
 * period and currency of the first imported row. Importa needs BinaryResult, PercorsoNomeFile,
 * Periodo, Azienda, Divisa and SchemaImportazione already set on the entity.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class SelezioneBilancioConsolidatiEngine : ModalEngineBase
    {
        /// <summary>
        /// Costruttore di default
        /// </summary>
        /// <param name="itemName">Nome del servizio</param>
        protected SelezioneBilancioConsolidatiEngine(string itemName) : base(itemName)
        {
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            return base.Read(param);
        }

        protected SelezioneBilancioConsolidatiEntity Entity
        {
            get { return mEntity as SelezioneBilancioConsolidatiEntity; }
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);

            ControllaDati(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            // The base action runs first, but the next line replaces its return value, so the
            // caller sees only what this switch produces.
            result = base.Action(actionName);

            result = new ResultEntity();

            switch (actionName)
            {
                case "ControllaDati":
                    ControllaDati(result.MessageList);
                    break;
                case "Importa":
                    var stream = new MemoryStream(Entity.BinaryResult.Bytes);

                    var provider = CreateDataLayer<ConsolidatiDataLayer>("ConsolidatiDataLayer");

                    var sbCommand = new StringBuilder();
                    // SELECT INTO with where 0=1 creates the temporary table with these column
                    // names and types but no rows. TempTablePlaceHolder takes the place of the
                    // table name in the INTO clause.
                    sbCommand.AppendFormat(@"Select NomeFile = Convert(varchar(1000),REPLICATE(1000, '')), 
            NomeFoglio = Convert(varchar(1000),REPLICATE(1000, '')), IdRigaScrittura = convert(int,0), 
            NomeFoglioFile = Convert(varchar(1000),REPLICATE(2000, '')),
            CodPeriodo = Convert(varchar(20),REPLICATE(20, '')), CodAzienda = Convert(varchar(20),REPLICATE(20, '')), 
            CodDivisa = Convert(varchar(20),REPLICATE(4, '')),
            CodConto = Convert(varchar(20),REPLICATE(20, '')), Importo=Convert(money,0), 
            Intercompany=Convert(bit,0), CodAziendaControparte = Convert(varchar(20),REPLICATE(20, '')) 
            INTO {0} where 0=1 ", TempTablePlaceHolder);

                    var tempExcelTable = CreateTempTable<RigaTempImportazione>("RigheExcel", sbCommand.ToString()); //crea una tabella che alla fine del metodo verrà droppata

                    // Only the bare file name reaches the data layer, so a path ending in
                    // \Bilanci\bil.xlsx passes bil.xlsx. First takes the first result and throws
                    // if the call returns none.
                    var fileResult = provider.GetFileDaImportare(stream, new FileInfo(Entity.PercorsoNomeFile).Name, tempExcelTable, Entity.Periodo, Entity.Azienda, Entity.Divisa, Entity.SchemaImportazione).First();

                    // The header values are copied from the first imported row only when at least
                    // one row was imported; otherwise the result is returned without them.
                    if (fileResult.RigheImportate.Count > 0)
                    {
                        fileResult.Data.Add("Azienda", fileResult.RigheImportate.Cast<Common.RigaScritturaConsolidatiImportata>().First().Azienda);
                        fileResult.Data.Add("Periodo", fileResult.RigheImportate.Cast<Common.RigaScritturaConsolidatiImportata>().First().Periodo);
                        fileResult.Data.Add("Divisa", fileResult.RigheImportate.Cast<Common.RigaScritturaConsolidatiImportata>().First().Divisa);
                    }

                    result = fileResult;
                    return result;
            }
            // An unknown action name, or ControllaDati, returns the fresh result with only the
            // messages this switch added.
            return result;
        }

        private void ControllaDati(MessageList messageList)
        {
        }
    }
}
