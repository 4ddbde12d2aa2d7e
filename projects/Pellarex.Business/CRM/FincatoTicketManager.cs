/*
 * Prepares a ticket form. On init it creates a report command and points the customer lookup at
 * the AnagraficaClienti view, using the shared registry browser start.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.CRM
{
	public class FincatoTicketManager : UIManagerBase
	{
		#region properties
		public FincatoTicketEntity Entity => mEntity as FincatoTicketEntity;

		/// <summary>
		/// Assigned only in OnInit, after base.OnInit.
		/// </summary>
		protected ReportCommand mServerCommand;

		public CodeControlDescriptor IdAnagrafica { get; protected set; }
		#endregion

		#region Constructors
		public FincatoTicketManager() : base() { }
		#endregion

		#region Command Life Cycle
		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<ReportCommand>();
			this.IdAnagrafica.ViewName = "AnagraficaClienti";
			this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
		}
		#endregion
	}
}
