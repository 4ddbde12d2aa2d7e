/*
 * Sets up the agents' commission statements report. Read marks the entity as printed from the
 * menu, and the overrides turn entity fields into record selections, formula parameters, header
 * lines and data locations, plus an optional DettScadenze sub-report fed by a stored procedure.
 * Report and sub-report tables are filled through deferred actions held in Location objects, so
 * their SQL runs only when those actions are invoked, not when the lists are built. EndPrintAction
 * runs after printing and, for a definitive print, marks the matching statements through
 * AgentiDataLayer.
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
    public class RapportiProvvigioniEngine : InvioMailBaseReportEngine
    {
        TempTable mTemporaneoScadenze;

        protected RapportiProvvigioniEngine(string itemName)
            : base(itemName)
        {
        }

        protected RapportiProvvigioniEntity Entity
        {
            get { return mEntity as RapportiProvvigioniEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // StampaDaMenu is set to true on every Read, regardless of what base.Read loaded.
            Entity.StampaDaMenu = true;
            return Entity;
        }

        protected override void EndPrintAction()
        {
            // The base end-of-print work runs first, so the definitive flag is written only if it
            // completes without throwing.
            base.EndPrintAction();

            if (Entity.StampaDefinitiva)
            {
                AgentiDataLayer mDataLayer = CreateDataLayer<AgentiDataLayer>("AgentiDataLayer");
                // The agent id and both date ranges are passed exactly as they stand in the
                // entity, including an IdAnagrafica of 0 or null dates; how those are interpreted
                // is up to ImpostaFlagDefinitivoRapportiAgente.
                mDataLayer.ImpostaFlagDefinitivoRapportiAgente(Entity.IdAnagrafica,
                                                               Entity.DataRapportoDa,
                                                               Entity.DataRapportoA,
                                                               Entity.DataRiferimentoDa,
                                                               Entity.DataRiferimentoA);
            }

        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            List<SubReportInfo> subReportInfos = base.GetSubReportInfos();

            // User name and item name are captured when the sub-report list is built, not when the
            // fill action later runs.
            DataParameters reportParameters = new DataParameters();
            reportParameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            reportParameters.Add(new DataParameter("@ItemName", DataType.String, mItemName));

            // The DettScadenze sub-report and its location are added only when DettaglioScadenze
            // is set; GetFormulas passes the same flag to the report.
            if (Entity.DettaglioScadenze)
            {
                List<Location> locations = new List<Location>();

                locations.Add(new Location
                {
                    ReportTable = "_RPTTMPScadenzeAgenti",
                    FillReportTable = new Action(() =>
                    {
                        // The ScadenzeCollegate parameters are appended to reportParameters inside
                        // the action, so they are added at fill time, and the stored procedure
                        // receives them together with @UserName and @ItemName.
                        DataParameters parameters = Entity.GetDataParameters("ScadenzeCollegate");
                        foreach (DataParameter parameter in parameters)
                            reportParameters.Add(parameter);

                        DataDBFactory.DBCreate().ExecuteStoredProc("ATTEstrattoContoAgenteRapporti", reportParameters);
                    })
                });

                subReportInfos.Add(new SubReportInfo { Name = "DettScadenze", Locations = locations });
            }

            return subReportInfos;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {

            List<Location> locations = base.GetLocations(parameters);

            // Deferred insert of the current user's agents into _RPTUtentiAgenti, driven by
            // @UserName and @ItemName taken from the parameters passed in.
            locations.Add(new Location
            {
                ReportTable = "_RPTUtentiAgenti",
                FillReportTable = new Action(() =>
                {
                    StringBuilder sql = new StringBuilder();
                    sql.Append("INSERT INTO _RPTUtentiAgenti (IdAnagrafica,UserName,ItemName) ");
                    sql.Append("SELECT IdAnagrafica,@UserName,@ItemName ");
                    sql.Append("FROM STDAnagraficaAgenti WHERE DBO.FUNIsUtenteAgente(@UserName,IdAnagrafica) = 1 ");

                    DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), parameters);
                })
            });

            return locations;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters sels = base.GetRecordSelections();

            // Without SoloRapportiDefinitivi no status selection is added here, so only the
            // selections from the base class apply.
            if (Entity.SoloRapportiDefinitivi)
            {
                // questa selezione è legata al flag nella testata del rapporto.
                DataParameter p = new DataParameter("StatoRapporto", "Definitivo", "ATTRapTeste",
                                                    DataType.Decimal, Operator.Equal, true);

                sels.Add(p);
            }

            return sels;
        }


        protected override DataParameters GetFormulas()
        {
            DataParameters paramsReport = base.GetFormulas();

            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            // Solo se si deve stampare in formato lettera viene passata la data come parametro
            if (Entity.StampaInFormatoLettera)
            {
                ParametriAzienda par = AlbeTorCommon.GetParametriAzienda(base.AlbeTor);
                // With a company city the value is the city, a comma and a space, then the
                // application date formatted with the user's FormatInfo, for example "Torino, "
                // followed by the date; with a blank city it is the date alone.
                if (!String.IsNullOrWhiteSpace(par.Citta))
                {
                    paramsReport.Add(new DataParameter("DataStampaRapporto", DataType.String,
                                     par.Citta + ", " +
                                     UserContext.Current.DataApplicazione.ToString(formatInfo)));
                }
                else
                {
                    paramsReport.Add(new DataParameter("DataStampaRapporto", DataType.String,
                                     UserContext.Current.DataApplicazione.ToString(formatInfo)));
                }
            }
            else
            {
                // RotturaPaginaPerRapporto simply mirrors StampaUnRapportoPerPagina as a boolean.
                if (Entity.StampaUnRapportoPerPagina)
                {
                    paramsReport.Add(new DataParameter("RotturaPaginaPerRapporto", DataType.Boolean, true));
                }
                else
                {
                    paramsReport.Add(new DataParameter("RotturaPaginaPerRapporto", DataType.Boolean, false));
                }

            }

            // DettaglioScadenze is always passed, true or false, matching the condition under
            // which GetSubReportInfos attaches the DettScadenze sub-report.
            paramsReport.Add(new DataParameter("DettaglioScadenze", DataType.Boolean, Entity.DettaglioScadenze));

            return paramsReport;
        }


        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selections = base.GetHeaderSelection();

            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            // Each date range yields at most one header line. Both ends give "Dal ... Al ...",
            // only the start gives "Dal", only the end gives "Al", and two null dates give
            // nothing. For example, DataRiferimentoDa set with DataRiferimentoA null produces only
            // the "Riferimento Dal:" line.
            if (!Entity.DataRiferimentoA.IsNullDate() && !Entity.DataRiferimentoDa.IsNullDate())
            {
                selections.Add(new TextItem("Riferimento Dal:{0} Al:{1}", -1,
                                            Entity.DataRiferimentoDa.ToString(formatInfo),
                                            Entity.DataRiferimentoA.ToString(formatInfo)));
            }

            if (Entity.DataRiferimentoA.IsNullDate() && !Entity.DataRiferimentoDa.IsNullDate())
            {
                selections.Add(new TextItem("Riferimento Dal:{0}", -1,
                                            Entity.DataRiferimentoDa.ToString(formatInfo)));
            }


            if (!Entity.DataRiferimentoA.IsNullDate() && Entity.DataRiferimentoDa.IsNullDate())
            {
                selections.Add(new TextItem("Riferimento Al:{0}", -1,
                                            Entity.DataRiferimentoA.ToString(formatInfo)));
            }


            // Statement dates follow the same three cases as the reference dates above, each
            // formatted with the user's FormatInfo.
            if (!Entity.DataRapportoA.IsNullDate() && !Entity.DataRapportoDa.IsNullDate())
            {
                selections.Add(new TextItem("Rapporti Dal:{0} Al:{1}", -1,
                                            Entity.DataRapportoDa.ToString(formatInfo),
                                            Entity.DataRapportoA.ToString(formatInfo)));
            }

            if (Entity.DataRapportoA.IsNullDate() && !Entity.DataRapportoDa.IsNullDate())
            {
                selections.Add(new TextItem("Rapporti Dal:{0}", -1,
                                            Entity.DataRapportoDa.ToString(formatInfo)));
            }

            if (!Entity.DataRapportoA.IsNullDate() && Entity.DataRapportoDa.IsNullDate())
            {
                selections.Add(new TextItem("Rapporti Al:{0}", -1,
                                            Entity.DataRapportoA.ToString(formatInfo)));
            }

            if (Entity.IdAnagrafica != 0)
            {
                // Here the agent name comes from GetAnagraficaAgente, whereas the other agent
                // engines use GetAnagrafica.
                AnagraficaAgente a = AlbeTorCommon.GetAnagraficaAgente(AlbeTor, Entity.IdAnagrafica);
                selections.Add(new TextItem("Agente:{0}", -1, a.RagioneSociale));
            }

            if (Entity.SoloRapportiDefinitivi)
            {
                selections.Add(new TextItem("Solo Rapporti Definitivi"));
            }

            return selections;
        }
    }
}
