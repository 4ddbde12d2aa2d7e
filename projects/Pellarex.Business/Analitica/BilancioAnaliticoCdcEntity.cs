/*
 * Holds the shared selection options for cost-centre analytic balance runs and validates them
 * before processing. Each backed property raises a changing notification, assigns, then raises a
 * changed notification. It does nothing when the new value equals the current one, so listeners
 * fire only on real changes. Most options carry a DataParameter in the "LocationParameters" group,
 * several under a Name that differs from the property name. OnIsValid runs the inherited checks
 * first and then adds the month-end rule for interim processing to the same message list.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Abstract, so concrete balance entities derive from it and inherit both these options and the
    /// validation below.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public abstract class BilancioAnaliticoCdcEntity : BilancioAnaliticoEntity
    {
        /// <summary>
        /// Backing field for the interim-processing switch; while it is true, OnIsValid enforces
        /// the month-end rule on the end dates.
        /// </summary>
        private bool mInfrannuale;
        /// <summary>
        /// Handed to the parameter group as "ElaboraInfra" rather than under the property name.
        /// </summary>
        [DataParameter(Group = "LocationParameters", Name = "ElaboraInfra")]
        [DataMember]
        public bool Infrannuale
        {
            get { return mInfrannuale; }
            set { if (mInfrannuale != value) { RaiseNotifyPropertyChanging("Infrannuale"); mInfrannuale = value; RaiseNotifyPropertyChanged("Infrannuale"); } }
        }

        /// <summary>
        /// Plain auto-property: unlike the other members it raises no change notifications and has
        /// no DataParameter, so it is only serialized.
        /// </summary>
        [DataMember]
        public System.DateTime DataInizioEsercizio { get; set; }

        private string mCentroDiCosto;
        [DataParameter(Group = "LocationParameters")]
        [DataMember]
        public string CentroDiCosto
        {
            get { return mCentroDiCosto; }
            set { if (mCentroDiCosto != value) { RaiseNotifyPropertyChanging("CentroDiCosto"); mCentroDiCosto = value; RaiseNotifyPropertyChanged("CentroDiCosto"); } }
        }

        private string mSottocentroDiCosto;
        [DataParameter(Group = "LocationParameters", Name = "Sottocentro")]
        [DataMember]
        public string SottocentroDiCosto
        {
            get { return mSottocentroDiCosto; }
            set { if (mSottocentroDiCosto != value) { RaiseNotifyPropertyChanging("SottocentroDiCosto"); mSottocentroDiCosto = value; RaiseNotifyPropertyChanged("SottocentroDiCosto"); } }
        }

        /// <summary>
        /// The account range bounds are serialized but carry no DataParameter, unlike the centre
        /// codes and the flags.
        /// </summary>
        private string mDalContoContabile;
        [DataMember]
        public string DalContoContabile
        {
            get { return mDalContoContabile; }
            set { if (mDalContoContabile != value) { RaiseNotifyPropertyChanging("DalContoContabile"); mDalContoContabile = value; RaiseNotifyPropertyChanged("DalContoContabile"); } }
        }

        private string mAlContoContabile;
        [DataMember]
        public string AlContoContabile
        {
            get { return mAlContoContabile; }
            set { if (mAlContoContabile != value) { RaiseNotifyPropertyChanging("AlContoContabile"); mAlContoContabile = value; RaiseNotifyPropertyChanged("AlContoContabile"); } }
        }

        /// <summary>
        /// Serialized and passed to the parameter group as "ChParziali".
        /// </summary>
        private bool mConsideraChiusureParziali;
        [DataParameter(Group = "LocationParameters", Name = "ChParziali")]
        [DataMember]
        public bool ConsideraChiusureParziali
        {
            get { return mConsideraChiusureParziali; }
            set { if (mConsideraChiusureParziali != value) { RaiseNotifyPropertyChanging("ConsideraChiusureParziali"); mConsideraChiusureParziali = value; RaiseNotifyPropertyChanged("ConsideraChiusureParziali"); } }
        }

        private bool mDefinitivi;
        [DataParameter(Group = "LocationParameters", Name = "Definitivi")]
        [DataMember]
        public bool Definitivi
        {
            get { return mDefinitivi; }
            set { if (mDefinitivi != value) { RaiseNotifyPropertyChanging("Definitivi"); mDefinitivi = value; RaiseNotifyPropertyChanged("Definitivi"); } }
        }

        private bool mProvvisori;
        [DataParameter(Group = "LocationParameters", Name = "Provvisori")]
        [DataMember]
        public bool Provvisori
        {
            get { return mProvvisori; }
            set { if (mProvvisori != value) { RaiseNotifyPropertyChanging("Provvisori"); mProvvisori = value; RaiseNotifyPropertyChanged("Provvisori"); } }
        }

        private bool mPNoteProvvisorie;
        [DataParameter(Group = "LocationParameters", Name = "PNoteProvvisorie")]
        [DataMember]
        public bool PNoteProvvisorie
        {
            get { return mPNoteProvvisorie; }
            set { if (mPNoteProvvisorie != value) { RaiseNotifyPropertyChanging("PNoteProvvisorie"); mPNoteProvvisorie = value; RaiseNotifyPropertyChanged("PNoteProvvisorie"); } }
        }

        private bool mExtracontabili;
        [DataParameter(Group = "LocationParameters", Name = "Extracontabili")]
        [DataMember]
        public bool Extracontabili
        {
            get { return mExtracontabili; }
            set { if (mExtracontabili != value) { RaiseNotifyPropertyChanging("Extracontabili"); mExtracontabili = value; RaiseNotifyPropertyChanged("Extracontabili"); } }
        }

        /// <summary>
        /// Serialized only; nothing in this class reads it or maps it to a parameter.
        /// </summary>
        private bool mAbilitaGestioneDateValidita;
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get { return mAbilitaGestioneDateValidita; }
            set { if (mAbilitaGestioneDateValidita != value) { RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita"); mAbilitaGestioneDateValidita = value; RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita"); } }
        }

        /// <summary>
        /// Appends to the caller's list instead of returning a result, so inherited messages and
        /// this one accumulate together, with this check running after the base validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            //Se si tratta di elaborazione infrannuale, il periodo al deve corrispondere all'ultimo giorno del mese
            if (Infrannuale)
            {
                // The error is added when either end date is off month-end. With EC ending 31 March and EP on
                // 15 March a message is added, as with 15 and 20 March. An unset EC end (the simple
                // balance clears it) is not checked.
                if ((!DBHelper.IsNullDate(DataCompetenzaECAl) && DataCompetenzaECAl != Common.DateUtility.UltimoGiornoMese(DataCompetenzaECAl))
                    || DataCompetenzaEPAl != Common.DateUtility.UltimoGiornoMese(DataCompetenzaEPAl))
                {
                    // Reported as an error tied to the "DataAl" key; a single message covers both
                    // end dates, so it does not say which of the two failed.
                    messageList.Add(new MessageItem("In caso di elaborazione infrannuale il periodo di competenza finale deve corrispondere all'ultimo giorno del mese", -1, MessageType.Error, "DataAl"));
                }
            }
        }
    }
}
