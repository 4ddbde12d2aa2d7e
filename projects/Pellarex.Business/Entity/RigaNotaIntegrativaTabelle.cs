/*
 * Holds one row with an id, IdRiga, NrRiga and Descrizione, as a data-contract entity with a
 * column name on each property. Each setter compares the new value with the stored one and, only
 * when they differ, calls the base class's changing notification, assigns, then calls the changed
 * notification with the property name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Entity
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaNotaIntegrativaTabelle : AbstractUpdatableEntity
    {

        #region Pubbliche

        private int mIdTabella;
        /// <summary>
        /// The column is IdNITabella but the property and its notifications use IdTabella. Anything
        /// that matches change events to columns must map between these two names.
        /// </summary>
        [ColumnAttribute(Name = "IdNITabella")]
        [DataMemberAttribute()]
        public int IdTabella
        {
            get { return mIdTabella; }
            set
            {
                // Assigning the current value raises nothing; a new instance holds 0, so setting 0
                // is a no-op.
                if ((mIdTabella != value))
                {
                    RaiseNotifyPropertyChanging("IdTabella");
                    mIdTabella = value;
                    RaiseNotifyPropertyChanged("IdTabella");
                }
            }
        }

        private int mIdRiga;
        [ColumnAttribute(Name = "IdRiga")]
        [DataMemberAttribute()]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if ((mIdRiga != value))
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [ColumnAttribute(Name = "NrRiga")]
        [DataMemberAttribute()]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if ((mNrRiga != value))
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        private string mDescrizione;
        [ColumnAttribute(Name = "Descrizione")]
        [DataMemberAttribute()]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // String != compares contents: null to "" counts as a change, and an equal string
                // in a new instance does not.
                if ((mDescrizione != value))
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion  Fine Pubbliche  //////////////////////
    }
}
