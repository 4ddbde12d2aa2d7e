/*
 * Prepares the parameter form of an agent statement-of-account report. OnInit creates the report
 * command and points the agent and customer code fields at their views, both starting their
 * browsers with UIUtility.BrowserStartAnagrafiche, and points the payment-type field at
 * TipologiePagamento. OnDataLoaded only defers to the base class.
 */
using Pellarex.Common;
using Pellarex.EstroAF;


namespace Pellarex.Agenti
{
    public class EstrattoContoAgenteManager : UIManagerBase
    {
        /// <summary>
        /// Report command created in OnInit.
        /// </summary>
        protected ReportCommand mServerCommand;

        public EstrattoContoAgenteEntity Entity
        {
            get { return mEntity as EstrattoContoAgenteEntity; }
        }

        public EstrattoContoAgenteManager()
        {}

        public CodeControlDescriptor IdCliente { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor TipologiaPagamento { get; protected set; }
        public ControlDescriptor Effetti { get; protected set; }


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();


            IdAnagrafica.ViewName = "AnagraficaAgenti";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            IdCliente.ViewName = "AnagraficaClienti";
            IdCliente.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            TipologiaPagamento.ViewName = "TipologiePagamento";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
