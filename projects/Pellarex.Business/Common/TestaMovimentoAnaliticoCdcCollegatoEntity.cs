/*
 * Holds the header of an analytic movement as a serializable data-contract entity. It carries
 * identifiers, competence and registration dates, registration number, allocation model and type,
 * source document, total amount, accounting account and description, numbering class, manual flag,
 * causal code and sign. Most properties use the compare, notify, write, notify setter over a
 * private backing field. TipoSpesa, IdRelation, IdRigheDoc, IdRigaContabile, NrRigaContabile and
 * SezioneBilancio are auto-properties and raise nothing when written. ScostamentoVB, MovimentoVB,
 * IdRelation and IdRigheDoc carry DataMember without a Column attribute, and the constructor is
 * the only logic beyond the setters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Testata Movimenti analitici, visualizzazione movimenti analitici contabilita industriale
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaMovimentoAnaliticoCdcCollegatoEntity : AbstractUpdatableEntity
    {
        #region Backfield Variabili
        /// <summary>
        /// Fields begin at CLR defaults: 0 for numbers, null for strings, false for the manual
        /// flag, DateTime.MinValue for both dates, and the zero value of the type for the three
        /// enum fields.
        /// </summary>
        private decimal mScostamentoVB;
        private decimal mMovimentoVB;
        private int mIdMovCDC;
        private TipoRipartoAnalitico mTipoRipartizione;
        private System.DateTime mDataCompetenza;
        private System.DateTime mDataRegistrazione;
        private int mNrRegistrazione;
        private string mCodiceModelloRiparto;
        private string mCommento;
        private TipologiaDocumento mTipoDocumento;
        private int mIdDoc;
        private decimal mTotaleImportoVB;
        private string mCodContoContabile;
        private string mDescrizione;
        private string mClasseNumerazione;
        private bool mMovimentoManuale;
        private string mCausaleAnalitica;
        private Segno mSegno;
        #endregion

        /// <summary>
        /// The base constructor runs first, then TipoSpesa is overwritten, so anything the base
        /// sets up is in place before this assignment. IdRigheDoc is left null here, so callers
        /// must create the list before adding Ids.
        /// </summary>
        public TestaMovimentoAnaliticoCdcCollegatoEntity()
            :base()
        {
            // TipoSpesa is cast from -1 instead of left at 0. Because the property is an
            // auto-property, this raises no notification, and code testing a fresh header for the
            // zero value will not match.
            this.TipoSpesa = (TipoSpesa)(-1);
        }

        /// <summary>
        /// Id della relazione per estrarre le distribuzioni 
        /// </summary>
        [DataMember]
        public int IdRelation
        { get; set; }

        /// <summary>
        /// Lista ID righe documento che hanno generato questo movimento analitico
        /// </summary>
        [DataMember]
        public List<int> IdRigheDoc
        { get; set; }

        /// <summary>
        /// Campo virtuale per gestire lo scostamento di visualizzazione
        /// </summary>
        [DataMember]
        public decimal ScostamentoVB
        {
            get => mScostamentoVB;
            set
            {
                // Nothing in this class computes ScostamentoVB from TotaleImportoVB or the dates;
                // it changes only when assigned from outside.
                if (mScostamentoVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ScostamentoVB));
                    mScostamentoVB = value;
                    RaiseNotifyPropertyChanged(nameof(ScostamentoVB));
                }
            }
        }

        /// <summary>
        /// Movimento visualizzazione basata su data competenza
        /// </summary>
        [DataMember]
        public decimal MovimentoVB
        {
            get => mMovimentoVB;
            set
            {
                // Like ScostamentoVB, this value has no Column attribute, so it is a data member
                // without a column name while still raising notifications.
                if (mMovimentoVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(MovimentoVB));
                    mMovimentoVB = value;
                    RaiseNotifyPropertyChanged(nameof(MovimentoVB));
                }
            }
        }

        /// <summary>
        /// SP/SC Analitici
        /// </summary>
        [DataMember, Column(Name = "TipoSpesa")]
        public TipoSpesa TipoSpesa
        { get; set; }

        /// <summary>
        /// Id Movimento analitico
        /// </summary>
        [DataMember, Column(Name = "IdMovCDC")]
        public int IdMovCDC
        {
            get => mIdMovCDC;
            set
            {
                if (mIdMovCDC != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdMovCDC));
                    mIdMovCDC = value;
                    RaiseNotifyPropertyChanged(nameof(IdMovCDC));
                }
            }
        }

        /// <summary>
        /// Tipologia ripartizione analitica
        /// </summary>
        [DataMember, Column(Name = "TipoRipartizione")]
        public TipoRipartoAnalitico TipoRipartizione
        {
            get => mTipoRipartizione;
            set
            {
                // Enum comparison is on the underlying number, so a value cast from an undefined
                // number is stored and notified like any named member.
                if (mTipoRipartizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoRipartizione));
                    mTipoRipartizione = value;
                    RaiseNotifyPropertyChanged(nameof(TipoRipartizione));
                }
            }
        }

        /// <summary>
        /// Data competenza del movimento analitico
        /// </summary>
        [DataMember, Column(Name = "DataComp")]
        public DateTime DataCompetenza
        {
            get => mDataCompetenza;
            set
            {
                // Bound to column DataComp, while the row entity's date is bound to
                // DataCompetenza. This class does not copy the header date into any row.
                if (mDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataCompetenza));
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged(nameof(DataCompetenza));
                }
            }
        }

        /// <summary>
        /// Data registrazione
        /// </summary>
        [DataMember, Column(Name = "DataReg")]
        public System.DateTime DataRegistrazione
        {
            get => mDataRegistrazione;
            set
            {
                // DateTime inequality ignores Kind, so the same ticks with a different Kind count
                // as no change and the old Kind is kept.
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRegistrazione));
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged(nameof(DataRegistrazione));
                }
            }
        }

        /// <summary>
        /// Numero registrazione movimento analitico
        /// </summary>
        [DataMember, Column(Name = "NrReg")]
        public int NrRegistrazione
        {
            get => mNrRegistrazione;
            set
            {
                // NrRegistrazione is independent of ClasseNumerazione here. The setter neither
                // checks uniqueness nor ties the number to a class.
                if (mNrRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NrRegistrazione));
                    mNrRegistrazione = value;
                    RaiseNotifyPropertyChanged(nameof(NrRegistrazione));
                }
            }
        }

        /// <summary>
        /// Codice Modello di riparto
        /// </summary>
        [DataMember, Column(Name = "CodRiparto")]
        public string CodiceModelloRiparto
        {
            get => mCodiceModelloRiparto;
            set
            {
                if (mCodiceModelloRiparto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceModelloRiparto));
                    mCodiceModelloRiparto = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceModelloRiparto));
                }
            }
        }

        /// <summary>
        /// Commenti
        /// </summary>
        [DataMember, Column(Name = "Commento"), StringLen(50)]
        public string Commento
        {
            get => mCommento;
            set
            {
                // StringLen(50) is only a declaration; the setter stores longer text as given.
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Commento));
                    mCommento = value;
                    RaiseNotifyPropertyChanged(nameof(Commento));
                }
            }
        }

        /// <summary>
        /// Tipo Documento
        /// </summary>
        [DataMember, Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get => mTipoDocumento;
            set
            {
                // TipoDocumento and IdDoc are written separately, so changing the type leaves
                // IdDoc at its previous value until it is also assigned.
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoDocumento));
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(TipoDocumento));
                }
            }
        }

        /// <summary>
        /// Id Documento
        /// </summary>
        [DataMember, Column(Name = "IdDoc")]
        public int IdDoc
        {
            get => mIdDoc;
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDoc));
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged(nameof(IdDoc));
                }
            }
        }

        /// <summary>
        /// Totale importo in valuta
        /// </summary>
        [DataMember, Column(Name = "TotaleImportoVB")]
        public decimal TotaleImportoVB
        {
            get => mTotaleImportoVB;
            set
            {
                // TotaleImportoVB is stored as given. This class has no rows to sum, so it never
                // recomputes the total.
                if (mTotaleImportoVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleImportoVB));
                    mTotaleImportoVB = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleImportoVB));
                }
            }
        }

        /// <summary>
        /// Codice conto contabile
        /// </summary>
        [DataMember, Column(Name = "CODConto")]
        public string CodContoContabile
        {
            get { return mCodContoContabile; }
            set
            {
                // A new account code keeps the old Descrizione until that property is written. The
                // column name CODConto differs in case from the other column names.
                if (mCodContoContabile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodContoContabile));
                    mCodContoContabile = value;
                    RaiseNotifyPropertyChanged(nameof(CodContoContabile));
                }
            }
        }

        /// <summary>
        /// Descrizione conto contabile
        /// </summary>
        [DataMember, Column(Name = "Descrizione")]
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

        /// <summary>
        /// Classe numerazione
        /// </summary>
        [DataMember, Column(Name = "Classe")]
        public string ClasseNumerazione
        {
            get { return mClasseNumerazione; }
            set
            {
                if (mClasseNumerazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ClasseNumerazione));
                    mClasseNumerazione = value;
                    RaiseNotifyPropertyChanged(nameof(ClasseNumerazione));
                }
            }
        }

        /// <summary>
        /// Flag movimento manuale
        /// </summary>
        [DataMember, Column(Name = "MovimentoManuale")]
        public bool MovimentoManuale
        {
            get { return mMovimentoManuale; }
            set
            {
                // Only a true/false flip raises notifications; false is also the default on a new
                // header.
                if (mMovimentoManuale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(MovimentoManuale));
                    mMovimentoManuale = value;
                    RaiseNotifyPropertyChanged(nameof(MovimentoManuale));
                }
            }
        }

        /// <summary>
        /// Id riga contabile
        /// </summary>
        [DataMember, Column(Name = "IdRigaContabile")]
        public int IdRigaContabile
        { get; set; }

        /// <summary>
        /// Numero riga contabile
        /// </summary>
        [DataMember, Column(Name = "NumeroRiga")]
        public int NrRigaContabile
        { get; set; }


        /// <summary>
        /// Sezione di bilancio
        /// </summary>
        [DataMember, Column(Name = "SezioneBilancio")]
        public SezioneBilancio SezioneBilancio
        { get; set; }

        /// <summary>
        /// Codice causale analitica
        /// </summary>
        [DataMember, Column(Name = "CodCausale")]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                // Bound to column CodCausale, while the row entity's property of the same name is
                // bound to CodCausaleAnalitica.
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CausaleAnalitica));
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged(nameof(CausaleAnalitica));
                }
            }
        }

        /// <summary>
        /// Segno
        /// </summary>
        [DataMember, Column(Name = "Segno")]
        public Segno Segno
        {
            get { return mSegno; }
            set
            {
                // Segno here notifies on change, whereas the two Segno properties on the row
                // entity are auto-properties that raise nothing.
                if (mSegno != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Segno));
                    mSegno = value;
                    RaiseNotifyPropertyChanged(nameof(Segno));
                }
            }
        }
    }
}
