/*
 * Holds a discount-category record with four percentage discounts, a value discount and an action
 * type for each. Mapped properties use private fields whose setters raise a changing notice, store
 * the value, then raise a changed notice, only when the value differs. NumeroSconti states how
 * many of the four percentage slots are in use. OnIsValid checks every slot numbered above that
 * count through ControllaSconti and adds a single error if any of them holds a positive
 * percentage, alongside the usual blank-description message.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieScontiEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing field for CategoriaSconto, exposed under the column name CodCatSconto.
        /// </summary>
        private string mCategoriaSconto;
        private string mDescrizione;
        /// <summary>
        /// Percentages exposed as Sconto1 to Sconto4 under the column names PercSconto1 to
        /// PercSconto4; those column names are what ControllaSconti reads back.
        /// </summary>
        private decimal mSconto1;
        private decimal mSconto2;
        private decimal mSconto3;
        private decimal mSconto4;
        /// <summary>
        /// The value discount and its type are never read by OnIsValid, so any amount passes
        /// validation.
        /// </summary>
        private decimal mScontoAValore;

        /// <summary>
        /// The five action-type fields start at the enum's zero value until their setters run.
        /// </summary>
        private Pellarex.Enum.TipoAzioneSconto mTipoScontoAValore;
        private Pellarex.Enum.TipoAzioneSconto mTipoSconto1;
        private Pellarex.Enum.TipoAzioneSconto mTipoSconto2;
        private Pellarex.Enum.TipoAzioneSconto mTipoSconto3;
        private Pellarex.Enum.TipoAzioneSconto mTipoSconto4;


        


        /// <summary>
        /// Count of percentage slots in use, with no Column attribute and no change notices.
        /// OnIsValid requires every slot above it to be non-positive: with 4 or more nothing is
        /// checked, and with 0 all four slots are.
        /// </summary>
        [DataMember]
        public short NumeroSconti { get; set; }

        [DataMember]
        [Column(Name = "CodCatSconto")]
        public string CategoriaSconto
        {
            get
            {
                return this.mCategoriaSconto;
            }
            set
            {
                if (this.mCategoriaSconto != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaSconto");
                    this.mCategoriaSconto = value;
                    this.RaiseNotifyPropertyChanged("CategoriaSconto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        [Pellarex.EstroAF.Required(Title = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercSconto1")]
        public decimal Sconto1
        {
            get
            {
                return this.mSconto1;
            }
            set
            {
                // Decimal equality is numeric, so setting 5.00 over a stored 5 is not a change and
                // raises no notice.
                if (this.mSconto1 != value)
                {
                    this.RaiseNotifyPropertyChanging("Sconto1");
                    this.mSconto1 = value;
                    this.RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercSconto2")]
        public decimal Sconto2
        {
            get
            {
                return this.mSconto2;
            }
            set
            {
                if (this.mSconto2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Sconto2");
                    this.mSconto2 = value;
                    this.RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercSconto3")]
        public decimal Sconto3
        {
            get
            {
                return this.mSconto3;
            }
            set
            {
                if (this.mSconto3 != value)
                {
                    this.RaiseNotifyPropertyChanging("Sconto3");
                    this.mSconto3 = value;
                    this.RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercSconto4")]
        public decimal Sconto4
        {
            get
            {
                return this.mSconto4;
            }
            set
            {
                if (this.mSconto4 != value)
                {
                    this.RaiseNotifyPropertyChanging("Sconto4");
                    this.mSconto4 = value;
                    this.RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }

        [DataMember]
        [Column(Name = "ScontoAValore")]
        public decimal ScontoAValore
        {
            get
            {
                return this.mScontoAValore;
            }
            set
            {
                if (this.mScontoAValore != value)
                {
                    this.RaiseNotifyPropertyChanging("ScontoAValore");
                    this.mScontoAValore = value;
                    this.RaiseNotifyPropertyChanged("ScontoAValore");
                }
            }
        }



        [DataMember]
        [Column(Name = "TipoScontoAValore")]
        public Pellarex.Enum.TipoAzioneSconto TipoScontoAValore
        {
            get
            {
                return this.mTipoScontoAValore;
            }
            set
            {
                if (this.mTipoScontoAValore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoScontoAValore");
                    this.mTipoScontoAValore = value;
                    this.RaiseNotifyPropertyChanged("TipoScontoAValore");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoSconto1")]
        public Pellarex.Enum.TipoAzioneSconto TipoSconto1
        {
            get
            {
                return this.mTipoSconto1;
            }
            set
            {
                if (this.mTipoSconto1 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSconto1");
                    this.mTipoSconto1 = value;
                    this.RaiseNotifyPropertyChanged("TipoSconto1");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoSconto2")]
        public Pellarex.Enum.TipoAzioneSconto TipoSconto2
        {
            get
            {
                return this.mTipoSconto2;
            }
            set
            {
                if (this.mTipoSconto2 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSconto2");
                    this.mTipoSconto2 = value;
                    this.RaiseNotifyPropertyChanged("TipoSconto2");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoSconto3")]
        public Pellarex.Enum.TipoAzioneSconto TipoSconto3
        {
            get
            {
                return this.mTipoSconto3;
            }
            set
            {
                if (this.mTipoSconto3 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSconto3");
                    this.mTipoSconto3 = value;
                    this.RaiseNotifyPropertyChanged("TipoSconto3");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoSconto4")]
        public Pellarex.Enum.TipoAzioneSconto TipoSconto4
        {
            get
            {
                return this.mTipoSconto4;
            }
            set
            {
                if (this.mTipoSconto4 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSconto4");
                    this.mTipoSconto4 = value;
                    this.RaiseNotifyPropertyChanged("TipoSconto4");
                }
            }
        }

        /// <summary>
        /// Reports the blank description first, then checks the percentage slots beyond
        /// NumeroSconti.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Descrizione))
            {
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
            }
            // Records whether any slot failed, so the loop can check every slot yet add only one
            // error message.
            bool flag = false;
            // Starts one past the declared count. Example: with NumeroSconti = 2, Sconto3 = 5 and
            // Sconto4 = 0, slots 3 and 4 are checked; slot 3 fails, so one error is added. A count
            // of -1 starts the loop at 0, which ControllaSconti accepts.
            for (int numeroSconto=this.NumeroSconti+1;numeroSconto<=4;numeroSconto++)
            {
                if(!this.ControllaSconti(numeroSconto))
                {
                    flag = true;
                }
            }
            if(flag)
            {
                 // This message passes MessageType.Error instead of a property name, unlike the
                 // description message above.
                 messageList.Add(new MessageItem("Numero Sconti non valido", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Returns false when the given slot holds a percentage above zero and true otherwise.
        /// Numbers outside 1 to 4 fall to the default case and return true. Values are read through
        /// Field by column name, not from the backing fields, and zero or negative percentages
        /// pass.
        /// </summary>
        private bool ControllaSconti(int numeroSconto)
        {
            switch(numeroSconto)
            {
                case 1:
                    // Each case reads one slot by its column name; any positive value, even 0.01,
                    // marks a discount sitting beyond the declared count.
                    if(this.Field<decimal>("PercSconto1")>0)
                    {
                        return false;
                    }
                    break;
                case 2:
                    if (this.Field<decimal>("PercSconto2") > 0)
                    {
                        return false;
                    }
                    break;
                case 3:
                    if (this.Field<decimal>("PercSconto3") > 0)
                    {
                        return false;
                    }
                    break;
                case 4:
                    if (this.Field<decimal>("PercSconto4") > 0)
                    {
                        return false;
                    }
                    break;
                default:
                    break;
            }
            return true;
        }
    }
}
