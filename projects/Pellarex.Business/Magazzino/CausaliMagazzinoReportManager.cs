/*
 * Report manager for warehouse causals (CausaliMagazzino): after the base initialization it
 * creates a report command and sets the Codice code control's view name to CausaliMagazzino.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class CausaliMagazzinoReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Descrittore del codice della causale di magazzino
        /// </summary>
        public CodeControlDescriptor Codice { get; protected set; }

        public CausaliMagazzinoReportManager() : base()
        {
        }

        /// <summary>
        /// Uses "as", so a different entity type yields null instead of an exception.
        /// </summary>
        public CausaliMagazzinoReportEntity Entity
        {
            get
            {
                return mEntity as CausaliMagazzinoReportEntity;
            }
        }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Codice.ViewName = "CausaliMagazzino";
        }
    }
}
