/*
 * Describes one column: its name, description, a string-to-string value map, display format and
 * optional time input format.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Engines
{
    public class ColumnDetail
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public Dictionary<string, string> EnumMap { get; set; }
		public FormatInfo Format { get; set; }
		public TimeInputFormat? TimeInputFormat { get; set; }
	}
}
