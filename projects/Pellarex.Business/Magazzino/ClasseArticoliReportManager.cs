/*
 * Report manager for ClasseArticoli: after the base initialization it creates a report command and
 * sets the Codice code control's view name to ClasseArticoli.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class ClasseArticoliReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public ClasseArticoliReportManager()
            : base()
        {
        }

        /// <summary>
        /// Returns null rather than throwing when mEntity is not a ClasseArticoliReportEntity.
        /// </summary>
        public ClasseArticoliReportEntity Entity
        {
            get
            {
                return mEntity as ClasseArticoliReportEntity;
            }
        }

        public CodeControlDescriptor Codice { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Codice.ViewName = "ClasseArticoli";
        }
    }
}
