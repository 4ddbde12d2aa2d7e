
/*
 * Sets up a report parameter screen. OnInit creates a report command and points four category code
 * lookups at their views.
 */
namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.Agenti;

    public class MatriceProvvigioneAgenteReportManager : UIManagerBase
    {
        /// <summary>
        /// The field is protected, so derived managers can reach the report command.
        /// </summary>
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor CodCatAgente { get; protected set; }
        public CodeControlDescriptor CodCatCliente { get; protected set; }
        public CodeControlDescriptor CodCatProvvArt { get; protected set; }
        public CodeControlDescriptor CodCatProvv { get; protected set; }
        public NumericControlDescriptor PercProvvValue { get; protected set; }

        public MatriceProvvigioneAgenteReportManager()
            : base()
        {
        }

        public new MatriceProvvigioneAgenteReportEntity Entity
        {
            get
            {
                // The as operator makes Entity null, rather than throwing, when a different entity
                // type is loaded.
                return mEntity as MatriceProvvigioneAgenteReportEntity;
            }
        }

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<ReportCommand>();
            // Each lookup is tied to its own view name, one for each of the four category codes.
            CodCatAgente.ViewName = "CategorieAgenti";
            CodCatCliente.ViewName = "CategorieClienti";
            CodCatProvvArt.ViewName = "CategorieProvvArticolo";
            CodCatProvv.ViewName = "CategorieProvvigioni";
        }

    }
}
