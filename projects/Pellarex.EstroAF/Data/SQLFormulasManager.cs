/*
 * Expands $name formula tokens in a SQL text into literal values resolved through a UserContext.
 * DecodeSQL restarts from the stored original text on each call. Tokens the context doesn't
 * recognise stay unchanged, and the others are replaced by literals that GetFormulaString formats
 * for the target database.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Data
{
	public class SQLFormulasManager
	{
		/// <summary>
		/// The lookbehind needs a non-word character before '$', so a token at the very start of
		/// the text isn't matched.
		/// </summary>
		private const string FORMULA_PATTERN = @"(?<=\W)(\$\w+\b)";
		private StringBuilder mSbOriginalSql;
		private StringBuilder mSbNewSql;

		public SQLFormulasManager(string originalSql)
		{
			mSbOriginalSql = new StringBuilder(originalSql);
		}

		public string DecodeSQL(DataDBType dbType, UserContext userContext)
		{
			mSbNewSql = new StringBuilder(mSbOriginalSql.ToString());

			if (userContext == null)
				return mSbNewSql.ToString();

			Regex r = new Regex(FORMULA_PATTERN, RegexOptions.IgnoreCase);
			MatchCollection mc = r.Matches(mSbNewSql.ToString());
			// Match positions refer to the unchanged text, and offSet adds up the length change of
			// earlier replacements. Replacing "$A" with "'xy'" shifts later matches by 2.
			int offSet = 0; //Posizione di modifica della stringa

			foreach (Match m in mc)
			{
				string formulaName = m.ToString();
				if (userContext.IsFormula(formulaName))
				{
					object formulaValue = userContext.ResolveFormula(formulaName);
					// A recognised formula with no value for this user stops decoding rather than
					// leaving the token in the SQL.
					if (formulaValue == null)
						throw new Exception($"formula {formulaName} non associata all'utente {userContext.User}");

					string strValue = GetFormulaString(formulaValue, dbType);
					mSbNewSql.Replace(formulaName, strValue, m.Index + offSet, m.Length);
					offSet += strValue.Length - formulaName.Length;
				}
			}

			return mSbNewSql.ToString();
		}

		private string GetFormulaString(object formulaValue, DataDBType dbType)
		{
			string ret = null;
			switch (formulaValue.GetType().FullName)
			{
				case "System.String":
					// Single quotes are doubled so the value stays one SQL string literal.
					ret = $"'{((string) formulaValue).Replace("'", "''")}'";
					break;
				case "System.DateTime":
					DateTime dt = (DateTime) formulaValue;
					string strAnno = dt.Year.ToString("0000");
					string strMese = dt.Month.ToString("00");
					string strGiorno = dt.Day.ToString("00");
					// Each format below pads the year to four digits and the month and day to two.
					switch (dbType)
					{
						case DataDBType.SqlServer:
						case DataDBType.SqlServer2000:
						case DataDBType.SqlAzure:
							ret = "convert (datetime, '" + strAnno + "." + strMese + "." + strGiorno + "', 102)";
							break;
						case DataDBType.MSAccess:
							ret = "DateSerial(" + strAnno + "," + strMese + "," + strGiorno + ")";
							break;
						case DataDBType.Odbc:
							ret = "'" + strAnno + "-" + strMese + "-" + strGiorno + "'";
							break;
						default:
							// Other providers get a quoted yyyy-mm-dd date.
							ret = "'" + strAnno + "-" + strMese + "-" + strGiorno + "'";
							break;
					}

					break;

				case "System.Int16":
				case "System.Int32":
				case "System.Int64":
				case "System.Single":
				case "System.Double":
				case "System.Decimal":
					System.Globalization.NumberFormatInfo invarInfo =
						new System.Globalization.CultureInfo("en-US").NumberFormat;
					invarInfo.CurrencyGroupSeparator = "";
					invarInfo.CurrencySymbol = "";
					ret = Convert.ToString(formulaValue, invarInfo);
					break;
				default:
					ret = formulaValue.ToString();
					break;
			}

			return ret;
		}
	}
}
