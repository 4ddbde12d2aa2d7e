/*
 * Adds RagioneSociale, CodClasseQualificazione, DescrizioneClasseQualificazione and
 * DataQuestionario to RigaStoricoMaster, each kept in a private field behind a DataMember property
 * with a matching Column name. Each setter calls RaiseNotifyPropertyChanging, assigns the field,
 * then calls RaiseNotifyPropertyChanged, and does all three only when the new value differs from
 * the stored one.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaStoricoFornitoreMaster : RigaStoricoMaster
	{
		private string mRagioneSociale;
		[DataMember]
		[Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get => mRagioneSociale; set
			{
				// String != compares contents ordinally, so assigning an equal string raises
				// nothing, while null and empty count as different and raise both calls.
				if (mRagioneSociale != value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		private string mCodClasseQualificazione;
		[DataMember]
		[Column(Name = "CodClasseQualificazione")]
		public string CodClasseQualificazione
		{
			get => mCodClasseQualificazione; set
			{
				if (mCodClasseQualificazione != value)
				{
					RaiseNotifyPropertyChanging("CodClasseQualificazione");
					mCodClasseQualificazione = value;
					RaiseNotifyPropertyChanged("CodClasseQualificazione");
				}
			}
		}

		private string mDescrizioneClasseQualificazione;
		[DataMember]
		[Column(Name = "DescrizioneClasseQualificazione")]
		public string DescrizioneClasseQualificazione
		{
			get => mDescrizioneClasseQualificazione; set
			{
				if (mDescrizioneClasseQualificazione != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneClasseQualificazione");
					mDescrizioneClasseQualificazione = value;
					RaiseNotifyPropertyChanged("DescrizioneClasseQualificazione");
				}
			}
		}

		private DateTime mDataQuestionario;
		[DataMember]
		[Column(Name = "DataQuestionario")]
		public DateTime DataQuestionario
		{
			get => mDataQuestionario; set
			{
				// DateTime inequality compares ticks only, so a value with the same ticks but a
				// different Kind counts as unchanged and the stored Kind is kept.
				if (mDataQuestionario != value)
				{
					RaiseNotifyPropertyChanging("DataQuestionario");
					mDataQuestionario = value;
					RaiseNotifyPropertyChanged("DataQuestionario");
				}
			}
		}
	}
}
