/*
 * Holds one supplier-category record with the same shape as the customer category: a code, a
 * required description, two default account codes and two transport-cost enum settings. Every
 * mapped property stores into a private field through a setter that acts only on a real change,
 * raising a changing notice, writing, then raising a changed notice. DataMember attributes include
 * the properties in data-contract serialization, and Column attributes carry their column names.
 * OnIsValid is the only validation step here, and it reports a blank description.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieFornitoriEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing field for CategoriaFornitore, which is published under the column name
        /// CodCatFornitore, not under its property name.
        /// </summary>
        private string mCategoriaFornitore;
        private string mDescrizione;



        private string mContoAnaCdcDefault;
        private string mContoAnaComDefault;
        /// <summary>
        /// These enum fields default to the enum's zero value when the entity is created, because
        /// nothing in this class sets them first.
        /// </summary>
        private Pellarex.Enum.AddebitaSpeseTrasporto mAddebitaSpeseTrasporto;
        private Pellarex.Enum.UsaScaglioniCostoTrasporto mUsaScaglioniCostoTrasporto;


        [DataMember]
        [Column(Name = "CodCatFornitore")]
        public string CategoriaFornitore
        {
            get
            {
                return this.mCategoriaFornitore;
            }
            set
            {
                // The comparison is by string value, so null to "" is a change and fires both
                // notices, while "A" to "A" fires none.
                if (this.mCategoriaFornitore != value)
                {
                    // The order matters: the changing notice goes out while the old value is still
                    // stored, and the changed notice goes out only after the write.
                    this.RaiseNotifyPropertyChanging("CategoriaFornitore");
                    this.mCategoriaFornitore = value;
                    this.RaiseNotifyPropertyChanged("CategoriaFornitore");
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
        [Column(Name = "ContoAnaCdcDefault")]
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
        /// Plain auto-property, serialized but with no Column attribute; writing it raises no
        /// changing or changed notice, unlike the mapped properties above.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Adds one message tied to Descrizione when the description is null, empty or only
        /// whitespace; the account codes and enum settings are not checked.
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
