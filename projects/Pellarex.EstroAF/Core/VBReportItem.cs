/*
 * Collects the inputs for one report and for its nested subreports. These are record-selection
 * parameters, table inserts with their parameters, formula values and a header text. Every list
 * starts empty, so the Set and Get methods can append directly. Each call adds a new entry and
 * none replaces an existing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
	[DataContract]
	public class VBReportItem
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public List<DataParameter> RecordSelections { get; set; } = new List<DataParameter>();



		[DataMember]
		public List<VBScriptReportLocation> Locations { get; set; } = new List<VBScriptReportLocation>();

		[DataMember]
		public List<VBScriptReportFormula> Formulas { get; set; } = new List<VBScriptReportFormula>();
        
        [DataMember]
        public List<VBReportItem> SubReports { get; set; } = new List<VBReportItem>();

        [DataMember]
        public string HeaderDataSelectionText { get; private set; }

        /// <summary>
        /// The integer codes are cast directly to DataType and Operator.
        /// </summary>
        public void SetLimit(string tableName, string fieldName, int dataType, int op, object value)
		{
			string fieldBackId = fieldName;
			// If a selection named fieldName already exists, the id gets a suffix of 1 plus the
			// number of selections whose Name starts with fieldName. For example, existing
			// "Amount" gives "Amount_2". With "Amount" and "Amount_2" present, the next id is
			// "Amount_3". A name such as "AmountTotal" also counts toward the suffix.
			if(this.RecordSelections.Any(a => a.Name == fieldName))
			{
				fieldBackId = $"{fieldName}_{1 + this.RecordSelections.Count(a => a.Name.StartsWith(fieldName))}";
			}
			this.RecordSelections.Add(new DataParameter(fieldBackId, fieldName, tableName, (DataType)dataType, (Operator)op, value));
		}
		/// <summary>
		/// Uses the same suffix scheme as SetLimit, but always with Operator.Between and the two
		/// bounds packed into a two-element object array.
		/// </summary>
		public void SetLimitBetween(string tableName, string fieldName, int dataType, object value1, object value2)
		{
			string fieldBackId = fieldName;
			if (this.RecordSelections.Any(a => a.Name == fieldName))
			{
				fieldBackId = $"{fieldName}_{1 + this.RecordSelections.Count(a => a.Name.StartsWith(fieldName))}";
			}
			this.RecordSelections.Add(new DataParameter(fieldBackId, fieldName, tableName, (DataType)dataType, Operator.Between, new object[] { value1, value2 }));
		}
        public void SetHeaderDataSelectionText(string header)
        {
            this.HeaderDataSelectionText = header;
        }

		/// <summary>
		/// A null parameters argument yields an empty DataParameters. Otherwise only the elements
		/// that are DataParameter instances are kept, so other objects and nulls are dropped.
		/// </summary>
		public void SetLocation(string _rpt, string insertStatement, object[] parameters = null)
		{
			DataParameters p = new DataParameters();
			if(parameters != null)
			{
				p = new DataParameters(parameters.OfType<DataParameter>().ToArray());
			}
			this.Locations.Add(new VBScriptReportLocation()
			{
				ReportTable = _rpt,
				Query = insertStatement,
				Parameters = p
			});
		}

		public void SetFormula(string formula, object value)
		{
			this.Formulas.Add(new VBScriptReportFormula()
			{
				ReportFormula = formula,
				Value = value
			});
		}

		/// <summary>
		/// Each call appends a new child, even when one with the same name already exists. The
		/// caller fills the returned item, which is already attached.
		/// </summary>
		public VBReportItem GetSubReport(string name)
		{
			VBReportItem item = new VBReportItem()
			{
				Name = name
			};
			this.SubReports.Add(item);
			return item;
		}
    }

	[DataContract]
	public class VBScriptReportLocation
	{
		[DataMember]
		public string ReportTable { get; set; }

		[DataMember]
		public string Query { get; set; }

		[DataMember]
		public DataParameters Parameters { get; set; }


	}
	[DataContract]
	public class VBScriptReportFormula
	{
		[DataMember]
		public string ReportFormula { get; set; }

		[DataMember]
		public object Value { get; set; }
	}
}
