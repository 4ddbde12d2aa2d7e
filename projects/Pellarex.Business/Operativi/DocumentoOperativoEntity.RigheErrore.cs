using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    public abstract partial class DocumentoOperativoEntity : Common.DocumentoCommonEntity
    {
        #region [ EDIEnvironment / RigheErrore / Applica_Causale ]
        private EDIEnvironment mEDIEnvironment = EDIEnvironment.AutomaticoGestionale;
        private ObservableList<RigaErrore> mRigheErrore = new ObservableList<RigaErrore>();

        public EDIEnvironment EDIEnvironment
        {
            get { return mEDIEnvironment; }
            set { mEDIEnvironment = value; }
        }

        // No part, column or SQL gives a source for these three: plain settable values.
        public object ValoriDefault { get; set; }

        public object InformazioneProvvigioneParam { get; set; }

        public object InformazioneScontistica { get; set; }

        /// <summary>
        /// Error rows recorded by SetRigheInError (as TrasformaOffertaEntity lists its RigheErrore).
        /// </summary>
        public ObservableList<RigaErrore> RigheErrore
        {
            get { return mRigheErrore; }
        }

        public void SetRigheInError(string messaggio, MessageType tipoMessaggio)
        {
            RigheErrore.Add(new RigaErrore { TipoErrore = tipoMessaggio, Messaggio = messaggio });
        }

        /// <summary>
        /// Sets the causal as the document's warehouse causal; changes receives the name of what
        /// changed. The flag has no reader.
        /// </summary>
        public void Applica_Causale(CausaleReference causale, bool forza, ref string changes)
        {
            if (causale.Causale != null && CausaleMagazzino != causale.Causale.Causale)
            {
                CausaleMagazzino = causale.Causale.Causale;
                changes += "CausaleMagazzino;";
            }
        }
        #endregion
    }
}
