/*
 * Handles the two actions of the point-of-sale line details window. "VerificaBarCode" resolves a
 * variant barcode for the article into its five variant values. "ControllaEsistenzaDettagli"
 * checks that the lot or serial number and each variant value entered exist for the article. Found
 * ids are returned keyed by name, and an error message is returned for each missing item. Within
 * one check, the lot or serial query and every variant query share a single DataParameters set and
 * database object, so @Articolo is added once and reused.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Data;

namespace Pellarex.Magazzino
{
    public class PuntoVenditaRigaDettagliEngine : CodeWindowEngineBase
    {
        #region Constructor
        protected PuntoVenditaRigaDettagliEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        public PuntoVenditaRigaDettagliEntity Entity
        {
            get { return mEntity as PuntoVenditaRigaDettagliEntity; }
        }
        #endregion

        #region Overrides
        protected override AbstractCodeWindowEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "ControllaEsistenzaDettagli":
                    return ControllaEsistenzaDettagli();

                case "VerificaBarCode":
                    return VerificaBarCode();

                default:
                    // Unknown action names return an empty result.
                    return result;

            }
        }
        #endregion

        #region Method
        
        private ResultEntity VerificaBarCode()
        {
            var result = new ResultEntity();

            // The lookup is made for the article and the barcode currently on the entity.
            var bcVarResult = Pellarex.Common.AlbeTorCommon.GetBarCodeVarianteResult(AlbeTor, Entity.Articolo, Entity.BarCodeVariante);

            if (bcVarResult.IsValid)
            {
                // When the barcode is valid, all five variant slots are returned under Variante1
                // to Variante5. Otherwise no data comes back, only an error.
                result.Data.Add("Variante1", bcVarResult.Variante1);
                result.Data.Add("Variante2", bcVarResult.Variante2);
                result.Data.Add("Variante3", bcVarResult.Variante3);
                result.Data.Add("Variante4", bcVarResult.Variante4);
                result.Data.Add("Variante5", bcVarResult.Variante5);
            }
            else
            {
                result.MessageList.Add(new MessageItem("BarCode non trovato.", -1, MessageType.Error));
            }
            
            return result;
        }

        private ResultEntity ControllaEsistenzaDettagli()
        {
            var result = new ResultEntity();
            var updateTestata = new StringBuilder();
            var parameters = new DataParameters();
            var db = DataDBFactory.DBCreate();

            // @Articolo is added once and used by the lot or serial query and by every variant
            // query in ControllaEsistenzaVarianti.
            parameters.Add(new DataParameter("@Articolo", DataType.String, Entity.Articolo)); 


            //Articolo gestito a lotti o a matricole
            if (Entity.GestitoLotti || Entity.GestitoMatricole)
            {
                // When an article has both flags set, only the lot is checked, because the serial
                // branch is an else.
                if (Entity.GestitoLotti)
                {
                    parameters.Add(new DataParameter("@Lotto", DataType.String, Entity.Lotto));

                    updateTestata.Append("SELECT IdLotto FROM MAGAnagraficaLotti ");
                    updateTestata.Append("WHERE CodLotto = @Lotto ");
                }
                else if (Entity.GestitoMatricole)
                {
                    parameters.Add(new DataParameter("@Matricola", DataType.String, Entity.Matricola));

                    updateTestata.Append("SELECT IdMatricola FROM MAGAnagraficaMatricole ");
                    updateTestata.Append("WHERE CodMatricola = @Matricola ");
                }

                // This clause is appended after either branch, so the query always matches both
                // the entered code and the article.
                updateTestata.Append("AND CodArt = @Articolo ");

                DataTable dtbl = new DataTable();

                db.ExecuteRead(dtbl, updateTestata.ToString(), parameters);

                // If several rows match, only the first row's id is returned.
                if (dtbl.Rows.Count > 0)
                {
                    if (Entity.GestitoLotti)
                        result.Data.Add("IdLotto", dtbl.Rows[0].GetField<int>("IdLotto"));

                    else if (Entity.GestitoMatricole)
                        result.Data.Add("IdMatricola", dtbl.Rows[0].GetField<int>("IdMatricola"));
                }
                else
                {
                    // Here the lot or serial was not found for the article, and an error is
                    // returned with no id.
                    result.MessageList.Add(new MessageItem("Dettaglio non esistente.", -1, MessageType.Error));
                }
            }
            
            //Articolo legato a varianti
            if (Entity.GestitoVarianti)
            {
                // The variant check runs regardless of the lot or serial outcome, so one result
                // can hold ids and errors from both. Only indexes 0 to 4 map to a value: with
                // NumeroVarianti = 3, Variante1 to Variante3 are checked, and any index of 5 or
                // more checks nothing.
                for (int i = 0; i < Entity.NumeroVarianti; i++)
                {
                    if( i == 0)
                        ControllaEsistenzaVarianti(result, parameters, db, i, Entity.Variante1);

                    if( i == 1)
                        ControllaEsistenzaVarianti(result, parameters, db, i, Entity.Variante2);

                    if( i == 2)
                        ControllaEsistenzaVarianti(result, parameters, db, i, Entity.Variante3);

                    if( i == 3)
                        ControllaEsistenzaVarianti(result, parameters, db, i, Entity.Variante4);

                    if( i == 4)
                        ControllaEsistenzaVarianti(result, parameters, db, i, Entity.Variante5);
                }
            }
            

            return result;
        }

        /// <summary>
        /// Checks that one variant value exists for the article and writes either its id or an
        /// error into the shared result. numeroVariante is zero-based.
        /// </summary>
        private void ControllaEsistenzaVarianti( ResultEntity result, DataParameters parameters, DataDB db, int numeroVariante, string valore)
        {
            var updateTestata = new StringBuilder();

            // The first call adds the variant parameter, and later calls in the same loop
            // overwrite its value instead of adding it again.
            if (!parameters.Contains("Variante"))
            {
                parameters.Add(new DataParameter("@Variante", DataType.String, valore));
            }
            else
            {
                parameters["Variante"].Value = valore;
            }

            updateTestata.Append("SELECT IdVariante FROM MAGArticoliVarianti AV ");
            // The join column is chosen by index: numeroVariante 0 gives CodCategoriaVariante1 and
            // 4 gives CodCategoriaVariante5. It is built from an integer, so the column names form
            // a fixed set.
            updateTestata.AppendFormat("INNER JOIN MAGVariantiTeste VT ON AV.{0} = VT.CodCategoriaVariante ", "CodCategoriaVariante" + (numeroVariante + 1).ToString());
            updateTestata.Append("INNER JOIN MAGVariantiRighe VR ON VT.CodCategoriaVariante = VR.CodCategoriaVariante ");
            // The entered value is matched against the variant row description, not a code, within
            // the article's category for that slot.
            updateTestata.Append("WHERE VR.Descrizione = @Variante AND CodArt = @Articolo ");

            DataTable dtbl = new DataTable();
            db.ExecuteRead(dtbl, updateTestata.ToString(), parameters);

            // The key is one-based. Index 2 stores "IdVariante3" on success and otherwise adds the
            // message "Dettaglio Variante3 non esistente.".
            if (dtbl.Rows.Count > 0)
                result.Data.Add("IdVariante" + (numeroVariante + 1).ToString(), dtbl.Rows[0].GetField<int>("IdVariante"));
            else
                result.MessageList.Add(new MessageItem("Dettaglio Variante" + (numeroVariante + 1).ToString() + " non esistente.", -1, MessageType.Error));

        }
        #endregion
    }
}
