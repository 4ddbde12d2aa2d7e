/*
 * Holds one document-class record as a serializable entity that notifies listeners of changes.
 * Each field-backed property raises Changing before writing its field and Changed after, and only
 * when the new value differs from the stored one. Column attributes tie the backed properties to
 * table columns, while the auto-properties and the two row collections are only serialized.
 * OnIsValid does the validation. It first checks the security rows for a repeated group. It then
 * builds a rule set for the metadata rows, and that set grows when ClassePersonale is true and
 * ClasseLibera is false.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Unlike the other entities, no Namespace is given. Most members use short wire names (C1 to
    /// C22), so renaming a property leaves the contract intact, but changing a Name breaks existing
    /// payloads.
    /// </summary>
    [DataContract]
    public class ClassiDocumentaliEntity : AbstractCardEntity
    {

        #region Attributi

        /// <summary>
        /// These fields are written only inside their property setters, which is where the change
        /// events are raised. Assigning a field directly from new code would store the value
        /// without any notification.
        /// </summary>
        private int mIdClasse;
        private string mNomeClasse;
        private string mDescrizione;
        private bool mAbilitato;
        private int mIdCategoria;
        private bool mClassePersonale;
        private bool mClasseLibera;
        private bool mPredefinito;
        private bool mNoCanc;
        private bool mFlagAzure;
        private bool mAbilitaConservazioneSostitutiva;
        private bool mGeneraFincato;
        private bool mOldFlagAzure;
        private bool mAbilitaSignBook;
        /// <summary>
        /// The two signer-type fields use different enum types, and each starts at the zero value
        /// of its own enum.
        /// </summary>
        private TipoPraticaFirmatario1SignBook mTipoFirmaSignBook1;
        private TipoPraticaFirmatario2SignBook mTipoFirmaSignBook2;
        private string mCodFirmatarioSignBook1;
        private string mCodFirmatarioSignBook2;
        private bool mInviaMailFirmaSignBook;

        #endregion

        #region Proprietà

        /// <summary>
        /// The property name and the column name differ. Both names are fixed by the attributes,
        /// not by nameof.
        /// </summary>
        [DataMember(Name = "C1")]
        [Column(Name = "IDClasse")]
        [NoTemplate]
        public int IdClasse
        {
            get { return mIdClasse; }
            set
            {
                // Comparing before writing makes re-assigning the current id do nothing. With
                // mIdClasse at 5, setting 5 raises no events. Setting 6 raises Changing, stores 6,
                // then raises Changed. Every setter in this class works the same way.
                if (mIdClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdClasse));
                    mIdClasse = value;
                    RaiseNotifyPropertyChanged(nameof(IdClasse));
                }
            }
        }

        /// <summary>
        /// Maps to the column Nome, not NomeClasse.
        /// </summary>
        [DataMember(Name = "C2")]
        [Column(Name = "Nome")]
        [Required()]
        [NoTemplate]
        public string NomeClasse
        {
            get { return mNomeClasse; }
            set
            {
                // NomeClasse is marked Required, but the setter itself accepts any text, including
                // null or empty, and stores it whenever it differs from the current value.
                if (mNomeClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NomeClasse));
                    mNomeClasse = value;
                    RaiseNotifyPropertyChanged(nameof(NomeClasse));
                }
            }
        }

        /// <summary>
        /// The column name comes from nameof, while the wire name is the fixed C3. Renaming the
        /// property therefore moves the mapped column but leaves serialized payloads unchanged.
        /// </summary>
        [DataMember(Name = "C3")]
        [Required()]
        [Column(Name = nameof(Descrizione))]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }

        [DataMember(Name = "C4")]
        [Column(Name = nameof(Abilitato))]
        public bool Abilitato
        {
            get { return mAbilitato; }
            set
            {
                if (mAbilitato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Abilitato));
                    mAbilitato = value;
                    RaiseNotifyPropertyChanged(nameof(Abilitato));
                }
            }
        }

        /// <summary>
        /// This maps the same IDCategoria column literal as
        /// CategorieClassiDocumentaliEntity.IdCategoria. Being an int, it is never null, and a new
        /// instance holds 0 until it is assigned.
        /// </summary>
        [DataMember(Name = "C5")]
        [Required()]
        [Column(Name = "IDCategoria")]
        public int IdCategoria
        {
            get { return mIdCategoria; }
            set
            {
                if (mIdCategoria != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdCategoria));
                    mIdCategoria = value;
                    RaiseNotifyPropertyChanged(nameof(IdCategoria));
                }
            }
        }

        /// <summary>
        /// OnIsValid reads this flag together with ClasseLibera. With ClassePersonale true and
        /// ClasseLibera false, each metadata row is checked against four rules. With any other pair
        /// of values, only two rules apply.
        /// </summary>
        [DataMember(Name = "C6")]
        [Column(Name = nameof(ClassePersonale))]
        public bool ClassePersonale
        {
            get { return mClassePersonale; }
            set
            {
                if (mClassePersonale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ClassePersonale));
                    mClassePersonale = value;
                    RaiseNotifyPropertyChanged(nameof(ClassePersonale));
                }
            }
        }

        /// <summary>
        /// Setting this to true on a personal class drops the Descrizione and CampoLookup row rules
        /// at the next validation, because the rule set is rebuilt from these two flags each time.
        /// </summary>
        [DataMember(Name = "C7")]
        [Column(Name = nameof(ClasseLibera))]
        public bool ClasseLibera
        {
            get { return mClasseLibera; }
            set
            {
                if (mClasseLibera != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ClasseLibera));
                    mClasseLibera = value;
                    RaiseNotifyPropertyChanged(nameof(ClasseLibera));
                }
            }
        }

        /// <summary>
        /// NoTemplate appears only on this property, IdClasse and NomeClasse; no other member of
        /// the class carries it.
        /// </summary>
        [DataMember(Name = "C8")]
        [Column(Name = nameof(Predefinito))]
        [NoTemplate]
        public bool Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Predefinito));
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged(nameof(Predefinito));
                }
            }
        }

        /// <summary>
        /// No Name is given, so this member serializes as NoCanc, and renaming it changes the
        /// contract.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(NoCanc))]
        public bool NoCanc
        {
            get { return mNoCanc; }
            set
            {
                if (mNoCanc != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NoCanc));
                    mNoCanc = value;
                    RaiseNotifyPropertyChanged(nameof(NoCanc));
                }
            }
        }

        /// <summary>
        /// The short name is C9, right after C8, because NoCanc, which sits between them, has no
        /// short name.
        /// </summary>
        [DataMember(Name = "C9")]
        [Column(Name = nameof(FlagAzure))]
        public bool FlagAzure
        {
            get { return mFlagAzure; }
            set
            {
                if (mFlagAzure != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FlagAzure));
                    mFlagAzure = value;
                    RaiseNotifyPropertyChanged(nameof(FlagAzure));
                }
            }
        }

        /// <summary>
        /// The column is AbilitaConservSost; the property name is longer.
        /// </summary>
        [DataMember(Name = "C10")]
        [Column(Name = "AbilitaConservSost")]
        public bool AbilitaConservazioneSostitutiva
        {
            get { return mAbilitaConservazioneSostitutiva; }
            set
            {
                if (mAbilitaConservazioneSostitutiva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AbilitaConservazioneSostitutiva));
                    mAbilitaConservazioneSostitutiva = value;
                    RaiseNotifyPropertyChanged(nameof(AbilitaConservazioneSostitutiva));
                }
            }
        }

        /// <summary>
        /// Serialized but not mapped to a column, and as an auto-property it raises no change
        /// events. The same holds for C13, C15 and C22.
        /// </summary>
        [DataMember(Name = "C11")]
        public bool ConservazioneSostitutivaAbilitabile { get; set; }

        [DataMember(Name = "C12")]
        [Column(Name = nameof(GeneraFincato))]
        public bool GeneraFincato
        {
            get { return mGeneraFincato; }
            set
            {
                if (mGeneraFincato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(GeneraFincato));
                    mGeneraFincato = value;
                    RaiseNotifyPropertyChanged(nameof(GeneraFincato));
                }
            }
        }

        /// <summary>
        /// This auto-property holds false on a new instance, and every assignment simply overwrites
        /// it without any comparison.
        /// </summary>
        [DataMember(Name = "C13")]
        public bool GeneraFincatoAbilitabile { get; set; }

        /// <summary>
        /// OldFlagAzure has its own field and column, separate from FlagAzure. Neither setter reads
        /// or changes the other property.
        /// </summary>
        [DataMember(Name = "C14")]
        [Column(Name = nameof(OldFlagAzure))]
        public bool OldFlagAzure
        {
            get { return mOldFlagAzure; }
            set
            {
                if (mOldFlagAzure != value)
                {
                    RaiseNotifyPropertyChanging(nameof(OldFlagAzure));
                    mOldFlagAzure = value;
                    RaiseNotifyPropertyChanged(nameof(OldFlagAzure));
                }
            }
        }

        /// <summary>
        /// These two collections are not created here. OnIsValid dereferences both, so they must be
        /// assigned before validation runs. They have no short Name, so they serialize under their
        /// property names.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaClassiSicurezza> RigheClassiSicurezza { get; set; }

        /// <summary>
        /// OnIsValid applies the RowValidations it assembles to this collection, and each rule is
        /// typed on RigaMetadati.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMetadati> RigheMetadati { get; set; }

        /// <summary>
        /// This is DateTime.MinValue until it is set. Every assignment overwrites it without
        /// raising events.
        /// </summary>
        [DataMember(Name = "C15")]
        public DateTime UltimaModificaDMSDocInfo { get; set; }

        [DataMember(Name = "C16")]
        [Column(Name = nameof(AbilitaSignBook))]
        public bool AbilitaSignBook
        {
            get { return mAbilitaSignBook; }
            set
            {
                if (mAbilitaSignBook != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AbilitaSignBook));
                    mAbilitaSignBook = value;
                    RaiseNotifyPropertyChanged(nameof(AbilitaSignBook));
                }
            }
        }

        /// <summary>
        /// Because the two signer types use distinct enum types, a value of one cannot be assigned
        /// to the other without an explicit cast.
        /// </summary>
        [DataMember(Name = "C17")]
        [Column(Name = nameof(TipoFirmaSignBook1))]
        public TipoPraticaFirmatario1SignBook TipoFirmaSignBook1
        {
            get { return mTipoFirmaSignBook1; }
            set
            {
                if (mTipoFirmaSignBook1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoFirmaSignBook1));
                    mTipoFirmaSignBook1 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoFirmaSignBook1));
                }
            }
        }

        [DataMember(Name = "C18")]
        [Column(Name = nameof(TipoFirmaSignBook2))]
        public TipoPraticaFirmatario2SignBook TipoFirmaSignBook2
        {
            get { return mTipoFirmaSignBook2; }
            set
            {
                if (mTipoFirmaSignBook2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoFirmaSignBook2));
                    mTipoFirmaSignBook2 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoFirmaSignBook2));
                }
            }
        }

        /// <summary>
        /// These are text codes compared by content. Null and an empty string are stored as
        /// distinct values, so switching between them raises both events.
        /// </summary>
        [DataMember(Name = "C19")]
        [Column(Name = nameof(CodFirmatarioSignBook1))]
        public string CodFirmatarioSignBook1
        {
            get { return mCodFirmatarioSignBook1; }
            set
            {
                if (mCodFirmatarioSignBook1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodFirmatarioSignBook1));
                    mCodFirmatarioSignBook1 = value;
                    RaiseNotifyPropertyChanged(nameof(CodFirmatarioSignBook1));
                }
            }
        }

        [DataMember(Name = "C20")]
        [Column(Name = nameof(CodFirmatarioSignBook2))]
        public string CodFirmatarioSignBook2
        {
            get { return mCodFirmatarioSignBook2; }
            set
            {
                if (mCodFirmatarioSignBook2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodFirmatarioSignBook2));
                    mCodFirmatarioSignBook2 = value;
                    RaiseNotifyPropertyChanged(nameof(CodFirmatarioSignBook2));
                }
            }
        }

        /// <summary>
        /// No setter in this class ties this flag to AbilitaSignBook, so each can hold any value
        /// regardless of the other.
        /// </summary>
        [DataMember(Name = "C21")]
        [Column(Name = nameof(InviaMailFirmaSignBook))]
        public bool InviaMailFirmaSignBook
        {
            get { return mInviaMailFirmaSignBook; }
            set
            {
                if (mInviaMailFirmaSignBook != value)
                {
                    RaiseNotifyPropertyChanging(nameof(InviaMailFirmaSignBook));
                    mInviaMailFirmaSignBook = value;
                    RaiseNotifyPropertyChanged(nameof(InviaMailFirmaSignBook));
                }
            }
        }

        [DataMember(Name = "C22")]
        public bool DisabilitaFirmatariSignBook { get; set; }

        #endregion

        /// <summary>
        /// Messages are appended to the caller's messageList, and nothing here clears entries that
        /// are already in it.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // "Gruppo" refers to RigaClassiSicurezza.Gruppo as text, so the compiler will not
            // update it if that property is renamed. This check runs before the row rules, so its
            // message is added to the list first.
            RigheClassiSicurezza.CheckDuplicatedValueRule("Gruppo", new MessageItem("Gruppo duplicato", -1), messageList);

            // A new RowValidations is created on each call. Rules therefore never accumulate
            // across repeated validations, and they always reflect the current ClassePersonale and
            // ClasseLibera values.
            RowValidations rowValidations = new RowValidations();
            // An IdTag of 0 counts as not set. The pos argument fills the {0} placeholder with the
            // row position.
            rowValidations.Add(new RowValidation<RigaMetadati> { Predicate = a => a.IdTag == 0, Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il tipo di controllo", -1, MessageType.Error, pos)});
            // 7 is the control type the message calls ESCode. Only rows of that type need a Vista.
            rowValidations.Add(new RowValidation<RigaMetadati> { Predicate = a => a.TipoControllo == 7 && string.IsNullOrEmpty(a.Vista), Message = (row, pos) => new MessageItem("Riga: {0} - Per il tipo di controllo ESCode è necessario impostare una vista", -1, MessageType.Error, pos)});
            // These two rules apply only to a personal class that is not free. A class that is
            // both personal and free gets just the two rules above.
            if (ClassePersonale && !ClasseLibera)
            {
                // IsNullOrWhiteSpace also rejects text made only of spaces, so a Descrizione of
                // three spaces fails this rule just as null or an empty string does.
                rowValidations.Add(new RowValidation<RigaMetadati> { Predicate = a => string.IsNullOrWhiteSpace(a.Descrizione), Message = (row, pos) => new MessageItem("Riga: {0} - E' necessario impostare la Descrizione", -1, MessageType.Error, pos)});
                // The Vista rule above uses IsNullOrEmpty instead. A Vista of one space therefore
                // satisfies that rule, while a CampoLookup of one space fails this one.
                rowValidations.Add(new RowValidation<RigaMetadati> { Predicate = a => string.IsNullOrWhiteSpace(a.CampoLookup), Message = (row, pos) => new MessageItem("Riga: {0} - E' necessario impostare il Campo di Lookup", -1, MessageType.Error, pos)});
            }

            // Every rule has to be added before this call, because the collected set is applied to
            // the rows here.
            RigheMetadati.CheckValidationRules(rowValidations, messageList);
        }
    }
}
