/*
 * Represents one line of a stored balance snapshot and is the element type of
 * BilanciStoricizzatiEntity.RigheBilanciStoricizzati. Each line carries its snapshot id, its own
 * row id, a tree code and a description. It also holds a display format from the
 * TipoBilancioRiclassificatoFormatoRiga enum, two decimal balances, an operation code and the id
 * of a total row. Every setter raises the changing notification, stores the value and raises the
 * changed notification only when the value differs, so repeated equal assignments stay silent. The
 * class is sealed, derives from AbstractUpdatableEntity and defines no validation override.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public sealed class RigaBilancioStoricizzato : AbstractUpdatableEntity
    {
        /// <summary>
        /// An int here, while the snapshot header maps its IdBilancio column to a short. Copying
        /// from a row to the header therefore needs a narrowing conversion.
        /// </summary>
        private int mIdBilancio;
        private int mIdRiga;
        private string mCodiceTree;
        private TipoBilancioRiclassificatoFormatoRiga mFormato;
        /// <summary>
        /// Saldo1 and Saldo2 are decimals with no sign or range check; both default to 0.
        /// </summary>
        private decimal mSaldo1;
        private decimal mSaldo2;
        private string mDescrizione;
        /// <summary>
        /// Kept as a raw short code rather than an enum, unlike Formato.
        /// </summary>
        private short mTipoOperazione;
        private int mIdRigaTotale;

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdBilancio")]
        public int IdBilancio
        {
            get { return mIdBilancio; }
            set
            {
                if (mIdBilancio != value)
                {
                    this.RaiseNotifyPropertyChanging("IdBilancio");
                    mIdBilancio = value;
                    this.RaiseNotifyPropertyChanged("IdBilancio");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Null by default. String inequality in the setter treats null and an empty string as
        /// different, so switching between them raises notifications.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodiceTree")]
        public string CodiceTree
        {
            get { return mCodiceTree; }
            set
            {
                if (mCodiceTree != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceTree");
                    mCodiceTree = value;
                    this.RaiseNotifyPropertyChanged("CodiceTree");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Formato")]
        public TipoBilancioRiclassificatoFormatoRiga Formato
        {
            get { return mFormato; }
            set
            {
                // Enum members are compared by value, so only a change to a different member
                // raises notifications; an undefined numeric value is stored like any other.
                if (mFormato != value)
                {
                    this.RaiseNotifyPropertyChanging("Formato");
                    mFormato = value;
                    this.RaiseNotifyPropertyChanged("Formato");
                }
            }
        }



        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Saldo1")]
        public decimal Saldo1
        {
            get { return mSaldo1; }
            set
            {
                if (mSaldo1 != value)
                {
                    this.RaiseNotifyPropertyChanging("Saldo1");
                    mSaldo1 = value;
                    this.RaiseNotifyPropertyChanged("Saldo1");
                }
            }
        }

        /// <summary>
        /// Mapped to Saldo2; paired with Saldo1 but set independently, with no code keeping the two
        /// in step.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Saldo2")]
        public decimal Saldo2
        {
            get { return mSaldo2; }
            set
            {
                if (mSaldo2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Saldo2");
                    mSaldo2 = value;
                    this.RaiseNotifyPropertyChanged("Saldo2");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoOperazione")]
        public short TipoOperazione
        {
            get { return mTipoOperazione; }
            set
            {
                if (mTipoOperazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoOperazione");
                    mTipoOperazione = value;
                    this.RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }

        /// <summary>
        /// Mapped to column IdRigaTotale; an int like IdRiga, defaulting to 0 until set.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdRigaTotale")]
        public int IdRigaTotale
        {
            get { return mIdRigaTotale; }
            set
            {
                if (mIdRigaTotale != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaTotale");
                    mIdRigaTotale = value;
                    this.RaiseNotifyPropertyChanged("IdRigaTotale");
                }
            }
        }
    }

}
