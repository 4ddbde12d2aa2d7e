/*
 * Describes a TipoScrittura record with a code, a description and two flags, each bound to a
 * column and raising changing and changed notifications only when the value actually changes. The
 * code and description carry Required, and validation is overridden to add nothing.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class TipiScrittureEntity : AbstractCardEntity
    {
        private bool mPredefinito;
        [DataMember, Column(Name = @"Predefinito", Distinct = false)]
        public bool Predefinito
        {
            get => this.mPredefinito; set
            {
                if (this.mPredefinito != value)
                {
                    this.RaiseNotifyPropertyChanging("Predefinito");
                    this.mPredefinito = value;
                    this.RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        private bool mNoCanc;
        /// <summary>
        /// NoCanc is a plain stored flag; nothing in this class reads it or blocks any operation
        /// because of it.
        /// </summary>
        [DataMember, Column(Name = @"NoCanc", Distinct = false)]
        public bool NoCanc
        {
            get => this.mNoCanc; set
            {
                if (this.mNoCanc != value)
                {
                    this.RaiseNotifyPropertyChanging("NoCanc");
                    this.mNoCanc = value;
                    this.RaiseNotifyPropertyChanged("NoCanc");
                }
            }
        }

        private string mTipoScrittura;
        /// <summary>
        /// TipoScrittura is bound to CodTipoScrittura and, with Descrizione, is one of the two
        /// properties marked Required.
        /// </summary>
        [DataMember, Column(Name = @"CodTipoScrittura", Distinct = false)]
        [Required]
        public string TipoScrittura
        {
            get => this.mTipoScrittura; set
            {
                if (this.mTipoScrittura != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoScrittura");
                    this.mTipoScrittura = value;
                    this.RaiseNotifyPropertyChanged("TipoScrittura");
                }
            }
        }

        private string mDescrizione;
        [DataMember, Column(Name = @"Descrizione", Distinct = false)]
        [Required]
        public string Descrizione
        {
            get => this.mDescrizione; set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// The body is empty and does not call base.OnIsValid, so this override adds no messages
        /// and also skips any the base implementation would have added.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
