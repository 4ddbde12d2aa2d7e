/*
 * Holds one row describing a column of a table type: the type id, IdRiga, NrRiga, a TipoColonna
 * enum, a Segno enum and a description. It is a data-contract entity with a column name on each
 * property. Each setter compares the new value with the stored one and, only on a difference,
 * calls the base class's changing notification, assigns, then calls the changed notification,
 * passing the property name.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Entity
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaNotaIntegrativaTipoTabelleEntity : AbstractUpdatableEntity
    {


        #region Pubbliche

        private int mIdTipoTabella;
        /// <summary>
        /// The column is IdNITipoTabella, but the property and its notifications use IdTipoTabella.
        /// </summary>
        [ColumnAttribute(Name = "IdNITipoTabella")]
        [DataMemberAttribute()]
        public int IdTipoTabella
        {
            get { return mIdTipoTabella; }
            set
            {
                if ((mIdTipoTabella != value))
                {
                    RaiseNotifyPropertyChanging("IdTipoTabella");
                    mIdTipoTabella = value;
                    RaiseNotifyPropertyChanged("IdTipoTabella");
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


        /// <summary>
        /// TipoColonna starts at the enum's zero value. Enum comparison in the setter uses the
        /// underlying number, so reassigning the same member raises nothing.
        /// </summary>
        private Pellarex.Enum.TipoColonnaNotaIntegrativa mTipoColonna;
        [ColumnAttribute(Name = "TipoColonna")]
        [DataMemberAttribute()]
        public Pellarex.Enum.TipoColonnaNotaIntegrativa TipoColonna
        {
            get { return mTipoColonna; }
            set
            {
                if ((mTipoColonna != value))
                {
                    RaiseNotifyPropertyChanging("TipoColonna");
                    mTipoColonna = value;
                    RaiseNotifyPropertyChanged("TipoColonna");
                }
            }
        }

        /// <summary>
        /// Segno is kept apart from TipoColonna; changing one raises no notification for the other.
        /// </summary>
        private Pellarex.Enum.Segno mSegno;
        [ColumnAttribute(Name = "Segno")]
        [DataMemberAttribute()]
        public Pellarex.Enum.Segno Segno
        {
            get { return mSegno; }
            set
            {
                if ((mSegno != value))
                {
                    RaiseNotifyPropertyChanging("Segno");
                    mSegno = value;
                    RaiseNotifyPropertyChanged("Segno");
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
                // String != compares contents, so null to "" counts as a change and raises both
                // notifications.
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
