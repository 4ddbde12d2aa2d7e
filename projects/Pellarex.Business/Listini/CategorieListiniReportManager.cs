/*
 * Sets up the price-list category report: OnInit runs the base setup, creates the report command,
 * then points the Categoria lookup at the CategorieListini view; Entity casts the loaded data.
 */
using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    public class CategorieListiniReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;
        public CodeControlDescriptor Categoria { get; protected set; }
        public CategorieListiniReportEntity Entity
        {
            get { return mEntity as CategorieListiniReportEntity; }
        }
        public CategorieListiniReportManager()
        {

        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();
            Categoria.ViewName = "CategorieListini";
        }
    }
}
