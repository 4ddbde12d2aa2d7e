/*
 * Holds one service row of a carrier record: parent and row identifiers, a service id and code,
 * and a description. It defines only change-notifying properties. Each setter compares the new
 * value with the stored one and raises the changing and changed notifications around the
 * assignment only when they differ, so reassigning equal values raises nothing.
 */
using System.Runtime.Serialization;


using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
	public class RigaServiziSpedizioneVettori : AbstractUpdatableEntity
	{
		private int mIdAnagrafica;

		/// <summary>
		/// Identificativo anagrafica
		/// </summary>
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		private int mIdRiga;

		/// <summary>
		/// Identificativo riga
		/// </summary>
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		private int mNrRiga;

		/// <summary>
		/// Numero riga
		/// </summary>
		[DataMember]
		[Column(Name = "NrRiga")]
		public int NrRiga
		{
			get { return mNrRiga; }
			set
			{
				if (mNrRiga != value)
				{
					RaiseNotifyPropertyChanging("NrRiga");
					mNrRiga = value;
					RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}

		/// <summary>
		/// IdServizio and CodServizio are stored side by side. Nothing in this class keeps them
		/// consistent when one of them changes.
		/// </summary>
		private int mIdServizio;

		/// <summary>
		/// Identificativo servizio
		/// </summary>
		[DataMember]
		[Column(Name = "IdServizio")]
		public int IdServizio
		{
			get { return mIdServizio; }
			set
			{
				if (mIdServizio != value)
				{
					RaiseNotifyPropertyChanging("IdServizio");
					mIdServizio = value;
					RaiseNotifyPropertyChanged("IdServizio");
				}
			}
		}

		private string mCodServizio;

		/// <summary>
		/// Codice Servizio
		/// </summary>
		[DataMember]
		[Column(Name = "CodServizio")]
		public string CodServizio
		{
			get { return mCodServizio; }
			set
			{
				// String comparison is ordinal and case-sensitive, so changing only letter case
				// counts as a change and notifies.
				if (mCodServizio != value)
				{
					RaiseNotifyPropertyChanging("CodServizio");
					mCodServizio = value;
					RaiseNotifyPropertyChanged("CodServizio");
				}
			}
		}

		/// <summary>
		/// Unlike the description of RigaVariante, this one carries no Required attribute.
		/// </summary>
		private string mDescrizione;

		/// <summary>
		/// Descrizione
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
	}
}
