/*
 * Holds the editable account-detail rows of a modal entity together with a
 * ParametriNotaIntegrativaDettaglioConti parameter object. Replacing the row list raises changing
 * and changed notifications only when a different list is assigned. The parameters object is a
 * plain auto-property with no notification.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NotaIntegrativaDettaglioContiEntity : AbstractModalEntity
    {
        /// <summary>
        /// Backing field for the row list. Edits made inside the list do not pass through the
        /// setter, so they raise no property notification here.
        /// </summary>
        ObservableList<RigaNotaIntegrativaTabelleConti> mRigheNotaIntegrativaDettaglioConti;
        [DataMember]
        public ObservableList<RigaNotaIntegrativaTabelleConti> RigheNotaIntegrativaDettaglioConti
        {
            get
            {
                return mRigheNotaIntegrativaDettaglioConti;
            }
            set
            {
                if (mRigheNotaIntegrativaDettaglioConti != value)
                {
                    RaiseNotifyPropertyChanging("RigheNotaIntegrativaDettaglioConti");
                    mRigheNotaIntegrativaDettaglioConti = value;
                    RaiseNotifyPropertyChanged("RigheNotaIntegrativaDettaglioConti");
                }
            }
        }

        [DataMember]
        public ParametriNotaIntegrativaDettaglioConti ParametriGenerazioneConti { get; set; }

        protected override void OnIsValid(MessageList messageList)
        {
            // Runs the base class checks first, writing into the same message list.
            base.OnIsValid(messageList);

            var rowValidations = new RowValidations();
            
                                                rowValidations.Add(new RowValidation<RigaNotaIntegrativaTabelleConti>()
                {
                    Predicate = (a) => a.Segno == Enum.Segno.Nessuno,
                    Message = (row, pos) => new MessageItem("Riga: {0} - Indicare il segno", -1, MessageType.Error, pos)
                });
                            rowValidations.Add(new RowValidation<RigaNotaIntegrativaTabelleConti>()
                {
                    Predicate = (a) => string.IsNullOrEmpty(a.Conto),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Indicare un conto", -1, MessageType.Error, pos)
                });
                    }

        public NotaIntegrativaDettaglioContiEntity():base() { }
    }
}
