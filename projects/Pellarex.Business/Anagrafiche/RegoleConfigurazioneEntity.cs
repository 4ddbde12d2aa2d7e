/*
 * Models a configuration entity, keyed by Articolo and IdConfigurazione, that owns a list of
 * RigaSelezioneVariante rows. Each row has its own master/detail list, which pairs RigaVincolo
 * masters with RigaValore details whose RelationInfo strings are equal. The Set... methods prepare
 * newly added rows by copying Articolo and assigning the next IdRiga or IdVincolo, and they build
 * RelationInfo as Articolo plus IdVincolo so that a master and its values share one key. OnIsValid
 * checks every row before saving and appends errors to the supplied MessageList. Setters with a
 * backing field raise changing and changed notifications only when the value actually differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Only members marked DataMember are serialized, so the entity-level RigheVincoli below does
	/// not travel with the entity, while the per-row constraint lists inside RigheSelezioneVariante
	/// do.
	/// </summary>
	[DataContract]
	public class RegoleConfigurazioneEntity : AbstractActiveCardEntity
    {
		#region Costructor and members. 

		/// <summary>
		/// A freshly built entity starts with empty collections, so OnIsValid and the Set...
		/// methods can enumerate RigheSelezioneVariante without a null check.
		/// </summary>
		public RegoleConfigurazioneEntity() : base()
        {
			RigheSelezioneVariante = new ObservableList<RigaSelezioneVariante>();
			CodiciCategorieVariantiOpzioniArticolo = new List<string>();
		}

        #endregion

		#region Overridable method

		/// <inheritdoc />
		protected override void OnIsValid(MessageList messageList)
        {
			// Adds up Master.Count() over all rows with no State filter, unlike the checks below.
			// A total of zero stops validation after one error that names Articolo.
			int RegoleCaricate = 0;
			foreach (RigaSelezioneVariante riga in RigheSelezioneVariante)
			{
				RegoleCaricate = RegoleCaricate + riga.RigheVincoli.Master.Count();
			}
			if (RegoleCaricate == 0)
			{
				messageList.Add(new MessageItem("Impossibile salvare, nessuna regola specificata per {0}.", -1, MessageType.Error, new string[] { Articolo }));
				return;
			}

			// The per-row checks do not stop at the first failure, so one call can report several
			// errors for the same riga.Codice.
			foreach (RigaSelezioneVariante riga in RigheSelezioneVariante)
			{
				// A row that has masters but a null Slave list is reported as constraints without
				// values.
				if ((riga.RigheVincoli.Master != null) && 
					(riga.RigheVincoli.Master.Count() > 0) && 
					(riga.RigheVincoli.Slave == null))
				{
					messageList.Add(new MessageItem("Impossibile salvare, ci sono vincoli di {0} senza valori specificati.", -1, MessageType.Error, new string[] { riga.Codice }));
				}

				// A non-deleted master counts as badly defined when either
				// CodiceCategoriaVariante1 or CodiceCategoriaVariante2 is null, empty or
				// whitespace.
				if (riga.RigheVincoli.Master.Where(a => (a.State != EstroAF.EntityState.Deleted) && 
					((string.IsNullOrWhiteSpace(a.CodiceCategoriaVariante1)) ||
					 (string.IsNullOrWhiteSpace(a.CodiceCategoriaVariante2)))).Count() > 0)
				{
					messageList.Add(new MessageItem("Impossibile salvare, ci sono dei vincoli di {0} non definiti correttamente.", -1, MessageType.Error, new string[] { riga.Codice }));
				}
		
				// Reads UnfilteredSlave, the list that is cleared alongside Slave elsewhere. A
				// non-deleted value with IdVariante1 or IdVariante2 equal to 0 counts as unset.
				if (riga.RigheVincoli.UnfilteredSlave.Where(a => (a.State != EstroAF.EntityState.Deleted) && 
					((a.IdVariante1 == 0) || (a.IdVariante2 == 0))).Count() > 0)
				{
					messageList.Add(new MessageItem("Impossibile salvare, ci sono valori dei vincoli di {0} non definiti correttamente.", -1, MessageType.Error, new string[] { riga.Codice }));
				}

				//Trovo doppioni dei vari vincoli
				foreach (var g in riga.RigheVincoli.UnfilteredSlave.Where(a => a.State != EstroAF.EntityState.Deleted).GroupBy(a => a.IdVincolo.ToString() + a.IdVariante1.ToString() + a.IdVariante2.ToString()))
				{
					// Each group holds non-deleted values whose IdVincolo, IdVariante1 and
					// IdVariante2 digits form the same joined string; for example 2, 15 and 3 give
					// "2153". Groups are never empty, so the first element always supplies the
					// IdVincolo.
					var valore = g.FirstOrDefault();
					int idVincolo = 0;
					if (valore != null)
					{
						idVincolo = valore.IdVincolo;
					}

					// Looks up the master with that IdVincolo in Master without a State filter,
					// only to put its two category codes in the message.
					var vincolo = riga.RigheVincoli.Master.Where(a => a.IdVincolo == idVincolo).FirstOrDefault();

					// Two or more values with the same key are reported once per group, not once
					// per extra copy.
					if (g.Count() > 1)
					{
						messageList.Add(new MessageItem("Impossibile salvare, il vincolo {0}-->{1} ha valori doppi.", -1, MessageType.Error, new string[] { vincolo.CodiceCategoriaVariante1, vincolo.CodiceCategoriaVariante2 }));
					}
				}
			}
		}

        #endregion

		#region Properties

		/// <summary>
		/// Mapped to the CodArt column. Its value is copied into every new row by the Set...
		/// methods.
		/// </summary>
		private string mArticolo;
		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get { return this.mArticolo; }
			set
			{
				if (this.mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("Articolo");
					this.mArticolo = value;
					this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		private int mIdConfigurazione;
		[DataMember]
		[Column(Name = "IdConfigurazione")]
		public int IdConfigurazione
		{
			get { return this.mIdConfigurazione; }
			set
			{
				if (this.mIdConfigurazione != value)
				{
					this.RaiseNotifyPropertyChanging("IdConfigurazione");
					this.mIdConfigurazione = value;
					this.RaiseNotifyPropertyChanged("IdConfigurazione");
				}
			}
		}

		/// <summary>
		/// Plain auto-property: assigning it raises no change notification, unlike the
		/// backing-field properties.
		/// </summary>
		[DataMember]
		public List<string> CodiciCategorieVariantiOpzioniArticolo { get; set; }

		private ObservableList1N<RigaVincolo, RigaValore> mRigheVincoli;
		public ObservableList1N<RigaVincolo, RigaValore> RigheVincoli
		{
			get
			{
				// When the field is null, each read builds a new empty list that is not stored, so
				// changes made through it are lost. The getter never returns null, so the null
				// checks in the Set... methods always pass.
				if(mRigheVincoli == null)
				{
					return new ObservableList1N<RigaVincolo, RigaValore>(new List<RigaVincolo>(), new List<RigaValore>(), new PropertyRelation("RelationInfo", "RelationInfo", DataType.String));
				}
				else
				{
					return this.mRigheVincoli;
				}
			}
			set
			{
				if (this.mRigheVincoli != value)
				{
					this.RaiseNotifyPropertyChanging("RigheVincoli");
					this.mRigheVincoli = value;
					this.RaiseNotifyPropertyChanged("RigheVincoli");
				}
			}
		}
		
		private ObservableList<RigaSelezioneVariante> mRigheSelezioneVariante;
		[DataMember]
		public ObservableList<RigaSelezioneVariante> RigheSelezioneVariante
		{
			get { return this.mRigheSelezioneVariante; }
			set
			{
				if (this.mRigheSelezioneVariante != value)
				{
					this.RaiseNotifyPropertyChanging("RigheSelezioneVariante");
					this.mRigheSelezioneVariante = value;
					this.RaiseNotifyPropertyChanged("RigheSelezioneVariante");
				}
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// A blank Articolo marks the row as new: it receives this entity's Articolo and the
		/// highest IdRiga plus one, e.g. 1, 2, 5 give 6. Max throws on an empty sequence, so
		/// RigheSelezioneVariante must already hold at least one row.
		/// </summary>
		public void SetRigaSelezioneVariante(RigaSelezioneVariante riga)
		{
			if (string.IsNullOrWhiteSpace(riga.Articolo))
			{
				riga.Articolo = Articolo;
				riga.IdRiga = RigheSelezioneVariante.Max(a => a.IdRiga) + 1;
			}

			// Runs for new and existing rows alike, emptying Master, UnfilteredSlave and, if
			// present, Slave of the row passed in.
			riga.RigheVincoli.Master.Clear();
			riga.RigheVincoli.UnfilteredSlave.Clear();
			if (riga.RigheVincoli.Slave != null)
			{
				riga.RigheVincoli.Slave.Clear();
			}
		}

		/// <summary>
		/// Only a master with blank Articolo is initialised. The scan covers the Master lists of
		/// every row, so IdVincolo values are unique across the whole entity, not per row.
		/// </summary>
		public void SetRigaVincoloMaster(RigaVincolo riga)
		{
			if (string.IsNullOrWhiteSpace(riga.Articolo))
			{
				int MaxIdVincolo = 0;
				foreach (RigaSelezioneVariante RSelezioneVariante in RigheSelezioneVariante)
                {
					// Max throws on an empty sequence, so rows with no masters are skipped.
					if (RSelezioneVariante.RigheVincoli.Master.Count() > 0)
					{
						if (RSelezioneVariante.RigheVincoli.Master.Max(a => a.IdVincolo) > MaxIdVincolo)
						{
							MaxIdVincolo = RSelezioneVariante.RigheVincoli.Master.Max(a => a.IdVincolo);
						}
					}
				}
				riga.Articolo = Articolo;
				// This test reads the entity-level RigheVincoli, not a row's list. When its Master
				// is empty, only Articolo is set and IdVincolo and RelationInfo stay as they were.
				if (RigheVincoli != null && RigheVincoli.Master.Count > 0)
				{
					riga.IdVincolo = MaxIdVincolo+1;
					// String concatenation with no separator: Articolo "A1" and IdVincolo 8 give
					// "A18".
					riga.RelationInfo = riga.Articolo + riga.IdVincolo;
				}
			}
		}

		/// <summary>
		/// The caller supplies idVincolo. IdRiga continues after the highest IdRiga in the
		/// entity-level Slave, e.g. 3 and 4 give 5.
		/// </summary>
		public void SetRigaVincoloSlave(RigaValore riga, int idVincolo)
		{
			if (string.IsNullOrWhiteSpace(riga.Articolo))
			{
				riga.Articolo = Articolo;
				if (RigheVincoli != null && RigheVincoli.Slave.Count > 0)
				{
					riga.IdVincolo = idVincolo;
					riga.IdRiga = RigheVincoli.Slave.Max(a => a.IdRiga) + 1;
					// Uses the same formula as SetRigaVincoloMaster, so the value's RelationInfo
					// equals its master's and the PropertyRelation pairs them.
					riga.RelationInfo = riga.Articolo + riga.IdVincolo;
				}
			}
		}

		/// <summary>
		/// Removes from the entity-level Slave and UnfilteredSlave every value whose RelationInfo
		/// equals the given master's. The master itself is left in place.
		/// </summary>
		public void CancellaRigheValori(RigaVincolo riga)
		{
			if (RigheVincoli.Slave != null)
			{
				// ToList takes a snapshot first, because removing items from a list while
				// enumerating a Where over that same list would throw.
				foreach (var RValore in RigheVincoli.Slave.Where(a => (a.RelationInfo == riga.RelationInfo)).ToList())
				{
					RigheVincoli.Slave.Remove(RValore);
				}
			}
			foreach (var RValore in RigheVincoli.UnfilteredSlave.Where(a => (a.RelationInfo == riga.RelationInfo)).ToList())
			{
				RigheVincoli.UnfilteredSlave.Remove(RValore);
			}
		}

		#endregion

	}

	/// <summary>
	/// One selection row per Codice, mapped to CodCatVariante, that owns its own master/detail list
	/// of constraints and values.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaSelezioneVariante : AbstractUpdatableEntity
	{
		private string mArticolo;
		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get { return this.mArticolo; }
			set
			{
				if (this.mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("Articolo");
					this.mArticolo = value;
					this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		private int mIdRiga;
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return this.mIdRiga; }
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

		private string mCodice;
		[DataMember]
		[Column(Name = "CodCatVariante")]
		public string Codice
		{
			get { return this.mCodice; }
			set
			{
				if (this.mCodice != value)
				{
					this.RaiseNotifyPropertyChanging("Codice");
					this.mCodice = value;
					this.RaiseNotifyPropertyChanged("Codice");
				}
			}
		}

		private string mDescrizione;
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return this.mDescrizione; }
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


		private ObservableList1N<RigaVincolo, RigaValore> mRigheVincoli;
		[DataMember]
		public ObservableList1N<RigaVincolo, RigaValore> RigheVincoli
		{
			get { return this.mRigheVincoli; }
			set
			{
				if (this.mRigheVincoli != value)
				{
					this.RaiseNotifyPropertyChanging("RigheVincoli");
					this.mRigheVincoli = value;
					this.RaiseNotifyPropertyChanged("RigheVincoli");
				}
			}
		}

		/// <summary>
		/// Builds the list with a relation on RelationInfo on both sides, the same shape as the
		/// entity getter's fallback, so RigheVincoli is not null on a new row.
		/// </summary>
		public RigaSelezioneVariante() : base()
		{
			RigheVincoli = new ObservableList1N<RigaVincolo, RigaValore>(new List<RigaVincolo>(), new List<RigaValore>(), new PropertyRelation("RelationInfo", "RelationInfo", DataType.String));
		}
	}
	/// <summary>
	/// Master row pairing two category codes. OnIsValid requires both codes to be non-blank unless
	/// the row's State is Deleted.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaVincolo : AbstractUpdatableEntity
	{
		/// <summary>
		/// Auto-property without notifications. Its string is the key that the PropertyRelation
		/// matches against RigaValore.RelationInfo.
		/// </summary>
		[DataMember]
		[Column(Name = "RelationInfo")]
		public string RelationInfo
		{
			get;
			set;
		}

		private string mArticolo;
		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get { return this.mArticolo; }
			set
			{
				if (this.mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("Articolo");
					this.mArticolo = value;
					this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		private int mIdVincolo;
		[DataMember]
		[Column(Name = "IdVincolo")]
		public int IdVincolo
		{
			get { return this.mIdVincolo; }
			set
			{
				if (this.mIdVincolo != value)
				{
					this.RaiseNotifyPropertyChanging("IdVincolo");
					this.mIdVincolo = value;
					this.RaiseNotifyPropertyChanged("IdVincolo");
				}
			}
		}

		private string mCodiceCategoriaVariante1;
		[DataMember]
		[Column(Name = "CodCatVariante1")]
		public string CodiceCategoriaVariante1
		{
			get { return this.mCodiceCategoriaVariante1; }
			set
			{
				if (this.mCodiceCategoriaVariante1 != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceCategoriaVariante1");
					this.mCodiceCategoriaVariante1 = value;
					this.RaiseNotifyPropertyChanged("CodiceCategoriaVariante1");
				}
			}
		}

		private string mCodiceCategoriaVariante2;
		[DataMember]
		[Column(Name = "CodCatVariante2")]
		public string CodiceCategoriaVariante2
		{
			get { return this.mCodiceCategoriaVariante2; }
			set
			{
				if (this.mCodiceCategoriaVariante2 != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceCategoriaVariante2");
					this.mCodiceCategoriaVariante2 = value;
					this.RaiseNotifyPropertyChanged("CodiceCategoriaVariante2");
				}
			}
		}
		private string mDescrizione1;
		[DataMember]
		[Column(Name = "Descrizione1")]
		public string Descrizione1
		{
			get { return this.mDescrizione1; }
			set
			{
				if (this.mDescrizione1 != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione1");
					this.mDescrizione1 = value;
					this.RaiseNotifyPropertyChanged("Descrizione1");
				}
			}
		}

		private string mDescrizione2;
		[DataMember]
		[Column(Name = "Descrizione2")]
		public string Descrizione2
		{
			get { return this.mDescrizione2; }
			set
			{
				if (this.mDescrizione2 != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione2");
					this.mDescrizione2 = value;
					this.RaiseNotifyPropertyChanged("Descrizione2");
				}
			}
		}

		public RigaVincolo() : base()
		{
		}

	}

	/// <summary>
	/// Detail row giving one pair of IdVariante1 and IdVariante2 under the master named by
	/// IdVincolo. OnIsValid requires both ids to be non-zero and the pair to be unique per
	/// IdVincolo.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaValore : AbstractUpdatableEntity
	{
		/// <summary>
		/// Must equal the owning master's RelationInfo, both for pairing and for
		/// CancellaRigheValori to find the row.
		/// </summary>
		[DataMember]
		[Column(Name = "RelationInfo")]
		public string RelationInfo
		{
			get;
			set;
		}

		private string mArticolo;
		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get { return this.mArticolo; }
			set
			{
				if (this.mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("Articolo");
					this.mArticolo = value;
					this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		private int mIdVincolo;
		[DataMember]
		[Column(Name = "IdVincolo")]
		public int IdVincolo
		{
			get { return this.mIdVincolo; }
			set
			{
				if (this.mIdVincolo != value)
				{
					this.RaiseNotifyPropertyChanging("IdVincolo");
					this.mIdVincolo = value;
					this.RaiseNotifyPropertyChanged("IdVincolo");
				}
			}
		}
		/// <summary>
		/// Set by SetRigaVincoloSlave to one more than the highest IdRiga already in the
		/// entity-level Slave list.
		/// </summary>
		private int mIdRiga;
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return this.mIdRiga; }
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

		/// <summary>
		/// The value 0 is treated as unset by OnIsValid, and this id takes part in the duplicate
		/// key.
		/// </summary>
		private int mIdVariante1;
		[DataMember]
		[Column(Name = "IdVariante1")]
		public int IdVariante1
		{
			get { return this.mIdVariante1; }
			set
			{
				if (this.mIdVariante1 != value)
				{
					this.RaiseNotifyPropertyChanging("IdVariante1");
					this.mIdVariante1 = value;
					this.RaiseNotifyPropertyChanged("IdVariante1");
				}
			}
		}

		private string mVariante1;
		[DataMember]
		[Column(Name = "Variante1")]
		public string Variante1
		{
			get { return this.mVariante1; }
			set
			{
				if (this.mVariante1 != value)
				{
					this.RaiseNotifyPropertyChanging("Variante1");
					this.mVariante1 = value;
					this.RaiseNotifyPropertyChanged("Variante1");
				}
			}
		}

		private int mIdVariante2;
		[DataMember]
		[Column(Name = "IdVariante2")]
		public int IdVariante2
		{
			get { return this.mIdVariante2; }
			set
			{
				if (this.mIdVariante2 != value)
				{
					this.RaiseNotifyPropertyChanging("IdVariante2");
					this.mIdVariante2 = value;
					this.RaiseNotifyPropertyChanged("IdVariante2");
				}
			}
		}

		private string mVariante2;
		[DataMember]
		[Column(Name = "Variante2")]
		public string Variante2
		{
			get { return this.mVariante2; }
			set
			{
				if (this.mVariante2 != value)
				{
					this.RaiseNotifyPropertyChanging("Variante2");
					this.mVariante2 = value;
					this.RaiseNotifyPropertyChanged("Variante2");
				}
			}
		}

		private string mDescrizione1;
		[DataMember]
		[Column(Name = "Descrizione1")]
		public string Descrizione1
		{
			get { return this.mDescrizione1; }
			set
			{
				if (this.mDescrizione1 != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione1");
					this.mDescrizione1 = value;
					this.RaiseNotifyPropertyChanged("Descrizione1");
				}
			}
		}

		private string mDescrizione2;
		[DataMember]
		[Column(Name = "Descrizione2")]
		public string Descrizione2
		{
			get { return this.mDescrizione2; }
			set
			{
				if (this.mDescrizione2 != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione2");
					this.mDescrizione2 = value;
					this.RaiseNotifyPropertyChanged("Descrizione2");
				}
			}
		}
		public RigaValore() : base()
		{
		}
	}
}
