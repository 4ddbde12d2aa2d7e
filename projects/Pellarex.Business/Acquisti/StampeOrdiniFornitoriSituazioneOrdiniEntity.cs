/*
 * Parameters for the supplier order status print, adding to the dated filters a choice on orders
 * linked to customer orders, a document state, an order row state and a row detail switch. The row
 * state, the detail switch and the linked-orders choice reach report formulas, the last one
 * inverted through NoCliFornCollegati. StatoDocumento carries no DataParameter here.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// stampa della situazione degli ordini ai Fornitori
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StampeOrdiniFornitoriSituazioneOrdiniEntity : StampeOrdiniFornitoriDateEntity
    {
        /// <summary>
        /// These fields start at false and zero, values the constructor keeps.
        /// </summary>
        private Boolean mIncludiOrdiniAClientiCollegati;
        private Int32 mStatoDocumento;
        private Int32 mStatoRigaOrdine;
        private bool mVisualizzaDettagliRiga;

        /// <summary>
        /// Costruttore di default di Pellarex.Acquisti.StampeOrdiniFornitoriSituazioneOrdiniEntity
        /// </summary>
        public StampeOrdiniFornitoriSituazioneOrdiniEntity()
        {
            // Both assignments equal the field defaults, so the setters find no change and raise
            // no notifications.
            IncludiOrdiniAClientiCollegati = false;
            StatoRigaOrdine = 0;
        }

        ///<summary>
        /// Indica se includere gli ordini collegati a ordini di clienti
        ///</summary>
        [DataMember]
        public Boolean IncludiOrdiniAClientiCollegati
        {
            get
            {
                return this.mIncludiOrdiniAClientiCollegati;
            }
            set
            {
                if (!(this.mIncludiOrdiniAClientiCollegati == value))
                {
                    this.RaiseNotifyPropertyChanging("IncludiOrdiniAClientiCollegati");
                    this.mIncludiOrdiniAClientiCollegati = value;
                    this.RaiseNotifyPropertyChanged("IncludiOrdiniAClientiCollegati");
                }
            }
        }

        ///<summary>
        /// Stato del documento
        ///</summary>
        [DataMember]
        public Int32 StatoDocumento
        {
            get
            {
                return this.mStatoDocumento;
            }
            set
            {
                // Changing precedes the write and Changed follows it; an equal value skips both.
                if (!(this.mStatoDocumento == value))
                {
                    this.RaiseNotifyPropertyChanging("StatoDocumento");
                    this.mStatoDocumento = value;
                    this.RaiseNotifyPropertyChanged("StatoDocumento");
                }
            }
        }

        ///<summary>
        /// Selezione dello Stato Riga Ordine. Si può scegliere se 
        /// considerare quelle Complete e/o Incomplete
        ///</summary>
        ///         
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = KnownNames.StatoRigaOrdine)]
        public Int32 StatoRigaOrdine
        {
            // Unlike the range filters, its DataParameter does not set IgnoreIfDefault.
            get
            {
                return this.mStatoRigaOrdine;
            }
            set
            {
                if (!(this.mStatoRigaOrdine == value))
                {
                    this.RaiseNotifyPropertyChanging("StatoRigaOrdine");
                    this.mStatoRigaOrdine = value;
                    this.RaiseNotifyPropertyChanged("StatoRigaOrdine");
                }
            }
        }

        /// <summary>
        /// Boolean switch passed to report formulas under the KnownNames.VisualizzaDettagliRiga
        /// name; false by default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = KnownNames.VisualizzaDettagliRiga)]
        public bool VisualizzaDettagliRiga
        {
            get
            {
                return this.mVisualizzaDettagliRiga;
            }
            set
            {
                if (!(this.mVisualizzaDettagliRiga == value))
                {
                    this.RaiseNotifyPropertyChanging("VisualizzaDettagliRiga");
                    this.mVisualizzaDettagliRiga = value;
                    this.RaiseNotifyPropertyChanged("VisualizzaDettagliRiga");
                }
            }
        }

        /// <summary>
        /// Read-only and derived from IncludiOrdiniAClientiCollegati, with no field or DataMember
        /// of its own.
        /// </summary>
        [DataParameter(Group = DataParameter.FormulasGroup, Name = KnownNames.NoOrdCliCollegati)]
        public bool NoCliFornCollegati
        {
            get
            {
                // Negation: with the default IncludiOrdiniAClientiCollegati false this returns
                // true, so the formula gets true unless linked orders are included; a change to
                // the source raises notifications only under IncludiOrdiniAClientiCollegati, never
                // under this name.
                return !this.IncludiOrdiniAClientiCollegati;
            }
        }
    }
}
