/*
 * Loads the detail shown for one product of a price list. The matching list rows and their
 * discount rows form a one-to-many temp table, and the rows of one promotion form a second table.
 * Read takes the list, counterparty, product, reference date and unit from named parameters. The
 * FromWidget flag selects a generic master query; otherwise the Ivato and Divisa values join the
 * parameters, and the counterparty type picks a customer or supplier query. With a null parameter
 * entity only the base read runs and both tables stay unset.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Listini
{
    public class ListinoRigaInfoDettaglioEngine : ModalEngineBase
    {

        protected ListinoRigaInfoDettaglioEngine(string itemName)
            : base(itemName)
        {

        }


        /// <summary>
        /// A direct cast, so an entity of another type throws InvalidCastException instead of
        /// yielding null.
        /// </summary>
        protected ListinoRigaInfoDettaglioEntity Entity { get { return (ListinoRigaInfoDettaglioEntity)mEntity; } }


        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            ListinoDataLayer dataLayer = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");
            DataParameters queryParameters = new DataParameters();
            DataParameters queryParameters2 = new DataParameters();
            TempTable1N righeListinoTemp = null;


            if (param != null)
            {
                // Every value is unboxed with a direct cast, so a parameter holding a value of
                // another type makes Read throw.
                queryParameters.Add(new DataParameter("@IdListino", DataType.Int, (int)param.Parameters["idListinoAcquisto"].Value));
                queryParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, (int)param.Parameters["idAnagrafica"].Value));
                queryParameters.Add(new DataParameter("@CodArt", DataType.String, (string)param.Parameters["prodotto"].Value));
                queryParameters.Add(new DataParameter("@DataRiferimento", DataType.Date, (DateTime)param.Parameters["dataListino"].Value));
                queryParameters.Add(new DataParameter("@CodUnMis", DataType.String, (String)param.Parameters["codunmis"].Value));
                // The slave query receives only the product code; its rows are tied to master rows
                // through the CodListino relation.
                queryParameters2.Add(new DataParameter("@CodArt", DataType.String, (string)param.Parameters["prodotto"].Value));


                // The widget path uses the generic master query with the five shared parameters.
                if ((bool)param.Parameters["FromWidget"].Value)
                {
                    righeListinoTemp = CreateTempTable1N<RigaListinoDettaglio, RigaSconti>("RigheListinoDettaglio", dataLayer.GetSqlStringCommand(SqlCommand.ReadListinoRigaDettaglioMaster, String.Empty, String.Empty, String.Empty), queryParameters, dataLayer.GetSqlStringCommand(SqlCommand.ReadListinoRigaDettaglioSlave, String.Empty, String.Empty, String.Empty), queryParameters2, new PropertyRelation("CodListino", "CodListino", DataType.String));
                }
                else
                {
                    // Ivato, Divisa and TipoAnagrafica are read only outside the widget path, so
                    // those keys are needed only there.
                    queryParameters.Add(new DataParameter("@Ivato", DataType.Boolean, (bool)param.Parameters["Ivato"].Value));
                    queryParameters.Add(new DataParameter("@Divisa", DataType.String, (string)param.Parameters["Divisa"].Value));
                    TipoAnagrafica tipoAnag = (TipoAnagrafica)param.Parameters["TipoAnagrafica"].Value;

                    // A Cliente counterparty uses the selection master query; any other
                    // TipoAnagrafica uses ListinoPermanenteGestioneFornitore.
                    righeListinoTemp = CreateTempTable1N<RigaListinoDettaglio, RigaSconti>("RigheListinoDettaglio",
                                                                                           dataLayer.GetSqlStringCommand(tipoAnag == TipoAnagrafica.Cliente ? SqlCommand.ReadListinoRigaDettaglioSelezioneMaster : SqlCommand.ListinoPermanenteGestioneFornitore, String.Empty, String.Empty, String.Empty),
                                                                                            queryParameters, dataLayer.GetSqlStringCommand(SqlCommand.ReadListinoRigaDettaglioSlave, String.Empty, String.Empty, String.Empty),
                                                                                            queryParameters2, new PropertyRelation("CodListino", "CodListino", DataType.String));
                }

                Entity.RigheListinoDettaglio = righeListinoTemp;

                //Lettura righe promozioni.
                PromozioneDataLayer promozioneDataLayer = CreateDataLayer<PromozioneDataLayer>("PromozioneDataLayer");
                DataParameters queryParametersPromozione = new DataParameters();
                // Promotion rows are selected by idPromozione alone, independently of the list
                // parameters above.
                queryParametersPromozione.Add(new DataParameter("@idPromozione", DataType.Int, (int)param.Parameters["idPromozione"].Value));
                TempTable righePromozioniTemp = CreateTempTable<RigaPromozioneDettaglio>("RighePromozioneDettaglio", promozioneDataLayer.GetSqlStringCommandNew(SqlCommandPromozioni.ReadPromozioniRigaDettaglio, string.Empty), queryParametersPromozione);

                Entity.RighePromozioneDettaglio = righePromozioniTemp;
                // Product and description are copied as given, for display next to the two tables.
                Entity.Prodotto = (string)param.Parameters["prodotto"].Value;
                Entity.Descrizione = (string)param.Parameters["descrizione"].Value;
            }

            return mEntity;
        }
    }
}
