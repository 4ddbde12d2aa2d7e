/*
 * Event arguments exchanged with a browser: a bare cancel marker, a result that carries a value
 * which may be null, a start request that adds a short key, and a filter request that carries
 * DataParameters and the current key. BrowserFilter.Validate checks the filter list against its
 * ForceWherePattern and throws on the first rule broken.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.ControlBehaviours
{
	/// <summary>
	/// EventArgs per richiedere l'annullamento di una browser
	/// </summary>
	public class BrowserCancel : EventArgs
	{
	}

	/// <summary>
	/// EventArgs per notificare l'handler del browser
	/// </summary>
	public class BrowserResult : BrowserCancel
	{
		public BrowserResult(object value)
		{
			Value = value;
		}

		/// <summary>
		/// Risultato del browser - può essere null
		/// </summary>
		public object Value { get; private set; }
	}

	/// <summary>
	/// Richiesta di parametri per avviare un browser
	/// </summary>
	public class BrowserStart : BrowserResult
	{
		public BrowserStart(object value)
			: base(value)
		{
		}

		/// <summary>
		/// Key del browser
		/// </summary>
		public short Key{ get; set; }
	}

	public class BrowserFilter : BrowserResult
	{
        public DataParameters Filters;
        public short CurrentKey { get; private set; }

        /// <summary>
        /// Filters is dereferenced here to clear ForceWherePattern, so the pattern checks in
        /// Validate only matter if a handler sets a new pattern after construction.
        /// </summary>
        public BrowserFilter(DataParameters filters, short currentKey)
			: base(null)
		{
			Filters = filters;
            Filters.ForceWherePattern = String.Empty;
			CurrentKey = currentKey;
		}

		public bool Validate()
		{
			if (Filters == null)
				throw new Exception(new TextItem("L'elenco Filters non può essere nullo", -1).Text);

			if (Filters.Count == 0 && !string.IsNullOrEmpty(Filters.ForceWherePattern) && Filters.ForceWherePattern.Length > 0)
				throw new Exception(new TextItem("Per applicare il pattern specificato è necessario definire il relativo l'elenco Filters", -1).Text);

			if (Filters.Count > 0 && !string.IsNullOrEmpty(Filters.ForceWherePattern) && Filters.ForceWherePattern.Length > 0)
			{
				// Each parameter name must appear in the pattern as a case-insensitive substring,
				// so a parameter Cod passes against a pattern that mentions Codice.
				foreach (DataParameter param in Filters)
				{
					if (Filters.ForceWherePattern.ToLower().IndexOf(param.Name.ToLower()) == -1)
						throw new Exception(new TextItem("L'elenco Filters non è coerente con il pattern da utilizzare nel filtro '{0}', non c'è corrispondenza con il parametro {1}", -1, Filters.ForceWherePattern, param.Name).Text);
				}

				if (Filters.ForceWherePattern.ToUpper().Contains(" IS NULL"))
					throw new Exception(new TextItem("Nella force where pattern non è consentito l'utilizzo di 'is null', definire un filtro utilizzando come operatore 'Equal' e Value 'null'", -1).Text);

				if (Filters.ForceWherePattern.Contains("."))
				{
					// Any word.word sequence is refused: a table-qualified field like T.Code
					// fails, and so does a decimal literal such as 1.5, since \w also matches
					// digits.
					System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(Filters.ForceWherePattern, @"\w+\.\w+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					if (m.Success)
						throw new Exception(new TextItem("Non è consentito indicare tabelle in ForceWherePattern, controllare {0}", -1, m.Value).Text);
				}

				if (Filters.ForceWherePattern.Contains("("))
				{
					// A word directly followed by an opening parenthesis, with an optional dbo or
					// [dbo] prefix, counts as a function call: UPPER(Name) is refused, while IN
					// (@a) with a space passes.
					System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(Filters.ForceWherePattern, @"(((\[dbo\])|(dbo))\.){0,1}\w+\(", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					if (m.Success)
						throw new Exception(new TextItem("Non è consentito utilizzare fuzioni in ForceWherePattern", -1).Text);
				}
			}
			return true;
		}
	}
}
