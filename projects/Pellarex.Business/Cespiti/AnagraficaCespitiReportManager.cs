/*
 * Sets up the parameter form for a report that filters by asset class and sub-class. The
 * SottoClasse lookup browses the SottoClasseCespiti view and lists only sub-classes of the
 * currently chosen ClasseCespite. The lookup is locked while no class is chosen. Changing the
 * class clears the chosen sub-class, so a sub-class from another class cannot be left selected.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	public class AnagraficaCespitiReportManager : UIManagerBase
	{
		#region Membri & Proprietà

		protected ReportCommand mServerCommand;
		public AnagraficaCespitiReportEntity Entity { get { return ( AnagraficaCespitiReportEntity ) mEntity; } }
		public CodeControlDescriptor SottoClasse { get; protected set; }
		#endregion
		#region Overriden

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();
			SottoClasse.ViewName = "SottoClasseCespiti";
			SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// A class made only of whitespace counts as no class, so the lookup stays locked.
			SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace( Entity.ClasseCespite );
		}
		#endregion
		#region Utility

		void SottoClasse_BrowserFilter( BrowserFilterArg arg )
		{
			// The class is read each time the browser opens, so the filter always follows the
			// latest ClasseCespite.
			arg.Filters.Add( new DataParameter( "CodClasseCespite" , "CodClasseCespite" , null , DataType.String , Operator.Equal , Entity.ClasseCespite ) );
		}
		protected override void OnDataChanged( DataChangedEventArgs e )
		{
			if ( e.Property == "ClasseCespite" )
			{
				SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace( Entity.ClasseCespite );
				Entity.SottoClasseCespite = string.Empty;
			}
		}
		#endregion
	}
}
