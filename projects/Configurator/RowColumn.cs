using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
	/// <summary>
	/// Represents a row column.
	/// </summary>
	[DataContract]
	public class RowColumn : AbstractUpdatableEntity
	{
		/// <summary>
		/// The string fields start as null. Nothing in this class requires ParentTable and
		/// ParentData to be set together.
		/// </summary>
		private string mName;
		private DataType mDataType;
		private string mParentTable;
		private string mParentData;

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "Name")]
		public string Name
		{
			get
			{
				return this.mName;
			}
			set
			{
				// Equal content counts as unchanged, so reassigning the same name raises neither
				// event. The same holds for every setter in this class.
				if (this.mName != value)
				{
					// The text passed to both events must match the property name exactly, or
					// listeners keyed on the name will miss the change.
					this.RaiseNotifyPropertyChanging("Name");
					this.mName = value;
					this.RaiseNotifyPropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Gets or sets the data type.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "DataType")]
		public DataType DataType
		{
			get
			{
				return this.mDataType;
			}
			set
			{
				if (this.mDataType != value)
				{
					this.RaiseNotifyPropertyChanging("DataType");
					this.mDataType = value;
					this.RaiseNotifyPropertyChanged("DataType");
				}
			}
		}

		/// <summary>
		/// Gets or sets the parent table.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "ParentTable")]
		public string ParentTable
		{
			get
			{
				return this.mParentTable;
			}
			set
			{
				if (this.mParentTable != value)
				{
					this.RaiseNotifyPropertyChanging("ParentTable");
					this.mParentTable = value;
					this.RaiseNotifyPropertyChanged("ParentTable");
				}
			}
		}

		/// <summary>
		/// Gets or sets the parent data.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "ParentData")]
		public string ParentData
		{
			get
			{
				return this.mParentData;
			}
			set
			{
				if (this.mParentData != value)
				{
					this.RaiseNotifyPropertyChanging("ParentData");
					this.mParentData = value;
					this.RaiseNotifyPropertyChanged("ParentData");
				}
			}
		}
	}
}
