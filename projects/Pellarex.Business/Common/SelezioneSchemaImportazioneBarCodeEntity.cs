/*
 * Carries one barcode import as a data-contract entity. It holds the scanned barcode with its
 * batch and serial parts, the chosen import schema and file text, and the document context the
 * imported rows go into: dates, counterpart, warehouses, reasons, currency, job, agent and
 * declaration ids. It also holds the items inserted so far. Each notifying property reads and
 * writes a private m-prefixed field, and its setter reports the change through the two
 * notification methods inherited from AbstractModalEntity. No member computes, validates or
 * cross-checks another, so callers must keep related values consistent themselves. Three members
 * are plain auto-properties, and one of them is left out of serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Common
{
    /// <summary>
    /// Holds the settings and document context for one barcode import, together with the items read
    /// so far. The contract namespace and each member name form the wire contract. Renaming a
    /// property or changing this namespace breaks any peer that still uses the old names.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaDocumentoCommonResult))]
    [KnownType(typeof(RigaMovimentoResult))]
    public class SelezioneSchemaImportazioneBarCodeEntity : AbstractModalEntity
    {
        #region Constructors

        /// <summary>
        /// DataContractSerializer does not run this constructor when it deserializes. After a round
        /// trip, UltimoArticoloInserito is only as non-null as the value that was sent.
        /// </summary>
        public SelezioneSchemaImportazioneBarCodeEntity()
        {
            // Gives callers a last item to read right after construction. ListaArticoliInseriti is
            // not created here and stays null until someone assigns it.
            UltimoArticoloInserito = new ArticoloInserito();
        }

        #endregion

        #region Properties

        /// <summary>
        /// No DataMember in this class sets Name or Order. Each element therefore takes the
        /// property name, and DataContractSerializer writes base-class members first, then these
        /// alphabetically. Moving a property within this file leaves the wire order unchanged.
        /// </summary>
        [DataMember()]
        public TipoImportazioneBarCode TipoImportazioneBarCode
        {
            get
            {
                // Getters hand back the backing field as it stands and create or compute nothing
                // on read, so a member never assigned reads as its type's default.
                return mTipoImportazioneBarCode;
            }
            set
            {
                // Every notifying setter in this class follows the same rule. It does nothing when
                // the new value equals the stored one. Otherwise it raises the changing
                // notification while the old value is still stored, and the changed notification
                // after the assignment. Handlers of the first see the old value and handlers of
                // the second see the new one. The string passed must match the property name
                // exactly, or listeners watch a name that never changes.
                if (mTipoImportazioneBarCode != value)
                {
                    RaiseNotifyPropertyChanging("TipoImportazioneBarCode");
                    mTipoImportazioneBarCode = value;
                    // Changed is raised once the field already holds the new value. A handler that
                    // assigns this property again re-enters the setter, which then compares
                    // against that new value.
                    RaiseNotifyPropertyChanged("TipoImportazioneBarCode");
                }
            }
        }

        /// <summary>
        /// No trimming or format check is applied. " 12" and "12" are stored as distinct values,
        /// and switching between them raises both notifications.
        /// </summary>
        [DataMember()]
        public String BarCode
        {
            get
            {
                // Returns null until a barcode is assigned, because the field starts null.
                return mBarCode;
            }
            set
            {
                // Strings compare by value, so scanning the same code again raises nothing. Null
                // and empty are different values, so switching between them does notify.
                if (mBarCode != value)
                {
                    RaiseNotifyPropertyChanging("BarCode");
                    mBarCode = value;
                    RaiseNotifyPropertyChanged("BarCode");
                }
            }
        }

        /// <summary>
        /// Lotto and Matricola are Booleans in this class. ArticoloInserito uses the same names for
        /// string properties holding the item's batch and serial codes.
        /// </summary>
        [DataMember()]
        public Boolean Lotto
        {
            get
            {
                return mLotto;
            }
            set
            {
                // Lotto is not tied to BarCodeLotto. Clearing the flag leaves the stored batch
                // code in place, and a batch code can be set while the flag is false.
                if (mLotto != value)
                {
                    RaiseNotifyPropertyChanging("Lotto");
                    mLotto = value;
                    RaiseNotifyPropertyChanged("Lotto");
                }
            }
        }

        /// <summary>
        /// String != is an ordinal, case-sensitive comparison. Changing only the letter case, "ab1"
        /// to "AB1", counts as a new value and notifies.
        /// </summary>
        [DataMember()]
        public String BarCodeLotto
        {
            get
            {
                return mBarCodeLotto;
            }
            set
            {
                if (mBarCodeLotto != value)
                {
                    RaiseNotifyPropertyChanging("BarCodeLotto");
                    mBarCodeLotto = value;
                    RaiseNotifyPropertyChanged("BarCodeLotto");
                }
            }
        }

        /// <summary>
        /// As with Lotto, Matricola and BarCodeMatricola are stored separately, and neither setter
        /// touches the other.
        /// </summary>
        [DataMember()]
        public Boolean Matricola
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

        [DataMember()]
        public String BarCodeMatricola
        {
            get
            {
                return mBarCodeMatricola;
            }
            set
            {
                if (mBarCodeMatricola != value)
                {
                    RaiseNotifyPropertyChanging("BarCodeMatricola");
                    mBarCodeMatricola = value;
                    RaiseNotifyPropertyChanged("BarCodeMatricola");
                }
            }
        }

        /// <summary>
        /// Holds the schema only as a string. Nothing here loads that schema or checks that
        /// SchemaImportazione_NumeroCoordinate agrees with it.
        /// </summary>
        [DataMember()]
        public String SchemaImportazioneBarCode
        {
            get
            {
                return mSchemaImportazioneBarCode;
            }
            set
            {
                if (mSchemaImportazioneBarCode != value)
                {
                    RaiseNotifyPropertyChanging("SchemaImportazioneBarCode");
                    mSchemaImportazioneBarCode = value;
                    RaiseNotifyPropertyChanged("SchemaImportazioneBarCode");
                }
            }
        }

        /// <summary>
        /// Setting the path neither reads the file nor fills TestoFile. The two agree only as far
        /// as the caller keeps them in step.
        /// </summary>
        [DataMember()]
        public String PercorsoNomeFile
        {
            get
            {
                return mPercorsoNomeFile;
            }
            set
            {
                if (mPercorsoNomeFile != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoNomeFile");
                    mPercorsoNomeFile = value;
                    RaiseNotifyPropertyChanged("PercorsoNomeFile");
                }
            }
        }

        /// <summary>
        /// A DataMember, so the whole text held here is serialized with every message that carries
        /// this entity.
        /// </summary>
        [DataMember()]
        public String TestoFile
        {
            get
            {
                return mTestoFile;
            }
            set
            {
                // When the new text has the same length as the stored one, the comparison walks
                // the characters up to the first difference. An identical large text is therefore
                // scanned in full before the setter decides to do nothing.
                if (mTestoFile != value)
                {
                    RaiseNotifyPropertyChanging("TestoFile");
                    mTestoFile = value;
                    RaiseNotifyPropertyChanged("TestoFile");
                }
            }
        }

        /// <summary>
        /// Plain auto-property: replacing the Cambio raises no notification, so bound views do not
        /// refresh when it changes.
        /// </summary>
        [DataMember()]
        public Cambio CambioDocumentoEDI { get; set; }

        /// <summary>
        /// No range check is made, so zero and negative counts are stored and notified like any
        /// other value.
        /// </summary>
        [DataMember()]
        public Int32 SchemaImportazione_NumeroCoordinate
        {
            get
            {
                return mSchemaImportazione_NumeroCoordinate;
            }
            set
            {
                if (mSchemaImportazione_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("SchemaImportazione_NumeroCoordinate");
                    mSchemaImportazione_NumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("SchemaImportazione_NumeroCoordinate");
                }
            }
        }

        /// <summary>
        /// TipoFamiglia, TipoFamigliaSchemaImportazioneFile and TipoDocumento are three separate
        /// enum members. No setter keeps them consistent with each other.
        /// </summary>
        [DataMember()]
        public TipoFamigliaDocumento TipoFamiglia
        {
            get
            {
                return mTipoFamiglia;
            }
            set
            {
                if (mTipoFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("TipoFamiglia");
                    mTipoFamiglia = value;
                    RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }

        [DataMember()]
        public TipoFamigliaSchemaImportazioneFile TipoFamigliaSchemaImportazioneFile
        {
            get
            {
                return mTipoFamigliaSchemaImportazioneFile;
            }
            set
            {
                if (mTipoFamigliaSchemaImportazioneFile != value)
                {
                    RaiseNotifyPropertyChanging("TipoFamigliaSchemaImportazioneFile");
                    mTipoFamigliaSchemaImportazioneFile = value;
                    RaiseNotifyPropertyChanged("TipoFamigliaSchemaImportazioneFile");
                }
            }
        }

        /// <summary>
        /// TipoControparte is typed as TipoAnagraficaOperativa, a different type from the
        /// Enum.TipoAnagrafica used by TipologiaAnagrafica. A value cannot move from one to the
        /// other without a cast.
        /// </summary>
        [DataMember()]
        public TipoAnagraficaOperativa TipoControparte
        {
            get
            {
                return mTipoControparte;
            }
            set
            {
                if (mTipoControparte != value)
                {
                    RaiseNotifyPropertyChanging("TipoControparte");
                    mTipoControparte = value;
                    RaiseNotifyPropertyChanged("TipoControparte");
                }
            }
        }

        /// <summary>
        /// For an id, 0 is both the unset default and a value the setter accepts. On a fresh
        /// instance, assigning 0 raises nothing and looks the same as never assigning it.
        /// </summary>
        [DataMember()]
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

        /// <summary>
        /// Deposito1 with Causale1, and Deposito2 with Causale2, form two parallel slots. Each
        /// member of a slot is stored and notified on its own.
        /// </summary>
        [DataMember()]
        public String Deposito1
        {
            get
            {
                return mDeposito1;
            }
            set
            {
                if (mDeposito1 != value)
                {
                    RaiseNotifyPropertyChanging("Deposito1");
                    mDeposito1 = value;
                    RaiseNotifyPropertyChanged("Deposito1");
                }
            }
        }

        [DataMember()]
        public String Causale1
        {
            get
            {
                return mCausale1;
            }
            set
            {
                // Changing Causale1 raises only its own two notifications.
                // Causale1_MovimentoDaDepositoADeposito and Causale1_FlagQtaDisponibile raise
                // nothing as a result.
                if (mCausale1 != value)
                {
                    RaiseNotifyPropertyChanging("Causale1");
                    mCausale1 = value;
                    RaiseNotifyPropertyChanged("Causale1");
                }
            }
        }

        /// <summary>
        /// Only stored here; this class never rounds Quantita or any item quantity to this
        /// precision.
        /// </summary>
        [DataMember()]
        public int PrecisioneQuantitaMagazzino
        {
            get
            {
                return mPrecisioneQuantitaMagazzino;
            }
            set
            {
                if (mPrecisioneQuantitaMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("PrecisioneQuantitaMagazzino");
                    mPrecisioneQuantitaMagazzino = value;
                    RaiseNotifyPropertyChanged("PrecisioneQuantitaMagazzino");
                }
            }
        }

        /// <summary>
        /// Stored independently of Causale1. Setting Causale1 leaves this flag and
        /// Causale1_FlagQtaDisponibile at whatever the caller last set.
        /// </summary>
        [DataMember()]
        public Boolean Causale1_MovimentoDaDepositoADeposito
        {
            get
            {
                return mCausale1_MovimentoDaDepositoADeposito;
            }
            set
            {
                if (mCausale1_MovimentoDaDepositoADeposito != value)
                {
                    RaiseNotifyPropertyChanging("Causale1_MovimentoDaDepositoADeposito");
                    mCausale1_MovimentoDaDepositoADeposito = value;
                    RaiseNotifyPropertyChanged("Causale1_MovimentoDaDepositoADeposito");
                }
            }
        }

        /// <summary>
        /// An unassigned Segno holds 0, as every enum field here does, whether or not Segno
        /// declares a member with that value.
        /// </summary>
        [DataMember()]
        public Segno Causale1_FlagQtaDisponibile
        {
            get
            {
                return mCausale1_FlagQtaDisponibile;
            }
            set
            {
                if (mCausale1_FlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("Causale1_FlagQtaDisponibile");
                    mCausale1_FlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("Causale1_FlagQtaDisponibile");
                }
            }
        }

        /// <summary>
        /// The second slot mirrors the first with its own fields. Copying slot one into slot two
        /// takes four separate assignments, each notifying only if its value differs.
        /// </summary>
        [DataMember()]
        public String Deposito2
        {
            get
            {
                return mDeposito2;
            }
            set
            {
                if (mDeposito2 != value)
                {
                    RaiseNotifyPropertyChanging("Deposito2");
                    mDeposito2 = value;
                    RaiseNotifyPropertyChanged("Deposito2");
                }
            }
        }

        [DataMember()]
        public String Causale2
        {
            get
            {
                return mCausale2;
            }
            set
            {
                if (mCausale2 != value)
                {
                    RaiseNotifyPropertyChanging("Causale2");
                    mCausale2 = value;
                    RaiseNotifyPropertyChanged("Causale2");
                }
            }
        }

        /// <summary>
        /// Same for the second reason: setting Causale2 does not update this flag or
        /// Causale2_FlagQtaDisponibile.
        /// </summary>
        [DataMember()]
        public Boolean Causale2_MovimentoDaDepositoADeposito
        {
            get
            {
                return mCausale2_MovimentoDaDepositoADeposito;
            }
            set
            {
                if (mCausale2_MovimentoDaDepositoADeposito != value)
                {
                    RaiseNotifyPropertyChanging("Causale2_MovimentoDaDepositoADeposito");
                    mCausale2_MovimentoDaDepositoADeposito = value;
                    RaiseNotifyPropertyChanged("Causale2_MovimentoDaDepositoADeposito");
                }
            }
        }

        [DataMember()]
        public Segno Causale2_FlagQtaDisponibile
        {
            get
            {
                return mCausale2_FlagQtaDisponibile;
            }
            set
            {
                if (mCausale2_FlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("Causale2_FlagQtaDisponibile");
                    mCausale2_FlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("Causale2_FlagQtaDisponibile");
                }
            }
        }

        /// <summary>
        /// A date never assigned is default(DateTime), which equals DateTime.MinValue. The same
        /// holds for every DateTime member of this class.
        /// </summary>
        [DataMember()]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. A value with the same
                // ticks but a different Kind, Local versus Utc, counts as unchanged: no
                // notification, and the old Kind is kept.
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// No order among DataRegistrazione, DataDocumento and DataCompetenza is enforced. Any
        /// combination is stored, including DateTime.MinValue for some and real dates for others.
        /// </summary>
        [DataMember()]
        public DateTime DataDocumento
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

        [DataMember()]
        public DateTime DataCompetenza
        {
            get
            {
                return mDataCompetenza;
            }
            set
            {
                if (mDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenza");
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }

        /// <summary>
        /// Int32 here and int on the backing field name the same type, so the value is stored
        /// without conversion.
        /// </summary>
        [DataMember()]
        public Int32 IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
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

        /// <summary>
        /// Int16 caps the count at 32767. Narrowing an int in an unchecked context wraps silently,
        /// so 40000 arrives as -25536.
        /// </summary>
        [DataMember()]
        public Int16 NumeroSconti
        {
            get
            {
                return mNumeroSconti;
            }
            set
            {
                if (mNumeroSconti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroSconti");
                    mNumeroSconti = value;
                    RaiseNotifyPropertyChanged("NumeroSconti");
                }
            }
        }

        /// <summary>
        /// Changing this flag converts nothing, because this class holds no unit values to adjust.
        /// </summary>
        [DataMember()]
        public Boolean ValoreUnitarioIvato
        {
            get
            {
                return mValoreUnitarioIvato;
            }
            set
            {
                if (mValoreUnitarioIvato != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitarioIvato");
                    mValoreUnitarioIvato = value;
                    RaiseNotifyPropertyChanged("ValoreUnitarioIvato");
                }
            }
        }

        /// <summary>
        /// Divisa and CambioDocumentoEDI are independent. Setting the currency code neither
        /// replaces nor clears the Cambio, and only Divisa raises notifications.
        /// </summary>
        [DataMember()]
        public String Divisa
        {
            get
            {
                return mDivisa;
            }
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

        /// <summary>
        /// Commessa and Sottocommessa are stored separately, and a Sottocommessa can be set while
        /// Commessa is still null.
        /// </summary>
        [DataMember()]
        public String Commessa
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

        [DataMember()]
        public String Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// The confirmed and requested dates have their own fields and setters, and setting one
        /// never copies into the other.
        /// </summary>
        [DataMember()]
        public DateTime DataPresConsConfermata
        {
            get
            {
                return mDataPresConsConfermata;
            }
            set
            {
                if (mDataPresConsConfermata != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsConfermata");
                    mDataPresConsConfermata = value;
                    RaiseNotifyPropertyChanged("DataPresConsConfermata");
                }
            }
        }

        /// <summary>
        /// Only a stored flag; nothing in this class chooses a date from it.
        /// </summary>
        [DataMember()]
        public Boolean DataListinoDaDataConsegna
        {
            get
            {
                return mDataListinoDaDataConsegna;
            }
            set
            {
                if (mDataListinoDaDataConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataListinoDaDataConsegna");
                    mDataListinoDaDataConsegna = value;
                    RaiseNotifyPropertyChanged("DataListinoDaDataConsegna");
                }
            }
        }

        [DataMember()]
        public DateTime DataPresConsRichiesta
        {
            get
            {
                return mDataPresConsRichiesta;
            }
            set
            {
                if (mDataPresConsRichiesta != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsRichiesta");
                    mDataPresConsRichiesta = value;
                    RaiseNotifyPropertyChanged("DataPresConsRichiesta");
                }
            }
        }

        [DataMember()]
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
        /// Setting this flag to false leaves IdDichiarazione and IdDichiarazione2 at whatever they
        /// held.
        /// </summary>
        [DataMember()]
        public Boolean SoggettoDichiarazioneIntento
        {
            get
            {
                return mSoggettoDichiarazioneIntento;
            }
            set
            {
                if (mSoggettoDichiarazioneIntento != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoDichiarazioneIntento");
                    mSoggettoDichiarazioneIntento = value;
                    RaiseNotifyPropertyChanged("SoggettoDichiarazioneIntento");
                }
            }
        }

        [DataMember()]
        public int IdDichiarazione
        {
            get
            {
                return mIdDichiarazione;
            }
            set
            {
                if (mIdDichiarazione != value)
                {
                    RaiseNotifyPropertyChanging("IdDichiarazione");
                    mIdDichiarazione = value;
                    RaiseNotifyPropertyChanged("IdDichiarazione");
                }
            }
        }

        /// <summary>
        /// A second id stored independently of IdDichiarazione, with 0 as its unset value like the
        /// other ids.
        /// </summary>
        [DataMember()]
        public int IdDichiarazione2
        {
            get
            {
                return mIdDichiarazione2;
            }
            set
            {
                if (mIdDichiarazione2 != value)
                {
                    RaiseNotifyPropertyChanging("IdDichiarazione2");
                    mIdDichiarazione2 = value;
                    RaiseNotifyPropertyChanged("IdDichiarazione2");
                }
            }
        }

        /// <summary>
        /// Plain text with the same ordinal, case-sensitive comparison as the other string members.
        /// </summary>
        [DataMember()]
        public String CategoriaCliFor
        {
            get
            {
                return mCategoriaCliFor;
            }
            set
            {
                if (mCategoriaCliFor != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCliFor");
                    mCategoriaCliFor = value;
                    RaiseNotifyPropertyChanged("CategoriaCliFor");
                }
            }
        }

        /// <summary>
        /// IdAgente sits beside TipoProvvigioneAgente1 and TipoProvvigioneAgente2 in position only.
        /// None of these three setters reads the others.
        /// </summary>
        [DataMember()]
        public Int32 IdAgente
        {
            get
            {
                return mIdAgente;
            }
            set
            {
                if (mIdAgente != value)
                {
                    RaiseNotifyPropertyChanging("IdAgente");
                    mIdAgente = value;
                    RaiseNotifyPropertyChanged("IdAgente");
                }
            }
        }

        /// <summary>
        /// Inside Pellarex.Common the name Enum resolves to the Pellarex.Enum namespace before
        /// System.Enum is considered. This binds TipologiaAnagrafica to the TipoAnagrafica declared
        /// there.
        /// </summary>
        [DataMember()]
        public Enum.TipoAnagrafica TipologiaAnagrafica
        {
            get
            {
                return mTipologiaAnagrafica;
            }
            set
            {
                if (mTipologiaAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaAnagrafica");
                    mTipologiaAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipologiaAnagrafica");
                }
            }
        }

        /// <summary>
        /// Stored as free text with no check on content or length.
        /// </summary>
        [DataMember()]
        public String Proprieta
        {
            get
            {
                return mProprieta;
            }
            set
            {
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        [DataMember()]
        public TipoProvvigioneAgente TipoProvvigioneAgente1
        {
            get
            {
                return mTipoProvvigioneAgente1;
            }
            set
            {
                if (mTipoProvvigioneAgente1 != value)
                {
                    RaiseNotifyPropertyChanging("TipoProvvigioneAgente1");
                    mTipoProvvigioneAgente1 = value;
                    RaiseNotifyPropertyChanged("TipoProvvigioneAgente1");
                }
            }
        }

        /// <summary>
        /// Both commission slots share the TipoProvvigioneAgente type, so assigning slot one's
        /// value to slot two compiles and is stored as is.
        /// </summary>
        [DataMember()]
        public TipoProvvigioneAgente TipoProvvigioneAgente2
        {
            get
            {
                return mTipoProvvigioneAgente2;
            }
            set
            {
                if (mTipoProvvigioneAgente2 != value)
                {
                    RaiseNotifyPropertyChanging("TipoProvvigioneAgente2");
                    mTipoProvvigioneAgente2 = value;
                    RaiseNotifyPropertyChanged("TipoProvvigioneAgente2");
                }
            }
        }

        /// <summary>
        /// GestisciDescrizioniAggiuntive and TipoGestioneDescrizioni are set independently. Turning
        /// the flag off does not reset the mode back to 0.
        /// </summary>
        [DataMember()]
        public Boolean GestisciDescrizioniAggiuntive
        {
            get
            {
                return mGestisciDescrizioniAggiuntive;
            }
            set
            {
                if (mGestisciDescrizioniAggiuntive != value)
                {
                    RaiseNotifyPropertyChanging("GestisciDescrizioniAggiuntive");
                    mGestisciDescrizioniAggiuntive = value;
                    RaiseNotifyPropertyChanged("GestisciDescrizioniAggiuntive");
                }
            }
        }

        [DataMember()]
        public TipoGestioneDescrizioni TipoGestioneDescrizioni
        {
            get
            {
                return mTipoGestioneDescrizioni;
            }
            set
            {
                if (mTipoGestioneDescrizioni != value)
                {
                    RaiseNotifyPropertyChanging("TipoGestioneDescrizioni");
                    mTipoGestioneDescrizioni = value;
                    RaiseNotifyPropertyChanged("TipoGestioneDescrizioni");
                }
            }
        }

        /// <summary>
        /// A stored flag only; no member of this class acts on it.
        /// </summary>
        [DataMember()]
        public Boolean EsplosioneAutomaticaRAEE
        {
            get
            {
                return mEsplosioneAutomaticaRAEE;
            }
            set
            {
                if (mEsplosioneAutomaticaRAEE != value)
                {
                    RaiseNotifyPropertyChanging("EsplosioneAutomaticaRAEE");
                    mEsplosioneAutomaticaRAEE = value;
                    RaiseNotifyPropertyChanged("EsplosioneAutomaticaRAEE");
                }
            }
        }

        /// <summary>
        /// Quantita accepts zero, negative values and any scale. With PrecisioneQuantitaMagazzino
        /// at 2, assigning 1.2345m still stores 1.2345m.
        /// </summary>
        [DataMember()]
        public Decimal Quantita
        {
            get
            {
                return mQuantita;
            }
            set
            {
                // Decimal equality ignores scale. If 2m is stored, setting 2.00m counts as
                // unchanged: nothing is raised and the stored value keeps its original scale.
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        /// <summary>
        /// Has no DataMember, so this list is never serialized and is null on the receiving side.
        /// As an auto-property it also raises no change notifications.
        /// </summary>
        public List<RigaDocumentoCommonResult> ArticoliInseriti { get; set; }

        [DataMember()]
        public ObservableList<ArticoloInserito> ListaArticoliInseriti
        {
            get
            {
                // Returns the held reference, so items added through it change the very list that
                // every other reader of this entity sees.
                return mListaArticoliInseriti;
            }
            set
            {
                // Assigning the list instance already held raises nothing. Adding or removing
                // items inside the list never passes through this setter, so anyone tracking items
                // has to subscribe to the list itself.
                if (mListaArticoliInseriti != value)
                {
                    RaiseNotifyPropertyChanging("ListaArticoliInseriti");
                    // Only the field is reassigned. Items in the previous list are not moved into
                    // the new one.
                    mListaArticoliInseriti = value;
                    RaiseNotifyPropertyChanged("ListaArticoliInseriti");
                }
            }
        }

        /// <summary>
        /// Plain auto-property: replacing the last item raises no notification. It can also be set
        /// to null, replacing the instance created in the constructor.
        /// </summary>
        [DataMember()]
        public ArticoloInserito UltimoArticoloInserito { get; set; }

        #endregion

        #region Variables

        /// <summary>
        /// These defaults are what a fresh or partly filled instance exposes: null strings, zero
        /// ids and counts, false flags, and 0 for each enum.
        /// </summary>
        private TipoImportazioneBarCode mTipoImportazioneBarCode;
        /// <summary>
        /// DataMember leaves IsRequired false. A message that lacks any of these elements still
        /// deserializes, and the matching field keeps its default.
        /// </summary>
        private String mBarCode;
        private Boolean mLotto;
        private String mBarCodeLotto;
        private Boolean mMatricola;
        private String mBarCodeMatricola;

        /// <summary>
        /// The schema, path and text fields start null and are filled only through their setters.
        /// </summary>
        private String mSchemaImportazioneBarCode;
        private String mPercorsoNomeFile;
        private String mTestoFile;

        /// <summary>
        /// Starts at 0, so an unset coordinate count reads 0.
        /// </summary>
        private Int32 mSchemaImportazione_NumeroCoordinate;

        private TipoFamigliaDocumento mTipoFamiglia;

        private TipoFamigliaSchemaImportazioneFile mTipoFamigliaSchemaImportazioneFile;

        private TipoAnagraficaOperativa mTipoControparte;

        private int mIdRiga;
        /// <summary>
        /// string here and String elsewhere are the same System.String type, so the mixed spelling
        /// changes nothing.
        /// </summary>
        private string mDeposito1;
        private string mCausale1;
        /// <summary>
        /// Starts at 0, and its setter takes any int, negative values included.
        /// </summary>
        private int mPrecisioneQuantitaMagazzino;
        private Boolean mCausale1_MovimentoDaDepositoADeposito;
        /// <summary>
        /// Segno fields start at 0, like every enum field here.
        /// </summary>
        private Segno mCausale1_FlagQtaDisponibile;

        private string mDeposito2;
        private string mCausale2;
        private Boolean mCausale2_MovimentoDaDepositoADeposito;
        private Segno mCausale2_FlagQtaDisponibile;
        /// <summary>
        /// DateTime fields start at default(DateTime), whose Kind is Unspecified.
        /// </summary>
        private DateTime mDataRegistrazione;
        private DateTime mDataDocumento;
        private DateTime mDataCompetenza;
        private int mIdAnagrafica;
        /// <summary>
        /// The Int16 field matches the property type exactly. Values widen to int only inside the
        /// != comparison.
        /// </summary>
        private Int16 mNumeroSconti;
        private Boolean mValoreUnitarioIvato;
        private string mDivisa;
        private string mCommessa;
        private string mSottocommessa;
        private DateTime mDataPresConsConfermata;
        private Boolean mDataListinoDaDataConsegna;
        private DateTime mDataPresConsRichiesta;
        private TipologiaDocumento mTipoDocumento;
        /// <summary>
        /// bool and Boolean are the same type, so this field matches its Boolean property.
        /// </summary>
        private bool mSoggettoDichiarazioneIntento;
        private int mIdDichiarazione;
        private int mIdDichiarazione2;
        private string mCategoriaCliFor;
        private int mIdAgente;
        /// <summary>
        /// Resolves through the same namespace lookup as the property, so the field and the
        /// property share one type.
        /// </summary>
        private Enum.TipoAnagrafica mTipologiaAnagrafica;
        private String mProprieta;
        private TipoProvvigioneAgente mTipoProvvigioneAgente1;
        private TipoProvvigioneAgente mTipoProvvigioneAgente2;
        private Boolean mGestisciDescrizioniAggiuntive;
        private TipoGestioneDescrizioni mTipoGestioneDescrizioni;
        private Boolean mEsplosioneAutomaticaRAEE;
        /// <summary>
        /// Starts at 0m, so Quantita reads 0 until assigned.
        /// </summary>
        private decimal mQuantita;

        /// <summary>
        /// Stays null until ListaArticoliInseriti is assigned, so a reader has to check for null
        /// before iterating.
        /// </summary>
        private ObservableList<ArticoloInserito> mListaArticoliInseriti;
        #endregion
    }
}
