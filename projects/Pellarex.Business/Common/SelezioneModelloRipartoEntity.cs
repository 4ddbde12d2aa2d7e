/*
 * Entity for a modal that picks a distribution model. It carries the chosen ModelloDiRiparto, its
 * code, a TipoRipartoAnalitico and a RigaMovimentoAnaliticoCdcCollegatoEntity row. Of these,
 * validation checks only the code.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
    /// <summary>
    /// Entità questo è stato creato appositamente per la selezione degli apppositi riparti preimpostati 
    /// </summary>
    public class SelezioneModelloRipartoEntity : AbstractModalEntity
    {

        #region [Properties]

        [DataMember]
        public ModelloDiRiparto ModelloRipartoEDI { get; set; }

        private String mCodRiparto;
        [DataMember]
        public String CodRiparto
        {
            get { return mCodRiparto; }
            set
            {
                if (mCodRiparto != value)
                {
                    RaiseNotifyPropertyChanging("CodRiparto");
                    mCodRiparto = value;
                    RaiseNotifyPropertyChanged("CodRiparto");
                }
            }
        }

        [DataMember]
        public TipoRipartoAnalitico TipoRipartoCausale { get; set; }

        [DataMember]
        public RigaMovimentoAnaliticoCdcCollegatoEntity rigaDaRipartire { get; set; }

        #endregion


        /// <summary>
        /// Runs the base checks first, then adds an error message when CodRiparto is null, empty or
        /// whitespace. For example, a code of three spaces fails. A null ModelloRipartoEDI is not
        /// checked here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (String.IsNullOrWhiteSpace(CodRiparto))
            {
                messageList.Add(new MessageItem("Inserire un Modello di riparto", -1, CodRiparto, MessageType.Error));
            }
        }

    }
}
