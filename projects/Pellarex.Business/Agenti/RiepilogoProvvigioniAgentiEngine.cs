/*
 * Sets up the commission summary report for agents. Read forces the synthetic print type, and
 * GetFormulas maps the print type into report parameters, adding the article-detail flag for
 * detailed customer summaries. GetHeaderSelection and GetLocations add the header lines and the
 * _RPTUtentiAgenti fill step. Entity is a typed view of mEntity that every override reads.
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
    public class RiepilogoProvvigioniAgentiEngine : InvioMailBaseReportEngine
    {
        protected RiepilogoProvvigioniAgentiEngine(string itemName)
            : base(itemName)
        {
        }

        protected RiepilogoProvvigioniEntity Entity
        {
            get
            {
                return mEntity as RiepilogoProvvigioniEntity;
            }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {

            mEntity = base.Read(param);

            // As in ProvvigioniAgenteEngine, the print type from base.Read is overwritten with
            // Sintetica.
            Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;

            return Entity;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters paramsReport = base.GetFormulas();

            switch (Entity.TipoStampa)
            {
                case TipoStampaSinteticaDettagliata.Sintetica:
                    paramsReport.Add(new DataParameter("Sintetico", DataType.Boolean, true));
                    break;

                case TipoStampaSinteticaDettagliata.Dettagliata:
                    paramsReport.Add(new DataParameter("Sintetico", DataType.Boolean, false));

                    // StampareArticolo is added only for a detailed print by customer. The direct
                    // cast throws InvalidCastException if Entity is not a
                    // RiepilogoProvvigioniClienteEntity, unlike the as cast in Entity, which would
                    // yield null.
                    if (Entity.PerTipoDocumento == PerTipo.Cliente)
                    {
                        RiepilogoProvvigioniClienteEntity cli = (RiepilogoProvvigioniClienteEntity)Entity;
                        paramsReport.Add(new DataParameter("StampareArticolo", DataType.Boolean, cli.DettaglioArticoli));
                    }

                    break;

                // Any other print type adds no Sintetico parameter.
                default:
                    break;

            }

            return paramsReport;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selections = base.GetHeaderSelection();
            FormatInfo fi = CurrentUserContext.Data(UserContext.Current);

            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                selections.Add(new TextItem("Sintetico"));
            }

            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
            {
                selections.Add(new TextItem("Dettagliato"));
            }

            if (Entity.IdAnagrafica != 0)
            {
                Anagrafica ag = AlbeTorCommon.GetAnagrafica(base.AlbeTor, Entity.IdAnagrafica);
                selections.Add(new TextItem("Agente: {0}", -1, ag.RagioneSociale));
            }

            // The period line is added unconditionally, with DallaData and AllaData formatted by
            // the user's FormatInfo. The other engines add date lines only for non-null dates.
            selections.Add(new TextItem("Periodo Dal: {0} A: {1}", -1, Entity.DallaData.ToString(fi), Entity.AllaData.ToString(fi)));

            return selections;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {

            List<Location> locations = base.GetLocations(parameters);

            // Deferred insert of the agents for which FUNIsUtenteAgente returns 1 for @UserName,
            // with @UserName and @ItemName read from the parameters passed to GetLocations.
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

    }
}
