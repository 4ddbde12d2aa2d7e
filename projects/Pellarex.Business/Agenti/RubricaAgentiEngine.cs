/*
 * Sets up the agents directory report. GetFormulas passes whether customers are excluded, and
 * GetHeaderSelection turns the agent, city, postal code, province and category filters into header
 * lines. GetLocations adds a deferred insert into _RPTUtentiAgenti of the agents linked to the
 * current user. Every override reads the entity through the Entity cast of mEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
    public class RubricaAgentiEngine : InvioMailBaseReportEngine
    {
        protected RubricaAgentiEngine(string itemName)
            : base(itemName)
        {
        }

        protected RubricaAgentiEntity Entity
        {
            get
            {
                return mEntity as RubricaAgentiEntity;
            }
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters paramsReport = base.GetFormulas();
            // NoStampaClienti is the negation of StampaClienti, so StampaClienti true gives
            // NoStampaClienti false.
            paramsReport.Add(new DataParameter("NoStampaClienti", DataType.Boolean, !Entity.StampaClienti));
            return paramsReport;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selections = base.GetHeaderSelection();

            // An agent line appears only for a non-zero IdAnagrafica. Each text filter below
            // appears only when it is not null, empty or whitespace, so a blank Cap adds no CAP
            // line.
            if (Entity.IdAnagrafica != 0)
            {
                Anagrafica ag = AlbeTorCommon.GetAnagrafica(base.AlbeTor, Entity.IdAnagrafica);
                selections.Add(new TextItem("Agente: {0}", -1, ag.RagioneSociale));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Citta))
            {
                selections.Add(new TextItem("Città: {0}", -1, Entity.Citta));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Cap))
            {
                selections.Add(new TextItem("CAP: {0}", -1, Entity.Cap));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Provincia))
            {
                selections.Add(new TextItem("Provincia: {0}", -1, Entity.Provincia));
            }

            if (!String.IsNullOrWhiteSpace(Entity.CategoriaAgente))
            {
                selections.Add(new TextItem("Categoria: {0}", -1, Entity.CategoriaAgente));
            }

            return selections;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);

            locations.Add(new Location
            {
                ReportTable = "_RPTUtentiAgenti",
                FillReportTable = new Action(() =>
                {
                    // The SQL is rebuilt each time the fill action runs. For every agent where
                    // FUNIsUtenteAgente(@UserName, IdAnagrafica) returns 1, it inserts the agent
                    // id with @UserName and @ItemName, so both values must be in the parameters
                    // given to GetLocations.
                    StringBuilder sql = new StringBuilder();
                    sql.Append("INSERT INTO _RPTUtentiAgenti (IdAnagrafica, UserName, ItemName) ");
                    sql.Append("SELECT IdAnagrafica,@UserName,@ItemName ");
                    sql.Append("FROM STDAnagraficaAgenti WHERE DBO.FUNIsUtenteAgente(@UserName,IdAnagrafica) = 1 ");
                    DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), parameters);
                })
            });

            return locations;
        }

    }
}
