/*
 * Filters a report on invoicing typologies by a code range and shows that range in the header.
 * GetRecordSelections asks a data layer for the codes in STDTipologieFatturazione.CodTipologia
 * that lie between the two bounds, then filters on that list. GetHeaderSelection echoes whichever
 * bounds were filled in.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class TipologieFatturazioneReportEngine : InvioMailBaseReportEngine
    {
        protected TipologieFatturazioneReportEngine(string itemName) : base(itemName)
        {
        }

        protected TipologieFatturazioneReportEntity Entity => mEntity as TipologieFatturazioneReportEntity;
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            return mEntity;
        }
        protected override DataParameters GetRecordSelections()
        {

            DataParameters ret = base.GetRecordSelections();
            UtilityGestionaleDataLayer utilityDL = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The field length is read from the attribute on DalCodice and applied to both bounds.
            // The returned list is what the Between filter receives.
            List<string> valList = utilityDL.CodBetween(Entity.DalCodice, Entity.AlCodice, EntityHelper.GetStringLenFromAttribute(Entity, nameof(TipologieFatturazioneReportEntity.DalCodice)), false, "STDTipologieFatturazione", "CodTipologia");
            // An empty list adds no filter, so the report is then not restricted by code.
            if (valList.Count > 0)
            {
                ret.Add(new DataParameter("CodTipologia", "CodTipologia", "STDTipologieFatturazione", DataType.String, Operator.Between, valList));
            }
            return ret;
        }
        protected override List<TextItem> GetHeaderSelection()
        {
            // This starts from a new list rather than base.GetHeaderSelection, so only the code
            // captions appear. Blank or whitespace-only bounds are skipped.
            var ret = new List<TextItem>();
            if (!String.IsNullOrWhiteSpace(Entity.DalCodice))
            { 
                ret.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            }   
            if (!String.IsNullOrWhiteSpace(Entity.AlCodice)) 
            {
                ret.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            }
            return ret;
        }
    }
}
