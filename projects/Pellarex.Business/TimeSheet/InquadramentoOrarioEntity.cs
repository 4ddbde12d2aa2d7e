using Pellarex.EstroAF;

using System.Runtime.Serialization;


namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Entity che mantiene i codici degli inquadramenti orari
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class InquadramentoOrarioEntity : AbstractCardEntity
    {
        #region Private Properties
        private int mIdInquadramento;
        private string mDescrizione;
        #endregion

        #region Protected Methods
        /// <summary>
        /// Ons the is valid.
        /// </summary>
        /// <param name="messageList">The message list.</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Runs first, even on an empty list, so a duplicate-regime message comes before the
            // "at least one row" message. The property name is passed as a string.
            RigheInquadramentoOrario.CheckDuplicatedValueRule("RegimeOrario", new MessageItem("Non si possono inserire Regime duplicati", -1), messageList);
            // Precondition: RigheInquadramentoOrario must be assigned. A null collection fails at
            // the Count check instead of producing this message.
            if (RigheInquadramentoOrario.Count == 0)
            {
                messageList.Add(new MessageItem("Inserire almeno una riga", -1));
            }

            // Row checks run only when rows exist. An empty framework reports just the missing-row
            // message.
            if (RigheInquadramentoOrario.Count != 0)
            {
                RowValidations validate = new RowValidations
                {
                    new RowValidation<RigaInquadramentoOrario> {
                        Predicate = (a) => {
                            // The predicate returns true for rows that fail. The comparison is
                            // strict, so with MaxOre 8, TotOre 8 passes and TotOre 8.5 is
                            // reported.
                            return a.TotOre>a.MaxOre;
                        },
						Message = (row, pos) => new MessageItem("Riga: {0} - Totale ore superiore al consentito", -1, MessageType.Error, pos)
            }
                };
                // Adds one error per failing row, using the row position supplied to Message.
                RigheInquadramentoOrario.CheckValidationRules(validate, messageList);
            }
        }
        #endregion

        /// <summary>
        /// Inizializza una nuova istanza della <see cref="T:InquadramentoOrarioEntity"/> class.
        /// </summary>
        public InquadramentoOrarioEntity()
        {
        }

        /// <summary>
        /// Gets or sets the id inquadramento.
        /// </summary>
        /// <value>The id inquadramento.</value>
        [DataMember]
        [Column(Name = "IdInquadramento")]
        public int IdInquadramento
        {
            get
            {
                return this.mIdInquadramento;
            }
            set
            {
                if (mIdInquadramento != value)
                {
                    RaiseNotifyPropertyChanging("IdInquadramento");
                    this.mIdInquadramento = value;
                    RaiseNotifyPropertyChanged("IdInquadramento");
                }
            }
        }

        /// <summary>
        /// Gets or sets the descrizione.
        /// </summary>
        /// <value>The descrizione.</value>
        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }


        /// <summary>
        /// Gets or sets the righe inquadramento orario.
        /// </summary>
        /// <value>The righe inquadramento orario.</value>
        [DataMember]
        public ObservableSlave1N<RigaInquadramentoOrario> RigheInquadramentoOrario { get; set; }
    }
}
