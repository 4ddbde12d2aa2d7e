/*
 * Sets up a report form whose SottoClasse lookup browses SottoClasseCespiti and is filtered on
 * equality with the entity's ClasseCespite. The sub-class lock is recalculated only when
 * ClasseCespite changes. OnDataLoaded adds nothing to the base, so right after loading the lookup
 * keeps whatever read-only state it already had.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	public class DeterminazioneQuoteReportManager : UIManagerBase
	{
		#region Membri & Proprietà

		protected ReportCommand mServerCommand;
		public DeterminazioneQuoteReportEntity Entity { get { return ( DeterminazioneQuoteReportEntity ) mEntity; } }
		#endregion

		#region Overriden
		public CodeControlDescriptor SottoClasse { get; protected set; }

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();
			SottoClasse.ViewName = "SottoClasseCespiti";
			SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
		}
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}
		#endregion
		#region Utility
		void SottoClasse_BrowserFilter( BrowserFilterArg arg )
		{
			// The filter reads ClasseCespite when the browser opens, so it reflects the class at
			// that moment.
			arg.Filters.Add( new DataParameter( "CodClasseCespite" , "CodClasseCespite" , null , DataType.String , Operator.Equal , Entity.ClasseCespite ) );
		}
		protected override void OnDataChanged( DataChangedEventArgs e )
		{
			if ( e.Property == "ClasseCespite" )
			{
				// A blank class locks the lookup, and the chosen sub-class is always emptied.
				SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace( Entity.ClasseCespite );
				Entity.SottoClasseCespite = string.Empty;
			}
		} 
		#endregion
	}
}
