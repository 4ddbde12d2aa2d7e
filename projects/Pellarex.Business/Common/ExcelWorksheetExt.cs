using OfficeOpenXml;
using System.Linq;

namespace Pellarex.Common
{
	internal static class ExcelWorksheetExt
	{
		/// <summary>
		/// Deletes the bottom row of the used range until the last row holds at least one value.
		/// </summary>
		public static void TrimLastEmptyRows(this ExcelWorksheet worksheet)
		{
			while (worksheet.Dimension != null && worksheet.IsLastRowEmpty())
				worksheet.DeleteRow(worksheet.Dimension.End.Row);
		}

		/// <summary>
		/// Only columns inside the used range are checked.
		/// </summary>
		public static bool IsLastRowEmpty(this ExcelWorksheet worksheet)
		{
			if (worksheet.Dimension == null)
				return true;
			var listaBool = new System.Collections.Generic.List<bool>();
			for (int i = 1; i <= worksheet.Dimension.End.Column; i++)
			{
				var emptyCell = worksheet.Cells[worksheet.Dimension.End.Row, i].Value == null;
				listaBool.Add(emptyCell);
			}
			return listaBool.All(c => c == true);
		}

		/// <summary>
		/// A sheet name that Excel accepts: the characters it refuses become '_', it is cut to 31
		/// characters, and no apostrophe starts or ends it.
		/// </summary>
		public static string NomeFoglio(string nome)
		{
			foreach (char c in new[] { ':', '\\', '/', '?', '*', '[', ']' })
			{
				nome = nome.Replace(c, '_');
			}

			return (nome.Length > 31 ? nome.Substring(0, 31) : nome).Trim('\'');
		}
	}
}
