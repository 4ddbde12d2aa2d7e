/*
 * Represents one record, identified by the CodCausIntra column, with the same pattern as the other
 * table entities: each property maps to a column through EstroAF.Column, is serialized through
 * DataMember, and raises the base class's changing and changed notifications only when the new
 * value differs from the stored one. OnIsValid adds no checks of its own, so validation here comes
 * only from the base class and the Required attribute on Descrizione.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaliIntrastatEntity : AbstractCardEntity
    {
        #region Attributi
        /// <summary>
        /// Backing fields for the one-line properties below; writing them directly bypasses change
        /// notification.
        /// </summary>
        private string mCausaleIntrastat;
        private string mDescrizione;
        private int mCondizioneConsegna;
        private string mNatura;
        private string mNaturaB;
        private string mModalitaTrasporto;
        private string mModalitaErogazione;
        private string mModalitaIncasso;
        private decimal mSpeseSpedizione;
        private TipoRipartizioneSpeseIntrastat mTipoRipartizione;
        private Boolean mRettifica;
        private Boolean mRipartisciSpeseConsegnaSuRigheIntra;
        #endregion

        #region Proprietà
        /// <summary>
        /// Each property below packs the usual getter and change-checked setter onto one line; the
        /// quoted notification name must match the property name, since it is a literal string
        /// rather than nameof.
        /// </summary>
        [EstroAF.Column(Name = "CodCausIntra")]
        [DataMember()]
        public string CausaleIntrastat { get { return this.mCausaleIntrastat; } set { if (this.mCausaleIntrastat != value) { this.RaiseNotifyPropertyChanging("CausaleIntrastat"); this.mCausaleIntrastat = value; this.RaiseNotifyPropertyChanged("CausaleIntrastat"); } } }

        [EstroAF.Required(Title = "Descrizione")]
        [EstroAF.Column(Name = "Descrizione")]
        [DataMember()]
        public string Descrizione { get { return this.mDescrizione; } set { if (this.mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); this.mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } } }

        /// <summary>
        /// Integer stored in the idCondConsegna column; a new instance holds 0.
        /// </summary>
        [EstroAF.Column(Name = "idCondConsegna")]
        [DataMember()]
        public Int32 CondizioneConsegna { get { return this.mCondizioneConsegna; } set { if (this.mCondizioneConsegna != value) { this.RaiseNotifyPropertyChanging("CondizioneConsegna"); this.mCondizioneConsegna = value; this.RaiseNotifyPropertyChanged("CondizioneConsegna"); } } }

        [EstroAF.Column(Name = "CodNatura")]
        [DataMember()]
        public string Natura { get { return this.mNatura; } set { if (this.mNatura != value) { this.RaiseNotifyPropertyChanging("Natura"); this.mNatura = value; this.RaiseNotifyPropertyChanged("Natura"); } } }

        [EstroAF.Column(Name = "CodNaturaB")]
        [DataMember()]
        public string NaturaB { get { return this.mNaturaB; } set { if (this.mNaturaB != value) { this.RaiseNotifyPropertyChanging("NaturaB"); this.mNaturaB = value; this.RaiseNotifyPropertyChanged("NaturaB"); } } }

        [EstroAF.Column(Name = "CodModoTrasporto")]
        [DataMember()]
        public string ModalitaTrasporto { get { return this.mModalitaTrasporto; } set { if (this.mModalitaTrasporto != value) { this.RaiseNotifyPropertyChanging("ModalitaTrasporto"); this.mModalitaTrasporto = value; this.RaiseNotifyPropertyChanged("ModalitaTrasporto"); } } }

        [EstroAF.Column(Name = "CodModalitaErogazione")]
        [DataMember()]
        public string ModalitaErogazione { get { return this.mModalitaErogazione; } set { if (this.mModalitaErogazione != value) { this.RaiseNotifyPropertyChanging("ModalitaErogazione"); this.mModalitaErogazione = value; this.RaiseNotifyPropertyChanged("ModalitaErogazione"); } } }

        [EstroAF.Column(Name = "CodModalitaIncasso")]
        [DataMember()]
        public string ModalitaIncasso { get { return this.mModalitaIncasso; } set { if (this.mModalitaIncasso != value) { this.RaiseNotifyPropertyChanging("ModalitaIncasso"); this.mModalitaIncasso = value; this.RaiseNotifyPropertyChanged("ModalitaIncasso"); } } }

        /// <summary>
        /// Decimal stored in the PercSpeseSped column; decimal inequality compares numeric value,
        /// so 1.0 assigned over 1.00 raises no notification.
        /// </summary>
        [EstroAF.Column(Name = "PercSpeseSped")]
        [DataMember()]
        public decimal SpeseSpedizione { get { return this.mSpeseSpedizione; } set { if (this.mSpeseSpedizione != value) { this.RaiseNotifyPropertyChanging("SpeseSpedizione"); this.mSpeseSpedizione = value; this.RaiseNotifyPropertyChanged("SpeseSpedizione"); } } }

        /// <summary>
        /// Enum value stored in the TipoRipartizione column; a new instance holds the enum's zero
        /// value.
        /// </summary>
        [EstroAF.Column(Name = "TipoRipartizione")]
        [DataMember()]
        public TipoRipartizioneSpeseIntrastat TipoRipartizione { get { return this.mTipoRipartizione; } set { if (this.mTipoRipartizione != value) { this.RaiseNotifyPropertyChanging("TipoRipartizione"); this.mTipoRipartizione = value; this.RaiseNotifyPropertyChanged("TipoRipartizione"); } } }

        [EstroAF.Column(Name = "Rettifica")]
        [DataMember()]
        public Boolean Rettifica { get { return this.mRettifica; } set { if (this.mRettifica != value) { this.RaiseNotifyPropertyChanging("Rettifica"); this.mRettifica = value; this.RaiseNotifyPropertyChanged("Rettifica"); } } }

        /// <summary>
        /// The column name here differs from the property name, so renaming either side must keep
        /// the Column attribute pointing at RipartisciSpeseConsegnaRigheIntra.
        /// </summary>
        [EstroAF.Column(Name = "RipartisciSpeseConsegnaRigheIntra")]
        [DataMember()]
        public Boolean RipartisciSpeseConsegnaSuRigheIntra { get { return this.mRipartisciSpeseConsegnaSuRigheIntra; } set { if (this.mRipartisciSpeseConsegnaSuRigheIntra != value) { this.RaiseNotifyPropertyChanging("RipartisciSpeseConsegnaSuRigheIntra"); this.mRipartisciSpeseConsegnaSuRigheIntra = value; this.RaiseNotifyPropertyChanged("RipartisciSpeseConsegnaSuRigheIntra"); } } }

        #endregion

        /// <summary>
        /// Deliberately empty override: this entity contributes no cross-field errors to the
        /// MessageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
    }
}
