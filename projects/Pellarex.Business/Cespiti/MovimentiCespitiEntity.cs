/*
 * Represents an asset movement document: header fields with change notification, movement rows and
 * a separate list of serial-number rows linked to disposal rows. Its document type is fixed to
 * MovimentoCespite, its numbering code is the Classe value, and a number is due only while the
 * entity is in the Added state. OnIsValid first compares the document date with the registration
 * date, then applies four row rules to RigheMovimento. Callers prune or replace MatricoleCespiti
 * through CancellaMatricole and the two SetMatricoleMovimento overloads, and set EsercizioEDI from
 * outside only through SetEsercizioEDI.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Collections.Generic;
using System;
using System.Linq;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class MovimentiCespitiEntity : DocumentoEntityBase 
	{
		private int mIdMovCespite;
		private int mIdAnagrafica;
		private TipoAnagraficaOperativa mTipoControparte;
		private DateTime mDataRegistrazione;
		private int mIdDocumentoCollegato;
		private int mProtocollo;
		private string mCommento;
		private string mClasse;
		private DateTime mDataDocumento;
		private TipologiaDocumento mTipoDocumentoCollegato;
		private string mNumeroDocumento;
		private bool mDismissioneAutomaticaMatricole;
		private bool mDaDeterminazioneQuote;

		/// <summary>
		/// These are the movement rows that OnIsValid checks against the four row rules.
		/// </summary>
		[DataMember]
		public ObservableSlave1N<RigaMovimento> RigheMovimento { get;set;}

		[DataMember]
		[Column(Name = "IdMovCespite")]
		public int IdMovCespite 
		{ 
			get { return mIdMovCespite;} 
			set
			{
				if (mIdMovCespite != value)
				{
					RaiseNotifyPropertyChanging("IdMovCespite");
					mIdMovCespite = value;
					RaiseNotifyPropertyChanged("IdMovCespite");
				}
			}
		}
	
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public override int IdAnagrafica 
		{ 
			get { return mIdAnagrafica;} 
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
	
		[DataMember]
		[Column(Name = "TipoCliFor")]
		public TipoAnagraficaOperativa TipoControparte 
		{ 
			get { return mTipoControparte;} 
			set
			{
				if (mTipoControparte != value)
				{
					RaiseNotifyPropertyChanging("TipoControparte");
					mTipoControparte = value;
					RaiseNotifyPropertyChanged("TipoControparte");
				}
			}
		}
	
		/// <summary>
		/// This date is required, and OnIsValid rejects any document date later than it.
		/// </summary>
		[DataMember]
		[Required(Title = "Data Registrazione")]
		[Column(Name = "DataReg")]
		public override DateTime DataRegistrazione 
		{ 
			get { return mDataRegistrazione;} 
			set
			{
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}
	
		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDocumentoCollegato 
		{ 
			get { return mIdDocumentoCollegato;} 
			set
			{
				if (mIdDocumentoCollegato != value)
				{
					RaiseNotifyPropertyChanging("IdDocumentoCollegato");
					mIdDocumentoCollegato = value;
					RaiseNotifyPropertyChanged("IdDocumentoCollegato");
				}
			}
		}
	
		[DataMember]
		[Column(Name = "NrReg")]
		public override int Protocollo 
		{ 
			get { return mProtocollo;} 
			set
			{
				if (mProtocollo != value)
				{
					RaiseNotifyPropertyChanging("Protocollo");
					mProtocollo = value;
					RaiseNotifyPropertyChanged("Protocollo");
				}
			}
		}
	
		[DataMember]
		[Column(Name = "Commento")]
		public string Commento 
		{ 
			get { return mCommento;} 
			set
			{
				if (mCommento != value)
				{
					RaiseNotifyPropertyChanging("Commento");
					mCommento = value;
					RaiseNotifyPropertyChanged("Commento");
				}
			}
		}
	
		[DataMember]
		[Required(Title = "Classe Numerazione Cespite")]
		[Column(Name = "Classe")]
		public string Classe 
		{ 
			get { return mClasse;} 
			set
			{
				if (mClasse != value)
				{
					RaiseNotifyPropertyChanging("Classe");
					mClasse = value;
					RaiseNotifyPropertyChanged("Classe");
				}
			}
		}

		[DataMember]
		[Column(Name = "DataDoc")]
		public override DateTime DataDocumento
		{
			get { return mDataDocumento; }
			set
			{
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		/// <summary>
		/// Together with IdDocumentoCollegato, this identifies a linked document. It is separate
		/// from TipoDocumento, which cannot be set.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoDocumento")]
		[NoTemplate]
		public TipologiaDocumento TipoDocumentoCollegato
		{
			get { return mTipoDocumentoCollegato; }
			set
			{
				if (mTipoDocumentoCollegato != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
					mTipoDocumentoCollegato = value;
					RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
				}
			}
		}


		/// <summary>
		/// This getter has no setter and ignores all state, so every instance reports
		/// MovimentoCespite.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoMovimentoCespite")]
		public override TipologiaDocumento TipoDocumento
		{
			get { return TipologiaDocumento.MovimentoCespite; }
		}

		[DataMember]
		public override string NumeroDocumento
		{
			get { return mNumeroDocumento; }
			set
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		[DataMember]
		public bool DismissioneAutomaticaMatricole
		{
			get { return mDismissioneAutomaticaMatricole; }
			set
			{
				if (mDismissioneAutomaticaMatricole != value)
				{
					RaiseNotifyPropertyChanging("DismissioneAutomaticaMatricole");
					mDismissioneAutomaticaMatricole = value;
					RaiseNotifyPropertyChanged("DismissioneAutomaticaMatricole");
				}
			}
		}

		[DataMember]
		public bool DaDeterminazioneQuote
		{
			get { return mDaDeterminazioneQuote; }
			set
			{
				if (mDaDeterminazioneQuote != value)
				{
					RaiseNotifyPropertyChanging("DaDeterminazioneQuote");
					mDaDeterminazioneQuote = value;
					RaiseNotifyPropertyChanged("DaDeterminazioneQuote");
				}
			}
		}



		#region IDocumento - NON TOCCARE
		/// <summary>
		/// The numbering code is read live from Classe, so changing Classe changes it too.
		/// </summary>
		[DataMember]
		public override string CodiceNumerazione
		{
			get { return this.Classe; }
		}

		[DataMember]
		public override TipoRegistro TipoRegistro => TipoRegistro.Nessuno;

		[DataMember]
		public override TipoFamigliaDocumento TipoFamiglia => TipoFamigliaDocumento.Nessuno;

		/// <summary>
		/// True only while EntityState is Added. In any other state it is false, so no number is
		/// requested for it.
		/// </summary>
		[DataMember]
		public override bool NumerazioneDaAssegnare
		{
			get { return (this.EntityState == CardEntityState.Added); }
		}

		/// <summary>
		/// An alias for IdMovCespite. Writes go through that setter, so the notifications are
		/// raised under the name "IdMovCespite", not "IdDocumento".
		/// </summary>
		[DataMember]
		public override int IdDocumento
		{
			get { return this.IdMovCespite; }
			set { this.IdMovCespite = value; }
		}


		/// <summary>
		/// Created empty in the constructor. The single-argument SetMatricoleMovimento replaces the
		/// list object, and the other methods change it in place.
		/// </summary>
		[DataMember]
		public List<RigaMatricoleCespiti> MatricoleCespiti { get; protected set; }

		[DataMember]
		public Esercizio EsercizioEDI { get; protected set; }

		#endregion IDocumento
		public MovimentiCespitiEntity()
		{
			this.MatricoleCespiti = new List<RigaMatricoleCespiti>();
		}


		protected override void OnIsValid(MessageList messageList)
		{
			RowValidations rules = new RowValidations();


			#region Validazioni Testata
			// The date comparison runs only when DBHelper.IsNullDate says the document date is
			// set. A document date one day after the registration date gives CompareTo > 0 and an
			// error; the same day passes.
			if (!DBHelper.IsNullDate(this.DataDocumento))
			{
				if (this.DataDocumento.CompareTo(this.DataRegistrazione) > 0)
				{
					messageList.Add(new MessageItem("La data del documento non è compatibile con la data di registrazione", -1, "DataDocumento", MessageType.Error));
				}
			}
			#endregion Validazioni Testata


			#region Validazioni Righe
			// In each rule, a Predicate that returns true marks the row as an error. The rules are
			// collected first and then run together over RigheMovimento.
			rules.Add(new RowValidation<RigaMovimento> 
			{
				Predicate = a => String.IsNullOrWhiteSpace(a.Causale),
				Message = (row, pos) => new MessageItem ("Riga: {0} - Impostare la causale movimento cespite", -1, MessageType.Error, pos) 
				});

			rules.Add(new RowValidation<RigaMovimento>
			{
				Predicate = a => String.IsNullOrWhiteSpace(a.CodCespite),
				Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il codice cespite", -1, MessageType.Error, pos)
			});

			// Because && short-circuits, CategoriaEDI is read only on rows whose Causale is
			// "SPND". Those rows need a category code of "SPND" as well.
			rules.Add(new RowValidation<RigaMovimento> 
			{
				Predicate = a => (a.Causale == "SPND" && a.CategoriaEDI.CodiceCategoria != "SPND"),
				Message = (row, pos) => new MessageItem ("Riga: {0} - Su una riga di Manutenzione Straordinaria usare un cespite con la categoria Manutenzione Straordinaria", -1, MessageType.Error, pos) 
			});

			// A row fails only when quantity, fiscal value and statutory value are all zero. A row
			// with quantity 0 and a fiscal value of 100 passes.
			rules.Add(new RowValidation<RigaMovimento> 
			{
				Predicate = a => (a.Quantita == 0 && a.ValoreFiscale == decimal.Zero && a.ValoreCivilistico == decimal.Zero),
				Message = (row, pos) => new MessageItem ("Riga: {0} - Impostare la quantità o il valore di acquisto", -1, MessageType.Error, pos) 
			});

			//Righe
			this.RigheMovimento.CheckValidationRules(rules, messageList);
			#endregion Validazioni Righe
		}

		/// <summary>
		/// Removes serial rows that match on all three keys: the row's asset code, IdMovCespite as
		/// the disposal document, and IdRiga as the disposal row. The matches are copied with
		/// ToList before removal, because removing from a List while a Where query is enumerating
		/// it throws.
		/// </summary>
		public void CancellaMatricole(RigaMovimento riga)
		{
			var matricoleDaRimuovere = MatricoleCespiti.Where(a => a.Cespite == riga.CodCespite && a.IdDocumentoDismissioneCespite == riga.IdMovCespite && a.IdRigaDismissioneCespite == riga.IdRiga).ToList();
			foreach (var matricola in matricoleDaRimuovere)
			{
				MatricoleCespiti.Remove(matricola);
			}
		}

		/// <summary>
		/// Builds a fresh list and copies the results into it. Any reference held to the old list
		/// keeps the old contents.
		/// </summary>
		public void SetMatricoleMovimento(ObservableList<RigaMatricoleCespiti> resultMatricole)
		{
			MatricoleCespiti = new List<RigaMatricoleCespiti>();
			foreach (var matricola in resultMatricole)
			{
				MatricoleCespiti.Add(matricola);
			}
		}

		/// <summary>
		/// Drops every entry whose disposal row id equals idRiga, whatever its asset or document,
		/// then appends the results. For example, if entries exist for rows 1 and 2, calling with
		/// idRiga 2 and three results leaves the row-1 entries plus the three new ones.
		/// </summary>
		public void SetMatricoleMovimento(ObservableList<RigaMatricoleCespiti> resultMatricole, int idRiga)
		{
			MatricoleCespiti.RemoveAll(a => a.IdRigaDismissioneCespite == idRiga);

			if (resultMatricole.Count() != 0)
				foreach (var matricola in resultMatricole)
				{
					MatricoleCespiti.Add(matricola);
				}
		}

		/// <summary>
		/// This is the only public way to set EsercizioEDI, since its setter is protected.
		/// </summary>
		public void SetEsercizioEDI(Common.Esercizio esercizio)
		{
			this.EsercizioEDI = esercizio;
		}
	}

}
