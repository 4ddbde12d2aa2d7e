/*
 * Sets up the self-invoice print form. On init, the registry lookup shows suppliers and the VAT
 * register lookup gets a filter by year and register type.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Vendite
{
    public class FincatoAutofatturaManager : UIManagerBase
    {
        private ReportCommand mServerCommand;
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor SezionaleIva { get; protected set; }

        /// <summary>
        /// Uses "as", so Entity is null rather than throwing when mEntity has another type.
        /// </summary>
        public new FincatoAutofatturaEntity Entity => mEntity as FincatoAutofatturaEntity;

        public FincatoAutofatturaManager() : base() { }

        public override void OnInit()
        {
            base.OnInit();
            IdAnagrafica.ViewName = "AnagraficaFornitori";
            SezionaleIva.ViewName = "SezionaliIva";
            SezionaleIva.BrowserFilter = Sezionale_BrowserFilter;
        }

        /// <summary>
        /// The year comes from the start document date, or from the application date when the start
        /// date is empty. Either way, only purchase registers are listed. For example, a start date
        /// in one year lists that year's purchase registers even if the application date falls in
        /// another year.
        /// </summary>
        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            if (!DBHelper.IsNullDate(Entity.DataDocumentoDa))
            {
                arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataDocumentoDa.Year));
            }
            else
            {
                arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, EstroAF.UserContext.Current.DataApplicazione.Year));
            }
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, TipoRegistro.Acquisti));
        }
    }
}
