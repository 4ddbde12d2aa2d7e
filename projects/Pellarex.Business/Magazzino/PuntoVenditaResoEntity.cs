/*
 * Entity keyed on DataScontrino, ProgressivoScontrino and MatricolaRegistratore. Each sits behind
 * a setter that makes the changing and changed calls only when the value differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaResoEntity : AbstractCodeWindowEntity
	{

		/// <summary>
		/// Defaults to DateTime.MinValue until set. DateTime != compares ticks only, so two values
		/// with equal ticks but a different Kind count as equal and raise nothing.
		/// </summary>
		private DateTime mDataScontrino;
		[DataMember]
		public DateTime DataScontrino { get { return mDataScontrino; } set { if (mDataScontrino != value) { RaiseNotifyPropertyChanging("DataScontrino"); mDataScontrino = value; RaiseNotifyPropertyChanged("DataScontrino"); } } }

		private string mProgressivoScontrino;
		[DataMember]
		public string ProgressivoScontrino { get { return mProgressivoScontrino; } set { if (mProgressivoScontrino != value) { RaiseNotifyPropertyChanging("ProgressivoScontrino"); mProgressivoScontrino = value; RaiseNotifyPropertyChanged("ProgressivoScontrino"); } } }

		private string mMatricolaRegistratore;
		[DataMember]
		public string MatricolaRegistratore { get { return mMatricolaRegistratore; } set { if (mMatricolaRegistratore != value) { RaiseNotifyPropertyChanging("MatricolaRegistratore"); mMatricolaRegistratore = value; RaiseNotifyPropertyChanged("MatricolaRegistratore"); } } }

	}
}
