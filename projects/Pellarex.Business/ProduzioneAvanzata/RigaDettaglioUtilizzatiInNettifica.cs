/*
 * Defines a data-contract row that adds five column-mapped values to the inherited detail row.
 * Each setter compares the new value with its backing field. Only when they differ does it call
 * the inherited RaiseNotifyPropertyChanging, store the value, then call
 * RaiseNotifyPropertyChanged, so assigning an equal value raises nothing.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Produzione;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// The Column names map properties to source columns whose names can differ, as Articolo maps
    /// to CodArt and Deposito to CodDep.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaDettaglioUtilizzatiInNettifica : RigaFabbisognoAnalisiFabbisogniDettaglio
    {
        String mCodicePadre;
        [DataMember]
        [Column(Name = "CodicePadre")]
        public String CodicePadre
        {
            get { return this.mCodicePadre; }
            // String != compares text by value, so assigning equal text from another instance
            // raises no notifications, and null to null raises none either.
            set { if (this.mCodicePadre != value) { this.RaiseNotifyPropertyChanging("CodicePadre"); this.mCodicePadre = (String)value; this.RaiseNotifyPropertyChanged("CodicePadre"); } }
        }

        String mArticolo;
        [DataMember]
        [Column(Name = "CodArt")]
        public String Articolo
        {
            get { return this.mArticolo; }
            set { if (this.mArticolo != value) { this.RaiseNotifyPropertyChanging("Articolo"); this.mArticolo = (String)value; this.RaiseNotifyPropertyChanged("Articolo"); } }
        }

        String mDeposito;
        [DataMember]
        [Column(Name = "CodDep")]
        public String Deposito
        {
            get { return this.mDeposito; }
            set { if (this.mDeposito != value) { this.RaiseNotifyPropertyChanging("Deposito"); this.mDeposito = (String)value; this.RaiseNotifyPropertyChanged("Deposito"); } }
        }

        String mOrdNode;
        [DataMember]
        [Column(Name = "OrdNode")]
        public String OrdNode
        {
            get { return this.mOrdNode; }
            set { if (this.mOrdNode != value) { this.RaiseNotifyPropertyChanging("OrdNode"); this.mOrdNode = (String)value; this.RaiseNotifyPropertyChanged("OrdNode"); } }
        }

        Boolean mCollegatoFittizio;
        [DataMember]
        [Column(Name = "CollegatoFittizio")]
        public Boolean CollegatoFittizio
        {
            get { return this.mCollegatoFittizio; }
            // The field starts as false, so setting false on a new row raises no notification.
            set { if (this.mCollegatoFittizio != value) { this.RaiseNotifyPropertyChanging("CollegatoFittizio"); this.mCollegatoFittizio = (Boolean)value; this.RaiseNotifyPropertyChanged("CollegatoFittizio"); } }
        }

    }
}
