/*
 * Holds one row item derived from AbstractTempTableItem: integer identifiers, an answer held in
 * several typed slots (Check, Info, InfoTesto, InfoData, InfoNumerico, Punteggio, IdRigaRisposta,
 * Misura), scoring values and decimal Verde and Giallo bounds. Each settable property except
 * RelationInfo wraps a private field and raises its changing and changed notifications only when
 * the value differs. TipoRisposta selects which slot the computed IsRigaCompilata tests.
 * Facoltativa relaxes that test and makes TipoSemaforo read Verde. The setters of the slots
 * IsRigaCompilata reads also raise a changed notification under its name.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
    /// <summary>
    /// With DataContractSerializer only DataMember members are carried, so IsRigaCompilata, which
    /// lacks the attribute, is not serialized and is derived again from the serialized fields
    /// wherever the type is read.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaStoricoSlave: AbstractTempTableItem
    {
        /// <summary>
        /// Auto-property with no backing field or equality check, so, unlike the other settable
        /// members, assigning it raises no notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "RelationInfo")]
        public string RelationInfo { get; set; }

        private int mIdDichiarazione;
        [DataMember]
        [Column(Name = "IdDichiarazione")]
        public int IdDichiarazione
        {
            get => mIdDichiarazione;
            set
            {
                // Integer identifiers start at 0 on a new instance, and the guard means assigning
                // 0 first is silent.
                if (mIdDichiarazione != value)
                {
                    RaiseNotifyPropertyChanging("IdDichiarazione");
                    mIdDichiarazione = value;
                    RaiseNotifyPropertyChanged("IdDichiarazione");
                }
            }
        }

        private int mIdModulo;
        [DataMember]
        [Column(Name = "IdModulo")]
        public int IdModulo
        {
            get => mIdModulo;
            set
            {
                if (mIdModulo != value)
                {
                    RaiseNotifyPropertyChanging("IdModulo");
                    mIdModulo = value;
                    RaiseNotifyPropertyChanged("IdModulo");
                }
            }
        }

        private int mIdRigaModulo;
        [DataMember]
        [Column(Name = "IdRigaModulo")]
        public int IdRigaModulo
        {
            get => mIdRigaModulo;
            set
            {
                if (mIdRigaModulo != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaModulo");
                    mIdRigaModulo = value;
                    RaiseNotifyPropertyChanged("IdRigaModulo");
                }
            }
        }

        private int mIdRigaChiamante;
        [DataMember]
        [Column(Name = "IdRigaChiamante")]
        public int IdRigaChiamante
        {
            get => mIdRigaChiamante;
            set
            {
                if (mIdRigaChiamante != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaChiamante");
                    mIdRigaChiamante = value;
                    RaiseNotifyPropertyChanged("IdRigaChiamante");
                }
            }
        }

        private int mIdDocumentazione;
        [DataMember]
        [Column(Name = "IdDocumentazione")]
        public int IdDocumentazione
        {
            get => mIdDocumentazione;
            set
            {
                if (mIdDocumentazione != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentazione");
                    mIdDocumentazione = value;
                    RaiseNotifyPropertyChanged("IdDocumentazione");
                }
            }
        }

        private string mCodiceDocumentazione;
        [DataMember]
        [Column(Name = "CodiceDocumentazione")]
        public string CodiceDocumentazione
        {
            get => mCodiceDocumentazione;
            set
            {
                if (mCodiceDocumentazione != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDocumentazione");
                    mCodiceDocumentazione = value;
                    RaiseNotifyPropertyChanged("CodiceDocumentazione");
                }
            }
        }

        private int mNrCampione;
        [DataMember]
        [Column(Name = "NrCampione")]
        public int NrCampione
        {
            get => mNrCampione;
            set
            {
                if (mNrCampione != value)
                {
                    RaiseNotifyPropertyChanging("NrCampione");
                    mNrCampione = value;
                    RaiseNotifyPropertyChanged("NrCampione");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get => mIdRiga;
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

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get => mNrRiga;
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Selects the branch of IsRigaCompilata, and with it which answer slot decides whether the
        /// row counts as filled.
        /// </summary>
        private TipoRisposta mTipoRisposta;
        [DataMember]
        [Column(Name = "TipoRisposta")]
        public TipoRisposta TipoRisposta
        {
            get => mTipoRisposta;
            set
            {
                if (mTipoRisposta != value)
                {
                    RaiseNotifyPropertyChanging("TipoRisposta");
                    mTipoRisposta = value;
                    RaiseNotifyPropertyChanged("TipoRisposta");
                }
            }
        }

        /// <summary>
        /// Enum values compare by their underlying number in this guard, and IsRigaCompilata does
        /// not read this property, so the Info branch looks only at the Info string whatever
        /// TipoDatoInfo holds.
        /// </summary>
        private TipoDatoInfo mTipoDatoInfo;
        [DataMember]
        [Column(Name = "TipoDatoInfo")]
        public TipoDatoInfo TipoDatoInfo
        {
            get => mTipoDatoInfo;
            set
            {
                if (mTipoDatoInfo != value)
                {
                    RaiseNotifyPropertyChanging("TipoDatoInfo");
                    mTipoDatoInfo = value;
                    RaiseNotifyPropertyChanged("TipoDatoInfo");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get => mDescrizione;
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
        /// Stored under the Selezionato column, while the property and its notifications use the
        /// name Check.
        /// </summary>
        private bool mCheck;
        [DataMember]
        [Column(Name = "Selezionato")]
        public bool Check
        {
            get => mCheck;
            set
            {
                if (mCheck != value)
                {
                    RaiseNotifyPropertyChanging("Check");
                    mCheck = value;
                    RaiseNotifyPropertyChanged("Check");
                    // Check feeds the Check branch of IsRigaCompilata, so the setter also raises a
                    // changed notification for that computed name; no matching changing call is
                    // made for it.
                    RaiseNotifyPropertyChanged("IsRigaCompilata");

                }
            }
        }

        private string mInfo;
        [DataMember]
        [Column(Name = "Info")]
        public string Info
        {
            get => mInfo;
            set
            {
                if (mInfo != value)
                {
                    RaiseNotifyPropertyChanging("Info");
                    mInfo = value;
                    RaiseNotifyPropertyChanged("Info");
                    // Info drives the Info branch of IsRigaCompilata, so changing it, including
                    // from null to whitespace, raises the computed name as well, even when the
                    // computed result stays false.
                    RaiseNotifyPropertyChanged("IsRigaCompilata");
                }
            }
        }

        /// <summary>
        /// InfoTesto is not read by IsRigaCompilata, so its setter raises only its own name.
        /// </summary>
        private string mInfoTesto;
        [DataMember]
        [Column(Name = "InfoTesto")]
        public string InfoTesto
        {
            get => mInfoTesto;
            set
            {
                if (mInfoTesto != value)
                {
                    RaiseNotifyPropertyChanging("InfoTesto");
                    mInfoTesto = value;
                    RaiseNotifyPropertyChanged("InfoTesto");
                }
            }
        }

        private System.DateTime mInfoData;
        [DataMember]
        [Column(Name = "InfoData")]
        public System.DateTime InfoData
        {
            get => mInfoData;
            set
            {
                // DateTime inequality looks at ticks only, so a same-instant value with a
                // different Kind counts as unchanged and the old Kind is kept.
                if (mInfoData != value)
                {
                    RaiseNotifyPropertyChanging("InfoData");
                    mInfoData = value;
                    RaiseNotifyPropertyChanged("InfoData");
                }
            }
        }

        private decimal mInfoNumerico;
        [DataMember]
        [Column(Name = "InfoNumerico")]
        public decimal InfoNumerico
        {
            get => mInfoNumerico;
            set
            {
                // Decimal comparison is by numeric value, so assigning 1.00m over 1.0m counts as
                // no change and the stored scale stays 1.0m.
                if (mInfoNumerico != value)
                {
                    RaiseNotifyPropertyChanging("InfoNumerico");
                    mInfoNumerico = value;
                    RaiseNotifyPropertyChanged("InfoNumerico");
                }
            }
        }

        private int mPunteggio;
        [DataMember]
        [Column(Name = "Punteggio")]
        public int Punteggio
        {
            get => mPunteggio;
            set
            {
                if (mPunteggio != value)
                {
                    RaiseNotifyPropertyChanging("Punteggio");
                    mPunteggio = value;
                    RaiseNotifyPropertyChanged("Punteggio");
                    // Punteggio decides the Punti branch of IsRigaCompilata, so its setter also
                    // raises that computed name.
                    RaiseNotifyPropertyChanged("IsRigaCompilata");
                }
            }
        }

        /// <summary>
        /// IsRigaCompilata does not consult this maximum, so a Punteggio of 12 with
        /// PunteggioMassimo 10 still counts as filled.
        /// </summary>
        private int mPunteggioMassimo;
        [DataMember]
        [Column(Name = "PunteggioMassimo")]
        public int PunteggioMassimo
        {
            get => mPunteggioMassimo;
            set
            {
                if (mPunteggioMassimo != value)
                {
                    RaiseNotifyPropertyChanging("PunteggioMassimo");
                    mPunteggioMassimo = value;
                    RaiseNotifyPropertyChanged("PunteggioMassimo");
                }
            }
        }

        /// <summary>
        /// CodRisposta and DescrizioneRisposta are not read by IsRigaCompilata; only IdRigaRisposta
        /// decides the Attributo branch.
        /// </summary>
        private string mCodRisposta;
        [DataMember]
        [Column(Name = "CodRisposta")]
        public string CodRisposta
        {
            get => mCodRisposta;
            set
            {
                if (mCodRisposta != value)
                {
                    RaiseNotifyPropertyChanging("CodRisposta");
                    mCodRisposta = value;
                    RaiseNotifyPropertyChanged("CodRisposta");
                }
            }
        }

        private int mIdRigaRisposta;
        [DataMember]
        [Column(Name = "IdRigaRisposta")]
        public int IdRigaRisposta
        {
            get => mIdRigaRisposta;
            set
            {
                if (mIdRigaRisposta != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaRisposta");
                    mIdRigaRisposta = value;
                    RaiseNotifyPropertyChanged("IdRigaRisposta");
                    // IdRigaRisposta decides the Attributo branch, so its setter also raises
                    // IsRigaCompilata; 0, the default, counts as no answer there.
                    RaiseNotifyPropertyChanged("IsRigaCompilata");
                }
            }
        }

        private string mDescrizioneRisposta;
        [DataMember]
        [Column(Name = "DescrizioneRisposta")]
        public string DescrizioneRisposta
        {
            get => mDescrizioneRisposta;
            set
            {
                if (mDescrizioneRisposta != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneRisposta");
                    mDescrizioneRisposta = value;
                    RaiseNotifyPropertyChanged("DescrizioneRisposta");
                }
            }
        }

        /// <summary>
        /// Stored under the Semaforo column; reads go through the Facoltativa override below.
        /// </summary>
        private TipoSemaforo mTipoSemaforo;
        [DataMember]
        [Column(Name = "Semaforo")]
        public TipoSemaforo TipoSemaforo
        {
            get
            {
                        // When Facoltativa is true the getter returns Verde whatever is stored,
                        // and the field keeps its own value. Example: store a non-Verde value
                        // while Facoltativa is true and reads give Verde; set Facoltativa to false
                        // and reads give the stored value again.
                        if (Facoltativa)
                    return TipoSemaforo.Verde;

                return mTipoSemaforo;
            }
            set
            {
                // The guard compares with the stored field, not with the getter's result, so with
                // Facoltativa true, assigning Verde over a different stored value still stores it
                // and notifies.
                if (mTipoSemaforo != value)
                {
                    RaiseNotifyPropertyChanging("TipoSemaforo");
                    mTipoSemaforo = value;
                    RaiseNotifyPropertyChanged("TipoSemaforo");
                }
            }
        }

        private bool mBloccaChiusura;
        [DataMember]
        [Column(Name = "BloccaChiusura")]
        public bool BloccaChiusura
        {
            get => mBloccaChiusura;
            set
            {
                if (mBloccaChiusura != value)
                {
                    RaiseNotifyPropertyChanging("BloccaChiusura");
                    mBloccaChiusura = value;
                    RaiseNotifyPropertyChanged("BloccaChiusura");
                }

            }
        }

        private string mCodUnMis;
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string CodUnMis
        {
            get => mCodUnMis;
            set
            {
                if (mCodUnMis != value)
                {
                    RaiseNotifyPropertyChanging("CodUnMis");
                    mCodUnMis = value;
                    RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

        private decimal mMisura;
        [DataMember]
        [Column(Name = "Misura")]
        public decimal Misura
        {
            get => mMisura;
            set
            {
                if (mMisura != value)
                {
                    RaiseNotifyPropertyChanging("Misura");
                    mMisura = value;
                    RaiseNotifyPropertyChanged("Misura");
                    // Misura decides the Misura branch of IsRigaCompilata, so its setter raises
                    // the computed name too; because comparison is numeric, 2.0m over 2m raises
                    // nothing.
                    RaiseNotifyPropertyChanged("IsRigaCompilata");
                }
            }
        }

        /// <summary>
        /// The Verde and Giallo bounds start at 0m on a new instance, so an unset range reads as 0
        /// to 0; each setter only stores the value and notifies.
        /// </summary>
        private decimal mValoreMinimoVerde;
        [DataMember]
        [Column(Name = "ValoreMinimoVerde")]
        public decimal ValoreMinimoVerde
        {
            get => mValoreMinimoVerde;
            set
            {
                if (mValoreMinimoVerde != value)
                {
                    RaiseNotifyPropertyChanging("ValoreMinimoVerde");
                    mValoreMinimoVerde = value;
                    RaiseNotifyPropertyChanged("ValoreMinimoVerde");
                }
            }
        }

        private decimal mValoreMassimoVerde;
        [DataMember]
        [Column(Name = "ValoreMassimoVerde")]
        public decimal ValoreMassimoVerde
        {
            get => mValoreMassimoVerde;
            set
            {
                if (mValoreMassimoVerde != value)
                {
                    RaiseNotifyPropertyChanging("ValoreMassimoVerde");
                    mValoreMassimoVerde = value;
                    RaiseNotifyPropertyChanged("ValoreMassimoVerde");
                }
            }
        }

        private decimal mValoreMinimoGiallo;
        [DataMember]
        [Column(Name = "ValoreMinimoGiallo")]
        public decimal ValoreMinimoGiallo
        {
            get => mValoreMinimoGiallo;
            set
            {
                if (mValoreMinimoGiallo != value)
                {
                    RaiseNotifyPropertyChanging("ValoreMinimoGiallo");
                    mValoreMinimoGiallo = value;
                    RaiseNotifyPropertyChanged("ValoreMinimoGiallo");
                }
            }
        }

        private decimal mValoreMassimoGiallo;
        [DataMember]
        [Column(Name = "ValoreMassimoGiallo")]
        public decimal ValoreMassimoGiallo
        {
            get => mValoreMassimoGiallo;
            set
            {
                if (mValoreMassimoGiallo != value)
                {
                    RaiseNotifyPropertyChanging("ValoreMassimoGiallo");
                    mValoreMassimoGiallo = value;
                    RaiseNotifyPropertyChanged("ValoreMassimoGiallo");
                }
            }
        }

        /// <summary>
        /// Stored and serialized flag under the RigaCompilata column, separate from
        /// IsRigaCompilata; setting it does not change the computed value, and nothing in this
        /// class writes the computed value into it.
        /// </summary>
        private bool mRigaCompilata;
        [DataMember]
        [Column(Name = "RigaCompilata")]
        public bool RigaCompilata
        {
            get => mRigaCompilata;
            set
            {
                if (mRigaCompilata != value)
                {
                    RaiseNotifyPropertyChanging("RigaCompilata");
                    mRigaCompilata = value;
                    RaiseNotifyPropertyChanged("RigaCompilata");
                }
            }
        }

        /// <summary>
        /// The Punti branch of IsRigaCompilata tests Punteggio directly and does not consult this
        /// flag.
        /// </summary>
        private bool mUsaPunteggio;
        [DataMember]
        [Column(Name = "UsaPunteggio")]
        public bool UsaPunteggio
        {
            get => mUsaPunteggio;
            set
            {
                if (mUsaPunteggio != value)
                {
                    RaiseNotifyPropertyChanging("UsaPunteggio");
                    mUsaPunteggio = value;
                    RaiseNotifyPropertyChanged("UsaPunteggio");
                }
            }
        }
        
        /// <summary>
        /// TipoSemaforo and IsRigaCompilata both read this flag on every get, so their results
        /// follow it without any stored copy.
        /// </summary>
        private bool mFacoltativa;
        [DataMember]
        [Column(Name = "Facoltativa")]
        public bool Facoltativa
        {
            get => mFacoltativa;
            set
            {
                if (mFacoltativa != value)
                {
                    RaiseNotifyPropertyChanging("Facoltativa");
                    mFacoltativa = value;
                    RaiseNotifyPropertyChanged("Facoltativa");
                }
            }
        }


        /// <summary>
        /// Computed on each read from TipoRisposta, Facoltativa and one answer slot. It has no
        /// backing field, setter, DataMember or Column, so it is neither stored nor serialized.
        /// </summary>
        public bool IsRigaCompilata
        {
            get
            {
                switch (TipoRisposta)
                {
                    case TipoRisposta.Misura:
                        // Only a strictly positive measure counts: Misura 0.5 gives true, while 0
                        // or -1.5 give false unless Facoltativa is true.
                        return (Misura > 0) || Facoltativa;
                    case TipoRisposta.Punti:
                        // A Punteggio of 0 or below reads as not filled unless the row is
                        // Facoltativa; PunteggioMassimo and UsaPunteggio play no part.
                        return (Punteggio > 0) || Facoltativa;
                    case TipoRisposta.Attributo:
                        // IdRigaRisposta must be above 0, so the default 0 means no chosen answer;
                        // CodRisposta and DescrizioneRisposta are ignored.
                        return (IdRigaRisposta > 0) || Facoltativa;
                    case TipoRisposta.Check:
                        // This branch alone ignores Facoltativa: an optional row with Check false
                        // still reads as not filled.
                        return Check;
                    case TipoRisposta.Info:
                        // Null, empty or whitespace-only Info such as "  " reads as not filled
                        // unless Facoltativa; InfoTesto, InfoData and InfoNumerico are not
                        // consulted.
                        return (!string.IsNullOrWhiteSpace(Info)) || Facoltativa;
                    default:
                        // Any TipoRisposta value outside the five cases gives false, even when
                        // Facoltativa is true.
                        return false;
                }
            }
        }

    }
    }
