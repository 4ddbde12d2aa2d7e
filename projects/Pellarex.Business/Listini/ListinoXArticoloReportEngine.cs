/*
 * Prepares the price list by product report. The header shows the counterparty, the reference date
 * and whether the list is Ivato. GetLocations adds a report table filled by a stored procedure run
 * with the report parameters, and GetFormulas adds the number of discount decimals. An empty
 * override switches off the checks on the entity.
 */
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Listini
{
    public class ListinoXArticoloReportEngine : InvioMailBaseReportEngine
    {
        protected ListinoXArticoloReportEngine(string itemName)
            : base(itemName)
        {
        }


        protected ListinoXArticoloReportEntity Entity { get { return mEntity as ListinoXArticoloReportEntity; } }




        protected override void CheckEntity(AbstractReportEntity entity, Pellarex.EstroAF.MessageList messageList)
        {
            //Attivo il controllo errori solo sul pulsante Ok
        }


        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> listHeaderSelection = new List<TextItem>();
            FormatInfo fmt = CurrentUserContext.Data(UserContext.Current);

            // The label follows TipoAnagrafica, Fornitore or Cliente. Any other type adds no line,
            // even when a counterparty is set.
            if (Entity.IdAnagrafica != 0)
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);

                if (Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
                {
                    listHeaderSelection.Add(new TextItem("Fornitore: {0}", -1, anagrafica.RagioneSociale));
                }
                if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
                {
                    listHeaderSelection.Add(new TextItem("Cliente: {0}", -1, anagrafica.RagioneSociale));
                }
            }

            // The reference date is printed unconditionally, formatted with the current user's
            // format info.
            listHeaderSelection.Add(new TextItem("Data Riferimento: {0}", -1, Entity.DataRiferimento.ToString(fmt)));

            if (Entity.ListinoIvato)
            {
                listHeaderSelection.Add(new TextItem("Ivato: {0}", -1, "Si"));
            }
            else
            {
                listHeaderSelection.Add(new TextItem("Ivato: {0}", -1, "No"));
            }


            return listHeaderSelection;
        }


        protected override List<Location> GetLocations(DataParameters parameters)
        {

            List<Location> locations = base.GetLocations(parameters);
            
            // Pairs the _RPTTMPArticoliListino report table with a fill step that runs the
            // STDStampaListino stored procedure using the parameters given to GetLocations. The
            // delegate only runs when invoked, not when the location is added.
            locations.Add(new Location()
            {
                ReportTable = "_RPTTMPArticoliListino",
                FillReportTable = () =>
                {
                    //Alimentazione tabelle temporanee per Report
                    DataDBFactory.DBCreate().ExecuteStoredProc("STDStampaListino", parameters);
                    return;
                }
            });

            return locations;

        }


        /// <summary>
        /// Override del metodo che determina le formule
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetFormulas()
        {
            DataParameters formulaFields = base.GetFormulas();

            // PercScontoDecimali carries the number of decimals set for discount percentages in
            // the current user context.
            formulaFields.Add(new DataParameter("PercScontoDecimali", DataType.Int, CurrentUserContext.PercentualeSconto(UserContext.Current).DecimalNumber));

            return formulaFields;
        }



    }
}
