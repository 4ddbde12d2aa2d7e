/*
 * Adds Articolo, DataRapporto, NumeroRapporto, Lotto, Matricola and NrCampione to
 * RigaStoricoMaster as DataMember properties mapped through Column, each backed by a private
 * field. Each setter wraps the assignment in RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged, and does so only when the value actually changes.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using System.Security.AccessControl;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaStoricoRdCMaster : RigaStoricoMaster
	{
		private string mArticolo;
		/// <summary>
		/// The Column name differs from the property name here (Articolo to CodArt, and likewise
		/// Lotto to CodLotto and Matricola to CodMatricola), so the column text and the notified
		/// name are different strings.
		/// </summary>
		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get => mArticolo; set
			{
				if (mArticolo != value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		private DateTime mDataRapporto;
		[DataMember]
		[Column(Name = "DataRapporto")]
		public DateTime DataRapporto
		{
			get => mDataRapporto; set
			{
				if (mDataRapporto != value)
				{
					// The changing call runs before the field is assigned and the changed call
					// after it; new properties should keep that order.
					RaiseNotifyPropertyChanging("DataRapporto");
					mDataRapporto = value;
					RaiseNotifyPropertyChanged("DataRapporto");
				}
			}
		}

		private string mNumeroRapporto;
		[DataMember]
		[Column(Name = "NumeroRapporto")]
		public string NumeroRapporto
		{
			get => mNumeroRapporto; set
			{
				if (mNumeroRapporto != value)
				{
					RaiseNotifyPropertyChanging("NumeroRapporto");
					mNumeroRapporto = value;
					RaiseNotifyPropertyChanged("NumeroRapporto");
				}
			}
		}

		private string mLotto;
		[DataMember]
		[Column(Name = "CodLotto")]
		public string Lotto
		{
			get => mLotto; set
			{
				if (mLotto != value)
				{
					RaiseNotifyPropertyChanging("Lotto");
					mLotto = value;
					RaiseNotifyPropertyChanged("Lotto");
				}
			}
		}

		private string mMatricola;
		[DataMember]
		[Column(Name = "CodMatricola")]
		public string Matricola
		{
			get => mMatricola; set
			{
				if (mMatricola != value)
				{
					RaiseNotifyPropertyChanging("Matricola");
					mMatricola = value;
					RaiseNotifyPropertyChanged("Matricola");
				}
			}
		}

		private int mNrCampione;
		[DataMember]
		[Column(Name = "NrCampione")]
		public int NrCampione
		{
			get => mNrCampione; set
			{
				// A new instance starts at 0, so assigning 0 as the first value raises no
				// notification at all.
				if (mNrCampione != value)
				{
					RaiseNotifyPropertyChanging("NrCampione");
					mNrCampione = value;
					RaiseNotifyPropertyChanged("NrCampione");
				}
			}
		}
	}
}
