/*
 * Report manager for the articles-by-customer-and-supplier list, built on
 * CategorieArticoliRptManager: initialization runs the base setup, creates a report command and
 * sets the Articolo code control's view name to AnagraficaArticoliServizi.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class ArticoliClientiFornitoriManager : CategorieArticoliRptManager
    {

        protected ReportCommand mServerCommand;

        public ArticoliClientiFornitoriManager() : base() { }

        /// <summary>
        /// Descrittore del codice dell'articolo
        /// </summary>
        public CodeControlDescriptor Articolo { get; protected set; }

        /// <summary>
        /// Uses "as", so it yields null rather than throwing when mEntity holds a different entity
        /// type.
        /// </summary>
        public ArticoliClientiFornitoriEntity Entity
        {
            get
            {
                return mEntity as ArticoliClientiFornitoriEntity;
            }
        }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Articolo.ViewName = "AnagraficaArticoliServizi";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

    }
}
