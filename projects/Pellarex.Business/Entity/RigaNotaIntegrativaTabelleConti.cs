/*
 * Holds one row that ties a table id and IdRiga to an account entry: IdConto, NrConto, a Segno
 * enum, the account code Conto, and Descrizione. It is a data-contract entity with a column name
 * on each property. Every setter compares the new value with the stored one, and only on a
 * difference calls the base class's changing notification, assigns, then calls the changed
 * notification with the property name. For IdTabella and Conto, the property name differs from the
 * column name, IdNITabella and CodConto.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Entity
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaNotaIntegrativaTabelleConti : AbstractUpdatableEntity
    {

        #region Pubbliche

        private int mIdTabella;
        /// <summary>
        /// Notifications for this property say "IdTabella", not the column name "IdNITabella".
        /// </summary>
        [ColumnAttribute(Name = "IdNITabella")]
        [DataMemberAttribute()]
        public int IdTabella
        {
            get { return mIdTabella; }
            set
            {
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

        /// <summary>
        /// IdConto and NrConto are separate ints with separate notifications; changing one never
        /// updates the other.
        /// </summary>
        private int mIdConto;
        [ColumnAttribute(Name = "IdConto")]
        [DataMemberAttribute()]
        public int IdConto
        {
            get { return mIdConto; }
            set
            {
                if ((mIdConto != value))
                {
                    RaiseNotifyPropertyChanging("IdConto");
                    mIdConto = value;
                    RaiseNotifyPropertyChanged("IdConto");
                }
            }
        }

        private int mNrConto;
        [ColumnAttribute(Name = "NrConto")]
        [DataMemberAttribute()]
        public int NrConto
        {
            get { return mNrConto; }
            set
            {
                if ((mNrConto != value))
                {
                    RaiseNotifyPropertyChanging("NrConto");
                    mNrConto = value;
                    RaiseNotifyPropertyChanged("NrConto");
                }
            }
        }

        /// <summary>
        /// Until assigned, Segno holds the enum value whose underlying number is 0.
        /// </summary>
        private Pellarex.Enum.Segno mSegno;
        [ColumnAttribute(Name = "Segno")]
        [DataMemberAttribute()]
        public Pellarex.Enum.Segno Segno
        {
            get { return mSegno; }
            set
            {
                // Enum != compares the underlying numbers, so assigning the current member raises
                // nothing.
                if ((mSegno != value))
                {
                    RaiseNotifyPropertyChanging("Segno");
                    mSegno = value;
                    RaiseNotifyPropertyChanged("Segno");
                }
            }
        }

        /// <summary>
        /// The account code is stored in column CodConto under the property name Conto, and the
        /// notifications pass "Conto".
        /// </summary>
        private string mConto;
        [ColumnAttribute(Name = "CodConto")]
        [DataMemberAttribute()]
        public string Conto
        {
            get { return mConto; }
            set
            {
                // String != compares contents: an equal code raises nothing, while changing from
                // null to "" raises both notifications.
                if ((mConto != value))
                {
                    RaiseNotifyPropertyChanging("Conto");
                    mConto = value;
                    RaiseNotifyPropertyChanged("Conto");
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
