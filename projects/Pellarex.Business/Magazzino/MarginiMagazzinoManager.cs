/*
 * Report filter form for warehouse margins, built on the article-category filters. It binds Codice
 * to the AnagraficaArticoli view. It keeps the detailed-view option available only while no
 * Deposito is chosen, applying that rule on load and on every Deposito change.
 */
namespace Pellarex.Magazzino
{
	using Pellarex.EstroAF;
	using Pellarex.Common;

	public class MarginiMagazzinoManager : CategorieArticoliRptManager
	{
		protected ReportCommand mServerCommand;

		public MarginiMagazzinoEntity Entity
		{
			get { return mEntity as MarginiMagazzinoEntity; }
		}

		public CodeControlDescriptor Codice { get; protected set; }
        public CodeControlDescriptor VisualizzazioneDettagliata { get; protected set; }
        public MarginiMagazzinoManager() : base()
		{

		}

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ReportCommand>();
			Codice.ViewName = "AnagraficaArticoli";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// A blank or whitespace-only Deposito unlocks the detailed view. Any deposit locks it
			// and clears the flag, e.g. Deposito "01" leaves VisualizzazioneDettagliata false and
			// read-only.
			if (string.IsNullOrWhiteSpace(Entity.Deposito))
            {
                VisualizzazioneDettagliata.IsReadOnly = false;
            }
			else
            {
                VisualizzazioneDettagliata.IsReadOnly = true;
                Entity.VisualizzazioneDettagliata = false;
            }			
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
                case "Deposito":
                    // Same rule as in OnDataLoaded, applied after the base handler. The two copies
                    // must stay in step.
                    if (string.IsNullOrWhiteSpace(Entity.Deposito))
                    {
                        VisualizzazioneDettagliata.IsReadOnly = false;
                    }
                    else
                    {
                        VisualizzazioneDettagliata.IsReadOnly = true;
                        Entity.VisualizzazioneDettagliata = false;
                    }
                    break;
            }
		}
	}
}
