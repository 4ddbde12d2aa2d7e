/*
 * Shows price-list and promotion details for one product row as label/value widget rows. On the
 * ReadData action it first reads the price-list row matching the entity's IdListino, product,
 * reference date and unit of measure, if IdListino is positive. It then reads the promotion row
 * for IdPromozione, if that is positive. Each block adds its rows only when its query returns
 * exactly one row. A Dettaglio row carrying the ShowDetail action is appended in every case, and
 * any other action name goes to the base ExecuteAction.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;
using Pellarex.Enum;
using Pellarex.Listini;
using Pellarex.Common;
using Pellarex;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.Widgets
{
    public class ListinoRigaInfoEngine : WidgetEngineBase
    {
        #region METODI DI BASE E PROPRIETA'

        /// <summary>
        /// Costruttore del Engine
        /// </summary>
        /// <param name="itemName">nome dell'item</param>
        protected ListinoRigaInfoEngine(string itemName)
            : base(itemName)
        {
        }


        /// <summary>
        /// Restituisce l'entity su cui l'engine ha effettuato il caricamento dei dati.
        /// </summary>
        protected ListinoRigaInfoEntity Entity
        {
            get
            {
                // The `as` cast yields null rather than throwing when mEntity holds another entity
                // type.
                return mEntity as ListinoRigaInfoEntity;
            }
        }


        /// <summary>
        /// Azioni del Widget
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        protected override ResultEntity Action(string actionName)
        {
            // ReadData is handled entirely here; every other action name falls through to
            // ExecuteAction at the end.
            if (actionName == "ReadData")
            {
                ResultEntity result = new ResultEntity();
                // One DataDB instance serves both the price-list and the promotion query.
                DataDB dataDB = DataDBFactory.DBCreate();
                DataTable dataTable = new DataTable();
                DataParameters dataParameters = new DataParameters();
                
                #region LISTINO

                // Zero or a negative id skips the price-list query entirely, so no validity or
                // type rows are shown.
                if (Entity.IdListino > 0)
                {
                    ListinoDataLayer dal = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");
                    dataParameters.Add(new DataParameter("@IdListino", DataType.Int, Entity.IdListino));
                    dataParameters.Add(new DataParameter("@CodArt", DataType.String, Entity.Prodotto));
                    dataParameters.Add(new DataParameter("@DataRiferimento", DataType.Date, Entity.DataListino));
                    dataParameters.Add(new DataParameter("@CodUnMis", DataType.String, Entity.UnMis));

                    // The four parameters match the placeholders of the ReadListinoRiga command;
                    // results land in dataTable.
                    dataDB.ExecuteRead(dataTable, dal.GetSqlStringCommand(SqlCommand.ReadListinoRiga, string.Empty, string.Empty, string.Empty), dataParameters);

                    // No match or more than one match adds nothing and leaves
                    // Entity.TipoPrezzoListino as it was.
                    if (dataTable.Rows.Count == 1)
                    {
                        DataRow dataRow = dataTable.Rows[0];

                        AddRow(new TextItem("Validità Da"), dataTable.Rows[0].GetField<DateTime>("DataInizioValidita"));
                        AddRow(new TextItem("Validità A"), dataTable.Rows[0].GetField<DateTime>("DataFineValidita"));

                        TextItem tipoList = null;
                        // Turns each price-list type value into its display text; the row below
                        // shows that text with no caption.
                        switch (dataRow.GetField<TipoListino>("TipoListino"))
                        {
                            case TipoListino.Nessuno:
                                tipoList = new TextItem("Nessuno");
                                break;
                            case TipoListino.AziendaleCliente:
                                tipoList = new TextItem("Aziendale Cliente");
                                break;
                            case TipoListino.AziendaleFornitore:
                                tipoList = new TextItem("Aziendale Fornitore");
                                break;
                            case TipoListino.AnagraficoCliente:
                                tipoList = new TextItem("Anagrafico Cliente");
                                break;
                            case TipoListino.AnagraficoFornitore:
                                tipoList = new TextItem("Anagrafico Fornitore");
                                break;
                        }
                        // A null label puts the type text in the value column with no caption
                        // beside it.
                        AddRow(null, tipoList.Text);

                        TextItem prezzoList = null;
                        switch (dataRow.GetField<TipoPrezzoListino>("TipoPrezzo"))
                        {
                            case TipoPrezzoListino.Nessuno:
                                prezzoList = new TextItem("Nessuno");
                                break;
                            case TipoPrezzoListino.PrezzoDefinito:
                                prezzoList = new TextItem("Prezzo Definito");
                                break;
                            case TipoPrezzoListino.Ricarico:
                                prezzoList = new TextItem("Ricarico");
                                break;
                        }
                        AddRow(null, prezzoList.Text);

                        // The price type read from the row is written back onto the shared entity,
                        // not only displayed.
                        Entity.TipoPrezzoListino = dataTable.Rows[0].GetField<TipoPrezzoListino>("TipoPrezzo");
                    }

                }
                #endregion

                #region PROMOZIONE
                if (Entity.IdPromozione > 0)
                {
                    PromozioneDataLayer dl = CreateDataLayer<PromozioneDataLayer>("PromozioneDataLayer");
                    // Fresh table and parameters keep the price-list rows and its four parameters
                    // out of the promotion query.
                    dataTable = new DataTable();
                    dataParameters = new DataParameters();
                    dataParameters.Add(new DataParameter("@IdPromozione", DataType.Int, Entity.IdPromozione));
                    dataDB.ExecuteRead(dataTable, dl.GetSqlStringCommandNew(SqlCommandPromozioni.ReadPromozioniRiga, string.Empty), dataParameters);

                    if (dataTable.Rows.Count == 1)
                    {
                        DataRow dataRow = dataTable.Rows[0];

                        AddRow(new TextItem("Promoz."), dataRow.GetField<string>("Descrizione"));
                        AddRow(new TextItem("Validità"), dataRow.GetField<string>("DescrizioneValidita"));
                        TextItem prezzoList = null;
                        switch (dataRow.GetField<TipoPromozione>("TipoPromozione"))
                        {
                            case TipoPromozione.Nessuno:
                                prezzoList = new TextItem("Nessuno");
                                break;
                            case TipoPromozione.TrePerDue:
                                prezzoList = new TextItem("3 X 2");
                                break;
                            case TipoPromozione.Prezzo:
                                prezzoList = new TextItem("Prezzo");
                                break;
                        }
                        // Here the promotion-type text is the caption and the promotion
                        // description is repeated as its value.
                        AddRow(prezzoList, dataRow.Field<string>("Descrizione"));
                    }
                }
                #endregion

                // Appended whether or not either query found a row, so the widget always offers
                // the detail action.
                AddRow(new TextItem("Dettaglio"), "Dettaglio", new WidgetAction("ShowDetail"));

                // Rows are collected through AddRow; the returned result is the instance created
                // above, with nothing set on it.
                return result;
            }
            

            return ExecuteAction(actionName);
        }
        #endregion


    }
}
