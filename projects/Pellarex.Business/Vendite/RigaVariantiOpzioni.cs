/*
 * Holds one summary row for a kind of variant or option: its kind, number, mandatory flag, row id,
 * category code and description. Each property is a data member backed by a private field and
 * mapped to a named column. Every setter skips equal values; otherwise it raises the changing
 * notification, assigns, and raises the changed notification with the property's name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
 

namespace Pellarex.Vendite
{
    /// <summary>
    /// Entity che rappresenta la riepilogo delle tipologie di varianti/opzioni di un cliente.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class RigaVariantiOpzioni : AbstractUpdatableEntity
    {
        /// <summary>
        /// Fields start at type defaults: the enum at its 0 value, the number and row id at 0, the
        /// flag false and both strings null.
        /// </summary>
        private TipoVarianteOpzione mTipoVarianteOpzione;
        private int mNrVarianteOpzione;
        private bool mObbligatoria;
        private int mIdRiga;
        private string mCodice;
        private string mDescrizione;

        /// <summary>
        /// Costruttore classe.
        /// </summary>
        public RigaVariantiOpzioni()
        {
        }

        /// <summary>
        /// Ottiene o imposta il tipo di variante o opzione.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoVarianteOpzione")]
        public TipoVarianteOpzione TipoVarianteOpzione
        {
            get
            {
                return this.mTipoVarianteOpzione;
            }
            set
            {
                // Enum equality compares underlying numbers, so reassigning the current kind
                // raises nothing.
                if (value == this.mTipoVarianteOpzione)
                    return;
                this.RaiseNotifyPropertyChanging("TipoVarianteOpzione");
                this.mTipoVarianteOpzione = value;
                this.RaiseNotifyPropertyChanged("TipoVarianteOpzione");
            }
        }

        /// <summary>
        /// Ottiene o imposta il nr. di variante o opzione.
        /// </summary>
        [DataMember]
        [Column(Name = "NrVarianteOpzione")]
        public int NrVarianteOpzione
        {
            get
            {
                return this.mNrVarianteOpzione;
            }
            set
            {
                // NrVarianteOpzione is stored as given; no range is checked here, so 0 or negative
                // numbers are accepted.
                if (value == this.mNrVarianteOpzione)
                    return;
                this.RaiseNotifyPropertyChanging("NrVarianteOpzione");
                this.mNrVarianteOpzione = value;
                this.RaiseNotifyPropertyChanged("NrVarianteOpzione");
            }
        }

        /// <summary>
        /// Ottiene o imposta il flag Obbligatoria.
        /// </summary>
        [DataMember]
        [Column(Name = "Obbligatoria")]
        public bool Obbligatoria
        {
            get
            {
                return this.mObbligatoria;
            }
            set
            {
                // Assigning false to a new row is a no-op; only a real change raises
                // notifications.
                if (value == this.mObbligatoria)
                    return;
                this.RaiseNotifyPropertyChanging("Obbligatoria");
                this.mObbligatoria = value;
                this.RaiseNotifyPropertyChanged("Obbligatoria");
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
        /// Ottiene o imposta il riferimento alla categoria.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCatVariante")]
        public string Codice
        {
            // The property is named Codice but maps to the column CodCatVariante; the mapping
            // follows the Column attribute, so a property rename keeps the column.
            get
            {
                return this.mCodice;
            }
            set
            {
                // Strings compare by value and with case: an equal code, or null over null, is
                // ignored, but a case-only change is not.
                if (value == this.mCodice)
                    return;
                this.RaiseNotifyPropertyChanging("Codice");
                this.mCodice = value;
                this.RaiseNotifyPropertyChanged("Codice");
            }
        }

        /// <summary>
        /// Ottiene o imposta la descrizione.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (value == this.mDescrizione)
                    return;
                // The name literals must track the property names; a rename that misses them
                // leaves notifications pointing at an old name.
                this.RaiseNotifyPropertyChanging("Descrizione");
                this.mDescrizione = value;
                this.RaiseNotifyPropertyChanged("Descrizione");
            }
        }

    }
}
