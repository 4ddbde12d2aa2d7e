/*
 * Holds the parameters and rows of an action view: a pair of short year values, a flag, a
 * TempTable of rows, and a categories object that outside code can assign only through
 * SetCategorieCespiti. Each settable property follows one pattern. It compares the new value with
 * its field and, only when they differ, raises a changing notification, assigns the field, then
 * raises a changed notification. Assigning the value already held therefore raises nothing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Cespiti;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class PregressoSpeseEntity : AbstractActionViewEntity
    {
        private short mEsercizioDa;
        private short mEsercizioA;
        private bool mAmmortamentoEffettuato;

        private TempTable mRigheSpese;

        /// <summary>
        /// Adds nothing to messageList, so this class reports no validation messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// The getter is public but the setter is protected, so code outside the class hierarchy
        /// sets this only through SetCategorieCespiti.
        /// </summary>
        [DataMember]
        public CategorieCespiti CategorieCespitiEDI { get; protected set; }

        /// <summary>
        /// EsercizioDa and EsercizioA share the Refresh parameter group, while
        /// AmmortamentoEffettuato has no DataParameter. The two years are set independently, so an
        /// EsercizioDa greater than EsercizioA is stored as given.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public short EsercizioDa
        {
            get
            {
                return mEsercizioDa;
            }
            set
            {
                if (mEsercizioDa != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioDa");
                    mEsercizioDa = value;
                    RaiseNotifyPropertyChanged("EsercizioDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh")]
        public short EsercizioA
        {
            get
            {
                return mEsercizioA;
            }
            set
            {
                if (mEsercizioA != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioA");
                    mEsercizioA = value;
                    RaiseNotifyPropertyChanged("EsercizioA");
                }
            }
        }

        [DataMember]        
        public bool AmmortamentoEffettuato
        {
            get
            {
                return mAmmortamentoEffettuato;
            }
            set
            {
                if (mAmmortamentoEffettuato != value)
                {
                    RaiseNotifyPropertyChanging("AmmortamentoEffettuato");
                    mAmmortamentoEffettuato = value;
                    RaiseNotifyPropertyChanged("AmmortamentoEffettuato");
                }
            }
        }

        [DataMember]
        public TempTable RigheSpese
        {
            get
            {
                return mRigheSpese;
            }
            set
            {
                // Compared by reference. Assigning a different TempTable instance with identical
                // rows still raises both notifications. Editing the rows of the table already held
                // raises neither, because this setter is never reached.
                if (!ReferenceEquals(mRigheSpese, value))
                {
                    RaiseNotifyPropertyChanging("RigheSpese");
                    mRigheSpese = value;
                    RaiseNotifyPropertyChanged("RigheSpese");
                }
            }
        }

        public void SetCategorieCespiti(CategorieCespiti categorieCespiti)
        {
            this.CategorieCespitiEDI = categorieCespiti;
        }
    }
}
