/*
 * Builds the filter and header for a report on reference types from the
 * TipiRiferimentiReportEntity in mEntity. The shared data layer turns DalCodice–AlCodice into
 * TipoRiferimento values of STDTipiRiferimenti, which are added as an In filter to the base
 * selections. GetHeaderSelection appends each non-blank bound to the base header.
 */
namespace Pellarex.Tabelle
{
    public class TipiRiferimentiReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected TipiRiferimentiReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// The as cast yields null when mEntity holds a different entity type, and the members
        /// below would then throw.
        /// </summary>
        protected TipiRiferimentiReportEntity Entity
        {
            get
            {
                return mEntity as TipiRiferimentiReportEntity;
            }
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters ret = base.GetRecordSelections();
            // The length argument is read from the attribute on DalCodice.
            System.Collections.Generic.List<string> codici = CreateDataLayer<Pellarex.Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice, Pellarex.EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "STDTipiRiferimenti", "TipoRiferimento");
            // When no codes come back, no filter is added and every row passing the base
            // selections is kept.
            if ((codici.Count > 0))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("TipoRiferimento", "TipoRiferimento", "STDTipiRiferimenti", Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.Operator.In, codici));
            }
            return ret;
        }

        protected override System.Collections.Generic.List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            System.Collections.Generic.List<Pellarex.EstroAF.TextItem> txtHeader = base.GetHeaderSelection();
            // Blank bounds print nothing, so a range with only AlCodice set shows a single header
            // line.
            if ((string.IsNullOrWhiteSpace(Entity.DalCodice) == false))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            }
            if ((string.IsNullOrWhiteSpace(Entity.AlCodice) == false))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            }
            return txtHeader;
        }
    }
}
