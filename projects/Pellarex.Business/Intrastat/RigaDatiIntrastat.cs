/*
 * Describes one detail row as a serializable data contract whose properties are each bound to a
 * named column through the Column attribute, some with a declared string length. Every setter
 * follows one pattern: compare the incoming value with the backing field, and only when they
 * differ raise the changing notification, assign, then raise the changed notification. Setting a
 * property to a value equal to the current one therefore neither stores it nor notifies. The class
 * adds no validation of its own, so values of any range go straight into the fields.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// Dati riga intraastat
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDatiIntrastat : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields for the properties below; writing one of them directly bypasses the
        /// inequality check and both notifications.
        /// </summary>
        int mIdIntra;
        short mTipoRigaIntrastat;
        decimal mImporto;
        decimal mImportoValuta;
        string mNatura;
        string mNaturaB;
        string mNomenclatura;
        string mServizioCPA;
        string mCodiceIvaDestinatario;
        string mCodPaeseDestinatario;
        Pellarex.Enum.TipoOperazioneCallOffStock mTipoOperazione;

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdIntra")]
        public int IdIntra
        {
            get { return mIdIntra; }
            set
            {
                // The guard suppresses both notifications on repeat assignments: setting IdIntra
                // to 5 twice raises the pair only once.
                if (mIdIntra != value)
                {
                    // Changing is raised while the field still holds the old value and changed
                    // after it holds the new one; swapping these lines would change what handlers
                    // read.
                    RaiseNotifyPropertyChanging("IdIntra");
                    mIdIntra = value;
                    RaiseNotifyPropertyChanged("IdIntra");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoRigaIntrastat")]
        public short TipoRigaIntrastat
        {
            get { return mTipoRigaIntrastat; }
            set
            {
                if (mTipoRigaIntrastat != value)
                {
                    RaiseNotifyPropertyChanging("TipoRigaIntrastat");
                    mTipoRigaIntrastat = value;
                    RaiseNotifyPropertyChanged("TipoRigaIntrastat");
                }
            }
        }

        /// <summary>
        /// The property is named Importo but is bound to the column ImportoLire, while the
        /// notifications below carry the property name, not the column name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoLire")]
        public decimal Importo
        {
            get { return mImporto; }
            set
            {
                // Decimal inequality compares numeric value, not scale: with 1.0 stored, assigning
                // 1.00 counts as equal, so the field keeps 1.0 and nothing is raised.
                if (mImporto != value)
                {
                    RaiseNotifyPropertyChanging("Importo");
                    mImporto = value;
                    RaiseNotifyPropertyChanged("Importo");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoValuta")]
        public decimal ImportoValuta
        {
            get { return mImportoValuta; }
            set
            {
                if (mImportoValuta != value)
                {
                    RaiseNotifyPropertyChanging("ImportoValuta");
                    mImportoValuta = value;
                    RaiseNotifyPropertyChanged("ImportoValuta");
                }
            }
        }

        /// <summary>
        /// Declares a length of 10 on the column metadata; the setter itself does not check or trim
        /// the string.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodNatura")]
        [Pellarex.EstroAF.StringLen(10)]
        public string Natura
        {
            get { return mNatura; }
            set
            {
                // String != compares by content and handles null on either side, so going from
                // null to an empty string counts as a change and raises both notifications.
                if (mNatura != value)
                {
                    RaiseNotifyPropertyChanging("Natura");
                    mNatura = value;
                    RaiseNotifyPropertyChanged("Natura");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodNaturaB")]
        [Pellarex.EstroAF.StringLen(10)]
        public string NaturaB
        {
            get { return mNaturaB; }
            set
            {
                if (mNaturaB != value)
                {
                    RaiseNotifyPropertyChanging("NaturaB");
                    mNaturaB = value;
                    RaiseNotifyPropertyChanged("NaturaB");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodNomenclatura")]
        [Pellarex.EstroAF.StringLen(10)]
        public string Nomenclatura
        {
            get { return mNomenclatura; }
            set
            {
                if (mNomenclatura != value)
                {
                    RaiseNotifyPropertyChanging("Nomenclatura");
                    mNomenclatura = value;
                    RaiseNotifyPropertyChanged("Nomenclatura");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodServizioCPA")]
        [Pellarex.EstroAF.StringLen(6)]
        public string ServizioCPA
        {
            get { return mServizioCPA; }
            set
            {
                if (mServizioCPA != value)
                {
                    RaiseNotifyPropertyChanging("ServizioCPA");
                    mServizioCPA = value;
                    RaiseNotifyPropertyChanged("ServizioCPA");
                }
            }
        }

        /// <summary>
        /// Unlike the neighbouring code fields, this one carries no StringLen attribute.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodiceIvaDestinatario")]
        public string CodiceIvaDestinatario
        {
            get { return mCodiceIvaDestinatario; }
            set
            {
                if (mCodiceIvaDestinatario != value)
                {
                    RaiseNotifyPropertyChanging("CodiceIvaDestinatario");
                    mCodiceIvaDestinatario = value;
                    RaiseNotifyPropertyChanged("CodiceIvaDestinatario");
                }
            }
        }


        [DataMember]
        [Pellarex.EstroAF.StringLen(12)]
        [Pellarex.EstroAF.Column(Name = "CodPaeseDestinatario")]
        public string CodPaeseDestinatario
        {
            get { return mCodPaeseDestinatario; }
            set
            {
                if (mCodPaeseDestinatario != value)
                {
                    RaiseNotifyPropertyChanging("CodPaeseDestinatario");
                    mCodPaeseDestinatario = value;
                    RaiseNotifyPropertyChanged("CodPaeseDestinatario");
                }
            }
        }

        /// <summary>
        /// Enum comparison uses the underlying integer value, so assigning a number cast to the
        /// enum that equals the current member is not a change.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoOperazione")]
        public Pellarex.Enum.TipoOperazioneCallOffStock TipoOperazione
        {
            get { return mTipoOperazione; }
            set
            {
                if (mTipoOperazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperazione");
                    mTipoOperazione = value;
                    RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }
    }
}
