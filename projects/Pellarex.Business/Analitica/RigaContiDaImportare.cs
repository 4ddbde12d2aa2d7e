/*
 * Describes one row of a temporary table: an account code, its description, three enum
 * classifications and two Boolean flags, each tagged with the column it maps to. Every setter
 * compares the new value with its field and, only when they differ, raises the changing
 * notification, assigns, then raises the changed one, so assigning an equal value is silent. The
 * class declares no constructor and no validation override, so a new row starts with every field
 * at its default.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaContiDaImportare : AbstractTempTableItem
    {
        #region Public Properties

        /// <summary>
        /// For every property here the column name equals the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public String CodConto
        {
            get { return mCodConto; }
            set
            {
                if (mCodConto != value)
                {
                    RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// The property and its enum type share the name TipoConto; C# resolves the name to the
        /// type or the property by context, so both uses compile.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoConto")]
        public TipoConto TipoConto
        {
            get { return mTipoConto; }
            set
            {
                if (mTipoConto != value)
                {
                    RaiseNotifyPropertyChanging("TipoConto");
                    mTipoConto = value;
                    RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Natura")]
        public NaturaConto Natura
        {
            get { return mNatura; }
            set
            {
                if (mNatura != value)
                {
                    RaiseNotifyPropertyChanging("Natura");
                    mNatura = value;
                    RaiseNotifyPropertyChanged("Natura");
                }
            }
        }

        [DataMember]
        [Column(Name = "SezioneBilancio")]
        public SezioneBilancio SezioneBilancio
        {
            get { return mSezioneBilancio; }
            set
            {
                if (mSezioneBilancio != value)
                {
                    RaiseNotifyPropertyChanging("SezioneBilancio");
                    mSezioneBilancio = value;
                    RaiseNotifyPropertyChanged("SezioneBilancio");
                }
            }
        }

        /// <summary>
        /// Defaults to false; a row only has this flag when it is set explicitly or filled from the
        /// MovAnaCdc column.
        /// </summary>
        [DataMember]
        [Column(Name = "MovAnaCdc")]
        public Boolean MovAnaCdc 
        {
            get { return mMovAnaCdc; }
            set
            {
                if (mMovAnaCdc != value)
                {
                    RaiseNotifyPropertyChanging("MovAnaCdc");
                    mMovAnaCdc = value;
                    RaiseNotifyPropertyChanged("MovAnaCdc");
                }
            }
        }

        /// <summary>
        /// Independent of MovAnaCdc: both, either or neither may be true on one row.
        /// </summary>
        [DataMember]
        [Column(Name = "MovAnaCom")]
        public Boolean MovAnaCom 
        {
            get { return mMovAnaCom; }
            set
            {
                if (mMovAnaCom != value)
                {
                    RaiseNotifyPropertyChanging("MovAnaCom");
                    mMovAnaCom = value;
                    RaiseNotifyPropertyChanged("MovAnaCom");
                }
            }
        }
        #endregion

        #region Private Variables

        /// <summary>
        /// Until assigned, the strings are null, each enum holds its zero value and both flags are
        /// false.
        /// </summary>
        private String mCodConto;
        private String mDescrizione;
        private TipoConto mTipoConto;
        private NaturaConto mNatura;
        private SezioneBilancio mSezioneBilancio;
        private Boolean mMovAnaCdc;
        private Boolean mMovAnaCom;

        #endregion
    }
}
