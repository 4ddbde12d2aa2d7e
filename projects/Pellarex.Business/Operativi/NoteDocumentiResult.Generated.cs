/*
 * Result on EntityDataInfoBase holding two note strings, NoteTesta and NoteCoda.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class NoteDocumentiResult : EntityDataInfoBase
	{
		/// <summary>
		/// Starts out valid, and nothing in this class ever sets IsValid to false.
		/// </summary>
		public NoteDocumentiResult()
		{
			this.IsValid = true;
		}
		#region "Proprietà"
		[DataMember]
		public string NoteTesta
		{
			get;
			set;
		}
		[DataMember]
		public string NoteCoda
		{
			get;
			set;
		}
		#endregion
	}
}
