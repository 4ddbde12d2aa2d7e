/*
 * Defines an import schema, made of header settings plus a child collection of field rows, and
 * validates the two together. The header's TipoFamiglia picks which family rules apply. The file
 * extension and the fixed-length flag pick which per-row checks apply. A duplicate-field check
 * then runs on every schema. OnIsValid gathers all failures into the caller's MessageList instead
 * of stopping at the first, and subclasses extend it by calling base.OnIsValid alongside their own
 * checks.
 */
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SchemiImportazioneBaseEntity : AbstractCardEntity
    {
        #region Overrides
        /// <summary>
        /// Family-specific rules are skipped when no family is chosen. The fixed-length and
        /// duplicate checks further down still run in that case.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if ( TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Nessuno )
                messageList.Add( new MessageItem( "Impostare il tipo famiglia." ) );
            else
            {
                // Nossis schemas need every row to be mandatory: the total row count minus the
                // mandatory count must be zero. With no rows this gives 0 - 0 and passes. Every
                // other family needs at least one mandatory row, so an empty row list fails for
                // them.
                if ( TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Nossis )
                {
                    if ( Righe.Count() - Righe.Count( a => a.Obbligatorio ) != 0 )
                        messageList.Add( new MessageItem( "Tutti i campi per l'importazione devono essere obbligatori." ) );
                }
                else if ( Righe.Count( a => a.Obbligatorio ) == 0 )
                    messageList.Add( new MessageItem( "Selezionare almeno un campo per l'importazione che sia obbligatorio." ) );

                // Only Magnetto schemas read from Xls add a rule: each row with a blank
                // DescrizioneXls yields an error carrying its position. For every other
                // combination the rule set stays empty, and the call below adds nothing.
                var rows = new RowValidations();
                if( TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Magnetto && Estensione == TipoEstensioneFileImportazione.Xls )
                    rows.Add( new RowValidation<RigaSchemaImportazione>
                        {
                            Predicate = a => string.IsNullOrWhiteSpace( a.DescrizioneXls ),
                            Message = (row, pos) => new MessageItem( "Riga: {0} - Impostare la Descrizione Excel", -1, MessageType.Error, pos )
                        } );
                Righe.CheckValidationRules( rows, messageList );

                // Each family needs one key field to be present and mandatory. Magnex and BarCode
                // have their own branches; every other family needs CodArt. Each branch first
                // checks that the field exists and only then that it is mandatory, so a single
                // missing field gives exactly one message.
                if( TipoFamiglia != TipoFamigliaSchemaImportazioneFile.Magnex && TipoFamiglia != TipoFamigliaSchemaImportazioneFile.BarCode )
                {
                    if( Righe.Count( a => a.CodiceCampo == "CodArt" ) == 0 )
                        messageList.Add( new MessageItem( "Il campo CodArt (Codice Prodotto) è obbligatorio." ) );
                    else if( Righe.Count( a => a.CodiceCampo == "CodArt" && a.Obbligatorio ) == 0 )
                        messageList.Add( new MessageItem( "Il campo CodArt (Codice Prodotto) deve essere obbligatorio." ) );
                }
                else if ( TipoFamiglia == TipoFamigliaSchemaImportazioneFile.BarCode )
                {
                    // BarCode schemas need both CodiceConto and TipoAnagrafica. The count of
                    // matching rows for the two codes is added together and must reach 2. The
                    // second test applies the same sum to mandatory rows only.
                    if (Righe.Count( a => a.CodiceCampo == "CodiceConto" ) + Righe.Count( a => a.CodiceCampo == "TipoAnagrafica" ) < 2 )
                        messageList.Add( new MessageItem( "I campi CodiceConto e TipoAnagrafica sono obbligatori." ) );
                    else if ( Righe.Count( a => a.CodiceCampo == "CodiceConto" && a.Obbligatorio ) + Righe.Count( a => a.CodiceCampo == "TipoAnagrafica" && a.Obbligatorio ) < 2 )
                        messageList.Add( new MessageItem( "I campi CodiceConto e TipoAnagrafica devono essere obbligatori." ) );
                }
                else
                {
                    // Reached only for Magnex, which keys on CodConto instead of CodArt.
                    if ( Righe.Count( a => a.CodiceCampo == "CodConto" ) == 0 )
                        messageList.Add( new MessageItem( "Il campo Conto è obbligatorio." ) );
                    else if ( Righe.Count( a => a.CodiceCampo == "CodConto" && a.Obbligatorio ) == 0 )
                        messageList.Add( new MessageItem( "Il campo Conto deve essere obbligatorio." ) );
                }
            }

            // For fixed-length text files, each row must carry a non-zero Lunghezza. A row left at
            // the default 0 is reported with its position. This check runs whatever family is
            // chosen, including Nessuno.
            if( Estensione == TipoEstensioneFileImportazione.Txt && LunghezzaFissa )
            {
                var rows = new RowValidations();
                rows.Add( new RowValidation<RigaSchemaImportazione>
                    {
                        Predicate = a => a.Lunghezza == 0,
                        Message = (row, pos) => new MessageItem( "Riga: {0} - Impostare la lunghezza fissa del campo", -1, MessageType.Error, pos )
                    } );
                Righe.CheckValidationRules( rows, messageList );
            }

            // Always runs last. It rejects two rows with the same CodiceCampo, which also keeps
            // the per-code counts above from being inflated by repeats.
            Righe.CheckDuplicatedValueRule( "CodiceCampo", new MessageItem( "Non si possono inserire righe duplicate" ), messageList );
        }
        #endregion
        #region Properties
        private string mCodiceSchema;
        [DataMember]
        [Column( Name = "CodSchema")]
        [StringLen( 20 )]
        public string CodiceSchema
        {
            get { return mCodiceSchema; }
            set { if (mCodiceSchema != value) { RaiseNotifyPropertyChanging("CodiceSchema"); mCodiceSchema = value; RaiseNotifyPropertyChanged("CodiceSchema"); } }
        }

        private string mDescrizione;
        [DataMember]
        [Column( Name = "Descrizione")]
        [StringLen( 50 )]
        [Required( Title = "Descrizione" )]
        public string Descrizione
        {
            get { return mDescrizione; }
            set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } }
        }

        private TipoFamigliaSchemaImportazioneFile mTipoFamiglia;
        [DataMember]
        [Column( Name = "TipoFamiglia")]
        public TipoFamigliaSchemaImportazioneFile TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set { if (mTipoFamiglia != value) { RaiseNotifyPropertyChanging("TipoFamiglia"); mTipoFamiglia = value; RaiseNotifyPropertyChanged("TipoFamiglia"); } }
        }

        private TipoDecodificaProdottiFile mTipoDecodifica;
        [DataMember]
        [Column( Name = "TipoDecodificaArticoli")]
        public TipoDecodificaProdottiFile TipoDecodifica
        {
            get { return mTipoDecodifica; }
            set { if (mTipoDecodifica != value) { RaiseNotifyPropertyChanging("TipoDecodifica"); mTipoDecodifica = value; RaiseNotifyPropertyChanged("TipoDecodifica"); } }
        }

        private TipoEstensioneFileImportazione mEstensione;
        [DataMember]
        [Column( Name = "TipoFile")]
        public TipoEstensioneFileImportazione Estensione
        {
            get { return mEstensione; }
            set { if (mEstensione != value) { RaiseNotifyPropertyChanging("Estensione"); mEstensione = value; RaiseNotifyPropertyChanged("Estensione"); } }
        }

        /// <summary>
        /// Only matters when Estensione is Txt. It turns on the per-row Lunghezza check in
        /// OnIsValid.
        /// </summary>
        private bool mLunghezzaFissa;
        [DataMember]
        [Column( Name = "LunghezzaFissa")]
        public bool LunghezzaFissa
        {
            get { return mLunghezzaFissa; }
            set { if (mLunghezzaFissa != value) { RaiseNotifyPropertyChanging("LunghezzaFissa"); mLunghezzaFissa = value; RaiseNotifyPropertyChanged("LunghezzaFissa"); } }
        }

        private bool mSchemaBarCodeSoloDocumenti;
        [DataMember]
        [Column( Name = "SchemaBarCodeSoloDocumenti")]
        public bool SchemaBarCodeSoloDocumenti
        {
            get { return mSchemaBarCodeSoloDocumenti; }
            set { if (mSchemaBarCodeSoloDocumenti != value) { RaiseNotifyPropertyChanging("SchemaBarCodeSoloDocumenti"); mSchemaBarCodeSoloDocumenti = value; RaiseNotifyPropertyChanged("SchemaBarCodeSoloDocumenti"); } }
        }

        private bool mGestisceLotti;
        [DataMember]
        [Column( Name = "GestisceLotti")]
        public bool GestisceLotti
        {
            get { return mGestisceLotti; }
            set { if (mGestisceLotti != value) { RaiseNotifyPropertyChanging("GestisceLotti"); mGestisceLotti = value; RaiseNotifyPropertyChanged("GestisceLotti"); } }
        }

        private bool mGestisceMatricole;
        [DataMember]
        [Column( Name = "GestisceMatricole")]
        public bool GestisceMatricole
        {
            get { return mGestisceMatricole; }
            set { if (mGestisceMatricole != value) { RaiseNotifyPropertyChanging("GestisceMatricole"); mGestisceMatricole = value; RaiseNotifyPropertyChanged("GestisceMatricole"); } }
        }

        private bool mPredefinito;
        [DataMember]
        [Column( Name = "Predefinito")]
        public bool Predefinito
        {
            get { return mPredefinito; }
            set { if (mPredefinito != value) { RaiseNotifyPropertyChanging("Predefinito"); mPredefinito = value; RaiseNotifyPropertyChanged("Predefinito"); } }
        }

        private bool mNoCanc;
        [DataMember]
        [Column( Name = "NoCanc")]
        public bool NoCanc
        {
            get { return mNoCanc; }
            set { if (mNoCanc != value) { RaiseNotifyPropertyChanging("NoCanc"); mNoCanc = value; RaiseNotifyPropertyChanged("NoCanc"); } }
        }
        #endregion
        #region Foreign Properties
        /// <summary>
        /// Child rows of the schema. The property carries no Column attribute, and every rule in
        /// OnIsValid reads from it, so rows must be loaded before validation runs.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaSchemaImportazione> Righe { get; set; }
        #endregion
    }

    /// <summary>
    /// One field of an import schema. OnIsValid in the schema reads CodiceCampo, Obbligatorio,
    /// DescrizioneXls and Lunghezza from each row. The paste-based subclass also reads NumeroRiga.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSchemaImportazione : AbstractUpdatableEntity
    {
        #region Properties
        private string mCodiceSchema;
        [DataMember]
        [Column( Name = "CodSchema")]
        public string CodiceSchema
        {
            get { return mCodiceSchema; }
            set { if (mCodiceSchema != value) { RaiseNotifyPropertyChanging("CodiceSchema"); mCodiceSchema = value; RaiseNotifyPropertyChanged("CodiceSchema"); } }
        }

        private int mNumeroRiga;
        [DataMember]
        [Column( Name = "NrRiga")]
        public int NumeroRiga
        {
            // The paste-based schema compares this value between rows to decide which field comes
            // first.
            get { return mNumeroRiga; }
            set { if (mNumeroRiga != value) { RaiseNotifyPropertyChanging("NumeroRiga"); mNumeroRiga = value; RaiseNotifyPropertyChanged("NumeroRiga"); } }
        }

        private int mIdRiga;
        [DataMember]
        [Column( Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set { if (mIdRiga != value) { RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; RaiseNotifyPropertyChanged("IdRiga"); } }
        }

        private string mCodiceCampo;
        [DataMember]
        [Column( Name = "Codice")]
        public string CodiceCampo
        {
            // Stored in the column named Codice. The schema's rules match this value exactly
            // against codes such as CodArt, CodConto, CodiceConto and TipoAnagrafica.
            get { return mCodiceCampo; }
            set { if (mCodiceCampo != value) { RaiseNotifyPropertyChanging("CodiceCampo"); mCodiceCampo = value; RaiseNotifyPropertyChanged("CodiceCampo"); } }
        }

        private string mDescrizione;
        [DataMember]
        [Column( Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } }
        }

        private string mDescrizioneXls;
        [DataMember]
        [Column( Name = "DescrizioneXls")]
        public string DescrizioneXls
        {
            get { return mDescrizioneXls; }
            set { if (mDescrizioneXls != value) { RaiseNotifyPropertyChanging("DescrizioneXls"); mDescrizioneXls = value; RaiseNotifyPropertyChanged("DescrizioneXls"); } }
        }

        private int mLunghezza;
        [DataMember]
        [Column( Name = "Lunghezza")]
        public int Lunghezza
        {
            // Zero is treated as not set when the schema uses fixed-length text.
            get { return mLunghezza; }
            set { if (mLunghezza != value) { RaiseNotifyPropertyChanging("Lunghezza"); mLunghezza = value; RaiseNotifyPropertyChanged("Lunghezza"); } }
        }

        private bool mObbligatorio;
        [DataMember]
        [Column( Name = "Obbligatorio")]
        public bool Obbligatorio
        {
            get { return mObbligatorio; }
            set { if (mObbligatorio != value) { RaiseNotifyPropertyChanging("Obbligatorio"); mObbligatorio = value; RaiseNotifyPropertyChanged("Obbligatorio"); } }
        }
        #endregion
    }
}
