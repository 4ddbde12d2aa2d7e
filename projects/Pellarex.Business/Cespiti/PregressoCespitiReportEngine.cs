/*
 * Configures the asset prior-data report. Read copies a company-level amount into the entity, and
 * GetHeaderSelection appends one line per filled-in filter to the base header. GetLocations
 * registers a temporary table filled by a stored procedure, which receives the parameters
 * collection exactly as passed in, with nothing added here.
 */
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    public class PregressoCespitiReportEngine : InvioMailBaseReportEngine
    {
        protected PregressoCespitiReportEngine(string itemName)
            : base(itemName)
        {

        }

        protected PregressoCespitiReportEntity Entity { get { return mEntity as PregressoCespitiReportEntity; } }

        protected override EstroAF.AbstractReportEntity Read(EstroAF.GenericParamEntity param)
        {
            base.Read(param);

            var par = AlbeTor.GetParametriAziendaCespiti();
            // When the company parameters are not valid, the amount keeps whatever value base.Read
            // left in the entity.
            if (par.IsValid)
            {
                Entity.ImportoAmmtoIntegrale = par.ImportoAmmtoIntegrale;
            }
            return Entity;
        }

        protected override List<EstroAF.TextItem> GetHeaderSelection()
        {
            var retVal = base.GetHeaderSelection();
            // Labels are concatenated directly with the values, and blank or whitespace-only
            // values add no line.
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
            {
                retVal.Add(new EstroAF.TextItem("Dal Cespite: " + Entity.DalCodice));
            }
            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
            {
                retVal.Add(new EstroAF.TextItem("Al Cespite: " + Entity.AlCodice));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Categoria))
            {
                retVal.Add(new EstroAF.TextItem("Categoria: " + Entity.Categoria));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                retVal.Add(new EstroAF.TextItem("Classe : " + Entity.Classe));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Sottoclasse))
            {
                retVal.Add(new EstroAF.TextItem("Sottoclasse : " + Entity.Sottoclasse));
            }

            return retVal;
        }

        protected override List<EstroAF.Engines.Location> GetLocations(EstroAF.DataParameters parameters)
        {
            var retVal = base.GetLocations(parameters);

            retVal.Add(new EstroAF.Engines.Location
            {
                ReportTable = "_RPTTMPPregressoCespiti",
                FillReportTable = () =>
                {
                    // Runs when FillReportTable is invoked, using whatever the captured parameters
                    // collection contains at that time.
                    EstroAF.DataDBFactory.DBCreate().ExecuteStoredProc("CSPRecuperaDatiPregresso", parameters);
                }
            });

            return retVal;
        }
    }
}
