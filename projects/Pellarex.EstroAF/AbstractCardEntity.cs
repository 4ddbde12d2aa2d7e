/*
 * Base class for card-type entities. It tracks whether a card is being added or modified, the name
 * of its primary-key field, and the audit fields for creator and last modifier. It also holds two
 * dictionaries of auto slaves: one-to-many row collections and one-to-one records. Around
 * data-contract serialization, OnSerializing collects extra key/value data from each slave that
 * implements ICollectionDataContactSerializazion and stores it per slave key, and OnDeserialized
 * hands that data back to the matching slaves. Validation checks the primary key first, then
 * required fields (extended to the one-to-one slaves named in Slaves11), e-mail formats, and
 * finally the subclass's OnIsValid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Reflection;
using Pellarex.EstroAF.Core;
using System.Collections;
using System.Linq;
using Pellarex.EstroAF.Interfaces;

namespace Pellarex.EstroAF
{
	/// <summary>
	/// Definisce l'interfaccia pubblica base per tutti i dati di tipo scheda
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public abstract class AbstractCardEntity : AbstractUpdatableEntity, IValidationEntity
	{
		/// <summary>
		/// These names are looked up through ExistField and Fields by SetUpdateUserInfo. They are
		/// also the Column names and change-event names of the audit properties below, so each
		/// constant must match both.
		/// </summary>
		private const string FIELDNAME_UTENTE = "Utente";
		private const string FIELDNAME_DATAMODIFICA = "UltimaModifica";
		private const string FIELDNAME_CREATOR = "UtenteInserimento";
		private const string FIELDNAME_CREATIONDATE = "DataInserimento";

		#region Campi

		/// <summary>
		/// Serialized with the entity and set to None by the constructor; the EntityState setter
		/// raises its events only when the value actually changes.
		/// </summary>
		[DataMember]
		private CardEntityState mEntityState;

		/// <summary>
		/// Set only by Init; CheckIsValid uses it as the key into Fields to read the primary-key
		/// value.
		/// </summary>
		[DataMember]
		private string mPkFieldName;

		private bool mWarningOff;

		/// <summary>
		/// Not changed by this class itself: it is written through the explicit
		/// IValidationEntity.IsValidated setter and exposed read-only by the public IsValidated.
		/// </summary>
		private bool mIsValidated = false;

		/// <summary>
		/// Backing fields for the audit properties; each property setter raises the changing and
		/// changed events only when the new value differs from the stored one.
		/// </summary>
		private string mUtente;
		private DateTime mUltimaModifica;

		private int mIdMemoNote;

		private string mUtenteInserimento;
		private DateTime mDataInserimento;

		#endregion Campi

		/// <summary>
		/// Keyed by slave name. A value that also implements ICollectionDataContactSerializazion
		/// carries extra data across serialization through the extend streams.
		/// </summary>
		[DataMember]
		public Dictionary<string, ObservableSlave1N<AutoCardRowEntity>> AutoSlaves1N { get; set; }

		[DataMember]
		public Dictionary<string, AutoCardSlave11> AutoSlaves11 { get; set; }

		#region Ctor

		/// <summary>
		/// Data-contract deserialization does not run constructors, which is why OnDeserialized
		/// checks these dictionaries for null before using them.
		/// </summary>
		protected AbstractCardEntity()
		{
			mEntityState = CardEntityState.None;
			AutoSlaves1N = new Dictionary<string, ObservableSlave1N<AutoCardRowEntity>>();
			AutoSlaves11 = new Dictionary<string, AutoCardSlave11>();
		}

		#endregion Ctor

		#region Properties

		/// <summary>
		/// Stato della scheda in inserimento(Added), modifica(Modified) o in stato indefinito(None)
		/// </summary>
		[EstroJsonIgnore]
		public virtual CardEntityState EntityState
		{
			get { return mEntityState; }
			set
			{
				if (mEntityState != value)
				{
					RaiseNotifyPropertyChanging("EntityState");
					mEntityState = value;
					RaiseNotifyPropertyChanged("EntityState");
				}
			}
		}

		/// <summary>
		/// Nome della chiave primaria della scheda
		/// </summary>
		[EstroJsonIgnore]
		public string PrimaryFieldName { get { return mPkFieldName; } }

		/// <summary>
		/// Definisce se si vuole che le warning non devono essere presenti in risposta durante l'inserimento o la modifica dei dati
		/// </summary>
		[DataMember]
		public bool WarningOff
		{
			get { return mWarningOff; }
			set { mWarningOff = value; }
		}

		/// <summary>
		/// Property names read by reflection in VerifyRequired; the object held by each named
		/// property has its required fields checked together with this entity.
		/// </summary>
		[DataMember]
		[EstroJsonIgnore]
		public List<string> Slaves11 { get; set; } = new List<string>();

		/// <summary>
		/// Stream di supporto per salvataggio dati da aggiungere in coda ai documenti xml delle campedine
		/// </summary>
		[DataMember, NoTemplate]
		Dictionary<string, Dictionary<string, string>> mSlave1NExtendStream = new Dictionary<string, Dictionary<string, string>>();

		/// <summary>
		/// Stream di supporto per salvataggio dati da aggiungere in coda ai documenti xml delle tabelle 11
		/// </summary>
		[DataMember, NoTemplate]
		Dictionary<string, Dictionary<string, string>> mSlave11ExtendStream = new Dictionary<string, Dictionary<string, string>>();

		#endregion Properties

		#region Metodi Pubblici

		#region Distributed feature
		/// <summary>
		/// Rebuilds both extend streams before each serialization. Every auto slave that implements
		/// ICollectionDataContactSerializazion fills a fresh dictionary through OnSerialing, and
		/// that dictionary is stored under the slave's key. Slaves that do not implement the
		/// interface get no entry.
		/// </summary>
		[OnSerializing]
		void OnSerializing(StreamingContext context)
		{
			// Clearing first drops entries for slaves that were removed since the last
			// serialization; without it, serializing twice would make Add throw on a key that is
			// already present.
			mSlave1NExtendStream.Clear();
			foreach (var autoSlave1N in AutoSlaves1N)
			{
				var collectionDataContactSerializazion = autoSlave1N.Value as ICollectionDataContactSerializazion;
				if (collectionDataContactSerializazion != null)
				{
					var dataExtend = new Dictionary<string, string>();
					collectionDataContactSerializazion.OnSerialing(dataExtend);
					mSlave1NExtendStream.Add(autoSlave1N.Key, dataExtend);
				}
			}

			mSlave11ExtendStream.Clear();
			foreach (var autoSlave11 in AutoSlaves11)
			{
				var collectionDataContactSerializazion = autoSlave11.Value as ICollectionDataContactSerializazion;
				if (collectionDataContactSerializazion != null)
				{
					var dataExtend = new Dictionary<string, string>();
					collectionDataContactSerializazion.OnSerialing(dataExtend);
					mSlave11ExtendStream.Add(autoSlave11.Key, dataExtend);
				}
			}
		}

		/// <summary>
		/// Runs after all members are restored. Each slave whose key has an entry in the matching
		/// stream gets that data back through OnDeserialized; slaves without an entry are left as
		/// they were deserialized.
		/// </summary>
		[OnDeserialized]
		void OnDeserialized(StreamingContext context)
		{
			if (AutoSlaves1N != null && mSlave1NExtendStream != null)
			{
				foreach (var autoSlave1N in AutoSlaves1N)
				{
					if (mSlave1NExtendStream.ContainsKey(autoSlave1N.Key))
					{
						var collectionDataContactSerializazion = autoSlave1N.Value as ICollectionDataContactSerializazion;
						if (collectionDataContactSerializazion != null)
						{
							collectionDataContactSerializazion.OnDeserialized(mSlave1NExtendStream[autoSlave1N.Key]);
							// Change tracking is switched on only after the restored data has been
							// applied, and only for one-to-many slaves.
							collectionDataContactSerializazion.EnableTrackingChanges = true;
						}
					}
				}
			}

			if (AutoSlaves11 != null && mSlave11ExtendStream != null)
			{
				foreach (var autoSlave11 in AutoSlaves11)
				{
					if (mSlave11ExtendStream.ContainsKey(autoSlave11.Key))
					{
						var collectionDataContactSerializazion = autoSlave11.Value as ICollectionDataContactSerializazion;
						if (collectionDataContactSerializazion != null)
						{
							collectionDataContactSerializazion.OnDeserialized(mSlave11ExtendStream[autoSlave11.Key]);
						}
					}
				}
			}

			// Only the one-to-many stream is emptied here; the one-to-one stream keeps its entries
			// until the next OnSerializing clears it.
			if (mSlave1NExtendStream != null)
			{
				mSlave1NExtendStream.Clear();
			}
		}
		#endregion

		/// <summary>
		/// Imposta il nome del campo chiave primaria
		/// </summary>
		/// <param name="primaryKeyName">Nome del campo chiave primaria</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Init(string entityName, string primaryKeyName)
		{
			// Only the primary-key name is stored; CheckIsValid later reads the key value from
			// Fields under this name.
			this.mPkFieldName = primaryKeyName;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetUpdateUserInfo(string userName, DateTime updateDateTime)
		{
			// Utente is written only when the UltimaModifica field exists, because both
			// assignments sit inside the same check.
			if (ExistField(FIELDNAME_DATAMODIFICA))
			{
				this.Fields[FIELDNAME_DATAMODIFICA] = updateDateTime;
				this.Fields[FIELDNAME_UTENTE] = userName;
			}
			if (ExistField(FIELDNAME_CREATOR))
			{
				// Creator and creation date are set only while the state is Added. The creation
				// date comes from DateTime.Now rather than updateDateTime, so on insert the two
				// timestamps can differ.
				if (this.EntityState == CardEntityState.Added)
				{
					this.Fields[FIELDNAME_CREATOR] = userName;
				}
			}
			if (ExistField(FIELDNAME_CREATIONDATE))
			{
				if (this.EntityState == CardEntityState.Added)
				{
					this.Fields[FIELDNAME_CREATIONDATE] = DateTime.Now;
				}
			}
		}

		#region IValidationEntity Members

		bool IValidationEntity.CheckIsValid(MessageList messageList)
		{
			var pk = Fields[this.mPkFieldName];
			// The key checks apply only when the value is null or a string; a key of any other
			// type goes straight to the shared checks below.
			if (pk == null || pk != null && pk.GetType() == Type.GetType("System.String"))
			{
				// A null key casts to a null string, so it takes the empty-key branch. Example: a
				// key of "" adds the "not set" message and returns false without running
				// VerifyRequired or OnIsValid.
				string skey = (string)pk;
				if (string.IsNullOrEmpty(skey))
				{
					messageList.Add(new MessageItem("Chiave primaria non impostata", -1, this.mPkFieldName));
					return false;
				}
				else if (!EntityHelper.CheckPrimaryKey(skey))
				{
					// EntityHelper.CheckPrimaryKey decides which characters are allowed; a
					// rejected key ends validation here.
					messageList.Add(new MessageItem("Chiave primaria contiene caratteri non validi!", -1, this.mPkFieldName));
					return false;
				}
			}
			// Each step appends to the same list and none stops the next one. The result is true
			// only if the list is empty at the end, so messages already in the list before the
			// call also make it false.
			VerifyRequired(messageList);
			VerifyEMailFormat(messageList);
			OnIsValid(messageList);
			return messageList.IsEmpty;
		}


		bool IValidationEntity.IsValidated
		{
			get { return mIsValidated; }
			set { mIsValidated = value; }
		}

		[EstroJsonIgnore]
		public bool IsValidated { get { return mIsValidated; } }

        #endregion

        /// <summary>
		/// Utente Ultima Modifica
		/// </summary>
		[DataMember, Column(Name = FIELDNAME_UTENTE)]
		public virtual string Utente
		{
			get
			{
				return mUtente;
			}

			set
			{
				if (mUtente != value)
				{
					RaiseNotifyPropertyChanging(FIELDNAME_UTENTE);
					mUtente = value;
					RaiseNotifyPropertyChanged(FIELDNAME_UTENTE);
				}
			}
		}

		/// <summary>
		/// Data Ultima Modifica
		/// </summary>
		[DataMember, Column(Name = FIELDNAME_DATAMODIFICA)]
		public virtual DateTime UltimaModifica
		{
			get
			{
				return mUltimaModifica;
			}

			set
			{
				// DateTime equality compares ticks only, so a value that differs only in Kind does
				// not count as a change and raises no events.
				if (mUltimaModifica != value)
				{
					RaiseNotifyPropertyChanging(FIELDNAME_DATAMODIFICA);
					mUltimaModifica = value;
					RaiseNotifyPropertyChanged(FIELDNAME_DATAMODIFICA);
				}
			}
		}

		/// <summary>
		/// Chiave del registro del MSV in cui risiede la nota collegata al record
		/// </summary>
		[DataMember, Column(Name = "IdMemoNote")]
		public virtual int IdMemoNote
		{
			get { return mIdMemoNote; }

			set
			{
				if (mIdMemoNote != value)
				{
					RaiseNotifyPropertyChanging("IdMemoNote");
					mIdMemoNote = value;
					RaiseNotifyPropertyChanged("IdMemoNote");
				}
			}
		}

		/// <summary>
		/// Utente in inserimento
		/// </summary>
		[DataMember, Column(Name = FIELDNAME_CREATOR)]
		public virtual string UtenteInserimento
		{
			get
			{
				return mUtenteInserimento;
			}

			set
			{
				if (mUtenteInserimento != value)
				{
					RaiseNotifyPropertyChanging(FIELDNAME_CREATOR);
					mUtenteInserimento = value;
					RaiseNotifyPropertyChanged(FIELDNAME_CREATOR);
				}
			}
		}

		/// <summary>
		/// Data inserimento
		/// </summary>
		[DataMember, Column(Name = FIELDNAME_CREATIONDATE)]
		public virtual DateTime DataInserimento
		{
			get
			{
				return mDataInserimento;
			}

			set
			{
				if (mDataInserimento != value)
				{
					RaiseNotifyPropertyChanging(FIELDNAME_CREATIONDATE);
					mDataInserimento = value;
					RaiseNotifyPropertyChanged(FIELDNAME_CREATIONDATE);
				}
			}
		}

		#endregion Motodi Pubblici

		#region Metodi Privati

		/// <summary>
		/// After the base checks on this entity, each name in Slaves11 is resolved to a property by
		/// reflection. When that property exists and holds a value, every public property of that
		/// value goes through VerifyRequiredOnProperty, adding messages to the same list. Names
		/// that match no property, and properties holding null, are skipped.
		/// </summary>
		protected override void VerifyRequired(MessageList messageList)
		{
			base.VerifyRequired(messageList);
			if (this.Slaves11 != null)
			{
				foreach (var propname in Slaves11)
				{
					var pinfo = ReflectionHelper.GetProperty(GetType(), propname);
					if (pinfo != null)
					{
						var slaveEntity = pinfo.GetValue(this, null);
						if (slaveEntity != null)
						{
							var ptypes = slaveEntity.GetType().GetProperties();
							foreach (var propInfo in ptypes)
							{
								VerifyRequiredOnProperty(messageList, propInfo, slaveEntity);
							}
						}
					}
				}
			}
		}

		protected override void CopyFromTemplate(AbstractBindableEntity source)
		{
			#region AutoSlave

			if (source != null)
			{
				var entity = source as AbstractCardEntity;

				// If the source has auto slaves of either kind, both dictionaries are taken from
				// it by reference. This entity and the source then share the same slave objects,
				// and the base copy runs afterwards.
				if (entity.AutoSlaves11 != null && entity.AutoSlaves11.Count > 0 ||
					entity.AutoSlaves1N != null && entity.AutoSlaves1N.Count > 0)
				{
					//non trovo uno statement corretto ma eseguo copia manuale sugli auto slave
					AutoSlaves11 = entity.AutoSlaves11;
					AutoSlaves1N = entity.AutoSlaves1N;
				}
			}
			#endregion AutoSlave
			base.CopyFromTemplate(source);
		}

		/// <summary>
		/// Handles the case where both the incoming list and the current property value are
		/// IObservableSlave1N; anything else goes to the base implementation. For each source row,
		/// a new row is made by the destination's CreateRow, filled by EntityMapper.Copy, added,
		/// and marked Unchanged.
		/// </summary>
		protected override void CopySlaveProperty(PropertyInfo propInfo, IList newList)
		{
			var oslave = newList as IObservableSlave1N;
			var oslavedest = propInfo.GetValue(this, null) as IObservableSlave1N;
			if (oslave != null && oslavedest != null)
			{
				// copio la slave1N riga per riga
				var rowList = newList;
				var rowType = TypeHelper.GetRowType(newList);
				var rowNumberProperty = GetRowNumberPropert(rowType, oslavedest);
				// If the destination names a row-number column and a row property carries a
				// ColumnAttribute with that name (or its own name when the attribute has no Name),
				// rows are copied in ascending order of that property. For example, row numbers 3,
				// 1, 2 are added as 1, 2, 3.
				if (!String.IsNullOrEmpty(rowNumberProperty))
				{
					var propRowNumber = rowType.GetProperties().FirstOrDefault(a => {
						var attr = a.GetCustomAttribute<ColumnAttribute>();
						return attr != null && (attr.Name ?? a.Name) == rowNumberProperty;
					});
					if (propRowNumber != null)
					{
						rowList = newList.OfType<object>().OrderBy(a => propRowNumber.GetValue(a, null)).ToList();
					}
				}
				var rowKeyProperty = GetRowKeyProperty(rowType, oslavedest);
				var initList = oslavedest as IObservableListInitialization;
				// Auto-increment of row keys is disabled only for the duration of the copy loop
				// and switched back on after it.
				initList.DisableRowKeyAutoIncrement = true;
				foreach (var r in rowList)
				{
					var newRow = oslavedest.CreateRow();
					EntityMapper.Copy(r, newRow);
					((IList)oslavedest).Add(newRow);
					((IUpdatableEntity)newRow).State = Pellarex.EstroAF.EntityState.Unchanged;
				}
				initList.DisableRowKeyAutoIncrement = false;
			}
			else
			{
				base.CopySlaveProperty(propInfo, newList);
			}
		}

		/// <summary>
		/// Reads the private mRowKey field of the slave's runtime type. GetField with these flags
		/// finds only fields declared on that exact type, not private fields of base classes, and
		/// null is returned when the field is absent.
		/// </summary>
		private string GetRowKeyProperty(Type rowType, IObservableSlave1N currentSlave1N)
		{
			var field = currentSlave1N.GetType().GetField("mRowKey", BindingFlags.Instance | BindingFlags.NonPublic);
			if (field != null)
			{
				return field.GetValue(currentSlave1N) as string;
			}
			return null;
		}

		/// <summary>
		/// Same lookup for mRowNumber; the string it holds is the column name CopySlaveProperty
		/// uses to sort rows.
		/// </summary>
		private string GetRowNumberPropert(Type rowType, IObservableSlave1N currentSlave1N)
		{
			var field = currentSlave1N.GetType().GetField("mRowNumber", BindingFlags.Instance | BindingFlags.NonPublic);
			if (field != null)
			{
				return field.GetValue(currentSlave1N) as string;
			}
			return null;
		}

		/// <summary>
		/// Called last by CheckIsValid; any message a subclass adds to the list makes the check
		/// fail.
		/// </summary>
		protected abstract void OnIsValid(MessageList messageList);
		#endregion Metodi Privati
	}
}
