/*
 * Represents one feature row as a TempTable item. It holds a feature code, an owning area code, a
 * description, three query texts for import, post-import and constraint, and an active flag. The
 * column names CodFunzionalita and CodArea differ from the property names; the rest match. Each
 * setter raises changing, assigns and raises changed only when the value differs.
 */
using Pellarex.EstroAF;
using System.Runtime.CompilerServices;

using System.Runtime.Serialization;


namespace Pellarex.Servizi
{
	/// <summary>
	/// Riga funzionalità
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaFunzionalita : AbstractTempTableItem
	{

		/// <summary>
		/// Maps to CodFunzionalita, the same column name
		/// AttivazioneFunzionalitaEntity.CodiceFunzionalita uses.
		/// </summary>
		private string mCodiceFunzionalita;
		/// <summary>
		/// Codice funzionalita
		/// </summary> 
		[DataMember(), Column(Name = "CodFunzionalita")]
		public string CodiceFunzionalita
		{
			get
			{
				return mCodiceFunzionalita;
			}
			set
			{
				if (mCodiceFunzionalita != value)
				{
					RaiseNotifyPropertyChanging("CodiceFunzionalita");
					mCodiceFunzionalita = value;
					RaiseNotifyPropertyChanged("CodiceFunzionalita");
				}
			}
		}


		/// <summary>
		/// Maps to CodArea, the same column name RigaFunzionalitaAree.CodiceArea uses.
		/// </summary>
		private string mCodiceArea;
		/// <summary>
		/// Codice area di appartenenza
		/// </summary> 
		[DataMember(), Column(Name = "CodArea")]
		public string CodiceArea
		{
			get
			{
				return mCodiceArea;
			}
			set
			{
				if (mCodiceArea != value)
				{
					RaiseNotifyPropertyChanging("CodiceArea");
					mCodiceArea = value;
					RaiseNotifyPropertyChanged("CodiceArea");
				}
			}
		}


		private string mDescrizione;
		/// <summary>
		/// Descrizione
		/// </summary> 
		[DataMember(), Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}


		/// <summary>
		/// Stored as plain text; this class neither parses nor validates the query, and null means
		/// none was assigned.
		/// </summary>
		private string mQueryImportazione;
		/// <summary>
		/// Query di importazione
		/// </summary> 
		[DataMember(), Column(Name = "QueryImportazione")]
		public string QueryImportazione
		{
			get
			{
				return mQueryImportazione;
			}
			set
			{
				if (mQueryImportazione != value)
				{
					RaiseNotifyPropertyChanging("QueryImportazione");
					mQueryImportazione = value;
					RaiseNotifyPropertyChanged("QueryImportazione");
				}
			}
		}


		/// <summary>
		/// Plain text like the import query; nothing in this class relates the two or validates
		/// either.
		/// </summary>
		private string mQueryPostImportazione;
		/// <summary>
		/// Query di post importazione
		/// </summary> 
		[DataMember(), Column(Name = "QueryPostImportazione")]
		public string QueryPostImportazione
		{
			get
			{
				return mQueryPostImportazione;
			}
			set
			{
				if (mQueryPostImportazione != value)
				{
					RaiseNotifyPropertyChanging("QueryPostImportazione");
					mQueryPostImportazione = value;
					RaiseNotifyPropertyChanged("QueryPostImportazione");
				}
			}
		}


		/// <summary>
		/// Also plain text, null until assigned, and never evaluated by this class.
		/// </summary>
		private string mQueryVincolo;
		/// <summary>
		/// Query di vincolo
		/// </summary> 
		[DataMember(), Column(Name = "QueryVincolo")]
		public string QueryVincolo
		{
			get
			{
				return mQueryVincolo;
			}
			set
			{
				if (mQueryVincolo != value)
				{
					RaiseNotifyPropertyChanging("QueryVincolo");
					mQueryVincolo = value;
					RaiseNotifyPropertyChanged("QueryVincolo");
				}
			}
		}


		/// <summary>
		/// A bool, so a new row starts inactive (false) until Attiva is set. Assigning false to a
		/// fresh row raises no notifications because the value is unchanged.
		/// </summary>
		private bool mAttiva;
		/// <summary>
		/// Flag funzionalità attiva
		/// </summary> 
		[DataMember(), Column(Name = "Attiva")]
		public bool Attiva
		{
			get
			{
				return mAttiva;
			}
			set
			{
				if (mAttiva != value)
				{
					RaiseNotifyPropertyChanging("Attiva");
					mAttiva = value;
					RaiseNotifyPropertyChanged("Attiva");
				}
			}
		}



	}
}
