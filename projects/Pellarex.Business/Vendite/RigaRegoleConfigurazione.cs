/*
 * Holds one row that links two variant/option values for a base article, each side given by a
 * category code and an id, together with a constraint id, a row id and a flag named
 * Monodirezionale. Each property keeps its value in a private field, is marked for data contract
 * serialization and names a column. Every setter returns early when the new value equals the
 * stored one, so no-op assignments raise no notifications. Otherwise it raises the changing
 * notification, stores the value and then raises the changed notification, always with the
 * property's own name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
 

namespace Pellarex.Vendite
{
    /// <summary>
    /// Entity che rappresenta la regola di configurazione delle varianti/opzioni di un cliente
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class RigaRegoleConfigurazione : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields start at the type defaults: null for the strings, 0 for the ids and false
        /// for the flag, so a new row reports those values until each property is set.
        /// </summary>
        private string mArticoloBaseVariante;
        private string mCategoriaVariante1;
        private string mCategoriaVariante2;
        private int mIdVincolo;
        private int mIdRiga;
        /// <summary>
        /// The two sides are kept as parallel pairs, mCategoriaVariante1 with mIdVariante1 and
        /// mCategoriaVariante2 with mIdVariante2; the class does not tie the halves of a pair
        /// together, so callers set both.
        /// </summary>
        private int mIdVariante1;
        private int mIdVariante2; 
        private bool mMonodirezionale;

        /// <summary>
        /// Costruttore classe.
        /// </summary>
        public RigaRegoleConfigurazione()
        {
        }

        /// <summary>
        /// Ottiene o imposta l'articolo al quale si riferisce il vincolo.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string ArticoloBaseVariante
        {
            // The column name CodArt differs from the property name; the mapping follows the
            // Column attribute, so renaming the property leaves the column unchanged.
            get
            {
                return this.mArticoloBaseVariante;
            }
            set
            {
                // String comparison with == is by value and ordinal, so assigning an equal string,
                // or null over null, raises no notifications, while a value that differs only in
                // case does raise them.
                if (value == this.mArticoloBaseVariante)
                    return;
                // The changing notification goes out while the old value is still in the field,
                // and the changed notification only after the assignment; the names passed must
                // match the property name exactly, so a rename must update these strings too.
                this.RaiseNotifyPropertyChanging("ArticoloBaseVariante");
                this.mArticoloBaseVariante = value;
                this.RaiseNotifyPropertyChanged("ArticoloBaseVariante");
            }
        }

        /// <summary>
        /// Ottiene o imposta la categoria variante/opzione per la quale si applica il vincolo.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCatVariante1")]
        public string CategoriaVariante1
        {
            get
            {
                return this.mCategoriaVariante1;
            }
            set
            {
                if (value == this.mCategoriaVariante1)
                    return;
                this.RaiseNotifyPropertyChanging("CategoriaVariante1");
                this.mCategoriaVariante1 = value;
                this.RaiseNotifyPropertyChanged("CategoriaVariante1");
            }
        }

        /// <summary>
        /// Ottiene o imposta la categoria variante/opzione per la quale si applica il vincolo.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCatVariante2")]
        public string CategoriaVariante2
        {
            get
            {
                return this.mCategoriaVariante2;
            }
            set
            {
                if (value == this.mCategoriaVariante2)
                    return;
                this.RaiseNotifyPropertyChanging("CategoriaVariante2");
                this.mCategoriaVariante2 = value;
                this.RaiseNotifyPropertyChanged("CategoriaVariante2");
            }
        }

        /// <summary>
        /// Ottiene o imposta il riferimento al vincolo.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVincolo")]
        public int IdVincolo
        {
            get
            {
                return this.mIdVincolo;
            }
            set
            {
                // Assigning 0 to a new row is a no-op because the field already defaults to 0, so
                // no notification is raised for it.
                if (value == this.mIdVincolo)
                    return;
                this.RaiseNotifyPropertyChanging("IdVincolo");
                this.mIdVincolo = value;
                this.RaiseNotifyPropertyChanged("IdVincolo");
            }
        }

        /// <summary>
        /// Ottiene o imposta il riferimento alla riga.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if (value == this.mIdRiga)
                    return;
                this.RaiseNotifyPropertyChanging("IdRiga");
                this.mIdRiga = value;
                this.RaiseNotifyPropertyChanged("IdRiga");
            }
        }

        /// <summary>
        /// Ottiene o imposta il riferimento alla variante 1.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVariante1")]
        public int IdVariante1
        {
            get
            {
                return this.mIdVariante1;
            }
            set
            {
                if (value == this.mIdVariante1)
                    return;
                this.RaiseNotifyPropertyChanging("IdVariante1");
                this.mIdVariante1 = value;
                this.RaiseNotifyPropertyChanged("IdVariante1");
            }
        }

        /// <summary>
        /// Ottiene o imposta il riferimento alla variante 2.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVariante2")]
        public int IdVariante2
        {
            get
            {
                return this.mIdVariante2;
            }
            set
            {
                if (value == this.mIdVariante2)
                    return;
                this.RaiseNotifyPropertyChanging("IdVariante2");
                this.mIdVariante2 = value;
                this.RaiseNotifyPropertyChanged("IdVariante2");
            }
        }

        /// <summary>
        /// Ottiene o imposta il flag Monodirezionale.
        /// </summary>
        [DataMember]
        [Column(Name = "Monodirezionale")]
        public bool Monodirezionale
        {
            get
            {
                return this.mMonodirezionale;
            }
            set
            {
                // On a new row the flag is already false, so assigning false raises nothing; only
                // the first true triggers both notifications.
                if (value == this.mMonodirezionale)
                    return;
                this.RaiseNotifyPropertyChanging("Monodirezionale");
                this.mMonodirezionale = value;
                this.RaiseNotifyPropertyChanged("Monodirezionale");
            }
        }
    }
}
