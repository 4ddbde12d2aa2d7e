/*
 * Holds the options for loading one bank statement file as a [DataContract] entity, and all six
 * properties are [DataMember]s backed by private fields. Nothing is initialised, so the strings
 * and the array start null and IdBancaOperante starts at 0. Each setter compares against its field
 * and raises both events through the base class.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Settings for loading one bank statement file. The setters follow the same compare, Changing,
    /// assign, Changed order, so an equal value raises nothing.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ImportEstrattiContoBancaEntity : AbstractActionViewEntity
    {

        #region Proprietà

        [DataMember()]
        public String NomeFile
        {
            get {
                return mNomeFile;
            }
            set {
                // String != compares content ordinally and case-sensitively, so replacing "A.txt"
                // with "a.txt" raises both events, and null and "" also count as different.
                if (mNomeFile != value)
                {
                    // Changing fires while mNomeFile still holds the old value, so a listener can
                    // read what is about to be replaced.
                    RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.NomeFile));
                    mNomeFile = value;
                    // Raised only after the store, so a handler reading NomeFile gets the new
                    // value.
                    RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.NomeFile));
                }
            }
        }
        private String mNomeFile;

        [DataMember()]
        public String PathFile
        {
            get { return mPathFile; } 
            // Stored exactly as given, with no check on its form and no link to NomeFile, so the
            // two change independently.
            set { if(mPathFile != value){RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.PathFile)); mPathFile = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.PathFile));}}
        }
        private String mPathFile;

        /// <summary>
        /// Arrays compare by reference. Assigning a new array with the same lines still raises both
        /// events, while editing an element in place raises none.
        /// </summary>
        [DataMember()]
		public String[] ContenutoFile
        {
            get { return mContenutoFile; } 
            set { if(mContenutoFile != value){RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.ContenutoFile)); mContenutoFile = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.ContenutoFile));}}
        }
        /// <summary>
        /// The entity keeps the caller's array reference, so later edits the caller makes to that
        /// array show up here without any event.
        /// </summary>
        private String[] mContenutoFile;

        [DataMember()]
        public String BancaOperante
        {
            get { return mBancaOperante; } 
            // BancaOperante and IdBancaOperante are separate fields, and setting one never updates
            // the other.
            set { if(mBancaOperante != value){RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.BancaOperante)); mBancaOperante = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.BancaOperante));}}
        }
        private String mBancaOperante;

        [DataMember()]
        public Int32 IdBancaOperante
        {
            get { return mIdBancaOperante; } 
            // Any Int32 is accepted, including 0 and negative values, because the setter does no
            // range check.
            set { if(mIdBancaOperante != value){RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.IdBancaOperante)); mIdBancaOperante = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.IdBancaOperante));}}
        }
        private Int32 mIdBancaOperante;

        /// <summary>
        /// Compared by ticks only, ignoring Kind; DateTime.MinValue until set.
        /// </summary>
        [DataMember()]
        public DateTime DataCreazione
        {
            get { return mDataCreazione; } 
            set { if(mDataCreazione != value){RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.DataCreazione)); mDataCreazione = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.ImportEstrattiContoBancaEntityInfo.DataCreazione));}}
        }
        private DateTime mDataCreazione;

        #endregion
    }
}
