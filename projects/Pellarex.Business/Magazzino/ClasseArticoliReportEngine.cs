/*
 * Builds the record filters and header lines for the report on MAGClasseArticoli records.
 * GetRecordSelections takes the base selections and adds a CodClasse filter from the
 * CodiceDa/CodiceA bounds. GetHeaderSelection turns the entity's options into header lines. Both
 * read the report entity through the Entity cast.
 */
namespace Pellarex.Magazzino
{
    using Common;
    using EstroAF;
    using System.Collections.Generic;

    public class ClasseArticoliReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// This is null when mEntity holds another entity type, and every override below
        /// dereferences it without a check.
        /// </summary>
        protected ClasseArticoliReportEntity Entity => mEntity as ClasseArticoliReportEntity;

        protected ClasseArticoliReportEngine(string itemName)
            : base(itemName)
        {
            this.mItemName = itemName;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters dataParameters = base.GetRecordSelections();
            // The length passed is the one declared on the CodiceDa attribute, and it is used for
            // both bounds.
            List<string> args = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(this.Entity.CodiceDa, this.Entity.CodiceA, EntityHelper.GetStringLenFromAttribute(this.Entity, "CodiceDa"), false, "MAGClasseArticoli", "CodClasse");
            // When the returned list is empty, no CodClasse filter is added, so the report is not
            // restricted by class code.
            if (args.Count > 0)
            {
                dataParameters.Add(new DataParameter("CodClasse", "CodClasse", "MAGClasseArticoli", DataType.String, Operator.In, args));
            }
            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> list = new List<TextItem>();
            if (!string.IsNullOrWhiteSpace(this.Entity.CodiceDa))
            {
                list.Add(new TextItem("Dal Codice:{0}", -1, this.Entity.CodiceDa));
            }
            if (!string.IsNullOrWhiteSpace(this.Entity.CodiceA))
            {
                list.Add(new TextItem("Al Codice:{0}", -1, this.Entity.CodiceA));
            }
            // CodiceFamiglia and SenzaFamiglia only add header lines here; GetRecordSelections
            // builds no filter from them.
            if (!string.IsNullOrWhiteSpace(this.Entity.CodiceFamiglia))
            {
                list.Add(new TextItem("Famiglia:{0}", -1, this.Entity.CodiceFamiglia));
            }
            if (this.Entity.SenzaFamiglia)
            {
                list.Add(new TextItem("Solo Classi Scollegate da Famiglia", -1));
            }
            return list;
        }
    }
}
