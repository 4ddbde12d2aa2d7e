/*
 * Drives a report filter form for a customer record. OnInit creates the report command and sets
 * how the customer lookup starts browsing, and after load the lookup is pointed at the customer
 * view. When the customer id changes to a nonzero value, the description of the lookup's last
 * result is copied into the company name field.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Vendite;

namespace Pellarex.Vendite
{
    public class AnalisiRitenutaAccontoAttivaManager : UIManagerBase
    {
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        protected ReportCommand mServerCommand;
        public new AnalisiRitenutaAccontoAttivaEntity Entity => (AnalisiRitenutaAccontoAttivaEntity)mEntity;
        public AnalisiRitenutaAccontoAttivaManager() : base() { }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            IdAnagrafica.ViewName = "AnagraficaClienti";
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            if (e.Property == "IdAnagrafica")
            {
                // Imposta il nominativo se è stato possibile leggere la persona
                if (Entity.IdAnagrafica != 0)
                {
                    // The name comes from the lookup's most recent browse rather than from a
                    // server read. When the id is cleared to 0, the name keeps its previous value.
                    Entity.RagioneSociale = IdAnagrafica.LastBrowserResult.Description;
                }
            }
        }
    }
}
