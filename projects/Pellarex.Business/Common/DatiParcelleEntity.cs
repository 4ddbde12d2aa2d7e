/*
 * Holds the header figures of one parcella together with its Righe, as a data-contract entity
 * whose properties map to named columns and raise a changing and a changed notification around
 * each real change. Most amount fields come in pairs, one plain and one with a VB suffix.
 * CalcolaTotaliDocumento derives ImportoDaPagare and ImportoNetto from figures already set on the
 * entity and fills their VB pair through a Cambio. AggiornaImportiTestaParcella rebuilds
 * Imponibile, NonImponibile and SpeseAnticipate from the rows. Neither method recomputes what the
 * other writes, so the caller decides when each one runs, and Clone hands the copying to
 * EntityMapper.
 */
using Pellarex.EstroAF;
using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;


namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public partial class DatiParcelle : AbstractUpdatableEntity, ICloneable
    {
        /// <summary>
        /// Backing fields for the properties below. Code inside the class that assigns a field
        /// directly skips the changing and changed notifications that the matching property raises.
        /// </summary>
        private int mIdParcella;
        private int mIdPrimaNota;
        private int mIdAnagrafica;
        /// <summary>
        /// The string fields are compared with != in their setters, which in C# compares string
        /// contents. Assigning an equal string held in a different instance therefore raises
        /// nothing.
        /// </summary>
        private string mCausale;
        private string mScaglione;
        private decimal mImponibile;
        private decimal mSpeseAnticipate;
        private decimal mNonImponibile;
        private decimal mRivalsa;
        private decimal mCassa;
        private decimal mBolli;
        private decimal mImposta;
        private decimal mTotaleDocumento;
        private string mCodiceIvaRivalsa;
        private string mCodiceIvaCassa;
        /// <summary>
        /// These flags only carry state. Neither CalcolaTotaliDocumento nor
        /// AggiornaImportiTestaParcella reads them, so changing one does not alter any amount this
        /// class computes.
        /// </summary>
        private bool mImponibileSoggettoRitenutaAcconto;
        private bool mNonImponibileSoggettoRitenutaAcconto;
        private bool mRivalsaSoggettaRitenutaAcconto;
        private bool mBolliSoggettiRitenutaAcconto;
        private bool mImponibileSoggettoInps;
        private bool mNonImponibileSoggettoInps;
        private bool mCassaSoggIva;
        private bool mBolliSoggettiInps;
        /// <summary>
        /// The compensation and contribution amounts are set from outside this class.
        /// CalcolaTotaliDocumento reads only CompensoLordo, Ritenuta and the percipiente shares
        /// among them.
        /// </summary>
        private decimal mCompensoLordo;
        private decimal mCompensoNonSoggettoRitenutaAcconto;
        private decimal mCompensoSoggettoRitenutaAcconto;
        private decimal mRitenuta;
        private decimal mImponibileContributo;
        private decimal mContributoInps;
        private decimal mContributoAzienda;
        private decimal mContributoInpsPercipiente;
        /// <summary>
        /// Stored and notified like the others, but no method in this class checks it:
        /// CalcolaTotaliDocumento overwrites its two results whatever this flag holds.
        /// </summary>
        private bool mCalcoliManuali;
        private decimal mImportoDaPagare;
        /// <summary>
        /// VB counterparts of the plain amounts. Only mImportoDaPagareVB is written by this class,
        /// through CalcolaTotaliDocumento. The rest keep whatever value the caller gives them.
        /// </summary>
        private decimal mImponibileVB;
        private decimal mSpeseAnticipateVB;
        private decimal mNonImponibileVB;
        private decimal mRivalsaVB;
        private decimal mCassaVB;
        private decimal mBolliVB;
        private decimal mImpostaVB;
        private decimal mTotaleDocumentoVB;
        private decimal mCompensoLordoVB;
        private decimal mCompensoNonSoggettoRitenutaAccontoVB;
        private decimal mCompensoSoggettoRitenutaAccontoVB;
        private decimal mRitenutaVB;
        private decimal mImponibileContributoVB;
        private decimal mContributoInpsVB;
        private decimal mContributoAziendaVB;
        private decimal mContributoInpsPercipienteVB;
        private decimal mImportoDaPagareVB;
        /// <summary>
        /// INAIL-related code, taxable base and contribution split. Of this group, only the
        /// percipiente share enters CalcolaTotaliDocumento.
        /// </summary>
        private string mCodiceScaglioneInail;
        private decimal mImponibileContributoInail;
        private decimal mImponibileContributoInailVB;
        private decimal mContributoInail;
        private decimal mContributoInailVB;
        private decimal mContributoInailAzienda;
        private decimal mContributoInailAziendaVB;
        private decimal mContributoInailPercipiente;
        private decimal mContributoInailPercipienteVB;
        /// <summary>
        /// Enasarco-related amounts and flags. Of this group, only mEnasarcoPercipienti is
        /// subtracted in CalcolaTotaliDocumento.
        /// </summary>
        private decimal mContributoEnasarcoTotale;
        private decimal mContributoEnasarcoTotaleVB;
        private string mCodiceCompensi;
        private string mContoCassaAlbo;
        private bool mImponibileSoggettoEnasarco;
        private bool mNonImponibileSoggettoEnasarco;
        private bool mRivalsaSoggettaEnasarco;
        private bool mBolliSoggettoEnasarco;
        private decimal mEnasarcoAzienda;
        private decimal mEnasarcoAziendaVB;
        private decimal mEnasarcoPercipienti;
        private decimal mEnasarcoPercipientiVB;
        private decimal mCompensoNonSoggettoEnasarco;
        private decimal mCompensoSoggettoEnasarco;
        private decimal mPercentualeEnasarco;
        private int mIdRigaContabile;
        /// <summary>
        /// Type and id of the document the parcella is tied to. Nothing in this class reads them.
        /// </summary>
        private Enum.TipologiaDocumento mTipoDocumento;
        private int mIdDocumento;
        private string mCodTipologiaReddituale;
        /// <summary>
        /// Rows of the parcella. AggiornaImportiTestaParcella reads them to rebuild three header
        /// amounts.
        /// </summary>
        private ObservableList<RigaParcellaEntity> mRighe;

        /// <summary>
        /// Starts every instance with an empty row list. Because of this,
        /// AggiornaImportiTestaParcella works on a fresh entity and simply yields zeros.
        /// </summary>
        public DatiParcelle()
            : base()
        {
            // This goes through the Righe setter, not the field. Since mRighe is still null, the
            // setter sees a difference and raises the Righe changing and changed notifications
            // during construction.
            this.Righe = new ObservableList<RigaParcellaEntity>();
        }


        /// <summary>
        /// Every property below follows this setter shape. It compares with the backing field and
        /// returns quietly when the value is equal. Otherwise it raises
        /// RaiseNotifyPropertyChanging, stores the value, then raises RaiseNotifyPropertyChanged,
        /// always with the property name as a string literal. Renaming a property without renaming
        /// its literal leaves listeners that match on the name out of step.
        /// </summary>
        [DataMember]
        [Column(Name = @"IdParcella")]
        public int IdParcella { get { return this.mIdParcella; } set { if (this.mIdParcella != value) { this.RaiseNotifyPropertyChanging(@"IdParcella"); this.mIdParcella = value; this.RaiseNotifyPropertyChanged(@"IdParcella"); } } }

        [DataMember]
        [Column(Name = @"IdPrimaNota")]
        public int IdPrimaNota { get { return this.mIdPrimaNota; } set { if (this.mIdPrimaNota != value) { this.RaiseNotifyPropertyChanging(@"IdPrimaNota"); this.mIdPrimaNota = value; this.RaiseNotifyPropertyChanged(@"IdPrimaNota"); } } }

        [DataMember]
        [Column(Name = @"IdAnagrafica")]
        public int IdAnagrafica { get { return this.mIdAnagrafica; } set { if (this.mIdAnagrafica != value) { this.RaiseNotifyPropertyChanging(@"IdAnagrafica"); this.mIdAnagrafica = value; this.RaiseNotifyPropertyChanged(@"IdAnagrafica"); } } }

        /// <summary>
        /// Marked Required, and mapped to the column CodCausale rather than a column named after
        /// the property. Anything working by column name must use CodCausale.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = @"CodCausale")]
        public string Causale { get { return this.mCausale; } set { if (this.mCausale != value) { this.RaiseNotifyPropertyChanging(@"Causale"); this.mCausale = value; this.RaiseNotifyPropertyChanged(@"Causale"); } } }

        [DataMember]
        [Column(Name = @"CodScaglione")]
        public string Scaglione { get { return this.mScaglione; } set { if (this.mScaglione != value) { this.RaiseNotifyPropertyChanging(@"Scaglione"); this.mScaglione = value; this.RaiseNotifyPropertyChanged(@"Scaglione"); } } }

        /// <summary>
        /// AggiornaImportiTestaParcella overwrites this with the sum of the Competenza rows. A
        /// value set by hand survives only until the next call.
        /// </summary>
        [DataMember]
        [Column(Name = @"Imponibile")]
        public decimal Imponibile { get { return this.mImponibile; } set { if (this.mImponibile != value) { this.RaiseNotifyPropertyChanging(@"Imponibile"); this.mImponibile = value; this.RaiseNotifyPropertyChanged(@"Imponibile"); } } }

        /// <summary>
        /// Mapped to the column SpAnticipate. AggiornaImportiTestaParcella overwrites it with the
        /// sum of the SpeseAnticipate rows.
        /// </summary>
        [DataMember]
        [Column(Name = @"SpAnticipate")]
        public decimal SpeseAnticipate { get { return this.mSpeseAnticipate; } set { if (this.mSpeseAnticipate != value) { this.RaiseNotifyPropertyChanging(@"SpeseAnticipate"); this.mSpeseAnticipate = value; this.RaiseNotifyPropertyChanged(@"SpeseAnticipate"); } } }

        /// <summary>
        /// AggiornaImportiTestaParcella overwrites it with the sum of the NonImponibile rows.
        /// </summary>
        [DataMember]
        [Column(Name = @"NonImponibile")]
        public decimal NonImponibile { get { return this.mNonImponibile; } set { if (this.mNonImponibile != value) { this.RaiseNotifyPropertyChanging(@"NonImponibile"); this.mNonImponibile = value; this.RaiseNotifyPropertyChanged(@"NonImponibile"); } } }

        [DataMember]
        [Column(Name = @"Rivalsa")]
        public decimal Rivalsa { get { return this.mRivalsa; } set { if (this.mRivalsa != value) { this.RaiseNotifyPropertyChanging(@"Rivalsa"); this.mRivalsa = value; this.RaiseNotifyPropertyChanged(@"Rivalsa"); } } }

        [DataMember]
        [Column(Name = @"Cassa")]
        public decimal Cassa { get { return this.mCassa; } set { if (this.mCassa != value) { this.RaiseNotifyPropertyChanging(@"Cassa"); this.mCassa = value; this.RaiseNotifyPropertyChanged(@"Cassa"); } } }

        [DataMember]
        [Column(Name = @"Bolli")]
        public decimal Bolli { get { return this.mBolli; } set { if (this.mBolli != value) { this.RaiseNotifyPropertyChanging(@"Bolli"); this.mBolli = value; this.RaiseNotifyPropertyChanged(@"Bolli"); } } }

        /// <summary>
        /// Added to CompensoLordo when CalcolaTotaliDocumento builds ImportoNetto. This class does
        /// not derive it from the rows or from any rate.
        /// </summary>
        [DataMember]
        [Column(Name = @"Imposta")]
        public decimal Imposta { get { return this.mImposta; } set { if (this.mImposta != value) { this.RaiseNotifyPropertyChanging(@"Imposta"); this.mImposta = value; this.RaiseNotifyPropertyChanged(@"Imposta"); } } }

        /// <summary>
        /// The starting figure of ImportoDaPagare. Nothing in this class computes it, so it must
        /// already hold the right total before CalcolaTotaliDocumento runs.
        /// </summary>
        [DataMember]
        [Column(Name = @"TotaleDocumento")]
        public decimal TotaleDocumento { get { return this.mTotaleDocumento; } set { if (this.mTotaleDocumento != value) { this.RaiseNotifyPropertyChanging(@"TotaleDocumento"); this.mTotaleDocumento = value; this.RaiseNotifyPropertyChanged(@"TotaleDocumento"); } } }

        [DataMember]
        [Column(Name = @"CodIvaRivalsa")]
        public string CodiceIvaRivalsa { get { return this.mCodiceIvaRivalsa; } set { if (this.mCodiceIvaRivalsa != value) { this.RaiseNotifyPropertyChanging(@"CodiceIvaRivalsa"); this.mCodiceIvaRivalsa = value; this.RaiseNotifyPropertyChanged(@"CodiceIvaRivalsa"); } } }

        [DataMember]
        [Column(Name = @"CodIvaCassa")]
        public string CodiceIvaCassa { get { return this.mCodiceIvaCassa; } set { if (this.mCodiceIvaCassa != value) { this.RaiseNotifyPropertyChanging(@"CodiceIvaCassa"); this.mCodiceIvaCassa = value; this.RaiseNotifyPropertyChanged(@"CodiceIvaCassa"); } } }

        [DataMember]
        [Column(Name = @"ImponibileSoggRa")]
        public bool ImponibileSoggettoRitenutaAcconto { get { return this.mImponibileSoggettoRitenutaAcconto; } set { if (this.mImponibileSoggettoRitenutaAcconto != value) { this.RaiseNotifyPropertyChanging(@"ImponibileSoggettoRitenutaAcconto"); this.mImponibileSoggettoRitenutaAcconto = value; this.RaiseNotifyPropertyChanged(@"ImponibileSoggettoRitenutaAcconto"); } } }

        [DataMember]
        [Column(Name = @"NonImponibileSoggRa")]
        public bool NonImponibileSoggettoRitenutaAcconto { get { return this.mNonImponibileSoggettoRitenutaAcconto; } set { if (this.mNonImponibileSoggettoRitenutaAcconto != value) { this.RaiseNotifyPropertyChanging(@"NonImponibileSoggettoRitenutaAcconto"); this.mNonImponibileSoggettoRitenutaAcconto = value; this.RaiseNotifyPropertyChanged(@"NonImponibileSoggettoRitenutaAcconto"); } } }

        [DataMember]
        [Column(Name = @"RivalsaSoggRa")]
        public bool RivalsaSoggettaRitenutaAcconto { get { return this.mRivalsaSoggettaRitenutaAcconto; } set { if (this.mRivalsaSoggettaRitenutaAcconto != value) { this.RaiseNotifyPropertyChanging(@"RivalsaSoggettaRitenutaAcconto"); this.mRivalsaSoggettaRitenutaAcconto = value; this.RaiseNotifyPropertyChanged(@"RivalsaSoggettaRitenutaAcconto"); } } }

        [DataMember]
        [Column(Name = @"BolliSoggRa")]
        public bool BolliSoggettiRitenutaAcconto { get { return this.mBolliSoggettiRitenutaAcconto; } set { if (this.mBolliSoggettiRitenutaAcconto != value) { this.RaiseNotifyPropertyChanging(@"BolliSoggettiRitenutaAcconto"); this.mBolliSoggettiRitenutaAcconto = value; this.RaiseNotifyPropertyChanged(@"BolliSoggettiRitenutaAcconto"); } } }

        [DataMember]
        [Column(Name = @"ImponibileSoggInps")]
        public bool ImponibileSoggettoInps { get { return this.mImponibileSoggettoInps; } set { if (this.mImponibileSoggettoInps != value) { this.RaiseNotifyPropertyChanging(@"ImponibileSoggettoInps"); this.mImponibileSoggettoInps = value; this.RaiseNotifyPropertyChanged(@"ImponibileSoggettoInps"); } } }

        [DataMember]
        [Column(Name = @"NonImponibileSoggInps")]
        public bool NonImponibileSoggettoInps { get { return this.mNonImponibileSoggettoInps; } set { if (this.mNonImponibileSoggettoInps != value) { this.RaiseNotifyPropertyChanging(@"NonImponibileSoggettoInps"); this.mNonImponibileSoggettoInps = value; this.RaiseNotifyPropertyChanged(@"NonImponibileSoggettoInps"); } } }

        /// <summary>
        /// Unlike its neighbours, this flag's field, property and column all share the short form
        /// CassaSoggIva.
        /// </summary>
        [DataMember]
        [Column(Name = @"CassaSoggIva")]
        public bool CassaSoggIva { get { return this.mCassaSoggIva; } set { if (this.mCassaSoggIva != value) { this.RaiseNotifyPropertyChanging(@"CassaSoggIva"); this.mCassaSoggIva = value; this.RaiseNotifyPropertyChanged(@"CassaSoggIva"); } } }

        [DataMember]
        [Column(Name = @"BolliSoggInps")]
        public bool BolliSoggettiInps { get { return this.mBolliSoggettiInps; } set { if (this.mBolliSoggettiInps != value) { this.RaiseNotifyPropertyChanging(@"BolliSoggettiInps"); this.mBolliSoggettiInps = value; this.RaiseNotifyPropertyChanged(@"BolliSoggettiInps"); } } }

        /// <summary>
        /// With Imposta, the base of ImportoNetto in CalcolaTotaliDocumento. It is not
        /// cross-checked against Imponibile or the rows.
        /// </summary>
        [DataMember]
        [Column(Name = @"CompensoLordo")]
        public decimal CompensoLordo { get { return this.mCompensoLordo; } set { if (this.mCompensoLordo != value) { this.RaiseNotifyPropertyChanging(@"CompensoLordo"); this.mCompensoLordo = value; this.RaiseNotifyPropertyChanged(@"CompensoLordo"); } } }

        [DataMember]
        [Column(Name = @"CompensoNonSoggRa")]
        public decimal CompensoNonSoggettoRitenutaAcconto { get { return this.mCompensoNonSoggettoRitenutaAcconto; } set { if (this.mCompensoNonSoggettoRitenutaAcconto != value) { this.RaiseNotifyPropertyChanging(@"CompensoNonSoggettoRitenutaAcconto"); this.mCompensoNonSoggettoRitenutaAcconto = value; this.RaiseNotifyPropertyChanged(@"CompensoNonSoggettoRitenutaAcconto"); } } }

        [DataMember]
        [Column(Name = @"CompensoSoggRa")]
        public decimal CompensoSoggettoRitenutaAcconto { get { return this.mCompensoSoggettoRitenutaAcconto; } set { if (this.mCompensoSoggettoRitenutaAcconto != value) { this.RaiseNotifyPropertyChanging(@"CompensoSoggettoRitenutaAcconto"); this.mCompensoSoggettoRitenutaAcconto = value; this.RaiseNotifyPropertyChanged(@"CompensoSoggettoRitenutaAcconto"); } } }

        /// <summary>
        /// Subtracted from both ImportoDaPagare and ImportoNetto, so a change here moves both
        /// results by the same amount.
        /// </summary>
        [DataMember]
        [Column(Name = @"Ritenuta")]
        public decimal Ritenuta { get { return this.mRitenuta; } set { if (this.mRitenuta != value) { this.RaiseNotifyPropertyChanging(@"Ritenuta"); this.mRitenuta = value; this.RaiseNotifyPropertyChanged(@"Ritenuta"); } } }

        [DataMember]
        [Column(Name = @"ImponibileContrib")]
        public decimal ImponibileContributo { get { return this.mImponibileContributo; } set { if (this.mImponibileContributo != value) { this.RaiseNotifyPropertyChanging(@"ImponibileContributo"); this.mImponibileContributo = value; this.RaiseNotifyPropertyChanged(@"ImponibileContributo"); } } }

        /// <summary>
        /// Mapped to the column Contributo. Only the percipiente share below enters the totals;
        /// this amount and ContributoAzienda are not read by either method.
        /// </summary>
        [DataMember]
        [Column(Name = @"Contributo")]
        public decimal ContributoInps { get { return this.mContributoInps; } set { if (this.mContributoInps != value) { this.RaiseNotifyPropertyChanging(@"ContributoInps"); this.mContributoInps = value; this.RaiseNotifyPropertyChanged(@"ContributoInps"); } } }

        [DataMember]
        [Column(Name = @"ContributoAz")]
        public decimal ContributoAzienda { get { return this.mContributoAzienda; } set { if (this.mContributoAzienda != value) { this.RaiseNotifyPropertyChanging(@"ContributoAzienda"); this.mContributoAzienda = value; this.RaiseNotifyPropertyChanged(@"ContributoAzienda"); } } }

        /// <summary>
        /// Mapped to ContributoPerc. It is subtracted from both ImportoDaPagare and ImportoNetto.
        /// </summary>
        [DataMember]
        [Column(Name = @"ContributoPerc")]
        public decimal ContributoInpsPercipiente { get { return this.mContributoInpsPercipiente; } set { if (this.mContributoInpsPercipiente != value) { this.RaiseNotifyPropertyChanging(@"ContributoInpsPercipiente"); this.mContributoInpsPercipiente = value; this.RaiseNotifyPropertyChanged(@"ContributoInpsPercipiente"); } } }

        [DataMember]
        [Column(Name = @"CalcoliManuali")]
        public bool CalcoliManuali { get { return this.mCalcoliManuali; } set { if (this.mCalcoliManuali != value) { this.RaiseNotifyPropertyChanging(@"CalcoliManuali"); this.mCalcoliManuali = value; this.RaiseNotifyPropertyChanged(@"CalcoliManuali"); } } }

        /// <summary>
        /// Rewritten whole by each CalcolaTotaliDocumento call, so a direct assignment lasts only
        /// until the next call.
        /// </summary>
        [DataMember]
        [Column(Name = @"ImportoDaPagare")]
        public decimal ImportoDaPagare { get { return this.mImportoDaPagare; } set { if (this.mImportoDaPagare != value) { this.RaiseNotifyPropertyChanging(@"ImportoDaPagare"); this.mImportoDaPagare = value; this.RaiseNotifyPropertyChanged(@"ImportoDaPagare"); } } }

        /// <summary>
        /// An auto-property, unlike its neighbours. When CalcolaTotaliDocumento rewrites it, no
        /// changing or changed notification is raised, so listeners that rely on those events are
        /// not told.
        /// </summary>
        [DataMember]
        [Column(Name = @"ImportoNetto")]
        public decimal ImportoNetto { get; set; }

        /// <summary>
        /// The VB amounts below are plain stored values. This class never derives them from their
        /// plain counterparts; only ImportoDaPagareVB and ImportoNettoVB are filled, through
        /// Cambio.
        /// </summary>
        [DataMember]
        [Column(Name = @"ImponibileVB")]
        public decimal ImponibileVB { get { return this.mImponibileVB; } set { if (this.mImponibileVB != value) { this.RaiseNotifyPropertyChanging(@"ImponibileVB"); this.mImponibileVB = value; this.RaiseNotifyPropertyChanged(@"ImponibileVB"); } } }

        [DataMember]
        [Column(Name = @"SpAnticipateVB")]
        public decimal SpeseAnticipateVB { get { return this.mSpeseAnticipateVB; } set { if (this.mSpeseAnticipateVB != value) { this.RaiseNotifyPropertyChanging(@"SpeseAnticipateVB"); this.mSpeseAnticipateVB = value; this.RaiseNotifyPropertyChanged(@"SpeseAnticipateVB"); } } }

        [DataMember]
        [Column(Name = @"NonImponibileVB")]
        public decimal NonImponibileVB { get { return this.mNonImponibileVB; } set { if (this.mNonImponibileVB != value) { this.RaiseNotifyPropertyChanging(@"NonImponibileVB"); this.mNonImponibileVB = value; this.RaiseNotifyPropertyChanged(@"NonImponibileVB"); } } }

        [DataMember]
        [Column(Name = @"RivalsaVB")]
        public decimal RivalsaVB { get { return this.mRivalsaVB; } set { if (this.mRivalsaVB != value) { this.RaiseNotifyPropertyChanging(@"RivalsaVB"); this.mRivalsaVB = value; this.RaiseNotifyPropertyChanged(@"RivalsaVB"); } } }

        [DataMember]
        [Column(Name = @"CassaVB")]
        public decimal CassaVB { get { return this.mCassaVB; } set { if (this.mCassaVB != value) { this.RaiseNotifyPropertyChanging(@"CassaVB"); this.mCassaVB = value; this.RaiseNotifyPropertyChanged(@"CassaVB"); } } }

        [DataMember]
        [Column(Name = @"BolliVB")]
        public decimal BolliVB { get { return this.mBolliVB; } set { if (this.mBolliVB != value) { this.RaiseNotifyPropertyChanging(@"BolliVB"); this.mBolliVB = value; this.RaiseNotifyPropertyChanged(@"BolliVB"); } } }

        [DataMember]
        [Column(Name = @"ImpostaVB")]
        public decimal ImpostaVB { get { return this.mImpostaVB; } set { if (this.mImpostaVB != value) { this.RaiseNotifyPropertyChanging(@"ImpostaVB"); this.mImpostaVB = value; this.RaiseNotifyPropertyChanged(@"ImpostaVB"); } } }

        [DataMember]
        [Column(Name = @"TotaleDocumentoVB")]
        public decimal TotaleDocumentoVB { get { return this.mTotaleDocumentoVB; } set { if (this.mTotaleDocumentoVB != value) { this.RaiseNotifyPropertyChanging(@"TotaleDocumentoVB"); this.mTotaleDocumentoVB = value; this.RaiseNotifyPropertyChanged(@"TotaleDocumentoVB"); } } }

        [DataMember]
        [Column(Name = @"CompensoLordoVB")]
        public decimal CompensoLordoVB { get { return this.mCompensoLordoVB; } set { if (this.mCompensoLordoVB != value) { this.RaiseNotifyPropertyChanging(@"CompensoLordoVB"); this.mCompensoLordoVB = value; this.RaiseNotifyPropertyChanged(@"CompensoLordoVB"); } } }

        [DataMember]
        [Column(Name = @"CompensoNonSoggRaVB")]
        public decimal CompensoNonSoggettoRitenutaAccontoVB { get { return this.mCompensoNonSoggettoRitenutaAccontoVB; } set { if (this.mCompensoNonSoggettoRitenutaAccontoVB != value) { this.RaiseNotifyPropertyChanging(@"CompensoNonSoggettoRitenutaAccontoVB"); this.mCompensoNonSoggettoRitenutaAccontoVB = value; this.RaiseNotifyPropertyChanged(@"CompensoNonSoggettoRitenutaAccontoVB"); } } }

        [DataMember]
        [Column(Name = @"CompensoSoggRaVB")]
        public decimal CompensoSoggettoRitenutaAccontoVB { get { return this.mCompensoSoggettoRitenutaAccontoVB; } set { if (this.mCompensoSoggettoRitenutaAccontoVB != value) { this.RaiseNotifyPropertyChanging(@"CompensoSoggettoRitenutaAccontoVB"); this.mCompensoSoggettoRitenutaAccontoVB = value; this.RaiseNotifyPropertyChanged(@"CompensoSoggettoRitenutaAccontoVB"); } } }

        [DataMember]
        [Column(Name = @"RitenutaVB")]
        public decimal RitenutaVB { get { return this.mRitenutaVB; } set { if (this.mRitenutaVB != value) { this.RaiseNotifyPropertyChanging(@"RitenutaVB"); this.mRitenutaVB = value; this.RaiseNotifyPropertyChanged(@"RitenutaVB"); } } }

        [DataMember]
        [Column(Name = @"ImponibileContribVB")]
        public decimal ImponibileContributoVB { get { return this.mImponibileContributoVB; } set { if (this.mImponibileContributoVB != value) { this.RaiseNotifyPropertyChanging(@"ImponibileContributoVB"); this.mImponibileContributoVB = value; this.RaiseNotifyPropertyChanged(@"ImponibileContributoVB"); } } }

        [DataMember]
        [Column(Name = @"ContributoVB")]
        public decimal ContributoInpsVB { get { return this.mContributoInpsVB; } set { if (this.mContributoInpsVB != value) { this.RaiseNotifyPropertyChanging(@"ContributoInpsVB"); this.mContributoInpsVB = value; this.RaiseNotifyPropertyChanged(@"ContributoInpsVB"); } } }

        [DataMember]
        [Column(Name = @"ContributoAzVB")]
        public decimal ContributoAziendaVB { get { return this.mContributoAziendaVB; } set { if (this.mContributoAziendaVB != value) { this.RaiseNotifyPropertyChanging(@"ContributoAziendaVB"); this.mContributoAziendaVB = value; this.RaiseNotifyPropertyChanged(@"ContributoAziendaVB"); } } }

        [DataMember]
        [Column(Name = @"ContributoPercVB")]
        public decimal ContributoInpsPercipienteVB { get { return this.mContributoInpsPercipienteVB; } set { if (this.mContributoInpsPercipienteVB != value) { this.RaiseNotifyPropertyChanging(@"ContributoInpsPercipienteVB"); this.mContributoInpsPercipienteVB = value; this.RaiseNotifyPropertyChanged(@"ContributoInpsPercipienteVB"); } } }

        /// <summary>
        /// Written by CalcolaTotaliDocumento from cambio.ControvaloreVB applied to ImportoDaPagare.
        /// </summary>
        [DataMember]
        [Column(Name = @"ImportoDaPagareVB")]
        public decimal ImportoDaPagareVB { get { return this.mImportoDaPagareVB; } set { if (this.mImportoDaPagareVB != value) { this.RaiseNotifyPropertyChanging(@"ImportoDaPagareVB"); this.mImportoDaPagareVB = value; this.RaiseNotifyPropertyChanged(@"ImportoDaPagareVB"); } } }

        /// <summary>
        /// An auto-property like ImportoNetto, so the value written by CalcolaTotaliDocumento
        /// arrives without change notifications.
        /// </summary>
        [DataMember]
        [Column(Name = @"ImportoNettoVB")]
        public decimal ImportoNettoVB { get; set; }

        [DataMember]
        [Column(Name = @"CodScaglioneInail")]
        public string CodiceScaglioneInail { get { return this.mCodiceScaglioneInail; } set { if (this.mCodiceScaglioneInail != value) { this.RaiseNotifyPropertyChanging(@"CodiceScaglioneInail"); this.mCodiceScaglioneInail = value; this.RaiseNotifyPropertyChanged(@"CodiceScaglioneInail"); } } }

        [DataMember]
        [Column(Name = @"ImponibileContribInail")]
        public decimal ImponibileContributoInail { get { return this.mImponibileContributoInail; } set { if (this.mImponibileContributoInail != value) { this.RaiseNotifyPropertyChanging(@"ImponibileContributoInail"); this.mImponibileContributoInail = value; this.RaiseNotifyPropertyChanged(@"ImponibileContributoInail"); } } }

        [DataMember]
        [Column(Name = @"ImponibileContribInailVB")]
        public decimal ImponibileContributoInailVB { get { return this.mImponibileContributoInailVB; } set { if (this.mImponibileContributoInailVB != value) { this.RaiseNotifyPropertyChanging(@"ImponibileContributoInailVB"); this.mImponibileContributoInailVB = value; this.RaiseNotifyPropertyChanged(@"ImponibileContributoInailVB"); } } }

        [DataMember]
        [Column(Name = @"ContributoInail")]
        public decimal ContributoInail { get { return this.mContributoInail; } set { if (this.mContributoInail != value) { this.RaiseNotifyPropertyChanging(@"ContributoInail"); this.mContributoInail = value; this.RaiseNotifyPropertyChanged(@"ContributoInail"); } } }

        [DataMember]
        [Column(Name = @"ContributoInailVB")]
        public decimal ContributoInailVB { get { return this.mContributoInailVB; } set { if (this.mContributoInailVB != value) { this.RaiseNotifyPropertyChanging(@"ContributoInailVB"); this.mContributoInailVB = value; this.RaiseNotifyPropertyChanged(@"ContributoInailVB"); } } }

        [DataMember]
        [Column(Name = @"ContributoInailAz")]
        public decimal ContributoInailAzienda { get { return this.mContributoInailAzienda; } set { if (this.mContributoInailAzienda != value) { this.RaiseNotifyPropertyChanging(@"ContributoInailAzienda"); this.mContributoInailAzienda = value; this.RaiseNotifyPropertyChanged(@"ContributoInailAzienda"); } } }

        [DataMember]
        [Column(Name = @"ContributoInailAzVB")]
        public decimal ContributoInailAziendaVB { get { return this.mContributoInailAziendaVB; } set { if (this.mContributoInailAziendaVB != value) { this.RaiseNotifyPropertyChanging(@"ContributoInailAziendaVB"); this.mContributoInailAziendaVB = value; this.RaiseNotifyPropertyChanged(@"ContributoInailAziendaVB"); } } }

        /// <summary>
        /// Mapped to ContributoInailPerc. It is subtracted from both results of
        /// CalcolaTotaliDocumento.
        /// </summary>
        [DataMember]
        [Column(Name = @"ContributoInailPerc")]
        public decimal ContributoInailPercipiente { get { return this.mContributoInailPercipiente; } set { if (this.mContributoInailPercipiente != value) { this.RaiseNotifyPropertyChanging(@"ContributoInailPercipiente"); this.mContributoInailPercipiente = value; this.RaiseNotifyPropertyChanged(@"ContributoInailPercipiente"); } } }

        [DataMember]
        [Column(Name = @"ContributoInailPercVB")]
        public decimal ContributoInailPercipienteVB { get { return this.mContributoInailPercipienteVB; } set { if (this.mContributoInailPercipienteVB != value) { this.RaiseNotifyPropertyChanging(@"ContributoInailPercipienteVB"); this.mContributoInailPercipienteVB = value; this.RaiseNotifyPropertyChanged(@"ContributoInailPercipienteVB"); } } }

        /// <summary>
        /// Mapped to the column ContributoEnasarcoPerc despite the property name. The totals
        /// subtract EnasarcoPercipienti, not this amount.
        /// </summary>
        [DataMember]
        [Column(Name = @"ContributoEnasarcoPerc")]
        public decimal ContributoEnasarcoTotale { get { return this.mContributoEnasarcoTotale; } set { if (this.mContributoEnasarcoTotale != value) { this.RaiseNotifyPropertyChanging(@"ContributoEnasarcoTotale"); this.mContributoEnasarcoTotale = value; this.RaiseNotifyPropertyChanged(@"ContributoEnasarcoTotale"); } } }

        [DataMember]
        [Column(Name = @"ContributoEnasarcoPercVB")]
        public decimal ContributoEnasarcoTotaleVB { get { return this.mContributoEnasarcoTotaleVB; } set { if (this.mContributoEnasarcoTotaleVB != value) { this.RaiseNotifyPropertyChanging(@"ContributoEnasarcoTotaleVB"); this.mContributoEnasarcoTotaleVB = value; this.RaiseNotifyPropertyChanged(@"ContributoEnasarcoTotaleVB"); } } }

        /// <summary>
        /// Mapped to CodCompensi. ContoCassaAlbo below likewise maps to CodCassaAlbo, so property
        /// and column names differ for both.
        /// </summary>
        [DataMember]
        [Column(Name = @"CodCompensi")]
        public string CodiceCompensi { get { return this.mCodiceCompensi; } set { if (this.mCodiceCompensi != value) { this.RaiseNotifyPropertyChanging(@"CodiceCompensi"); this.mCodiceCompensi = value; this.RaiseNotifyPropertyChanged(@"CodiceCompensi"); } } }

        [DataMember]
        [Column(Name = @"CodCassaAlbo")]
        public string ContoCassaAlbo { get { return this.mContoCassaAlbo; } set { if (this.mContoCassaAlbo != value) { this.RaiseNotifyPropertyChanging(@"ContoCassaAlbo"); this.mContoCassaAlbo = value; this.RaiseNotifyPropertyChanged(@"ContoCassaAlbo"); } } }

        [DataMember]
        [Column(Name = @"ImponibileSoggEnasarco")]
        public bool ImponibileSoggettoEnasarco { get { return this.mImponibileSoggettoEnasarco; } set { if (this.mImponibileSoggettoEnasarco != value) { this.RaiseNotifyPropertyChanging(@"ImponibileSoggettoEnasarco"); this.mImponibileSoggettoEnasarco = value; this.RaiseNotifyPropertyChanged(@"ImponibileSoggettoEnasarco"); } } }

        [DataMember]
        [Column(Name = @"NonImponibileSoggEnasarco")]
        public bool NonImponibileSoggettoEnasarco { get { return this.mNonImponibileSoggettoEnasarco; } set { if (this.mNonImponibileSoggettoEnasarco != value) { this.RaiseNotifyPropertyChanging(@"NonImponibileSoggettoEnasarco"); this.mNonImponibileSoggettoEnasarco = value; this.RaiseNotifyPropertyChanged(@"NonImponibileSoggettoEnasarco"); } } }

        [DataMember]
        [Column(Name = @"RivalsaSoggEnasarco")]
        public bool RivalsaSoggettaEnasarco { get { return this.mRivalsaSoggettaEnasarco; } set { if (this.mRivalsaSoggettaEnasarco != value) { this.RaiseNotifyPropertyChanging(@"RivalsaSoggettaEnasarco"); this.mRivalsaSoggettaEnasarco = value; this.RaiseNotifyPropertyChanged(@"RivalsaSoggettaEnasarco"); } } }

        [DataMember]
        [Column(Name = @"BolliSoggEnasarco")]
        public bool BolliSoggettoEnasarco { get { return this.mBolliSoggettoEnasarco; } set { if (this.mBolliSoggettoEnasarco != value) { this.RaiseNotifyPropertyChanging(@"BolliSoggettoEnasarco"); this.mBolliSoggettoEnasarco = value; this.RaiseNotifyPropertyChanged(@"BolliSoggettoEnasarco"); } } }

        [DataMember]
        [Column(Name = @"EnasarcoAz")]
        public decimal EnasarcoAzienda { get { return this.mEnasarcoAzienda; } set { if (this.mEnasarcoAzienda != value) { this.RaiseNotifyPropertyChanging(@"EnasarcoAzienda"); this.mEnasarcoAzienda = value; this.RaiseNotifyPropertyChanged(@"EnasarcoAzienda"); } } }

        [DataMember]
        [Column(Name = @"EnasarcoAzVB")]
        public decimal EnasarcoAziendaVB { get { return this.mEnasarcoAziendaVB; } set { if (this.mEnasarcoAziendaVB != value) { this.RaiseNotifyPropertyChanging(@"EnasarcoAziendaVB"); this.mEnasarcoAziendaVB = value; this.RaiseNotifyPropertyChanged(@"EnasarcoAziendaVB"); } } }

        /// <summary>
        /// Mapped to the column EnasarcoPerc. It is subtracted from both ImportoDaPagare and
        /// ImportoNetto.
        /// </summary>
        [DataMember]
        [Column(Name = @"EnasarcoPerc")]
        public decimal EnasarcoPercipienti { get { return this.mEnasarcoPercipienti; } set { if (this.mEnasarcoPercipienti != value) { this.RaiseNotifyPropertyChanging(@"EnasarcoPercipienti"); this.mEnasarcoPercipienti = value; this.RaiseNotifyPropertyChanged(@"EnasarcoPercipienti"); } } }

        [DataMember]
        [Column(Name = @"EnasarcoPercVB")]
        public decimal EnasarcoPercipientiVB { get { return this.mEnasarcoPercipientiVB; } set { if (this.mEnasarcoPercipientiVB != value) { this.RaiseNotifyPropertyChanging(@"EnasarcoPercipientiVB"); this.mEnasarcoPercipientiVB = value; this.RaiseNotifyPropertyChanged(@"EnasarcoPercipientiVB"); } } }

        [DataMember]
        [Column(Name = @"CompensoNonSoggEnasarco")]
        public decimal CompensoNonSoggettoEnasarco { get { return this.mCompensoNonSoggettoEnasarco; } set { if (this.mCompensoNonSoggettoEnasarco != value) { this.RaiseNotifyPropertyChanging(@"CompensoNonSoggettoEnasarco"); this.mCompensoNonSoggettoEnasarco = value; this.RaiseNotifyPropertyChanged(@"CompensoNonSoggettoEnasarco"); } } }

        [DataMember]
        [Column(Name = @"CompensoSoggEnasarco")]
        public decimal CompensoSoggettoEnasarco { get { return this.mCompensoSoggettoEnasarco; } set { if (this.mCompensoSoggettoEnasarco != value) { this.RaiseNotifyPropertyChanging(@"CompensoSoggettoEnasarco"); this.mCompensoSoggettoEnasarco = value; this.RaiseNotifyPropertyChanged(@"CompensoSoggettoEnasarco"); } } }

        /// <summary>
        /// Stored only. No method here multiplies by it or uses it to derive the Enasarco amounts.
        /// </summary>
        [DataMember]
        [Column(Name = @"PercEnasarco")]
        public decimal PercentualeEnasarco { get { return this.mPercentualeEnasarco; } set { if (this.mPercentualeEnasarco != value) { this.RaiseNotifyPropertyChanging(@"PercentualeEnasarco"); this.mPercentualeEnasarco = value; this.RaiseNotifyPropertyChanged(@"PercentualeEnasarco"); } } }

        /// <summary>
        /// A DataMember with no Column attribute, as is Righe, while every other stored property
        /// here names its column.
        /// </summary>
        [DataMember]
        public int IdRigaContabile { get { return this.mIdRigaContabile; } set { if (this.mIdRigaContabile != value) { this.RaiseNotifyPropertyChanging(@"IdRigaContabile"); this.mIdRigaContabile = value; this.RaiseNotifyPropertyChanged(@"IdRigaContabile"); } } }

        /// <summary>
        /// The column name is written without the @ prefix here, which makes no difference for a
        /// literal with no escapes. The enum value is compared with != like the numeric properties.
        /// </summary>
        [DataMember]
        [Column(Name= "TipoDocumento")]
        public Enum.TipologiaDocumento TipoDocumento { get { return this.mTipoDocumento; } set { if (this.mTipoDocumento != value) { this.RaiseNotifyPropertyChanging("TipoDocumento"); this.mTipoDocumento = value; this.RaiseNotifyPropertyChanged("TipoDocumento"); } } }

        [DataMember]
        [Column(Name = @"IdDocumento")]
        public int IdDocumento { get { return this.mIdDocumento; } set { if (this.mIdDocumento != value) { this.RaiseNotifyPropertyChanging(@"IdDocumento"); this.mIdDocumento = value; this.RaiseNotifyPropertyChanged(@"IdDocumento"); } } }

        /// <summary>
        /// Carries StringLen(3) alongside its column mapping.
        /// </summary>
        [DataMember]
        [Column(Name = @"CodTipologiaReddituale")]
        [StringLen(3)]
        public string CodTipologiaReddituale { get { return this.mCodTipologiaReddituale; } set { if (this.mCodTipologiaReddituale != value) { this.RaiseNotifyPropertyChanging(@"CodTipologiaReddituale"); this.mCodTipologiaReddituale = value; this.RaiseNotifyPropertyChanged(@"CodTipologiaReddituale"); } } }

        /// <summary>
        /// Compared by reference through the object casts. Assigning a different list raises the
        /// notifications even when its rows are equal, and reassigning the same instance raises
        /// none. Adding or removing rows acts on the list itself and does not pass through this
        /// setter. The setter accepts null, after which the Where calls in
        /// AggiornaImportiTestaParcella throw ArgumentNullException.
        /// </summary>
        [DataMember]
        public ObservableList<RigaParcellaEntity> Righe { get { return this.mRighe; } set { if ((object)this.mRighe != (object)value) { this.RaiseNotifyPropertyChanging(@"Righe"); this.mRighe = value; this.RaiseNotifyPropertyChanged(@"Righe"); } } }

        #region ICloneable

        /// <summary>
        /// Builds a new DatiParcelle and lets EntityMapper.Copy fill it from this instance. The
        /// result is returned as object, so callers cast it back.
        /// </summary>
        public object Clone()
        {
            // The new instance gets its own empty Righe from the constructor before anything is
            // copied into it.
            var item = new DatiParcelle();

            // This instance is passed as the first argument and the new one as the second. Which
            // members are carried over, and whether Righe ends up shared or duplicated, is settled
            // inside EntityMapper.Copy.
            EntityMapper.Copy(this, item);

            return item;
        }

        #endregion

        /// <summary>
        /// Derives ImportoDaPagare and ImportoNetto from amounts already set on the entity, then
        /// turns each into its VB counterpart through cambio.ControvaloreVB. The inputs are not
        /// recomputed or rounded here, and no result is clamped, so deductions larger than the base
        /// give a negative amount. Calling it twice with the same inputs writes the same values,
        /// and the notifying setters then stay silent.
        /// </summary>
        public void CalcolaTotaliDocumento(Cambio cambio)
        {         
            // Example: TotaleDocumento 1220, Ritenuta 200, EnasarcoPercipienti 0,
            // ContributoInpsPercipiente 40 and ContributoInailPercipiente 0 give ImportoDaPagare
            // 1220 − 200 − 0 − 40 − 0 = 980.
            this.ImportoDaPagare =
                this.TotaleDocumento - this.Ritenuta - this.EnasarcoPercipienti -
                this.ContributoInpsPercipiente - this.ContributoInailPercipiente;
            // Must follow the line above, because it converts the ImportoDaPagare just computed.
            // Swapping the two would convert the previous value.
            this.ImportoDaPagareVB = cambio.ControvaloreVB(this.ImportoDaPagare);

            // Same deductions as ImportoDaPagare, but starting from CompensoLordo + Imposta
            // instead of TotaleDocumento. With CompensoLordo 1000, Imposta 220 and the deductions
            // above, the result is 980. The two results match only when TotaleDocumento equals
            // CompensoLordo + Imposta: with TotaleDocumento 1222, ImportoDaPagare becomes 982
            // while ImportoNetto stays 980.
            this.ImportoNetto =
                this.CompensoLordo + this.Imposta - this.Ritenuta - this.EnasarcoPercipienti -
                this.ContributoInpsPercipiente - this.ContributoInailPercipiente;
            // Converted after ImportoNetto for the same reason as above. Both targets are
            // auto-properties, so this raises no notification.
            this.ImportoNettoVB = cambio.ControvaloreVB(this.ImportoNetto);
        }

        /// <summary>
        /// Rebuilds three header amounts from Righe by summing ValoreUnitario × Qta per TipoRiga,
        /// in three separate passes over the list. Rows of any other TipoRiga add to none of them,
        /// and a type with no rows yields zero. It leaves the VB amounts, Imposta, TotaleDocumento
        /// and the results of CalcolaTotaliDocumento untouched.
        /// </summary>
        public void AggiornaImportiTestaParcella()
        {
            // Example: Competenza rows of 2 × 50 and 1 × 100 give Imponibile 200. Because the sum
            // replaces the previous value, removing every Competenza row sets Imponibile to 0.
            Imponibile = Righe.Where(r => r.TipoRiga == Enum.TipoRigaParcella.Competenza).Sum(r => r.ValoreUnitario * r.Qta);
            // Only rows typed NonImponibile count here. A row counts toward just one of the three
            // sums, since each filter tests a single TipoRiga value.
            NonImponibile = Righe.Where(r => r.TipoRiga == Enum.TipoRigaParcella.NonImponibile).Sum(r => r.ValoreUnitario * r.Qta);
            // Example: a single SpeseAnticipate row of 1 × 30 sets SpeseAnticipate to 30. The
            // setter raises notifications only if that differs from the stored value.
            SpeseAnticipate =Righe.Where(r => r.TipoRiga == Enum.TipoRigaParcella.SpeseAnticipate).Sum(r => r.ValoreUnitario * r.Qta);
        }
    }
}
