/*
 * Sets up the parameter form for a depreciation report that filters by asset class and sub-class.
 * The SottoClasse lookup shows rows of the SottoClasseCespiti view whose CodClasseCespite equals
 * the entity's ClasseCespite. The lookup is locked after loading and after each class change while
 * the class is blank. A class change also empties SottoClasseCespite, so the sub-class can never
 * belong to a different class.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	public class CespitiInAmmortamentoReportManager : UIManagerBase
	{
		#region Membri & Proprietà

		protected ReportCommand mServerCommand;
		public CespitiInAmmortamentoReportEntity Entity { get { return ( CespitiInAmmortamentoReportEntity ) mEntity; } }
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
			// Null, empty and whitespace-only values all count as no class.
			SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace( Entity.ClasseCespite );
		} 
		#endregion

		#region Utility

		void SottoClasse_BrowserFilter( BrowserFilterArg arg )
		{
			arg.Filters.Add( new DataParameter( "CodClasseCespite" , "CodClasseCespite" , null , DataType.String , Operator.Equal , Entity.ClasseCespite ) );
		}
		protected override void OnDataChanged( DataChangedEventArgs e )
		{
			if ( e.Property == "ClasseCespite" )
			{
				SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace( Entity.ClasseCespite );
				// The sub-class is cleared even when the new class is valid, because the old value
				// may not belong to it.
				Entity.SottoClasseCespite = string.Empty;
			}
		} 
		#endregion
	}
}
