/*
 * Provides an empty base for data-view entities plus serializable report catalogs: ReportSources
 * holds ReportSource entries, and each entry owns a ReportFiles list of ReportFile entries. Both
 * collections wrap a private List and forward the IList operations to it. They add
 * case-insensitive lookup by name and track a selected entry by index, raising PropertyChanged for
 * SelectedItem when the index moves. The selected index is serialized with the list, so a restored
 * catalog keeps its selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Linq;
using System.Collections;
using System.ComponentModel;

namespace Pellarex.EstroAF
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public abstract class AbstractDataViewEntity : AbstractParamEntity
	{
		protected AbstractDataViewEntity()
		{
		}
	}

	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class ReportSources : IList<ReportSource>, INotifyPropertyChanged
	{
		[DataMember]
		List<ReportSource> mReportSources;

		/// <summary>
		/// Private but a data member, so the selection survives serialization while callers can
		/// change it only through SelectedItem.
		/// </summary>
		[DataMember]
		private int SelectedIndex { get; set; }

		public ReportSource SelectedItem
		{
			get
			{
				// An empty list or a negative SelectedIndex yields null. Otherwise SelectedIndex is
				// used as stored; on a new instance it is 0.
				return (mReportSources != null && mReportSources.Count > 0 && SelectedIndex >= 0) ? mReportSources[SelectedIndex] : null;
			}
			// ReportSource does not override Equals, so IndexOf matches by reference. An item not
			// in the list gives -1, which makes the getter return null.
			set
			{
				// permette se vale nullo di settare a -1
				var index = mReportSources.IndexOf(value);
				// PropertyChanged fires only when the index changes. Insert, RemoveAt and Remove
				// leave SelectedIndex as it is.
				if (index != SelectedIndex)
				{
					SelectedIndex = index;
					RaiseNotifyPropertyChanged("SelectedItem");
				}
			}
		}

		public ReportSources()
		{
			mReportSources = new List<ReportSource>();
		}

		public int IndexOf(ReportSource item)
		{
			return mReportSources.IndexOf(item);
		}

		public void Insert(int index, ReportSource item)
		{
			mReportSources.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			mReportSources.RemoveAt(index);
		}

		public ReportSource this[int index]
		{
			get
			{
				return mReportSources[index];
			}
			set
			{
				mReportSources[index] = value;
			}
		}

		public ReportSource this[string name]
		{
			// Both sides are lowercased, so the match ignores case. When names repeat the first
			// match wins, and an unknown name gives null.
			get { return this.FirstOrDefault(a => a.Name.ToLower().Equals(name.ToLower())); }
		}

		public bool Contains(string name)
		{
			return this[name] != null;
		}

		public void Add(ReportSource item)
		{
			mReportSources.Add(item);
		}

		public void Clear()
		{
			mReportSources.Clear();
		}

		public bool Contains(ReportSource item)
		{
			return mReportSources.Contains(item);
		}

		public void CopyTo(ReportSource[] array, int arrayIndex)
		{
			// CopyTo and the untyped Copy share CopyToCore, which goes through ICollection.CopyTo
			// so any compatible Array can be the target.
			CopyToCore(array, arrayIndex);
		}

		public void Copy(Array array, int index)
		{
			CopyToCore(array, index);
		}

		public bool IsReadOnly { get { return false; } }

		public bool Remove(ReportSource item)
		{
			return mReportSources.Remove(item);
		}

		public int Count { get { return mReportSources.Count; } }

		private void CopyToCore(Array array, int index)
		{
			((ICollection)mReportSources).CopyTo(array, index);
		}

		public IEnumerator<ReportSource> GetEnumerator()
		{
			return mReportSources.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return mReportSources.GetEnumerator();
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaiseNotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}

	[DataContract]
	public sealed class ReportSource
	{
		/// <summary>
		/// Data-contract deserialization does not run this constructor, so on a restored instance
		/// Files holds whatever was serialized.
		/// </summary>
		public ReportSource()
		{
			Files = new ReportFiles();
		}

		[DataMember]
		public string Name { get; set; }
		[DataMember, EditorBrowsable(EditorBrowsableState.Never)]
		public string RelativePath { get; set; }
		[DataMember, EditorBrowsable(EditorBrowsableState.Never)]
		public ReportFiles Files { get; set; }
	}

	[DataContract]
	public class ReportFiles : IList<ReportFile>, INotifyPropertyChanged
	{
		[DataMember]
		protected List<ReportFile> mReportFiles;

		[DataMember]
		public int SelectedIndex { get; set; }

		public ReportFile SelectedItem
		{
			get
			{
				// Indexes the list directly, so an entry must exist at SelectedIndex; on a new,
				// empty list the index is 0 and this throws ArgumentOutOfRangeException.
				return mReportFiles[SelectedIndex];
			}
			set
			{
				var index = mReportFiles.IndexOf(value);
				// An item not in the list is ignored, so unlike ReportSources the selection cannot
				// be cleared to -1 through this setter.
				if (index != SelectedIndex && index >= 0)
				{
					SelectedIndex = index;
					RaiseNotifyPropertyChanged("SelectedItem");
				}
			}
		}

		public ReportFiles()
		{
			mReportFiles = new List<ReportFile>();
		}

		public int IndexOf(ReportFile item)
		{
			return mReportFiles.IndexOf(item);
		}

		public void Insert(int index, ReportFile item)
		{
			mReportFiles.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			mReportFiles.RemoveAt(index);
		}

		public ReportFile this[int index]
		{
			get
			{
				return mReportFiles[index];

			}
			set
			{
				mReportFiles[index] = value;
			}
		}

		public ReportFile this[string name]
		{
			get { return this.FirstOrDefault(a => a.Name.ToLower().Equals(name.ToLower())); }
		}

		public bool Contains(string name)
		{
			return this[name] != null;
		}

		public ReportFile FindByName(string name)
		{
			// Same case-insensitive, first-match lookup as the string indexer.
			return this[name];
		}

		public void Add(ReportFile item)
		{
			mReportFiles.Add(item);
		}

		public void Clear()
		{
			mReportFiles.Clear();
		}

		public bool Contains(ReportFile item)
		{
			return mReportFiles.Contains(item);
		}

		public void CopyTo(ReportFile[] array, int arrayIndex)
		{
			CopyToCore(array, arrayIndex);
		}

		public void Copy(Array array, int index)
		{
			CopyToCore(array, index);
		}

		public bool IsReadOnly { get { return false; } }

		public bool Remove(ReportFile item)
		{
			return mReportFiles.Remove(item);
		}

		public int Count { get { return mReportFiles.Count; } }

		private void CopyToCore(Array array, int index)
		{
			((ICollection)mReportFiles).CopyTo(array, index);
		}

		public IEnumerator<ReportFile> GetEnumerator()
		{
			return mReportFiles.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return mReportFiles.GetEnumerator();
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaiseNotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}

	/// <summary>
	/// Only Name, Description and IsCustom are data members; SourceName is left out of
	/// serialization and is null after a round trip.
	/// </summary>
	[DataContract]
	public class ReportFile
	{
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public bool IsCustom { get; set; }

		/// <summary>
		/// SourceName non serializzata è impostata solo da codice
		/// </summary>
		public string SourceName { get; set; }
	}
}
