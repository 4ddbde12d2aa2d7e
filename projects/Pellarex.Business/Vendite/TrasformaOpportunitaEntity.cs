/*
 * A modal entity gathering the choices for transforming an opportunity. These are the offer class,
 * flags for blocking warnings and numbering, the pipeline, opportunity state and closing state,
 * and the error rows. Validation rejects a blank offer class. Every property except IdOpportunita
 * raises change hooks around real changes.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;


namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TrasformaOpportunitaEntity : AbstractModalEntity
    {
        private string mClasseOfferta;
        private bool mWarningBloccanti;
        private bool mNumeraDocumento;
        private int mIdPipeline;
        private System.Int16 mIdStatoOpportunita;
        private StatoChiusuraAttivitaOpportunita mStatoChiusura;
        /// <summary>
        /// Every field keeps its default, since the constructor is empty; the error list in
        /// particular stays null until assigned.
        /// </summary>
        private ObservableList<RigaErrore> mRigaErrore;

        public TrasformaOpportunitaEntity()
        {

        }

        /// <summary>
        /// The base is not called, so the blank-class check is the only rule applied here. For
        /// example, "  " fails because it is whitespace only.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The error is keyed on the ClasseOfferta property name and applies to null, empty or
            // whitespace-only values.
            if (string.IsNullOrWhiteSpace(this.ClasseOfferta))
                messageList.Add(new MessageItem("Impostare la Classe Offerta", -1, "ClasseOfferta", MessageType.Error));
        }

        #region Proprieta
        [DataMember]
        [Required]
        public string ClasseOfferta
        {
            get { return mClasseOfferta; }
            set
            {
                // An equal string raises no hooks; a different one raises Changing, is stored,
                // then raises Changed.
                if (mClasseOfferta != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseOfferta");
                    mClasseOfferta = value;
                    this.RaiseNotifyPropertyChanged("ClasseOfferta");
                }
            }
        }

        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        [DataMember]
        public bool NumeraDocumento
        {
            get { return mNumeraDocumento; }
            set
            {
                if (mNumeraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeraDocumento");
                    mNumeraDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }

        [DataMember]
        public int IdPipeline
        {
            get { return mIdPipeline; }
            set
            {
                if (mIdPipeline != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPipeline");
                    mIdPipeline = value;
                    this.RaiseNotifyPropertyChanged("IdPipeline");
                }
            }
        }

        /// <summary>
        /// This is Int16, matching IdStatoOpportunita on TrasformaOpportunitaParamEntity, so values
        /// pass between the two without conversion.
        /// </summary>
        [DataMember]
        public Int16 IdStatoOpportunita
        {
            get { return mIdStatoOpportunita; }
            set
            {
                if (mIdStatoOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdStatoOpportunita");
                    mIdStatoOpportunita = value;
                    this.RaiseNotifyPropertyChanged("IdStatoOpportunita");
                }
            }
        }

        [DataMember]
        public StatoChiusuraAttivitaOpportunita StatoChiusura
        {
            get { return mStatoChiusura; }
            set
            {
                if (mStatoChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoChiusura");
                    mStatoChiusura = value;
                    this.RaiseNotifyPropertyChanged("StatoChiusura");
                }
            }
        }

        [DataMember]
        public ObservableList<RigaErrore> RigheErrore
        {
            get { return mRigaErrore; }
            set
            {
                // The cast forces a reference comparison, so hooks fire whenever a different list
                // instance is assigned, even one with the same rows. Reassigning the same instance
                // raises nothing.
                if ((object)mRigaErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheErrore");
                    mRigaErrore = value;
                    this.RaiseNotifyPropertyChanged("RigheErrore");
                }
            }
        }



        /// <summary>
        /// This is an auto-property, so setting it raises no change hooks, unlike the properties
        /// above.
        /// </summary>
        [DataMember]
        public int IdOpportunita { get; set; }


        #endregion
    }

}
