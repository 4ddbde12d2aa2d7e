/*
 * Sets up a commission report for agents on top of InvioMailBaseReportEngine. Read loads the
 * entity and forces the synthetic print type. GetFormulas and GetHeaderSelection turn entity
 * fields into report parameters and header lines, and GetLocations adds a step that fills
 * _RPTUtentiAgenti. Every override reads the entity through the Entity property, which casts
 * mEntity, so they depend on mEntity having been set, as Read does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
    public class ProvvigioniAgenteEngine : InvioMailBaseReportEngine
    {
        protected ProvvigioniAgenteEngine(string itemName)
            : base(itemName)
        {
        }

        protected ProvvigioniAgenteEntity Entity
        {
            get
            {
                // The as cast yields null when mEntity holds another type, so any member read
                // through Entity would then throw NullReferenceException.
                return mEntity as ProvvigioniAgenteEntity;
            }
        }



        protected override AbstractReportEntity Read(GenericParamEntity param)
        {

            mEntity = base.Read(param);
            // Whatever print type base.Read produced is replaced with Sintetica, so after Read the
            // Dettagliata branches below apply only if TipoStampa is changed afterwards.
            Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;

            return Entity;
        }


        protected override DataParameters GetFormulas()
        {
            DataParameters paramsReport = base.GetFormulas();

            // Sintetico is true for Sintetica and false for Dettagliata; any other TipoStampa
            // value adds no Sintetico parameter at all.
            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                paramsReport.Add(new DataParameter("Sintetico", DataType.Boolean, true));
            }

            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
            {
                paramsReport.Add(new DataParameter("Sintetico", DataType.Boolean, false));
            }

            ParametriAziendaVendite parAzVendite = AlbeTorCommon.GetParametriAziendaVendite(base.AlbeTor);

            // The number of decimals for commission percentages is passed only when the company
            // sales parameters are valid; otherwise the report receives no
            // PercentualeProvvigioneDecimali.
            if (parAzVendite.IsValid)
            {
                paramsReport.Add(new DataParameter("PercentualeProvvigioneDecimali", DataType.Decimal, parAzVendite.PrecisionePercentualeProvvigione));
            }

            return paramsReport;
        }



        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selections = base.GetHeaderSelection();

            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                selections.Add(new TextItem("Sintetico"));
            }

            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
            {
                selections.Add(new TextItem("Dettagliato"));
            }

            // An IdAnagrafica of 0 means no agent was chosen, so no agent line is shown; otherwise
            // the agent's RagioneSociale fills the {0} placeholder.
            if (Entity.IdAnagrafica != 0)
            {
                Anagrafica ag = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
                selections.Add(new TextItem("Agente: {0}", -1, ag.RagioneSociale));
            }

            // The area line is skipped for a null, empty or whitespace-only Area.
            if (!String.IsNullOrWhiteSpace(Entity.Area))
            {
                selections.Add(new TextItem("Area: {0}", -1, Entity.Area));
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
                    // The insert runs only when the location's fill action is invoked, not when
                    // GetLocations builds the list. It copies into _RPTUtentiAgenti every
                    // STDAnagraficaAgenti row for which FUNIsUtenteAgente returns 1 for the user
                    // name, tagged with @UserName and @ItemName, so both must be present in the
                    // captured parameters.
                    StringBuilder sql = new StringBuilder();
                    sql.Append("INSERT INTO _RPTUtentiAgenti (IdAnagrafica,UserName,ItemName) ");
                    sql.Append("SELECT IdAnagrafica,@UserName,@ItemName ");
                    sql.Append("FROM STDAnagraficaAgenti WHERE DBO.FUNIsUtenteAgente(@UserName,IdAnagrafica) = 1 ");

                    DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), parameters);
                })
            });

            return locations;
        }

    }
}
