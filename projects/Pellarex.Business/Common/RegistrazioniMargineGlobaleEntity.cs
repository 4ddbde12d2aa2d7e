/*
 * Defines serializable data carriers for the margine globale registrations, plus a few related
 * parameter and query-result types; none holds logic beyond setters that raise notifications.
 * RegistrazioniMargineGlobaleEntity is the modal-side state. It holds the edited rows as
 * RegistrazioniMargineGlobale items, which are mapped to table columns, and the generated rows as
 * RigaRegistrazioneMargineGlobale. RegistrazioniMargineGlobaleParamEntity repeats those members
 * and adds the document id and type. AggiornaAnagraficaDigitalHubParamEntity repeats the current
 * and Old pairs of the anagrafica modal entity as plain auto-properties. The three classes in the
 * last region are result rows mapped by column name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Only RegistrazioniModificate, Manuali and TipoRegistroIva raise notifications;
    /// GrigliaIsReadOnly, DataCompetenzaIva, AbilitaGestioneDateValidita and RegistrazioniGenerate
    /// are auto-properties, so changing them notifies no one.
    /// </summary>
    public class RegistrazioniMargineGlobaleEntity : AbstractModalEntity
    {
        /// <summary>
        /// The [DataMember] attribute here marks this backing field, and the TipoRegistroIva
        /// property itself carries none; the Param entity instead declares its TipoRegistroIva as a
        /// [DataMember] property.
        /// </summary>
        [DataMember]
        private TipoRegistro mTipoRegistroIva;
        /// <summary>
        /// Null until assigned; nothing in this class initialises it.
        /// </summary>
        private ObservableList<RegistrazioniMargineGlobale> mRegistrazioniModificate;
        private bool mManuali; //indica se generare registrazioni iva manuali 

        /// <summary>
        /// Adds no messages to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember]
        public ObservableList<RegistrazioniMargineGlobale> RegistrazioniModificate
        {
            get
            {
                return mRegistrazioniModificate;
            }
            set
            {
                // The guard uses ObservableList's != operator, which is a reference check unless
                // that type overloads it, so assigning the same list again raises nothing; adding
                // or removing items never passes through this setter.
                if (mRegistrazioniModificate != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RegistrazioniModificate));
                    mRegistrazioniModificate = value;
                    RaiseNotifyPropertyChanged(nameof(RegistrazioniModificate));
                }
            }
        }


        [DataMember]
        public bool Manuali 
        { 
            get
            {
                return mManuali;
            }
            set
            {
                if (mManuali != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Manuali));
                    mManuali = value;
                    RaiseNotifyPropertyChanged(nameof(Manuali));
                }
            }
        }

        public TipoRegistro TipoRegistroIva
        {
            get
            {
                return mTipoRegistroIva;
            }
            set
            {
                if (mTipoRegistroIva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoRegistroIva));
                    mTipoRegistroIva = value;
                    RaiseNotifyPropertyChanged(nameof(TipoRegistroIva));
                }
            }
        }

        [DataMember]
        public bool GrigliaIsReadOnly { get; set; }

        /// <summary>
        /// Starts at DateTime.MinValue, the default of the value type, until someone assigns it.
        /// </summary>
        [DataMember]
        public DateTime DataCompetenzaIva { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Null until assigned; unlike AttribuzioneMatricoleParamEntity, no constructor creates
        /// this list.
        /// </summary>
        [DataMember]
        public List<RigaRegistrazioneMargineGlobale> RegistrazioniGenerate { get; set; }
    }

    /// <summary>
    /// Generated row whose setters raise changing and changed only on a real change. Decimal
    /// equality is numeric, so assigning 1.00m over 1.0m to Qta or TotaleVB counts as equal and
    /// raises nothing.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaRegistrazioneMargineGlobale : AbstractUpdatableEntity
    {
        private int mNumeroRiga;
        private decimal mQta;
        private string mCodiceIva;
        private decimal mTotaleVB;
        private string mDescrizione;

        [DataMember]
        public int NumeroRiga
        {
            get
            {
                return mNumeroRiga;
            }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroRiga));
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroRiga));
                }
            }
        }

        [DataMember]
        public decimal Qta
        {
            get
            {
                return mQta;
            }
            set
            {
                if (mQta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Qta));
                    mQta = value;
                    RaiseNotifyPropertyChanged(nameof(Qta));
                }
            }
        }

        [DataMember]
        public string CodiceIva
        {
            get
            {
                return mCodiceIva;
            }
            set
            {
                if (mCodiceIva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceIva));
                    mCodiceIva = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceIva));
                }
            }
        }

        [DataMember]
        public decimal TotaleVB
        {
            get
            {
                return mTotaleVB;
            }
            set
            {
                if (mTotaleVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleVB));
                    mTotaleVB = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleVB));
                }
            }
        }

        [DataMember]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
    }

    /// <summary>
    /// Edited row mapped to a temp table through [Column]; each column name matches its property
    /// except DataCompetenzaIva.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RegistrazioniMargineGlobale : AbstractTempTableItem
    {
        private int mIdRegistro;
        private int mIdRiga;
        /// <summary>
        /// Held as short, whereas RegistrazioniMargineGlobaleParamEntity types its document kind as
        /// TipologiaDocumento.
        /// </summary>
        private short mTipoDocumento;
        private int mIdDocumento;
        private DateTime mDataCompetenzaIva;
        private string mDescrizione;
        private decimal mQuantita;
        private string mCodIvaScorporo;
        private decimal mImportoTotale;

        #region DataMember
        [DataMember]
        [Column("IdRegistro")]
        public int IdRegistro
        {
            get
            {
                return mIdRegistro;
            }
            set
            {
                if (mIdRegistro != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRegistro));
                    mIdRegistro = value;
                    RaiseNotifyPropertyChanged(nameof(IdRegistro));
                }
            }
        }

        [DataMember]
        [Column("IdRiga")]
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
                    RaiseNotifyPropertyChanging(nameof(IdRiga));
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(IdRiga));
                }
            }
        }

        [DataMember]
        [Column("TipoDocumento")]
        public short TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoDocumento));
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(TipoDocumento));
                }
            }
        }

        [DataMember]
        [Column("IdDocumento")]
        public int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDocumento));
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(IdDocumento));
                }
            }
        }

        /// <summary>
        /// The property and column names differ: DataCompetenzaIva reads and writes the
        /// DataRegistrazione column, so SQL against the table must use that name.
        /// </summary>
        [DataMember]
        [Column("DataRegistrazione")]
        public DateTime DataCompetenzaIva
        {
            get
            {
                return mDataCompetenzaIva;
            }
            set
            {
                if (mDataCompetenzaIva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataCompetenzaIva));
                    mDataCompetenzaIva = value;
                    RaiseNotifyPropertyChanged(nameof(DataCompetenzaIva));
                }
            }
        }

        [DataMember]
        [Column("Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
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

        [DataMember]
        [Column("Quantita")]
        public decimal Quantita
        {
            get
            {
                return mQuantita;
            }
            set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Quantita));
                    mQuantita = value;
                    RaiseNotifyPropertyChanged(nameof(Quantita));
                }
            }
        }

        [DataMember]
        [Column("CodIvaScorporo")]
        public string CodIvaScorporo
        {
            get
            {
                return mCodIvaScorporo;
            }
            set
            {
                if (mCodIvaScorporo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodIvaScorporo));
                    mCodIvaScorporo = value;
                    RaiseNotifyPropertyChanged(nameof(CodIvaScorporo));
                }
            }
        }

        [DataMember]
        [Column("ImportoTotale")]
        public decimal ImportoTotale
        {
            get
            {
                return mImportoTotale;
            }
            set
            {
                if (mImportoTotale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoTotale));
                    mImportoTotale = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoTotale));
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// KnownType lets the DataContractSerializer accept DocumentoCommonEntity instances where a
    /// member is declared with a base or object type, which it would otherwise reject as
    /// unexpected.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    [KnownType(typeof(DocumentoCommonEntity))]
    public class AttribuzioneMatricoleParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Only RigheDettagliateSenzaMatricola starts as an empty list; DettagliMovimentazione
        /// stays null until set, so callers must check it before iterating.
        /// </summary>
        public AttribuzioneMatricoleParamEntity()
        {
            RigheDettagliateSenzaMatricola = new List<RigaAttribuzioneMatricole>();
        }

        [DataMember]
        public List<RigaAttribuzioneMatricole> RigheDettagliateSenzaMatricola { get; set; }
        [DataMember]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione { get; set; }
        /// <summary>
        /// Both dates default to DateTime.MinValue when left unset.
        /// </summary>
        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public DateTime DataDocumento { get; set; }


    }

    /// <summary>
    /// Mirrors the current and Old pairs of AggiornaAnagraficaDigitalHubEntity as auto-properties
    /// with no notification and no StringLen limits. It leaves out Messaggio, Success,
    /// CampoCambiato and the StatoAttivita members, so any change check on this type must compare
    /// the pairs itself.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class AggiornaAnagraficaDigitalHubParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Sets nothing: every string starts null and IdAnagrafica starts at 0.
        /// </summary>
        public AggiornaAnagraficaDigitalHubParamEntity()
        {
        }

        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }
        [DataMember]
        public int IdAnagrafica { get; set; }
        [DataMember]
        public string RagioneSociale { get; set; }
        [DataMember]
        public string PartitaIva { get; set; }
        [DataMember]
        public string CodiceFiscale { get; set; }
        [DataMember]
        public string Indirizzo { get; set; }
        [DataMember]
        public string Cap { get; set; }
        [DataMember]
        public string Localita { get; set; }
        [DataMember]
        public string Provincia { get; set; }
        [DataMember]
        public string Pec { get; set; }
        [DataMember]
        public string RagioneSocialeOld { get; set; }
        [DataMember]
        public string PartitaIvaOld { get; set; }
        [DataMember]
        public string CodiceFiscaleOld { get; set; }
        [DataMember]
        public string IndirizzoOld { get; set; }
        [DataMember]
        public string CapOld { get; set; }
        [DataMember]
        public string LocalitaOld { get; set; }
        [DataMember]
        public string ProvinciaOld { get; set; }
        [DataMember]
        public string PecOld { get; set; }
    }

    /// <summary>
    /// Carries the same members as RegistrazioniMargineGlobaleEntity plus IdDoc and TipoDocumento;
    /// as plain auto-properties, none of them notifies, and RegistrazioniGenerate and
    /// RegistrazioniModificate start null.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")] 
    public class RegistrazioniMargineGlobaleParamEntity : GenericParamEntity
    {
        public RegistrazioniMargineGlobaleParamEntity()
        {}

        [DataMember]
        public bool GrigliaIsReadOnly { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember]
        public int IdDoc { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public List<RigaRegistrazioneMargineGlobale> RegistrazioniGenerate { get; set; }

        [DataMember]
        public TipoRegistro TipoRegistroIva { get; set; }

        [DataMember]
        public bool Manuali { get; set; }

        [DataMember]
        public DateTime DataCompetenzaIva { get; set; }

        [DataMember]
        public ObservableList<RegistrazioniMargineGlobale> RegistrazioniModificate { get; set; }
    }

    #region DataContract per serializzazione risultati query
    /// <summary>
    /// The setters are protected, so outside code can read IdAnagrafica, RagioneSociale and
    /// SincronizzaDestino but cannot assign them; values arrive through the serializer or a derived
    /// type.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class AnagraficaFatturazioneResult : EntityDataInfoBase
    {
        public AnagraficaFatturazioneResult() { }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; protected set; }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; protected set; }

        [DataMember]
        [Column(Name = "SincronizzaDestino")]
        public bool SincronizzaDestino { get; protected set; }
    }

    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class CampoImportazioneInventari : EntityDataInfoBase
    {
        public CampoImportazioneInventari() { }

        /// <summary>
        /// The property is named Property but maps to the TipoFamiglia column, so code uses one
        /// name and SQL the other.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoFamiglia")]
        public TipoFamigliaSchemaImportazioneFile Property { get; set; }

        [DataMember]
        [Column(Name = "Codice")]
        public string Codice { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
    }

    /// <summary>
    /// Adds only CodAttivita to what ParametriIvaBase carries; like AnagraficaFatturazioneResult,
    /// its setter is protected.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class AnagraficaAttivita : ParametriIvaBase
    {
        public AnagraficaAttivita() { }

        [DataMember]
        [Column(Name = "CodAttivita")]
        public string CodAttivita { get; protected set; }
    }
    #endregion
}
