/*
 * Describes one list view: its names, SQL text, table, key column, column and format definitions,
 * and mode flags. Most properties are data members, but Sql and SqlDetail carry only Column
 * attributes. Under DataContract serialization they are therefore not written out. Clone copies
 * every property and deep-copies the standard combo definitions, so the copy can be edited without
 * touching that list in the source.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DataListView : ICloneable
    {
		[DataMember]
		[Column("ListName")]
		public string ListName { get; set; }

		[DataMember]
		[Column("Header")]
		public string Header { get; set; }

		[DataMember]
		[Column("Description")]
		public string Description { get; set; }

		[DataMember]
		[Column("ViewName")]
		public string ViewName { get; set; }

		[DataMember]
		[Column("CardItemName")]
		public string CardItemName { get; set; }

		[DataMember]
		[Column("PrimaryKeyColumn")]
		public string PrimaryKeyColumn { get; set; }

		[DataMember]
		public bool HasDetail { get; set; }

		[DataMember]
		[Column("ColumnDefinitions")]
		public string ColumnDefinitions { get; set; }

		[DataMember]
		[Column("FormatConditions")]
		public string FormatConditions { get; set; }

		[DataMember]
		public bool IsFromCatalog { get; set; }

		[DataMember]
        public bool IsESCodeOnly { get; set; }

        /// <summary>
        /// The initializer applies to new instances; a copy made by Clone takes the source's value
        /// instead.
        /// </summary>
        [DataMember]
        public bool UseSimpleMode { get; set; } = true;

		/// <summary>
		/// There is no DataMember here, so a data-contract round trip drops this SQL text. Clone
		/// still copies it.
		/// </summary>
		[Column("Sql")]
		public string Sql { get; set; }

		[Column("SqlDetail")]
		public string SqlDetail { get; set; }

		[DataMember]
		[Column("TableName")]
		public string TableName { get; set; }

		[DataMember]
		[Column("OnlineDayColumn")]
		public string OnlineDayColumn { get; set; }

		[DataMember]
		public bool IsCustomNew { get; set; }

		[DataMember]
		public int ListIdSDP { get; set; }

		[DataMember]
		public List<UserColumnDefinitionInfo> StandardComboDefinitions { get; set; }



		/// <summary>
		/// Scalar and string properties are assigned directly. StandardComboDefinitions gets a new
		/// list of per-element clones, so adding to or removing from the copy's list does not
		/// change the source.
		/// </summary>
		public object Clone()
		{
			DataListView view = new DataListView()
			{
				ListName = this.ListName,
				Header = this.Header,
				Description = this.Description,
				ViewName = this.ViewName,
				CardItemName = this.CardItemName,
				TableName = this.TableName,
				PrimaryKeyColumn = this.PrimaryKeyColumn,
				Sql = this.Sql,
				HasDetail = this.HasDetail,
				SqlDetail = this.SqlDetail,
				ColumnDefinitions = this.ColumnDefinitions,
				FormatConditions = this.FormatConditions,
				IsFromCatalog = this.IsFromCatalog,
				IsESCodeOnly = this.IsESCodeOnly,
                OnlineDayColumn = this.OnlineDayColumn,
                UseSimpleMode = this.UseSimpleMode,
                IsCustomNew = this.IsCustomNew,
				ListIdSDP = this.ListIdSDP
			};

			// A null source list stays null in the copy rather than becoming an empty list.
			if (this.StandardComboDefinitions != null)
			{
				view.StandardComboDefinitions = new List<UserColumnDefinitionInfo>();

				foreach (UserColumnDefinitionInfo current in this.StandardComboDefinitions)
				{
					UserColumnDefinitionInfo clone = (UserColumnDefinitionInfo)current.Clone();
					// Index is set from the source element after cloning, so every copy keeps its
					// source's Index whatever Clone itself assigns.
					clone.Index = current.Index;
					view.StandardComboDefinitions.Add(clone);
				}
			}

			return view;
		}

		/// <summary>
		/// For example, ListName "Orders" and Header "Open" give "Orders - Open".
		/// </summary>
		public override string ToString()
		{
			return this.ListName + " - " + this.Header;
		}
	}
}
