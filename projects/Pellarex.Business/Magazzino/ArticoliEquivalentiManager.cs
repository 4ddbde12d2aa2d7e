/*
 * Report manager for equivalent articles, built on CategorieArticoliRptManager: initialization
 * runs the base setup, creates a report command and sets the Articolo code control's view name,
 * while Entity exposes the loaded entity with its concrete type.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class ArticoliEquivalentiManager : CategorieArticoliRptManager
    {
        protected ReportCommand mServerCommand;

        public ArticoliEquivalentiManager() : base() { }

        /// <summary>
        /// Descrittore del codice dell'articolo
        /// </summary>
        public CodeControlDescriptor Articolo { get; protected set; }

        /// <summary>
        /// Returns null instead of throwing if mEntity is not an ArticoliEquivalentiEntity.
        /// </summary>
        public ArticoliEquivalentiEntity Entity
        {
            get
            {
                return mEntity as ArticoliEquivalentiEntity;
            }
        }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Articolo.ViewName = "AnagraficaArticoli";
        }
    }
}
