/*
 * Holds one detail row as a serializable entity whose properties map to named columns of a
 * temporary-table item, through the AbstractTempTableItem base class. Each public property wraps a
 * private field. Its setter compares the incoming value with the stored one and, only when they
 * differ, calls RaiseNotifyPropertyChanging, assigns the field, then calls
 * RaiseNotifyPropertyChanged, so listeners see the old value first and the new value after. The
 * one computed member, IsDettaglioFittizio, reads the dimension properties on every call. It
 * reports whether every lot, serial, variant, coordinate and order-code value is empty or zero.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Only members marked DataMember are serialized by DataContractSerializer, so
    /// IsDettaglioFittizio is not sent and is recomputed on the receiving side. The Namespace value
    /// is part of the serialized contract, and both ends must use the same value or deserialization
    /// fails to match the type.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaPropostaAnalisiFabbisogniDettaglio : AbstractTempTableItem
    {

        #region Membri privati

        /// <summary>
        /// Backing fields start at the CLR defaults: 0 for ints, null for strings, false for bools,
        /// 0m for decimals, and the zero value for the enum. In this class they are written only by
        /// their own property setters, so assigning a field directly would skip both change
        /// notifications. A freshly constructed instance therefore reports IsDettaglioFittizio as
        /// true.
        /// </summary>
        private int mIdProposta;
        private int mNrDistinta;
        private int mLivello;
        private int mSequenza;
        /// <summary>
        /// Holds the enum's zero value until a setter runs. No code here keeps it consistent with
        /// mIdDoc or mIdRiga.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        private int mIdDoc;
        private int mIdRiga;
        private int mNrDettaglio;
        private int mNrDettaglioMov;
        /// <summary>
        /// The linked-document group mirrors the type, document, row and detail fields above.
        /// Nothing in this class fills one group from the other.
        /// </summary>
        private TipologiaDocumento mTipoDocumentoCollegato;
        private int mIdDocumentoCollegato;
        private int mIdRigaDocumentoCollegata;
        private int mNrDettaglioCollegato;
        private int mNrDettaglioMovCollegato;
        private int mIdLotto;
        /// <summary>
        /// The text lot and its numeric id are stored separately and never synchronized.
        /// IsDettaglioFittizio tests both, so setting only one of them is enough to make the row
        /// count as non-fictitious.
        /// </summary>
        private string mLotto;
        private int mIdMatricola;
        private string mMatricola;
        private int mIdVariante1;
        private int mIdVariante2;
        private int mIdVariante3;
        private int mIdVariante4;
        private int mIdVariante5;
        private string mAttributo;
        private string mCommessa;
        private string mSottoCommessa;
        private int mIdCoordinataX;
        private int mIdCoordinataY;
        private int mIdCoordinataZ;
        private int mIdCoordinataW;
        /// <summary>
        /// The class never derives any of these three decimals from the others and never validates
        /// them. Callers that change one must update the others themselves.
        /// </summary>
        private decimal mQtaDettaglio;
        private decimal mQtaDettaglioBase;
        private decimal mFattoreConversione;
        private int mDettaglioSostituzione;
        private bool mDettaglioFittizioDaImportazione;
        private int mNrDettaglioMovLink;
        private int mNrRigaDettaglioFiltrato;
        private bool mRigaSostituita;
        private bool mImportato;
        private bool mPrecompilato;
        private bool mElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna;

        #endregion


        #region Proprietà pubbliche

        /// <summary>
        /// The column name differs from the property name, so renaming the property leaves the
        /// mapped column unchanged. The notification still carries the property name, not the
        /// column name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdFabbisognoProposta")]
        public int IdProposta
        {
            get
            {
                return mIdProposta;
            }
            // The inequality guard means that assigning the current value raises no notification
            // at all. Changing is raised before the assignment and Changed after it, so a handler
            // reading IdProposta during Changing still gets the old value.
            set
            {
                if (mIdProposta != value)
                {
                    RaiseNotifyPropertyChanging("IdProposta");
                    mIdProposta = value;
                    RaiseNotifyPropertyChanged("IdProposta");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDistinta")]
        public int NrDistinta
        {
            get
            {
                return mNrDistinta;
            }
            set
            {
                if (mNrDistinta != value)
                {
                    RaiseNotifyPropertyChanging("NrDistinta");
                    mNrDistinta = value;
                    RaiseNotifyPropertyChanged("NrDistinta");
                }
            }
        }

        /// <summary>
        /// No range check is applied: zero and negative levels are stored and notified like any
        /// other value.
        /// </summary>
        [DataMember]
        [Column(Name = "Livello")]
        public int Livello
        {
            get
            {
                return mLivello;
            }
            set
            {
                if (mLivello != value)
                {
                    RaiseNotifyPropertyChanging("Livello");
                    mLivello = value;
                    RaiseNotifyPropertyChanged("Livello");
                }
            }
        }

        /// <summary>
        /// Accepted as-is like Livello. The class does not enforce uniqueness or ordering of
        /// sequence numbers across rows.
        /// </summary>
        [DataMember]
        [Column(Name = "Sequenza")]
        public int Sequenza
        {
            get
            {
                return mSequenza;
            }
            set
            {
                if (mSequenza != value)
                {
                    RaiseNotifyPropertyChanging("Sequenza");
                    mSequenza = value;
                    RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            // Enum comparison is by underlying integer, so any integer cast to TipologiaDocumento
            // is accepted here, including one that names no defined member.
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
        /// The document and row identifiers are not consulted by IsDettaglioFittizio. A row can
        /// point at a real document and still be reported as fictitious.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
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

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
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

        [DataMember]
        [Column(Name = "NrDettaglio")]
        public int NrDettaglio
        {
            get
            {
                return mNrDettaglio;
            }
            set
            {
                if (mNrDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglio");
                    mNrDettaglio = value;
                    RaiseNotifyPropertyChanged("NrDettaglio");
                }
            }
        }

        /// <summary>
        /// The detail number and its movement counterpart are independent ints. No code here links
        /// NrDettaglioMov to NrDettaglioMovLink or NrDettaglioMovCollegato.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMov")]
        public int NrDettaglioMov
        {
            get
            {
                return mNrDettaglioMov;
            }
            set
            {
                if (mNrDettaglioMov != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMov");
                    mNrDettaglioMov = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMov");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoDocumentoCollegato")]
        public TipologiaDocumento TipoDocumentoCollegato
        {
            get
            {
                return mTipoDocumentoCollegato;
            }
            // Same guard and notification order as TipoDocumento, applied to the linked document
            // type.
            set
            {
                if (mTipoDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
                    mTipoDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDocumentoCollegato")]
        public int IdDocumentoCollegato
        {
            get
            {
                return mIdDocumentoCollegato;
            }
            set
            {
                if (mIdDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoCollegato");
                    mIdDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("IdDocumentoCollegato");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRigaDocumentoCollegata")]
        public int IdRigaDocumentoCollegata
        {
            get
            {
                return mIdRigaDocumentoCollegata;
            }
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

        [DataMember]
        [Column(Name = "NrDettaglioCollegato")]
        public int NrDettaglioCollegato
        {
            get
            {
                return mNrDettaglioCollegato;
            }
            set
            {
                if (mNrDettaglioCollegato != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioCollegato");
                    mNrDettaglioCollegato = value;
                    RaiseNotifyPropertyChanged("NrDettaglioCollegato");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDettaglioMovCollegato")]
        public int NrDettaglioMovCollegato
        {
            get
            {
                return mNrDettaglioMovCollegato;
            }
            set
            {
                if (mNrDettaglioMovCollegato != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovCollegato");
                    mNrDettaglioMovCollegato = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovCollegato");
                }
            }
        }

        /// <summary>
        /// Zero is the value IsDettaglioFittizio treats as no lot. Any nonzero id, negative ones
        /// included, counts as a lot being present.
        /// </summary>
        [DataMember]
        [Column(Name = "IdLotto")]
        public int IdLotto
        {
            get
            {
                return mIdLotto;
            }
            set
            {
                if (mIdLotto != value)
                {
                    RaiseNotifyPropertyChanging("IdLotto");
                    mIdLotto = value;
                    RaiseNotifyPropertyChanged("IdLotto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Lotto")]
        public string Lotto
        {
            get
            {
                return mLotto;
            }
            // String inequality here compares values ordinally, so null and an empty string
            // differ. Switching between them raises notifications even though IsDettaglioFittizio
            // treats both as blank.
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
        /// Like IdLotto, any nonzero value makes IsDettaglioFittizio false.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola
        {
            get
            {
                return mIdMatricola;
            }
            set
            {
                if (mIdMatricola != value)
                {
                    RaiseNotifyPropertyChanging("IdMatricola");
                    mIdMatricola = value;
                    RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
        }

        [DataMember]
        [Column(Name = "Matricola")]
        public string Matricola
        {
            get
            {
                return mMatricola;
            }
            set
            {
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    RaiseNotifyPropertyChanged("Matricola");
                }
            }
        }

        /// <summary>
        /// The five variant ids are stored independently. All five must be zero for the row to be
        /// considered fictitious, so a single variant, such as IdVariante3 = 4, is enough to make
        /// it real.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVariante1")]
        public int IdVariante1
        {
            get
            {
                return mIdVariante1;
            }
            set
            {
                if (mIdVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante1");
                    mIdVariante1 = value;
                    RaiseNotifyPropertyChanged("IdVariante1");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante2")]
        public int IdVariante2
        {
            get
            {
                return mIdVariante2;
            }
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

        [DataMember]
        [Column(Name = "IdVariante3")]
        public int IdVariante3
        {
            get
            {
                return mIdVariante3;
            }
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

        [DataMember]
        [Column(Name = "IdVariante4")]
        public int IdVariante4
        {
            get
            {
                return mIdVariante4;
            }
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

        [DataMember]
        [Column(Name = "IdVariante5")]
        public int IdVariante5
        {
            get
            {
                return mIdVariante5;
            }
            set
            {
                if (mIdVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante5");
                    mIdVariante5 = value;
                    RaiseNotifyPropertyChanged("IdVariante5");
                }
            }
        }

        /// <summary>
        /// Blank means null, empty or whitespace only. An Attributo of three spaces still counts as
        /// absent for IsDettaglioFittizio, yet it is stored and notified as a distinct value from
        /// null.
        /// </summary>
        [DataMember]
        [Column(Name = "Attributo")]
        public string Attributo
        {
            get
            {
                return mAttributo;
            }
            set
            {
                if (mAttributo != value)
                {
                    RaiseNotifyPropertyChanging("Attributo");
                    mAttributo = value;
                    RaiseNotifyPropertyChanged("Attributo");
                }
            }
        }

        /// <summary>
        /// Mapped to the CodCommessa column while the property and its notification use the name
        /// Commessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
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
        /// Mapped to CodSottoCommessa. No code checks that a SottoCommessa is only set together
        /// with a Commessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get
            {
                return mSottoCommessa;
            }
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
        /// The four coordinate ids are independent and each must be zero for IsDettaglioFittizio to
        /// return true.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCoordinataX")]
        public int IdCoordinataX
        {
            get
            {
                return mIdCoordinataX;
            }
            set
            {
                if (mIdCoordinataX != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataX");
                    mIdCoordinataX = value;
                    RaiseNotifyPropertyChanged("IdCoordinataX");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCoordinataY")]
        public int IdCoordinataY
        {
            get
            {
                return mIdCoordinataY;
            }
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

        [DataMember]
        [Column(Name = "IdCoordinataZ")]
        public int IdCoordinataZ
        {
            get
            {
                return mIdCoordinataZ;
            }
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

        [DataMember]
        [Column(Name = "IdCoordinataW")]
        public int IdCoordinataW
        {
            get
            {
                return mIdCoordinataW;
            }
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

        [DataMember]
        [Column(Name = "QtaDettaglio")]
        public decimal QtaDettaglio
        {
            get
            {
                return mQtaDettaglio;
            }
            // Decimal equality ignores scale, so with 1.0m stored, assigning 1.00m compares equal.
            // No notification fires and the stored scale stays 1.0m.
            set
            {
                if (mQtaDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("QtaDettaglio");
                    mQtaDettaglio = value;
                    RaiseNotifyPropertyChanged("QtaDettaglio");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaDettaglioBase")]
        public decimal QtaDettaglioBase
        {
            get
            {
                return mQtaDettaglioBase;
            }
            set
            {
                if (mQtaDettaglioBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaDettaglioBase");
                    mQtaDettaglioBase = value;
                    RaiseNotifyPropertyChanged("QtaDettaglioBase");
                }
            }
        }
        
        /// <summary>
        /// Zero is accepted and stored. Nothing in this class divides by it or multiplies with it.
        /// </summary>
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get
            {
                return mFattoreConversione;
            }
            set
            {
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        /// <summary>
        /// An int, while RigaSostituita is a bool. No code here keeps the two consistent.
        /// </summary>
        [DataMember]
        [Column(Name = "DettaglioSostituzione")]
        public int DettaglioSostituzione
        {
            get
            {
                return mDettaglioSostituzione;
            }
            set
            {
                if (mDettaglioSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioSostituzione");
                    mDettaglioSostituzione = value;
                    RaiseNotifyPropertyChanged("DettaglioSostituzione");
                }
            }
        }

        /// <summary>
        /// A stored flag that IsDettaglioFittizio never reads. The flag and the computed property
        /// can disagree, for example when this flag is true but a lot is set.
        /// </summary>
        [DataMember]
        [Column(Name = "DettaglioFittizioDaImportazione")]
        public bool DettaglioFittizioDaImportazione
        {
            get
            {
                return mDettaglioFittizioDaImportazione;
            }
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

        [DataMember]
        [Column(Name = "NrDettaglioMovLink")]
        public int NrDettaglioMovLink
        {
            get
            {
                return mNrDettaglioMovLink;
            }
            set
            {
                if (mNrDettaglioMovLink != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovLink");
                    mNrDettaglioMovLink = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovLink");
                }
            }
        }

        /// <summary>
        /// Stored and notified like the other detail numbers, with no validation.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRigaDettaglioFiltrato")]
        public int NrRigaDettaglioFiltrato
        {
            get
            {
                return mNrRigaDettaglioFiltrato;
            }
            set
            {
                if (mNrRigaDettaglioFiltrato != value)
                {
                    RaiseNotifyPropertyChanging("NrRigaDettaglioFiltrato");
                    mNrRigaDettaglioFiltrato = value;
                    RaiseNotifyPropertyChanged("NrRigaDettaglioFiltrato");
                }
            }
        }

        [DataMember]
        [Column(Name = "RigaSostituita")]
        public bool RigaSostituita
        {
            get
            {
                return mRigaSostituita;
            }
            // Bool flags notify only when the value actually flips. Setting true twice raises the
            // pair of notifications once.
            set
            {
                if (mRigaSostituita != value)
                {
                    RaiseNotifyPropertyChanging("RigaSostituita");
                    mRigaSostituita = value;
                    RaiseNotifyPropertyChanged("RigaSostituita");
                }
            }
        }

        [DataMember]
        [Column(Name = "Importato")]
        public bool Importato
        {
            get
            {
                return mImportato;
            }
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

        [DataMember]
        [Column(Name = "Precompilato")]
        public bool Precompilato
        {
            get
            {
                return mPrecompilato;
            }
            // Independent of Importato. Both, one or neither may be set.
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

        [DataMember]
        [Column(Name = "ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna")]
        public bool ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna
        {
            get
            {
                return mElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna;
            }
            set
            {
                if (mElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna != value)
                {
                    // These string literals are not checked against the property name by the
                    // compiler, so a rename must update both calls. Otherwise listeners receive a
                    // name that matches no property.
                    RaiseNotifyPropertyChanging("ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna");
                    mElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna = value;
                    RaiseNotifyPropertyChanged("ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna");
                }
            }
        }

        /// <summary>
        /// Has no setter, DataMember or Column, so it is not serialized or mapped. It raises no
        /// notification of its own when its inputs change, so bound consumers must re-read it after
        /// any of those properties change.
        /// </summary>
        public bool IsDettaglioFittizio
        {
            get
            {
                // The checks cover the eleven integer ids and the five strings. Quantities,
                // document ids and all bool flags are ignored. For example, all ids at 0 with
                // Lotto "  " and the other strings null gives true, while the same row with
                // IdCoordinataY = 2 gives false.
                if (IdLotto == 0
                    && IdMatricola == 0
                    && IdCoordinataW == 0
                    && IdCoordinataX == 0
                    && IdCoordinataY == 0
                    && IdCoordinataZ == 0
                    && IdVariante1 == 0
                    && IdVariante2 == 0
                    && IdVariante3 == 0
                    && IdVariante4 == 0
                    && IdVariante5 == 0
                    && string.IsNullOrWhiteSpace(Lotto)
                    && string.IsNullOrWhiteSpace(Matricola)
                    && string.IsNullOrWhiteSpace(Attributo)
                    && string.IsNullOrWhiteSpace(Commessa)
                    && string.IsNullOrWhiteSpace(SottoCommessa)
                    )
                {
                    // Reached only when every dimension is zero or blank. The && chain stops at
                    // the first populated value, which does not change the result because each
                    // check only reads a property.
                    return true;
                }

                // At least one id is nonzero or one string has visible characters.
                return false;
            }
        }

        #endregion
    }
}
