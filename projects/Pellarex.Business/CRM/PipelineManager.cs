/*
 * Binds the pipeline rows' status lookup to StatiOpportunita and, when a row's status changes,
 * copies the description of the lookup's last browser result into that row.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	public partial class PipelineManager
	{
		public CodeControlDescriptor RighePipeline_IdStatoOpportunita { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();
			this.RighePipeline_IdStatoOpportunita.ViewName = "StatiOpportunita";
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			RigaPipeline rigaPipeline = e.CurrentItem as RigaPipeline;

			// The data-slave name is not checked, so any slave row of type RigaPipeline that
			// changes IdStatoOpportunita is updated.
			if (e.Property == "IdStatoOpportunita" && rigaPipeline != null)
			{
				rigaPipeline.Descrizione = this.RighePipeline_IdStatoOpportunita.LastBrowserResult.Description;
			}
		}
	}
}
