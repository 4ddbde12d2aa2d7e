/*
 * Drives the asset-movements list report. Read sets the registration date range to the whole month
 * of the application date, and GetHeaderSelection appends one line per filled-in filter to the
 * base header lines. GetRecordSelections turns the from/to asset codes into a code filter. Entity
 * casts mEntity with "as", so it depends on base.Read having set mEntity to a
 * ListaMovimentiCespitiReportEntity.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    public class ListaMovimentiCespitiReportEngine : InvioMailBaseReportEngine
    {
        protected ListaMovimentiCespitiReportEngine(string itemName)
            : base(itemName)
        {

        }

        protected ListaMovimentiCespitiReportEntity Entity { get { return mEntity as ListaMovimentiCespitiReportEntity; } }

        protected override EstroAF.AbstractReportEntity Read(EstroAF.GenericParamEntity param)
        {
            base.Read(param);
            // Month is passed before year; an application date anywhere in March yields the first
            // day of March here and the last day of March on the next line.
            Entity.DallaData = DateUtility.PrimoGiornoMese(EstroAF.UserContext.Current.DataApplicazione.Month, EstroAF.UserContext.Current.DataApplicazione.Year);
            Entity.AllaData = DateUtility.UltimoGiornoMese(EstroAF.UserContext.Current.DataApplicazione.Month, EstroAF.UserContext.Current.DataApplicazione.Year);
            return mEntity;
        }

        protected override List<EstroAF.TextItem> GetHeaderSelection()
        {
            var retVal = base.GetHeaderSelection();


            // This user context data formats both dates, so how they appear follows the current
            // user's settings.
            var userData = CurrentUserContext.Data(EstroAF.UserContext.Current);
            // A date that IsNullDate reports as null adds no header line, so an open-ended range
            // shows only the bound that is set.
            if (!EstroAF.DBHelper.IsNullDate(Entity.DallaData))
            {
                retVal.Add(new EstroAF.TextItem("Registrazione Dal: {0}", -1, Entity.DallaData.ToString(userData)));
            }
            if (!EstroAF.DBHelper.IsNullDate(Entity.AllaData))
            {
                retVal.Add(new EstroAF.TextItem("Registrazione Al: {0}", -1, Entity.AllaData.ToString(userData)));
            }


            // Blank or whitespace-only filter values add no line; the remaining lines always come
            // in this fixed order.
            if (!string.IsNullOrWhiteSpace(Entity.DalCespite))
            {
                retVal.Add(new EstroAF.TextItem("Dal Codice Cespite {0} ", -1, Entity.DalCespite));
            }
            if (!string.IsNullOrWhiteSpace(Entity.AlCespite))
            {
                retVal.Add(new EstroAF.TextItem("Al Codice Cespite: {0}", -1, Entity.AlCespite));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Causale))
            {
                retVal.Add(new EstroAF.TextItem("Causale: {0}", -1, Entity.Causale));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Categoria))
            {
                retVal.Add(new EstroAF.TextItem("Categoria: {0}", -1, Entity.Categoria));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                retVal.Add(new EstroAF.TextItem("Classe: {0}", -1, Entity.Classe));
            }
            if (!string.IsNullOrWhiteSpace(Entity.SottoClasse))
            {
                retVal.Add(new EstroAF.TextItem("Sottoclasse: {0}", -1, Entity.SottoClasse));
            }

            return retVal;
        }

        protected override EstroAF.DataParameters GetRecordSelections()
        {
            var recordSelection = base.GetRecordSelections();

            // The code range is resolved against CSPCespitiInAmmortamento.CodCespite, with the
            // length taken from the AlCespite attribute. The resulting codes are then applied as a
            // filter on CSPCespitiMovRighe.
            List<string> val = CreateDataLayer<Pellarex.Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCespite, Entity.AlCespite, Entity.GetStringLenFromAttribute("AlCespite"), false, "CSPCespitiInAmmortamento", "CodCespite");

            // An empty list adds no code filter, so no movement row is excluded by code at this
            // step.
            if (val.Count > 0)
                recordSelection.Add(new EstroAF.DataParameter("CodCespite", "CodCespite", "CSPCespitiMovRighe", EstroAF.DataType.String, EstroAF.Operator.Equal, val));
            return recordSelection;
        }
    }
}
