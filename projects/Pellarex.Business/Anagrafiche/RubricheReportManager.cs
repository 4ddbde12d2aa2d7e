/*
 * Shared base for the RubricaClienti, RubricaFornitori and RubricaLeads report managers: it
 * declares the IdAnagrafica and CategorieControparte lookups, whose views the subclasses set, and
 * gives IdAnagrafica its browser start.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    public class RubricheReportManager : UIManagerBase
    {

        public RubricheReportEntity Entity { get => (RubricheReportEntity)mEntity; }


        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor CategorieControparte { get; protected set; }

        public RubricheReportManager()
        {
        }


        public override void OnInit()
        {                       
            // Only the browser start is set here; the view name comes from each subclass.
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }


        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();


        }

    }
}
