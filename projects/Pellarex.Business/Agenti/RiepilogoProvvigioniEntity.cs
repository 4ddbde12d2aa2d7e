/*
 * Holds the input parameters of a commission summary report as a data contract derived from
 * InvioMailBaseReportEntity. The document-date range and the agent identifier are declared as
 * RecordSelections on ATTDocTeste and STDAnagraficaAgenti, while PerTipoDocumento and TipoStampa
 * carry no DataParameter. Every setter raises the changing and changed notifications around the
 * store, and only when the value differs. OnIsValid first runs the base validation and then fills
 * in a missing end of the date range, so it changes the entity instead of reporting an error.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
	// meta:resource:file=RiepilogoProvvigioniEntity.resx
	/// <summary>Dettagli, inizialmente, il filtro di selezione dei dati per il parametro Filtro Elementi</summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RiepilogoProvvigioniEntity : InvioMailBaseReportEntity
	{
        private PerTipo mPerTipoDocumento;
        [DataMember]
        public PerTipo PerTipoDocumento
        {
            get 
            {
                return this.mPerTipoDocumento; 
            }
            set
            {
                if (this.mPerTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("PerTipoDocumento");
                    this.mPerTipoDocumento = value;
                    RaiseNotifyPropertyChanged("PerTipoDocumento"); 
                }
            }
        }
		
		private DateTime mDallaData;
		/// <summary>
		/// Inclusive document-date range. DallaData is GreatEqual, named DataDocumentoDa, with
		/// default FirstDayOfMonth. AllaData is LessEqual, named DataDocumentoA, with default
		/// LastDayOfMonth.
		/// </summary>
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.GreatEqual,
			TableName="ATTDocTeste", 
			FieldName = "DataDocumento",
			Name="DataDocumentoDa",
            IgnoreIfDefault = true
            )]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
		public DateTime DallaData
		{
			get 
			{
                return mDallaData;
			}
			set 
			{
                if (mDallaData != value)
				{
					RaiseNotifyPropertyChanging("DallaData");
                    mDallaData = value;
					RaiseNotifyPropertyChanged("DallaData");
				}
			}
		}

		private DateTime mAllaData;
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.LessEqual,
			TableName="ATTDocTeste", 
			FieldName = "DataDocumento",
			Name="DataDocumentoA",
            IgnoreIfDefault = true
            )]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
		public DateTime AllaData
		{
			get 
			{
                return mAllaData;
			}
			set 
			{
                if (mAllaData != value)
				{
					RaiseNotifyPropertyChanging("AllaData");
                    mAllaData = value;
					RaiseNotifyPropertyChanged("AllaData");
				}
			}
		}

		private int mIdAnagrafica;
		/// <summary>
		/// Agent filter: an Equal selection on STDAnagraficaAgenti.IdAnagrafica with
		/// IgnoreIfDefault set, so the default 0 is marked as ignorable.
		/// </summary>
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.Equal,
            TableName = "STDAnagraficaAgenti", 
			FieldName = "IdAnagrafica",
			Name="IdAnagrafica",
            IgnoreIfDefault = true
            )]
        public override int IdAnagrafica
		{
			get 
			{
                return mIdAnagrafica;
			}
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

        // meta:resource:property=TipoStampa.displayname=ContentMessage
        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get
            {
                return this.mTipoStampa;
            }
            set
            {
                if (this.mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampa");
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }
        /// <summary>
        /// The backing field is declared after its property; the order has no effect on the class.
        /// </summary>
        private TipoStampaSinteticaDettagliata mTipoStampa;

		/// <summary>
		/// Completa l'intervallo di date quando ne è impostato un solo estremo
		/// </summary>
		/// <param name="messageList"></param>
		protected override void OnIsValid(MessageList messageList)
		{
            base.OnIsValid(messageList);
			// When only the end is set, the start is taken from DateUtility.PrimoGiornoMese of
			// UserContext.Current.DataApplicazione, not from AllaData. With an application date in
			// March, DallaData is filled from March whatever month AllaData holds.
			if (DBHelper.IsNullDate(this.DallaData) && !DBHelper.IsNullDate(this.AllaData))
			{
				this.DallaData = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
				return;
			}
			// In the opposite case, a start without an end gets its end from
			// DateUtility.UltimoGiornoMese of the same application date. When both ends are null
			// or both are set, nothing changes and no message is added.
			if (!DBHelper.IsNullDate(this.DallaData) && DBHelper.IsNullDate(this.AllaData))
			{
				this.AllaData = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
			}
		}
	}

}
