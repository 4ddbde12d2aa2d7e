/*
 * A flat data record. Each private field is exposed by exactly one property, which carries a
 * serialization marker and a column name. Every setter follows the same steps: compare, raise a
 * changing notification, store, raise a changed notification, and the steps run only when the new
 * value differs from the stored one. Nothing in the class links properties to one another. The
 * quantities in base and non-base units, the conversion factor and the dependent analytic codes
 * are each set on their own by whoever fills the row. Three read-only properties at the end
 * combine flag columns on every read and are neither serialized nor mapped. The parameterless
 * constructor leaves every field at its default, so a fresh row has null strings, zero numbers,
 * false flags, enum value 0 and DateTime.MinValue dates.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// The namespace URI is part of the serialized contract, so a peer must use the same string for
    /// members to match. The class inherits from AbstractTempTableItem, and the notification
    /// methods called by every setter come from outside this class.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSelezioneAnalisiFabbisogni : AbstractTempTableItem
    {
        #region Continenti

        /// <summary>
        /// Enum here resolves to the Pellarex.Enum namespace, not System.Enum, because the enclosing
        /// Pellarex namespace is searched before the file's using directives.
        /// </summary>
        Enum.TipologiaDocumento mTipoDocumento;

        /// <summary>
        /// Each field from here down backs exactly one public property. In this class a field is
        /// written only by that property's setter, or left at its default by the constructor.
        /// </summary>
        int mIdDocumento;

        /// <summary>
        /// Holds the value exposed as NumeroDistinta, which is mapped to the column "NrDistinta".
        /// </summary>
        int mNumeroDistinta;

        /// <summary>
        /// A short, so Priorita accepts any value from -32768 to 32767, and nothing here limits it
        /// further.
        /// </summary>
        short mPriorita;

        string mNumeroDocumento;

        /// <summary>
        /// Starts as DateTime.MinValue. Assigning DateTime.MinValue to a fresh row therefore raises
        /// no notification.
        /// </summary>
        DateTime mDataDocumento;

        int mIdRiga;

        int mNumeroRiga;

        int mIdDistintaBase;

        int mIdRevisione;

        int mIdConfigurazione;

        Enum.TipoRigaLegameDistintaBase mTipoArticoloProduzione;

        string mArticolo;

        string mDescrizione;

        string mUnitaMisura;

        string mUnitaMisuraBase;

        /// <summary>
        /// Starts at 0m. Nothing in this class reads it to convert between the quantity pairs
        /// below.
        /// </summary>
        decimal mFattoreConversione;

        bool mFattoreConversioneVariabile;

        decimal mQuantitaRichiesta;

        decimal mQuantitaRichiestaBase;

        decimal mQuantitaDaProdurre;

        decimal mQuantitaDaProdurreBase;

        decimal mQuantitaEvasa;

        decimal mQuantitaEvasaBase;

        /// <summary>
        /// This field backs QuantitaProdotta, not QuantitaProdottaBase, despite its suffix. The two
        /// produced quantities are stored apart.
        /// </summary>
        decimal mQtaProdottaBase;

        /// <summary>
        /// Backs QuantitaProdottaBase. It is separate from mQtaProdottaBase, so setting one
        /// produced quantity never changes the other.
        /// </summary>
        decimal mQuantitaProdottaBase;

        /// <summary>
        /// Starts as DateTime.MinValue, like mDataDocumento.
        /// </summary>
        DateTime mDataPresuntaConsegna;

        string mRagioneSociale;

        int mIdAnagrafica;

        int mIdAnagraficaFornitore;

        string mRagioneSocialeFornitore;

        string mCausaleScaricoMateriali;

        bool mCausaleScaricoMateriali_MovimentoDaDepositoADeposito;

        /// <summary>
        /// The enum's default value 0 is what a fresh row holds here, whether or not Segno defines
        /// a member for 0.
        /// </summary>
        Enum.Segno mCausaleScaricoMateriali_FlagQtaDisponibile;

        string mDeposito;

        bool mDeposito_GestisceUbicazioni;

        /// <summary>
        /// A short that is read back unchanged. The class does not check it against
        /// Deposito_GestisceUbicazioni.
        /// </summary>
        short mDeposito_NumeroCoordinate;

        bool mDeposito_UbicazioniFacoltative;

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

        string mCausaleAnaliticaCommessa;

        string mCommessa;

        string mSottoCommessa;

        string mCentroDiCosto;

        string mSottoCentroDiCosto;

        #endregion Continenti

        #region Colonne

        /// <summary>
        /// Serialized under its property name and mapped to the column "TipoDocumento". Enum
        /// comparison uses the underlying integer, so any integer cast to TipologiaDocumento is
        /// accepted, defined member or not.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "TipoDocumento")]
        public Enum.TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                // The guard makes repeated assignments of the same value silent. Writing the same
                // value twice raises notifications only the first time, which keeps listeners from
                // reacting to no-op writes.
                if ((this.mTipoDocumento != value))
                {
                    // Raised before the field changes, so a handler reading TipoDocumento at this
                    // moment still sees the old value.
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    // Raised after the store, so handlers now read the new value. The property
                    // name is a string literal, so a property rename must update both strings.
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// The column is named "IdDoc" while the property and notifications use "IdDocumento".
        /// Renaming the property changes neither the column name nor the DataMember name
        /// automatically.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return this.mIdDocumento; }
            set
            {
                // Integer equality: on a fresh row IdDocumento is 0, so setting 0 raises nothing,
                // while setting 5 raises both notifications once.
                if ((this.mIdDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Mapped to "NrDistinta", an abbreviated column name that differs from the property name.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "NrDistinta")]
        public int NumeroDistinta
        {
            get { return this.mNumeroDistinta; }
            set
            {
                if ((this.mNumeroDistinta != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDistinta");
                    this.mNumeroDistinta = value;
                    this.RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }

        /// <summary>
        /// Column and property share the name "Priorita". Negative values pass the setter
        /// unchanged.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Priorita")]
        public short Priorita
        {
            get { return this.mPriorita; }
            set
            {
                if ((this.mPriorita != value))
                {
                    this.RaiseNotifyPropertyChanging("Priorita");
                    this.mPriorita = value;
                    this.RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// String inequality in C# compares contents ordinally, not references. An equal string
        /// built elsewhere raises no notification.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                // Null and the empty string count as different. Going from null to "" fires both
                // notifications. A case-only change such as "a1" to "A1" also counts as a change.
                if ((this.mNumeroDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares only ticks, not Kind.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                // A new value with the same ticks but a different Kind, for example Utc instead of
                // Local, is treated as unchanged. The stored Kind is then kept.
                if ((this.mDataDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Column and property share the name "IdRiga". Like the other integer keys, it starts at
        /// 0.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdRiga")]
        public int IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                if ((this.mIdRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Mapped to the column "NrRiga", a shortened form of the property name.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return this.mNumeroRiga; }
            set
            {
                if ((this.mNumeroRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    this.mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Mapped to "IdDistinta", while the property adds the suffix "Base". Notifications carry
        /// "IdDistintaBase".
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdDistinta")]
        public int IdDistintaBase
        {
            get { return this.mIdDistintaBase; }
            set
            {
                if ((this.mIdDistintaBase != value))
                {
                    this.RaiseNotifyPropertyChanging("IdDistintaBase");
                    this.mIdDistintaBase = value;
                    this.RaiseNotifyPropertyChanged("IdDistintaBase");
                }
            }
        }

        /// <summary>
        /// Plain integer column. The setter accepts any value, including 0 and negatives.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdRevisione")]
        public int IdRevisione
        {
            get { return this.mIdRevisione; }
            set
            {
                if ((this.mIdRevisione != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRevisione");
                    this.mIdRevisione = value;
                    this.RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        /// <summary>
        /// Plain integer column with the same change-only notification as the other keys.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdConfigurazione")]
        public int IdConfigurazione
        {
            get { return this.mIdConfigurazione; }
            set
            {
                if ((this.mIdConfigurazione != value))
                {
                    this.RaiseNotifyPropertyChanging("IdConfigurazione");
                    this.mIdConfigurazione = value;
                    this.RaiseNotifyPropertyChanged("IdConfigurazione");
                }
            }
        }

        /// <summary>
        /// Typed with the Pellarex.Enum enum TipoRigaLegameDistintaBase. The column name
        /// "TipoArticoloProduzione" matches the property, not the enum.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "TipoArticoloProduzione")]
        public Enum.TipoRigaLegameDistintaBase TipoArticoloProduzione
        {
            get { return this.mTipoArticoloProduzione; }
            set
            {
                if ((this.mTipoArticoloProduzione != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoArticoloProduzione");
                    this.mTipoArticoloProduzione = value;
                    this.RaiseNotifyPropertyChanged("TipoArticoloProduzione");
                }
            }
        }

        /// <summary>
        /// Mapped to "CodArt". Notifications use "Articolo", so listeners must subscribe by the
        /// property name, not the column name.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodArt")]
        public string Articolo
        {
            get { return this.mArticolo; }
            set
            {
                if ((this.mArticolo != value))
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// String column with the same ordinal change check. A null description stays null until a
        /// setter assigns something else.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if ((this.mDescrizione != value))
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Mapped to "CodUnMis". It is unrelated in code to UnitaMisuraBase, and both may hold the
        /// same string.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return this.mUnitaMisura; }
            set
            {
                if ((this.mUnitaMisura != value))
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Mapped to "CodUnMisBase". No check here ties it to UnitaMisura or FattoreConversione.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get { return this.mUnitaMisuraBase; }
            set
            {
                if ((this.mUnitaMisuraBase != value))
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    this.mUnitaMisuraBase = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// Decimal column, 0m on a fresh row. Nothing in this class multiplies or divides by it.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return this.mFattoreConversione; }
            set
            {
                // Decimal equality ignores scale. If 2.5m is stored and 2.50m is assigned, the
                // values compare equal, no notification fires, and the field keeps 2.5m with its
                // original scale.
                if ((this.mFattoreConversione != value))
                {
                    this.RaiseNotifyPropertyChanging("FattoreConversione");
                    this.mFattoreConversione = value;
                    this.RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        /// <summary>
        /// Boolean flag stored beside FattoreConversione. No code here reads it to decide how the
        /// factor is used.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "FattoreConversioneVariabile")]
        public bool FattoreConversioneVariabile
        {
            get { return this.mFattoreConversioneVariabile; }
            set
            {
                if ((this.mFattoreConversioneVariabile != value))
                {
                    this.RaiseNotifyPropertyChanging("FattoreConversioneVariabile");
                    this.mFattoreConversioneVariabile = value;
                    this.RaiseNotifyPropertyChanged("FattoreConversioneVariabile");
                }
            }
        }

        /// <summary>
        /// Mapped to "QtaRichiesta". Setting it leaves QuantitaRichiestaBase untouched, so both
        /// values must be supplied by the caller.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "QtaRichiesta")]
        public decimal QuantitaRichiesta
        {
            get { return this.mQuantitaRichiesta; }
            set
            {
                if ((this.mQuantitaRichiesta != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaRichiesta");
                    this.mQuantitaRichiesta = value;
                    this.RaiseNotifyPropertyChanged("QuantitaRichiesta");
                }
            }
        }

        /// <summary>
        /// Mapped to "QtaRichiestaBase". It is independent of QuantitaRichiesta and of the
        /// conversion factor in this class.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "QtaRichiestaBase")]
        public decimal QuantitaRichiestaBase
        {
            get { return this.mQuantitaRichiestaBase; }
            set
            {
                if ((this.mQuantitaRichiestaBase != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaRichiestaBase");
                    this.mQuantitaRichiestaBase = value;
                    this.RaiseNotifyPropertyChanged("QuantitaRichiestaBase");
                }
            }
        }

        /// <summary>
        /// Mapped to "QtaDaProdurre". No rule here compares it with QuantitaRichiesta, so it may
        /// exceed it or be negative.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "QtaDaProdurre")]
        public decimal QuantitaDaProdurre
        {
            get { return this.mQuantitaDaProdurre; }
            set
            {
                if ((this.mQuantitaDaProdurre != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDaProdurre");
                    this.mQuantitaDaProdurre = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDaProdurre");
                }
            }
        }

        /// <summary>
        /// Base-unit counterpart, mapped to "QtaDaProdurreBase" and set on its own.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "QtaDaProdurreBase")]
        public decimal QuantitaDaProdurreBase
        {
            get { return this.mQuantitaDaProdurreBase; }
            set
            {
                if ((this.mQuantitaDaProdurreBase != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDaProdurreBase");
                    this.mQuantitaDaProdurreBase = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDaProdurreBase");
                }
            }
        }

        /// <summary>
        /// Mapped to "QtaEvasa". Any decimal is accepted, and zero is the fresh-row value.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "QtaEvasa")]
        public decimal QuantitaEvasa
        {
            get { return this.mQuantitaEvasa; }
            set
            {
                if ((this.mQuantitaEvasa != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaEvasa");
                    this.mQuantitaEvasa = value;
                    this.RaiseNotifyPropertyChanged("QuantitaEvasa");
                }
            }
        }

        /// <summary>
        /// Mapped to "QtaEvasaBase" and filled independently of QuantitaEvasa.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "QtaEvasaBase")]
        public decimal QuantitaEvasaBase
        {
            get { return this.mQuantitaEvasaBase; }
            set
            {
                if ((this.mQuantitaEvasaBase != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaEvasaBase");
                    this.mQuantitaEvasaBase = value;
                    this.RaiseNotifyPropertyChanged("QuantitaEvasaBase");
                }
            }
        }

        /// <summary>
        /// Mapped to "QtaProdotta" but stored in mQtaProdottaBase. Reads and writes of
        /// QuantitaProdotta never touch mQuantitaProdottaBase.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "QtaProdotta")]
        public decimal QuantitaProdotta
        {
            get { return this.mQtaProdottaBase; }
            set
            {
                if ((this.mQtaProdottaBase != value))
                {
                    // The notification name is "QuantitaProdotta", matching the property, even
                    // though the field name ends in "Base".
                    this.RaiseNotifyPropertyChanging("QuantitaProdotta");
                    this.mQtaProdottaBase = value;
                    this.RaiseNotifyPropertyChanged("QuantitaProdotta");
                }
            }
        }

        /// <summary>
        /// Mapped to "QtaProdottaBase" and stored in mQuantitaProdottaBase. Setting it does not
        /// affect QuantitaProdotta.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "QtaProdottaBase")]
        public decimal QuantitaProdottaBase
        {
            get { return this.mQuantitaProdottaBase; }
            set
            {
                if ((this.mQuantitaProdottaBase != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaProdottaBase");
                    this.mQuantitaProdottaBase = value;
                    this.RaiseNotifyPropertyChanged("QuantitaProdottaBase");
                }
            }
        }

        /// <summary>
        /// DateTime column with the ticks-only comparison described for DataDocumento. MinValue is
        /// its unset value.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DataPresuntaConsegna")]
        public DateTime DataPresuntaConsegna
        {
            get { return this.mDataPresuntaConsegna; }
            set
            {
                if ((this.mDataPresuntaConsegna != value))
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    this.mDataPresuntaConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        /// <summary>
        /// String column compared ordinally. Null on a fresh row.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                if ((this.mRagioneSociale != value))
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Integer column, 0 until set. It is not tied in code to RagioneSociale.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if ((this.mIdAnagrafica != value))
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Integer column for the second party. It is independent of IdAnagrafica.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdAnagraficaFornitore")]
        public int IdAnagraficaFornitore
        {
            get { return this.mIdAnagraficaFornitore; }
            set
            {
                if ((this.mIdAnagraficaFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
                    this.mIdAnagraficaFornitore = value;
                    this.RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
                }
            }
        }

        /// <summary>
        /// String column paired by name with IdAnagraficaFornitore, but set separately.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "RagioneSocialeFornitore")]
        public string RagioneSocialeFornitore
        {
            get { return this.mRagioneSocialeFornitore; }
            set
            {
                if ((this.mRagioneSocialeFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("RagioneSocialeFornitore");
                    this.mRagioneSocialeFornitore = value;
                    this.RaiseNotifyPropertyChanged("RagioneSocialeFornitore");
                }
            }
        }

        /// <summary>
        /// Mapped to "CodCausaleScarico". The two properties that follow use this column name as
        /// their prefix.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodCausaleScarico")]
        public string CausaleScaricoMateriali
        {
            get { return this.mCausaleScaricoMateriali; }
            set
            {
                if ((this.mCausaleScaricoMateriali != value))
                {
                    this.RaiseNotifyPropertyChanging("CausaleScaricoMateriali");
                    this.mCausaleScaricoMateriali = value;
                    this.RaiseNotifyPropertyChanged("CausaleScaricoMateriali");
                }
            }
        }

        /// <summary>
        /// Mapped to "CodCausaleScarico_MovDaDepADep". Changing CausaleScaricoMateriali does not
        /// reset this flag.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodCausaleScarico_MovDaDepADep")]
        public bool CausaleScaricoMateriali_MovimentoDaDepositoADeposito
        {
            get { return this.mCausaleScaricoMateriali_MovimentoDaDepositoADeposito; }
            set
            {
                if ((this.mCausaleScaricoMateriali_MovimentoDaDepositoADeposito != value))
                {
                    this.RaiseNotifyPropertyChanging("CausaleScaricoMateriali_MovimentoDaDepositoADeposito");
                    this.mCausaleScaricoMateriali_MovimentoDaDepositoADeposito = value;
                    this.RaiseNotifyPropertyChanged("CausaleScaricoMateriali_MovimentoDaDepositoADeposito");
                }
            }
        }

        /// <summary>
        /// Typed with Pellarex.Enum.Segno and mapped to "CodCausaleScarico_FlagQtaDisponibile".
        /// Like the flag above, it is not refreshed when the code changes.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodCausaleScarico_FlagQtaDisponibile")]
        public Enum.Segno CausaleScaricoMateriali_FlagQtaDisponibile
        {
            get { return this.mCausaleScaricoMateriali_FlagQtaDisponibile; }
            set
            {
                if ((this.mCausaleScaricoMateriali_FlagQtaDisponibile != value))
                {
                    this.RaiseNotifyPropertyChanging("CausaleScaricoMateriali_FlagQtaDisponibile");
                    this.mCausaleScaricoMateriali_FlagQtaDisponibile = value;
                    this.RaiseNotifyPropertyChanged("CausaleScaricoMateriali_FlagQtaDisponibile");
                }
            }
        }

        /// <summary>
        /// String column. The three Deposito_ properties below describe it, but they are set
        /// separately.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Deposito")]
        public string Deposito
        {
            get { return this.mDeposito; }
            set
            {
                if ((this.mDeposito != value))
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Read by GestisceUbicazioni and, through it, by GestitoDettagliOrUbicazioni. Changing it
        /// raises notifications only under this name.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Deposito_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni
        {
            get { return this.mDeposito_GestisceUbicazioni; }
            set
            {
                if ((this.mDeposito_GestisceUbicazioni != value))
                {
                    this.RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");
                    this.mDeposito_GestisceUbicazioni = value;
                    this.RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
                }
            }
        }

        /// <summary>
        /// Short column. Any value is accepted, whatever Deposito_GestisceUbicazioni holds.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Deposito_NumeroCoordinate")]
        public short Deposito_NumeroCoordinate
        {
            get { return this.mDeposito_NumeroCoordinate; }
            set
            {
                if ((this.mDeposito_NumeroCoordinate != value))
                {
                    this.RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");
                    this.mDeposito_NumeroCoordinate = value;
                    this.RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
                }
            }
        }

        /// <summary>
        /// Boolean column. No code here combines it with Deposito_GestisceUbicazioni.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Deposito_UbicazioniFacoltative")]
        public bool Deposito_UbicazioniFacoltative
        {
            get { return this.mDeposito_UbicazioniFacoltative; }
            set
            {
                if ((this.mDeposito_UbicazioniFacoltative != value))
                {
                    this.RaiseNotifyPropertyChanging("Deposito_UbicazioniFacoltative");
                    this.mDeposito_UbicazioniFacoltative = value;
                    this.RaiseNotifyPropertyChanged("Deposito_UbicazioniFacoltative");
                }
            }
        }

        /// <summary>
        /// Attribute order has no effect, so the reversed order here behaves like the properties
        /// above. One of the two inputs of GestitoDettagli.
        /// </summary>
        [ColumnAttribute(Name = "GestitoLotti")]
        [DataMember]
        public bool GestitoLotti
        {
            get { return this.mGestitoLotti; }
            set
            {
                if ((this.mGestitoLotti != value))
                {
                    this.RaiseNotifyPropertyChanging("GestitoLotti");
                    this.mGestitoLotti = value;
                    this.RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        /// <summary>
        /// Boolean column. It is honoured only by code elsewhere, since nothing in this class reads
        /// it.
        /// </summary>
        [ColumnAttribute(Name = "LottiAutomatici")]
        [DataMember]
        public bool LottiAutomatici
        {
            get { return this.mLottiAutomatici; }
            set
            {
                if ((this.mLottiAutomatici != value))
                {
                    this.RaiseNotifyPropertyChanging("LottiAutomatici");
                    this.mLottiAutomatici = value;
                    this.RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }

        /// <summary>
        /// Boolean column with the same change-only notification pattern.
        /// </summary>
        [ColumnAttribute(Name = "LottiCaricoAutomatico")]
        [DataMember]
        public bool LottiCaricoAutomatico
        {
            get { return this.mLottiCaricoAutomatico; }
            set
            {
                if ((this.mLottiCaricoAutomatico != value))
                {
                    this.RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
                    this.mLottiCaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Boolean column. It is independent of LottiCaricoAutomatico, and both may be true.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get { return this.mLottiScaricoAutomatico; }
            set
            {
                if ((this.mLottiScaricoAutomatico != value))
                {
                    this.RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
                    this.mLottiScaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Boolean column. Nothing in this class generates codes from it.
        /// </summary>
        [ColumnAttribute(Name = "GeneraCodiceLottoPreSalvataggio")]
        [DataMember]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get { return this.mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                if ((this.mGeneraCodiceLottoPreSalvataggio != value))
                {
                    this.RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    this.mGeneraCodiceLottoPreSalvataggio = value;
                    this.RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// Mapped to "CodClasseNumerazioneLotti". It is set without reference to GestitoLotti.
        /// </summary>
        [ColumnAttribute(Name = "CodClasseNumerazioneLotti")]
        [DataMember]
        public string ClasseNumerazioneLotti
        {
            get { return this.mClasseNumerazioneLotti; }
            set
            {
                if ((this.mClasseNumerazioneLotti != value))
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
                    this.mClasseNumerazioneLotti = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }

        /// <summary>
        /// Second input of GestitoDettagli. Setting it to true makes GestitoDettagli true, whatever
        /// GestitoLotti holds.
        /// </summary>
        [ColumnAttribute(Name = "GestitoMatricole")]
        [DataMember]
        public bool GestitoMatricole
        {
            get { return this.mGestitoMatricole; }
            set
            {
                if ((this.mGestitoMatricole != value))
                {
                    this.RaiseNotifyPropertyChanging("GestitoMatricole");
                    this.mGestitoMatricole = value;
                    this.RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }

        /// <summary>
        /// Boolean column, mirroring LottiAutomatici for the Matricole group.
        /// </summary>
        [ColumnAttribute(Name = "MatricoleAutomatiche")]
        [DataMember]
        public bool MatricoleAutomatiche
        {
            get { return this.mMatricoleAutomatiche; }
            set
            {
                if ((this.mMatricoleAutomatiche != value))
                {
                    this.RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    this.mMatricoleAutomatiche = value;
                    this.RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }

        /// <summary>
        /// Boolean column with the same compare, notify, store, notify sequence.
        /// </summary>
        [ColumnAttribute(Name = "MatricoleCaricoAutomatico")]
        [DataMember]
        public bool MatricoleCaricoAutomatico
        {
            get { return this.mMatricoleCaricoAutomatico; }
            set
            {
                if ((this.mMatricoleCaricoAutomatico != value))
                {
                    this.RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
                    this.mMatricoleCaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Boolean column. It is independent of MatricoleCaricoAutomatico.
        /// </summary>
        [ColumnAttribute(Name = "MatricoleScaricoAutomatico")]
        [DataMember]
        public bool MatricoleScaricoAutomatico
        {
            get { return this.mMatricoleScaricoAutomatico; }
            set
            {
                if ((this.mMatricoleScaricoAutomatico != value))
                {
                    this.RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
                    this.mMatricoleScaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Boolean column. No code here acts on it before a save.
        /// </summary>
        [ColumnAttribute(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        [DataMember]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get { return this.mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                if ((this.mGeneraCodiceMatricolaPreSalvataggio != value))
                {
                    this.RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    this.mGeneraCodiceMatricolaPreSalvataggio = value;
                    this.RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// Mapped to "CodClasseNumerazioneMatricole". It is stored as given, null included.
        /// </summary>
        [ColumnAttribute(Name = "CodClasseNumerazioneMatricole")]
        [DataMember]
        public string ClasseNumerazioneMatricole
        {
            get { return this.mClasseNumerazioneMatricole; }
            set
            {
                if ((this.mClasseNumerazioneMatricole != value))
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
                    this.mClasseNumerazioneMatricole = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }

        /// <summary>
        /// Boolean column. It is not checked against NumeroVarianti.
        /// </summary>
        [ColumnAttribute(Name = "GestitoVarianti")]
        [DataMember]
        public bool GestitoVarianti
        {
            get { return this.mGestitoVarianti; }
            set
            {
                if ((this.mGestitoVarianti != value))
                {
                    this.RaiseNotifyPropertyChanging("GestitoVarianti");
                    this.mGestitoVarianti = value;
                    this.RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }

        /// <summary>
        /// Short column mapped to "NrVarianti". It may hold a nonzero count while GestitoVarianti
        /// is false.
        /// </summary>
        [ColumnAttribute(Name = "NrVarianti")]
        [DataMember]
        public short NumeroVarianti
        {
            get { return this.mNumeroVarianti; }
            set
            {
                if ((this.mNumeroVarianti != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroVarianti");
                    this.mNumeroVarianti = value;
                    this.RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }

        /// <summary>
        /// Mapped to "CodCausaleAnaCom", the column named in the dependsOn tags of the four
        /// properties that follow.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodCausaleAnaCom")]
        public string CausaleAnaliticaCommessa
        {
            get { return this.mCausaleAnaliticaCommessa; }
            set
            {
                if ((this.mCausaleAnaliticaCommessa != value))
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnaliticaCommessa");
                    this.mCausaleAnaliticaCommessa = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnaliticaCommessa");
                }
            }
        }

        /// <summary>
        /// Codice commessa
        /// </summary>
        /// <needView>True</needView>
        /// <dependsOn>CodCausaleAnaCom [CausaleAnalitica.CodCausaleAnaCom, AE1, Ricerca, Start]</dependsOn>
        [DataMember]
        [ColumnAttribute(Name = "CodCommessa")]
        public string Commessa
        {
            get { return this.mCommessa; }
            set
            {
                // Only this property changes. SottoCommessa, CentroDiCosto and SottoCentroDiCosto
                // keep their values, and nothing here enforces the listed dependencies.
                if ((this.mCommessa != value))
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        
        /// <summary>
        /// Codice sottocommessa
        /// </summary>
        /// <needView>True</needView>
        /// <dependsOn>CodCommessa [Commessa.CodCommessa, Start] CodCausaleAnaCom [CausaleAnalitica.CodCausaleAnaCom, AE1, Ricerca, Start]</dependsOn>
        [DataMember]
        [ColumnAttribute(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get { return this.mSottoCommessa; }
            set
            {
                // Compared ordinally like the other codes. It is not cleared when Commessa
                // changes.
                if ((this.mSottoCommessa != value))
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }
        
        /// <summary>
        /// Codice centro di costo
        /// </summary>
        /// <needView>True</needView>
        /// <dependsOn>CodCommessa [Commessa.CodCommessa, Start] CodCausaleAnaCom [CausaleAnalitica.CodCausaleAnaCom, AE1, Ricerca, Start]</dependsOn>
        [DataMember]
        [ColumnAttribute(Name = "CodCentroDiCosto")]
        public string CentroDiCosto
        {
            get { return this.mCentroDiCosto; }
            set
            {
                // Stored independently of Commessa, even though its dependsOn tag lists the
                // commessa column.
                if ((this.mCentroDiCosto != value))
                {
                    this.RaiseNotifyPropertyChanging("CentroDiCosto");
                    this.mCentroDiCosto = value;
                    this.RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }
        
        /// <summary>
        /// Codice sotto centro di costo
        /// </summary>
        /// <needView>True</needView>
        /// <dependsOn>CodCentroDiCosto [CentroDiCosto.CodCentroDiCosto, Start] CodCausaleAnaCom [CausaleAnalitica.CodCausaleAnaCom, AE1, Ricerca, Start]</dependsOn>
        [DataMember]
        [ColumnAttribute(Name = "CodSottoCentroDiCosto")]
        public string SottoCentroDiCosto
        {
            get { return this.mSottoCentroDiCosto; }
            set
            {
                // Not cleared when CentroDiCosto changes. Each of the four analytic codes is set
                // on its own.
                if ((this.mSottoCentroDiCosto != value))
                {
                    this.RaiseNotifyPropertyChanging("SottoCentroDiCosto");
                    this.mSottoCentroDiCosto = value;
                    this.RaiseNotifyPropertyChanged("SottoCentroDiCosto");
                }
            }
        }

        #endregion Colonne

        #region Virtuale

        /// <summary>
        /// Computed on every read. It has no DataMember or column, so it is neither serialized nor
        /// mapped, and it raises no notification of its own.
        /// </summary>
        public bool GestitoDettagli
        {
            // True when either flag is set. For example, GestitoLotti false with GestitoMatricole
            // true gives true, and only both false gives false. Listeners must watch those two
            // names to learn of changes here.
            get { return this.GestitoLotti || this.GestitoMatricole; }
        }

        public bool GestisceUbicazioni
        {
            // Returns Deposito_GestisceUbicazioni unchanged. A notification for that name is the
            // only signal that this value changed.
            get { return this.Deposito_GestisceUbicazioni; }
        }

        public bool GestitoDettagliOrUbicazioni
        {
            // True if the row has lots, serial numbers or locations. For example, both detail
            // flags false with Deposito_GestisceUbicazioni true still gives true.
            get { return this.GestitoDettagli || this.GestisceUbicazioni; }
        }

        #endregion Virtuale

        /// <summary>
        /// Runs no setters, so constructing a row raises no notifications. Every field starts at
        /// its type's default until assigned through a property.
        /// </summary>
        public RigaSelezioneAnalisiFabbisogni()
        { }
    }
}
