/*
 * A report engine whose only own settings are the year and a header line that shows it. Read takes
 * the year from the application date; everything else is inherited from ReportEngineBase.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class DdtEmessiNonFatturatiEngine : ReportEngineBase
    {
        protected DdtEmessiNonFatturatiEngine(string itemName) : base(itemName)
        {
        }

        protected DdtEmessiNonFatturatiEntity Entity
        {
            get { return (DdtEmessiNonFatturatiEntity)mEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The entity returned by the base is stored in mEntity first, because the Entity
            // property casts mEntity.
            mEntity = base.Read(param);

            this.Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

            return Entity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // A new list is built, so no base header lines are included. The year line is printed
            // even when Anno is 0.
            var selection = new List<TextItem>();
            selection.Add(new TextItem("Anno: {0}", -1, this.Entity.Anno.ToString()));

            return selection;
        }
    }
}
