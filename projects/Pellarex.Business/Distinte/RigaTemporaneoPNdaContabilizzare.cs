/*
 * Holds one row of a temporary table of items waiting to be posted. It carries the bank, causal
 * and sezionale codes, several dates, header and bank-row comments, expenses, the linked distinta,
 * the net amount, three enum states and some flags. Each value sits in a private field behind a
 * property marked for data-contract serialization and mapped by a Column attribute to a table
 * column. Every setter compares the incoming value with the field and does nothing when they are
 * equal. Otherwise it calls the inherited RaiseNotifyPropertyChanging, assigns the field, then
 * calls RaiseNotifyPropertyChanged, both with the property name. Getters only return the field,
 * and the class has no other logic.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Riga per tabella temporanea di Effetti da contabilizzare
    /// </summary>
    [DataContract( Namespace = "http://www.pellarex.it/entity" )]
    public class RigaTemporaneoPNdaContabilizzare : AbstractTempTableItem
    {
        #region Fields
        /// <summary>
        /// Until a setter assigns them, fields hold the language defaults: null for strings, zero
        /// for the decimals and ints, false for the flags, and DateTime.MinValue for the dates. The
        /// three enum fields hold underlying value 0, even when that enum names no member for 0.
        /// </summary>
        private string mBanca;
        private string mCodCausale;
        private string mCodSezionale;
        private DateTime mDataRegistrazione;
        private DateTime mDataCompetenza;
        private DateTime mDataDocumento;
        private DateTime mDataPresentazione;
        private string mCommentoTesta;
        private string mCommentoRigaBanca;
        /// <summary>
        /// Spese and ImportoVB are decimals, so amounts such as 0.10 are held exactly in base ten,
        /// with no binary rounding.
        /// </summary>
        private decimal mSpese;
        private int mIdDistinta;
        private string mCodContoSpese;
        private string mCommentoSpese;
        private string mNumeroDistinta;
        private decimal mImportoVB;
        private Enum.TipoAccreditoEffetti mTipoPresentazione;
        private Enum.StatoEffetto mStatoEffetto;
        private Enum.TipologieDistinte mStatoDistinta;
        private bool mAccettazione;
        private int mIdBanca;
        private bool mAccorpata;
        private bool mInfragruppo;
        private bool mPresentato;
        private DateTime mDataBlocco;
        #endregion

        #region Public constructors

        /// <remarks/>
        public RigaTemporaneoPNdaContabilizzare()
        {
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Banca d'appoggio
        /// </summary>
        [DataMember]
        [Column( Name = "Banca" )]
        public string Banca
        {
            get
            {
                // Reading has no side effects: no defaulting, loading or notification happens in
                // any getter of this class.
                return mBanca;
            }
            set
            {
                // The string operator compares contents ordinally and case-sensitively. Changing
                // "abc" to "ABC" therefore notifies, while assigning the same text again does
                // nothing. Null and the empty string count as different, so going from null to ""
                // raises both notifications.
                if ( mBanca != value )
                {
                    // Changing is raised before the field is written, so a handler that reads
                    // Banca at that moment still sees the old value. Changed is raised after, when
                    // the new value is in place. Reordering these three steps would show listeners
                    // the wrong value.
                    RaiseNotifyPropertyChanging( "Banca" );
                    mBanca = value;
                    RaiseNotifyPropertyChanged( "Banca" );
                }
            }
        }

        /// <summary>
        /// Codice causale
        /// </summary>
        [DataMember]
        [Column( Name = "CodCausale" )]
        public string CodCausale
        {
            get
            {
                return mCodCausale;
            }
            set
            {
                if ( mCodCausale != value )
                {
                    // The literal passed to both notification calls is the property name, not the
                    // column name. Renaming a property without updating these strings leaves
                    // listeners watching a name that no longer exists.
                    RaiseNotifyPropertyChanging( "CodCausale" );
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged( "CodCausale" );
                }
            }
        }

        /// <summary>
        /// Codice sezionale
        /// </summary>
        [DataMember]
        [Column( Name = "CodSezionale" )]
        public string CodSezionale
        {
            get
            {
                return mCodSezionale;
            }
            set
            {
                if ( mCodSezionale != value )
                {
                    RaiseNotifyPropertyChanging( "CodSezionale" );
                    mCodSezionale = value;
                    RaiseNotifyPropertyChanged( "CodSezionale" );
                }
            }
        }

        /// <summary>
        /// Data registrazione
        /// </summary>
        [DataMember]
        [Column( Name = "DataRegistrazione" )]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                // DateTime inequality compares only the tick count and ignores Kind. Replacing a
                // Local value with a Utc value of the same ticks is treated as no change: the old
                // Kind stays and nothing is raised.
                if ( mDataRegistrazione != value )
                {
                    RaiseNotifyPropertyChanging( "DataRegistrazione" );
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged( "DataRegistrazione" );
                }
            }
        }

        /// <summary>
        /// Data competenza
        /// </summary>
        [DataMember]
        [Column( Name = "DataCompetenza" )]
        public DateTime DataCompetenza
        {
            get
            {
                return mDataCompetenza;
            }
            set
            {
                if ( mDataCompetenza != value )
                {
                    RaiseNotifyPropertyChanging( "DataCompetenza" );
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged( "DataCompetenza" );
                }
            }
        }

        /// <summary>
        /// Data documento
        /// </summary>
        [DataMember]
        [Column( Name = "DataDocumento" )]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                if ( mDataDocumento != value )
                {
                    RaiseNotifyPropertyChanging( "DataDocumento" );
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged( "DataDocumento" );
                }
            }
        }

        /// <summary>
        /// data di presentazione della distinta associata agli effetti contabilizzati;
        /// null nel caso di effetti senza distinta associata
        /// </summary>
        [DataMember]
        [Column( Name = "DataPresentazione" )]
        public DateTime DataPresentazione
        {
            get
            {
                return mDataPresentazione;
            }
            set
            {
                // DateTime is a value type, so this property always holds a date. A row whose
                // field was never assigned reads DateTime.MinValue.
                if ( mDataPresentazione != value )
                {
                    RaiseNotifyPropertyChanging( "DataPresentazione" );
                    mDataPresentazione = value;
                    RaiseNotifyPropertyChanged( "DataPresentazione" );
                }
            }
        }

        /// <summary>
        /// Commento della testata
        /// </summary>
        [DataMember]
        [StringLen( 50 )]
        [Column( Name = "CommentoTesta" )]
        public string CommentoTesta
        {
            get
            {
                return mCommentoTesta;
            }
            set
            {
                // StringLen(50) sits on the property as an attribute only. This setter neither
                // trims nor rejects longer text, so a 60-character comment is stored and announced
                // as it is.
                if ( mCommentoTesta != value )
                {
                    RaiseNotifyPropertyChanging( "CommentoTesta" );
                    mCommentoTesta = value;
                    RaiseNotifyPropertyChanged( "CommentoTesta" );
                }
            }
        }

        /// <summary>
        /// Commento della riga banca
        /// </summary>
        [DataMember]
        [StringLen( 50 )]
        [Column( Name = "CommentoRigaBanca" )]
        public string CommentoRigaBanca
        {
            get
            {
                return mCommentoRigaBanca;
            }
            set
            {
                // The same applies to this comment. Any length, and null, passes through the
                // setter unchanged.
                if ( mCommentoRigaBanca != value )
                {
                    RaiseNotifyPropertyChanging( "CommentoRigaBanca" );
                    mCommentoRigaBanca = value;
                    RaiseNotifyPropertyChanged( "CommentoRigaBanca" );
                }
            }
        }

        /// <summary>
        /// Importo spese relativo alla singola distinta (anche se presentata con altre)
        /// </summary>
        [DataMember]
        [Column( Name = "Spese" )]
        public decimal Spese
        {
            get
            {
                return mSpese;
            }
            set
            {
                // Decimal equality ignores scale. With 5.0 stored, assigning 5.00 compares equal,
                // so the field keeps 5.0 and no notification fires, even though the two values
                // print differently.
                if ( mSpese != value )
                {
                    RaiseNotifyPropertyChanging( "Spese" );
                    mSpese = value;
                    RaiseNotifyPropertyChanged( "Spese" );
                }
            }
        }

        /// <summary>
        /// ID della distinta
        /// </summary>
        [DataMember]
        [Column( Name = "IdDistinta" )]
        public int IdDistinta
        {
            get
            {
                return mIdDistinta;
            }
            set
            {
                // The id is compared by value. Zero is both the default and what an unassigned row
                // reports, since the setter places no lower bound.
                if ( mIdDistinta != value )
                {
                    RaiseNotifyPropertyChanging( "IdDistinta" );
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged( "IdDistinta" );
                }
            }
        }

        /// <summary>
        /// Codice del conto relativo alle spese
        /// </summary>
        [DataMember]
        [Column( Name = "CodContoSpese" )]
        public string CodContoSpese
        {
            get
            {
                return mCodContoSpese;
            }
            set
            {
                if ( mCodContoSpese != value )
                {
                    // Conto codes are strings like the other codes, so leading zeros survive and
                    // "01" and "1" count as different values.
                    RaiseNotifyPropertyChanging( "CodContoSpese" );
                    mCodContoSpese = value;
                    RaiseNotifyPropertyChanged( "CodContoSpese" );
                }
            }
        }

        /// <summary>
        /// Commento del conto spese
        /// </summary>
        [DataMember]
        [StringLen( 50 )]
        [Column( Name = "CommentoSpese" )]
        public string CommentoSpese
        {
            get
            {
                return mCommentoSpese;
            }
            set
            {
                if ( mCommentoSpese != value )
                {
                    RaiseNotifyPropertyChanging( "CommentoSpese" );
                    mCommentoSpese = value;
                    RaiseNotifyPropertyChanged( "CommentoSpese" );
                }
            }
        }

        /// <summary>
        /// Numero della distinta associata agli effetti contabilizzati; null nel caso gli
        /// effetti non hanno una distinta associata
        /// </summary>
        [DataMember]
        [Column( Name = "NumeroDistinta" )]
        public string NumeroDistinta
        {
            get
            {
                return mNumeroDistinta;
            }
            set
            {
                if ( mNumeroDistinta != value )
                {
                    // Assigning null over an existing number is a real change, so it raises both
                    // notifications and clears the field.
                    RaiseNotifyPropertyChanging( "NumeroDistinta" );
                    mNumeroDistinta = value;
                    RaiseNotifyPropertyChanged( "NumeroDistinta" );
                }
            }
        }

        /// <summary>
        /// Importo effetto al netto degli interessi e delle spese
        /// In questo campo è presente già il lordo dopo sconto/anticipo provvigioni
        /// e non vengono applicati nuovamente gli sconti
        /// </summary>
        [DataMember]
        [Column( Name = "ImportoVB" )]
        public decimal ImportoVB
        {
            get
            {
                return mImportoVB;
            }
            set
            {
                // As with Spese, a value differing only in trailing zeros, such as 100.0 against
                // 100.00, is seen as equal and is not stored.
                if ( mImportoVB != value )
                {
                    RaiseNotifyPropertyChanging( "ImportoVB" );
                    mImportoVB = value;
                    RaiseNotifyPropertyChanged( "ImportoVB" );
                }
            }
        }

        /// <summary>
        /// Accredito / Salvo Buon Fine
        /// </summary>
        [DataMember]
        [Column( Name = "TipoPresentazione" )]
        public Enum.TipoAccreditoEffetti TipoPresentazione
        {
            get
            {
                return mTipoPresentazione;
            }
            set
            {
                // Enum values compare by their underlying integer, and the setter does no range
                // check. A cast such as (Enum.TipoAccreditoEffetti)99 is stored and announced like
                // any named member.
                if ( mTipoPresentazione != value )
                {
                    RaiseNotifyPropertyChanging( "TipoPresentazione" );
                    mTipoPresentazione = value;
                    RaiseNotifyPropertyChanged( "TipoPresentazione" );
                }
            }
        }

        /// <summary>
        /// Stato dell'effetto (insoluto, contabilizzato, ecc.)
        /// </summary>
        [DataMember]
        [Column( Name = "StatoEffetto" )]
        public Enum.StatoEffetto StatoEffetto
        {
            get
            {
                return mStatoEffetto;
            }
            set
            {
                if ( mStatoEffetto != value )
                {
                    // The state is replaced outright. The setter does not look at the previous
                    // state, so any transition, including back to an earlier state, is accepted.
                    RaiseNotifyPropertyChanging( "StatoEffetto" );
                    mStatoEffetto = value;
                    RaiseNotifyPropertyChanged( "StatoEffetto" );
                }
            }
        }

        /// <summary>
        /// Stato della distinta associata (Insoluta, Presentata, All'incasso, ecc.)
        /// </summary>
        [DataMember]
        [Column( Name = "StatoDistinta" )]
        public Enum.TipologieDistinte StatoDistinta
        {
            get
            {
                return mStatoDistinta;
            }
            set
            {
                // StatoDistinta is typed as TipologieDistinte, not as a dedicated state enum.
                // Values assigned here must come from that enum.
                if ( mStatoDistinta != value )
                {
                    RaiseNotifyPropertyChanging( "StatoDistinta" );
                    mStatoDistinta = value;
                    RaiseNotifyPropertyChanged( "StatoDistinta" );
                }
            }
        }

        /// <summary>
        /// Flag - segnalatore di creazione pn di giroconto accettazione
        /// </summary>
        [DataMember]
        [Column( Name = "Accettazione" )]
        public bool Accettazione
        {
            get
            {
                return mAccettazione;
            }
            set
            {
                // A flag notifies only on a real flip. Setting true twice in a row raises the pair
                // of notifications once.
                if ( mAccettazione != value )
                {
                    RaiseNotifyPropertyChanging( "Accettazione" );
                    mAccettazione = value;
                    RaiseNotifyPropertyChanged( "Accettazione" );
                }
            }
        }

        /// <summary>
        /// ID della banca d'appoggio
        /// </summary>
        [DataMember]
        [Column( Name = "IdBanca" )]
        public int IdBanca
        {
            get
            {
                return mIdBanca;
            }
            set
            {
                // This IdBanca is an int, while RighePortafoglioEffetti keeps its bank id as a
                // short. Copying from here to there needs an explicit cast and only fits values
                // from -32768 to 32767.
                if ( mIdBanca != value )
                {
                    RaiseNotifyPropertyChanging( "IdBanca" );
                    mIdBanca = value;
                    RaiseNotifyPropertyChanged( "IdBanca" );
                }
            }
        }

        /// <summary>
        /// Flag che indica se la distinta associata è stata accorpata / agg. bancaria
        /// </summary>
        [DataMember]
        [Column( Name = "DistintaAccorpata" )]
        public bool Accorpata
        {
            get
            {
                return mAccorpata;
            }
            set
            {
                if ( mAccorpata != value )
                {
                    // The mapped column is DistintaAccorpata, but the property and the
                    // notification string both use Accorpata. Code reading the table must use the
                    // column name, and change listeners must use the property name.
                    RaiseNotifyPropertyChanging( "Accorpata" );
                    mAccorpata = value;
                    RaiseNotifyPropertyChanged( "Accorpata" );
                }
            }
        }

        /// <summary>
        /// Infragruppo
        /// </summary>
        [DataMember]
        [Column( Name = "Infragruppo" )]
        public bool Infragruppo
        {
            get
            {
                return mInfragruppo;
            }
            set
            {
                if ( mInfragruppo != value )
                {
                    // Like the other flags, Infragruppo defaults to false, so a row that never
                    // sets it reads as not infragruppo.
                    RaiseNotifyPropertyChanging( "Infragruppo" );
                    mInfragruppo = value;
                    RaiseNotifyPropertyChanged( "Infragruppo" );
                }
            }
        }

        /// <summary>
        /// Flag che indica se l'effetto è stato presentato
        /// </summary>
        [DataMember]
        [Column( Name = "Presentato" )]
        public bool Presentato
        {
            get
            {
                return mPresentato;
            }
            set
            {
                if ( mPresentato != value )
                {
                    // Presentato is independent of DataPresentazione and NumeroDistinta. Nothing
                    // here keeps the flag and those values consistent, so callers must set them
                    // together.
                    RaiseNotifyPropertyChanging( "Presentato" );
                    mPresentato = value;
                    RaiseNotifyPropertyChanged( "Presentato" );
                }
            }
        }

        /// <summary>
        /// Data di blocco
        /// </summary>
        [DataMember]
        [Column( Name = "DataBlocco" )]
        public DateTime DataBlocco
        {
            get
            {
                return mDataBlocco;
            }
            set
            {
                // Like the other dates, DataBlocco is compared by ticks. Only a different instant
                // is stored and announced, not a change of Kind alone.
                if ( mDataBlocco != value )
                {
                    RaiseNotifyPropertyChanging( "DataBlocco" );
                    mDataBlocco = value;
                    RaiseNotifyPropertyChanged( "DataBlocco" );
                }
            }
        }
        #endregion
    }
}
