/*
 * Rewrites bill-of-materials formulas into expressions that mXparser can read, and checks stored
 * formula or number values before they are accepted. A value that starts with "=" is a formula.
 * CRLCheckParse rejects unsupported tags first. It then fills every tag with a dummy code and
 * quantity 1 through the long ParseString overload and asks mXparser to check the syntax. That
 * overload lowercases the formula, puts a comma decimal into dot form, fills in the variant,
 * option and quantity tags, and turns each quoted text into the digits of its ASCII codes. Because
 * of that last step, string comparisons become numeric comparisons.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using org.mariuszgromada.math.mxparser;

namespace Pellarex.DistintaBase
{
    public static class FormulaParser
	{
		/// <summary>
		/// Returns One for a blank value and for a valid value, and Zero for an invalid one. On
		/// failure, errorMessage receives the mXparser message or one line for each unsupported
		/// tag.
		/// </summary>
		public static SqlBoolean CRLCheckParse(TipoCheck tipoCheck, string formula, ref string errorMessage)
		{
			if (!string.IsNullOrWhiteSpace(formula))
			{
				// The value is not blank, so it has at least one character and Substring(0, 1)
				// cannot throw.
				if (formula.Substring(0, 1) == "=")
				{
					// Lowercasing first means the tag checks and the later tag replacements all
					// work on lowercase text.
					formula = formula.ToLower();
					List<string> errorTag = new List<string>();
					if (!FormulaParser.CheckTagNotManaged(formula, ref errorTag))
					{
						if (tipoCheck == TipoCheck.SoloFormula || tipoCheck == TipoCheck.Tutti)
						{
							// Each code "A" is lowercased to "a", quoted, and then turned into
							// "97", so every tag becomes a number. The quantities become
							// "1.00000000". Only the syntax is tested here, not real values.
							Expression expression = new Expression(FormulaParser.ParseString(formula, "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", "A", 1m, 1m));
							if (!expression.checkSyntax())
							{
								errorMessage = expression.getErrorMessage();
								return SqlBoolean.Zero;
							}
						}
						return SqlBoolean.One;
					}
					// CheckTagNotManaged adds each kind of tag at most once, so there are at most
					// two lines, one for "[T]" and one for "!".
					foreach (string text in errorTag)
					{
						errorMessage = string.Concat(new string[]
						{
							errorMessage,
							"Il tag ",
							text.ToString(),
							" non è gestito",
							Environment.NewLine
						});
					}
					if (errorMessage.Length > 0)
					{
						return SqlBoolean.Zero;
					}
					return SqlBoolean.One;
				}
				else if (tipoCheck == TipoCheck.SoloDecimal || tipoCheck == TipoCheck.Tutti)
				{
					// TryParse uses the current culture. Only the difference between zero and
					// non-zero is used below.
					decimal num = 0m;
					decimal.TryParse(formula, out num);
					// The value passes if it parses to a non-zero number or is exactly "0". Text
					// that fails to parse leaves num at 0 and is rejected.
					if (formula != "0" && num == 0m)
					{
						return SqlBoolean.Zero;
					}
					return SqlBoolean.One;
				}
				else
				{
					// A plain number checked under SoloFormula is rejected.
					return SqlBoolean.Zero;
				}
			}
			return SqlBoolean.One;
		}

		/// <summary>
		/// A simpler rewrite that puts 'A' in every tag and 1 in both quantities. It skips the
		/// quoted-text-to-digits step and the and/or rewrite that the long overload performs.
		/// </summary>
		public static string ParseString(string formula)
		{
			return FormulaParser.ConvertDecimalItaInDecimalEng(formula.Substring(1)).ToLower()
				.Replace("{V01}".ToLower(), "'A'")
				.Replace("{V02}".ToLower(), "'A'")
				.Replace("{V03}".ToLower(), "'A'")
				.Replace("{V04}".ToLower(), "'A'")
				.Replace("{V05}".ToLower(), "'A'")
				.Replace("{O01}".ToLower(), "'A'")
				.Replace("{O02}".ToLower(), "'A'")
				.Replace("{O03}".ToLower(), "'A'")
				.Replace("{O04}".ToLower(), "'A'")
				.Replace("{O05}".ToLower(), "'A'")
				.Replace("{O06}".ToLower(), "'A'")
				.Replace("{O07}".ToLower(), "'A'")
				.Replace("{O08}".ToLower(), "'A'")
				.Replace("{O09}".ToLower(), "'A'")
				.Replace("{O10}".ToLower(), "'A'")
				.Replace("{O11}".ToLower(), "'A'")
				.Replace("{O12}".ToLower(), "'A'")
				.Replace("{O13}".ToLower(), "'A'")
				.Replace("{O14}".ToLower(), "'A'")
				.Replace("{O15}".ToLower(), "'A'")
				.Replace("{O16}".ToLower(), "'A'")
				.Replace("{O17}".ToLower(), "'A'")
				.Replace("{O18}".ToLower(), "'A'")
				.Replace("{O19}".ToLower(), "'A'")
				.Replace("{O20}".ToLower(), "'A'")
				.Replace("{QtaPadre}".ToLower(), 1.ToString())
				.Replace("{Qta}".ToLower(), 1.ToString());
		}

		/// <summary>
		/// The first character is always dropped as the "=" marker, so an empty formula throws
		/// ArgumentOutOfRangeException. A null code leaves its tag untouched in the result.
		/// </summary>
		public static string ParseString(string formula, string codVariante1, string codVariante2, string codVariante3, string codVariante4, string codVariante5, string codOpzione1, string codOpzione2, string codOpzione3, string codOpzione4, string codOpzione5, string codOpzione6, string codOpzione7, string codOpzione8, string codOpzione9, string codOpzione10, string codOpzione11, string codOpzione12, string codOpzione13, string codOpzione14, string codOpzione15, string codOpzione16, string codOpzione17, string codOpzione18, string codOpzione19, string codOpzione20, decimal qtaPadre, decimal qtaLegame)
		{
			string text = formula.Substring(1);
			string parseFormula = FormulaParser.ConvertDecimalItaInDecimalEng(text).ToLower();
			if (codVariante1 != null)
			{
				// Codes get the same comma-to-dot conversion and lowercasing as the formula, so a
				// code inserted into the text matches the form of the text around it.
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{V01}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codVariante1).ToLower());
			}
			if (codVariante2 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{V02}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codVariante2).ToLower());
			}
			if (codVariante3 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{V03}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codVariante3).ToLower());
			}
			if (codVariante4 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{V04}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codVariante4).ToLower());
			}
			if (codVariante5 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{V05}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codVariante5).ToLower());
			}
			if (codOpzione1 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O01}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione1).ToLower());
			}
			if (codOpzione2 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O02}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione2).ToLower());
			}
			if (codOpzione3 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O03}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione3).ToLower());
			}
			if (codOpzione4 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O04}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione4).ToLower());
			}
			if (codOpzione5 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O05}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione5).ToLower());
			}
			if (codOpzione6 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O06}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione6).ToLower());
			}
			if (codOpzione7 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O07}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione7).ToLower());
			}
			if (codOpzione8 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O08}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione8).ToLower());
			}
			if (codOpzione9 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O09}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione9).ToLower());
			}
			if (codOpzione10 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O10}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione10).ToLower());
			}
			if (codOpzione11 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O11}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione11).ToLower());
			}
			if (codOpzione12 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O12}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione12).ToLower());
			}
			if (codOpzione13 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O13}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione13).ToLower());
			}
			if (codOpzione14 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O14}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione14).ToLower());
			}
			if (codOpzione15 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O15}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione15).ToLower());
			}
			if (codOpzione16 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O16}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione16).ToLower());
			}
			if (codOpzione17 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O17}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione17).ToLower());
			}
			if (codOpzione18 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O18}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione18).ToLower());
			}
			if (codOpzione19 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O19}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione19).ToLower());
			}
			if (codOpzione20 != null)
			{
				FormulaParser.ParseStringVarianteOpzione(ref parseFormula, "{O20}".ToLower(), FormulaParser.ConvertDecimalItaInDecimalEng(codOpzione20).ToLower());
			}
			// F8 with the invariant culture always gives a dot decimal, for example 2m becomes
			// "2.00000000", which mXparser reads as a number.
			parseFormula = parseFormula.Replace("{QtaPadre}".ToLower(), qtaPadre.ToString("F8", CultureInfo.InvariantCulture));
			parseFormula = parseFormula.Replace("{Qta}".ToLower(), qtaLegame.ToString("F8", CultureInfo.InvariantCulture));
			// This must run after all tags are filled in, so that quoted codes added by
			// ParseStringVarianteOpzione are turned into digits as well.
			parseFormula = FormulaParser.ConvertStringToNumer(parseFormula);
			parseFormula = parseFormula.Replace("OR", "||");
			parseFormula = parseFormula.Replace("AND", "&&");
			parseFormula = parseFormula.Replace("or", "||");
			parseFormula = parseFormula.Replace("and", "&&");
			return parseFormula;
		}

		/// <summary>
		/// Returns true when errorTag gained at least one entry. Entries are added to the caller's
		/// list.
		/// </summary>
		private static bool CheckTagNotManaged(string parseFormula, ref List<string> errorTag)
		{
			// Matches "[]" or "[t]". The formula is already lowercase, so only "[t]" is flagged,
			// and it is reported as "[T]".
			MatchCollection matchCollection = Regex.Matches(parseFormula, "\\[(t?)\\]");
			bool result = false;
			foreach (object obj in matchCollection)
			{
				if (((Match)obj).Value.Contains("t"))
				{
					errorTag.Add("[T]");
					break;
				}
			}
			// "(!?)" matches at every position, often with an empty value. Only a "!" that is not
			// followed by "=" is flagged, so "!=" is allowed.
			foreach (object obj in Regex.Matches(parseFormula, "(!?)"))
			{
				Match match = (Match)obj;
				if (match.Value.Contains("!") && (parseFormula.Length <= match.Index + 1 || parseFormula[match.Index + 1] != '='))
				{
					errorTag.Add("!");
					break;
				}
			}
			if (errorTag.Count > 0)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// A code that parses to a non-zero decimal is inserted as a bare number. Any other code is
		/// wrapped in quotes. For example, the code "0" becomes '0' and is later turned into "48".
		/// </summary>
		private static void ParseStringVarianteOpzione(ref string parseFormula, string tagFormulaDistintaBase, string codVarianteOpzione)
		{
			decimal num = 0m;
			decimal.TryParse(codVarianteOpzione, out num);
			if (num != 0m)
			{
				parseFormula = parseFormula.Replace(tagFormulaDistintaBase, codVarianteOpzione);
				return;
			}
			parseFormula = parseFormula.Replace(tagFormulaDistintaBase, "'" + codVarianteOpzione + "'");
		}

		private static string ConvertDecimalItaInDecimalEng(string parseFormula)
		{
			// Matches a run of digits, then "." or "," with optional digits, then one more digit,
			// so "3,5" and "12.40" match. Matches that contain only a dot are left as they are.
			MatchCollection matchCollection = Regex.Matches(parseFormula, "[0-9]+((\\.\\d*|\\,\\d*)[0-9]){1}");
			foreach (object obj in matchCollection)
			{
				Match match = (Match)obj;
				if (match.Value.Contains(","))
				{
					// Convert.ToDecimal reads the match with the current culture. Under a
					// comma-decimal culture, "1,5" becomes "1.50000000". Replace changes every
					// occurrence of the same text at once.
					parseFormula = parseFormula.Replace(match.Value, Convert.ToDecimal(match.Value).ToString("F8", CultureInfo.CreateSpecificCulture("en-EN")));
				}
			}
			return parseFormula;
		}

		/// <summary>
		/// Scans the untouched input for single-quoted runs and applies the replacements to a copy,
		/// so the scan positions never shift. A quote left unclosed leaves the rest of the text as
		/// it is.
		/// </summary>
		private static string ConvertStringToNumer(string formula)
		{
			bool flag = false;
			StringBuilder stringBuilder = new StringBuilder();
			string text = formula;
			for (int i = 0; i < formula.Length; i++)
			{
				if (!flag)
				{
					if (formula[i] == Convert.ToChar("'"))
					{
						flag = true;
					}
				}
				else if (formula[i] == Convert.ToChar("'"))
				{
					// Replaces every occurrence of the quoted text, including its quotes, with its
					// code digits. For example, 'ab' becomes "9798".
					text = text.Replace("'" + stringBuilder.ToString() + "'", FormulaParser.ConvertByteToString(stringBuilder.ToString()));
					stringBuilder.Clear();
					flag = false;
				}
				else
				{
					stringBuilder = stringBuilder.Append(formula[i]);
				}
			}
			return text;
		}

		/// <summary>
		/// Concatenates the decimal ASCII value of each character with no separator, for example
		/// "a1" gives "9749". The ASCII encoder turns a non-ASCII character into "?", which gives
		/// 63. An empty input gives an empty string.
		/// </summary>
		private static string ConvertByteToString(string c)
		{
			byte[] array = new byte[c.Length];
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < c.Length; i++)
			{
				array[i] = Encoding.ASCII.GetBytes(c[i].ToString())[0];
			}
			for (int j = 0; j < array.Length; j++)
			{
				stringBuilder.Append(array[j]);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The tag texts that ParseString replaces. ParseString writes them as literals and
		/// compares them in lowercase.
		/// </summary>
		public struct TagFormulaDistintaBase
		{
			public const string Variante1 = "{V01}";
			public const string Variante2 = "{V02}";
			public const string Variante3 = "{V03}";
			public const string Variante4 = "{V04}";
			public const string Variante5 = "{V05}";
			public const string Opzione1 = "{O01}";
			public const string Opzione2 = "{O02}";
			public const string Opzione3 = "{O03}";
			public const string Opzione4 = "{O04}";
			public const string Opzione5 = "{O05}";
			public const string Opzione6 = "{O06}";
			public const string Opzione7 = "{O07}";
			public const string Opzione8 = "{O08}";
			public const string Opzione9 = "{O09}";
			public const string Opzione10 = "{O10}";
			public const string Opzione11 = "{O11}";
			public const string Opzione12 = "{O12}";
			public const string Opzione13 = "{O13}";
			public const string Opzione14 = "{O14}";
			public const string Opzione15 = "{O15}";
			public const string Opzione16 = "{O16}";
			public const string Opzione17 = "{O17}";
			public const string Opzione18 = "{O18}";
			public const string Opzione19 = "{O19}";
			public const string Opzione20 = "{O20}";
			public const string QuantitaPadre = "{QtaPadre}";
			public const string Quantita = "{Qta}";
		}

		/// <summary>
		/// Chooses the checks in CRLCheckParse: Tutti runs both the formula syntax check and the
		/// decimal check, SoloFormula runs only the syntax check, and SoloDecimal runs only the
		/// decimal check.
		/// </summary>
		public enum TipoCheck
		{
			Tutti,
			SoloFormula,
			SoloDecimal
		}
	}
}
