/*
 * Filter entity for the customer order status print, extending StampeOrdiniClientiDateEntity with
 * linked supplier orders, row and document state, row details and a previous-year start flag.
 * Stored properties use the compare, notify changing, assign, notify changed setter pattern.
 * StatoRigaOrdine, VisualizzaDettagliRiga and NoOrdFornCollegati are tagged in the Formulas
 * parameter group. NoOrdFornCollegati is not stored; it is computed as the negation of
 * IncludiOrdiniAFornitoriCollegati.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.ComponentModel.DataAnnotations;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StampeOrdiniClientiSituazioneOrdiniEntity : StampeOrdiniClientiDateEntity
    {
        bool mIncludiOrdiniAFornitoriCollegati;
        int mStatoRigaOrdine;
        int mStatoDocumento;
        bool mVisualizzaDettagliRiga;
        
        public StampeOrdiniClientiSituazioneOrdiniEntity()
            : base()
        {
            // These values equal the field defaults, so the setters return early and raise no
            // notifications. mVisualizzaDettagliRiga is not set here and stays false.
            IncludiOrdiniAFornitoriCollegati = false;
            StatoRigaOrdine = 0;
            StatoDocumento = 0;
        }

        /// <summary>
        /// Property che individua se includere o meno gli ordini collegati a fornitore
        /// </summary>
        [DataMember]
        public bool IncludiOrdiniAFornitoriCollegati
        {
            get { return mIncludiOrdiniAFornitoriCollegati; }
            set
            {
                if (mIncludiOrdiniAFornitoriCollegati != value)
                {
                    RaiseNotifyPropertyChanging("IncludiOrdiniAFornitoriCollegati");
                    mIncludiOrdiniAFornitoriCollegati = value;
                    RaiseNotifyPropertyChanged("IncludiOrdiniAFornitoriCollegati");
                }
            }
        }

        /// <summary>
        /// Property che individua lo stato riga ordine dei documenti da esportare
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StatoRigaOrdine")]
        public int StatoRigaOrdine
        {
            get { return mStatoRigaOrdine; }
            set
            {
                if (mStatoRigaOrdine != value)
                {
                    RaiseNotifyPropertyChanging("StatoRigaOrdine");
                    mStatoRigaOrdine = value;
                    RaiseNotifyPropertyChanged("StatoRigaOrdine");
                }
            }
        }
        /// <summary>
        /// Property che individua lo stato chiusura  dei documenti da esportare
        /// </summary>
        [DataMember]
        public int StatoDocumento
        {
            get { return mStatoDocumento; }
            set
            {
                if (mStatoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumento");
                    mStatoDocumento = value;
                    RaiseNotifyPropertyChanged("StatoDocumento");
                }
            }
        }

        /// <summary>
        /// Property che individua se mostrare o meno i dettagli sul documento
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "VisualizzaDettagliRiga")]
        public bool VisualizzaDettagliRiga
        {
            get { return mVisualizzaDettagliRiga; }
            set
            {
                if (mVisualizzaDettagliRiga != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaDettagliRiga");
                    mVisualizzaDettagliRiga = value;
                    RaiseNotifyPropertyChanged("VisualizzaDettagliRiga");
                }
            }
        }
        /// <summary>
        /// Read-only and not a DataMember, so it is computed on each read; for example,
        /// IncludiOrdiniAFornitoriCollegati set to false gives true. It raises no notification of
        /// its own, and only IncludiOrdiniAFornitoriCollegati reports the change.
        /// </summary>
        [DataParameter(Group = "Formulas", Name = "NoOrdFornCollegati")]
        public bool NoOrdFornCollegati
        {
            get { return !IncludiOrdiniAFornitoriCollegati; }
        }
        /// <summary>
        /// Uses the same setter pattern on one line, and its backing field is declared just below,
        /// which C# allows.
        /// </summary>
        [DataMember]
        public bool StampaInizioEsercizioPrecedente { get { return mStampaInizioEsercizioPrecedente; } set { if (mStampaInizioEsercizioPrecedente != value) { RaiseNotifyPropertyChanging("StampaInizioEsercizioPrecedente"); mStampaInizioEsercizioPrecedente = value; RaiseNotifyPropertyChanged("StampaInizioEsercizioPrecedente"); } } }
        bool mStampaInizioEsercizioPrecedente;
    }
}
