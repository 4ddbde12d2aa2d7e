/*
 * Describes one counterparty row of a temporary table. Each property is mapped by a Column
 * attribute to a column of the same name and is serialized as a data member. Setters follow the
 * same pattern as the wizard entity: they do nothing for an equal value, and otherwise raise a
 * changing notification, store the value, then raise a changed one.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class InvioMailTestaControparte : AbstractTempTableItem
    {
        private string mRagioneSociale;

        /// <summary>
        /// RagioneSociale and RagioneSociale2 are both limited to 80 characters by StringLen.
        /// Indirizzo, Citta and Telefono carry no length attribute.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // Ordinal value comparison, so replacing null with an empty string still raises
                // both notifications.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RagioneSociale));
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged(nameof(RagioneSociale));
                }
            }
        }

        private string mRagioneSociale2;

        [DataMember]
        [Column(Name = "RagioneSociale2")]
        [StringLen(80)]
        public string RagioneSociale2
        {
            get { return mRagioneSociale2; }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RagioneSociale2));
                    mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged(nameof(RagioneSociale2));
                }
            }
        }

        private int mIdAnagrafica;

        /// <summary>
        /// Same name as the IdAnagrafica filter property on InvioMailEntity. As an int it reads 0
        /// until set.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        private string mIndirizzo;

        /// <summary>
        /// Like Citta and Telefono, it is mapped to a column but has no length limit declared here.
        /// </summary>
        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get { return mIndirizzo; }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Indirizzo));
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged(nameof(Indirizzo));
                }
            }
        }

        private string mCitta;

        [DataMember]
        [Column(Name = "Citta")]
        public string Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Citta));
                    mCitta = value;
                    RaiseNotifyPropertyChanged(nameof(Citta));
                }
            }
        }

        private string mTelefono;

        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get { return mTelefono; }
            set
            {
                if (mTelefono != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Telefono));
                    mTelefono = value;
                    RaiseNotifyPropertyChanged(nameof(Telefono));
                }
            }
        }
    }
}
