/*
 * Holds one row of data as an entity whose properties each carry a DataMember attribute and a
 * Column attribute naming the column they map to. Only IsSelected and NrRigaEstrattoCollegata use
 * backing fields and raise the base class's changing and changed notifications, and only when the
 * new value differs from the stored one. Every other property is an auto-property that stores its
 * value without raising anything.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class RigaEffetti : AbstractUpdatableEntity
    {
        private TempTableColumnIsSelected mIsSelected;
        private short mNrRigaEstrattoCollegata;

        [DataMember]
        [Column(Name = "IsSelected")]
        public TempTableColumnIsSelected IsSelected
        {
            get { return this.mIsSelected; }
            // The inequality guard means assigning the current value raises neither event. The
            // changing event fires before the field is written and the changed event after it, so
            // a changing handler still reads the old value.
            set
            {
                if (this.mIsSelected != value)
                {
                    this.RaiseNotifyPropertyChanging("IsSelected");
                    this.mIsSelected = value;
                    this.RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRigaEstrattoCollegata")]
        public short NrRigaEstrattoCollegata
        {
            get { return this.mNrRigaEstrattoCollegata; }
            set
            {
                // Stored as a short, the same type as RigaEstrattoContoBanca.NrRiga, so only
                // values from -32768 to 32767 fit.
                if (this.mNrRigaEstrattoCollegata != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRigaEstrattoCollegata");
                    this.mNrRigaEstrattoCollegata = value;
                    this.RaiseNotifyPropertyChanged("NrRigaEstrattoCollegata");
                }
            }
        }

        /// <summary>
        /// From here on the properties are auto-properties, so changing them raises no
        /// notifications and handlers of the base class events are not told. An unset DateTime
        /// reads as DateTime.MinValue and an unset decimal as 0.
        /// </summary>
        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza { get; set; }

        [DataMember]
        [Column(Name = "Cliente")]
        public string Cliente { get; set; }

        [DataMember]
        [Column(Name = "ImportoVB")]
        public decimal ImportoVB { get; set; }

        [DataMember]
        [Column(Name = "ImportoIrpef")]
        public decimal ImportoIrpef { get; set; }

        [DataMember]
        [Column(Name = "ImportoIrpefVB")]
        public decimal ImportoIrpefVB { get; set; }

        [DataMember]
        [Column(Name = "StatoEffetto")]
        public StatoEffetto StatoEffetto { get; set; }

        [DataMember]
        [Column(Name = "BancaCliente")]
        public string BancaCliente { get; set; }

        [DataMember]
        [Column(Name = "NumeroDistinta")]
        public string NumeroDistinta { get; set; }

        [DataMember]
        [Column(Name = "DataDistinta")]
        public DateTime DataDistinta { get; set; }

        [DataMember]
        [Column(Name = "TipoPresentazione")]
        public TipoAccreditoEffetti TipoPresentazione { get; set; }

        [DataMember]
        [Column(Name = "StatoDistinta")]
        public TipologieDistinte StatoDistinta { get; set; }

        [DataMember]
        [Column(Name = "NumDocEme")]
        public string NumDocEme { get; set; }

        [DataMember]
        [Column(Name = "Partita")]
        public string Partita { get; set; }

        [DataMember]
        [Column(Name = "DataDocEme")]
        public DateTime DataDocEme { get; set; }

        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta { get; set; }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza { get; set; }

        [DataMember]
        [Column(Name = "NrRata")]
        public short NrRata { get; set; }

        /// <summary>
        /// The property name CodiceConto differs from its column name CodConto, so lookups by
        /// column name and by property name need different strings.
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public string CodiceConto { get; set; }

        [DataMember]
        [Column(Name = "DistintaAccorpata")]
        public bool DistintaAccorpata { get; set; }
    }
}
