/*
 * Holds the header of a simulated order for billing as a serializable temp-table item: customer
 * key and name, input date, currency, existing order id and flag, generated document id, agent,
 * and job, payment and cost-centre codes. Every setter compares the new value with the stored
 * field and, only on a real change, raises a changing notification, assigns and raises a changed
 * one. Its IdDocRelationInfo uses the same column name as the simulated rows and the outcome
 * headers. Fields start at type defaults, so OrdineAperto and DettagliCdc read false and ids read
 * 0 until set.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TestaSimulazioneOrdineFatturazione : AbstractTempTableItem
	{
		#region Private Members
		private int mIdDocRelationInfo;
		private string mRagioneSociale;
		private int mIdAnagrafica;
		private DateTime mDataDocumento;
		private string mDivisa;
		private int mIdDocOrdine;
		private bool mOrdineAperto;
		private int mIdDocumento;
		private int mAgente;
		private string mCodCausaleCommessa;
		private string mCommessa;
		private string mSottocommessa;
		private string mCodPagamento;
		private string mCentroDiCosto;
		private string mSottocentroDiCosto;
		private bool mDettagliCdc;
		#endregion

		#region Public Properties
		
		[DataMember]
		[Column(Name = "IdDocRelationInfo")]
		public int IdDocRelationInfo 
		{
			get { return mIdDocRelationInfo; }
			set 
			{
				if (mIdDocRelationInfo != value)
				{
					RaiseNotifyPropertyChanging("IdDocRelationInfo");
					mIdDocRelationInfo = value;
					RaiseNotifyPropertyChanged("IdDocRelationInfo");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "RagioneSociale")]
		[StringLen(80)]
		public string RagioneSociale 
		{
			get { return mRagioneSociale; }
			set 
			{
				if (mRagioneSociale != value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica 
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
		
		/// <summary>
		/// Maps to the column DataDocumentoInput rather than DataDocumento, which is the name the
		/// positive-outcome header and the editable-data class use.
		/// </summary>
		[DataMember]
		[Column(Name = "DataDocumentoInput")]
		public DateTime DataDocumento 
		{
			get { return mDataDocumento; }
			set 
			{
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumentoInput");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumentoInput");
				}
			}
		}
		
		/// <summary>
		/// The setter neither trims nor checks the code against StringLen(4), so a longer code is
		/// stored as given.
		/// </summary>
		[DataMember]
		[Column(Name = "CodDivisa")]
		[StringLen(4)]
		public string Divisa 
		{
			get { return mDivisa; }
			set 
			{
				if (mDivisa != value)
				{
					RaiseNotifyPropertyChanging("Divisa");
					mDivisa = value;
					RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}
		
		/// <summary>
		/// IdDocOrdine and IdDocumento are separate keys mapped to the columns IdDocOrdine and
		/// IdDoc; the class sets neither from the other, and OrdineAperto is held apart from
		/// whether IdDocOrdine is 0.
		/// </summary>
		[DataMember]
		[Column(Name = "IdDocOrdine")]
		public int IdDocOrdine 
		{
			get { return mIdDocOrdine; }
			set 
			{
				if (mIdDocOrdine != value)
				{
					RaiseNotifyPropertyChanging("IdDocOrdine");
					mIdDocOrdine = value;
					RaiseNotifyPropertyChanged("IdDocOrdine");
				}
			}
		}
		
		/// <summary>
		/// OrdineAperto maps to EsisteOrdineAperto; since bool defaults to false, assigning false
		/// on a new header raises no notification.
		/// </summary>
		[DataMember]
		[Column(Name = "EsisteOrdineAperto")]
		public bool OrdineAperto 
		{
			get { return mOrdineAperto; }
			set 
			{
				if (mOrdineAperto != value)
				{
					RaiseNotifyPropertyChanging("OrdineAperto");
					mOrdineAperto = value;
					RaiseNotifyPropertyChanged("OrdineAperto");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDocumento 
		{
			get { return mIdDocumento; }
			set 
			{
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}
		
		/// <summary>
		/// Agente holds an integer id mapped to the column IdAgente.
		/// </summary>
		[DataMember]
		[Column(Name = "IdAgente")]
		public int Agente 
		{
			get { return mAgente; }
			set 
			{
				if (mAgente != value)
				{
					RaiseNotifyPropertyChanging("Agente");
					mAgente = value;
					RaiseNotifyPropertyChanged("Agente");
				}
			}
		}
		
		/// <summary>
		/// The three job codes map to CodCausaleAnaCom, CodCommessa and CodSottoCommessa and carry
		/// no StringLen mark, unlike RagioneSociale and Divisa.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCausaleAnaCom")]
		public string CodCausaleCommessa 
		{
			get { return mCodCausaleCommessa; }
			set 
			{
				if (mCodCausaleCommessa != value)
				{
					RaiseNotifyPropertyChanging("CodCausaleCommessa");
					mCodCausaleCommessa = value;
					RaiseNotifyPropertyChanged("CodCausaleCommessa");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "CodCommessa")]
		public string Commessa 
		{
			get { return mCommessa; }
			set 
			{
				if (mCommessa != value)
				{
					RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "CodSottoCommessa")]
		public string Sottocommessa 
		{
			get { return mSottocommessa; }
			set 
			{
				if (mSottocommessa != value)
				{
					RaiseNotifyPropertyChanging("Sottocommessa");
					mSottocommessa = value;
					RaiseNotifyPropertyChanged("Sottocommessa");
				}
			}
		}
		
		/// <summary>
		/// CondizionePagamento maps to the column CodPagamento and is backed by mCodPagamento.
		/// </summary>
		[DataMember]
		[Column(Name = "CodPagamento")]
		public string CondizionePagamento 
		{
			get { return mCodPagamento; }
			set 
			{
				if (mCodPagamento != value)
				{
					RaiseNotifyPropertyChanging("CodPagamento");
					mCodPagamento = value;
					RaiseNotifyPropertyChanged("CodPagamento");
				}
			}
		}
		
		/// <summary>
		/// CentroDiCosto and SottocentroDiCosto map to CodCdc and CodSottoCDC; string != compares
		/// ordinally, so a change of letter case alone counts as a change and raises both
		/// notifications.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCdc")]
		public string CentroDiCosto 
		{
			get { return mCentroDiCosto; }
			set 
			{
				if (mCentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging("CentroDiCosto");
					mCentroDiCosto = value;
					RaiseNotifyPropertyChanged("CentroDiCosto");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "CodSottoCDC")]
		public string SottocentroDiCosto 
		{
			get { return mSottocentroDiCosto; }
			set 
			{
				if (mSottocentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging("SottocentroDiCosto");
					mSottocentroDiCosto = value;
					RaiseNotifyPropertyChanged("SottocentroDiCosto");
				}
			}
		}
		
		/// <summary>
		/// DettagliCdc is a plain flag stored apart from the two cost-centre codes, and nothing
		/// here clears those codes when it is false.
		/// </summary>
		[DataMember]
		[Column(Name = "DettagliCdc")]
		public bool DettagliCdc 
		{
			get { return mDettagliCdc; }
			set 
			{
				if (mDettagliCdc != value)
				{
					RaiseNotifyPropertyChanging("DettagliCdc");
					mDettagliCdc = value;
					RaiseNotifyPropertyChanged("DettagliCdc");
				}
			}
		}
		#endregion
	}
}
