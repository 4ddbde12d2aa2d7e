/*
 * Builds barcode label print text for a list of articles. "Refresh" runs a stored procedure over
 * an article code range and returns its rows as a temp table. "CMStampaEtichette" then reads the
 * rows selected in that temp table and takes a label template, either stored on the entity or read
 * from disk by barcode type and printer language. It fills the template's tags once per copy of
 * each row and returns the text Base64-encoded under "newFileText". An optional extension DLL may
 * post-process the text, and subclasses can change the procedure, the template lookup and the tag
 * filling through the virtual methods.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    public class StampaEtichetteBarCodeEngine : CategorieArticoliActionViewEngine
    {
        /// <summary>
        /// Extra parameters that LeggiArticoliBarCode appends, one by one, to the Refresh
        /// parameters; the constructor creates the collection empty.
        /// </summary>
        protected DataParameters mParametri;

        protected StampaEtichetteBarCodeEngine(string itemName) : base(itemName)
        {
            mParametri = new DataParameters();
        }

        protected StampaEtichetteBarCodeEntity Entity
        {
            get { return mEntity as StampaEtichetteBarCodeEntity; }
        }

      
        #region Read
        protected override Pellarex.EstroAF.AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.TipoStampaEtichetteBarCode =  Pellarex.Enum.TipoStampaEtichetteBarCode.StampaEtichetteBarCode;

            // Date validity handling follows the company warehouse settings, the calculation date
            // starts at the application date, and each label starts at one copy.
            var parametriAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
            Entity.ConsideraDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            Entity.DataCalcolo = EstroAF.UserContext.Current.DataApplicazione;
            Entity.NumeroCopie = 1;

            return Entity;
        }
        #endregion

        #region Action
        /// <summary>
        /// Dispatcher delle azioni
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            // Action names not listed here fall through and return an empty ResultEntity.
            switch (actionName)
            {
                case "Refresh":
                    LeggiArticoliBarCode(result);
                    break;

                case "CMStampaEtichette":
                    StampaArticoliBarCode(result);
                    break;
                default:
                    break;
            }

            return result;
        }


        /// <summary>
        /// Stampa etichette Barcode
        /// </summary>
        /// <param name="result"></param>
        protected void StampaArticoliBarCode(ResultEntity result)
        {
            string fileTemplateText="";
           
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder command = new StringBuilder();
            DataTable dt = new DataTable();

            //Leggo il Layout del file di stampa
            fileTemplateText = LeggiFileTemplate(Entity.TipoBarCode, Entity.TipoLinguaggioStampante);

            //Leggo le righe dell'entity
            command.Clear();
            // Only rows whose IsSelected is non-zero are printed, read from the temp table behind
            // RigheEtichetteBarCode, which a previous Refresh fills.
            command.AppendFormat("SELECT * FROM {0} WHERE IsSelected <> 0", Entity.RigheEtichetteBarCode.TableName);
            db.ExecuteRead(dt, command.ToString());

            ICustomBarcodeDocumenti customBarCode = null;
            // The extension is optional: when the DLL is absent under ExtensionsPath\Bin,
            // customBarCode stays null and only the standard tags are replaced.
            string path = Path.Combine(ServerSettings.ExtensionsPath, "Bin", "CustomBarcodeDocumenti.DLL");
            if (File.Exists(path))
            {
                customBarCode = (ICustomBarcodeDocumenti)TypeHelper.Create(path, "Pellarex.StampaBarcodeDocumenti");
            }


            // The entity Base64-encodes the finished text before it is returned under key
            // "newFileText"; with no selected rows the encoded text is that of an empty string.
            result.Data.Add("newFileText", Entity.Base64Encode(SetNewFileText(dt.Rows, fileTemplateText, customBarCode)));
        }

        /// <summary>
        /// Concatenates one filled template per copy per row, in row order. Example: row A with
        /// NumeroCopie 2 and row B with 0 give A's label twice and nothing for B; a negative count
        /// also yields nothing.
        /// </summary>
        protected virtual string SetNewFileText(DataRowCollection rows, string fileTemplateText, ICustomBarcodeDocumenti customBarCode)
        {
            string newFileText = "";
            foreach (DataRow riga in rows)
            {
                for (int i = 0; i < DataTableHelper.GetField<int>(riga, "NumeroCopie"); i++)
                {
                    ReplaceTAG(ref newFileText, fileTemplateText, riga, Entity.TipoBarCode);
                    // The custom hook receives the row and the whole text built so far, not only
                    // the newest copy, and its return value replaces that text.
                    if (customBarCode != null)
                    {
                        newFileText = customBarCode.ReplaceCustomTag(riga, newFileText);
                    }
                }
            }
            return newFileText;
        }
        /// <summary>
        /// When the entity does not use file-system labels, the template is its own Etichetta,
        /// decoded by Base64Helper.Decrypt. Otherwise the file is chosen by Entity.TipoBarCode and
        /// named "&lt;type&gt;.&lt;language&gt;", where the language part is the enum value's name
        /// as String.Format prints it.
        /// </summary>
        protected virtual string LeggiFileTemplate(Pellarex.Enum.TipoBarCode tipoBarCode, Pellarex.Enum.TipoLinguaggioStampante linguaggio)
        {
            if(!Entity.UsaEtichettaDaFileSystem) 
            {
                return Base64Helper.Decrypt(Entity.Etichetta);
            }
            else
            {
                switch (Entity.TipoBarCode)
                {
                    case Pellarex.Enum.TipoBarCode.Ean8:
                        // A template under ExtensionsPath\RptUser\BarCode takes precedence over
                        // the standard one under ServerFilesPath\BarCode; if neither exists,
                        // File.ReadAllText throws FileNotFoundException. Each case below repeats
                        // this lookup with its own file prefix.
                        if (File.Exists(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("EAN8.{0}", linguaggio))))
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("EAN8.{0}", linguaggio)));
                        }
                        else
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ServerFilesPath, "BarCode", String.Format("EAN8.{0}", linguaggio)));
                        }

                    case Pellarex.Enum.TipoBarCode.Ean13:
                        if (File.Exists(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("EAN13.{0}", linguaggio))))
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("EAN13.{0}", linguaggio)));
                        }
                        else
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ServerFilesPath, "BarCode", String.Format("EAN13.{0}", linguaggio)));
                        }

                    case Pellarex.Enum.TipoBarCode.BarCode_Code39:
                        if (File.Exists(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("Code39.{0}", linguaggio))))
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("Code39.{0}", linguaggio)));
                        }
                        else
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ServerFilesPath, "BarCode", String.Format("Code39.{0}", linguaggio)));
                        }

                    case Pellarex.Enum.TipoBarCode.Code128:
                        if (File.Exists(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("Code128.{0}", linguaggio))))
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("Code128.{0}", linguaggio)));
                        }
                        else
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ServerFilesPath, "BarCode", String.Format("Code128.{0}", linguaggio)));
                        }

                    case Pellarex.Enum.TipoBarCode.BarCode_DataMatrix:
                        if (File.Exists(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("DataMatrix.{0}", linguaggio))))
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("DataMatrix.{0}", linguaggio)));
                        }
                        else
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ServerFilesPath, "BarCode", String.Format("DataMatrix.{0}", linguaggio)));
                        }

                    case Pellarex.Enum.TipoBarCode.QRCode:
                        if (File.Exists(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("QRCode.{0}", linguaggio))))
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("QRCode.{0}", linguaggio)));
                        }
                        else
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ServerFilesPath, "BarCode", String.Format("QRCode.{0}", linguaggio)));
                        }

                    case Pellarex.Enum.TipoBarCode.Nessuno:
                        if (File.Exists(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("NoBarcode.{0}", linguaggio))))
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("NoBarcode.{0}", linguaggio)));
                        }
                        else
                        {
                            return File.ReadAllText(Path.Combine(ServerSettings.ServerFilesPath, "BarCode", String.Format("NoBarcode.{0}", linguaggio)));
                        }

                    // Barcode types without a case get an empty template.
                    default:
                        return String.Empty;
                }
            }

        }


        /// <summary>
        /// Effettua la sostituzione nel testo delle etichette del template con i dati provenienti dalla riga documentativa
        /// </summary>
        /// <param name="newFileText"></param>
        /// <param name="fileTemplateText"></param>
        /// <param name="riga"></param>
        /// <param name="tipoBarCode"></param>
        protected virtual void ReplaceTAG(ref string newFileText, string fileTemplateText, DataRow riga, Pellarex.Enum.TipoBarCode tipoBarCode)
        {
            // The no-barcode case skips the barcode tag: DecodeTAGBarcode gives an empty tag for
            // Nessuno, and String.Replace throws ArgumentException on an empty old value.
            if (tipoBarCode == Pellarex.Enum.TipoBarCode.Nessuno)
            {
                // Each copy is the template with its tags replaced by the row's right-trimmed
                // values, plus "\n". Both {CodiceCollo} and {BarCodeCollo} receive CodCollo, and
                // the date uses the current culture's short date format. ValoreUnitario is rounded
                // to two decimals with decimal.Round's default to-even rule, so 12.345 prints as
                // 12.34 and 12.355 as 12.36, with the current culture's decimal separator.
                newFileText = newFileText + fileTemplateText.Replace("{CodiceArticolo}", DataTableHelper.GetField<string>(riga, "Articolo").TrimEnd())
                                    .Replace("{Descrizione}", DataTableHelper.GetField<string>(riga, "Descrizione").TrimEnd())
                                    .Replace("{Matricola}", DataTableHelper.GetField<string>(riga, "Matricola").TrimEnd())
                                    .Replace("{Lotto}", DataTableHelper.GetField<string>(riga, "Lotto").TrimEnd())
                                    .Replace("{DataDocumento}", DataTableHelper.GetField<System.DateTime>(riga, "DataDocumento").ToShortDateString().ToString().TrimEnd())
                                    .Replace("{NumeroDocumento}", DataTableHelper.GetField<string>(riga, "NumeroDocumento").TrimEnd())
                                    .Replace("{ValoreUnitario}", decimal.Round(DataTableHelper.GetField<decimal>(riga, "ValoreUnitario"), 2).ToString().TrimEnd())
                                    .Replace("{CodiceCollo}", DataTableHelper.GetField<string>(riga, "CodCollo").TrimEnd())
                                    .Replace("{BarCodeCollo}", DataTableHelper.GetField<string>(riga, "CodCollo").TrimEnd()) + "\n";
            }
            else
            {
                // The row's BarCode value goes wherever the template holds the placeholder text
                // from DecodeTAGBarcode; every occurrence is replaced.
                string destTag = DecodeTAGBarcode(tipoBarCode);
                newFileText = newFileText + fileTemplateText.Replace(destTag, DataTableHelper.GetField<string>(riga, "BarCode").TrimEnd())
                                    .Replace("{CodiceArticolo}", DataTableHelper.GetField<string>(riga, "Articolo").TrimEnd())
                                    .Replace("{Descrizione}", DataTableHelper.GetField<string>(riga, "Descrizione").TrimEnd())
                                    .Replace("{Matricola}", DataTableHelper.GetField<string>(riga, "Matricola").TrimEnd())
                                    .Replace("{Lotto}", DataTableHelper.GetField<string>(riga, "Lotto").TrimEnd())
                                    .Replace("{DataDocumento}", DataTableHelper.GetField<System.DateTime>(riga, "DataDocumento").ToShortDateString().ToString().TrimEnd())
                                    .Replace("{NumeroDocumento}", DataTableHelper.GetField<string>(riga, "NumeroDocumento").TrimEnd())
                                    .Replace("{ValoreUnitario}", decimal.Round(DataTableHelper.GetField<decimal>(riga, "ValoreUnitario"), 2).ToString().TrimEnd())
                                    .Replace("{CodiceCollo}", DataTableHelper.GetField<string>(riga, "CodCollo").TrimEnd())
                                    .Replace("{BarCodeCollo}", DataTableHelper.GetField<string>(riga, "CodCollo").TrimEnd()) + "\n";
            }
        }

        /// <summary>
        /// Maps the barcode type to the literal placeholder text that a template of that type
        /// carries where the barcode value belongs. The choice is made on Entity.TipoBarCode: the
        /// two EAN types use fixed digit strings, the other four barcode types share BCTEXT, and
        /// Nessuno or any other value gives an empty string.
        /// </summary>
        private string DecodeTAGBarcode(Pellarex.Enum.TipoBarCode tipoBarCode)
        {
            switch (Entity.TipoBarCode)
            {
                case Pellarex.Enum.TipoBarCode.Ean8:
                    return "01234565";

                case Pellarex.Enum.TipoBarCode.Ean13:
                    return "0123456789012";

                case Pellarex.Enum.TipoBarCode.BarCode_Code39:
                    return "BCTEXT";

                case Pellarex.Enum.TipoBarCode.Code128:
                    return "BCTEXT";

                case Pellarex.Enum.TipoBarCode.BarCode_DataMatrix:
                    return "BCTEXT";

                case Pellarex.Enum.TipoBarCode.QRCode:
                    return "BCTEXT";

                case Pellarex.Enum.TipoBarCode.Nessuno:
                    return "";

                default:
                    return string.Empty;
            }
        }
        #endregion Action

        #region Refresh Barcode
        /// <summary>
        /// Fills the temp table RigheEtichetteBarCode and adds it to the result. It runs the
        /// procedure named by SPEtichetteBarCode with the entity's Refresh parameters, every
        /// parameter in mParametri and InternalCall set to 0.
        /// </summary>
        protected virtual void LeggiArticoliBarCode(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();
            var dbParameters = Entity.GetDataParameters("Refresh");

            foreach (DataParameter param in mParametri)
            {
                dbParameters.Add(param);
            }

            UtilityGestionaleDataLayer dataLayer = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // CodBetween gets ArticoloDa, ArticoloA and the string length read from the attributes
            // of ArticoloDa, checked against CodArt in MAGAnagraficaArticoli. When it returns
            // items, the first two become @ArticoloDa and @ArticoloA; an empty list adds neither.
            List<string> temp = dataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            if (temp.Count > 0)
            {
                dbParameters.Add(new DataParameter("@ArticoloDa", DataType.String, temp[0]));
                dbParameters.Add(new DataParameter("@ArticoloA", DataType.String, temp[1]));
            }
            dbParameters.Add(new DataParameter("InternalCall", DataType.Int, 0));

            var tempTable = CreateTempTableSP<RigaEtichetteBarCode>("RigheEtichetteBarCode", SPEtichetteBarCode(), dbParameters, "Articolo");
            result.Data.Add(tempTable);
        }

        /// <summary>
        /// Virtual so a subclass can run a different stored procedure with the same parameters.
        /// </summary>
        protected virtual string SPEtichetteBarCode()
        {
            return "MAGEtichetteBarCodeArticoli";
        }
        #endregion Refresh Barcode
    }
}
