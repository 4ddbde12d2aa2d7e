/*
 * Prints protocol-number labels that use no data rows: the template is filled from the entity's
 * protocol number, calculation date and text, repeated NumeroCopie times, and returned
 * Base64-encoded under "newFileText". Read loads the last issued number from
 * MAGNumerazioniProtocollo and proposes the next one. After printing, the "CMAfterStampaEtichette"
 * action writes the printed number back, so the stored counter advances only once that second
 * action is sent.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.IO;
using System.Text;

namespace Pellarex.Magazzino
{
    public class StampaEtichetteProtocolloEngine : ActionViewEngineBase
    {
        protected DataParameters mParametri;

        protected StampaEtichetteProtocolloEngine(string itemName) : base(itemName)
        {
            mParametri = new DataParameters();
        }

        protected StampaEtichetteProtocolloEntity Entity
        {
            get { return mEntity as StampaEtichetteProtocolloEntity; }
        }
      
        #region Read
        protected override Pellarex.EstroAF.AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.TipoStampaEtichetteBarCode =  Pellarex.Enum.TipoStampaEtichetteBarCode.StampaEtichetteBarCode;
            Entity.DataCalcolo = EstroAF.UserContext.Current.DataApplicazione;
            Entity.NumeroCopie = 1;

            Entity.UltimoNumero = GetUltimoNumeroProtocollo();
            // The proposal is the last number plus one, so with no counter row the first proposed
            // number is 1.
            Entity.NumeroProtocollo = Entity.UltimoNumero + 1;

            return Entity;
        }


        /// <summary>
        /// Legge l'ultimo numero di protocollo emesso
        /// </summary>
        /// <returns></returns>
        protected virtual int GetUltimoNumeroProtocollo()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder command = new StringBuilder();
            DataTable dt = new DataTable();

            command.Clear();
            // The counter lives in the row with IDNumerazione 1; if that row is missing the method
            // returns 0.
            command.Append("SELECT * FROM MAGNumerazioniProtocollo WHERE IDNumerazione = 1");
            db.ExecuteRead(dt, command.ToString());

            int response = 0;
            if(dt.Rows.Count > 0)
            {
                response = DataTableHelper.GetField<int>(dt.Rows[0], "UltimoNumero");
            }

            return response;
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
            // Action names not listed here return an empty ResultEntity.
            switch (actionName)
            {
                case "CMStampaEtichette":
                    StampaArticoliBarCode(result);
                    break;

                case "CMAfterStampaEtichette":
                    AfterStampaEtichette(result);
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

            //Leggo il Layout del file di stampa
            fileTemplateText = LeggiFileTemplate(Entity.TipoBarCode, Entity.TipoLinguaggioStampante);

            ICustomBarcodeDocumenti customBarCode = null;
            string path = Path.Combine(ServerSettings.ExtensionsPath, "Bin", "CustomBarcodeDocumenti.DLL");
            if (File.Exists(path))
            {
                customBarCode = (ICustomBarcodeDocumenti)TypeHelper.Create(path, "Pellarex.StampaBarcodeDocumenti");
            }


            result.Data.Add("newFileText", Entity.Base64Encode(SetNewFileText(fileTemplateText, customBarCode)));
        }


        /// <summary>
        /// Dopo la stampa delle etichette con protocollo effettua l'aggiornamento del valore dell'ultimo numero emesso
        /// </summary>
        /// <param name="result"></param>
        protected void AfterStampaEtichette(ResultEntity result)
        {
            // The counter only moves forward, checked against the value read when the entity was
            // loaded and against the value stored at update time: with 40 stored, printing 38 leaves 40. If row 1 does not exist, the UPDATE
            // changes nothing and no row is created.
            if (Entity.NumeroProtocollo > Entity.UltimoNumero)
            {
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder command = new StringBuilder();

                command.Clear();
                command.Append("UPDATE MAGNumerazioniProtocollo SET UltimoNumero = @NumeroProtocollo WHERE IDNumerazione = 1 AND (UltimoNumero IS NULL OR UltimoNumero < @NumeroProtocollo)");
                db.ExecuteCommand(command.ToString(), new DataParameter("NumeroProtocollo", DataType.Int, Entity.NumeroProtocollo));
            }
        }

        /// <summary>
        /// Appends the same filled template NumeroCopie times, so every copy carries the same
        /// protocol number; zero or a negative count yields an empty string. Example: NumeroCopie 3
        /// with NumeroProtocollo 41 gives three identical labels numbered 41.
        /// </summary>
        protected virtual string SetNewFileText(string fileTemplateText, ICustomBarcodeDocumenti customBarCode)
        {
            string newFileText = "";
            for (int i = 0; i < Entity.NumeroCopie; i++)
            {
                ReplaceTAG(ref newFileText, fileTemplateText, Entity.TipoBarCode);
            }
            return newFileText;
        }
        /// <summary>
        /// Only the no-barcode type has a file-system template, NoBarcode.&lt;language&gt;, looked
        /// up first under ExtensionsPath\RptUser\BarCode and then under ServerFilesPath\BarCode;
        /// any other type gets an empty template. When file-system labels are off, the entity's
        /// Etichetta, decoded by Base64Helper.Decrypt, is used instead.
        /// </summary>
        protected virtual string LeggiFileTemplate(Pellarex.Enum.TipoBarCode tipoBarCode, Pellarex.Enum.TipoLinguaggioStampante linguaggio)
        {
            if(!Entity.UsaEtichettaDaFileSystem) 
            {
                return Base64Helper.Decrypt(Entity.Etichetta);
            }
            else
            {
                if (Entity.TipoBarCode == Pellarex.Enum.TipoBarCode.Nessuno)
                {
                    if (File.Exists(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("NoBarcode.{0}", linguaggio))))
                    {
                        return File.ReadAllText(Path.Combine(ServerSettings.ExtensionsPath, "RptUser", "BarCode", String.Format("NoBarcode.{0}", linguaggio)));
                    }
                    else
                    {
                        return File.ReadAllText(Path.Combine(ServerSettings.ServerFilesPath, "BarCode", String.Format("NoBarcode.{0}", linguaggio)));
                    }
                }
                else
                {
                    return String.Empty;
                }
            }
        }


        /// <summary>
        /// Effettua la sostituzione nel testo delle etichette del template con i dati provenienti dalla riga documentativa
        /// </summary>
        /// <param name="newFileText"></param>
        /// <param name="fileTemplateText"></param>
        /// <param name="tipoBarCode"></param>
        private void ReplaceTAG(ref string newFileText, string fileTemplateText, Pellarex.Enum.TipoBarCode tipoBarCode)
        {
            // Nothing is appended for any type other than Nessuno, whatever the template, so the
            // print text is then empty.
            if (tipoBarCode == Pellarex.Enum.TipoBarCode.Nessuno)
            {
                string data = "";
                // A null calculation date leaves {DataElaborazione} empty. Otherwise the date is
                // written as day/month/year without zero padding, so day 5 of month 3 prints as
                // 5/3/ followed by the year.
                if(!DBHelper.IsNullDate(Entity.DataCalcolo)) 
                {
                    data = Entity.DataCalcolo.Day.ToString() + "/" + Entity.DataCalcolo.Month.ToString() + "/" + Entity.DataCalcolo.Year.ToString();
                }

                // String.Replace with a null new value removes the tag, so a missing Testo prints
                // nothing in its place.
                newFileText = newFileText + fileTemplateText.Replace("{NumeroProtocollo}", Entity.NumeroProtocollo.ToString())
                                    .Replace("{DataElaborazione}", data)
                                    .Replace("{Testo}", Entity.Testo) + "\n";
            }
        }
        #endregion Action
    }
}
