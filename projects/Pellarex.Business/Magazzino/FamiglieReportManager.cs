/*
 * Report manager for Famiglie: after the base initialization it sets the Codice code control's
 * view name and creates no report command; Entity returns null for any other entity type.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class FamiglieReportManager : UIManagerBase
    {
        

        public FamiglieReportManager()
            : base()
        {
        }

        public FamiglieReportEntity Entity
        {
            get
            {
                return mEntity as FamiglieReportEntity;
            }
        }

        public CodeControlDescriptor Codice { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();

            Codice.ViewName = "Famiglie";
        }

    }
}
