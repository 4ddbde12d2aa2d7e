/*
 * Prepares the parameter form of an invoiced-per-agent report. OnInit calls base.OnInit, creates
 * the report command and binds the agent, customer-category and area fields to their lookup views.
 * OnDataChanged keeps Entity.RagioneSociale in step with the chosen agent.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    public class FatturatoPerAgenteManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor CategoriaCliente { get; protected set; }
        public CodeControlDescriptor Anagrafica { get; protected set; }
        public CodeControlDescriptor Area { get; protected set; }

        public FatturatoPerAgenteManager()
        {}

        public FatturatoPerAgenteEntity Entity
        {
            get { return mEntity as FatturatoPerAgenteEntity; }
        }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Anagrafica.ViewName = "AnagraficaAgenti";
            CategoriaCliente.ViewName = "CategorieClienti";
            Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            Area.ViewName = "Aree";
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Anagrafica":
                    // The name comes from the agent field's LastBrowserResult, so it reflects the
                    // most recent pick made in the browser.
                    Entity.RagioneSociale = Anagrafica.LastBrowserResult.Description;
                    break;
            }
        }
    }
}
