using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    #region TestaSimulazioneDocumento
    /// <summary>
    /// Entità che descrive una sola istanza (riga) di un ipotetico Documento
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaSimulazioneDocumento : AbstractTempTableItem
    {
        /// <summary>
        /// Id corrispondente all'elaorazione
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get { return mIdDocRelationInfo; }
            // Because DataMember sits on the property and not on the field, DataContractSerializer
            // deserializes through this setter. The change notifications therefore also fire while
            // a row is being read back, for every value that differs from the field's current one.
            set
            {
                // This guard is the rule for every setter in these classes. When the value is
                // unchanged, both notifications are skipped and the field is left alone. Changing
                // is raised before the assignment so handlers still read the old value, and
                // Changed is raised after it.
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }
        /// <summary>
        /// The field starts at 0, so assigning 0 to a new instance raises nothing. An id of 0
        /// cannot be told apart from an unset one through the notifications.
        /// </summary>
        private int mIdDocRelationInfo;

        /// <summary>
        /// Ragione sociale eventuale da visualizzare in caso la lettura dell'anagrafica non fosse riuscita
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // String inequality compares content, not references, so equal text held in
                // another instance raises nothing. Null and the empty string are different values,
                // so replacing null with an empty string does raise both notifications.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        /// <summary>
        /// The field starts as null, so assigning null to a new instance raises nothing.
        /// </summary>
        private string mRagioneSociale;

        /// <summary>
        /// Id dell'anagrafica a cui il documento sara' intestato
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagraficaInput")]
        public int IdAnagrafica
        {
            // Property and column names differ here: IdAnagrafica is stored in IdAnagraficaInput.
            // Notifications use the property name and the mapping uses the column name, so
            // renaming either one means keeping the other in step.
            get { return mIdAnagrafica; }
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
        private int mIdAnagrafica;

        /// <summary>
        /// Sezionale iva con il quale il documento sara' registrato
        /// </summary>
        [DataMember]
        [Column(Name = "SezionaleIva")]
        [StringLen(10)]
        public string SezionaleIva
        {
            get { return mSezionaleIva; }
            set
            {
                if (mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }
        private string mSezionaleIva;

        /// <summary>
        /// Data del documento che sara' creato
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocumentoInput")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                // DateTime inequality compares ticks only. A value that differs only in Kind
                // counts as equal, so it is neither stored nor notified, and the old Kind stays.
                if (mDataDocumento != value)
                {
                    // The name raised here is the property name DataDocumento, not the column
                    // name DataDocumentoInput, as in every other setter in these classes.
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        /// <summary>
        /// The field starts at DateTime.MinValue, so a header whose date was never assigned carries
        /// that value rather than null.
        /// </summary>
        private DateTime mDataDocumento;

        /// <summary>
        /// Divisa con la quale tutti gli importi del documento saranno convertiti
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        [StringLen(4)]
        public string Divisa
        {
            // Divisa is stored in column CodDivisa and limited to 4 characters. Line amounts in
            // RigaSimulazioneDocumento are expressed in this currency.
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        private string mDivisa;

        /// <summary>
        /// Tipologia di documento che sara' creato
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public Enum.TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        /// <summary>
        /// Enum here is not System.Enum. If these declarations compile, the name resolves to a type
        /// or namespace inside Pellarex.Common or Pellarex, because those are searched before the
        /// using directives.
        /// </summary>
        private Enum.TipologiaDocumento mTipoDocumento;
    }
    #endregion

    #region RigaSimulazioneDocumento
    /// <summary>
    /// Entità che descrive una sola istanza (riga) di una ipotetica riga di un Documento
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSimulazioneDocumento : AbstractTempTableItem
    {
        /// <summary>
        /// Id corrispondente all'elaorazione
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            // The same IdDocRelationInfo as the header row ties these lines to their processing
            // run. Header, lines and outcome rows of one run all carry the same value.
            get { return mIdDocRelationInfo; }
            set
            {
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }
        private int mIdDocRelationInfo;

        /// <summary>
        /// Id corrispondente della riga del documento di partenza
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione
        {
            // This class holds three different row ids: IdRigaElaborazione for the source row,
            // IdRigaCollegata for the row to close, and IdRiga for the row in the destination
            // document. They share the int type, so swapping them compiles but mixes up the links.
            get { return mIdRigaElaborazione; }
            set
            {
                if (mIdRigaElaborazione != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaElaborazione");
                    mIdRigaElaborazione = value;
                    RaiseNotifyPropertyChanged("IdRigaElaborazione");
                }
            }
        }
        private int mIdRigaElaborazione;

        /// <summary>
        /// Id corrispondente alla riga eventualmente da chiudere - serve su trasformazione con chiusura
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaLinkDoc")]
        public int IdRigaCollegata
        {
            // IdRigaCollegata is stored in column IdRigaLinkDoc. Notifications use the property
            // name, so the column can be renamed without touching listeners, but not the other way
            // round.
            get { return mIdRigaCollegata; }
            set
            {
                if (mIdRigaCollegata != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaCollegata");
                    mIdRigaCollegata = value;
                    RaiseNotifyPropertyChanged("IdRigaCollegata");
                }
            }
        }
        private int mIdRigaCollegata;

        /// <summary>
        /// Id corrispondente del documento di partenza, sara' utilizzato per il collegamento di righe
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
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
        private int mIdDocumento;

        /// <summary>
        /// Id corrispondenta della riga di partenza nel documento di destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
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
        private int mIdRiga;

        /// <summary>
        /// Numero progressivo della riga del documento, utilizzato in stampa
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }
        private int mNumeroRiga;

        /// <summary>
        /// Tipo riga del documento, puo' essere merce, testo, spesa
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga")]
        public Enum.TipoRigaDocumento TipoRiga
        {
            // The row kind decides which of the following values carry meaning. Text rows, for
            // instance, can leave quantity and price at 0.
            get { return mTipoRiga; }
            set
            {
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }
        private Enum.TipoRigaDocumento mTipoRiga;

        /// <summary>
        /// Codice dell'articolo della riga del documento
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        [StringLen(50)]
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
        private string mArticolo;

        /// <summary>
        /// Descrizione della riga del documento
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(1024)]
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
        private string mDescrizione;

        /// <summary>
        /// Se obbligatorio, il deposito in cui rimuovere la merce in caso lo documenti sia un ddt
        /// In altri tipi di documento, il campo potrebbe essere vuoto, ma potrebbe comunque influenzare la valorizzazione della riga,
        /// in quanto influisce sulla valorizzazione delle scorte il  prezzo di carico, che, se variabile, andra' a valorizzare automaticamente
        /// il prezzo applicato nella vendita 
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito")]
        [StringLen(10)]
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
        private string mDeposito;

        /// <summary>
        /// Causale della riga del documento
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        [StringLen(10)]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }
        private string mCausale;

        /// <summary>
        /// Unita' di misura in cui e' indicata la quantita' della riga
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        [StringLen(10)]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }
        private string mUnitaMisura;

        /// <summary>
        /// Quantita' della riga
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public decimal Quantita
        {
            get { return mQuantita; }
            set
            {
                // Decimal comparison ignores scale, so 1.0m equals 1.00m. Assigning a value that
                // differs only in trailing zeros is neither stored nor notified, and the earlier
                // scale is kept. The same applies to every decimal setter in this file.
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }
        private decimal mQuantita;

        /// <summary>
        /// Valore unitario della riga
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreUnitario")]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }
        private decimal mValoreUnitario;
 
        /// <summary>
        /// Imponibile contenuto all'interno della riga, nella divisa del documento
        /// </summary>
        [DataMember]
        [Column(Name = "Imponibile")]
        public decimal Imponibile
        {
            get { return mImponibile; }
            set
            {
                if (mImponibile != value)
                {
                    RaiseNotifyPropertyChanging("Imponibile");
                    mImponibile = value;
                    RaiseNotifyPropertyChanged("Imponibile");
                }
            }
        }
        private decimal mImponibile;

        /// <summary>
        /// Imposta risultante dall'applicazione del codice aliquota selezioanto ed eventualmente della prima aliquota di riepilogativa dell'esenzione
        /// qualora la percentuale del codice aliquota fosse nulla, nella divisa del documento
        /// </summary>
        [DataMember]
        [Column(Name = "Imposta")]
        public decimal Imposta
        {
            get { return mImposta; }
            set
            {
                if (mImposta != value)
                {
                    RaiseNotifyPropertyChanging("Imposta");
                    mImposta = value;
                    RaiseNotifyPropertyChanged("Imposta");
                }
            }
        }
        private decimal mImposta;

        /// <summary>
        /// Totale della riga nella divisa del documento
        /// </summary>
        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            get { return mTotale; }
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }
        private decimal mTotale;

        /// <summary>
        /// Sconto 1 applicato alla riga in automatico o provato in precedenza
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto1")]
        public decimal Sconto1
        {
            get { return mSconto1; }
            set
            {
                if (mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }
        private decimal mSconto1;

        /// <summary>
        /// Sconto 2 applicato alla riga in automatico o provato in precedenza
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto2")]
        public decimal Sconto2
        {
            get { return mSconto2; }
            set
            {
                if (mSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto2");
                    mSconto2 = value;
                    RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }
        private decimal mSconto2;

        /// <summary>
        /// Sconto 3 applicato alla riga in automatico o provato in precedenza
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto3")]
        public decimal Sconto3
        {
            get { return mSconto3; }
            set
            {
                if (mSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto3");
                    mSconto3 = value;
                    RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }
        private decimal mSconto3;

        /// <summary>
        /// Sconto 4 applicato alla riga in automatico o provato in precedenza
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto4")]
        public decimal Sconto4
        {
            get { return mSconto4; }
            set
            {
                if (mSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto4");
                    mSconto4 = value;
                    RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }
        private decimal mSconto4;

        /// <summary>
        /// Sconto a valore applicato alla riga in automatico o provato in precedenza
        /// </summary>
        [DataMember]
        [Column(Name = "ScontoAValore")]
        public decimal ScontoAValore
        {
            get { return mScontoAValore; }
            set
            {
                if (mScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging("ScontoAValore");
                    mScontoAValore = value;
                    RaiseNotifyPropertyChanged("ScontoAValore");
                }
            }
        }
        private decimal mScontoAValore;

        /// <summary>
        /// True se la riga è stata accorpata ad una riga del documento di partenza
        /// </summary>
        [DataMember]
        [Column(Name = "RigaAccorpata")]
        public bool RigaAccorpata
        {
            get { return mRigaAccorpata; }
            set
            {
                // The field starts as false, so a new row counts as not merged until this is set.
                if (mRigaAccorpata != value)
                {
                    RaiseNotifyPropertyChanging("RigaAccorpata");
                    mRigaAccorpata = value;
                    RaiseNotifyPropertyChanged("RigaAccorpata");
                }
            }
        }
        private bool mRigaAccorpata;
        /// <summary>
        /// Valore indicante che la riga del documento è da considerarsi chiusa in previsione di una cessione
        /// relativamente alla riga collegata, il campo di riferimento è IdRigaCollegata
        /// </summary>
        [DataMember]
        [Column(Name = "ChiudiRigaLinkDoc")]
        public bool ChiudiRigaCollegata
        {
            // This flag refers to the row in IdRigaCollegata and is stored in column
            // ChiudiRigaLinkDoc, matching IdRigaLinkDoc. Keep the two column names paired if
            // either one changes.
            get { return mChiudiRigaCollegata; }
            set
            {
                // The field starts as false, so no linked row is closed unless this is set
                // explicitly, even when IdRigaCollegata holds an id.
                if (mChiudiRigaCollegata != value)
                {
                    RaiseNotifyPropertyChanging("ChiudiRigaCollegata");
                    mChiudiRigaCollegata = value;
                    RaiseNotifyPropertyChanged("ChiudiRigaCollegata");
                }
            }
        }
        private bool mChiudiRigaCollegata;

        /// <summary>
        /// In caso di DDT di vendita è possibile caricare quantità superiori a quanto ordinato (senza rilevare comunque errore)
        /// il campo di cui sopra evidenzia le quantita che andranna a incidere sul magazzino, ma che riprodotte nel documento di destinazione,
        /// si andrebbero ad aggiungere alla quantita' presente nel documento collegato, generando ordni non effettivamentete evasi
        /// Es. documento originale di ordine: 10 UM con quantita residua: 4
        /// Riproduco il documento comprendendo tutta la quantita con un DDT di 10 UM
        /// La quantita del documento di destinazione sara' 10 ma di gestionale imputero' comunque 4
        /// Il dato sug giacenze sara' percio' corretto ma l'ordine risultera' ancora da evadere per 6 UM.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaNonFatturata")]
        public decimal QuantitaNonFatturata
        {
            // The value is kept apart from Quantita so that the excess over the linked residual
            // reaches stock without being added to the linked document's quantity.
            get { return mQuantitaNonFatturata; }
            set
            {
                if (mQuantitaNonFatturata != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaNonFatturata");
                    mQuantitaNonFatturata = value;
                    RaiseNotifyPropertyChanged("QuantitaNonFatturata");
                }
            }
        }
        private decimal mQuantitaNonFatturata;
    }
    #endregion

    #region DocumentMorphingDatiModificabili
    /// <summary>
    /// Struttura dati per andare a modificare alcuni dati nell'entita' testasimulazionedocumento,
    /// purtroppo cambiando alcune colonne come i riferimenti di anagrafica non e' possibile cambiare
    /// i campi readonly che non generano permessi di scrittura per modifiche ulteriori alla trasformazione.
    /// </summary>
    public class DocumentMorphingDatiModificabili : EntityDataInfoBase
    {
        /// <summary>
        /// These are plain auto-properties with no change notifications, and the class carries no
        /// DataContract, unlike the entities around it, so edits to it raise no events.
        /// DataRegistrazione, ClasseNumerazione and Proprieta have no counterpart in
        /// TestaSimulazioneDocumento.
        /// </summary>
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo { get; set; }

        /// <summary>
        /// The column names here differ from TestaSimulazioneDocumento. This class maps
        /// IdAnagrafica to a column of the same name, while the simulation header reads it from
        /// IdAnagraficaInput, so a row mapping for one class cannot be reused for the other.
        /// </summary>
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// Likewise, DataDocumento maps to a column named DataDocumento here, while the simulation
        /// header uses DataDocumentoInput. TestaEsitoPositivo also uses DataDocumento.
        /// </summary>
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento { get; set; }

        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get; set; }

        [Column(Name = "ClasseNumerazione")]
        public string ClasseNumerazione { get; set; }

        [Column(Name = "Proprieta")]
        public string Proprieta { get; set; }

        [Column(Name = "SezionaleIva")]
        public string SezionaleIva { get; set; }

        [Column(Name = "TipoDocumento")]
        public Enum.TipologiaDocumento TipoDocumento { get; set; }
    }
    #endregion

    #region Esiti
    #region EsitoNegativo
    /// <summary>
    /// Entità che descrive una sola istanza (riga) di un esito errato della procedura di trasformazione
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoNegativo : AbstractTempTableItem
    {
        /// <summary>
        /// Id corrispondente all'elaorazione
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            // The negative outcome header has no document id, since no document was created. Its
            // detail rows in RigaEsitoNegativo are found through IdDocRelationInfo alone.
            get { return mIdDocRelationInfo; }
            set
            {
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }
        private int mIdDocRelationInfo;

        /// <summary>
        /// Ragione sociale eventuale del documento che si andra' a creare. Utilizzabile anche in caso di errore per riferirsi
        /// all'anagrafica nominata
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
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
        private string mRagioneSociale;

        /// <summary>
        /// Tipologia di documento che sara' creato
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public Enum.TipologiaDocumento TipoDocumento
        {
            // The kind of document that would have been created is kept here so the failed outcome
            // can still be grouped by document kind.
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        private Enum.TipologiaDocumento mTipoDocumento;
    }
    #endregion

    #region RigaEsitoNegativo
    /// <summary>
    /// Entità che descrive una sola istanza (riga) di un esito errato della procedura di esportazione
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoNegativo : AbstractTempTableItem
    {
        /// <summary>
        /// Id corrispondente all'elaorazione
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get { return mIdDocRelationInfo; }
            set
            {
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }
        private int mIdDocRelationInfo;

        /// <summary>
        /// Errore relativo a quello che si sarebbe dovuto andare a creare
        /// </summary>
        [DataMember]
        [Column(Name = "Errore")]
        public string Errore
        {
            // Unlike the other text columns in these classes, Errore carries no StringLen limit.
            get { return mErrore; }
            set
            {
                if (mErrore != value)
                {
                    RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    RaiseNotifyPropertyChanged("Errore");
                }
            }
        }
        private string mErrore;
       
        /// <summary>
        /// Tipologia di errore
        /// </summary>
        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            // The error kind is a MessageType, not one of the Enum types used for document and row
            // kinds.
            get { return mTipoErrore; }
            set
            {
                if (mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
        private MessageType mTipoErrore;
    }
    #endregion

    #region EsitoPositivo
    /// <summary>
    /// Entità che descrive una sola istanza (riga) di un esito corretto della procedura di trasformazione
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoPositivo : AbstractTempTableItem
    {
        /// <summary>
        /// Id corrispondente all'elaorazione
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get { return mIdDocRelationInfo; }
            set
            {
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }
        private int mIdDocRelationInfo;

        /// <summary>
        /// Id del documento
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocumento")]
        public int IdDocumento
        {
            // This holds the id of the document the run produced, stored in column IdDocumento.
            // RigaSimulazioneDocumento instead maps its IdDocumento to column IdDoc and holds the
            // source document there.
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
        private int mIdDocumento;

        /// <summary>
        /// Ragione sociale eventuale del documento che si andra' a creare. Utilizzabile anche in caso di errore per riferirsi
        /// all'anagrafica nominata
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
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
        private string mRagioneSociale;

        /// <summary>
        /// Numero documento del documento di cui è stato verificato il collegamento
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        [StringLen(20)]
        public string NumeroDocumento
        {
            // NumeroDocumento is text limited to 20 characters, not a number, so numbering with
            // prefixes or separators fits as long as it stays within that length.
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
        private string mNumeroDocumento;

        /// <summary>
        /// Data documento del documento di cui è stato verificato il collegamento
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            // This date is stored in column DataDocumento, while the simulation header stores its
            // date in DataDocumentoInput. Queries joining the two tables must use both names.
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
        private DateTime mDataDocumento;

        /// <summary>
        /// Totale del documento
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDocumento")]
        public decimal TotaleDocumento
        {
            // The total is a single decimal with no currency of its own. Read it together with the
            // currency chosen on the simulation header of the same run.
            get { return mTotaleDocumento; }
            set
            {
                if (mTotaleDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumento");
                    mTotaleDocumento = value;
                    RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }
        private decimal mTotaleDocumento;

        /// <summary>
        /// Tipologia di documento che sara' creato
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public Enum.TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        private Enum.TipologiaDocumento mTipoDocumento;
    }
    #endregion
    #endregion

    #region NumerazioneRigheSelezione
    /// <summary>
    /// This is a temp-table row pairing a progressive line number with the id of the row it
    /// numbers.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneRigheSelezione : AbstractTempTableItem
    {
        /// <summary>
        /// Numero riga progressivo per rispetto della selezione relativa alli DocRelationInfo e IdRiga
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroRiga")]
        public int NumeroRiga
        {
            // The numbering follows the order of the selection, so the same row can get a
            // different number under a different selection.
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }
        private int mNumeroRiga;

        /// <summary>
        /// Id della riga di riferimento
        /// </summary>
        [DataMember]
        [Column(Name = "IdColumnLink")]
        public int IdColumnLink
        {
            // This holds the id of the numbered row. The name stays as the column is named,
            // IdColumnLink, and the same name is used for the notifications.
            get { return mIdColumnLink; }
            set
            {
                if (mIdColumnLink != value)
                {
                    RaiseNotifyPropertyChanging("IdColumnLink");
                    mIdColumnLink = value;
                    RaiseNotifyPropertyChanged("IdColumnLink");
                }
            }
        }
        private int mIdColumnLink;
    }
    #endregion
}
