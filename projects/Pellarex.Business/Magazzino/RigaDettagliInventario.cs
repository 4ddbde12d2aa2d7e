/*
 * Holds one detail row as a bindable record. Each value sits in a private field behind a property
 * whose setter compares the new value with the old one and reports a real change through
 * RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged, both inherited from
 * AbstractTempTableItem. DataMember puts every stored property in the data contract, and Column
 * ties it to a query alias. The values fall into id-and-code pairs for lot, serial number,
 * variants and coordinates, then stock quantities, then management flags, three of which feed the
 * computed GestitoDettagliOrUbicazioni. No setter touches another property, so related values stay
 * consistent only if callers set each one.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;


namespace Pellarex.Magazzino
{
    /// <summary>
    /// One detail row of a stock count: the lot, serial, variant and location of an article row
    /// (RigaArticoliInventario), related to it by Articolo. The Column names are the aliases of the
    /// detail query over MAGInventarioDettagli. Every property raises a changing notice, assigns,
    /// then raises a changed notice, and only when the new value differs.
    /// </summary>
    [DataContract (Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettagliInventario : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields start at the CLR defaults: 0 for the int, short and decimal fields, null
        /// for the strings and false for the flags. On a new object, assigning that same default
        /// raises no notice, because the setter's comparison finds nothing changed.
        /// </summary>
        private int mIdRiga;
        private string mArticolo;
        private int mIdLotto;
        private string mLotto;
        private int mIdMatricola;
        private string mMatricola;
        private string mMatricolaEsterna;
        private int mIdVariante1;
        private string mVariante1;
        private int mIdVariante2;
        private string mVariante2;
        private int mIdVariante3;
        private string mVariante3;
        private int mIdVariante4;
        private string mVariante4;
        private int mIdVariante5;
        private string mVariante5;
        private int mIdCoordinataX;
        private string mCoordinataX;
        private int mIdCoordinataY;
        private string mCoordinataY;
        private int mIdCoordinataZ;
        private string mCoordinataZ;
        private int mIdCoordinataW;
        private string mCoordinataW;
        private string mAttributo;
        private string mCommessa;
        private string mSottoCommessa;
        /// <summary>
        /// The decimal fields compare by numeric value, so 2.0m and 2.00m count as equal. Assigning
        /// 2.00m over a stored 2.0m leaves the field unchanged, keeps the old scale of one decimal
        /// place, and raises no notices.
        /// </summary>
        private decimal mFattoreConversione;
        private decimal mGiacenza;
        private decimal mGiacenzaFisica;
        private decimal mQuantitaRettifica;
        private bool mImportatoDaFile;
        private int mNrDettaglioMovimentazione;
        /// <summary>
        /// The Deposito_ fields keep the underscore of their column alias in both the field and the
        /// property name, and the notices use that same underscored name.
        /// </summary>
        private bool mDeposito_GestisceUbicazioni;
        private short mDeposito_NumeroCoordinate;
        private bool mDeposito_UbicazioniFacoltative;
        private bool mGestitoLotti;
        private bool mLottiAutomatici;
        private bool mGeneraCodiceLottoPreSalvataggio;
        private string mClasseNumerazioneLotti;
        private bool mGestitoMatricole;
        private bool mMatricoleAutomatiche;
        private bool mGeneraCodiceMatricolaPreSalvataggio;
        private bool mGestisceMatricolaEsterna;
        private string mClasseNumerazioneMatricole;
        private bool mLottiCaricoAutomatico;
        private bool mMatricoleCaricoAutomatico;
        private bool mLottiScaricoAutomatico;
        private bool mMatricoleScaricoAutomatico;
        private bool mGestitoVarianti;
        private short mNumeroVarianti;
        private bool mPrecompilata;

        /// <summary>
        /// Every setter raises the changing notice while the field still holds the old value,
        /// assigns, and then raises the changed notice. Listeners therefore get exactly one pair of
        /// notices per real change, in that order, and none for a repeated value.
        /// DataContractSerializer fills DataMember properties through these setters, so
        /// deserializing raises the same pair for every member whose incoming value differs from
        /// its default.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    // A listener reading IdRiga during this notice still sees the previous value.
                    RaiseNotifyPropertyChanging("IdRiga");

                    mIdRiga = value;

                    // By this point the field is updated, so a listener reading IdRiga sees the
                    // new value.
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// The != test on strings in C# compares content, so assigning an equal string from another
        /// instance raises nothing. Null and the empty string are different, so switching Articolo
        /// between them does raise both notices.
        /// </summary>
        [DataMember]
        [Column(Name = "Articolo")]
        public String Articolo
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
        /// IdLotto and Lotto are independent properties. Setting one neither clears nor looks up
        /// the other, so a caller replacing a lot has to assign both to keep the pair in step, and
        /// a lot change is reported as two separate pairs of notices.
        /// </summary>
        [DataMember]
        [Column(Name = "IdLotto")]
        public Int32 IdLotto
        {
            get { return mIdLotto; }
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
        public String Lotto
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
        /// The serial number is held three ways: IdMatricola, Matricola and MatricolaEsterna, each
        /// with its own setter and notices. GestisceMatricolaEsterna is only stored, and nothing in
        /// this class uses it to accept or refuse a value for MatricolaEsterna.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMatricola")]
        public Int32 IdMatricola
        {
            get { return mIdMatricola; }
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
        public String Matricola
        {
            get { return mMatricola; }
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

        [DataMember]
        [Column(Name = "MatricolaEsterna")]
        public String MatricolaEsterna
        {
            get { return mMatricolaEsterna; }
            set
            {
                if (mMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsterna");

                    mMatricolaEsterna = value;

                    RaiseNotifyPropertyChanged("MatricolaEsterna");
                }
            }
        }

        /// <summary>
        /// Five id-and-code variant pairs follow. NumeroVarianti and GestitoVarianti are stored
        /// separately and are never checked against the filled slots. For example, a row can hold a
        /// Variante3 code while NumeroVarianti is 1 and GestitoVarianti is false.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVariante1")]
        public Int32 IdVariante1
        {
            get { return mIdVariante1; }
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
        [Column(Name = "Variante1")]
        public String Variante1
        {
            get { return mVariante1; }
            set
            {
                if (mVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("Variante1");

                    mVariante1 = value;

                    RaiseNotifyPropertyChanged("Variante1");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante2")]
        public Int32 IdVariante2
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

        [DataMember]
        [Column(Name = "Variante2")]
        public String Variante2
        {
            get { return mVariante2; }
            set
            {
                if (mVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("Variante2");

                    mVariante2 = value;

                    RaiseNotifyPropertyChanged("Variante2");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante3")]
        public Int32 IdVariante3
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

        [DataMember]
        [Column(Name = "Variante3")]
        public String Variante3
        {
            get { return mVariante3; }
            set
            {
                if (mVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("Variante3");

                    mVariante3 = value;

                    RaiseNotifyPropertyChanged("Variante3");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante4")]
        public Int32 IdVariante4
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

        [DataMember]
        [Column(Name = "Variante4")]
        public String Variante4
        {
            get { return mVariante4; }
            set
            {
                if (mVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("Variante4");

                    mVariante4 = value;

                    RaiseNotifyPropertyChanged("Variante4");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante5")]
        public Int32 IdVariante5
        {
            get { return mIdVariante5; }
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

        [DataMember]
        [Column(Name = "Variante5")]
        public String Variante5
        {
            get { return mVariante5; }
            set
            {
                if (mVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("Variante5");

                    mVariante5 = value;

                    RaiseNotifyPropertyChanged("Variante5");
                }
            }
        }

        /// <summary>
        /// Four coordinate pairs follow, in the order X, Y, Z, W. Deposito_NumeroCoordinate does
        /// not limit which pairs may be set, and each pair's id and code change independently of
        /// each other.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCoordinataX")]
        public Int32 IdCoordinataX
        {
            get { return mIdCoordinataX; }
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
        [Column(Name = "CoordinataX")]
        public String CoordinataX
        {
            get { return mCoordinataX; }
            set
            {
                if (mCoordinataX != value)
                {
                    RaiseNotifyPropertyChanging("CoordinataX");

                    mCoordinataX = value;

                    RaiseNotifyPropertyChanged("CoordinataX");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCoordinataY")]
        public Int32 IdCoordinataY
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

        [DataMember]
        [Column(Name = "CoordinataY")]
        public String CoordinataY
        {
            get { return mCoordinataY; }
            set
            {
                if (mCoordinataY != value)
                {
                    RaiseNotifyPropertyChanging("CoordinataY");

                    mCoordinataY = value;

                    RaiseNotifyPropertyChanged("CoordinataY");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCoordinataZ")]
        public Int32 IdCoordinataZ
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

        [DataMember]
        [Column(Name = "CoordinataZ")]
        public String CoordinataZ
        {
            get { return mCoordinataZ; }
            set
            {
                if (mCoordinataZ != value)
                {
                    RaiseNotifyPropertyChanging("CoordinataZ");

                    mCoordinataZ = value;

                    RaiseNotifyPropertyChanged("CoordinataZ");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCoordinataW")]
        public Int32 IdCoordinataW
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

        [DataMember]
        [Column(Name = "CoordinataW")]
        public String CoordinataW
        {
            get { return mCoordinataW; }
            set
            {
                if (mCoordinataW != value)
                {
                    RaiseNotifyPropertyChanging("CoordinataW");

                    mCoordinataW = value;

                    RaiseNotifyPropertyChanged("CoordinataW");
                }
            }
        }

        /// <summary>
        /// Attributo is a free string with a matching column alias. Null, empty and any other text
        /// are all accepted as they are.
        /// </summary>
        [DataMember]
        [Column(Name = "Attributo")]
        public String Attributo
        {
            get { return mAttributo; }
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
        /// The property is named Commessa while its column alias is CodCommessa. The Column name is
        /// what binds it to the query, but the notices and the data contract use the property name
        /// Commessa, so a listener has to test for Commessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public String Commessa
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
        /// This has the same split as Commessa: the column alias is CodSottoCommessa, while the
        /// notices and the serialized member are named SottoCommessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public String SottoCommessa
        {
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
        /// FattoreConversione is only stored. No quantity in this class is multiplied or divided by
        /// it, and 0 or a negative factor is accepted without any check.
        /// </summary>
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return mFattoreConversione; }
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
        /// Giacenza, GiacenzaFisica and QuantitaRettifica are three independent values, and none is
        /// derived from another here. With Giacenza at 10 and GiacenzaFisica set to 7,
        /// QuantitaRettifica keeps whatever was last assigned, possibly 0, until a caller sets it.
        /// </summary>
        [DataMember]
        [Column(Name = "Giacenza")]
        public decimal Giacenza
        {
            get { return mGiacenza; }
            set
            {
                if (mGiacenza != value)
                {
                    RaiseNotifyPropertyChanging("Giacenza");

                    mGiacenza = value;

                    RaiseNotifyPropertyChanged("Giacenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "GiacenzaFisica")]
        public decimal GiacenzaFisica
        {
            get { return mGiacenzaFisica; }
            set
            {
                if (mGiacenzaFisica != value)
                {
                    RaiseNotifyPropertyChanging("GiacenzaFisica");

                    mGiacenzaFisica = value;

                    RaiseNotifyPropertyChanged("GiacenzaFisica");
                }
            }
        }

        /// <summary>
        /// Any decimal is accepted here, including negative values and zero. Setting it leaves
        /// Giacenza and GiacenzaFisica untouched.
        /// </summary>
        [DataMember]
        [Column(Name = "QuantitaRettifica")]
        public decimal QuantitaRettifica
        {
            get { return mQuantitaRettifica; }
            set
            {
                if (mQuantitaRettifica != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaRettifica");

                    mQuantitaRettifica = value;

                    RaiseNotifyPropertyChanged("QuantitaRettifica");
                }
            }
        }

        /// <summary>
        /// ImportatoDaFile is a flag that is only stored and reported. Nothing in this class reads
        /// it or changes other values because of it.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportatoDaFile")]
        public bool ImportatoDaFile
        {
            get { return mImportatoDaFile; }
            set
            {
                if (mImportatoDaFile != value)
                {
                    RaiseNotifyPropertyChanging("ImportatoDaFile");

                    mImportatoDaFile = value;

                    RaiseNotifyPropertyChanged("ImportatoDaFile");
                }
            }
        }

        /// <summary>
        /// The value is stored as given, and no numbering happens in this class. It stays at the
        /// default 0 until a caller assigns a number.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMovimentazione")]
        public Int32 NrDettaglioMovimentazione
        {
            get { return mNrDettaglioMovimentazione; }
            set
            {
                if (mNrDettaglioMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovimentazione");

                    mNrDettaglioMovimentazione = value;

                    RaiseNotifyPropertyChanged("NrDettaglioMovimentazione");
                }
            }
        }

        /// <summary>
        /// This is one of the three flags read by GestitoDettagliOrUbicazioni. A change here is
        /// reported only under its own name, so a listener bound to the computed property has to
        /// treat this notice as a change of that result too.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni
        {
            get { return mDeposito_GestisceUbicazioni; }
            set
            {
                if (mDeposito_GestisceUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");

                    mDeposito_GestisceUbicazioni = value;

                    RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
                }
            }
        }

        /// <summary>
        /// The value is held as a short, so it cannot go outside -32768 to 32767. No validation
        /// limits it to the four coordinate pairs the row actually carries.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito_NumeroCoordinate")]
        public short Deposito_NumeroCoordinate
        {
            get { return mDeposito_NumeroCoordinate; }
            set
            {
                if (mDeposito_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");

                    mDeposito_NumeroCoordinate = value;

                    RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
                }
            }
        }

        /// <summary>
        /// This flag is not read by GestitoDettagliOrUbicazioni, so changing it never alters that
        /// result.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito_UbicazioniFacoltative")]
        public bool Deposito_UbicazioniFacoltative
        {
            get { return mDeposito_UbicazioniFacoltative; }
            set
            {
                if (mDeposito_UbicazioniFacoltative != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_UbicazioniFacoltative");

                    mDeposito_UbicazioniFacoltative = value;

                    RaiseNotifyPropertyChanged("Deposito_UbicazioniFacoltative");
                }
            }
        }

        /// <summary>
        /// GestitoLotti is the first operand of GestitoDettagliOrUbicazioni. Because || stops at
        /// the first true operand, the other two flags are not read while this one is true, and the
        /// result is true whatever they hold.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get { return mGestitoLotti; }
            set
            {
                if (mGestitoLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoLotti");

                    mGestitoLotti = value;

                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        /// <summary>
        /// LottiAutomatici, GeneraCodiceLottoPreSalvataggio and ClasseNumerazioneLotti are stored
        /// side by side, but no lot code is generated here and none of them depends on
        /// GestitoLotti. A null ClasseNumerazioneLotti is accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "LottiAutomatici")]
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

        [DataMember]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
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
        /// The column alias is CodClasseNumerazioneLotti, while the notices and the serialized
        /// member carry the name ClasseNumerazioneLotti.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseNumerazioneLotti")]
        public String ClasseNumerazioneLotti
        {
            get { return mClasseNumerazioneLotti; }
            set
            {
                if (mClasseNumerazioneLotti != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");

                    mClasseNumerazioneLotti = value;

                    RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }

        /// <summary>
        /// This is the second flag read by GestitoDettagliOrUbicazioni. It is read only when
        /// GestitoLotti is false, and it is reported under its own name only.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole
        {
            get { return mGestitoMatricole; }
            set
            {
                if (mGestitoMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GestitoMatricole");

                    mGestitoMatricole = value;

                    RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }

        /// <summary>
        /// MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio and ClasseNumerazioneMatricole
        /// follow the lot settings one to one. They are only stored, and no serial code is produced
        /// in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "MatricoleAutomatiche")]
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

        [DataMember]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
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

        [DataMember]
        [Column(Name = "GestisceMatricolaEsterna")]
        public bool GestisceMatricolaEsterna
        {
            get { return mGestisceMatricolaEsterna; }
            set
            {
                if (mGestisceMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("GestisceMatricolaEsterna");

                    mGestisceMatricolaEsterna = value;

                    RaiseNotifyPropertyChanged("GestisceMatricolaEsterna");
                }
            }
        }

        /// <summary>
        /// The column alias is CodClasseNumerazioneMatricole, while the notices and the serialized
        /// member use ClasseNumerazioneMatricole.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseNumerazioneMatricole")]
        public String ClasseNumerazioneMatricole
        {
            get { return mClasseNumerazioneMatricole; }
            set
            {
                if (mClasseNumerazioneMatricole != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");

                    mClasseNumerazioneMatricole = value;

                    RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }

        /// <summary>
        /// The four carico and scarico automatico flags for lots and serials are stored
        /// independently of LottiAutomatici and MatricoleAutomatiche. Any combination is accepted,
        /// with no cross-check between them.
        /// </summary>
        [DataMember]
        [Column(Name = "LottiCaricoAutomatico")]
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

        [DataMember]
        [Column(Name = "MatricoleCaricoAutomatico")]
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

        [DataMember]
        [Column(Name = "LottiScaricoAutomatico")]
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

        [DataMember]
        [Column(Name = "MatricoleScaricoAutomatico")]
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
        /// GestitoVarianti is not read by GestitoDettagliOrUbicazioni, so a row where only variants
        /// are managed gets false from that property.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoVarianti")]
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
        /// The column alias is NrVarianti while the property and its notices use NumeroVarianti.
        /// The value is held as a short and is not compared with the five variant slots.
        /// </summary>
        [DataMember]
        [Column(Name = "NrVarianti")]
        public short NumeroVarianti
        {
            get { return mNumeroVarianti; }
            set
            {
                if (mNumeroVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroVarianti");

                    mNumeroVarianti = value;

                    RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }

        /// <summary>
        /// Precompilata is a stored flag only. No property in this class reads it or changes
        /// because of it.
        /// </summary>
        [DataMember]
        [Column(Name = "Precompilata")]
        public bool Precompilata
        {
            get { return mPrecompilata; }
            set
            {
                if (mPrecompilata != value)
                {
                    RaiseNotifyPropertyChanging("Precompilata");

                    mPrecompilata = value;

                    RaiseNotifyPropertyChanged("Precompilata");
                }
            }
        }

        /// <summary>
        /// True when any one of lots, serial numbers or storage locations is managed, as on the
        /// article row. It raises no notice of its own and is not serialized.
        /// </summary>
        public Boolean GestitoDettagliOrUbicazioni
        {
          // The flags are read on every call, so the result always reflects their current values.
          // For example, with GestitoLotti and GestitoMatricole false and
          // Deposito_GestisceUbicazioni true it returns true. With all three false it returns
          // false, even when GestitoVarianti is true.
          get { return GestitoLotti || GestitoMatricole || Deposito_GestisceUbicazioni; }
        }

    }
}
