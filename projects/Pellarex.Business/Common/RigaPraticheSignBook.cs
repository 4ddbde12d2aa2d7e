/*
 * Describes one row of a temporary table of signing procedures. It holds the temporary row number,
 * signing state, procedure code and id, link, description, send date as text, first signer,
 * signature type description, document count and error text. Every property follows the same
 * pattern: when the value differs, it raises a changing notification, writes the backing field and
 * raises a changed notification. Several properties read columns under other names, such as
 * StatoFirma from StatoFirmaSignBook and UrlPratica from Url, so the Column attribute rather than
 * the property name decides the source.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Shares its AbstractTempTableItem base with RigaFileDaProcessareSignBook, and both classes
    /// declare NrRigaTemporaneo and Descrizione with the same column names.
    /// </summary>
    [DataContract(Namespace=EntityHelper.NAMESPACE)]
    public class RigaPraticheSignBook : AbstractTempTableItem
    {
        #region Dynamic
		private int mNrRigaTemporaneo;
		/// <summary>
		/// NrRigaTemporaneo
		/// </summary>
		[DataMember]
		[Column(Name = "NrRigaTemporaneo")]
		public int NrRigaTemporaneo

		{
			get { return mNrRigaTemporaneo; }
			set
			{
				if(mNrRigaTemporaneo != value)
				{
					RaiseNotifyPropertyChanging("NrRigaTemporaneo");
					mNrRigaTemporaneo = value;
					RaiseNotifyPropertyChanged("NrRigaTemporaneo");
				}
			}
		}
        /// <summary>
        /// The enum compares by its underlying value, and a new row holds the enum's zero value
        /// until set.
        /// </summary>
        private Enum.StatoPraticaSignBook mStatoFirma;
		/// <summary>
		/// StatoFirma
		/// </summary>
		[DataMember]
		[Column(Name="StatoFirmaSignBook")]
		public Enum.StatoPraticaSignBook StatoFirma

		{
			get { return mStatoFirma; }
			set
			{
				if(mStatoFirma != value)
				{
					RaiseNotifyPropertyChanging("StatoFirma");
					mStatoFirma = value;
					RaiseNotifyPropertyChanged("StatoFirma");
				}
			}
		}
		/// <summary>
		/// The procedure code and id are both strings read from columns ending in SignBook.
		/// IdPratica is a string, unlike the int ids of the other row classes, so no numeric
		/// conversion happens here.
		/// </summary>
		private string mCodicePraticaFirma;
		/// <summary>
		/// CodicePraticaFirma
		/// </summary>
		[DataMember]
		[Column(Name = "CodicePraticaFirmaSignBook")]
		public string CodicePraticaFirma

		{
			get { return mCodicePraticaFirma; }
			set
			{
				if(mCodicePraticaFirma != value)
				{
					RaiseNotifyPropertyChanging("CodicePraticaFirma");
					mCodicePraticaFirma = value;
					RaiseNotifyPropertyChanged("CodicePraticaFirma");
				}
			}
		}
		private string mIdPratica;
		/// <summary>
		/// IdPratica
		/// </summary>
		[DataMember]
		[Column(Name = "IdPraticaFirmaSignBook")]
		public string IdPratica

		{
			get { return mIdPratica; }
			set
			{
				if(mIdPratica != value)
				{
					RaiseNotifyPropertyChanging("IdPratica");
					mIdPratica = value;
					RaiseNotifyPropertyChanged("IdPratica");
				}
			}
		}
		/// <summary>
		/// UrlPratica maps to the plain column Url.
		/// </summary>
		private string mUrlPratica;
		/// <summary>
		/// UrlPratica
		/// </summary>
		[DataMember]
		[Column(Name = "Url")]
		public string UrlPratica

		{
			get { return mUrlPratica; }
			set
			{
				if(mUrlPratica != value)
				{
					RaiseNotifyPropertyChanging("UrlPratica");
					mUrlPratica = value;
					RaiseNotifyPropertyChanged("UrlPratica");
				}
			}
		}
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
				if(mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		/// <summary>
		/// The send date is held as a string, not a DateTime, and nothing in this class parses or
		/// formats it.
		/// </summary>
		private string mDataInvioDescrizione;
		/// <summary>
		/// DataInvioDescrizione
		/// </summary>
		[DataMember]
		[Column(Name = "DataInvioDescrizione")]
		public string DataInvioDescrizione

		{
			get { return mDataInvioDescrizione; }
			set
			{
				if(mDataInvioDescrizione != value)
				{
					RaiseNotifyPropertyChanging("DataInvioDescrizione");
					mDataInvioDescrizione = value;
					RaiseNotifyPropertyChanged("DataInvioDescrizione");
				}
			}
		}
		/// <summary>
		/// First signer as text, read from the PrimoFirmatario column; an equal string assigned
		/// again raises nothing.
		/// </summary>
		private string mPrimoFirmatario;
		/// <summary>
		/// PrimoFirmatario
		/// </summary>
		[DataMember]
		[Column(Name = "PrimoFirmatario")]
		public string PrimoFirmatario

		{
			get { return mPrimoFirmatario; }
			set
			{
				if(mPrimoFirmatario != value)
				{
					RaiseNotifyPropertyChanging("PrimoFirmatario");
					mPrimoFirmatario = value;
					RaiseNotifyPropertyChanged("PrimoFirmatario");
				}
			}
		}
		private string mDescrizioneTipoFirma;
		/// <summary>
		/// DescrizioneTipoFirma
		/// </summary>
		[DataMember]
		[Column(Name = "DescrizioneTipoFirma")]
		public string DescrizioneTipoFirma

		{
			get { return mDescrizioneTipoFirma; }
			set
			{
				if(mDescrizioneTipoFirma != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneTipoFirma");
					mDescrizioneTipoFirma = value;
					RaiseNotifyPropertyChanged("DescrizioneTipoFirma");
				}
			}
		}
		/// <summary>
		/// Document count, which is 0 on a new row until assigned.
		/// </summary>
		private int mNumeroDocumenti;
		/// <summary>
		/// NumeroDocumenti
		/// </summary>
		[DataMember]
		[Column(Name = "NumeroDocumenti")]
		public int NumeroDocumenti

		{
			get { return mNumeroDocumenti; }
			set
			{
				if(mNumeroDocumenti != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumenti");
					mNumeroDocumenti = value;
					RaiseNotifyPropertyChanged("NumeroDocumenti");
				}
			}
		}
		/// <summary>
		/// Error text, which is null on a new row until assigned. Because != compares string
		/// content, re-assigning the same text raises nothing.
		/// </summary>
		private string mErrore;
		/// <summary>
		/// Errore
		/// </summary>
		[DataMember]
		[Column(Name = "Errore")]
		public string Errore

		{
			get { return mErrore; }
			set
			{
				if(mErrore != value)
				{
					RaiseNotifyPropertyChanging("Errore");
					mErrore = value;
					RaiseNotifyPropertyChanged("Errore");
				}
			}
		}
		#endregion
    }
}
