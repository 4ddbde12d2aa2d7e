/*
 * Extends the chart-of-accounts entity for analytic accounts, adding flags for cost-centre and job
 * movements and an analytic account typology. Its data comes from a PianoDeiContiAnalitico object
 * set through SetPianoDeiContiAnalitico. SincronizzaCampi copies from that object, and OnIsValid
 * and HasSottoconti read it, so the setter must run before any of them. Validation runs the base
 * rules, then the account mask check, the parent-account check and the rule that at least one
 * analytic management flag is on.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class PianoDeiContiAnaliticoEntity : PianoDeiContiEntity
    {
        #region Entity


        /// <summary>
        /// Campo : MovANACdc
        /// </summary>
        private bool mMovimentaAnaliticaCentroDiCosto;
        [DataMember]
        [Column(Name = "MovANACdc")]
        public bool MovimentaAnaliticaCentroDiCosto
        {
            get
            {
                return mMovimentaAnaliticaCentroDiCosto;
            }
            set
            {
                if (mMovimentaAnaliticaCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("MovimentaAnaliticaCentroDiCosto");
                    mMovimentaAnaliticaCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("MovimentaAnaliticaCentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Campo : MovANACom
        /// </summary>
        private bool mMovimentaAnaliticaCommessa;
        [DataMember]
        [Column(Name = "MovANACom")]
        public bool MovimentaAnaliticaCommessa
        {
            get
            {
                return mMovimentaAnaliticaCommessa;
            }
            set
            {
                if (mMovimentaAnaliticaCommessa != value)
                {
                    RaiseNotifyPropertyChanging("MovimentaAnaliticaCommessa");
                    mMovimentaAnaliticaCommessa = value;
                    RaiseNotifyPropertyChanged("MovimentaAnaliticaCommessa");
                }
            }
        }

        /// <summary>
        /// Campo : TipoContoAnalitico
        /// </summary>
        private TipologiaContoAnalitico mTipologiaContoAnalitico;
        [DataMember]
        [Column(Name = "TipoContoAnalitico")]
        public TipologiaContoAnalitico TipologiaContoAnalitico
        {
            get
            {
                return mTipologiaContoAnalitico;
            }
            set
            {
                if (mTipologiaContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaContoAnalitico");
                    mTipologiaContoAnalitico = value;
                    RaiseNotifyPropertyChanged("TipologiaContoAnalitico");
                }
            }
        }
        #endregion
        #region Campi non mappati per DB
        [DataMember]
        public bool SoloAnalitico { get; set; }

        /// <summary>
        /// The setter is protected, so outside code assigns this only through
        /// SetPianoDeiContiAnalitico, and it stays null until then.
        /// </summary>
        [DataMember]
        public PianoDeiContiAnalitico PianoDeiContiAnaliticoEDI { get; protected set; }

        #endregion
        /// <summary>
        /// Gestisce la validazione specifica dell'entity
        /// </summary>
        /// <param name="messageList">Lista degli eventuali errori</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base OnIsValid runs first, so its messages come before the analytic ones.
            base.OnIsValid(messageList);

            if (!UtilityGestionale.IsContoAnaliticoOk(this.Conto))
                messageList.Add(new MessageItem("Il Conto non corrisponde al mask conto", -1, "Conto"));

            // Verifico la coerenza del mio padre
            VerificaTipoPadre(messageList, PianoDeiContiAnaliticoEDI.CodicePadre, PianoDeiContiAnaliticoEDI.TipoContoPadre);

            // Devo avere almeno una gestione
            if (!MovimentaAnaliticaCentroDiCosto && !MovimentaAnaliticaCommessa)
                messageList.Add(new MessageItem("Specificare almeno una gestione analitica", -1, MessageType.Error));
        }
        /// <summary>
        /// Resets MessaggiErroreConto to a fresh list on every call and stores the source object.
        /// Only when impostaDefault is true does it copy fields and check the parent into that
        /// list. SincronizzaCampi must run before VerificaTipoPadre because the check reads
        /// TipoConto, which the sync has just set. With impostaDefault false, MessaggiErroreConto
        /// stays empty.
        /// </summary>
        public void SetPianoDeiContiAnalitico(PianoDeiContiAnalitico pianoDeiContiAnaliticoEDI, bool impostaDefault)
        {
            MessaggiErroreConto = new MessageList();

            this.PianoDeiContiAnaliticoEDI = pianoDeiContiAnaliticoEDI;
            if (impostaDefault)
            {
                SincronizzaCampi();
                VerificaTipoPadre(MessaggiErroreConto, PianoDeiContiAnaliticoEDI.CodicePadre, PianoDeiContiAnaliticoEDI.TipoContoPadre);
            }
        }

        /// <summary>
        /// Metodo che applica i valori di default all'entity per la sua creazione ex novo
        /// </summary>
        public override void ApplicaDefaultNuovo()
        {
            // The base call sets TipoConto to Mastro. Turning both analytic flags on afterwards
            // means a new account already passes the at-least-one-management rule.
            base.ApplicaDefaultNuovo();
            this.MovimentaAnaliticaCentroDiCosto = true;
            this.MovimentaAnaliticaCommessa = true;
            this.SoloAnalitico = true;
        }

        /// <summary>
        /// Answers from the stored source object, so SetPianoDeiContiAnalitico must have been
        /// called first.
        /// </summary>
        public override Boolean HasSottoconti()
        {
            return this.PianoDeiContiAnaliticoEDI.HasSottoconti;
        }

        protected override void SincronizzaCampi()
        {
            // On a duplicated account the description and end-of-validity date are kept as they
            // are, while the account type and typology are still overwritten from the source.
            if (!this.Duplicato)
            {
                this.Descrizione = this.PianoDeiContiAnaliticoEDI.Descrizione;
                this.FineValidita = this.PianoDeiContiAnaliticoEDI.FineValidita;
            }
            this.TipoConto = this.PianoDeiContiAnaliticoEDI.TipoContoAnalitico;
            this.TipologiaContoAnalitico = this.PianoDeiContiAnaliticoEDI.TipologiaContoAnalitico;
        }
    }
}
