/*
 * Holds one detailed row that extends RigaScadenzaDistinteRaggruppata with due and document dates,
 * document and instalment references, bank and payment-type ids with their descriptions, and a set
 * of decimal amounts. Each backing field has a property, and the property's attributes let a
 * data-contract serializer carry the value and tie it to a named column. Every setter compares the
 * incoming value with the stored one. Only on a change does it raise the inherited changing
 * notification, store the value, and raise the changed notification. No property reads or adjusts
 * another, so a row can be filled in any order. The one method, IsParcella, classifies the row
 * from the inherited TipoAnagrafica and eight of the amounts.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Only members marked [DataMember] are serialized. The contract namespace becomes the XML
    /// namespace of every serialized instance, so changing it means both ends of any exchange must
    /// change with it.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaScadenzaDistinteDettagliata : RigaScadenzaDistinteRaggruppata
    {

        #region Dichiarazione Variabili

        /// <summary>
        /// Backing fields start at their CLR defaults until a setter or the serializer assigns
        /// them: DateTime.MinValue for dates, zero for ints and decimals, null for strings, false
        /// for the flag, and the zero value of each enum.
        /// </summary>
        private System.DateTime mDataScadenza;
        private string mPartita;
        /// <summary>
        /// Plain int with no range check: zero, negative or duplicate instalment numbers are stored
        /// as given.
        /// </summary>
        private int mRata;
        private string mNumeroDocumento;
        private System.DateTime mDataDocumento;
        private int mTipologiaPagamento;
        private int mIdDistintaAnticipi;
        private string mDescrizioneTipoPagamento;
        private string mAnnotazioni;
        private int mBancaCliFor;
        private int mBancaDitta;
        private int mIdScadenza;
        private string mDescrizioneBancaCliFor;
        private string mDescrizioneBancaDitta;
        /// <summary>
        /// Defaults to the enum value 0, whichever member, if any, the enum gives that value.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        /// <summary>
        /// The amounts mostly come in pairs, an unsuffixed value and a VB-suffixed one. Each is
        /// stored and notified on its own, and nothing here keeps a pair in step.
        /// </summary>
        private decimal mImportoDareVBApertura;
        private decimal mImportoAvereVBApertura;
        private decimal mDifferenzaCambioRiga;
        private decimal mImportoDareApertura;
        private decimal mImportoAvereApertura;
        private decimal mImportoIrpef;
        private decimal mImportoIrpefVB;
        private decimal mImportoEnasarco;
        private decimal mImportoEnasarcoVB;
        private decimal mEnasarcoPercipienti;
        private decimal mEnasarcoPercipientiVB;
        private decimal mEnasarcoAzienda;
        private decimal mEnasarcoAziendaVB;
        private decimal mImportoInps;
        private decimal mImportoInpsVB;
        private decimal mImportoInail;
        private decimal mImportoInailVB;
        private decimal mSaldoNettoVB;
        private bool mInsolutoNoSospensione;
        private string mContoContabile;
        private TipologiaDocumento mTipoDocumentoOriginale;
        private StatoAutorizzazioneScadenze mStatoAutorizzScad;
        /// <summary>
        /// These Azienda and PercVB amounts are stored like the others, but IsParcella never reads
        /// them.
        /// </summary>
        private decimal mImportoInpsAzienda;
        private decimal mImportoInpsAziendaVB;
        private decimal mImportoInpsPercVB;
        private decimal mImportoInailAzienda;
        private decimal mImportoInailAziendaVB;
        private decimal mImportoInailPercVB;
        #endregion

        #region Proprietà per la Tabella

        /// <summary>
        /// DateTime equality compares ticks and ignores Kind. Assigning the same instant tagged Utc
        /// over a stored Local value therefore counts as no change: no notification fires and the
        /// old Kind is kept.
        /// </summary>
        [DataMember]
        [Column(Name = "DataScadenza")]
        public System.DateTime DataScadenza
        {
            get
            {
                return mDataScadenza;
            }
            set
            {
                // The guard keeps repeated assignments silent. Without it, every write, including
                // the serializer writing through this setter, would raise both notifications even
                // when nothing changed.
                if (mDataScadenza != value)
                {
                    // Changing is raised while the field still holds the old value, and Changed
                    // only after the new one is stored. Reversing these steps would show listeners
                    // the wrong value at each point.
                    RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        /// <summary>
        /// String != compares contents, so an equal string from another instance is ignored. Null
        /// and an empty string count as different, so replacing null with an empty string raises
        /// both notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "Partita")]
        public string Partita
        {
            get
            {
                return mPartita;
            }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// The column is named NrRata rather than after the property, so anything that refers to
        /// the column must use that name.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRata")]
        public int Rata
        {
            get
            {
                return mRata;
            }
            set
            {
                if (mRata != value)
                {
                    RaiseNotifyPropertyChanging("Rata");
                    mRata = value;
                    RaiseNotifyPropertyChanged("Rata");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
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

        /// <summary>
        /// Tied to the column DataDoc. Defaults to DateTime.MinValue when never assigned, which
        /// callers should not mistake for a real date.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDoc")]
        public System.DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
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

        /// <summary>
        /// Holds only the integer id, from column IdTipologiaPagamento. The text sits separately in
        /// DescrizioneTipoPagamento, and setting one never updates the other.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologiaPagamento")]
        public int TipologiaPagamento
        {
            get
            {
                return mTipologiaPagamento;
            }
            set
            {
                if (mTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamento");
                    mTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamento");
                }
            }
        }

        /// <summary>
        /// Zero, the default, is stored like any other id. No setter here distinguishes "not set"
        /// from a real value.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistintaAnticipi")]
        public int IdDistintaAnticipi
        {
            get
            {
                return mIdDistintaAnticipi;
            }
            set
            {
                if (mIdDistintaAnticipi != value)
                {
                    RaiseNotifyPropertyChanging("IdDistintaAnticipi");
                    mIdDistintaAnticipi = value;
                    RaiseNotifyPropertyChanged("IdDistintaAnticipi");
                }
            }
        }

        /// <summary>
        /// Column Pagamento feeds this description. The name differs from the property's.
        /// </summary>
        [DataMember]
        [Column(Name = "Pagamento")]
        public string DescrizioneTipoPagamento
        {
            get
            {
                return mDescrizioneTipoPagamento;
            }
            set
            {
                if (mDescrizioneTipoPagamento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipoPagamento");
                    mDescrizioneTipoPagamento = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipoPagamento");
                }
            }
        }

        [DataMember]
        [Column(Name = "Annotazioni")]
        public string Annotazioni
        {
            get
            {
                return mAnnotazioni;
            }
            set
            {
                if (mAnnotazioni != value)
                {
                    RaiseNotifyPropertyChanging("Annotazioni");
                    mAnnotazioni = value;
                    RaiseNotifyPropertyChanged("Annotazioni");
                }
            }
        }

        /// <summary>
        /// The id comes from column IdBancaCliente. Its description is the separate
        /// DescrizioneBancaCliFor, and the two are set independently.
        /// </summary>
        [DataMember]
        [Column(Name = "IdBancaCliente")]
        public int BancaCliFor
        {
            get
            {
                return mBancaCliFor;
            }
            set
            {
                if (mBancaCliFor != value)
                {
                    RaiseNotifyPropertyChanging("BancaCliFor");
                    mBancaCliFor = value;
                    RaiseNotifyPropertyChanged("BancaCliFor");
                }
            }
        }

        /// <summary>
        /// Names cross over here: this int property maps to column IdBancaDitta, while the column
        /// literally named BancaDitta feeds the string property DescrizioneBancaDitta. Neither name
        /// should be read as matching the other.
        /// </summary>
        [DataMember]
        [Column(Name = "IdBancaDitta")]
        public int BancaDitta
        {
            get
            {
                return mBancaDitta;
            }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza
        {
            get
            {
                return mIdScadenza;
            }
            set
            {
                if (mIdScadenza != value)
                {
                    RaiseNotifyPropertyChanging("IdScadenza");
                    mIdScadenza = value;
                    RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }

        /// <summary>
        /// Mapped to the generic column name Descrizione, not to a name that mentions the bank.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string DescrizioneBancaCliFor
        {
            get
            {
                return mDescrizioneBancaCliFor;
            }
            set
            {
                if (mDescrizioneBancaCliFor != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBancaCliFor");
                    mDescrizioneBancaCliFor = value;
                    RaiseNotifyPropertyChanged("DescrizioneBancaCliFor");
                }
            }
        }

        /// <summary>
        /// The column name here equals the name of the int property BancaDitta above, but this
        /// property holds a string.
        /// </summary>
        [DataMember]
        [Column(Name = "BancaDitta")]
        public string DescrizioneBancaDitta
        {
            get
            {
                return mDescrizioneBancaDitta;
            }
            set
            {
                if (mDescrizioneBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBancaDitta");
                    mDescrizioneBancaDitta = value;
                    RaiseNotifyPropertyChanged("DescrizioneBancaDitta");
                }
            }
        }

        /// <summary>
        /// Enum comparison uses the underlying value, so two member names that share a value
        /// compare equal and raise no notification.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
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
        /// Decimal equality ignores scale: 1.0 and 1.00 compare equal. Assigning 1.00 over a stored
        /// 1.0 is skipped, and the field keeps the scale 1.0, which shows when the value is
        /// formatted.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVBApertura")]
        public decimal ImportoDareVBApertura
        {
            get
            {
                return mImportoDareVBApertura;
            }
            set
            {
                if (mImportoDareVBApertura != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareVBApertura");
                    mImportoDareVBApertura = value;
                    RaiseNotifyPropertyChanged("ImportoDareVBApertura");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoAvereVBApertura")]
        public decimal ImportoAvereVBApertura
        {
            get
            {
                return mImportoAvereVBApertura;
            }
            set
            {
                if (mImportoAvereVBApertura != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereVBApertura");
                    mImportoAvereVBApertura = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVBApertura");
                }
            }
        }

        /// <summary>
        /// Stored as given. Nothing in this class computes it from the opening debit and credit
        /// amounts beside it.
        /// </summary>
        [DataMember]
        [Column(Name = "DifferenzaCambioRiga")]
        public decimal DifferenzaCambioRiga
        {
            get
            {
                return mDifferenzaCambioRiga;
            }
            set
            {
                if (mDifferenzaCambioRiga != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaCambioRiga");
                    mDifferenzaCambioRiga = value;
                    RaiseNotifyPropertyChanged("DifferenzaCambioRiga");
                }
            }
        }

        /// <summary>
        /// The unsuffixed opening amounts are independent of their VB counterparts above. Setting
        /// one leaves the other unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareApertura")]
        public decimal ImportoDareApertura
        {
            get
            {
                return mImportoDareApertura;
            }
            set
            {
                if (mImportoDareApertura != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareApertura");
                    mImportoDareApertura = value;
                    RaiseNotifyPropertyChanged("ImportoDareApertura");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoAvereApertura")]
        public decimal ImportoAvereApertura
        {
            get
            {
                return mImportoAvereApertura;
            }
            set
            {
                if (mImportoAvereApertura != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereApertura");
                    mImportoAvereApertura = value;
                    RaiseNotifyPropertyChanged("ImportoAvereApertura");
                }
            }
        }

        /// <summary>
        /// One of the eight amounts IsParcella tests for non-zero. Any non-zero value, negative
        /// included, can mark an agent row.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoIrpef")]
        public decimal ImportoIrpef
        {
            get
            {
                return mImportoIrpef;
            }
            set
            {
                if (mImportoIrpef != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIrpef");
                    mImportoIrpef = value;
                    RaiseNotifyPropertyChanged("ImportoIrpef");
                }
            }
        }

        /// <summary>
        /// Also tested by IsParcella. A non-zero VB value alone is enough, even if ImportoIrpef is
        /// zero.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoIrpefVB")]
        public decimal ImportoIrpefVB
        {
            get
            {
                return mImportoIrpefVB;
            }
            set
            {
                if (mImportoIrpefVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIrpefVB");
                    mImportoIrpefVB = value;
                    RaiseNotifyPropertyChanged("ImportoIrpefVB");
                }
            }
        }


        /// <summary>
        /// Tested by IsParcella together with its VB counterpart below.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoEnasarco")]
        public decimal ImportoEnasarco
        {
            get
            {
                return mImportoEnasarco;
            }
            set
            {
                if (mImportoEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarco");
                    mImportoEnasarco = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarco");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoEnasarcoVB")]
        public decimal ImportoEnasarcoVB
        {
            get
            {
                return mImportoEnasarcoVB;
            }
            set
            {
                if (mImportoEnasarcoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarcoVB");
                    mImportoEnasarcoVB = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarcoVB");
                }
            }
        }

        /// <summary>
        /// Column EnasarcoPerc. IsParcella does not read this value, so a non-zero amount here on
        /// its own does not change that method's result.
        /// </summary>
        [DataMember]
        [Column(Name = "EnasarcoPerc")]
        public decimal EnasarcoPercipienti
        {
            get
            {
                return mEnasarcoPercipienti;
            }
            set
            {
                if (mEnasarcoPercipienti != value)
                {
                    RaiseNotifyPropertyChanging("EnasarcoPercipienti");
                    mEnasarcoPercipienti = value;
                    RaiseNotifyPropertyChanged("EnasarcoPercipienti");
                }
            }
        }

        [DataMember]
        [Column(Name = "EnasarcoPercVB")]
        public decimal EnasarcoPercipientiVB
        {
            get
            {
                return mEnasarcoPercipientiVB;
            }
            set
            {
                if (mEnasarcoPercipientiVB != value)
                {
                    RaiseNotifyPropertyChanging("EnasarcoPercipientiVB");
                    mEnasarcoPercipientiVB = value;
                    RaiseNotifyPropertyChanged("EnasarcoPercipientiVB");
                }
            }
        }

        /// <summary>
        /// Column EnasarcoAz. Like EnasarcoPercipienti, it plays no part in IsParcella.
        /// </summary>
        [DataMember]
        [Column(Name = "EnasarcoAz")]
        public decimal EnasarcoAzienda
        {
            get
            {
                return mEnasarcoAzienda;
            }
            set
            {
                if (mEnasarcoAzienda != value)
                {
                    RaiseNotifyPropertyChanging("EnasarcoAzienda");
                    mEnasarcoAzienda = value;
                    RaiseNotifyPropertyChanged("EnasarcoAzienda");
                }
            }
        }

        [DataMember]
        [Column(Name = "EnasarcoAzVB")]
        public decimal EnasarcoAziendaVB
        {
            get
            {
                return mEnasarcoAziendaVB;
            }
            set
            {
                if (mEnasarcoAziendaVB != value)
                {
                    RaiseNotifyPropertyChanging("EnasarcoAziendaVB");
                    mEnasarcoAziendaVB = value;
                    RaiseNotifyPropertyChanged("EnasarcoAziendaVB");
                }
            }
        }


        /// <summary>
        /// Tested by IsParcella, as is ImportoInpsVB below.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoInps")]
        public decimal ImportoInps
        {
            get
            {
                return mImportoInps;
            }
            set
            {
                if (mImportoInps != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInps");
                    mImportoInps = value;
                    RaiseNotifyPropertyChanged("ImportoInps");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoInpsVB")]
        public decimal ImportoInpsVB
        {
            get
            {
                return mImportoInpsVB;
            }
            set
            {
                if (mImportoInpsVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInpsVB");
                    mImportoInpsVB = value;
                    RaiseNotifyPropertyChanged("ImportoInpsVB");
                }
            }
        }

        /// <summary>
        /// Tested by IsParcella, as is ImportoInailVB below.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoInail")]
        public decimal ImportoInail
        {
            get
            {
                return mImportoInail;
            }
            set
            {
                if (mImportoInail != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInail");
                    mImportoInail = value;
                    RaiseNotifyPropertyChanged("ImportoInail");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoInailVB")]
        public decimal ImportoInailVB
        {
            get
            {
                return mImportoInailVB;
            }
            set
            {
                if (mImportoInailVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInailVB");
                    mImportoInailVB = value;
                    RaiseNotifyPropertyChanged("ImportoInailVB");
                }
            }
        }

        /// <summary>
        /// A stored value only. The class never derives it from the other amounts, so it matches
        /// them only if whoever fills the row sets it that way.
        /// </summary>
        [DataMember]
        [Column(Name = "SaldoNettoVB")]
        public decimal SaldoNettoVB
        {
            get
            {
                return mSaldoNettoVB;
            }
            set
            {
                if (mSaldoNettoVB != value)
                {
                    RaiseNotifyPropertyChanging("SaldoNettoVB");
                    mSaldoNettoVB = value;
                    RaiseNotifyPropertyChanged("SaldoNettoVB");
                }
            }
        }

        /// <summary>
        /// Column InsolutoNoSosp. Defaults to false when never assigned or when absent from the
        /// serialized data.
        /// </summary>
        [DataMember]
        [Column(Name = "InsolutoNoSosp")]
        public bool InsolutoNoSospensione
        {
            get
            {
                return mInsolutoNoSospensione;
            }
            set
            {
                if (mInsolutoNoSospensione != value)
                {
                    RaiseNotifyPropertyChanging("InsolutoNoSospensione");
                    mInsolutoNoSospensione = value;
                    RaiseNotifyPropertyChanged("InsolutoNoSospensione");
                }
            }
        }

        /// <summary>
        /// Column CodConto. It is kept as a string, so leading zeros and non-numeric codes survive
        /// unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public string ContoContabile
        {
            get
            {
                return mContoContabile;
            }
            set
            {
                if (mContoContabile != value)
                {
                    RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        /// <summary>
        /// Kept apart from TipoDocumento. The two may differ, and neither setter touches the other.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocOriginale")]
        public TipologiaDocumento TipoDocumentoOriginale
        {
            get
            {
                return mTipoDocumentoOriginale;
            }
            set
            {
                if (mTipoDocumentoOriginale != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoOriginale");
                    mTipoDocumentoOriginale = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoOriginale");
                }
            }
        }
        /// <summary>
        /// The property, field and column all share the abbreviated name StatoAutorizzScad. Until
        /// assigned, it holds the enum's zero value.
        /// </summary>
        [DataMember]
		[Column(Name = "StatoAutorizzScad")]
        public StatoAutorizzazioneScadenze StatoAutorizzScad
		{
            get
            {
                return mStatoAutorizzScad;
            }
            set
            {
                if (mStatoAutorizzScad != value)
                {
                    RaiseNotifyPropertyChanging("StatoAutorizzScad");
                    mStatoAutorizzScad = value;
                    RaiseNotifyPropertyChanged("StatoAutorizzScad");
                }
            }
        }
    
        /// <summary>
        /// Not consulted by IsParcella, unlike ImportoInps.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoInpsAzienda")]
        public decimal ImportoInpsAzienda
        {
            get
            {
                return mImportoInpsAzienda;
            }
            set
            {
                if (mImportoInpsAzienda != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInpsAzienda");
                    mImportoInpsAzienda = value;
                    RaiseNotifyPropertyChanged("ImportoInpsAzienda");
                }
            }
        }
    
    
        [DataMember]
        [Column(Name = "ImportoInpsAziendaVB")]
        public decimal ImportoInpsAziendaVB
        {
            get
            {
                return mImportoInpsAziendaVB;
            }
            set
            {
                if (mImportoInpsAziendaVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInpsAziendaVB");
                    mImportoInpsAziendaVB = value;
                    RaiseNotifyPropertyChanged("ImportoInpsAziendaVB");
                }
            }
        }
    
    
        /// <summary>
        /// Only this VB-suffixed field exists for the percipient INPS amount; there is no
        /// unsuffixed counterpart to keep alongside it.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoInpsPercVB")]
        public decimal ImportoInpsPercVB
        {
            get
            {
                return mImportoInpsPercVB;
            }
            set
            {
                if (mImportoInpsPercVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInpsPercVB");
                    mImportoInpsPercVB = value;
                    RaiseNotifyPropertyChanged("ImportoInpsPercVB");
                }
            }
        }
    
    
        /// <summary>
        /// Not consulted by IsParcella, unlike ImportoInail.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoInailAzienda")]
        public decimal ImportoInailAzienda
        {
            get
            {
                return mImportoInailAzienda;
            }
            set
            {
                if (mImportoInailAzienda != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInailAzienda");
                    mImportoInailAzienda = value;
                    RaiseNotifyPropertyChanged("ImportoInailAzienda");
                }
            }
        }
    
        [DataMember]
        [Column(Name = "ImportoInailAziendaVB")]
        public decimal ImportoInailAziendaVB
        {
            get
            {
                return mImportoInailAziendaVB;
            }
            set
            {
                if (mImportoInailAziendaVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInailAziendaVB");
                    mImportoInailAziendaVB = value;
                    RaiseNotifyPropertyChanged("ImportoInailAziendaVB");
                }
            }
        }
    
        /// <summary>
        /// Like ImportoInpsPercVB, it has no unsuffixed counterpart field.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoInailPercVB")]
        public decimal ImportoInailPercVB
        {
            get
            {
                return mImportoInailPercVB;
            }
            set
            {
                if (mImportoInailPercVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInailPercVB");
                    mImportoInailPercVB = value;
                    RaiseNotifyPropertyChanged("ImportoInailPercVB");
                }
            }
        }
    
        #endregion

        /// <summary>
        /// Returns true only when the inherited TipoAnagrafica equals TipoAnagrafica.Agente and at
        /// least one of ImportoEnasarco, ImportoInps, ImportoIrpef, ImportoInail or their VB
        /// counterparts is non-zero. The Azienda, Percipienti and PercVB amounts are ignored. The
        /// result is computed on each call and never cached, so it follows later property changes.
        /// </summary>
        public bool IsParcella()
        {
            // The && short-circuits, so no amount is read for other TipoAnagrafica values.
            // Examples: an agent with only ImportoIrpefVB = 12.50 gives true; an agent whose eight
            // amounts are 0.00 but with EnasarcoAzienda = 5 gives false; a non-agent with
            // ImportoIrpef = 100 gives false. 0.00 equals 0, so scale alone never makes an amount
            // count.
            return (TipoAnagrafica == TipoAnagrafica.Agente && (ImportoEnasarco != 0 || ImportoEnasarcoVB != 0 ||
                                                               ImportoInps != 0 || ImportoInpsVB != 0 ||
                                                               ImportoIrpef != 0 || ImportoIrpefVB != 0 ||
                                                               ImportoInail != 0 || ImportoInailVB != 0));
        }

    }
}
