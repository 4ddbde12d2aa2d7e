/*
 * Represents one phase row of a distinta base as an updatable entity. Each persisted value is
 * mapped to a column through EstroAF.Column and to a short serialised name through DataMember.
 * Most properties keep a private backing field and, only when the value actually changes, raise
 * PropertyChanging before storing it and PropertyChanged after; assigning an equal value raises
 * nothing. CostiOrari and the four Anagrafico properties are auto-properties and raise no
 * notification. GestioneDistintaBaseEntity fills these rows from cycle results, work centres,
 * machines and staff, and recomputes their costs.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Abstract: only subclasses are instantiated, and they inherit the update support of
    /// AbstractUpdatableEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class RigaFaseDistintaBase : AbstractUpdatableEntity
    {
        #region Data members

        /// <summary>
        /// Backing fields of the notifying properties. Being private, each one is written only
        /// through its own property, so every change goes through the notification calls.
        /// </summary>
        private int mIdDistinta;
        private string mCodicePadre;
        private int mIdRevisione;
        private int mIdRiga;
        private int mSequenza;
        private TipoFaseProduzione mTipoFase;
        private string mCodiceFase;
        private string mDescrizione;
        private string mUnitaMisura;
        private decimal mQuantita;
        private decimal mCostoUnitario;
        private string mCentroLavoro;
        private string mMacchina;
        private string mPersonale;
        private int mTempoManodopera;
        private int mTempoLavorazione;
        private decimal mCostoLavorazione;
        private decimal mCostoManodopera;
        private int mRelazioneFasi;
        private int mDeltaFase;
        private DateTime mDataInizioValidita;
        private DateTime mDataFineValidita;
        private int mIdRevisioneFineValidita;
        private int mIdDistintaOriginale;
        private bool mGeneraDettagli;
        #endregion Data members

        /// <summary>
        /// Nella proprietà IdRiga bisognerà mettere il RowIndex della Gridview e quindi non è necessario applicare una chiave. 
        /// Serve solo nel caso in cui questa classe è utilizzata come Tabella della Distinta Base.
        /// </summary>
        public RigaFaseDistintaBase()
        {
        }
        #region Public Properties


        /// <summary>
        /// SetRigaLegameSequenzaFase copies this value, together with IdRiga and CodiceFase, into a
        /// component row that it links to this phase.
        /// </summary>
        [EstroAF.Column(Name = "IdDistinta")]
        [DataMember(Name = "F0")]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            set
            {
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// SetCodiceDistintaBase and both SetRigaFasiDistintaBase overloads set this equal to the
        /// owner's CodiceDistinta.
        /// </summary>
        [EstroAF.Column(Name = "CodPadre")]
        [DataMember(Name = "F1")]
        public string CodicePadre
        {
            get { return mCodicePadre; }
            set
            {
                if (mCodicePadre != value)
                {
                    RaiseNotifyPropertyChanging("CodicePadre");
                    mCodicePadre = value;
                    RaiseNotifyPropertyChanged("CodicePadre");
                }
            }
        }

        [EstroAF.Column(Name = "IdRevisione")]
        [DataMember(Name = "F2")]
        public int IdRevisione
        {
            get { return mIdRevisione; }
            set
            {
                if (mIdRevisione != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisione");
                    mIdRevisione = value;
                    RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        /// <summary>
        /// A component row linked to this phase stores this value in its IdRigaFase.
        /// </summary>
        [EstroAF.Column(Name = "IdRiga")]
        [DataMember(Name = "F3")]
        public int IdRiga
        {
            get { return mIdRiga; }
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
        /// Zero means no sequence has been assigned yet, and SetRigaFasiDistintaBase then gives the
        /// row the largest existing Sequenza plus one.
        /// </summary>
        [EstroAF.Column(Name = "Sequenza")]
        [DataMember(Name = "F4")]
        public int Sequenza
        {
            get { return mSequenza; }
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

        /// <summary>
        /// Selects which values SetRigaFasiDistintaBase copies: Esterna takes unit and cost, while
        /// Interna and Attrezzaggio take resources and times. For Attrezzaggio it also makes
        /// SetMacchinarioFasiInterne use setup time and cost.
        /// </summary>
        [EstroAF.Column(Name = "TipoFase")]
        [DataMember(Name = "F5")]
        public TipoFaseProduzione TipoFase
        {
            get { return mTipoFase; }
            set
            {
                if (mTipoFase != value)
                {
                    RaiseNotifyPropertyChanging("TipoFase");
                    mTipoFase = value;
                    RaiseNotifyPropertyChanged("TipoFase");
                }
            }
        }

        /// <summary>
        /// Set from the cycle result and copied into a linked component row's CodiceFase.
        /// </summary>
        [EstroAF.Column(Name = "CodFase")]
        [DataMember(Name = "F6")]
        public string CodiceFase
        {
            get { return mCodiceFase; }
            set
            {
                if (mCodiceFase != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFase");
                    mCodiceFase = value;
                    RaiseNotifyPropertyChanged("CodiceFase");
                }
            }
        }

        /// <summary>
        /// The only property here that carries an EstroAF.StringLen attribute, set to 1024.
        /// </summary>
        [EstroAF.Column(Name = "Descrizione")]
        [DataMember(Name = "F7")]
        [EstroAF.StringLen(1024)]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// External phases take the result's base unit, and internal and setup phases filled from a
        /// result get an empty string.
        /// </summary>
        [EstroAF.Column(Name = "CodUnMis")]
        [DataMember(Name = "F8")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Decimal, unlike the integer times. The valuta overload of SetRigaFasiDistintaBase leaves
        /// it at 1 for every phase type.
        /// </summary>
        [EstroAF.Column(Name = "Qta")]
        [DataMember(Name = "F9")]
        public decimal Quantita
        {
            get { return mQuantita; }
            set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        /// <summary>
        /// Zero for internal and setup phases filled from a result. For external phases it is the
        /// result cost, which the valuta overload also converts and rounds.
        /// </summary>
        [EstroAF.Column(Name = "CostoUnit")]
        [DataMember(Name = "F10")]
        public decimal CostoUnitario
        {
            get { return mCostoUnitario; }
            set
            {
                if (mCostoUnitario != value)
                {
                    RaiseNotifyPropertyChanging("CostoUnitario");
                    mCostoUnitario = value;
                    RaiseNotifyPropertyChanged("CostoUnitario");
                }
            }
        }

        /// <summary>
        /// SetMacchinarioFasiInterne and SetPersonaleFasiInterne overwrite this only with a
        /// non-blank centre. SetCentroLavoroFasiInterne never writes it.
        /// </summary>
        [EstroAF.Column(Name = "CodCentro")]
        [DataMember(Name = "F11")]
        public string CentroLavoro
        {
            get { return mCentroLavoro; }
            set
            {
                if (mCentroLavoro != value)
                {
                    RaiseNotifyPropertyChanging("CentroLavoro");
                    mCentroLavoro = value;
                    RaiseNotifyPropertyChanged("CentroLavoro");
                }
            }
        }

        [EstroAF.Column(Name = "CodMacchina")]
        [DataMember(Name = "F12")]
        public string Macchina
        {
            get { return mMacchina; }
            set
            {
                if (mMacchina != value)
                {
                    RaiseNotifyPropertyChanging("Macchina");
                    mMacchina = value;
                    RaiseNotifyPropertyChanged("Macchina");
                }
            }
        }

        /// <summary>
        /// Stored in column CodOperaio and filled from the result's Operaio or from a work centre's
        /// PersonaleStandard.
        /// </summary>
        [EstroAF.Column(Name = "CodOperaio")]
        [DataMember(Name = "F13")]
        public string Personale
        {
            get { return mPersonale; }
            set
            {
                if (mPersonale != value)
                {
                    RaiseNotifyPropertyChanging("Personale");
                    mPersonale = value;
                    RaiseNotifyPropertyChanged("Personale");
                }
            }
        }

        /// <summary>
        /// Integer time. SetCostoManodopera either divides it by the previous time or multiplies it
        /// by CostoManodoperaAnagrafico / 3600 to recompute CostoManodopera.
        /// </summary>
        [EstroAF.Column(Name = "TempoMan")]
        [DataMember(Name = "F14")]
        public int TempoManodopera
        {
            get { return mTempoManodopera; }
            set
            {
                if (mTempoManodopera != value)
                {
                    RaiseNotifyPropertyChanging("TempoManodopera");
                    mTempoManodopera = value;
                    RaiseNotifyPropertyChanged("TempoManodopera");
                }
            }
        }

        /// <summary>
        /// Integer time. For Attrezzaggio phases, SetMacchinarioFasiInterne fills it with the
        /// machine's setup time. SetCostoLavorazione uses it the same way SetCostoManodopera uses
        /// TempoManodopera.
        /// </summary>
        [EstroAF.Column(Name = "TempoLav")]
        [DataMember(Name = "F15")]
        public int TempoLavorazione
        {
            get { return mTempoLavorazione; }
            set
            {
                if (mTempoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("TempoLavorazione");
                    mTempoLavorazione = value;
                    RaiseNotifyPropertyChanged("TempoLavorazione");
                }
            }
        }

        /// <summary>
        /// Serialised as F18, while the properties around it use F15 and F19, so serialised names
        /// do not follow declaration order. A new member needs a name not already taken.
        /// </summary>
        [EstroAF.Column(Name = "CostoLav")]
        [DataMember(Name = "F18")]
        public decimal CostoLavorazione
        {
            get { return mCostoLavorazione; }
            set
            {
                if (mCostoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("CostoLavorazione");
                    mCostoLavorazione = value;
                    RaiseNotifyPropertyChanged("CostoLavorazione");
                }
            }
        }

        [EstroAF.Column(Name = "CostoMan")]
        [DataMember(Name = "F19")]
        public decimal CostoManodopera
        {
            get { return mCostoManodopera; }
            set
            {
                if (mCostoManodopera != value)
                {
                    RaiseNotifyPropertyChanging("CostoManodopera");
                    mCostoManodopera = value;
                    RaiseNotifyPropertyChanged("CostoManodopera");
                }
            }
        }

        [EstroAF.Column(Name = "RelazioneFasi")]
        [DataMember(Name = "F20")]
        public int RelazioneFasi
        {
            get { return mRelazioneFasi; }
            set
            {
                if (mRelazioneFasi != value)
                {
                    RaiseNotifyPropertyChanging("RelazioneFasi");
                    mRelazioneFasi = value;
                    RaiseNotifyPropertyChanged("RelazioneFasi");
                }
            }
        }

        [EstroAF.Column(Name = "DeltaFase")]
        [DataMember(Name = "F21")]
        public int DeltaFase
        {
            get { return mDeltaFase; }
            set
            {
                if (mDeltaFase != value)
                {
                    RaiseNotifyPropertyChanging("DeltaFase");
                    mDeltaFase = value;
                    RaiseNotifyPropertyChanged("DeltaFase");
                }
            }
        }

        /// <summary>
        /// Filled from the owner's DataInizioLegame when a cycle result is applied.
        /// </summary>
        [EstroAF.Column(Name = "DataInizioValidita")]
        [DataMember(Name = "F22")]
        public DateTime DataInizioValidita
        {
            get { return mDataInizioValidita; }
            set
            {
                if (mDataInizioValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioValidita");
                    mDataInizioValidita = value;
                    RaiseNotifyPropertyChanged("DataInizioValidita");
                }
            }
        }

        /// <summary>
        /// Both SetRigaFasiDistintaBase overloads leave this holding the result's DataFineValidita.
        /// </summary>
        [EstroAF.Column(Name = "DataFineValidita")]
        [DataMember(Name = "F23")]
        public DateTime DataFineValidita
        {
            get { return mDataFineValidita; }
            set
            {
                if (mDataFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataFineValidita");
                    mDataFineValidita = value;
                    RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }

        /// <summary>
        /// Serialised as F25; the serialised names of the properties below continue from F26 in a
        /// different order.
        /// </summary>
        [EstroAF.Column(Name = "IdRevisioneFineValidita")]
        [DataMember(Name = "F25")]
        public int IdRevisioneFineValidita
        {
            get { return mIdRevisioneFineValidita; }
            set
            {
                if (mIdRevisioneFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneFineValidita");
                    mIdRevisioneFineValidita = value;
                    RaiseNotifyPropertyChanged("IdRevisioneFineValidita");
                }
            }
        }

        /// <summary>
        /// Stored in column ConsideraCostiOrari. When true, SetCostoManodopera and
        /// SetCostoLavorazione recompute costs from times; when false they leave the costs
        /// unchanged.
        /// </summary>
        [EstroAF.Column(Name = "ConsideraCostiOrari")]
        [DataMember(Name = "F26")]
        public bool CostiOrari { get; set; }

        /// <summary>
        /// Filled with the same time as TempoManodopera when a cycle result is applied. Unlike
        /// TempoManodopera, it is not changed by the work-centre, machine or staff setters.
        /// </summary>
        [EstroAF.Column(Name = "TempoManodoperaAnagrafico")]
        [DataMember(Name = "F31")]
        public int TempoManodoperaAnagrafico { get; set; }

        [EstroAF.Column(Name = "TempoLavorazioneAnagrafico")]
        [DataMember(Name = "F32")]
        public int TempoLavorazioneAnagrafico { get; set; }

        /// <summary>
        /// The base cost used to rebuild CostoManodopera when no previous time is given. Only a
        /// cycle result sets it; work centres and staff do not.
        /// </summary>
        [EstroAF.Column(Name = "CostoManodoperaAnagrafico")]
        [DataMember(Name = "F27")]
        public decimal CostoManodoperaAnagrafico { get; set; }

        /// <summary>
        /// The base cost used to rebuild CostoLavorazione when no previous time is given. Only a
        /// cycle result sets it.
        /// </summary>
        [EstroAF.Column(Name = "CostoLavorazioneAnagrafico")]
        [DataMember(Name = "F28")]
        public decimal CostoLavorazioneAnagrafico { get; set; }

        [EstroAF.Column(Name = "IdDistintaOriginale")]
        [DataMember(Name = "F29")]
        public int IdDistintaOriginale
        {
            get { return mIdDistintaOriginale; }
            set
            {
                if (mIdDistintaOriginale != value)
                {
                    RaiseNotifyPropertyChanging("IdDistintaOriginale");
                    mIdDistintaOriginale = value;
                    RaiseNotifyPropertyChanged("IdDistintaOriginale");
                }
            }
        }
        /// <summary>
        /// Copied from the result for internal and setup phases by the valuta overload. With
        /// Produzione licensed, OnIsValid warns when more than one phase has it set.
        /// </summary>
        [EstroAF.Column(Name = "GeneraDettagli")]
        [DataMember(Name = "F30")]
        public bool GeneraDettagli
        {
            get { return mGeneraDettagli; }
            set
            {
                if (mGeneraDettagli != value)
                {
                    RaiseNotifyPropertyChanging("GeneraDettagli");
                    mGeneraDettagli = value;
                    RaiseNotifyPropertyChanged("GeneraDettagli");

                }
            }
        }
        #endregion Public Properties
    }
}
