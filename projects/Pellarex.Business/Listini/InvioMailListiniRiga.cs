/*
 * Temporary-table row holding one registry entry's id, business names, address and city for
 * listino mail sending. Each property is mapped to a column of the same name by ColumnAttribute.
 * Every setter follows one pattern: it compares the new value with the stored field and, only when
 * they differ, raises a changing notification, writes the field, then raises a changed
 * notification.
 */
#region Using Directives

using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.Listini
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class InvioMailListiniRiga : AbstractTempTableItem
    {
        /// <summary>
        /// Backing field written only through the setter below, so every change passes through the
        /// notifications.
        /// </summary>
        private Int32 mIdAnagrafica;
        [DataMember]
        [ColumnAttribute(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // Assigning an equal value raises nothing. Listeners therefore see a
                // changing/changed pair only on a real change.
                if (mIdAnagrafica != value)
                {
                    // Raised before the write, so handlers can still read the old value.
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        private String mRagioneSociale;
        [DataMember]
        [ColumnAttribute(Name = "RagioneSociale")]
        [StringLen(80)]
        public String RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        private String mRagioneSociale2;
        [DataMember]
        [ColumnAttribute(Name = "RagioneSociale2")]
        [StringLen(80)]
        public String RagioneSociale2
        {
            get { return mRagioneSociale2; }
            set
            {
                // Strings compare by value here, so two null values or equal texts count as no
                // change.
                if (mRagioneSociale2 != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale2");
                    mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        private String mIndirizzo;
        [DataMember]
        [ColumnAttribute(Name = "Indirizzo")]
        public String Indirizzo
        {
            get { return mIndirizzo; }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("Indirizzo");
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }

        private String mCitta;
        [DataMember]
        [ColumnAttribute(Name = "Citta")]
        public String Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging("Citta");
                    mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }
    }
}
