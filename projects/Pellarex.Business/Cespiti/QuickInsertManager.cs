/*
 * Handles quick inserts, but only for the AnagraficaCespiti view. It opens the
 * QuickInsertAnagraficaCespiti modal with an empty GenericParamEntity. It returns the new key, the
 * key as a string for the edit field, and the label. Any other view name raises an exception
 * naming that view.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
	public class QuickInsertManager : IQuickInsertInvoker
	{
		public QuickInsertResult Show( string viewName , ClientCommand clientCommand )
		{
			// The view name is compared with case-sensitive string equality.
			if ( viewName == "AnagraficaCespiti" )
			{
				GenericParamEntity param = new GenericParamEntity();
				QuickInsertAnagraficaCespitiEntity entity = clientCommand.ShowModal<QuickInsertAnagraficaCespitiEntity>( "QuickInsertAnagraficaCespiti" , null , null , param , false );
				return new QuickInsertResult() { PkValue = entity.PkValue , EditValue = System.Convert.ToString(entity.PkValue) , LabelValue = entity.LabelValue };
			}
			throw new Exception( new TextItem( "Inserimento veloce per view {0} non gestito" , MessageItem.NULL_ID , viewName ).Text );
		}
	}
}
