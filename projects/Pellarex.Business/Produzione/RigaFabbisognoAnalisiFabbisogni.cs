/*
 * Carries one requirement row as a flat record of plain values: origin document and its
 * TipoDocumento, IdRiga and NumeroDistinta position, the article's lot, serial, variant and
 * Deposito settings, the origin and planned dates, quantity and units, IdProposta, the lead-time
 * figures and IdDocGenerato. Every stored property maps by its Column attribute to a temp-table
 * column and by DataMember to the data contract. Every setter writes its field and raises changing
 * and changed notifications only when the value differs. Nothing here computes one column from
 * another; the single derived value is the read-only GestitoDettagliOrUbicazioni, which ORs three
 * stored flags.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Requirement row of the requirements analysis (RigheFabbisogni, RigheFabbisogniList), held as an
    /// item of the temporary table that AnalisiFabbisogniBaseEngine.CreaTabelleFabbisogni creates: one
    /// row for each exploded article with its need, its origin document and the proposal that covers
    /// it. The column names are those of that table.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaFabbisognoAnalisiFabbisogni : RigaAnalisiFabbisognoBase
    {
        #region Membri privati

        /// <summary>
        /// Fields keep the type defaults until assigned: 0 for ids, numbers and quantities, false
        /// for flags, null for strings, DateTime.MinValue for dates, and the zero value of each
        /// enum whether or not that enum names it.
        /// </summary>
        int mIdFabbisogno;

        TipologiaDocumento mTipoDocumento;

        int mIdDocumento;

        int mIdRiga;

        int mNumeroDistinta;

        int mLivello;

        int mSequenza;

        TipoRigaLegameDistintaBase mTipoFiglio;

        string mCodiceFiglio;

        int mIdDistintaSemilavorato;

        bool mGestitoLotti;

        bool mLottiAutomatici;

        bool mLottiCaricoAutomatico;

        bool mLottiScaricoAutomatico;

        bool mGeneraCodiceLottoPreSalvataggio;

        string mClasseNumerazioneLotti;

        bool mGestitoMatricole;

        bool mMatricoleAutomatiche;

        bool mMatricoleCaricoAutomatico;

        bool mMatricoleScaricoAutomatico;

        bool mGeneraCodiceMatricolaPreSalvataggio;

        string mClasseNumerazioneMatricole;

        bool mGestitoVarianti;

        short mNumeroVarianti;

        string mDeposito;

        bool mDeposito_GestisceUbicazioni;

        short mDeposito_NumeroCoordinate;

        TipoProvenienza mTipoProvenienza;

        string mRagioneSocialeOrigine;

        string mNumeroDocumentoOrigine;

        DateTime mDataDocumentoOrigine;

        DateTime mDataPresuntaConsegnaOrigine;

        DateTime mDataInizioApprovvigionamento;

        DateTime mDataPresuntaConsegna;

        bool mInRitardo;

        string mUnitaMisura;

        string mUnitaMisuraBase;

        decimal mQuantitaFabbisogno;

        int mIdProposta;

        bool mIdPropostaSelected;

        decimal mLeadTime;

        decimal mCorrezioneLeadTime;

        decimal mLeadTimeAttrezzaggio;

        bool mMoltiplicaLeadTimeQta;

        decimal mLeadTimeTotale;

        int mIdDocGenerato;

        #endregion

        #region Proprietà

        /// <summary>
        /// Each setter below follows one pattern: compare with the stored field, and only on a
        /// difference call the inherited RaiseNotifyPropertyChanging, write the field, then call
        /// RaiseNotifyPropertyChanged, both with the property's own name as a literal string.
        /// Example: with IdFabbisogno at 7, assigning 7 does nothing; assigning 8 raises Changing
        /// with 7 still stored, writes 8, then raises Changed.
        /// </summary>
        [DataMember]
        [Column(Name = "IdFabbisogno")]
        public int IdFabbisogno
        {
            get { return this.mIdFabbisogno; }
            set
            {
                if (this.mIdFabbisogno != value)
                {
                    // Changing runs before the write, so its handlers still read the old
                    // IdFabbisogno, and Changed runs after, so they read the new one; reordering
                    // these three lines would break that.
                    this.RaiseNotifyPropertyChanging("IdFabbisogno");
                    this.mIdFabbisogno = value;
                    this.RaiseNotifyPropertyChanged("IdFabbisogno");
                }
            }
        }

        /// <summary>
        /// Type of the origin document (93 marks a finished-product row of a production order).
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                // Enum inequality compares the underlying numbers, and C# lets an enum hold any
                // value of its underlying type, so a number no member names is stored and notified
                // like any other.
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Column IdDoc backs this property while the data-contract member and the notification
        /// string use IdDocumento, so the column name and the property name change independently.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return this.mIdDocumento; }
            set
            {
                if (this.mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// IdRiga is a plain int column; the class does not check that IdDocumento, IdRiga and
        /// TipoDocumento fit together.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Column NrDistinta backs NumeroDistinta; as with IdDoc, the column name differs from the
        /// name used in notifications and in the data contract.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDistinta")]
        public int NumeroDistinta
        {
            get { return this.mNumeroDistinta; }
            set
            {
                if (this.mNumeroDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDistinta");
                    this.mNumeroDistinta = value;
                    this.RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }

        /// <summary>
        /// Livello and Sequenza are stored as given; this class checks them neither against
        /// NumeroDistinta nor against other rows.
        /// </summary>
        [DataMember]
        [Column(Name = "Livello")]
        public int Livello
        {
            get { return this.mLivello; }
            set
            {
                if (this.mLivello != value)
                {
                    this.RaiseNotifyPropertyChanging("Livello");
                    this.mLivello = value;
                    this.RaiseNotifyPropertyChanged("Livello");
                }
            }
        }

        [DataMember]
        [Column(Name = "Sequenza")]
        public int Sequenza
        {
            get { return this.mSequenza; }
            set
            {
                if (this.mSequenza != value)
                {
                    this.RaiseNotifyPropertyChanging("Sequenza");
                    this.mSequenza = value;
                    this.RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }

        /// <summary>
        /// TipoFiglio and CodiceFiglio are independent columns; assigning one never updates the
        /// other.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoFiglio")]
        public TipoRigaLegameDistintaBase TipoFiglio
        {
            get { return this.mTipoFiglio; }
            set
            {
                if (this.mTipoFiglio != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFiglio");
                    this.mTipoFiglio = value;
                    this.RaiseNotifyPropertyChanged("TipoFiglio");
                }
            }
        }

        /// <summary>
        /// Mapped to column CodFiglio; casing and trailing spaces take part in the comparison, so
        /// A1 and A1 followed by a space count as different codes.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFiglio")]
        public string CodiceFiglio
        {
            get { return this.mCodiceFiglio; }
            set
            {
                // String inequality compares characters ordinally, so null and the empty string
                // count as different and switching between them raises both notifications, while a
                // new string with the same characters raises none.
                if (this.mCodiceFiglio != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiglio");
                    this.mCodiceFiglio = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiglio");
                }
            }
        }

        /// <summary>
        /// Mapped to column IdDistintaSL; 0 is also what the row holds when the property was never
        /// set.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistintaSL")]
        public int IdDistintaSemilavorato
        {
            get { return this.mIdDistintaSemilavorato; }
            set
            {
                if (this.mIdDistintaSemilavorato != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDistintaSemilavorato");
                    this.mIdDistintaSemilavorato = value;
                    this.RaiseNotifyPropertyChanged("IdDistintaSemilavorato");
                }
            }
        }

        /// <summary>
        /// The lot flags that follow are separate columns; this class enforces no link between
        /// them, so LottiAutomatici may be true while GestitoLotti is false.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get { return this.mGestitoLotti; }
            set
            {
                if (this.mGestitoLotti != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoLotti");
                    this.mGestitoLotti = value;
                    this.RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        [DataMember]
        [Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici
        {
            get { return this.mLottiAutomatici; }
            set
            {
                if (this.mLottiAutomatici != value)
                {
                    this.RaiseNotifyPropertyChanging("LottiAutomatici");
                    this.mLottiAutomatici = value;
                    this.RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }

        [DataMember]
        [Column(Name = "LottiCaricoAutomatico")]
        public bool LottiCaricoAutomatico
        {
            get { return this.mLottiCaricoAutomatico; }
            set
            {
                if (this.mLottiCaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
                    this.mLottiCaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }

        [DataMember]
        [Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get { return this.mLottiScaricoAutomatico; }
            set
            {
                if (this.mLottiScaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
                    this.mLottiScaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Another independent flag; setting it to the same value twice in a row raises
        /// notifications only the first time.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get { return this.mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                if (this.mGeneraCodiceLottoPreSalvataggio != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    this.mGeneraCodiceLottoPreSalvataggio = value;
                    this.RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// ClasseNumerazioneLotti is stored verbatim; no code here ties it to
        /// GeneraCodiceLottoPreSalvataggio or to the other lot flags.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseNumerazioneLotti")]
        public string ClasseNumerazioneLotti
        {
            get { return this.mClasseNumerazioneLotti; }
            set
            {
                if (this.mClasseNumerazioneLotti != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
                    this.mClasseNumerazioneLotti = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }

        /// <summary>
        /// The serial-number flags mirror the lot group one for one, and as there, no flag
        /// constrains another.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole
        {
            get { return this.mGestitoMatricole; }
            set
            {
                if (this.mGestitoMatricole != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoMatricole");
                    this.mGestitoMatricole = value;
                    this.RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }

        [DataMember]
        [Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche
        {
            get { return this.mMatricoleAutomatiche; }
            set
            {
                if (this.mMatricoleAutomatiche != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    this.mMatricoleAutomatiche = value;
                    this.RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }

        [DataMember]
        [Column(Name = "MatricoleCaricoAutomatico")]
        public bool MatricoleCaricoAutomatico
        {
            get { return this.mMatricoleCaricoAutomatico; }
            set
            {
                if (this.mMatricoleCaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
                    this.mMatricoleCaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }

        [DataMember]
        [Column(Name = "MatricoleScaricoAutomatico")]
        public bool MatricoleScaricoAutomatico
        {
            get { return this.mMatricoleScaricoAutomatico; }
            set
            {
                if (this.mMatricoleScaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
                    this.mMatricoleScaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }

        [DataMember]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get { return this.mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                if (this.mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    this.mGeneraCodiceMatricolaPreSalvataggio = value;
                    this.RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }

        [DataMember]
        [Column(Name = "ClasseNumerazioneMatricole")]
        public string ClasseNumerazioneMatricole
        {
            get { return this.mClasseNumerazioneMatricole; }
            set
            {
                if (this.mClasseNumerazioneMatricole != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
                    this.mClasseNumerazioneMatricole = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }

        [DataMember]
        [Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti
        {
            get { return this.mGestitoVarianti; }
            set
            {
                if (this.mGestitoVarianti != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoVarianti");
                    this.mGestitoVarianti = value;
                    this.RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }

        /// <summary>
        /// A short, so it holds -32768 to 32767; no code here ties it to GestitoVarianti.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroVarianti")]
        public short NumeroVarianti
        {
            get { return this.mNumeroVarianti; }
            set
            {
                if (this.mNumeroVarianti != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroVarianti");
                    this.mNumeroVarianti = value;
                    this.RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }

        /// <summary>
        /// Deposito is a string column; changing it resets neither Deposito_GestisceUbicazioni nor
        /// Deposito_NumeroCoordinate, so the three stay as last assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito")]
        public string Deposito
        {
            get { return this.mDeposito; }
            set
            {
                if (this.mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Deposito_GestisceUbicazioni is the only warehouse field read elsewhere in this class, by
        /// GestitoDettagliOrUbicazioni; Deposito_NumeroCoordinate, a short, is stored without range
        /// checks.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni
        {
            get { return this.mDeposito_GestisceUbicazioni; }
            set
            {
                if (this.mDeposito_GestisceUbicazioni != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");
                    this.mDeposito_GestisceUbicazioni = value;
                    this.RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
                }
            }
        }

        [DataMember]
        [Column(Name = "Deposito_NumeroCoordinate")]
        public short Deposito_NumeroCoordinate
        {
            get { return this.mDeposito_NumeroCoordinate; }
            set
            {
                if (this.mDeposito_NumeroCoordinate != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");
                    this.mDeposito_NumeroCoordinate = value;
                    this.RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
                }
            }
        }

        /// <summary>
        /// An enum column, stored and compared by underlying value just like TipoDocumento.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoProvenienza")]
        public TipoProvenienza TipoProvenienza
        {
            get { return this.mTipoProvenienza; }
            set
            {
                if (this.mTipoProvenienza != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoProvenienza");
                    this.mTipoProvenienza = value;
                    this.RaiseNotifyPropertyChanged("TipoProvenienza");
                }
            }
        }

        /// <summary>
        /// The Origine fields are plain copies of their columns; nothing here looks them up or
        /// refreshes them.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSocialeOrigine")]
        public string RagioneSocialeOrigine
        {
            get { return this.mRagioneSocialeOrigine; }
            set
            {
                if (this.mRagioneSocialeOrigine != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSocialeOrigine");
                    this.mRagioneSocialeOrigine = value;
                    this.RaiseNotifyPropertyChanged("RagioneSocialeOrigine");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumentoOrigine")]
        public string NumeroDocumentoOrigine
        {
            get { return this.mNumeroDocumentoOrigine; }
            set
            {
                if (this.mNumeroDocumentoOrigine != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoOrigine");
                    this.mNumeroDocumentoOrigine = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoOrigine");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDocumentoOrigine")]
        public DateTime DataDocumentoOrigine
        {
            get { return this.mDataDocumentoOrigine; }
            set
            {
                // DateTime inequality compares ticks and ignores Kind, so assigning the same
                // instant with another Kind is no change: the stored Kind stays and no event
                // fires.
                if (this.mDataDocumentoOrigine != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoOrigine");
                    this.mDataDocumentoOrigine = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoOrigine");
                }
            }
        }

        /// <summary>
        /// DataPresuntaConsegnaOrigine and DataPresuntaConsegna are distinct columns; writing one
        /// leaves the other untouched.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresuntaConsegnaOrigine")]
        public DateTime DataPresuntaConsegnaOrigine
        {
            get { return this.mDataPresuntaConsegnaOrigine; }
            set
            {
                if (this.mDataPresuntaConsegnaOrigine != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaOrigine");
                    this.mDataPresuntaConsegnaOrigine = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaOrigine");
                }
            }
        }

        /// <summary>
        /// DataInizioApprovvigionamento and DataPresuntaConsegna are set independently; no code
        /// here keeps the start before the delivery or derives one from the other and a lead time.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioApprovvigionamento")]
        public DateTime DataInizioApprovvigionamento
        {
            get { return this.mDataInizioApprovvigionamento; }
            set
            {
                if (this.mDataInizioApprovvigionamento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioApprovvigionamento");
                    this.mDataInizioApprovvigionamento = value;
                    this.RaiseNotifyPropertyChanged("DataInizioApprovvigionamento");
                }
            }
        }

        /// <summary>
        /// An unset date reads DateTime.MinValue, so a check for a missing date has to compare
        /// against that value, not against null.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresuntaConsegna")]
        public DateTime DataPresuntaConsegna
        {
            get { return this.mDataPresuntaConsegna; }
            set
            {
                if (this.mDataPresuntaConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    this.mDataPresuntaConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        /// <summary>
        /// InRitardo is a stored flag, not computed from the dates in this class, so it stays as
        /// assigned when those dates change.
        /// </summary>
        [DataMember]
        [Column(Name = "InRitardo")]
        public bool InRitardo
        {
            get { return this.mInRitardo; }
            set
            {
                if (this.mInRitardo != value)
                {
                    this.RaiseNotifyPropertyChanging("InRitardo");
                    this.mInRitardo = value;
                    this.RaiseNotifyPropertyChanged("InRitardo");
                }
            }
        }

        /// <summary>
        /// Mapped to CodUnMis, and UnitaMisuraBase to CodUnMisBase; the class converts nothing
        /// between the two units or on QuantitaFabbisogno.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return this.mUnitaMisura; }
            set
            {
                if (this.mUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get { return this.mUnitaMisuraBase; }
            set
            {
                if (this.mUnitaMisuraBase != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    this.mUnitaMisuraBase = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        [DataMember]
        [Column(Name = "QuantitaFabbisogno")]
        public decimal QuantitaFabbisogno
        {
            get { return this.mQuantitaFabbisogno; }
            set
            {
                // Decimal inequality compares numeric value, so replacing 10.00m with 10m is no
                // change: the field keeps 10.00m and no event fires. Zero and negative quantities
                // are accepted.
                if (this.mQuantitaFabbisogno != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaFabbisogno");
                    this.mQuantitaFabbisogno = value;
                    this.RaiseNotifyPropertyChanged("QuantitaFabbisogno");
                }
            }
        }

        /// <summary>
        /// IdProposta and IdPropostaSelected are separate columns, the second a bool; setting one
        /// does not change the other.
        /// </summary>
        [DataMember]
        [Column(Name = "IdProposta")]
        public int IdProposta
        {
            get { return this.mIdProposta; }
            set
            {
                if (this.mIdProposta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdProposta");
                    this.mIdProposta = value;
                    this.RaiseNotifyPropertyChanged("IdProposta");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdPropostaSelected")]
        public bool IdPropostaSelected
        {
            get { return this.mIdPropostaSelected; }
            set
            {
                if (this.mIdPropostaSelected != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPropostaSelected");
                    this.mIdPropostaSelected = value;
                    this.RaiseNotifyPropertyChanged("IdPropostaSelected");
                }
            }
        }

        /// <summary>
        /// The lead-time values are stored as given; nothing here combines LeadTime,
        /// CorrezioneLeadTime, LeadTimeAttrezzaggio and MoltiplicaLeadTimeQta into LeadTimeTotale.
        /// </summary>
        [DataMember]
        [Column(Name = "LeadTime")]
        public decimal LeadTime
        {
            get { return this.mLeadTime; }
            set
            {
                if (this.mLeadTime != value)
                {
                    this.RaiseNotifyPropertyChanging("LeadTime");
                    this.mLeadTime = value;
                    this.RaiseNotifyPropertyChanged("LeadTime");
                }
            }
        }

        /// <summary>
        /// Negative values are accepted as readily as positive ones; the setter checks only for a
        /// change.
        /// </summary>
        [DataMember]
        [Column(Name = "CorrezioneLeadTime")]
        public decimal CorrezioneLeadTime
        {
            get { return this.mCorrezioneLeadTime; }
            set
            {
                if (this.mCorrezioneLeadTime != value)
                {
                    this.RaiseNotifyPropertyChanging("CorrezioneLeadTime");
                    this.mCorrezioneLeadTime = value;
                    this.RaiseNotifyPropertyChanged("CorrezioneLeadTime");
                }
            }
        }

        [DataMember]
        [Column(Name = "LeadTimeAttrezzaggio")]
        public decimal LeadTimeAttrezzaggio
        {
            get { return this.mLeadTimeAttrezzaggio; }
            set
            {
                if (this.mLeadTimeAttrezzaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("LeadTimeAttrezzaggio");
                    this.mLeadTimeAttrezzaggio = value;
                    this.RaiseNotifyPropertyChanged("LeadTimeAttrezzaggio");
                }
            }
        }

        /// <summary>
        /// A flag only; this class multiplies nothing by QuantitaFabbisogno when it is true.
        /// </summary>
        [DataMember]
        [Column(Name = "MoltiplicaLeadTimeQta")]
        public bool MoltiplicaLeadTimeQta
        {
            get { return this.mMoltiplicaLeadTimeQta; }
            set
            {
                if (this.mMoltiplicaLeadTimeQta != value)
                {
                    this.RaiseNotifyPropertyChanging("MoltiplicaLeadTimeQta");
                    this.mMoltiplicaLeadTimeQta = value;
                    this.RaiseNotifyPropertyChanged("MoltiplicaLeadTimeQta");
                }
            }
        }

        /// <summary>
        /// LeadTimeTotale holds whatever is assigned and is not refreshed when the other lead-time
        /// properties change, so it can differ from them until it is set again.
        /// </summary>
        [DataMember]
        [Column(Name = "LeadTimeTotale")]
        public decimal LeadTimeTotale
        {
            get { return this.mLeadTimeTotale; }
            set
            {
                if (this.mLeadTimeTotale != value)
                {
                    this.RaiseNotifyPropertyChanging("LeadTimeTotale");
                    this.mLeadTimeTotale = value;
                    this.RaiseNotifyPropertyChanged("LeadTimeTotale");
                }
            }
        }

        /// <summary>
        /// The default 0 is what the row holds until IdDocGenerato is assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocGenerato")]
        public int IdDocGenerato
        {
            get { return this.mIdDocGenerato; }
            set
            {
                if (this.mIdDocGenerato != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocGenerato");
                    this.mIdDocGenerato = value;
                    this.RaiseNotifyPropertyChanged("IdDocGenerato");
                }
            }
        }

        #endregion

        #region Virtuale

        /// <summary>
        /// True when any of lots, serials or warehouse locations apply. Variants do not count.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni
        {
            // Evaluated on each read, with no backing field, Column or DataMember, so it is
            // neither serialized nor mapped. Example: GestitoLotti false, GestitoMatricole true
            // and Deposito_GestisceUbicazioni false give true, while all three false give false.
            // The three flag setters notify only under their own names, never under this one.
            get { return this.GestitoLotti || this.GestitoMatricole || this.Deposito_GestisceUbicazioni; }
        }

        #endregion
    }
}
