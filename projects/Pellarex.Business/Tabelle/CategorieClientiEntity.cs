/*
 * Holds one customer-category record as a serializable entity. Each mapped property keeps a
 * private backing field, and its setter compares the incoming value with the stored one. Only when
 * they differ does it raise a changing notice, write the field, then raise a changed notice, so
 * assigning an equal value raises neither. The Column attributes give the column name for each
 * property, and DataMember marks what takes part in data-contract serialization. Validation
 * happens in the OnIsValid override, which adds a message when the description is blank.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieClientiEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing field for CategoriaCliente, which is exposed under the column name CodCatCliente
        /// rather than under its property name.
        /// </summary>
        private string mCategoriaCliente;
        private string mDescrizione;



        private string mContoAnaCdcDefault;
        private string mContoAnaComDefault;
        /// <summary>
        /// Both enum fields hold the enum's zero value until a setter runs, since nothing here
        /// assigns them at construction.
        /// </summary>
        private Pellarex.Enum.AddebitaSpeseTrasporto mAddebitaSpeseTrasporto;
        private Pellarex.Enum.UsaScaglioniCostoTrasporto mUsaScaglioniCostoTrasporto;


        [DataMember]
        [Column(Name = "CodCatCliente")]
        public string CategoriaCliente
        {
            get
            {
                return this.mCategoriaCliente;
            }
            set
            {
                // String inequality compares by value, so going from null to an empty string still
                // counts as a change and raises both notices.
                if (this.mCategoriaCliente != value)
                {
                    // Changing is raised before the field is written and Changed after it, so a
                    // listener on the first notice still reads the old value.
                    this.RaiseNotifyPropertyChanging("CategoriaCliente");
                    this.mCategoriaCliente = value;
                    this.RaiseNotifyPropertyChanged("CategoriaCliente");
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
        [Column(Name ="ContoAnaCdcDefault")]
        public string ContoAnaCdcDefault
        {
            get
            {
                return this.mContoAnaCdcDefault;
            }
            set
            {
                if (this.mContoAnaCdcDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaCdcDefault");
                    this.mContoAnaCdcDefault = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaCdcDefault");
                }
            }
        }

        [DataMember]
        [Column(Name = "ContoAnaComDefault")]
        public string ContoAnaComDefault
        {
            get
            {
                return this.mContoAnaComDefault;
            }
            set
            {
                if (this.mContoAnaComDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaComDefault");
                    this.mContoAnaComDefault = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaComDefault");
                }
            }
        }

        [DataMember]
        [Column(Name = "AddebitaSpeseTrasporto")]
        public Pellarex.Enum.AddebitaSpeseTrasporto AddebitaSpeseTrasporto
        {
            get
            {
                return this.mAddebitaSpeseTrasporto;
            }
            set
            {
                if (this.mAddebitaSpeseTrasporto != value)
                {
                    this.RaiseNotifyPropertyChanging("AddebitaSpeseTrasporto");
                    this.mAddebitaSpeseTrasporto = value;
                    this.RaiseNotifyPropertyChanged("AddebitaSpeseTrasporto");
                }
            }
        }

        [DataMember]
        [Column(Name = "UsaScaglioniCostoTrasporto")]
        public Pellarex.Enum.UsaScaglioniCostoTrasporto UsaScaglioniCostoTrasporto
        {
            get
            {
                return this.mUsaScaglioniCostoTrasporto;
            }
            set
            {
                if (this.mUsaScaglioniCostoTrasporto != value)
                {
                    this.RaiseNotifyPropertyChanging("UsaScaglioniCostoTrasporto");
                    this.mUsaScaglioniCostoTrasporto = value;
                    this.RaiseNotifyPropertyChanged("UsaScaglioniCostoTrasporto");
                }
            }
        }

        /// <summary>
        /// Auto-property with no Column attribute and no change notices: it is serialized, but
        /// setting it skips the changing/changed pair that every other property here raises.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Adds one message for a null, empty or whitespace-only description such as "   "; no
        /// other field is checked, so empty account codes pass.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(this.Descrizione))
            {
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
            }
        }
    }
}
