/*
 * Describes one row derived from AbstractTempTableItem: an article code and description plus five
 * pairs of variant category code and description. Each property is serialized as a DataMember
 * under the class's data-contract namespace and mapped through Column to a named column. All ten
 * properties share one pattern: a private backing field and a setter that, only when the value
 * changes, raises the changing notification, stores the value, then raises the changed
 * notification.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public partial class RigaSelezioneGenerazioneCodiciArticolo : AbstractTempTableItem
    {
        /// <summary>
        /// Backing field read directly by the getter; setting it here instead of through the
        /// property raises no notifications.
        /// </summary>
        private string mArticolo;
        /// <summary>
        /// The column name CodArt differs from the property name, so renaming the property leaves
        /// the mapping unchanged, but the Column name must match the stored column.
        /// </summary>
        [DataMember, Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return this.mArticolo;
            }
            set
            {
                // String != compares values ordinally and case-sensitively; null and "" count as
                // different, so replacing null with "" still raises both notifications, while
                // assigning an equal value raises none.
                if (this.mArticolo != value)
                {
                    // The changing notification comes before the store, so a handler reading the
                    // property still sees the old value; the changed notification after it sees
                    // the new one.
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    // The name passed is a string literal, so it has to be updated by hand if the
                    // property is renamed.
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        private string mDescrizione;
        /// <summary>
        /// Here the column name equals the property name, unlike the Cod prefix used for the code
        /// columns.
        /// </summary>
        [DataMember, Column(Name = "Descrizione")]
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

        /// <summary>
        /// First of five numbered category codes; each number has its own code column and its own
        /// description column.
        /// </summary>
        private string mCategoriaVariante1;
        /// <summary>
        /// The code columns add the Cod prefix to the property name, giving CodCategoriaVariante1
        /// for CategoriaVariante1.
        /// </summary>
        [DataMember, Column(Name = "CodCategoriaVariante1")]
        public string CategoriaVariante1
        {
            get
            {
                return this.mCategoriaVariante1;
            }
            set
            {
                if (this.mCategoriaVariante1 != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaVariante1");
                    this.mCategoriaVariante1 = value;
                    this.RaiseNotifyPropertyChanged("CategoriaVariante1");
                }
            }
        }

        /// <summary>
        /// Stored separately from its code, so setting CategoriaVariante1 does not change this
        /// description; each of the two must be assigned on its own.
        /// </summary>
        private string mDescrizioneCategoriaVariante1;
        [DataMember, Column(Name = "DescrizioneCategoriaVariante1")]
        public string DescrizioneCategoriaVariante1
        {
            get
            {
                return this.mDescrizioneCategoriaVariante1;
            }
            set
            {
                if (this.mDescrizioneCategoriaVariante1 != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCategoriaVariante1");
                    this.mDescrizioneCategoriaVariante1 = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCategoriaVariante1");
                }
            }
        }

        /// <summary>
        /// Second category code, built the same way as the first: backing field, change check, then
        /// the pair of notifications around the store.
        /// </summary>
        private string mCategoriaVariante2;
        [DataMember, Column(Name = "CodCategoriaVariante2")]
        public string CategoriaVariante2
        {
            get
            {
                return this.mCategoriaVariante2;
            }
            set
            {
                if (this.mCategoriaVariante2 != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaVariante2");
                    this.mCategoriaVariante2 = value;
                    this.RaiseNotifyPropertyChanged("CategoriaVariante2");
                }
            }
        }

        /// <summary>
        /// Description paired with CategoriaVariante2; its column carries the same name as the
        /// property.
        /// </summary>
        private string mDescrizioneCategoriaVariante2;
        [DataMember, Column(Name = "DescrizioneCategoriaVariante2")]
        public string DescrizioneCategoriaVariante2
        {
            get
            {
                return this.mDescrizioneCategoriaVariante2;
            }
            set
            {
                if (this.mDescrizioneCategoriaVariante2 != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCategoriaVariante2");
                    this.mDescrizioneCategoriaVariante2 = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCategoriaVariante2");
                }
            }
        }

        /// <summary>
        /// Third category code; its column is CodCategoriaVariante3.
        /// </summary>
        private string mCategoriaVariante3;
        [DataMember, Column(Name = "CodCategoriaVariante3")]
        public string CategoriaVariante3
        {
            get
            {
                return this.mCategoriaVariante3;
            }
            set
            {
                if (this.mCategoriaVariante3 != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaVariante3");
                    this.mCategoriaVariante3 = value;
                    this.RaiseNotifyPropertyChanged("CategoriaVariante3");
                }
            }
        }

        private string mDescrizioneCategoriaVariante3;
        [DataMember, Column(Name = "DescrizioneCategoriaVariante3")]
        public string DescrizioneCategoriaVariante3
        {
            get
            {
                return this.mDescrizioneCategoriaVariante3;
            }
            set
            {
                if (this.mDescrizioneCategoriaVariante3 != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCategoriaVariante3");
                    this.mDescrizioneCategoriaVariante3 = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCategoriaVariante3");
                }
            }
        }

        /// <summary>
        /// Fourth category code; its column is CodCategoriaVariante4.
        /// </summary>
        private string mCategoriaVariante4;
        [DataMember, Column(Name = "CodCategoriaVariante4")]
        public string CategoriaVariante4
        {
            get
            {
                return this.mCategoriaVariante4;
            }
            set
            {
                if (this.mCategoriaVariante4 != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaVariante4");
                    this.mCategoriaVariante4 = value;
                    this.RaiseNotifyPropertyChanged("CategoriaVariante4");
                }
            }
        }

        private string mDescrizioneCategoriaVariante4;
        [DataMember, Column(Name = "DescrizioneCategoriaVariante4")]
        public string DescrizioneCategoriaVariante4
        {
            get
            {
                return this.mDescrizioneCategoriaVariante4;
            }
            set
            {
                if (this.mDescrizioneCategoriaVariante4 != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCategoriaVariante4");
                    this.mDescrizioneCategoriaVariante4 = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCategoriaVariante4");
                }
            }
        }

        /// <summary>
        /// Fifth and last category code; the row holds no more than five category pairs.
        /// </summary>
        private string mCategoriaVariante5;
        [DataMember, Column(Name = "CodCategoriaVariante5")]
        public string CategoriaVariante5
        {
            get
            {
                return this.mCategoriaVariante5;
            }
            set
            {
                if (this.mCategoriaVariante5 != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaVariante5");
                    this.mCategoriaVariante5 = value;
                    this.RaiseNotifyPropertyChanged("CategoriaVariante5");
                }
            }
        }

        /// <summary>
        /// Description paired with CategoriaVariante5, which closes the set of ten mapped columns.
        /// </summary>
        private string mDescrizioneCategoriaVariante5;
        [DataMember, Column(Name = "DescrizioneCategoriaVariante5")]
        public string DescrizioneCategoriaVariante5
        {
            get
            {
                return this.mDescrizioneCategoriaVariante5;
            }
            set
            {
                // As in every setter of this class, an unchanged value returns without raising
                // either notification.
                if (this.mDescrizioneCategoriaVariante5 != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCategoriaVariante5");
                    this.mDescrizioneCategoriaVariante5 = value;
                    // The changed notification is raised last, after the field already holds the
                    // new value.
                    this.RaiseNotifyPropertyChanged("DescrizioneCategoriaVariante5");
                }
            }
        }

    }
}
