/*
 * Sets up a contract form. On init it creates the report command and points three code lookups at
 * their views. The customer lookup also takes its browser start from
 * UIUtility.BrowserStartAnagrafiche.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.CRM
{
	public class FincatoContrattoManager : UIManagerBase
	{
		#region properties
		public FincatoContrattoEntity Entity => mEntity as FincatoContrattoEntity;

		/// <summary>
		/// Assigned only in OnInit, after base.OnInit has run. It is null before that call.
		/// </summary>
		protected ReportCommand mServerCommand;

		public CodeControlDescriptor IdAnagrafica { get; protected set; }

		public CodeControlDescriptor CodProprieta { get; protected set; }

		public CodeControlDescriptor TipologiaContratto { get; protected set; }
		#endregion

		#region Constructors
		public FincatoContrattoManager() : base() { }
		#endregion

		#region Command Life Cycle
		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<ReportCommand>();
			this.IdAnagrafica.ViewName = "AnagraficaClienti";
			this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			this.CodProprieta.ViewName = "ProprietaContratti";
			this.TipologiaContratto.ViewName = "TipologieContratti";
		}
		#endregion
	}
}
