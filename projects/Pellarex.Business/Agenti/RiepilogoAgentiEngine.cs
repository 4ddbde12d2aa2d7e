/*
 * Sets up the agents summary report. The header shows the chosen agent's company name, and an
 * extra location fills _RPTUtentiAgenti with the agents linked to the current user when its action
 * runs. The insert text is built once per GetLocations call and captured by the fill action
 * together with the parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
    public class RiepilogoAgentiEngine : InvioMailBaseReportEngine
    {
        protected RiepilogoAgentiEngine(string itemName)
            : base(itemName)
        {
        }

        protected RiepilogoAgentiEntity Entity
        {
            get
            {
                return mEntity as RiepilogoAgentiEntity;
            }
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selections = base.GetHeaderSelection();

            // IdAnagrafica 0 means no agent filter, so no agent line is added to the header.
            if (Entity.IdAnagrafica != 0)
            {
                Anagrafica a = AlbeTorCommon.GetAnagrafica(base.AlbeTor, Entity.IdAnagrafica);
                selections.Add(new TextItem("Agente: {0}", -1, a.RagioneSociale));
            }
            return selections;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {

            List<Location> locations = base.GetLocations(parameters);

            StringBuilder sql = new StringBuilder();

            // AppendFormat is given no arguments and the text holds no braces, so each call
            // appends the string unchanged; a brace added later would be parsed as a format item.
            sql.AppendFormat("INSERT INTO _RPTUtentiAgenti (IdAnagrafica, UserName, ItemName) ");
            sql.AppendFormat("SELECT IdAnagrafica, @UserName, @ItemName ");
            sql.AppendFormat("FROM STDAnagraficaAgenti ");
            sql.AppendFormat("WHERE DBO.FUNIsUtenteAgente(@UserName,IdAnagrafica) = 1");

            locations.Add(new Location
            {
                ReportTable = "_RPTUtentiAgenti",
                FillReportTable = new Action(() =>
                {
                    DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), parameters);
                })
            });

            return locations;
        }

    }
}
