/*
 * Holds one row of the asset movement numbering data as a serializable entity keyed by
 * IdNumerazione. Each row carries an exercise code, a class code, a description, and the last
 * registration number and date. Each setter acts only when the new value differs from the stored
 * one. It then raises the changing notification, writes the value, and raises the changed
 * notification.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Rappresenta il dato NumerazioneMovimentiCespiti presente sul database.
	/// </summary>
	/// <remarks>
	/// <para>PRIMARY KEY: 
	/// IdNumerazione
	/// </para>
	/// </remarks>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "<Pending>")]
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class NumerazioneMovimentiCespitiEntity : AbstractCardEntity
	{
		private int mIdNumerazione;
		private short mEsercizio;
		private string mClasse;
		private string mDescrizione;
		private int mUltimoNumero;
		private DateTime mUltimaData;

		/// <summary>
		/// Adds no messages; Esercizio, Classe and Descrizione are marked Required by attribute,
		/// with nothing checked in code here.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		[DataMember]
		[Column(Name = "IdNumerazione")]
		public int IdNumerazione
		{
			get => mIdNumerazione;
			set
			{
				if (mIdNumerazione != value)
				{
					RaiseNotifyPropertyChanging("IdNumerazione");
					mIdNumerazione = value;
					RaiseNotifyPropertyChanged("IdNumerazione");
				}
			}
		}

		/// <summary>
		/// Property names and columns differ in this entity: Esercizio maps to CodEsercizio, Classe
		/// to CodClasse and UltimoNumero to UltimoNrReg, so anything working from column names must
		/// use those.
		/// </summary>
		[DataMember]
		[Required(Title = "Esercizio")]
		[Column(Name = "CodEsercizio")]
		public short Esercizio
		{
			get => mEsercizio;
			set
			{
				if (mEsercizio != value)
				{
					RaiseNotifyPropertyChanging("Esercizio");
					mEsercizio = value;
					RaiseNotifyPropertyChanged("Esercizio");
				}
			}
		}

		[DataMember]
		[Required(Title = "Classe")]
		[Column(Name = "CodClasse")]
		public string Classe
		{
			get => mClasse;
			set
			{
				if (mClasse != value)
				{
					RaiseNotifyPropertyChanging("Classe");
					mClasse = value;
					RaiseNotifyPropertyChanged("Classe");
				}
			}
		}

		[DataMember]
		[Required(Title = "Descrizione")]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get => mDescrizione;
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

		/// <summary>
		/// As in the bill numbering entity, the last number and the last date are the two
		/// properties marked NoTemplate.
		/// </summary>
		[DataMember]
		[Column(Name = "UltimoNrReg")]
		[NoTemplate]
		public int UltimoNumero
		{
			get => mUltimoNumero;
			set
			{
				if (mUltimoNumero != value)
				{
					RaiseNotifyPropertyChanging("UltimoNumero");
					mUltimoNumero = value;
					RaiseNotifyPropertyChanged("UltimoNumero");
				}
			}
		}

		[DataMember]
		[Column(Name = "UltimaData")]
		[NoTemplate]
		public DateTime UltimaData
		{
			get => mUltimaData;
			set
			{
				if (mUltimaData != value)
				{
					RaiseNotifyPropertyChanging("UltimaData");
					mUltimaData = value;
					RaiseNotifyPropertyChanged("UltimaData");
				}
			}
		}

		public NumerazioneMovimentiCespitiEntity()
		{
		}
	}
}
