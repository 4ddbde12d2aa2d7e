/*
 * Partial manager that at initialization creates its card command and bounds PercIstat; its load
 * and change hooks only call the base.
 */
namespace Pellarex.CRM
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;

    public partial class DatiIstatManager
    {
		protected CardCommand mServerCommand;

		public NumericControlDescriptor PercIstat { get; protected set; }

      	public override void OnInit()
		{
			// PercIstat must be non-null by the time OnInit runs, or setting MinValue throws.
			this.mServerCommand = this.CreateCommand<CardCommand>();
			// PercIstat is bounded to -100..100, so -12.5 is accepted and 150 is not.
			this.PercIstat.MinValue = (decimal)-100;
			this.PercIstat.MaxValue = (decimal)100;
      	}

      	protected override void OnDataLoaded()
      	{
        	base.OnDataLoaded();
      	}

      	protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
      	}
   	}
}
