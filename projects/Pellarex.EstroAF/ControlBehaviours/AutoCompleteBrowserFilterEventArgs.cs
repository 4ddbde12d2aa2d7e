/*
 * Holds the DataParameters that a BrowserFilter handler fills before an autocomplete query;
 * AutoCompleteBehaviour starts ForceWherePattern empty and calls Validate right after the handler,
 * so an inconsistent filter set throws there.
 */
using System;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.ControlBehaviours
{
	/// <summary>
	/// Argomenti per l'impostazione dei filtri della autocomplete.
	/// </summary>
	public class AutoCompleteBrowserFilterEventArgs : EventArgs
	{
		public DataParameters Filters { get; set; }

		/// <summary>
		/// Every failure throws, so a return always yields true.
		/// </summary>
		public Boolean Validate()
		{
			if (this.Filters == null)
			{
				throw new Exception(new TextItem("L'elenco Filters non può essere nullo").Text);
			}

			// A pattern with no filters is rejected.
			if (this.Filters.Count == 0 && !String.IsNullOrEmpty(this.Filters.ForceWherePattern) && this.Filters.ForceWherePattern.Length > 0)
			{
				throw new Exception(new TextItem("Per applicare il pattern specificato è necessario definire il relativo l'elenco Filters").Text);
			}

			if (this.Filters.Count > 0 && !String.IsNullOrEmpty(this.Filters.ForceWherePattern) && this.Filters.ForceWherePattern.Length > 0)
			{
				foreach (DataParameter filter in this.Filters)
				{
					// Case-insensitive substring test: filter 'Code' passes for pattern 'code =
					// @CODE'.
					if (this.Filters.ForceWherePattern.ToLower().IndexOf(filter.Name.ToLower()) == -1)
					{
						throw new Exception(new TextItem("L'elenco Filters non è coerente con il patter da utilizzare nel filtro '{0}', non c'è corrispondenza con il parametro {1}", -1, new string[] { this.Filters.ForceWherePattern, filter.Name }).Text);
					}
				}
			}

			return true;
		}
	}
}
