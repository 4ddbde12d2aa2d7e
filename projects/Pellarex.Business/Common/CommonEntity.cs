/*
 * Defines data-contract entities that carry document-detail and document-link rows, plus small
 * holders for format, transformation and print settings. The two row classes derive from
 * AbstractTempTableItem and expose each backing field through a property tagged with a column
 * name. Each such setter compares the new value with the stored one and, only when they differ,
 * raises a changing notification, stores the value, then raises a changed notification. The two
 * "Stato" subclasses each add one integer column and inherit every other column and notification
 * of their base. The remaining classes are plain holders filled through constructors and
 * auto-properties, and ProdottiClientiEntity fixes the TipoAnagrafica of its base to Cliente.
 */
using System;

using Pellarex;
using Pellarex.EstroAF;
using Pellarex.Enum;

using System.Runtime.Serialization;

namespace Pellarex.Common
{
    #region "Tabella Dettagli Movimentazione"
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization. The namespace given
    /// here becomes part of the serialized contract, so both ends of an exchange must use the same
    /// namespace for members to match.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TabellaDettagliMovimentazione : AbstractTempTableItem
    {
        /// <summary>
        /// None of the backing fields has an initializer, so a new instance starts with every int
        /// at 0, every string at null, every DateTime at DateTime.MinValue, every decimal at 0,
        /// every bool at false and mStatoQualita at the enum's zero value. An id that was never
        /// assigned therefore cannot be told apart from one explicitly set to 0.
        /// </summary>
        int mIdDoc;             //	int	Id del Documento	(Quello del dettaglio)	
        int mIdRiga;            //	int	Id Riga del Docuemnto	(Quello del dettaglio)
        int mNrDettaglio;       //	int	Numero Dettaglio associato al doc (Quello del dettaglio)
        int mNrDettaglioMov;     //	int	Numero Dettaglio associato al mov (Quello del dettalgio)	
        int mIdMatricola;		// Id della matricola del dettaglio 
        int mDettaglioSostituzione; // proprietà di appoggio in cui inserire il numero dettaglio da sostituire alla riga medesima selezionata (ideato sul prog pgTrasferRapidoCommittPrg)
        int mTipoDocumentoCollegato; //	int	Ccodice del tipo del documento da cui il dettaglio arriva
        int mIdRigaDocumentoCollegata; //int	Id della Riga del documento cui il dettaglio arriva
        int mIdDocumentoCollegato;	// int	Id del Documento da cui il dettaglio arriva
        int mIdAnagrafica;	        // int	Id anagrafica se specificata
        int mAnno;                  // int	Anno del Documnto cui il dettaglio arriva
        int mNrRigaDettaglioFiltrato;//int di appoggio
        int mIdVariante1;		    // Id della prima variante
        int mIdVariante2;		    // Id della seconda variante
        int mIdVariante3;		    // Id della terza variante
        int mIdVariante4;		    // Id della quarta variante
        int mIdVariante5;		    // Id quinta variante
        int mIdLotto;               // Idlotto dove a mIdlotto si associa il lotto inserito/da ripassare
        int mIdCoordinataX;     // Id della coordinata in asse X
        int mIdCoordinataY;	    // Id della coordinata in asse Y
        int mIdCoordinataZ;	    // Id della coordinata in asse Z
        int mIdCoordinataW;	    // Id della coordinata in asse W
        string mAttributo;      // attributo rigadocumento
        string mCommessa;	    // testo - Cod Commessa
        string mSottoCommessa;  // testo - Cod Sotto Commessa
        int mNrDettaglioMovLink; // int - Nr Mov Link
        /// <summary>
        /// These dates start at DateTime.MinValue. Their setters use DateTime inequality, which
        /// compares ticks only, so a new value that differs from the stored one just in Kind raises
        /// no notification and the stored Kind stays as it was.
        /// </summary>
        DateTime mDataProduzione;// data - Init data produzione
        DateTime mDataCarico;   // data - Init Data Carico
        DateTime mDataScadenza; // data - Init data Scadenza
        /// <summary>
        /// This field starts at the zero value of StatoQualita, whether or not StatoQualita names a
        /// member with that value.
        /// </summary>
        StatoQualita mStatoQualita; // Stato di Qualità
        bool mRigaSostituita;   // Riga Sostituita
        bool mImportato;        // Importato
        bool mPrecompilato;     // Precompilato
        bool mDettaglioFittizioDaImportazione; // Dettaglio fittizio importato
        /// <summary>
        /// The three decimals start at 0, including mFattoreConversione. Nothing in this class
        /// derives QtaDettaglio, QtaDettaglioBase or FattoreConversione from one another, so
        /// whoever sets them must keep them consistent.
        /// </summary>
        decimal mQtaDettaglio;  // decimal - Calcolo quantità docuemnto
        decimal mQtaDettaglioBase; // decimal - Quantità base del dettaglio
        decimal mFattoreConversione; // decimal -  Fattore di conversione del dettaglio
        string mLotto;
        string mMatricola;
        string mDescrizioneDettaglio; // descrizione su dettagli documento, per poter visualizzare la variante prodotto selezionata
        string mRiferimento;
        string mCodMatricolaEsterna;

        #region
        /// <summary>
        /// DataMember puts the property in the serialized contract under its own name, while the
        /// EstroAF Column attribute names the column it maps to. Here both names are IdDoc, but the
        /// two are independent of each other (compare Commessa and SottoCommessa below).
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                // When the new id equals the stored one, the setter returns without notifying, so
                // assigning the same value over and over raises no events.
                if (mIdDoc != value)
                {
                    // The changing notification goes out while the old value is still stored, so a
                    // listener reading IdDoc at that moment sees the previous id. The changed
                    // notification follows the assignment, so it sees the new id. Swapping these
                    // steps would show listeners the wrong value.
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    // The property name is passed as a plain string, so it must match the property
                    // exactly. A misspelt name still compiles, but it notifies under a name that
                    // no binding to IdRiga listens for.
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrDettaglio")]
        public int NrDettaglio
        {
            get { return mNrDettaglio; }
            set
            {
                // For ints the guard is a plain value comparison. If NrDettaglio holds 3,
                // assigning 3 does nothing; assigning 4 raises NrDettaglio changing, stores 4,
                // then raises NrDettaglio changed.
                if (mNrDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglio");
                    mNrDettaglio = value;
                    RaiseNotifyPropertyChanged("NrDettaglio");
                }
            }
        }
        /// <summary>
        /// Numero Dettaglio associato al movimento
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrDettaglioMov")]
        public int NrDettaglioMov
        {
            get { return mNrDettaglioMov; }
            set
            {
                // Only mNrDettaglioMov is touched here. Setting NrDettaglio leaves NrDettaglioMov
                // unchanged and the reverse holds too, so the two detail numbers are never
                // synchronised by this class.
                if (mNrDettaglioMov != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMov");
                    mNrDettaglioMov = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMov");
                }
            }
        }
        /// <summary>
        /// Id della matricola del dettaglio
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdMatricola")]
        public int IdMatricola
        {
            get { return mIdMatricola; }
            set
            {
                // The numeric IdMatricola and the text properties Matricola and
                // CodMatricolaEsterna are separate fields, and this class enforces no link between
                // them. Assigning one leaves the others as they were.
                if (mIdMatricola != value)
                {
                    RaiseNotifyPropertyChanging("IdMatricola");
                    mIdMatricola = value;
                    RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
        }
        /// <summary>
        /// proprietà di appoggio in cui inserire il numero dettaglio da sostituire alla riga medesima selezionata (ideato sul prog pgTrasferRapidoCommittPrg)
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DettaglioSostituzione")]
        public int DettaglioSostituzione
        {
            get { return mDettaglioSostituzione; }
            set
            {
                // Like every row property this one carries DataMember and Column, so this support
                // value is serialized and mapped along with the real columns.
                if (mDettaglioSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioSostituzione");
                    mDettaglioSostituzione = value;
                    RaiseNotifyPropertyChanged("DettaglioSostituzione");
                }
            }
        }
        /// <summary>
        /// Codice del tipo del documento da cui il dettaglio arriva
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoDocumentoCollegato")]
        public int TipoDocumentoCollegato
        {
            get { return mTipoDocumentoCollegato; }
            set
            {
                // The linked document type is held as a raw int, unlike the TipologiaDocumento
                // values used by CriterioTrasformazioneInfo and ElencoDocumentiDaStampare further
                // down. No conversion or range check happens here.
                if (mTipoDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
                    mTipoDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
                }
            }
        }
        /// <summary>
        /// Id della Riga del documento cui il dettaglio arriva
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRigaDocumentoCollegata")]
        public int IdRigaDocumentoCollegata
        {
            get { return mIdRigaDocumentoCollegata; }
            set
            {
                if (mIdRigaDocumentoCollegata != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaDocumentoCollegata");
                    mIdRigaDocumentoCollegata = value;
                    RaiseNotifyPropertyChanged("IdRigaDocumentoCollegata");
                }
            }
        }
        /// <summary>
        /// Id del Documento da cui il dettaglio arriva
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDocumentoCollegato")]
        public int IdDocumentoCollegato
        {
            get { return mIdDocumentoCollegato; }
            set
            {
                // TipoDocumentoCollegato, IdRigaDocumentoCollegata and IdDocumentoCollegato are
                // set independently, so a row can hold a linked document id whose row id or type
                // is still 0.
                if (mIdDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoCollegato");
                    mIdDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("IdDocumentoCollegato");
                }
            }
        }
        /// <summary>
        /// Id anagrafica se specificata
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // The summary's "if specified" case can only be read as a non-zero value, because
                // the field defaults to 0 and the setter accepts any int.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Anno del Documnto cui il dettaglio arriva
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Anno")]
        public int Anno
        {
            get { return mAnno; }
            set
            {
                // No range check: 0, negative or far-off years are stored and notified like any
                // other int.
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }
        /// <summary>
        /// proprietà di appoggio in cui inserire il numero di riga di un dettaglio filtrato in una mask docmaster
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrRigaDettaglioFiltrato")]
        public int NrRigaDettaglioFiltrato
        {
            get { return mNrRigaDettaglioFiltrato; }
            set
            {
                // The row number is stored as given. Nothing here recomputes it when the set of
                // filtered rows changes.
                if (mNrRigaDettaglioFiltrato != value)
                {
                    RaiseNotifyPropertyChanging("NrRigaDettaglioFiltrato");
                    mNrRigaDettaglioFiltrato = value;
                    RaiseNotifyPropertyChanged("NrRigaDettaglioFiltrato");
                }
            }
        }
        /// <summary>
        /// Id della prima variante
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdVariante1")]
        public int IdVariante1
        {
            get { return mIdVariante1; }
            set
            {
                // IdVariante1 to IdVariante5 are five parallel slots with the same pattern.
                // Filling a later slot does not require an earlier one to be filled.
                if (mIdVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante1");
                    mIdVariante1 = value;
                    RaiseNotifyPropertyChanged("IdVariante1");
                }
            }
        }
        /// <summary>
        /// Id della seconda variante
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdVariante2")]
        public int IdVariante2
        {
            get { return mIdVariante2; }
            set
            {
                if (mIdVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante2");
                    mIdVariante2 = value;
                    RaiseNotifyPropertyChanged("IdVariante2");
                }
            }
        }
        /// <summary>
        /// Id della terza variante
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdVariante3")]
        public int IdVariante3
        {
            get { return mIdVariante3; }
            set
            {
                if (mIdVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante3");
                    mIdVariante3 = value;
                    RaiseNotifyPropertyChanged("IdVariante3");
                }
            }
        }
        /// <summary>
        /// Id della quarta variante
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdVariante4")]
        public int IdVariante4
        {
            get { return mIdVariante4; }
            set
            {
                if (mIdVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante4");
                    mIdVariante4 = value;
                    RaiseNotifyPropertyChanged("IdVariante4");
                }
            }
        }
        /// <summary>
        /// Id della quinta variante
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdVariante5")]
        public int IdVariante5
        {
            get { return mIdVariante5; }
            set
            {
                // Each variant setter notifies only under its own name, so a listener that needs
                // every variant must watch all five names.
                if (mIdVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante5");
                    mIdVariante5 = value;
                    RaiseNotifyPropertyChanged("IdVariante5");
                }
            }
        }
        /// <summary>
        /// Id del lotto
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdLotto")]
        public int IdLotto
        {
            get { return mIdLotto; }
            set
            {
                // IdLotto and the text Lotto are separate fields. Changing one raises
                // notifications only for itself and leaves the other as it was.
                if (mIdLotto != value)
                {
                    RaiseNotifyPropertyChanging("IdLotto");
                    mIdLotto = value;
                    RaiseNotifyPropertyChanged("IdLotto");
                }
            }
        }
        /// <summary>
        /// Id della coordinata in asse X
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdCoordinataX")]
        public int IdCoordinataX
        {
            get { return mIdCoordinataX; }
            set
            {
                // IdCoordinataX to IdCoordinataW are four independent axes. Each is stored and
                // notified on its own, and no axis requires another to be set.
                if (mIdCoordinataX != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataX");
                    mIdCoordinataX = value;
                    RaiseNotifyPropertyChanged("IdCoordinataX");
                }
            }
        }
        /// <summary>
        /// Id della coordinata in asse Y
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdCoordinataY")]
        public int IdCoordinataY
        {
            get { return mIdCoordinataY; }
            set
            {
                if (mIdCoordinataY != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataY");
                    mIdCoordinataY = value;
                    RaiseNotifyPropertyChanged("IdCoordinataY");
                }
            }
        }
        /// <summary>
        /// Id della coordinata in asse Z
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdCoordinataZ")]
        public int IdCoordinataZ
        {
            get { return mIdCoordinataZ; }
            set
            {
                if (mIdCoordinataZ != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataZ");
                    mIdCoordinataZ = value;
                    RaiseNotifyPropertyChanged("IdCoordinataZ");
                }
            }
        }
        /// <summary>
        /// Id della coordinata in asse W
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdCoordinataW")]
        public int IdCoordinataW
        {
            get { return mIdCoordinataW; }
            set
            {
                if (mIdCoordinataW != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataW");
                    mIdCoordinataW = value;
                    RaiseNotifyPropertyChanged("IdCoordinataW");
                }
            }
        }
        /// <summary>
        /// attributo rigadocumento
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Attributo")]
        public string Attributo
        {
            get { return mAttributo; }
            set
            {
                // For strings, != compares content ordinally, so a change in letter case counts as
                // a change. Null and the empty string also differ, so switching between them
                // raises both notifications.
                if (mAttributo != value)
                {
                    RaiseNotifyPropertyChanging("Attributo");
                    mAttributo = value;
                    RaiseNotifyPropertyChanged("Attributo");
                }
            }
        }
        /// <summary>
        /// Codice commessa associata
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCommessa")]
        public string Commessa
        {
            // The Column attribute maps this property to CodCommessa, while the property, the
            // serialized member and the notifications all use Commessa. Anything working by column
            // sees the first name; listeners and data-contract peers see the second.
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
        /// Codice sotto commessa associata
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            // The same split applies here: the column is CodSottoCommessa, while notifications and
            // the serialized member use SottoCommessa.
            get { return mSottoCommessa; }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }
        /// <summary>
        /// Numero di movimento collegato
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrDettaglioMovLink")]
        public int NrDettaglioMovLink
        {
            get { return mNrDettaglioMovLink; }
            set
            {
                // Stored as a plain int with the same guard. This class does not check that the
                // linked number refers to an existing NrDettaglioMov.
                if (mNrDettaglioMovLink != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovLink");
                    mNrDettaglioMovLink = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovLink");
                }
            }
        }
        /// <summary>
        /// Init Data Produzione di matricola associata
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataProduzione")]
        public DateTime DataProduzione
        {
            get { return mDataProduzione; }
            set
            {
                // With the default DateTime.MinValue, assigning DateTime.MinValue again raises
                // nothing. Any other date raises both notifications once per actual change.
                if (mDataProduzione != value)
                {
                    RaiseNotifyPropertyChanging("DataProduzione");
                    mDataProduzione = value;
                    RaiseNotifyPropertyChanged("DataProduzione");
                }
            }
        }
        /// <summary>
        /// Init Data Carico di matricola associata
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataCarico")]
        public DateTime DataCarico
        {
            get { return mDataCarico; }
            set
            {
                if (mDataCarico != value)
                {
                    RaiseNotifyPropertyChanging("DataCarico");
                    mDataCarico = value;
                    RaiseNotifyPropertyChanged("DataCarico");
                }
            }
        }
        /// <summary>
        /// Init Data Scadenza di matricola associata
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get { return mDataScadenza; }
            set
            {
                if (mDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }
        /// <summary>
        /// Init Stato di qualità di matricola o quantità a stock associata
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "StatoQualita")]
        public StatoQualita StatoQualita
        {
            get { return mStatoQualita; }
            set
            {
                // Enum values are compared by their underlying number, so an integer cast to
                // StatoQualita that matches no named member is still stored and notified like any
                // other value.
                if (mStatoQualita != value)
                {
                    RaiseNotifyPropertyChanging("StatoQualita");
                    mStatoQualita = value;
                    RaiseNotifyPropertyChanged("StatoQualita");
                }
            }
        }
        /// <summary>
        /// Init Riga Sostituita
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RigaSostituita")]
        public bool RigaSostituita
        {
            get { return mRigaSostituita; }
            set
            {
                // RigaSostituita, Importato, Precompilato and DettaglioFittizioDaImportazione are
                // independent flags. Setting one does not imply or clear any of the others in this
                // class.
                if (mRigaSostituita != value)
                {
                    RaiseNotifyPropertyChanging("RigaSostituita");
                    mRigaSostituita = value;
                    RaiseNotifyPropertyChanged("RigaSostituita");
                }
            }
        }
        /// <summary>
        /// Init Importato
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Importato")]
        public bool Importato
        {
            get { return mImportato; }
            set
            {
                if (mImportato != value)
                {
                    RaiseNotifyPropertyChanging("Importato");
                    mImportato = value;
                    RaiseNotifyPropertyChanged("Importato");
                }
            }
        }
        /// <summary>
        /// Init Precompilato
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Precompilato")]
        public bool Precompilato
        {
            get { return mPrecompilato; }
            set
            {
                if (mPrecompilato != value)
                {
                    RaiseNotifyPropertyChanging("Precompilato");
                    mPrecompilato = value;
                    RaiseNotifyPropertyChanged("Precompilato");
                }
            }
        }
        /// <summary>
        /// Init Dettaglio fittizio da importazione
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DettaglioFittizioDaImportazione")]
        public bool DettaglioFittizioDaImportazione
        {
            get { return mDettaglioFittizioDaImportazione; }
            set
            {
                if (mDettaglioFittizioDaImportazione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioFittizioDaImportazione");
                    mDettaglioFittizioDaImportazione = value;
                    RaiseNotifyPropertyChanged("DettaglioFittizioDaImportazione");
                }
            }
        }
        /// <summary>
        /// Init Quantità Documento
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaDettaglio")]
        public decimal QtaDettaglio
        {
            get { return mQtaDettaglio; }
            set
            {
                // Decimal != compares numeric value and ignores scale. If 1.0m is stored and 1.00m
                // is assigned, the two count as equal, so no notification is raised and the stored
                // value keeps one decimal place.
                if (mQtaDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("QtaDettaglio");
                    mQtaDettaglio = value;
                    RaiseNotifyPropertyChanged("QtaDettaglio");
                }
            }
        }
        /// <summary>
        /// Init Quantità Base
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaDettaglioBase")]
        public decimal QtaDettaglioBase
        {
            get { return mQtaDettaglioBase; }
            set
            {
                // QtaDettaglioBase is stored as given. It is not recomputed from QtaDettaglio and
                // FattoreConversione when either of those changes.
                if (mQtaDettaglioBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaDettaglioBase");
                    mQtaDettaglioBase = value;
                    RaiseNotifyPropertyChanged("QtaDettaglioBase");
                }
            }
        }
        /// <summary>
        /// Init Fattore di Conversione
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return mFattoreConversione; }
            set
            {
                // No check on zero or negative factors: any decimal is accepted, including the
                // default 0 when the property is never set.
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }
        /// <summary>
        /// lotto nel docuemnto
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Lotto")]
        public string Lotto
        {
            get { return mLotto; }
            set
            {
                if (mLotto != value)
                {
                    RaiseNotifyPropertyChanging("Lotto");
                    mLotto = value;
                    RaiseNotifyPropertyChanged("Lotto");
                }
            }
        }
        /// <summary>
        /// matricola nel docuemnto
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Matricola")]
        public string Matricola
        {
            get { return mMatricola; }
            set
            {
                // Ordinal string comparison: codes that differ only in case or in trailing spaces
                // count as distinct values.
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    RaiseNotifyPropertyChanged("Matricola");
                }
            }
        }
        /// <summary>
        /// descrizione nel docuemnto
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DescrizioneDettaglio")]
        public string DescrizioneDettaglio
        {
            get { return mDescrizioneDettaglio; }
            set
            {
                // The description is free text stored as given. Nothing here rebuilds it when the
                // variant ids change.
                if (mDescrizioneDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneDettaglio");
                    mDescrizioneDettaglio = value;
                    RaiseNotifyPropertyChanged("DescrizioneDettaglio");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Riferimento")]
        public string Riferimento
        {
            get { return mRiferimento; }
            set
            {
                // Riferimento follows the same string pattern. Null, empty and whitespace are all
                // distinct stored values.
                if (mRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodMatricolaEsterna")]
        public string CodMatricolaEsterna
        {
            get { return mCodMatricolaEsterna; }
            set
            {
                // CodMatricolaEsterna is a third serial field, independent of Matricola and
                // IdMatricola.
                if (mCodMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("CodMatricolaEsterna");
                    mCodMatricolaEsterna = value;
                    RaiseNotifyPropertyChanged("CodMatricolaEsterna");
                }
            }
        }
        #endregion
    }
    #endregion

    #region "Tabella Dettagli Movimentazione Stato"
    /// <summary>
    /// DataContractAttribute is not inherited, so the derived class declares its own, with the same
    /// namespace, in order to serialize as a data contract. It inherits every column and
    /// notification of TabellaDettagliMovimentazione and adds one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TabellaDettagliMovimentazioneStato : TabellaDettagliMovimentazione
    {
        /// <summary>
        /// Starts at 0 like the base fields. It shares its name and column with the field of
        /// LinkChiusuraDocumentiStato, but the two classes declare separate copies.
        /// </summary>
        int mIdTrasformazioneDocumenti; // Proprietà appoggio per elaborazioni su Chiusura



        #region
        /// <summary>
        /// Proprietà appoggio per elaborazioni su Chiusura
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdTrasformazioneDocumenti")]
        public int IdTrasformazioneDocumenti
        {
            get { return mIdTrasformazioneDocumenti; }
            set
            {
                // Same guard-then-notify order as the base properties. Listeners use the same
                // notification mechanism for inherited and added columns.
                if (mIdTrasformazioneDocumenti != value)
                {
                    RaiseNotifyPropertyChanging("IdTrasformazioneDocumenti");
                    mIdTrasformazioneDocumenti = value;
                    RaiseNotifyPropertyChanged("IdTrasformazioneDocumenti");
                }
            }
        }
        #endregion
    }
    #endregion

    #region "Tabella Link Documenti Stato"
    /// <summary>
    /// Derives from LinkChiusuraDocumenti, which is declared further down. C# does not depend on
    /// declaration order, so the base is resolved normally.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class LinkChiusuraDocumentiStato : LinkChiusuraDocumenti
    {
        /// <summary>
        /// Declared again here because this class and TabellaDettagliMovimentazioneStato sit on
        /// different bases. A change to one copy does not reach the other.
        /// </summary>
        int mIdTrasformazioneDocumenti; // Proprietà appoggio per elaborazioni su Chiusura



        #region
        /// <summary>
        /// Proprietà appoggio per elaborazioni su Chiusura
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdTrasformazioneDocumenti")]
        public int IdTrasformazioneDocumenti
        {
            get { return mIdTrasformazioneDocumenti; }
            set
            {
                // The equal-value check means that re-assigning the same transformation id during
                // processing raises no notifications.
                if (mIdTrasformazioneDocumenti != value)
                {
                    RaiseNotifyPropertyChanging("IdTrasformazioneDocumenti");
                    mIdTrasformazioneDocumenti = value;
                    RaiseNotifyPropertyChanged("IdTrasformazioneDocumenti");
                }
            }
        }
        #endregion
    }
    #endregion

    #region "Tabella Link Chiusura Documenti"
    /// <summary>
    /// Holds four ints that tie a document relation info to a document, one of its rows and the row
    /// being processed. All start at 0 and use the same notify-on-change setters as the detail row.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class LinkChiusuraDocumenti : AbstractTempTableItem
    {
        int mIdDocRelationInfo;
        int mIdDoc;
        int mIdRiga;
        int mIdRigaElaborazione;

        #region
        /// <summary>
        /// id DocRelationInfo
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get { return mIdDocRelationInfo; }
            set
            {
                // No check that the relation info id exists; any int is stored.
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }
        /// <summary>
        /// IdDoc
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
        /// <summary>
        /// IdRiga
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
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
        /// Id riga in elaborazione
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione
        {
            get { return mIdRigaElaborazione; }
            set
            {
                // IdRigaElaborazione is independent of IdRiga. Setting one never changes the
                // other.
                if (mIdRigaElaborazione != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaElaborazione");
                    mIdRigaElaborazione = value;
                    RaiseNotifyPropertyChanged("IdRigaElaborazione");
                }
            }
        }
        #endregion
    }
    #endregion

    #region "Format Info Documenti"
    /// <summary>
    /// Unlike the row classes this type has no base class, and its auto-properties raise no
    /// notifications. Its only constructor takes all three values, but data-contract
    /// deserialization does not run constructors, so deserialized instances get their values only
    /// from the payload.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FormatInfoDocumenti
    {
        /// <summary>
        /// Stores the arguments as given, with no null checks, so a null FormatInfo passes straight
        /// into the property.
        /// </summary>
        public FormatInfoDocumenti(int idDocRelationInfo, FormatInfo formatInfoValuta, FormatInfo formatInfoValoreUnitario)
        {
            this.IdDocRelationInfo = idDocRelationInfo;
            this.FormatInfoValuta = formatInfoValuta;
            this.FormatInfoValoreUnitario = formatInfoValoreUnitario;
        }

        /// <summary>
        /// The setters are public, so the values can change after construction, and nothing is
        /// notified when they do.
        /// </summary>
        [DataMember]
        public int IdDocRelationInfo
        {
            get;
            set;
        }
        [DataMember]
        public FormatInfo FormatInfoValuta
        {
            get;
            set;
        }
        [DataMember]
        public FormatInfo FormatInfoValoreUnitario
        {
            get;
            set;
        }
    }
    #endregion

    #region "Criterio Trasformazione Info"
    /// <summary>
    /// The constructor fills only the criterion, the target type and the target property name. The
    /// five flags below stay false until a caller sets them.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CriterioTrasformazioneInfo
    {
        /// <summary>
        /// The criterion arrives as a raw int and is stored unchanged. The target property name is
        /// kept as a string with no check that such a property exists.
        /// </summary>
        public CriterioTrasformazioneInfo(int criterioTrasformazione, TipologiaDocumento tipoDocumentoDestinazione, string proprietaDocumentoDestinazione)
        {
            this.Criterio = criterioTrasformazione;
            this.TipoDocumentoDestinazione = tipoDocumentoDestinazione;
            this.ProprietaDocumentoDestinazione = proprietaDocumentoDestinazione;
        }

        [DataMember]
        public int Criterio
        {
            get;
            set;
        }
        [DataMember]
        public TipologiaDocumento TipoDocumentoDestinazione
        {
            get;
            set;
        }
        [DataMember]
        public string ProprietaDocumentoDestinazione
        {
            get;
            set;
        }
        /// <summary>
        /// NumeraDocumento, RegistraDocumento, RegistraMagazzino, StampaDocumento and
        /// StampaSchedaTrasporto are independent flags. This class applies no ordering or
        /// dependency between them.
        /// </summary>
        [DataMember]
        public bool NumeraDocumento
        {
            get;
            set;
        }
        [DataMember]
        public bool RegistraDocumento
        {
            get;
            set;
        }
        [DataMember]
        public bool RegistraMagazzino
        {
            get;
            set;
        }
        [DataMember]
        public bool StampaDocumento
        {
            get;
            set;
        }
        [DataMember]
        public bool StampaSchedaTrasporto
        {
            get;
            set;
        }
    }
    #endregion

    #region "Elenco Documenti da Stampare"
    /// <summary>
    /// Pairs a document id with its type. Neither value is validated, and the setters stay public
    /// after construction.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ElencoDocumentiDaStampare
    {
        public ElencoDocumentiDaStampare(int idDoc, TipologiaDocumento tipoDocumento)
        {
            this.IdDoc = idDoc;
            this.TipoDocumento = tipoDocumento;
        }

        [DataMember]
        public int IdDoc
        {
            get;
            set;
        }
        [DataMember]
        public TipologiaDocumento TipoDocumento
        {
            get;
            set;
        }
    }
    #endregion

    #region "Prodotti Clienti Fornitori"
    /// <summary>
    /// Specialises ProdottiClientiFornitoriEntity by overriding TipoAnagrafica with a getter only.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottiClientiEntity : ProdottiClientiFornitoriEntity
    {
        /// <summary>
        /// The override's getter ignores any stored state, so every instance of this class reports
        /// Cliente.
        /// </summary>
        [DataMember]
        public override TipoAnagrafica TipoAnagrafica
        {
            get
            {
                // Inside a property named after its own type, TipoAnagrafica.Cliente resolves to
                // the enum member and not to a recursive read of this property, following the C#
                // rule for a member named like its type.
                return TipoAnagrafica.Cliente;
            }
        }
    }
    #endregion
}
