/*
 * Holds one tax row of a VAT payment: links to the payment, the bank and a payment row, plus a tax
 * code, an amount, a reference year and a payment date. Every mapped property compares the new
 * value with its backing field. Only on a change does it raise changing, assign the field and
 * raise changed with the property name. IdRiga alone is an unmapped auto-property without
 * notifications. The type declares no constructor of its own and holds no logic beyond these
 * change notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Riga del versamento Iva
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaVersamenti : AbstractUpdatableEntity
    {
        #region Properties

        /// <summary>
        /// Identificativo riga
        /// </summary>
        [DataMember]
        public int IdRiga { get; set; }

        int mIdVersamento;
        /// <summary>
        /// Identificativo del versamento
        /// </summary>
        [DataMember]
        [Column(Name = "IdVersamento")]
        public int IdVersamento
        {
            get { return mIdVersamento; }
            set
            {
                if (mIdVersamento != value)
                {
                    RaiseNotifyPropertyChanging("IdVersamento");
                    mIdVersamento = value;
                    RaiseNotifyPropertyChanged("IdVersamento");
                }
            }
        }

        int mIdBanca;
        /// <summary>
        /// Identificativo della banca
        /// </summary>
        [DataMember]
        [Column(Name = "IdBanca")]
        public int IdBanca
        {
            get { return mIdBanca; }
            set
            {
                if (mIdBanca != value)
                {
                    RaiseNotifyPropertyChanging("IdBanca");
                    mIdBanca = value;
                    RaiseNotifyPropertyChanged("IdBanca");
                }
            }
        }

        /// <summary>
        /// Distinct from IdRiga: this is a mapped column value, while IdRiga has no Column
        /// attribute.
        /// </summary>
        int mIdRigaVersamento;
        /// <summary>
        /// Identificativo della riga versamento
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaVersamento")]
        public int IdRigaVersamento
        {
            get { return mIdRigaVersamento; }
            set
            {
                if (mIdRigaVersamento != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaVersamento");
                    mIdRigaVersamento = value;
                    RaiseNotifyPropertyChanged("IdRigaVersamento");
                }
            }
        }

        string mCodiceTributo;
        /// <summary>
        /// Codice del tributo riferito alla riga
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceTributo")]
        public string CodiceTributo
        {
            get { return mCodiceTributo; }
            set
            {
                // Ordinal string comparison, so a change of case or of surrounding spaces in the
                // code notifies.
                if (mCodiceTributo != value)
                {
                    RaiseNotifyPropertyChanging("CodiceTributo");
                    mCodiceTributo = value;
                    RaiseNotifyPropertyChanged("CodiceTributo");
                }
            }
        }

        decimal mImportoTributo;
        /// <summary>
        /// Importo del tributo riferito alla riga
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoTributo")]
        public decimal ImportoTributo
        {
            get { return mImportoTributo; }
            set
            {
                // Decimal equality ignores scale: with 10.5 stored, assigning 10.50 counts as
                // equal, so nothing is raised and the stored value keeps its single decimal place.
                if (mImportoTributo != value)
                {
                    RaiseNotifyPropertyChanging("ImportoTributo");
                    mImportoTributo = value;
                    RaiseNotifyPropertyChanged("ImportoTributo");
                }
            }
        }

        /// <summary>
        /// A short holds years up to 32767; the property is mapped to the column AnnoRifVers.
        /// </summary>
        short mAnnoRiferimentoVersamento;
        /// <summary>
        /// Anno riferimento da indicare per il Versamento
        /// </summary>
        [DataMember]
        [Column(Name = "AnnoRifVers")]
        public short AnnoRiferimentoVersamento
        {
            get { return mAnnoRiferimentoVersamento; }
            set
            {
                // The field is 0 until assigned, so assigning 0 to a new instance raises nothing.
                if (mAnnoRiferimentoVersamento != value)
                {
                    // The string passed must match the property name for listeners to recognise
                    // it.
                    RaiseNotifyPropertyChanging("AnnoRiferimentoVersamento");
                    mAnnoRiferimentoVersamento = value;
                    RaiseNotifyPropertyChanged("AnnoRiferimentoVersamento");
                }
            }
        }

        DateTime mDataVersamento;
        /// <summary>
        /// Data di effettuazione del versamento
        /// </summary>
        [DataMember]
        [Column(Name="DataVersamento")]
        public DateTime DataVersamento
        {
            get { return mDataVersamento; }
            set
            {
                // Ticks are compared: a date moved by one second is a change, but a different
                // DateTimeKind with equal ticks is not.
                if (mDataVersamento != value)
                {
                    RaiseNotifyPropertyChanging("DataVersamento");
                    mDataVersamento = value;
                    RaiseNotifyPropertyChanged("DataVersamento");
                }
            }
        }


        #endregion

    }
}
