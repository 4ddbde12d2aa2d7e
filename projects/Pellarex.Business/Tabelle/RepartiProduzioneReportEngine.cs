/*
 * Builds the record filter and the header lines for a production-department report from the
 * RepartiProduzioneReportEntity held in mEntity. GetRecordSelections asks the shared
 * UtilityGestionaleDataLayer for the CodReparto values between DalCodice and AlCodice in
 * PRDReparti, and adds them as an In filter. GetHeaderSelection prints each bound that was filled
 * in. Both methods add to what the base class returns.
 */
namespace Pellarex.Tabelle
{
    public class RepartiProduzioneReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected RepartiProduzioneReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity. The as cast yields null when mEntity holds another type, so the
        /// members below would then throw on first access.
        /// </summary>
        protected RepartiProduzioneReportEntity Entity
        {
            get
            {
                return mEntity as RepartiProduzioneReportEntity;
            }
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters ret = base.GetRecordSelections();
            // The code length passed to CodBetween is read from the attribute declared on
            // DalCodice, so both bounds are measured against that one field.
            System.Collections.Generic.List<string> codici = CreateDataLayer<Pellarex.Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice, Pellarex.EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "PRDReparti", "CodReparto");
            // An empty list adds no filter, so the base selections are returned unchanged.
            if ((codici.Count > 0))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("CodReparto", "CodReparto", "PRDReparti", Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.Operator.In, codici));
            }
            return ret;
        }

        protected override System.Collections.Generic.List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            System.Collections.Generic.List<Pellarex.EstroAF.TextItem> txtHeader = base.GetHeaderSelection();
            // A whitespace-only bound prints no header line, so an open range shows only the bound
            // that was set.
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
