/*
 * Concrete DichiarazioneIvaReportEntity that fixes TipoStampaIvaAnnuale to LiquidazioniEffettuate
 * and adds a StampaNonDefinitive flag. Anno filtering and the non-zero Anno validation are
 * inherited unchanged.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Linq.Expressions;
using System.Xml.XPath;

using Pellarex.Common;

namespace Pellarex.Contabilita
{
	#region LiquidazioniEffettuateEntity
	#pragma warning disable 1591
	[DataContract(Name = "LiquidazioniEffettuateEntity",Namespace = "http://www.pellarex.it/entity")]
	public class LiquidazioniEffettuateEntity : DichiarazioneIvaReportEntity
	{
		#region Private Fields
		private	bool	mStampaNonDefinitive;
		#endregion

		#region Constructors
		public LiquidazioniEffettuateEntity(){
		}

		/// <summary>
		/// A constant with no setter: every instance reports LiquidazioniEffettuate.
		/// </summary>
		public override TipoStampaIva TipoStampaIvaAnnuale
		{
			get { return TipoStampaIva.LiquidazioniEffettuate; }
		} 
		#endregion
		
		#region Public Properties
		/// <summary>
		/// Starts false and is serialized, but carries no Column or DataParameter attribute, so it
		/// takes no part in the declared record selection.
		/// </summary>
		[DataMember]
		public bool	StampaNonDefinitive
		{
			get{return mStampaNonDefinitive;}
			set
			{
				if(mStampaNonDefinitive != value)
				{
					RaiseNotifyPropertyChanging("StampaNonDefinitive");
					mStampaNonDefinitive = value;
					RaiseNotifyPropertyChanged("StampaNonDefinitive");
				}
			}
		}
		#endregion
	}
	#pragma warning restore 1591
	#endregion
}
