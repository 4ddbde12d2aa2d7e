/*
 * Report entity that selects a BilancioRiclassificato by IdBilancio and a TipoStampa, and picks
 * the matching report source. It can also hold a RiclassificazioneBilancio object given through
 * SetBilancio. Validation adds a message for a zero IdBilancio and another for TipoStampa
 * NonDefinito. When FetchReportSource is called for "TipoStampa", it maps five print types onto
 * three report-source keys; any other property name goes to the base class.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Linq.Expressions;
using System.Xml.XPath;

using Pellarex.Common;

namespace Pellarex.Contabilita
{
	#region RiclassificazioneBilancioReportEntity
	#pragma warning disable 1591
	[DataContract(Name = "RiclassificazioneBilancioReportEntity",Namespace = "http://www.pellarex.it/entity")]
	public class RiclassificazioneBilancioReportEntity : InvioMailBaseReportEntity
	{
		#region Private Fields
		private	short	mIdBilancio;
		private	TipoStampaBilancio	mTipoStampa;
		#endregion

		#region Constructors
		public RiclassificazioneBilancioReportEntity(){
		}
		#endregion
		
		#region Public Properties
		/// <summary>
		/// MapInputProperty is given without SourcePropertyName here, unlike Anno in
		/// DichiarazioneIvaReportEntity.
		/// </summary>
		[DataMember]
		[MapInputProperty]
		public short	IdBilancio
		{
			get{return mIdBilancio;}
			set
			{
				if(mIdBilancio != value)
				{
					RaiseNotifyPropertyChanging("IdBilancio");
					mIdBilancio = value;
					RaiseNotifyPropertyChanged("IdBilancio");
				}
			}
		}
		[DataMember]
		public TipoStampaBilancio	TipoStampa
		{
			get{return mTipoStampa;}
			set
			{
				if(mTipoStampa != value)
				{
					RaiseNotifyPropertyChanging("TipoStampa");
					mTipoStampa = value;
					RaiseNotifyPropertyChanged("TipoStampa");
				}
			}
		}
		#endregion
		
        #region Complex Properties

		/// <summary>
		/// The setter is protected, so outside code can assign this only through SetBilancio. It is
		/// a DataMember, so the assigned object is serialized with the entity.
		/// </summary>
		[DataMember]
		public RiclassificazioneBilancio	RiclassificazioneBilancioEDI
		{
			get;
			protected set;
		}
		#endregion
        
		/// <summary>
		/// Both checks are independent, so one call can add two messages. The second uses the
		/// overload without a property name.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if ( IdBilancio == 0 )
			{
				messageList.Add(new MessageItem("Selezionare una riclassificazione di Bilancio", -1, "IdBilancio"));
			}
			if( TipoStampa == TipoStampaBilancio.NonDefinito )
			{
                messageList.Add(new MessageItem("Selezionare il tipo di stampa desiderata", -1));
			}
		}

		protected override void FetchReportSource(string propertyName)
		{
			// Only "TipoStampa" is handled here, and in that case base.FetchReportSource is not
			// called; every other property name is passed to the base.
			if (propertyName == "TipoStampa")
			{
				// For example, DettaglioContiNonCollegatiEsercizioPrecedente selects
				// "ContiNonCollegati". Values not listed, such as NonDefinito, leave SelectedItem
				// as it was.
				switch (TipoStampa)
				{
					case TipoStampaBilancio.SoloStruttura:
					case TipoStampaBilancio.DettaglioContiCollegati:
						{
							ReportSources.SelectedItem = ReportSources["StrutturaBilancioRiclassificato"];
							break;
						}
					case TipoStampaBilancio.DettaglioContiNonCollegatiEsercizioCorrente:
					case TipoStampaBilancio.DettaglioContiNonCollegatiEsercizioPrecedente:
						{
							ReportSources.SelectedItem = ReportSources["ContiNonCollegati"];
							break;
						}
					case TipoStampaBilancio.RigheDisattiveConContiCollegati:
						{
							ReportSources.SelectedItem = ReportSources["RigheNonAttive"];
							break;
						}
				}
				
			}
			else
				base.FetchReportSource(propertyName);
		}

		/// <summary>
		/// Stores the reference as given; passing null clears the property.
		/// </summary>
		public void SetBilancio(RiclassificazioneBilancio riclassificazioneBilancio)
		{
			RiclassificazioneBilancioEDI = riclassificazioneBilancio;
		}
	}
	#pragma warning restore 1591
	#endregion
}
