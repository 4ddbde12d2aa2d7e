/*
 * Shows the delivery dates and quantities for one product as widget rows. The ReadData action
 * calls the PASProdottoDateConsegna stored procedure with the product and detail flag. For each
 * returned row it adds a date row, formatted with the current user's format info, and a quantity
 * row. Other actions go to the base ExecuteAction. GetDetailParameters builds the parameters for
 * the detail item.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System.Data;
using Pellarex;
using Pellarex.Operativi;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Il widget permette di vedere la lista delle date di consegna per un prodotto
    /// </summary>
    public class ProdottoDateConsegnaEngine : WidgetEngineBase
    {
        /// <summary>
        /// Costruttore del Engine
        /// </summary>
        /// <param name="itemName">nome dell'item</param>
        protected ProdottoDateConsegnaEngine(string itemName)
            : base(itemName)
        {
        }


        /// <summary>
        /// Restituisce l'entity su cui l'engine ha effettuato il caricamento dei dati.
        /// </summary>
        protected ProdottoDateConsegnaEntity Entity
        {
            get
            {
                // A direct cast: a different entity type throws InvalidCastException.
                return (ProdottoDateConsegnaEntity)mEntity;
            }
        }


        /// <summary>
        /// Azioni del Widget
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        protected override ResultEntity Action(string actionName)
        {
            if (actionName == "ReadData")
            {
                //Caricamento dei dati
                ResultEntity result = new ResultEntity();

                DataParameters dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@Prodotto", DataType.String, Entity.Prodotto));
                dataParameters.Add(new DataParameter("@Dettaglio", DataType.Boolean, Entity.Dettaglio));
                // This parameter is bound with an empty string value and without the @ prefix used
                // by the other two.
                dataParameters.Add(new DataParameter("TTRigheDettaglio", DataType.String, string.Empty));

                DataDB dataDB = DataDBFactory.DBCreate();
                // Format settings for the current user; used below to render each delivery date as
                // text.
                FormatInfo info = Common.CurrentUserContext.Data(UserContext.Current);

                DataTable dtTemp = new DataTable();
                // The stored procedure's result set goes into dtTemp; an empty set adds no rows
                // and still returns normally.
                dataDB.ExecuteStoredProc(dtTemp, "PASProdottoDateConsegna", dataParameters);
                if (dtTemp.Rows.Count > 0)
                {
                    // Each result row gives two widget rows, so for example three delivery dates
                    // produce six rows in date/quantity pairs.
                    foreach (DataRow row in dtTemp.Rows)
                    {
                        AddRow(new TextItem("Consegna il"), Pellarex.Common.TypeExtensions.ToString(row.GetField<DateTime>("DataConsegna"), info));
                        // The "Quantita" argument names the display format for the decimal
                        // quantity.
                        AddRow(new TextItem("Quantità"), row.GetField<decimal>("Qta"), "Quantita");
                    }
                }

                return result;
            }

            return this.ExecuteAction(actionName);
        }



        #region METODI PRIVATI

        /// <summary>
        /// Reads a ProdottoDateConsegnaRigaDettaglioEntity for this product and description through
        /// its own engine. It then returns that entity serialized, with the item name, as the
        /// parameters for the ProdottoDateConsegnaDettaglio item.
        /// </summary>
        private DataParameters GetDetailParameters()
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("itemName", DataType.String, "ProdottoDateConsegnaDettaglio"));

            ProdottoDateConsegnaRigaDettaglioEngine engine = EngineFactory.CreateEngine<ProdottoDateConsegnaRigaDettaglioEngine>("ProdottoDateConsegnaDettaglio", null);
            var entity = new GenericParamEntity();
            entity.Parameters.Add(new DataParameter("prodotto", DataType.String, Entity.Prodotto));
            entity.Parameters.Add(new DataParameter("descrizione", DataType.String, Entity.Descrizione));
            // The detail engine receives product and description as generic parameters and returns
            // the entity that is serialized below.
            var detailEntity = engine.ExecuteRead<ProdottoDateConsegnaRigaDettaglioEntity>(entity);

            dataParameters.Add(new DataParameter("entity", DataType.String, SerializeHelper.DataContractSerialize(detailEntity, false)));

            return dataParameters;
        }

        #endregion
    }
}
