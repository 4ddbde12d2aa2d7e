/*
 * Defines serializable entity classes for form rows as a hierarchy. An abstract base holds
 * identifiers, row number, description, flags and answer type. A sealed action-list row adds
 * nothing to it. An abstract advanced base adds answer code, maximum score, procedure and
 * data-info type, and has two sealed subclasses: a questionnaire row that adds nothing and a
 * test-cycle row that adds unit, nominal value, green and yellow limits, notes and documentation
 * references. Every setter raises the inherited changing notification, stores the value, then
 * raises the changed notification, and does nothing when the value is unchanged.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using ED = Pellarex.Enum;

#nullable enable

namespace Pellarex.Qualita
{
	/// <summary>
	/// Implementazione base di una riga di modulo
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public abstract class RigaModuloBase : AbstractUpdatableEntity
	{
		#region Properties
		/// <summary>
		/// The ColumnAttribute name matches the property name, and so do the string literals passed
		/// to the notification calls, so renaming the property alone leaves listeners receiving the
		/// old name.
		/// </summary>
		[ColumnAttribute(Name = "IdModulo")]
		[DataMember]
		public int IdModulo
		{
			get { return this.mIdModulo; }
			set
			{
				// Equal values are skipped, so assigning the current value again raises neither
				// notification and is not seen as a change by listeners.
				if (this.mIdModulo != value)
				{
					// Changing is raised before the field is written, so its handlers still read
					// the old value through the getter; Changed follows the write, so its handlers
					// read the new one.
					this.RaiseNotifyPropertyChanging("IdModulo");
					this.mIdModulo = value;
					this.RaiseNotifyPropertyChanged("IdModulo");
				}
			}
		}

		[ColumnAttribute(Name = "IdRiga")]
		[DataMember]
		public int IdRiga
		{
			get { return this.mIdRiga; }
			// Because DataMember sits on the property, data-contract deserialization assigns
			// through this setter, so a row deserialized with an IdRiga other than 0 raises both
			// notifications.
			set
			{
				if (this.mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					this.mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}		
		
		[ColumnAttribute(Name = "NrRiga")]
		[DataMember]
		public int NrRiga
		{
			get { return this.mNrRiga; }
			set
			{
				if (this.mNrRiga != value)
				{
					this.RaiseNotifyPropertyChanging("NrRiga");
					this.mNrRiga = value;
					this.RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}
		
		[ColumnAttribute(Name = "Descrizione")]
		[DataMember]
		public string Descrizione
		{
			get { return this.mDescrizione; }
			set
			{
				// String != compares content ordinally, so an equal string from another instance
				// is a no-op, while "abc" to "ABC", or null to an empty string, counts as a change
				// and raises both notifications.
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		
		/// <summary>
		/// The four GdS flags are independent booleans with no mutual exclusion: setting one leaves
		/// the others as they are, so any combination, including all false or all true, can be
		/// stored.
		/// </summary>
		[ColumnAttribute(Name = "GdSFiduciaria")]
		[DataMember]
		public bool GdSFiduciaria
		{
			get { return this.mGdSFiduciaria; }
			set
			{
				if (this.mGdSFiduciaria != value)
				{
					this.RaiseNotifyPropertyChanging("GdSFiduciaria");
					this.mGdSFiduciaria = value;
					this.RaiseNotifyPropertyChanged("GdSFiduciaria");
				}
			}
		}
		
		[ColumnAttribute(Name = "GdSRidotto")]
		[DataMember]
		public bool GdSRidotto
		{
			get { return this.mGdSRidotto; }
			set
			{
				if (this.mGdSRidotto != value)
				{
					this.RaiseNotifyPropertyChanging("GdSRidotto");
					this.mGdSRidotto = value;
					this.RaiseNotifyPropertyChanged("GdSRidotto");
				}
			}
		}
		
		[ColumnAttribute(Name = "GdSOrdinario")]
		[DataMember]
		public bool GdSOrdinario
		{
			get { return this.mGdSOrdinario; }
			set
			{
				if (this.mGdSOrdinario != value)
				{
					this.RaiseNotifyPropertyChanging("GdSOrdinario");
					this.mGdSOrdinario = value;
					this.RaiseNotifyPropertyChanged("GdSOrdinario");
				}
			}
		}
		
		[ColumnAttribute(Name = "GdSRinforzato")]
		[DataMember]
		public bool GdSRinforzato
		{
			get { return this.mGdSRinforzato; }
			set
			{
				if (this.mGdSRinforzato != value)
				{
					this.RaiseNotifyPropertyChanging("GdSRinforzato");
					this.mGdSRinforzato = value;
					this.RaiseNotifyPropertyChanged("GdSRinforzato");
				}
			}
		}
		
		[ColumnAttribute(Name = "TipoRisposta")]
		[DataMember]
		public ED.TipoRisposta TipoRisposta
		{
			get { return this.mTipoRisposta; }
			set
			{
				// Enum values are compared by their underlying number, and a value not defined in
				// ED.TipoRisposta is stored like any other, since no check against the defined
				// members is made.
				if (this.mTipoRisposta != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRisposta");
					this.mTipoRisposta = value;
					this.RaiseNotifyPropertyChanged("TipoRisposta");
				}
			}
		}
		
		[ColumnAttribute(Name = "Facoltativa")]
		[DataMember]
		public bool Facoltativa
		{
			get { return this.mFacoltativa; }
			set
			{
				if (this.mFacoltativa != value)
				{
					this.RaiseNotifyPropertyChanging("Facoltativa");
					this.mFacoltativa = value;
					this.RaiseNotifyPropertyChanged("Facoltativa");
				}
			}
		}
		#endregion

		#region Private Members
		/// <summary>
		/// Backing fields keep their defaults until first set (ints 0, bools false, enums their
		/// zero value, strings null), and a new row reports these through the getters without any
		/// notification.
		/// </summary>
		private int mIdModulo;
		private int mIdRiga;
		private int mNrRiga;
		private string mDescrizione;
		private bool mGdSFiduciaria;
		private bool mGdSRidotto;
		private bool mGdSOrdinario;
		private bool mGdSRinforzato;
		private ED.TipoRisposta mTipoRisposta;
		private bool mFacoltativa; 
		#endregion
	}


	/// <summary>
	/// Implementazione di una riga di modulo del tipo "lista di azioni"
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaModuloListaAzioni : RigaModuloBase
	{
	} // fine classe RigaModuloListaAzioni


	/// <summary>
	/// Implementazione base di una riga di modulo del tipo "avanzato"
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public abstract class RigaModuloAvanzatoBase : RigaModuloBase
	{
		#region Properties
		/// <summary>
		/// Members from here on exist only in questionnaire and test-cycle rows; an action-list row
		/// carries none of them.
		/// </summary>
		[ColumnAttribute(Name = "CodRisposta")]
		[DataMember]
		public string CodRisposta
		{
			get { return this.mCodRisposta; }
			set
			{
				if (this.mCodRisposta != value)
				{
					this.RaiseNotifyPropertyChanging("CodRisposta");
					this.mCodRisposta = value;
					this.RaiseNotifyPropertyChanged("CodRisposta");
				}
			}
		}
		
		[ColumnAttribute(Name = "PunteggioMassimo")]
		[DataMember]
		public int PunteggioMassimo
		{
			get { return this.mPunteggioMassimo; }
			set
			{
				// Any int is accepted, including zero or negative, and nothing here relates the
				// maximum score to other rows.
				if (this.mPunteggioMassimo != value)
				{
					this.RaiseNotifyPropertyChanging("PunteggioMassimo");
					this.mPunteggioMassimo = value;
					this.RaiseNotifyPropertyChanged("PunteggioMassimo");
				}
			}
		}
		
		[ColumnAttribute(Name = "Procedimento")]
		[DataMember]
		public string Procedimento
		{
			get { return this.mProcedimento; }
			set
			{
				if (this.mProcedimento != value)
				{
					this.RaiseNotifyPropertyChanging("Procedimento");
					this.mProcedimento = value;
					this.RaiseNotifyPropertyChanged("Procedimento");
				}
			}
		}
		
		[ColumnAttribute(Name = "TipoDatoInfo")]
		[DataMember]
		public ED.TipoDatoInfo TipoDatoInfo
		{
			get { return this.mTipoDatoInfo; }
			set
			{
				if (this.mTipoDatoInfo != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDatoInfo");
					this.mTipoDatoInfo = value;
					this.RaiseNotifyPropertyChanged("TipoDatoInfo");
				}
			}
		}
		#endregion

		#region Private Members
		/// <summary>
		/// These fields follow the same defaults as the base class, so an unset CodRisposta or
		/// Procedimento reads as null and PunteggioMassimo as 0.
		/// </summary>
		private string mCodRisposta;
		private int mPunteggioMassimo;
		private string mProcedimento;
		private ED.TipoDatoInfo mTipoDatoInfo; 
		#endregion
	} // fine classe RigaModuloAvanzatoBase


	/// <summary>
	/// Implementazione di una riga di modulo del tipo "questionario"
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaModuloQuestionario : RigaModuloAvanzatoBase
	{
	} // fine classe RigaModuloQuestionario


	/// <summary>
	/// Implementazione di una riga di modulo del tipo "ciclo collaudo"
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaModuloCicloCollaudo : RigaModuloAvanzatoBase
	{
		#region Properties
		/// <summary>
		/// From here on the properties belong only to test-cycle rows and describe a measured
		/// quantity, its unit and its acceptance limits.
		/// </summary>
		[ColumnAttribute(Name = "CodUnMis")]
		[DataMember]
		public string CodUnMis
		{
			get { return this.mCodUnMis; }
			set
			{
				if (this.mCodUnMis != value)
				{
					this.RaiseNotifyPropertyChanging("CodUnMis");
					this.mCodUnMis = value;
					this.RaiseNotifyPropertyChanged("CodUnMis");
				}
			}
		}
		
		[ColumnAttribute(Name = "ValoreNominale")]
		[DataMember]
		public decimal ValoreNominale
		{
			get { return this.mValoreNominale; }
			set
			{
				// Decimal != compares numeric value, not scale: with 1.0 stored, assigning 1.00
				// counts as equal, raises nothing and keeps 1.0 with its original scale.
				if (this.mValoreNominale != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreNominale");
					this.mValoreNominale = value;
					this.RaiseNotifyPropertyChanged("ValoreNominale");
				}
			}
		}
		
		/// <summary>
		/// The green and yellow minimum and maximum limits are set one at a time with no ordering
		/// enforced, so a minimum above its maximum, or a green band outside the yellow one, is
		/// stored as given.
		/// </summary>
		[ColumnAttribute(Name = "ValoreMinimoVerde")]
		[DataMember]
		public decimal ValoreMinimoVerde
		{
			get { return this.mValoreMinimoVerde; }
			set
			{
				if (this.mValoreMinimoVerde != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreMinimoVerde");
					this.mValoreMinimoVerde = value;
					this.RaiseNotifyPropertyChanged("ValoreMinimoVerde");
				}
			}
		}
		
		[ColumnAttribute(Name = "ValoreMassimoVerde")]
		[DataMember]
		public decimal ValoreMassimoVerde
		{
			get { return this.mValoreMassimoVerde; }
			set
			{
				if (this.mValoreMassimoVerde != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreMassimoVerde");
					this.mValoreMassimoVerde = value;
					this.RaiseNotifyPropertyChanged("ValoreMassimoVerde");
				}
			}
		}
		
		[ColumnAttribute(Name = "ValoreMinimoGiallo")]
		[DataMember]
		public decimal ValoreMinimoGiallo
		{
			get { return this.mValoreMinimoGiallo; }
			set
			{
				if (this.mValoreMinimoGiallo != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreMinimoGiallo");
					this.mValoreMinimoGiallo = value;
					this.RaiseNotifyPropertyChanged("ValoreMinimoGiallo");
				}
			}
		}
		
		[ColumnAttribute(Name = "ValoreMassimoGiallo")]
		[DataMember]
		public decimal ValoreMassimoGiallo
		{
			get { return this.mValoreMassimoGiallo; }
			set
			{
				if (this.mValoreMassimoGiallo != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreMassimoGiallo");
					this.mValoreMassimoGiallo = value;
					this.RaiseNotifyPropertyChanged("ValoreMassimoGiallo");
				}
			}
		}
		
		[ColumnAttribute(Name = "NoteNonConformita")]
		[DataMember]
		public string NoteNonConformita
		{
			get { return this.mNoteNonConformita; }
			set
			{
				// Like the other string properties, null and empty text are different values here,
				// so switching between them raises both notifications.
				if (this.mNoteNonConformita != value)
				{
					this.RaiseNotifyPropertyChanging("NoteNonConformita");
					this.mNoteNonConformita = value;
					this.RaiseNotifyPropertyChanged("NoteNonConformita");
				}
			}
		}
		
		/// <summary>
		/// IdDocumentazione and CodiceDocumentazione are stored separately and neither setter
		/// updates the other, so keeping them consistent is up to the caller.
		/// </summary>
		[ColumnAttribute(Name = "IdDocumentazione")]
		[DataMember]
		public int IdDocumentazione
		{
			get { return this.mIdDocumentazione; }
			set
			{
				if (this.mIdDocumentazione != value)
				{
					this.RaiseNotifyPropertyChanging("IdDocumentazione");
					this.mIdDocumentazione = value;
					this.RaiseNotifyPropertyChanged("IdDocumentazione");
				}
			}
		}
		
		[ColumnAttribute(Name = "CodiceDocumentazione")]
		[DataMember]
		public string CodiceDocumentazione
		{
			get { return this.mCodiceDocumentazione; }
			set
			{
				if (this.mCodiceDocumentazione != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceDocumentazione");
					this.mCodiceDocumentazione = value;
					this.RaiseNotifyPropertyChanged("CodiceDocumentazione");
				}
			}
		}
		#endregion

		#region Private Members
		/// <summary>
		/// The decimal limit fields start at 0, so limits never assigned read as 0 rather than as
		/// absent, and a row with no limits set looks like one with all limits at zero.
		/// </summary>
		private string mCodUnMis;
		private decimal mValoreNominale;
		private decimal mValoreMinimoVerde;
		private decimal mValoreMassimoVerde;
		private decimal mValoreMinimoGiallo;
		private decimal mValoreMassimoGiallo;
		private string mNoteNonConformita;
		private int mIdDocumentazione;
		private string mCodiceDocumentazione; 
		#endregion
	} // fine classe RigaModuloCicloCollaudo
} // fine namespace Pellarex.Qualita
