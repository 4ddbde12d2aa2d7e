/*
 * Serializable entity for a table type, holding an id, a description and a collection of rows.
 * Each scalar setter raises a changing notification, stores the value and then raises a changed
 * notification, but only when the value differs.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Type of explanatory-note table, with its template rows in Righe and a description.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NotaIntegrativaTipoTabelleEntity : AbstractCardEntity
    {
        private int mIdTipoTabella;
        private string mDescrizione;

        #region Data Members

        /// <summary>
        /// Righe has no backing field or notification, so replacing the whole collection raises no
        /// change events, and it stays null until assigned.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaNotaIntegrativaTipoTabelleEntity> Righe { get; set; }

        /// <summary>
        /// Maps to the same column name, IdNITipoTabella, that the table entity uses for
        /// TipoTabella.
        /// </summary>
        [DataMember]
        [Column(Name = "IdNITipoTabella")]
        public int IdTipoTabella
        {
            get { return mIdTipoTabella; }
            set
            {
                // Assigning the current value, such as 5 over 5, raises nothing.
                if (mIdTipoTabella != value)
                {
                    // Changing fires before the field is written, so listeners still read the old
                    // value.
                    RaiseNotifyPropertyChanging("IdTipoTabella");
                    mIdTipoTabella = value;
                    RaiseNotifyPropertyChanged("IdTipoTabella");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // For strings, != compares contents, so an equal but distinct string instance
                // raises no notification.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        #endregion Data Members

        #region IEntity Implementation

        /// <summary>
        /// Adds no rules of its own, so validity depends only on the base class.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion IEntity Implementation
    }
}
