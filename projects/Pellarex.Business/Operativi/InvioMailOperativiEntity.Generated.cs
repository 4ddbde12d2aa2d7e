/*
 * Mail-sending entity that extends InvioMailEntity with document filters and a required
 * FincatoDefault. Every property follows one pattern: the setter compares the new value with the
 * backing field and, only when they differ, raises the changing notification, stores the value and
 * raises the changed notification. Assigning an equal value is therefore silent.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class InvioMailOperativiEntity : InvioMailEntity
	{
		/// <summary>
		/// Backing fields, one per property. Write them only through the properties, or listeners
		/// miss the change.
		/// </summary>
		private TipoFamigliaDocumento mTipoFamiglia;
		private string mDaNumeroDocumento;
		private string mANumeroDocumento;
		private string mProprieta;
		private string mNumerazione;
		private short mStatoOrdine;
		private string mFincatoDefault;

		/// <summary>
		/// Runs only the base validation and adds no rule of its own, so nothing here checks that
		/// DaNumeroDocumento and ANumeroDocumento form an ordered range.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);
		}
		/// <summary>
		/// The serialized member name is F01, not the property name. Renaming the property keeps
		/// the wire format, but changing Name breaks it for any peer using this contract.
		/// DataParameter exposes the value as TipoFamiglia in group Filtri.
		/// </summary>
		[DataMember ( Name = "F01" )]
		[DataParameter ( Name = "TipoFamiglia", Group = "Filtri" )]
		public TipoFamigliaDocumento TipoFamiglia
		{
			get
			{
				return this.mTipoFamiglia;
			}
			set
			{
				if ( this.mTipoFamiglia != value )
				{
					// Changing is raised while the field still holds the old value, and changed
					// only after the store, so handlers can read both states.
					this.RaiseNotifyPropertyChanging ( "TipoFamiglia" );
					this.mTipoFamiglia = value;
					this.RaiseNotifyPropertyChanged ( "TipoFamiglia" );
				}
			}
		}
		[DataMember ( Name = "F05" )]
		[StringLen(20)]
		public string DaNumeroDocumento
		{
			get
			{
				return this.mDaNumeroDocumento;
			}
			set
			{
				if ( this.mDaNumeroDocumento != value )
				{
					this.RaiseNotifyPropertyChanging ( "DaNumeroDocumento" );
					this.mDaNumeroDocumento = value;
					this.RaiseNotifyPropertyChanged ( "DaNumeroDocumento" );
				}
			}
		}
		[DataMember ( Name = "F06" )]
		[StringLen(20)]
		public string ANumeroDocumento
		{
			get
			{
				return this.mANumeroDocumento;
			}
			set
			{
				if ( this.mANumeroDocumento != value )
				{
					this.RaiseNotifyPropertyChanging ( "ANumeroDocumento" );
					this.mANumeroDocumento = value;
					this.RaiseNotifyPropertyChanged ( "ANumeroDocumento" );
				}
			}
		}
		/// <summary>
		/// Published as parameter ProprietaDocumento rather than Proprieta. Any lookup by parameter
		/// name must use that string.
		/// </summary>
		[DataMember ( Name = "F08" )]
		[DataParameter ( Name = "ProprietaDocumento", Group = "Filtri" )]
		[StringLen(10)]
		public string Proprieta
		{
			get
			{
				return this.mProprieta;
			}
			set
			{
				if ( this.mProprieta != value )
				{
					this.RaiseNotifyPropertyChanging ( "Proprieta" );
					this.mProprieta = value;
					this.RaiseNotifyPropertyChanged ( "Proprieta" );
				}
			}
		}
		[DataMember ( Name = "F09" )]
		[DataParameter ( Name = "Numerazione", Group = "Filtri" )]
		public string Numerazione
		{
			get
			{
				return this.mNumerazione;
			}
			set
			{
				if ( this.mNumerazione != value )
				{
					this.RaiseNotifyPropertyChanging ( "Numerazione" );
					this.mNumerazione = value;
					this.RaiseNotifyPropertyChanged ( "Numerazione" );
				}
			}
		}
		/// <summary>
		/// StatoOrdine and FincatoDefault use default member names, unlike the F-coded members
		/// above.
		/// </summary>
		[DataMember()]
		[DataParameter ( Name = "StatoOrdine", Group = "Filtri" )]
		public short StatoOrdine
		{
			get
			{
				return this.mStatoOrdine;
			}
			set
			{
				if ( this.mStatoOrdine != value )
				{
					this.RaiseNotifyPropertyChanging ( "StatoOrdine" );
					this.mStatoOrdine = value;
					this.RaiseNotifyPropertyChanged ( "StatoOrdine" );
				}
			}
		}
		[DataMember()]
		[Required()]
		public string FincatoDefault
		{
			get
			{
				return this.mFincatoDefault;
			}
			set
			{
				if ( this.mFincatoDefault != value )
				{
					this.RaiseNotifyPropertyChanging ( "FincatoDefault" );
					this.mFincatoDefault = value;
					this.RaiseNotifyPropertyChanged ( "FincatoDefault" );
				}
			}
		}
	}
}
