/*
 * Holds the selection parameters for a report on initial deposit quantities, extending a category
 * report entity. Attributes declare for each property its maximum string length and the parameter
 * groups it belongs to, and some also name a table, field and comparison operator under
 * "RecordSelections". Each field-backed setter raises changing and changed notifications only when
 * the value actually differs. OnIsValid adds its own rule after the base rules run. SetEsercizio
 * fills the year code and the update flag from an Esercizio object, and calling it beforehand with
 * a non-zero code avoids the validation message.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino

{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SituazioneInizialeDepositiEntity : CategorieArticoliRptEntity
    {
        #region Fields

        /// <summary>
        /// Backing fields start as null strings, 0 and false until a setter or SetEsercizio assigns
        /// them.
        /// </summary>
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        private string mDeposito;
        private short mEsercizio;
        private bool mMagazzinoDaAggiornare;
        #endregion

        #region Properties

        /// <summary>
        /// The article range bounds join only the LocationParameters group and declare no table
        /// field of their own.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [DataParameter(Group = "LocationParameters")]
        public string ArticoloDa
        {
            get
            {
                return mArticoloDa;
            }
            set
            {
                if (mArticoloDa != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    this.RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        [DataMember]
        [StringLen(50)]
        [DataParameter(Group = "LocationParameters")]
        public string ArticoloA
        {
            get
            {
                return mArticoloA;
            }
            set
            {
                if (mArticoloA != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    this.RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        /// <summary>
        /// Besides its location role, Descrizione declares a Like comparison against the article
        /// register's description field.
        /// </summary>
        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "Descrizione", Operator = Operator.Like, IgnoreIfDefault = true)]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// The deposit code is limited to 10 characters and declared as an Equal comparison on the
        /// deposit table's CodDep field.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "RecordSelections", TableName = "MAGQtaDepositiIniz", FieldName = "CodDep", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                if (mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Esercizio keeps its default of 0 until assigned, and 0 is the value OnIsValid rejects.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "RecordSelections", TableName = "MAGQtaDepositiIniz", FieldName = "CodEsercizio", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public short Esercizio
        {
            get
            {
                return mEsercizio;
            }
            set
            {
                if (mEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    this.RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        /// <summary>
        /// This flag belongs to no parameter group. It is filled only here or through SetEsercizio.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public bool MagazzinoDaAggiornare
        {
            get
            {
                return mMagazzinoDaAggiornare;
            }
            set
            {
                if (mMagazzinoDaAggiornare != value)
                {
                    this.RaiseNotifyPropertyChanging("MagazzinoDaAggiornare");
                    mMagazzinoDaAggiornare = value;
                    this.RaiseNotifyPropertyChanged("MagazzinoDaAggiornare");
                }
            }
        }

        /// <summary>
        /// Auto-property with no change notifications. It is separate from Esercizio and is not set
        /// by SetEsercizio.
        /// </summary>
        [DataMember]
        public short CodiceEsercizio { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The base checks run first, so their messages precede the one added here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // A new entity never given a year has Esercizio 0 and gets the message; after
            // SetEsercizio with a code of 5 the check passes.
            if (mEsercizio == 0)
            {
                messageList.Add(new MessageItem("Specificare l'esercizio", -1));
            }
        }

        /// <summary>
        /// Dereferences esercizio without a check. Because it assigns through the properties, each
        /// actually changed value raises its notifications, the year first and then the flag.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            this.Esercizio = esercizio.CodiceEsercizio;
            this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }

        #endregion
    }
}
