/*
 * Holds the header fields of a production order as properties that are read, bound and serialized
 * elsewhere in the program. Nearly every stored property follows one pattern. The getter returns a
 * private backing field. The setter compares the new value with that field and, only on a real
 * change, raises a changing notice, writes the field and raises a changed notice, in that order.
 * Serialized names come from the short DataMember codes and store names from the Column
 * attributes, not from the property names. Some read-only properties derive flags from the stored
 * ones, and the methods at the end either store passed-in settings or copy the order's current
 * values into new EsplosioneDistintaBaseParamEntity and
 * RigaDocumentoEsplosioneDistintaBaseParamEntity objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.Tabelle;
using Pellarex.Anagrafiche;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Rappresentazione dell'entità relativa al documento di testa dell'ordine di produzione
    /// </summary>
    public partial class OrdineProduzioneEntity : DocumentoCommonEntity
    {
        #region [======= Proprietà =======]

        /// <summary>
        /// Codice sottocommessa
        /// </summary>
        [DataMember(Name = "OP51")]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            // The getter returns whatever the backing field holds, with no defaulting or
            // conversion, so a code that was never set comes back as the field's current value.
            get { return this.mSottoCommessa; }
            set
            {
                // String != compares by value, so assigning an equal string taken from another
                // source raises no notifications; null and the empty string count as different, so
                // switching between them does notify.
                if (this.mSottoCommessa != value)
                {
                    // The changing notice goes out before the field is written, so a handler
                    // reading SottoCommessa at that moment still sees the old code; the changed
                    // notice follows the write and sees the new one.
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// Codice causale analitica commessa
        /// </summary>
        [DataMember(Name = "OP52")]
        [Column(Name = "CodCausaleAnaCom")]
        public string CausaleAnaliticaCommessa
        {
            get { return this.mCausaleAnaliticaCommessa; }
            set
            {
                // Same guard as SottoCommessa: assigning the code the order already holds is a
                // no-op and raises neither notice.
                if (this.mCausaleAnaliticaCommessa != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnaliticaCommessa");
                    this.mCausaleAnaliticaCommessa = value;
                    // The name passed to both notices is a literal string, so renaming this
                    // property without changing both literals leaves listeners watching the old
                    // name.
                    RaiseNotifyPropertyChanged("CausaleAnaliticaCommessa");
                }
            }
        }

        /// <summary>
        /// Contiene l'id della revisione del prodotto finito
        /// </summary>
        [DataMember(Name = "OP53")]
        [Column(Name = "IdRevisioneDistinta")]
        public Int32 IdRevisioneProdottoFinito
        {
            get { return this.mIdRevisioneProdottoFinito; }
            set
            {
                // Int32 values are compared directly; writing 0 when the field already holds 0
                // raises nothing, and the setter applies no range check, so zero or negative ids
                // are stored as given.
                if (this.mIdRevisioneProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito");
                    this.mIdRevisioneProdottoFinito = value;
                    RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito");
                }
            }
        }

        /// <summary>
        /// Contiene l'enumerativo relativo alla tipologia di articolo produzione per cui nasce l'ordine di produzione
        /// </summary>
        [DataMember(Name = "OP66")]
        [Column(Name = "TipoArticoloProduzione")]
        public TipoArticoloProduzione TipoArticoloProduzione
        {
            get { return this.mTipoArticoloProduzione; }
            set
            {
                // Enum comparison works on the underlying number, so any value cast to
                // TipoArticoloProduzione, defined member or not, is accepted and stored once it
                // differs from the current one.
                if (this.mTipoArticoloProduzione != value)
                {
                    RaiseNotifyPropertyChanging("TipoArticoloProduzione");
                    this.mTipoArticoloProduzione = value;
                    RaiseNotifyPropertyChanged("TipoArticoloProduzione");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo al CausaleMagazzino_MovimentoDaDepositoADeposito
        /// </summary>
        [DataMember(Name = "OP54")]
        [Column(Name = "CodCausaleCaricoPF_MovDaDepADep")]
        public bool CausaleMagazzino_MovimentoDaDepositoADeposito
        {
            get { return this.mCausaleMagazzino_MovimentoDaDepositoADeposito; }
            set
            {
                // For a bool the guard means only a real flip notifies: setting true twice in a
                // row raises the changing and changed pair once.
                if (this.mCausaleMagazzino_MovimentoDaDepositoADeposito != value)
                {
                    RaiseNotifyPropertyChanging("CausaleMagazzino_MovimentoDaDepositoADeposito");
                    this.mCausaleMagazzino_MovimentoDaDepositoADeposito = value;
                    RaiseNotifyPropertyChanged("CausaleMagazzino_MovimentoDaDepositoADeposito");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo al CausaleMagazzino_FlagQtaDisponibile
        /// </summary>
        [DataMember(Name = "OP55")]
        [Column(Name = "CodCausaleCaricoPF_FlagQtaDisponibile")]
        public Segno CausaleMagazzino_FlagQtaDisponibile
        {
            get { return this.mCausaleMagazzino_FlagQtaDisponibile; }
            set
            {
                // Notices fire only when != reports a difference for Segno values, so repeating
                // the current value leaves listeners silent.
                if (this.mCausaleMagazzino_FlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("CausaleMagazzino_FlagQtaDisponibile");
                    this.mCausaleMagazzino_FlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("CausaleMagazzino_FlagQtaDisponibile");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a Deposito_GestisceUbicazioni
        /// </summary>
        [DataMember(Name = "OP57")]
        [Column(Name = "CodDepCaricoPF_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni
        {
            // This stored flag also drives GestisceUbicazioni and GestitoDettagliOrUbicazioni
            // below, which read it on every access instead of keeping their own copy.
            get { return this.mDeposito_GestisceUbicazioni; }
            set
            {
                if (this.mDeposito_GestisceUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");
                    this.mDeposito_GestisceUbicazioni = value;
                    RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a Deposito_NumeroCoordinate
        /// </summary>
        [DataMember(Name = "OP58")]
        [Column(Name = "CodDepCaricoPF_NumeroCoordinate")]
        public Int16 Deposito_NumeroCoordinate
        {
            get { return this.mDeposito_NumeroCoordinate; }
            set
            {
                // Int16 comparison; any short value, negative included, is accepted, and the field
                // changes only when the number differs.
                if (this.mDeposito_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");
                    this.mDeposito_NumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a Deposito_UbicazioniFacoltative
        /// </summary>
        [DataMember(Name = "OP59")]
        [Column(Name = "CodDepCaricoPF_UbicazioniFacoltative")]
        public bool Deposito_UbicazioniFacoltative
        {
            get { return this.mDeposito_UbicazioniFacoltative; }
            set
            {
                // Stored independently of Deposito_GestisceUbicazioni: the setter does not check
                // that location handling is on before accepting true here.
                if (this.mDeposito_UbicazioniFacoltative != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_UbicazioniFacoltative");
                    this.mDeposito_UbicazioniFacoltative = value;
                    RaiseNotifyPropertyChanged("Deposito_UbicazioniFacoltative");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a GestitoLotti
        /// </summary>
        [Column(Name = "GestitoLotti")]
        [DataMember(Name = "OP60")]
        public bool GestitoLotti
        {
            get { return this.mGestitoLotti; }
            set
            {
                // GestitoLotti is one input to GestitoDettagli, but this setter raises notices
                // only under its own name, so a binding on GestitoDettagli gets no notice from
                // this change.
                if (this.mGestitoLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoLotti");
                    this.mGestitoLotti = value;
                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a LottiAutomatici
        /// </summary>
        [Column(Name = "LottiAutomatici")]
        [DataMember(Name = "OP61")]
        public bool LottiAutomatici
        {
            get { return this.mLottiAutomatici; }
            set
            {
                // No link to GestitoLotti is enforced here: LottiAutomatici can be set true while
                // GestitoLotti is false, and each flag keeps its own field.
                if (this.mLottiAutomatici != value)
                {
                    RaiseNotifyPropertyChanging("LottiAutomatici");
                    this.mLottiAutomatici = value;
                    RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a LottiCaricoAutomatico
        /// </summary>
        [Column(Name = "LottiCaricoAutomatico")]
        [DataMember(Name = "OP62")]
        public bool LottiCaricoAutomatico
        {
            get { return this.mLottiCaricoAutomatico; }
            set
            {
                // Independent of LottiScaricoAutomatico; setting one flag leaves the other
                // untouched.
                if (this.mLottiCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
                    this.mLottiCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a LottiScaricoAutomatico
        /// </summary>
        [DataMember(Name = "OP63")]
        [Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get { return this.mLottiScaricoAutomatico; }
            set
            {
                // Same guard and notice order as the other lot flags; a repeated value raises
                // nothing.
                if (this.mLottiScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
                    this.mLottiScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a GeneraCodiceLottoPreSalvataggio
        /// </summary>
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        [DataMember(Name = "OP64")]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get { return this.mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                // Stored as a plain flag; the setter does not generate any code itself, it only
                // records the choice and notifies on change.
                if (this.mGeneraCodiceLottoPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    this.mGeneraCodiceLottoPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a ClasseNumerazioneLotti
        /// </summary>
        [Column(Name = "CodClasseNumerazioneLotti")]
        [DataMember(Name = "OP65")]
        public string ClasseNumerazioneLotti
        {
            get { return this.mClasseNumerazioneLotti; }
            set
            {
                // String guard as elsewhere: null, empty and a real code are three distinct
                // values, and moving between any two of them raises the notice pair.
                if (this.mClasseNumerazioneLotti != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
                    this.mClasseNumerazioneLotti = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a GestitoMatricole
        /// </summary>
        [Column(Name = "GestitoMatricole")]
        [DataMember(Name = "OP67")]
        public bool GestitoMatricole
        {
            get { return this.mGestitoMatricole; }
            set
            {
                // GestitoMatricole is the second input to GestitoDettagli; like GestitoLotti it
                // notifies only under its own name.
                if (this.mGestitoMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GestitoMatricole");
                    this.mGestitoMatricole = value;
                    RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a MatricoleAutomatiche
        /// </summary>
        [Column(Name = "MatricoleAutomatiche")]
        [DataMember(Name = "OP68")]
        public bool MatricoleAutomatiche
        {
            get { return this.mMatricoleAutomatiche; }
            set
            {
                // The serial-number flags mirror the lot flags with their own backing fields;
                // setting any of them has no effect on the lot settings.
                if (this.mMatricoleAutomatiche != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    this.mMatricoleAutomatiche = value;
                    RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a MatricoleCaricoAutomatico
        /// </summary>
        [Column(Name = "MatricoleCaricoAutomatico")]
        [DataMember(Name = "OP69")]
        public bool MatricoleCaricoAutomatico
        {
            get { return this.mMatricoleCaricoAutomatico; }
            set
            {
                // No coupling with MatricoleAutomatiche or GestitoMatricole is enforced; each flag
                // can hold any combination.
                if (this.mMatricoleCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
                    this.mMatricoleCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a MatricoleScaricoAutomatico
        /// </summary>
        [Column(Name = "MatricoleScaricoAutomatico")]
        [DataMember(Name = "OP70")]
        public bool MatricoleScaricoAutomatico
        {
            get { return this.mMatricoleScaricoAutomatico; }
            set
            {
                // Same change check as the other flags: only a true/false flip raises
                // notifications.
                if (this.mMatricoleScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
                    this.mMatricoleScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a GeneraCodiceMatricolaPreSalvataggio
        /// </summary>
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        [DataMember(Name = "OP71")]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get { return this.mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                // Records the choice only; nothing in this setter generates a serial number.
                if (this.mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    this.mGeneraCodiceMatricolaPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a ClasseNumerazioneMatricole
        /// </summary>
        [Column(Name = "CodClasseNumerazioneMatricole")]
        [DataMember(Name = "OP72")]
        public string ClasseNumerazioneMatricole
        {
            get { return this.mClasseNumerazioneMatricole; }
            set
            {
                // Same string comparison as ClasseNumerazioneLotti; the two numbering classes are
                // separate fields and may differ.
                if (this.mClasseNumerazioneMatricole != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
                    this.mClasseNumerazioneMatricole = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a GestitoVarianti
        /// </summary>
        [Column(Name = "GestitoVarianti")]
        [DataMember(Name = "OP73")]
        public bool GestitoVarianti
        {
            get { return this.mGestitoVarianti; }
            set
            {
                // GestitoVarianti and NumeroVarianti are stored separately, so NumeroVarianti can
                // be nonzero while GestitoVarianti is false; the setters do not relate them.
                if (this.mGestitoVarianti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoVarianti");
                    this.mGestitoVarianti = value;
                    RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore relativo a NumeroVarianti
        /// </summary>
        [Column(Name = "NrVarianti")]
        [DataMember(Name = "OP74")]
        public Int16 NumeroVarianti
        {
            get { return this.mNumeroVarianti; }
            set
            {
                // Any Int16 value is accepted, zero and negatives included; only a different
                // number raises the notice pair.
                if (this.mNumeroVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroVarianti");
                    this.mNumeroVarianti = value;
                    RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }

        [DataMember(Name = "OP76")]
        [Column(Name = "GeneraAnaliticaComPrelVers")]
        public bool GeneraAnaliticaComPrelVers
        {
            get { return this.mGeneraAnaliticaComPrelVers; }
            set
            {
                // Follows the shared pattern: compare, changing notice, write, changed notice.
                if (this.mGeneraAnaliticaComPrelVers != value)
                {
                    RaiseNotifyPropertyChanging("GeneraAnaliticaComPrelVers");
                    this.mGeneraAnaliticaComPrelVers = value;
                    RaiseNotifyPropertyChanged("GeneraAnaliticaComPrelVers");
                }
            }
        }


        /// <summary>
        /// Restituisce o imposta il tipo documento collegato in produzione
        /// </summary>
        [DataMember(Name = "OP77")]
        [NoTemplate]
        public override TipologiaDocumento TipoDocumentoCollegato
        {
            get { return this.mTipoDocumentoCollegato; }
            set
            {
                // This override of a base member drops the this prefix but uses the same
                // field-and-notice pattern; it has a DataMember code but no Column attribute,
                // unlike most stored flags here.
                if (mTipoDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
                    mTipoDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
                }
            }
        }

        /// <summary>
        /// Restituisce se l'ordine di produzione è gestito o Lotti o Matricole
        /// Overload per visuallizazione tabellare
        /// </summary>
        public bool GestitoDettagli
        {
            // Recomputed on every read from the two stored flags: lots off and serials on gives
            // true, both off gives false; it has no setter and no DataMember attribute.
            get { return GestitoLotti || GestitoMatricole; }
        }

        /// <summary>
        /// Plain pass-through to Deposito_GestisceUbicazioni, so both names always return the same
        /// value at the same moment.
        /// </summary>
        public bool GestisceUbicazioni
        {
            get { return Deposito_GestisceUbicazioni; }
        }

        public bool GestitoDettagliOrUbicazioni
        {
            // Combines the two derived values above: false only when lots, serials and the
            // deposit's location handling are all off; with only Deposito_GestisceUbicazioni true
            // the result is true.
            get { return GestitoDettagli || GestisceUbicazioni; }
        }

        /// <summary>
        /// Auto-property: unlike its neighbours it raises no changing or changed notice, so
        /// listeners learn of updates only by reading it again.
        /// </summary>
        [DataMember(Name = "OP87")]
        [Column(Name = "FromAccorpamentoDettagli")]
        public bool FromAccorpamentoDettagli { get; set; }

        [DataMember(Name = "OP88")]
        [Column(Name = "TipoValorizzazioneAnalitica")]
        public TipoValorizzazioneAnalitica TipoValorizzazioneAnalitica
        {
            get { return mTipoValorizzazioneAnalitica; }
            set
            {
                // Same enum guard as TipoArticoloProduzione: an unchanged value raises nothing.
                if (mTipoValorizzazioneAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazioneAnalitica");
                    mTipoValorizzazioneAnalitica = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazioneAnalitica");
                }
            }
        }

        [DataMember(Name = "OP92")]
        [Column(Name = "MovimentoAnaliticoDettagliato")]
        public bool MovimentoAnaliticoDettagliato
        {
            get { return mMovimentoAnaliticoDettagliato; }
            set
            {
                // Only a true/false flip notifies; the value is stored without reference to
                // TipoValorizzazioneAnalitica.
                if (mMovimentoAnaliticoDettagliato != value)
                {
                    RaiseNotifyPropertyChanging("MovimentoAnaliticoDettagliato");
                    mMovimentoAnaliticoDettagliato = value;
                    RaiseNotifyPropertyChanged("MovimentoAnaliticoDettagliato");
                }
            }
        }

        /// <summary>
        /// Flag che identifica se la testa dell'OP è bloccata o no da una chiusura produzione fatta sull'origine dell'ordine di produzione
        /// </summary>
        [DataMember(Name = "OP93")]
        [Column(Name = "BloccataDaChiusuraProduzioneOrigine")]
        [NoTemplate]
        public bool BloccataDaChiusuraProduzioneOrigine
        {
            get { return mBloccataDaChiusuraProduzioneOrigine; }
            set
            {
                // Stored separately from OldBloccataDaChiusuraProduzioneOrigine; setting this flag
                // never updates the Old value, nor the reverse.
                if (mBloccataDaChiusuraProduzioneOrigine != value)
                {
                    RaiseNotifyPropertyChanging("BloccataDaChiusuraProduzioneOrigine");
                    mBloccataDaChiusuraProduzioneOrigine = value;
                    RaiseNotifyPropertyChanged("BloccataDaChiusuraProduzioneOrigine");
                }
            }
        }

        /// <summary>
        /// Opzioni usate in testa ordine produzione
        /// </summary>
        [DataMember(Name = "TO71")]
        public OpzioniOrdineProduzione OpzioniDocumento { get; set; }

        /// <summary>
        /// Unità di misura dell'ordine di produzione
        /// </summary>
        [DataMember(Name = "TO72")]
        public string UnitaMisura { get; set; }

        /// <summary>
        /// Riga importata per l'aggiornamento della distinta base
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "TO73")]
        [Column(Name = "RigaImportata")]
        public bool RigaImportata
        {
            get { return mRigaImportata; }
            set
            {
                // Same bool pattern; a repeated assignment raises nothing.
                if (mRigaImportata != value)
                {
                    RaiseNotifyPropertyChanging("RigaImportata");
                    mRigaImportata = value;
                    RaiseNotifyPropertyChanged("RigaImportata");
                }
            }
        }

        /// <summary>
        /// unità di misura base del prodotto finito . in caso di aggiornamento non sarà nullo
        /// </summary>
        [DataMember]
        public string UnitaMisuraBase
        {
            // The DataMember attribute has no Name, so this value is serialized under the property
            // name itself rather than a short code, and it carries no Column attribute.
            get { return mUnitaMisuraBase; }
            set
            {
                // String guard: switching between null and empty still notifies, because the two
                // compare as different.
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// Rapporto tra la conversione unità di misura del prodotto finito trovato in base alla distinta base e la quantità.
        /// es. Distinta: 2x10PZ , OP Creato manualmente e quindi quantità 1. Rapporto sarà 20
        /// </summary>
        [DataMember(Name = "OP78")]
        public decimal QuantitaRapportoDistinta { get; set; }

        /// <summary>
        /// Flag che identifica la testa dell'ordine di produzione
        /// </summary>
        public bool TestaProduzione
        {
            // Constant true with no backing field, no setter and no DataMember, so every instance
            // reports itself as a header whatever its state.
            get { return true; }
        }

        /// <summary>
        /// Tipo di ripartizione analitica della commessa
        /// </summary>
        [DataMember(Name = "OP79")]
        public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }

        /// <summary>
        /// Quantità totale degli impegni cliente linkati all'ordine di produzione
        /// </summary>
        [DataMember(Name = "OP81")]
        public decimal QuantitaImpegniLinkati { get; set; }

        /// <summary>
        /// Flag che identifica se la movimentazione dei dettagli di testa è obbligatoria
        /// </summary>
        [DataMember(Name = "OP82")]
        public bool DettagliMovimentazioneObbligatoriTestaOP { get; set; }

        /// <summary>
        /// Flag che identifica se il caricamento dei dettagli di testa deve essere automatico
        /// </summary>
        [DataMember(Name = "OP83")]
        public bool CaricaDettagliAutomaticiTestaOP { get; set; }

        /// <summary>
        /// Flag che identifica se l'articolo
        /// </summary>
        [DataMember(Name = "OP84")]
        public bool IsDistintaBase { get; set; }

        /// <summary>
        /// Collaudo su produzione
        /// </summary>
        [DataMember(Name = "OP85")]
        public int IdClasseCollaudo { get; set; }


        /// <summary>
        /// Impegni cliente collegati all'ordine di produzione modificabili
        /// </summary>
        [DataMember(Name = "OP86")]
        public bool ImpegniClienteCollegatiModificabili { get; set; }

        /// <summary>
        /// Messa a Falso in caso di  popolamento dettagli documento da OP
        /// </summary>
        [DataMember(Name = "OP89")]
        public bool DisattivaSostituzioneDettagli { get; set; }

        /// <summary>
        /// Identifica se il deposito viene preso dal sottoconto oppure dalla parametrizzazione nella categoria b.cliente
        /// </summary>
        [DataMember(Name = "OP90")]
        public bool UtilizzaDepositoAccettazione { get; set; }

        /// <summary>
        /// Deposito default dell'ordine di produzione. Il valore prevale sulla causale
        /// </summary>
        [DataMember(Name = "OP91")]
        [Column(Name = "CodDepDefault")]
        public string DepositoDefault
        {
            get { return this.mDepositoDefault; }
            set
            {
                // Same string comparison as the other codes; the setter accepts any string,
                // including null or an empty one, without checking it.
                if (this.mDepositoDefault != value)
                {
                    RaiseNotifyPropertyChanging("DepositoDefault");
                    this.mDepositoDefault = value;
                    RaiseNotifyPropertyChanged("DepositoDefault");
                }
            }
        }

        /// <summary>
        /// Unlike BloccataDaChiusuraProduzioneOrigine this value has no Column attribute, only the
        /// DataMember code.
        /// </summary>
        [DataMember(Name = "OP94")]
        [NoTemplate]
        public bool OldBloccataDaChiusuraProduzioneOrigine
        {
            get { return this.mOldBloccataDaChiusuraProduzioneOrigine; }
            set
            {
                if (this.mOldBloccataDaChiusuraProduzioneOrigine != value)
                {
                    RaiseNotifyPropertyChanging("OldBloccataDaChiusuraProduzioneOrigine");
                    this.mOldBloccataDaChiusuraProduzioneOrigine = value;
                    RaiseNotifyPropertyChanged("OldBloccataDaChiusuraProduzioneOrigine");
                }
            }
        }

        [DataMember(Name = "OP95")]
        public decimal OldQuantitaDaProdurre
        {
            get { return this.mOldQuantitaDaProdurre; }
            set
            {
                // Decimal != compares numeric value and ignores scale, so changing 1.0m to 1.00m
                // counts as equal and raises no notice.
                if (this.mOldQuantitaDaProdurre != value)
                {
                    RaiseNotifyPropertyChanging("OldQuantitaDaProdurre");
                    this.mOldQuantitaDaProdurre = value;
                    RaiseNotifyPropertyChanged("OldQuantitaDaProdurre");
                }
            }
        }

        #endregion

        #region [======= Custom Business EDI Logic =======]

        /// <summary>
        /// A public setter and SetParametriDistintaBase both end in the same plain assignment, and
        /// neither raises change notices.
        /// </summary>
        [DataMember(Name = "EE1")]
        public ParametriAziendaDistintaBase ParametriDistintaBase { get; set; }

        /// <summary>
        /// The protected setter lets outside code read the value but only this class or derived
        /// ones replace it.
        /// </summary>
        [DataMember(Name = "EE2")]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        /// <summary>
        /// Outside code cannot swap the list instance, but it can add or remove items through the
        /// returned reference when that reference is not null.
        /// </summary>
        [DataMember(Name="EE3")]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazioneTesta { get; protected set; }

        /// <summary>
        /// Same access rule as DettagliMovimentazioneTesta: the list can be read from outside but
        /// only replaced from within the class hierarchy.
        /// </summary>
        [DataMember(Name = "EE4")]
        public List<RigaDettaglioEvasioneCommon> DettaglioEvasioneTesta { get; protected set; }
        
        /// <summary>
        /// Read-only from outside in the same way; the property does no copying, so callers get the
        /// list object itself.
        /// </summary>
        [DataMember(Name = "EE5")]
        public List<OrdineProduzioneDocumentiLink> DocumentiLink { get; protected set; }

        public void SetParametriDistintaBase(ParametriAziendaDistintaBase parametriAziendaDistintaBase)
        {
            // Stores the reference as given, null included, with no copy, validation or
            // notification.
            ParametriDistintaBase = parametriAziendaDistintaBase;
        }

        /// <summary>
        /// A null causaleAnalitica throws NullReferenceException when CodCausale is read, before
        /// TipoRipartoCausaleAnalitica is touched.
        /// </summary>
        public void SetDefaultCausaleAnalitica(CausaleMovimentoAnalitico causaleAnalitica)
        {
            // Null, empty and whitespace-only codes all count as missing. For example, a
            // CodCausale of three spaces selects Nessuno even if that object's TipoRipartizione
            // holds some other value.
            if (string.IsNullOrWhiteSpace(causaleAnalitica.CodCausale))
            {
                // Enum here resolves to the Pellarex.Enum namespace and not to System.Enum, because
                // the enclosing Pellarex namespace is searched before the using directives.
                TipoRipartoCausaleAnalitica = Enum.TipoRipartoAnalitico.Nessuno;
            } 
            else
            {
                // Reached only with a non-blank code, so the passed object's TipoRipartizione is
                // taken as it is, with no further check.
                TipoRipartoCausaleAnalitica = causaleAnalitica.TipoRipartizione;
            }
        }

        /// <summary>
        /// Each call builds a new object from the order's values as they stand at that moment;
        /// later changes to value-typed fields of the order do not reach an object already
        /// returned.
        /// </summary>
        public EsplosioneDistintaBaseParamEntity GeneraParametriEsplosioneDistinta()
        {
            // TipoDistintaBase, IdRiga and Proprieta are fixed here, so every result carries
            // ORIGINALE, row 1 and the literal "ORDP" whatever the order holds. The
            // TipoValorizzazione cast between enum types maps by underlying number, not by member
            // name. DataElaborazione takes DataRegistrazione unless DBHelper.IsNullDate reports it
            // as null, and falls back to UserContext.Current.DataApplicazione.
            return new EsplosioneDistintaBaseParamEntity
            {
                TipoFamigliaDocumento = TipoFamiglia,
                TipoDocumento = TipoDocumento,
                ProdottoFinito = ProdottoFinito,
                IdRevisione = IdRevisioneProdottoFinito,
                TipoDistintaBase = TipoDistintaBase.ORIGINALE,
                Quantita = QuantitaDaProdurre,
                TipoValorizzazione = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport)TipoValorizzazioneProdottoFinito,
                UnitaMisura = UnitaMisura,
                IdRiga = 1,
                Proprieta = "ORDP",
                PrelievoWIP = PrelievoWIP,
                CausaleScaricoMateriePrime = CausaleScaricoVersamento,
                CausaleCaricoMPPrelievoWIP = CausaleCaricoMPWIP,
                CausaleScaricoMPPrelievoWIP = CausaleScaricoPrelievoWIP,
                DepositoWIP = DepositoWIP,
                DataPresuntoInizioProduzione = DataPresuntoInizioProduzione,
                DataElaborazione = !DBHelper.IsNullDate(DataRegistrazione) ? DataRegistrazione : UserContext.Current.DataApplicazione,
            };
        }

        /// <summary>
        /// Wraps the result of GeneraParametriOrdineProduzioneResultList in a new
        /// RigaDocumentoEsplosioneDistintaBaseParamEntity; that method runs once on each call, so
        /// its result is not cached between calls.
        /// </summary>
        public RigaDocumentoEsplosioneDistintaBaseParamEntity GeneraParametriEsplosioneDistintaRigaDocumento()
        {
            return new RigaDocumentoEsplosioneDistintaBaseParamEntity
            {
                ParametriResultProdottoFinito = GeneraParametriOrdineProduzioneResultList()
            }; 
        }
        #endregion
    }
}
