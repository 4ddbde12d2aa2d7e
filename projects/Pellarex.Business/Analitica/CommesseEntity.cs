/*
 * Holds a record keyed by CodCommessa, with dates, a customer id, state and class codes, a split
 * type, Fluida sync data and a child list of RigaSottocommessa rows. Mapped properties share one
 * setter pattern: the change hooks run around the field write and are skipped when the value is
 * equal. OnIsValid collects every header and row error into the caller's MessageList without
 * stopping at the first one. SetCodCommessa builds a new code from a numbering object, and
 * OnIsValid then applies its 20-character limit to that code.
 */
using Pellarex.EstroAF;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Analitica
{
	[System.Runtime.Serialization.DataContract(Namespace = "http://www.vendor.example/entity")]
	public class CommesseEntity : AbstractCardEntity
	{
		#region Private Fields

		private string mCodCommessa;

		private string mDescrizione;

		private string mDescrizioneEstesa;

		/// <summary>
		/// DateTime is a value type, so an unset date field holds DateTime.MinValue rather than
		/// null, and code cannot tell "never set" apart from that value.
		/// </summary>
		private DateTime mInizioValidita;

		private DateTime mFineValidita;

		/// <summary>
		/// OnIsValid treats an IdCliente of 0 as "no customer" when FlagFluida is set.
		/// </summary>
		private int mIdCliente;

		private bool mChiusa;

		private string mCodStato;

		private string mResponsabileProd;

		private string mResponsabileComm;

		private DateTime mDataConsRichiesta;

		private DateTime mDataConsConfermata;

		private DateTime mDataApertura;

		private DateTime mDataChiusura;

		private string mCodClasse;

		private Enum.TipoRipartoCdcCom mTipoRiparto;

        private bool mFlagFluida;

        private string mIdFluida;

        #endregion Private Fields
        public CommesseEntity()
		{
			// Only new instances get an empty dictionary here. DataContractSerializer does not
			// call constructors, so a deserialized entity holds whatever the data carried.
			// RigheSottocommesse is not created in this constructor.
			this.SottocommesseMovimentate = new Dictionary<string, bool>();
		}

		[System.Runtime.Serialization.DataMember]
		[RequiredAttribute]
		#region

		[ColumnAttribute(Name = "CodCommessa")]
		public string CodCommessa
		{
			get
			{
				return this.mCodCommessa;
			}
			set
			{
				if (this.mCodCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("CodCommessa");
					this.mCodCommessa = value;
					this.RaiseNotifyPropertyChanged("CodCommessa");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[RequiredAttribute]
		[ColumnAttribute(Name = "Descrizione")]
		#region

		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "DescrizioneEstesa")]
		#region

		public string DescrizioneEstesa
		{
			get
			{
				return this.mDescrizioneEstesa;
			}
			set
			{
				if (this.mDescrizioneEstesa != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneEstesa");
					this.mDescrizioneEstesa = value;
					this.RaiseNotifyPropertyChanged("DescrizioneEstesa");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "InizioValidita")]
		#region

		public DateTime InizioValidita
		{
			get
			{
				return this.mInizioValidita;
			}
			set
			{
				if (this.mInizioValidita != value)
				{
					this.RaiseNotifyPropertyChanging("InizioValidita");
					this.mInizioValidita = value;
					this.RaiseNotifyPropertyChanged("InizioValidita");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "FineValidita")]
		#region

		public DateTime FineValidita
		{
			get
			{
				return this.mFineValidita;
			}
			set
			{
				if (this.mFineValidita != value)
				{
					this.RaiseNotifyPropertyChanging("FineValidita");
					this.mFineValidita = value;
					this.RaiseNotifyPropertyChanged("FineValidita");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "IdCliente")]
		#region

		public int IdCliente
		{
			get
			{
				return this.mIdCliente;
			}
			set
			{
				if (this.mIdCliente != value)
				{
					this.RaiseNotifyPropertyChanging("IdCliente");
					this.mIdCliente = value;
					this.RaiseNotifyPropertyChanged("IdCliente");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "Chiusa")]
		#region

		public bool Chiusa
		{
			get
			{
				return this.mChiusa;
			}
			set
			{
				if (this.mChiusa != value)
				{
					this.RaiseNotifyPropertyChanging("Chiusa");
					this.mChiusa = value;
					this.RaiseNotifyPropertyChanged("Chiusa");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "CodStato")]
		#region

		public string CodStato
		{
			get
			{
				return this.mCodStato;
			}
			set
			{
				if (this.mCodStato != value)
				{
					this.RaiseNotifyPropertyChanging("CodStato");
					this.mCodStato = value;
					this.RaiseNotifyPropertyChanged("CodStato");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "ResponsabileProd")]
		#region

		public string ResponsabileProd
		{
			get
			{
				return this.mResponsabileProd;
			}
			set
			{
				if (this.mResponsabileProd != value)
				{
					this.RaiseNotifyPropertyChanging("ResponsabileProd");
					this.mResponsabileProd = value;
					this.RaiseNotifyPropertyChanged("ResponsabileProd");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "ResponsabileComm")]
		#region

		public string ResponsabileComm
		{
			get
			{
				return this.mResponsabileComm;
			}
			set
			{
				if (this.mResponsabileComm != value)
				{
					this.RaiseNotifyPropertyChanging("ResponsabileComm");
					this.mResponsabileComm = value;
					this.RaiseNotifyPropertyChanged("ResponsabileComm");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "DataConsRichiesta")]
		#region

		public DateTime DataConsRichiesta
		{
			get
			{
				return this.mDataConsRichiesta;
			}
			set
			{
				if (this.mDataConsRichiesta != value)
				{
					this.RaiseNotifyPropertyChanging("DataConsRichiesta");
					this.mDataConsRichiesta = value;
					this.RaiseNotifyPropertyChanged("DataConsRichiesta");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "DataConsConfermata")]
		#region

		public DateTime DataConsConfermata
		{
			get
			{
				return this.mDataConsConfermata;
			}
			set
			{
				if (this.mDataConsConfermata != value)
				{
					this.RaiseNotifyPropertyChanging("DataConsConfermata");
					this.mDataConsConfermata = value;
					this.RaiseNotifyPropertyChanged("DataConsConfermata");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "DataApertura")]
		#region

		public DateTime DataApertura
		{
			get
			{
				return this.mDataApertura;
			}
			set
			{
				if (this.mDataApertura != value)
				{
					this.RaiseNotifyPropertyChanging("DataApertura");
					this.mDataApertura = value;
					this.RaiseNotifyPropertyChanged("DataApertura");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "DataChiusura")]
		#region

		public DateTime DataChiusura
		{
			get
			{
				return this.mDataChiusura;
			}
			set
			{
				if (this.mDataChiusura != value)
				{
					this.RaiseNotifyPropertyChanging("DataChiusura");
					this.mDataChiusura = value;
					this.RaiseNotifyPropertyChanged("DataChiusura");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "CodClasse")]
		#region

		public string CodClasse
		{
			get
			{
				return this.mCodClasse;
			}
			set
			{
				if (this.mCodClasse != value)
				{
					this.RaiseNotifyPropertyChanging("CodClasse");
					this.mCodClasse = value;
					this.RaiseNotifyPropertyChanged("CodClasse");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "TipoRiparto")]
		#region

		public Enum.TipoRipartoCdcCom TipoRiparto
		{
			get
			{
				return this.mTipoRiparto;
			}
			set
			{
				if (this.mTipoRiparto != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRiparto");
					this.mTipoRiparto = value;
					this.RaiseNotifyPropertyChanged("TipoRiparto");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "FlagFluida")]
		#region

		public bool FlagFluida
		{
			get
			{
				return mFlagFluida;
			}
			set
			{
				if (mFlagFluida != value)
				{
					RaiseNotifyPropertyChanging("FlagFluida");
					mFlagFluida = value;
					RaiseNotifyPropertyChanged("FlagFluida");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[NoTemplateAttribute]
		#region

		[ColumnAttribute(Name = "IdFluida")]
		public string IdFluida
		{
			get
			{
				return mIdFluida;
			}
			set
			{
				if (mIdFluida != value)
				{
					RaiseNotifyPropertyChanging("IdFluida");
					mIdFluida = value;
					RaiseNotifyPropertyChanged("IdFluida");
				}
			}
		}
		#endregion

		/// <summary>
		/// There is no Column attribute, and as an auto-property it raises no change hooks when the
		/// whole dictionary is replaced.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[NoTemplateAttribute]
		public Dictionary<string, bool> SottocommesseMovimentate
		{
			get;
			set;
		}

		/// <summary>
		/// Appends each failed check in order and never returns early, so one call reports all
		/// problems at once. CodCommessa and RigheSottocommesse are read without null checks, so
		/// both must be set before validation runs.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// Length counts UTF-16 chars, so a 21-character code, such as one SetCodCommessa
			// builds from a long prefix, adds this error.
			if (this.CodCommessa.Length > 20)
			{
				messageList.Add(new MessageItem("La dimensione del codice commessa non può eccedere 20 caratteri", -1, MessageType.Error));
            }
			// The rule's Predicate flags rows whose CodSottocommessa is null, empty or whitespace,
			// and its Message receives the row position to fill the {0} placeholder.
			RowValidations ruleSetSottocommessa = new RowValidations();
			ruleSetSottocommessa.Add(new RowValidation<RigaSottocommessa>
			{
				Predicate = ((RigaSottocommessa r) => string.IsNullOrWhiteSpace(r.CodSottocommessa)),
				Message = ((RigaSottocommessa row, string pos) => new MessageItem("Riga {0}: Inserire una sottocommessa", -1, MessageType.Error, new string[]
				{
					pos
				}))
			});
			// Blank-code rows are checked first. CheckDuplicatedValueRule is then asked about
			// repeated CodSottocommessa values, using the supplied message.
			this.RigheSottocommesse.CheckValidationRules(ruleSetSottocommessa, messageList);
			this.RigheSottocommesse.CheckDuplicatedValueRule("CodSottocommessa", new MessageItem("Sottocommessa duplicata", -1), messageList);
			// Counts the rows with Default set. Rows flagged true, true, false give 2 and add the
			// error, while zero or one default row passes.
			if (this.RigheSottocommesse.Count((RigaSottocommessa r) => r.Default) > 1)
			{
				messageList.Add(new MessageItem("Non è possibile inserire due sottocommesse di default", -1, MessageType.Error));
			}
			// A record flagged for Fluida sync must have a nonzero IdCliente. With FlagFluida
			// false, an IdCliente of 0 is accepted.
			if (FlagFluida && IdCliente == 0)
			{
				messageList.Add(new MessageItem("Per le Commesse in sincronizzazione con Fluida è obbligatorio associare un Cliente", -1, MessageType.Error));
			}
		}

		/// <summary>
		/// Serialized, but it has no Column attribute and is not initialised in the constructor,
		/// yet OnIsValid reads it directly.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		public ObservableSlave1N<RigaSottocommessa> RigheSottocommesse
		{
			get;
			set;
		}

		/// <summary>
		/// Does nothing when the numbering object is not valid, leaving CodCommessa unchanged. It
		/// reads UltimoProgressivo but never writes it back, so the caller must advance the counter
		/// itself, or the same code will come out twice.
		/// </summary>
		public void SetCodCommessa(NumerazioneCommesse numerazioneCommesseEDI)
		{
			if (numerazioneCommesseEDI.IsValid)
			{
				var codCommessa = new StringBuilder();
				// The prefix and its separator are added together, so a blank prefix leaves no
				// leading separator. Prefisso "C", separator '-', Anno 2024 and UltimoProgressivo
				// 41 give "C-24-00042"; with no prefix the result is "24-00042".
				if (!string.IsNullOrWhiteSpace(numerazioneCommesseEDI.Prefisso))
				{
					codCommessa.Append(numerazioneCommesseEDI.Prefisso);
					codCommessa.Append(numerazioneCommesseEDI.CarattereSeparatore);
				}
                var anno = numerazioneCommesseEDI.Anno.ToString();
				// Keeps only the last two characters of the year text, so 2024 becomes "24"; a
				// one-digit year such as 7 is left-padded to "07".
				if (anno.Length >= 2)
				{
					anno = anno.Substring(anno.Length - 2, 2);
				}
				else
				{
					anno = anno.PadLeft(2, '0');
				}
				codCommessa.Append(anno);
				codCommessa.Append(numerazioneCommesseEDI.CarattereSeparatore);

				// The next number is the last one plus 1, padded to at least five digits. PadLeft
				// never truncates, so a last number of 99999 yields "100000" and the code grows by
				// one character.
				codCommessa.Append((numerazioneCommesseEDI.UltimoProgressivo + 1)
					.ToString()
					.PadLeft(5, '0'));
				// Assigning through the property fires the change hooks only when the built code
				// differs from the current one.
				CodCommessa = codCommessa.ToString();
			}
		}

	}
}
