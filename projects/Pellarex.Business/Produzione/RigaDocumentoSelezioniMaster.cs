using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    ///  Entity che rappresenta le righe di un ordine di produzione per l'area di lavoro Selezioni
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoSelezioniMaster : AbstractTempTableItem
    {
        #region [ Variabili ]
        /// <summary>
        /// Fields start at CLR defaults: 0 for numbers and enums, null for strings, false for
        /// flags, and DateTime.MinValue for dates. The Default values in the property summaries are
        /// column defaults and this class never applies them. A new instance therefore has
        /// TipoDocumento 0, not 1, and UnitaMisura null, not ''.
        /// </summary>
        private Pellarex.Enum.TipologiaDocumento mTipoDocumento;
        private int mIdDocumento;
        private int mNumeroDistinta;
        private Pellarex.Enum.TipoRigaLegameDistintaBase mTipoFiglio;
        /// <summary>
        /// A new instance starts with Priorita 0, not the column default of 1 quoted in the
        /// summary.
        /// </summary>
        private short mPriorita;
        private int mIdRiga;
        private short mLivello;
        private int mSequenza;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private string mArticolo;
        private string mDescrizione;
        private string mPadre;
        private int mIdRevisione;
        private string mUnitaMisura;
        private string mUnitaMisuraBase;
        private string mDeposito;
        private string mDepositoDefault;
        private decimal mQuantitaDaProdurre;
        private decimal mQuantitaRichiestaBase;
        private decimal mQuantitaRichiesta;
        private decimal mQuantitaEvasa;
        private decimal mQuantitaEvasaBase;
        /// <summary>
        /// This field backs QuantitaProdotta, not QuantitaProdottaBase, despite its suffix. The
        /// next field, mQuantitaProdottaBase, backs QuantitaProdottaBase.
        /// </summary>
        private decimal mQtaProdottaBase;
        private decimal mQuantitaProdottaBase;
        private decimal mValoreUnitario;
        private decimal mValore;
        private DateTime mDataPresuntaConsegna;
        private string mRagioneSociale;
        private int mIdAnagrafica;
        private int mIdDistintaSemilavorato;
        private int mIdRevisioneSemilavorato;
        private Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazione;
        private bool mGestitoDettagliOrUbicazioni;
        private bool mGestitoLotti;
        private bool mLottiAutomatici;
        private bool mLottiCaricoAutomatico;
        private bool mLottiScaricoAutomatico;
        private bool mGeneraCodiceLottoPreSalvataggio;
        private string mClasseNumerazioneLotti;
        private bool mGestitoMatricole;
        private bool mMatricoleAutomatiche;
        private bool mMatricoleCaricoAutomatico;
        private bool mMatricoleScaricoAutomatico;
        private bool mGeneraCodiceMatricolaPreSalvataggio;
        private string mClasseNumerazioneMatricole;
        private bool mGestitoVarianti;
        private short mNumeroVarianti;
        private string mCausaleAnalitica;
        private string mCommessa;
        /// <summary>
        /// The four properties after SottoCommessa (RelationInfo, OrdNode, DataRegistrazione,
        /// IdDocOrdineGenerato) are auto-properties without fields in this list, and they raise no
        /// change notifications. IdDocOrdineGenerato also has no Column attribute, so it is
        /// serialized but mapped to no column.
        /// </summary>
        private string mSottoCommessa;
        #endregion [ Variabili ]
        #region [ Proprietà ]
        /// <summary>
        /// Proprieta 'TipoDocumento': Identifica il tipo di documento (Ordine Materiali, ?).
        /// Tipo campo: "int (32)", Required, Default = "1"
        /// Valori ammessi: vedi dominio "DOMINIO_TIPO_DOCUMENTO"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                // Every setter in this class follows the same order: compare, raise Changing,
                // assign, raise Changed. Changing comes before the assignment so handlers can
                // still read the old value through the getter. Changed comes after it so they read
                // the new value. Assigning a value equal to the current one raises neither event.
                if (mTipoDocumento != value)
                {
                    // The property name is passed as a string literal and nothing here checks it
                    // against the property. If the property is renamed, both literals in its
                    // setter have to be updated with it.
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    // If a Changing handler throws, this assignment and the Changed event never
                    // run, and the property keeps its old value.
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        /// <summary>
        /// Proprieta 'IdDocumento': Reference al documento a cui la riga afferisce.
        /// Tipo campo: "int (32)", Required
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdDoc")]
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
        /// Proprieta 'NumeroDistinta': Numerico > Nr della Distinta
        /// Tipo campo: "int (32)", Required
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "NrDistinta")]
        public int NumeroDistinta
        {
            get { return mNumeroDistinta; }
            set
            {
                if (mNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistinta");
                    mNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }
        /// <summary>
        /// Proprieta 'TipoFiglio': Tipo della riga (S=Semilavorato, A=Articolo)
        /// Tipo campo: "int (32)", Default = "1"
        /// Valori ammessi: vedi dominio "DOMINIO_TIPO_RIGA_DISTINTE_BASE"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "TipoRiga")]
        public Pellarex.Enum.TipoRigaLegameDistintaBase TipoFiglio
        {
            get { return mTipoFiglio; }
            set
            {
                // The comparison uses the enum's underlying value. Any int cast to
                // TipoRigaLegameDistintaBase is accepted, including values that are not defined
                // members.
                if (mTipoFiglio != value)
                {
                    RaiseNotifyPropertyChanging("TipoFiglio");
                    mTipoFiglio = value;
                    RaiseNotifyPropertyChanged("TipoFiglio");
                }
            }
        }
        /// <summary>
        /// Proprieta 'Priorita': Posizione di comparizione della riga? di comparizione del sottoordine generato durante la navigazione dell'indented nel documento.
        /// Tipo campo: "smallint (16)", Required, Default = "1"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Priorita")]
        public short Priorita
        {
            get { return mPriorita; }
            set
            {
                // short holds -32768 to 32767, matching the smallint column. Assigning an int
                // requires an explicit cast, which wraps silently in an unchecked context:
                // (short)40000 becomes -25536.
                if (mPriorita != value)
                {
                    RaiseNotifyPropertyChanging("Priorita");
                    mPriorita = value;
                    RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }
        /// <summary>
        /// Proprieta 'IdRiga': Identificativo della riga riferita dalla riga dei legami.
        /// Tipo campo: "int (32)", Required
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        /// <summary>
        /// Proprieta 'Livello': Livello della riga nell'albero.
        /// Tipo campo: "smallint (16)", Required, Default = "0"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Livello")]
        public short Livello
        {
            get { return mLivello; }
            set
            {
                // Livello is also a short. The root level is 0, which is both the column default
                // and the value of a new instance.
                if (mLivello != value)
                {
                    RaiseNotifyPropertyChanging("Livello");
                    mLivello = value;
                    RaiseNotifyPropertyChanged("Livello");
                }
            }
        }
        /// <summary>
        /// Proprieta 'Sequenza': Sequenza in cui la riga e' stata inserita nell'albero
        /// Tipo campo: "int (32)", Required, Default = "0"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Sequenza")]
        public int Sequenza
        {
            get { return mSequenza; }
            set
            {
                // Sequenza is a plain int and nothing here checks that it is unique among rows.
                // Two rows can carry the same value.
                if (mSequenza != value)
                {
                    RaiseNotifyPropertyChanging("Sequenza");
                    mSequenza = value;
                    RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }
        /// <summary>
        /// Proprieta 'NumeroDocumento': Numero del documento.
        /// Tipo campo: "varchar (17)", Required, Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                // Strings are compared by value, ordinally. null and "" differ, and so do "A" and
                // "A ". The Trim noted in the summary is not applied by this setter, so a trailing
                // space counts as a change and is stored as given. Length is not checked either: a
                // value longer than 17 characters is kept here unchanged.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        /// <summary>
        /// Proprieta 'DataDocumento': Data del documento.
        /// Tipo campo: "datetime (23)", Required
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning the same
                // instant with a different DateTimeKind therefore raises nothing and keeps the old
                // Kind. DataPresuntaConsegna behaves the same way.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        /// <summary>
        /// Proprieta 'Articolo': Codice dell'articolo.
        /// Tipo campo: "varchar (17)", Required, Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }
        /// <summary>
        /// Proprieta 'Descrizione': Descrizione dell'articolo
        /// Tipo campo: "varchar (42)", Required, Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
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
        /// Proprieta 'Padre': Codice dell'articolo padre, da cui quell'articolo discende
        /// Tipo campo: "varchar (17)", Required, Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodArtPadre")]
        public string Padre
        {
            get { return mPadre; }
            set
            {
                if (mPadre != value)
                {
                    RaiseNotifyPropertyChanging("Padre");
                    mPadre = value;
                    RaiseNotifyPropertyChanged("Padre");
                }
            }
        }
        /// <summary>
        /// Proprieta 'IdRevisione': Revisione della distinta associata all'articolo
        /// Tipo campo: "int (32)", Required
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdRevisione")]
        public int IdRevisione
        {
            get { return mIdRevisione; }
            set
            {
                // IdRevisione is independent of NumeroDistinta here. Changing the bill number
                // leaves the revision as it was.
                if (mIdRevisione != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisione");
                    mIdRevisione = value;
                    RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }
        /// <summary>
        /// Proprieta 'UnitaMisura': Codice dell'unita di misura.
        /// Tipo campo: "varchar (3)", Required, Default = "''", Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                // A new instance holds null here, not the '' given as the column default. Because
                // null differs from "", assigning "" to a fresh instance raises both events.
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }
        /// <summary>
        /// Proprieta 'UnitaMisuraBase': Codice dell'unita di misura base.
        /// Tipo campo: "varchar (3)", Required, Default = "''", Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get { return mUnitaMisuraBase; }
            set
            {
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }
        /// <summary>
        /// Proprieta 'Deposito': Codice deposito da cui prelevare il semilavorato o l'articolo.
        /// Tipo campo: "varchar (3)", Required, Default = "''", Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Deposito")]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        /// <summary>
        /// Proprieta 'DepositoDefault': Deposito di riferimento
        /// Tipo campo: "varchar (3)", Required, Default = "''", Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodDepDefault")]
        public string DepositoDefault
        {
            get { return mDepositoDefault; }
            set
            {
                // DepositoDefault and Deposito are independent. Setting one never fills the other,
                // and both start as null.
                if (mDepositoDefault != value)
                {
                    RaiseNotifyPropertyChanging("DepositoDefault");
                    mDepositoDefault = value;
                    RaiseNotifyPropertyChanged("DepositoDefault");
                }
            }
        }
        /// <summary>
        /// Proprieta 'QuantitaDaProdurre': Quantita da produrre in unita di misura base della singola riga dell'ordine di produzione.
        /// Tipo campo: "decimal (24)", Required, Default = "0"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QuantitaDaProdurreBase")]
        public decimal QuantitaDaProdurre
        {
            // The property is named QuantitaDaProdurre, but the attribute maps it to the
            // QuantitaDaProdurreBase column. Per its summary the value is in the base unit of
            // measure. The column name comes from the attribute, so renaming the property does not
            // rename the column.
            get { return mQuantitaDaProdurre; }
            set
            {
                // Decimal equality ignores scale, so 1.0m equals 1.00m. Assigning 1.00 over 1.0
                // raises no events and keeps the stored value at scale 1. Every decimal property
                // in this class behaves this way.
                if (mQuantitaDaProdurre != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaProdurre");
                    mQuantitaDaProdurre = value;
                    RaiseNotifyPropertyChanged("QuantitaDaProdurre");
                }
            }
        }
        /// <summary>
        /// Proprieta 'QuantitaRichiestaBase': Quantita richiesta per la singola riga, con unita di misura base.
        /// Tipo campo: "decimal (24)", Required, Default = "0"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QuantitaRichiestaBase")]
        public decimal QuantitaRichiestaBase
        {
            get { return mQuantitaRichiestaBase; }
            set
            {
                // No unit conversion happens in this record. QuantitaRichiesta and
                // QuantitaRichiestaBase are independent fields, and callers must set both
                // consistently. For example, if one UnitaMisura equals 12 of UnitaMisuraBase, a
                // request of 2 should go with a base request of 24.
                if (mQuantitaRichiestaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaRichiestaBase");
                    mQuantitaRichiestaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaRichiestaBase");
                }
            }
        }
        /// <summary>
        /// Proprieta 'QuantitaRichiesta': Quantita richiesta con unita di misura del riferimento
        /// Tipo campo: "decimal (24)", Required, Default = "0"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QuantitaRichiesta")]
        public decimal QuantitaRichiesta
        {
            get { return mQuantitaRichiesta; }
            set
            {
                if (mQuantitaRichiesta != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaRichiesta");
                    mQuantitaRichiesta = value;
                    RaiseNotifyPropertyChanged("QuantitaRichiesta");
                }
            }
        }
        /// <summary>
        /// Proprieta 'QuantitaEvasa': Quantita evasa per la singola riga, con unita di misura del riferimento.
        /// Tipo campo: "decimal (24)", Required, Default = "0"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QtaEvasa")]
        public decimal QuantitaEvasa
        {
            get { return mQuantitaEvasa; }
            set
            {
                if (mQuantitaEvasa != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaEvasa");
                    mQuantitaEvasa = value;
                    RaiseNotifyPropertyChanged("QuantitaEvasa");
                }
            }
        }
        /// <summary>
        /// Proprieta 'QuantitaEvasaBase': Quantita evasa in unita di misura di riferimento per la singola riga
        /// Tipo campo: "decimal (24)", Required, Default = "0"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QtaEvasaBase")]
        public decimal QuantitaEvasaBase
        {
            get { return mQuantitaEvasaBase; }
            set
            {
                // QuantitaEvasaBase is not derived from QuantitaEvasa. Both are set separately,
                // and nothing here keeps them in proportion.
                if (mQuantitaEvasaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaEvasaBase");
                    mQuantitaEvasaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaEvasaBase");
                }
            }
        }
        /// <summary>
        /// Proprieta 'QuantitaProdotta': Quantita prodotta in unita di misura del riferimento per la singola riga
        /// Tipo campo: "decimal (24)", Required, Default = "0", Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QtaProdotta")]
        public decimal QuantitaProdotta
        {
            // This getter and the setter below use mQtaProdottaBase, so QuantitaProdotta and its
            // QtaProdotta column are backed by the field with the Base suffix.
            // QuantitaProdottaBase has its own field, mQuantitaProdottaBase. When editing either
            // property, keep the two pairs apart so the two quantities do not end up sharing one
            // field.
            get { return mQtaProdottaBase; }
            set
            {
                if (mQtaProdottaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaProdotta");
                    mQtaProdottaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaProdotta");
                }
            }
        }
        /// <summary>
        /// Proprieta 'QuantitaProdottaBase': Quantita prodotta in unita di misura di riferimento per la singola riga
        /// Tipo campo: "decimal (24)", Required, Default = "0", Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QtaProdottaBase")]
        public decimal QuantitaProdottaBase
        {
            get { return mQuantitaProdottaBase; }
            set
            {
                // QuantitaProdottaBase and QuantitaProdotta are set independently, and neither
                // setter updates the other.
                if (mQuantitaProdottaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaProdottaBase");
                    mQuantitaProdottaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaProdottaBase");
                }
            }
        }
        /// <summary>
        /// Proprieta 'ValoreUnitario': Valorizzazione unitaria della riga.
        /// Tipo campo: "decimal (24)", Required, Default = "0"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "ValoreUnitario")]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                // A new unit value leaves Valore unchanged, so the two can disagree until Valore
                // is assigned again.
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }
        /// <summary>
        /// Proprieta 'Valore': Valorizzazione della riga (quantita * valore unitario).
        /// Tipo campo: "decimal (24)", Required, Default = "0"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Valore")]
        public decimal Valore
        {
            get { return mValore; }
            set
            {
                // Valore is stored exactly as assigned. Neither this setter nor the ValoreUnitario
                // setter recomputes it. After changing ValoreUnitario or a quantity, the caller
                // has to set Valore as well. For example, with quantity 4 and ValoreUnitario 2.5,
                // Valore reads 10 only once 10 has been assigned here.
                if (mValore != value)
                {
                    RaiseNotifyPropertyChanging("Valore");
                    mValore = value;
                    RaiseNotifyPropertyChanged("Valore");
                }
            }
        }
        /// <summary>
        /// Proprieta 'DataPresuntaConsegna': Data di presunta consegna della riga (usato nell'analisi di produzione).
        /// Tipo campo: "datetime (23)", Required
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "DataPresuntaConsegna")]
        public DateTime DataPresuntaConsegna
        {
            get { return mDataPresuntaConsegna; }
            set
            {
                // Until this is set it holds DateTime.MinValue, like DataDocumento.
                if (mDataPresuntaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }
        /// <summary>
        /// Proprieta 'RagioneSociale': Ragione Sociale del fornitore.
        /// Tipo campo: "varchar (41)", Required, Trim
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "RagioneSociale")]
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
        /// <summary>
        /// Proprieta 'IdAnagrafica': Anagrafica di riferimento per l'ordine.
        /// Tipo campo: "int (32)", Required
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // A new instance holds IdAnagrafica 0 until it is set. Any int is accepted here.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        /// <summary>
        /// Proprieta 'IdDistintaSemilavorato': Riferimento alla distinta che rappresenta il semilavorato.
        /// Tipo campo: "int (32)", Required
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdDistintaSL")]
        public int IdDistintaSemilavorato
        {
            get { return mIdDistintaSemilavorato; }
            set
            {
                // IdDistintaSemilavorato and IdRevisioneSemilavorato are set separately. Changing
                // one does not clear or update the other.
                if (mIdDistintaSemilavorato != value)
                {
                    RaiseNotifyPropertyChanging("IdDistintaSemilavorato");
                    mIdDistintaSemilavorato = value;
                    RaiseNotifyPropertyChanged("IdDistintaSemilavorato");
                }
            }
        }
        /// <summary>
        /// Proprieta 'IdRevisioneSemilavorato': Reference alla revisione del semilavorato.
        /// Tipo campo: "int (32)", Required
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdRevisioneSL")]
        public int IdRevisioneSemilavorato
        {
            get { return mIdRevisioneSemilavorato; }
            set
            {
                if (mIdRevisioneSemilavorato != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneSemilavorato");
                    mIdRevisioneSemilavorato = value;
                    RaiseNotifyPropertyChanged("IdRevisioneSemilavorato");
                }
            }
        }
        /// <summary>
        /// Proprieta 'TipoValorizzazione': Indica il tipo di valorizzazione del semilavorato.
        /// Tipo campo: "int (32)", Required, Default = "0"
        /// Valori ammessi: vedi dominio "DOMINIO_TIPO_VAL_COSTO_MP_FINITO_SEMILAVORATI"
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "TipoValCostoMP")]
        public Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione
        {
            get { return mTipoValorizzazione; }
            set
            {
                // As with the other enum properties, undefined values are accepted and stored. A
                // new instance holds 0, which matches the column default.
                if (mTipoValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazione");
                    mTipoValorizzazione = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazione");
                }
            }
        }
        /// <summary>
        /// Proprieta 'GestitoDettagliOrUbicazioni': Indica se l'articolo gestisce i dettagli o le ubicazioni.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "GestitoDettagliOrUbicazioni")]
        public bool GestitoDettagliOrUbicazioni
        {
            get { return mGestitoDettagliOrUbicazioni; }
            set
            {
                if (mGestitoDettagliOrUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("GestitoDettagliOrUbicazioni");
                    mGestitoDettagliOrUbicazioni = value;
                    RaiseNotifyPropertyChanged("GestitoDettagliOrUbicazioni");
                }
            }
        }
        /// <summary>
        /// Proprieta 'GestitoLotti': Indica se l'articolo gestisce i lotti.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get { return mGestitoLotti; }
            set
            {
                // The lot flags are independent of each other here. Setting LottiAutomatici,
                // LottiCaricoAutomatico or LottiScaricoAutomatico to true does not set
                // GestitoLotti.
                if (mGestitoLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoLotti");
                    mGestitoLotti = value;
                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }
        /// <summary>
        /// Proprieta 'LottiAutomatici': Indica se l'articolo gestisce i lotti automaticamente.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici
        {
            get { return mLottiAutomatici; }
            set
            {
                if (mLottiAutomatici != value)
                {
                    RaiseNotifyPropertyChanging("LottiAutomatici");
                    mLottiAutomatici = value;
                    RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }
        /// <summary>
        /// Proprieta 'LottiCaricoAutomatico': Indica se il carico dei lotti dell'articolo avviene automaticamente (supponendo che tutti i dati necessari per il carico dei lotti siano presenti).
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "LottiCaricoAutomatico")]
        public bool LottiCaricoAutomatico
        {
            get { return mLottiCaricoAutomatico; }
            set
            {
                if (mLottiCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
                    mLottiCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }
        /// <summary>
        /// Proprieta 'LottiScaricoAutomatico': Indica se lo scarico dei lotti dell'articolo avviene automaticamente (supponendo che tutti i dati necessari per lo scarico dei lotti siano presenti).
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get { return mLottiScaricoAutomatico; }
            set
            {
                if (mLottiScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
                    mLottiScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }
        /// <summary>
        /// Proprieta 'GeneraCodiceLottoPreSalvataggio': Indica se generare il codice del lotto prima del salvataggio (true) o dopo il salvataggio (false).
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get { return mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                if (mGeneraCodiceLottoPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    mGeneraCodiceLottoPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }
        /// <summary>
        /// Proprieta 'ClasseNumerazioneLotti': Indica la classe numerazione da usare per la generazione del codice lotto dell'articolo.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodClasseNumerazioneLotti")]
        public string ClasseNumerazioneLotti
        {
            get { return mClasseNumerazioneLotti; }
            set
            {
                // The class code is stored as given, and null is accepted. Nothing here links it
                // to the lot flags.
                if (mClasseNumerazioneLotti != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
                    mClasseNumerazioneLotti = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }
        /// <summary>
        /// Proprieta 'GestitoMatricole': Indica se l'articolo gestisce le matricole.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole
        {
            get { return mGestitoMatricole; }
            set
            {
                // The serial-number flags work like the lot flags. Each is stored on its own, and
                // none of them sets GestitoMatricole.
                if (mGestitoMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GestitoMatricole");
                    mGestitoMatricole = value;
                    RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }
        /// <summary>
        /// Proprieta 'MatricoleAutomatiche': Indica se l'articolo gestisce le matricole automaticamente.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche
        {
            get { return mMatricoleAutomatiche; }
            set
            {
                if (mMatricoleAutomatiche != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    mMatricoleAutomatiche = value;
                    RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }
        /// <summary>
        /// Proprieta 'MatricoleCaricoAutomatico': Indica se il carico delle matricole dell'articolo avviene automaticamente (supponendo che tutti i dati necessari per il carico dei matricole siano presenti).
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "MatricoleCaricoAutomatico")]
        public bool MatricoleCaricoAutomatico
        {
            get { return mMatricoleCaricoAutomatico; }
            set
            {
                if (mMatricoleCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
                    mMatricoleCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }
        /// <summary>
        /// Proprieta 'MatricoleScaricoAutomatico': Indica se lo scarico delle matricole dell'articolo avviene automaticamente (supponendo che tutti i dati necessari per lo scarico dei matricole siano presenti).
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "MatricoleScaricoAutomatico")]
        public bool MatricoleScaricoAutomatico
        {
            get { return mMatricoleScaricoAutomatico; }
            set
            {
                if (mMatricoleScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
                    mMatricoleScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }
        /// <summary>
        /// Proprieta 'GeneraCodiceMatricolaPreSalvataggio': Indica se generare il codice della matricola prima del salvataggio (true) o dopo il salvataggio (false).
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get { return mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                if (mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    mGeneraCodiceMatricolaPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }
        /// <summary>
        /// Proprieta 'ClasseNumerazioneMatricole': Indica la classe numerazione da usare per la generazione del codice matricola dell'articolo.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodClasseNumerazioneMatricole")]
        public string ClasseNumerazioneMatricole
        {
            get { return mClasseNumerazioneMatricole; }
            set
            {
                // The class code is stored as given, and null is accepted. Nothing here links it
                // to the serial-number flags.
                if (mClasseNumerazioneMatricole != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
                    mClasseNumerazioneMatricole = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }
        /// <summary>
        /// Proprieta 'GestitoVarianti': Indica se l'articolo gestisce le varianti.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti
        {
            get { return mGestitoVarianti; }
            set
            {
                if (mGestitoVarianti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoVarianti");
                    mGestitoVarianti = value;
                    RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }
        /// <summary>
        /// Proprieta 'NumeroVarianti': Numero di varianti impostate per l'articolo.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "NrVarianti")]
        public short NumeroVarianti
        {
            get { return mNumeroVarianti; }
            set
            {
                // NumeroVarianti is not tied to GestitoVarianti in this class. A count can be
                // stored while GestitoVarianti is false.
                if (mNumeroVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroVarianti");
                    mNumeroVarianti = value;
                    RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }
        /// <summary>
        /// Proprieta 'CausaleAnalitica': Reference alla causale analitica associata al documento.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodCausaleAnaCom")]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }
        /// <summary>
        /// Proprieta 'Commessa': Reference alla commessa del documento.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodCommessa")]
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
        /// <summary>
        /// Proprieta 'SottoCommessa': Reference alla sotto commessa del documento (attenzione la gestione anagrafica  si trova nella tabella Progetti (EstroAF.Progetto)).
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get { return mSottoCommessa; }
            set
            {
                // SottoCommessa is stored independently of Commessa. This setter does not check
                // that both are set or that they belong together.
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }
        /// <summary>
        /// Proprieta 'RelationInfo': Relazioni in base alla provenienza delle stecche.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "RelationInfo")]
        public string RelationInfo { get; set; }
        /// <summary>
        /// Proprieta 'OrdNode': Campo di ordinamento nell'indented per avere una navigazione gerarchica costante.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "OrdNode")]
        public string OrdNode { get; set; }
        /// <summary>
        /// Proprieta 'DataRegistrazione': Data in cui e' stato fatto il documento.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get; set; }
        /// <summary>
        /// Proprieta 'IdDocOrdineGenerato': Identificativo dell'ordine di produzione generato automaticamente per i semilavorati presenti nella distinta dell'articolo.
        /// </summary>
        [DataMember]
        public int IdDocOrdineGenerato {get;set;}
        #endregion [ Proprietà ]
    }
}
