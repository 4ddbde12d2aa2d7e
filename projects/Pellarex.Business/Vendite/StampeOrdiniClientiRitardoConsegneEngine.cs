/*
 * Extends the customer-order header for the late-delivery report. It takes every line built by
 * StampeOrdiniClientiEngine and appends the control date, formatted with the current user's date
 * format.
 */
using System.Collections.Generic;
using Pellarex.Operativi;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.ConstrainedExecution;
using Pellarex.Tabelle;

namespace Pellarex.Vendite
{
	public class StampeOrdiniClientiRitardoConsegneEngine : StampeOrdiniClientiEngine
	{

		protected StampeOrdiniClientiRitardoConsegneEngine(string itemName) : base(itemName) { }

		#region Protected Properties

		/// <summary>
		/// Hides the parent's Entity to give typed access to DataControllo. It is null if mEntity
		/// holds another type.
		/// </summary>
		protected StampeOrdiniClientiRitardoConsegneEntity Entity => mEntity as StampeOrdiniClientiRitardoConsegneEntity;

		#endregion Protected Properties

		#region Protected Methods

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> lltxt_Result = base.GetHeaderSelection();
			FormatInfo lform_Data = CurrentUserContext.Data(UserContext.Current);
			lltxt_Result.Add(new TextItem("Data di Controllo: {0}", -1, new string[] { this.Entity.DataControllo.ToString(lform_Data) }));
			return lltxt_Result;
		}

		#endregion Protected Methods
	}
}
