/*
 * Describes a DMS document attached to a declaration row, adding the row id, a sample number and a
 * full file name built from the inherited document info.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Qualita
{
	public class RigaAllegatoDocumentazione : DMSDocInfo
	{

		private int mIdRigaDichiarazione;

		[DataMember]
		public int IdRigaDichiarazione
		{
			get { return mIdRigaDichiarazione; }
			set
			{
				if (mIdRigaDichiarazione != value)
				{
					RaiseNotifyPropertyChanging("IdRigaDichiarazione");
					mIdRigaDichiarazione = value;
					RaiseNotifyPropertyChanged("IdRigaDichiarazione");
				}
			}
		}

		[DataMember]
		public int NrCampione { get; set; }

		/// <summary>
		/// Joins Name and FileExtension with a dot: "verbale" and "pdf" give "verbale.pdf", and a
		/// null extension gives "verbale.".
		/// </summary>
		public string NomeCompleto { get { return this.Name + "." + this.FileExtension; } }

	}
}
