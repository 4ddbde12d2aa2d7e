/*
 * Defines the row type for the successful-posting outcome table: five properties, each mapped by a
 * Column attribute to a table column and serialized as a DataMember. The setters share one
 * pattern. When the value differs, they raise changing, store the value, then raise changed, so
 * listeners see the old value first and the new one after. Assigning the value already held raises
 * nothing. For the string property, != compares characters, so an equal but separate string is
 * also ignored.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// One row of the successful-posting outcome: the entry identified by IdPrimaNota, with its
    /// causale, dates and protocol number. It shares EntityHelper.NAMESPACE with the other row types,
    /// so all of them serialize under the entity namespace.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ContabilizzazioneBilanciaValutariaRigaEsitoPositivo : AbstractTempTableItem
    {
        private int mIdPrimaNota;
        private string mCausaleContabile;
        private DateTime mDataRegistrazione;
        private DateTime mDataDocumento;
        private int mProtocollo;

        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (this.mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    this.mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        /// <summary>
        /// The only property here whose column name differs from the property name. It reads and
        /// writes the "CodCausale" column, so queries and table definitions must use that name, not
        /// CausaleContabile.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CausaleContabile
        {
            get { return mCausaleContabile; }
            set
            {
                if (this.mCausaleContabile != value)
                {
                    RaiseNotifyPropertyChanging("CausaleContabile");
                    this.mCausaleContabile = value;
                    RaiseNotifyPropertyChanged("CausaleContabile");
                }
            }
        }

        /// <summary>
        /// Both dates are DateTime values, not nullable. A row whose dates were never set holds
        /// default(DateTime), not null, and code that reads the table cannot tell "missing" apart
        /// from that value.
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (this.mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// An int that starts at 0. A row built with the parameterless constructor and never
        /// assigned a protocol reports 0.
        /// </summary>
        [DataMember]
        [Column(Name = "Protocollo")]
        public int Protocollo
        {
            get { return mProtocollo; }
            set
            {
                if (this.mProtocollo != value)
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    this.mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        /// <summary>
        /// Parameterless, so rows can be created empty and filled one setter at a time.
        /// </summary>
        public ContabilizzazioneBilanciaValutariaRigaEsitoPositivo()
        {

        }
    }
}
