/*
 * Parameters for a per-article price list report. TipoAnagrafica, IdAnagrafica, DataRiferimento
 * and Ivato are report parameters in the LocationParameters group. IdAnagrafica overrides the base
 * property and is marked Required, and DataRiferimento takes the application date as its dynamic
 * default. OnIsValid adds no messages of its own.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Enum = Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class ListinoXArticoloReportEntity : InvioMailBaseReportEntity
    {
		private Enum.TipoAnagrafica mTipoAnagrafica;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name="TipoAnagrafica")]
		public Enum.TipoAnagrafica TipoAnagrafica
		{
			get { return mTipoAnagrafica; }
			set
			{
				if (mTipoAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("TipoAnagrafica");
					mTipoAnagrafica = value;
					RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}
		private int mIdAnagrafica;
		/// <summary>
		/// This override never calls the base accessors, so the value lives only in this class's
		/// mIdAnagrafica field.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name="IdAnagrafica")]
		[Required()]
		public override int IdAnagrafica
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
		private DateTime mDataRiferimento;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name="DataRiferimento")]
		[DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
		public DateTime DataRiferimento
		{
			get { return mDataRiferimento; }
			set
			{
				if (mDataRiferimento != value)
				{
					RaiseNotifyPropertyChanging("DataRiferimento");
					mDataRiferimento = value;
					RaiseNotifyPropertyChanged("DataRiferimento");
				}
			}
		}
		private bool mListinoIvato;
		/// <summary>
		/// The report parameter is named Ivato, not ListinoIvato, so code that looks up parameters
		/// by name must use Ivato.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name="Ivato")]
		public bool ListinoIvato
		{
			get { return mListinoIvato; }
			set
			{
				if (mListinoIvato != value)
				{
					RaiseNotifyPropertyChanging("ListinoIvato");
					mListinoIvato = value;
					RaiseNotifyPropertyChanged("ListinoIvato");
				}
			}
		}
		
		
		  protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
