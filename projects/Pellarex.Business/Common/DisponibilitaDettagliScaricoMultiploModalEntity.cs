/*
 * Extends the availability modal with the quantities of a multiple manual unload: the quantity to
 * cover in main and base units, the selected and total quantities, and a formatted selected/total
 * text for display. ValoreQtaSelezionata keeps no state on the read side; it is rebuilt from
 * QtaSelezionata, QtaTotale and FormatNrDecimali on each read. The two quantity setters also
 * announce a change of ValoreQtaSelezionata, so bound views re-read it.
 */
using System.Runtime.Serialization;
using Pellarex;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Input/Output entity modale scarico manuale dettagli
    /// </summary>
    [DataContract(Namespace = "http://entity.example/entity")]
    public class DisponibilitaDettagliScaricoMultiploModalEntity : DisponibilitaDettagliModalEntity
    {
        /// <summary>
        /// Decimal fields start at 0, so before any assignment the formatted text shows 0.00 for
        /// both the selected and the total quantity.
        /// </summary>
        private decimal mQtaDaSelezionare;
        private decimal mQtaDaSelezionareBase;
        private TextItem mDescrizioneQtaSelezionata;
        private TextItem mValoreQtaSelezionata;
        private decimal mQtaSelezionata;
        private decimal mQtaTotale;

        /// <summary>
        /// [INPUT] Quantità da coprire (in UM principale)
        /// </summary>
        [DataMember]
        public decimal QtaDaSelezionare
        {
            get
            { return mQtaDaSelezionare; }
            set
            {
                if (mQtaDaSelezionare != value)
                {
                    RaiseNotifyPropertyChanging("QtaDaSelezionare");
                    mQtaDaSelezionare = value;
                    RaiseNotifyPropertyChanged("QtaDaSelezionare");
                }
            }
        }
        /// <summary>
        /// [INPUT] Qta da selezionare in UM base
        /// </summary>
        [DataMember]
        public decimal QtaDaSelezionareBase
        {
            get
            { return mQtaDaSelezionareBase; }
            set
            {
                if (mQtaDaSelezionareBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaDaSelezionareBase");
                    mQtaDaSelezionareBase = value;
                    RaiseNotifyPropertyChanged("QtaDaSelezionareBase");
                }
            }
        }
        /// <summary>
        /// Descrizione Qta Selezionata/Totale
        /// </summary>
        [DataMember]
        public TextItem DescrizioneQtaSelezionata
        {
            // Each read builds a new TextItem with a fixed caption and -1, whatever was last
            // assigned; the setter still compares and notifies against its own field.
            get
            { return new TextItem("Quantità Selezionata", -1); }
            set
            {
                if (mDescrizioneQtaSelezionata != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneQtaSelezionata");
                    mDescrizioneQtaSelezionata = value;
                    RaiseNotifyPropertyChanged("DescrizioneQtaSelezionata");
                }
            }
        }
        /// <summary>
        /// [OUTPUT] valori Qta Selezionata/Totale
        /// </summary>
        [DataMember]
        public TextItem ValoreQtaSelezionata
        {
            // Uses FormatNrDecimali as a composite format when it is not null, empty or blank,
            // else {0:0.00}, applying the same format to both numbers and joining them with a
            // slash. With no format, QtaSelezionata 3.5 and QtaTotale 10 give 3.50/10.00 under a
            // culture using a dot separator. A custom format must contain a {0} item for the
            // number to appear, and malformed braces make string.Format throw FormatException.
            get
            { return new TextItem(string.Format(string.IsNullOrWhiteSpace(FormatNrDecimali) ? "{0:0.00}" : FormatNrDecimali, this.QtaSelezionata) + "/" + string.Format(string.IsNullOrWhiteSpace(FormatNrDecimali) ? "{0:0.00}" : FormatNrDecimali, this.QtaTotale), -1); }
            set
            {
                if (mValoreQtaSelezionata != value)
                {
                    RaiseNotifyPropertyChanging("ValoreQtaSelezionata");
                    mValoreQtaSelezionata = value;
                    RaiseNotifyPropertyChanged("ValoreQtaSelezionata");
                }
            }
        }
        /// <summary>
        /// Qta Selezionata
        /// </summary>
        [DataMember]
        public decimal QtaSelezionata
        {
            get
            { return mQtaSelezionata; }
            set
            {
                if (mQtaSelezionata != value)
                {
                    RaiseNotifyPropertyChanging("QtaSelezionata");
                    mQtaSelezionata = value;
                    RaiseNotifyPropertyChanged("QtaSelezionata");
                    // Raised after this property's own changed event because the displayed text is
                    // computed from this value; no changing event is raised for
                    // ValoreQtaSelezionata.
                    RaiseNotifyPropertyChanged("ValoreQtaSelezionata");
                }
            }
        }
        /// <summary>
        /// Qta Totale riigaDettagli selezionata 
        /// </summary>
        [DataMember]
        public decimal QtaTotale
        {
            get
            { return mQtaTotale; }
            set
            {
                if (mQtaTotale != value)
                {
                    RaiseNotifyPropertyChanging("QtaTotale");
                    mQtaTotale = value;
                    RaiseNotifyPropertyChanged("QtaTotale");
                    // As with QtaSelezionata, a new total also signals the selected/total text, so
                    // its display is rebuilt.
                    RaiseNotifyPropertyChanged("ValoreQtaSelezionata");
                }
            }
        }
        /// <summary>
        /// Changing the format raises no event, so text already bound to ValoreQtaSelezionata is
        /// refreshed only at a later quantity change notification.
        /// </summary>
        [DataMember]
        public string FormatNrDecimali { get; set; }
        /// <summary>
        /// Plain serialized value; setting it raises no change notification.
        /// </summary>
        [DataMember]
        public short NrCoordinateCarico { get; set; }
    }
}
