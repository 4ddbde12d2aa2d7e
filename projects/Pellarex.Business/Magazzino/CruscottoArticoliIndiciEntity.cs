/*
 * Holds the figures for an article dashboard as nine label/value pairs of TextItem properties. The
 * quantities are: committed to customer, production and subcontractor; committed at subcontractor
 * and at production; ordered from supplier, production and subcontractor; and saleable. Every
 * property has its own private field, and every setter follows the same path: compare with !=, and
 * only when the values differ, raise the changing notification, store the value, then raise the
 * changed notification with the property's name. No value is computed from another, so the
 * properties can be set in any order, and validation adds nothing.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// The namespace becomes part of the data contract names, so both sides that exchange this
    /// entity must use the same string; changing it stops serialized data from matching.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoArticoliIndiciEntity : AbstractModalEntity
    {
        /// <summary>
        /// Etichetta quantità impegnata cliente
        /// </summary>
        private TextItem mQtaImpegnatoClienteLabel;

        /// <summary>
        /// Quantità impegnata cliente
        /// </summary>
        private TextItem mQtaImpegnatoCliente;

        /// <summary>
        /// Etichetta quantità impegnata a produzione
        /// </summary>
        private TextItem mQtaImpegnatoProduzioneLabel;

        /// <summary>
        /// Quantità impegnata a produzione
        /// </summary>
        private TextItem mQtaImpegnatoProduzione;

        /// <summary>
        /// Etichetta quantità impegnata terzista
        /// </summary>
        private TextItem mQtaImpegnatoTerzistaLabel;

        /// <summary>
        /// Quantità impegnata terzista
        /// </summary>
        private TextItem mQtaImpegnatoTerzista;

        /// <summary>
        /// Etichetta quantità ordinata fornitore
        /// </summary>
        private TextItem mQtaOrdinatoFornitoreLabel;

        /// <summary>
        /// Quantità ordinata fornitore
        /// </summary>
        private TextItem mQtaOrdinatoFornitore;

        /// <summary>
        /// Etichetta quantità ordinata a produzione
        /// </summary>
        private TextItem mQtaOrdinatoProduzioneLabel;

        /// <summary>
        /// Quantià ordinata a produzione
        /// </summary>
        private TextItem mQtaOrdinatoProduzione;

        /// <summary>
        /// Etichetta quantità ordinata terzista
        /// </summary>
        private TextItem mQtaOrdinatoTerzistaLabel;

        /// <summary>
        /// Quantità ordinata terzista
        /// </summary>
        private TextItem mQtaOrdinatoTerzista;

        /// <summary>
        /// Etichetta quantità impegnato presso terzista
        /// </summary>
        private TextItem mQtaImpegnatoPressoTerzistaLabel;

        /// <summary>
        /// Quantità impegnato presso terzista
        /// </summary>
        private TextItem mQtaImpegnatoPressoTerzista;

        /// <summary>
        /// Etichetta quantità impegnato presso produzione
        /// </summary>
        private TextItem mQtaImpegnatoPressoProduzioneLabel;

        /// <summary>
        /// Quantità impegnato presso produzione
        /// </summary>
        private TextItem mQtaImpegnatoPressoProduzione;

        /// <summary>
        /// Etichetta quantità vendibile
        /// </summary>
        private TextItem mQtaVendibileLabel;

        /// <summary>
        /// Quantità vendibile
        /// </summary>
        private TextItem mQtaVendibile;

        /// <summary>
        /// Left empty, so the message list comes back unchanged for any state of the entity,
        /// including when all eighteen properties are still null.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Etichetta quantità impegnata cliente
        /// </summary>
        [DataMember]
        public TextItem QtaImpegnatoClienteLabel
        {
            // Returns the field as stored; nothing initialises it, so it reads null until a caller
            // assigns a TextItem.
            get { return mQtaImpegnatoClienteLabel; }
            set
            {
                // When the != test finds the new value equal, as when the same instance is
                // assigned again, the setter returns without raising either notification, so
                // repeated assignments and handlers that set the property back fire no events.
                if (mQtaImpegnatoClienteLabel != value)
                {
                    // Raised before the field changes, so a handler reading the property at this
                    // point still gets the old TextItem; if a handler throws here, the assignment
                    // below is skipped and the old value stays.
                    RaiseNotifyPropertyChanging("QtaImpegnatoClienteLabel");
                    mQtaImpegnatoClienteLabel = value;
                    // Raised after the store, so handlers reading the property now see the new
                    // value; an exception thrown here leaves the field already updated.
                    RaiseNotifyPropertyChanged("QtaImpegnatoClienteLabel");
                }
            }
        }
        /// <summary>
        /// Quantità impegnata cliente
        /// </summary>
        [DataMember]
        public TextItem QtaImpegnatoCliente
        {
            // The value is kept in a field separate from its label; setting one neither changes
            // nor notifies the other, so a caller refreshing a pair has to assign both.
            get { return mQtaImpegnatoCliente; }
            set
            {
                if (mQtaImpegnatoCliente != value)
                {
                    // The notification carries the property name as a string literal; renaming the
                    // property without updating the literal would leave listeners of the new name
                    // without events.
                    RaiseNotifyPropertyChanging("QtaImpegnatoCliente");
                    mQtaImpegnatoCliente = value;
                    RaiseNotifyPropertyChanged("QtaImpegnatoCliente");
                }
            }
        }
        /// <summary>
        /// Etichetta quantità impegnata a produzione
        /// </summary>
        [DataMember]
        public TextItem QtaImpegnatoProduzioneLabel
        {
            // Like every property here, returns the stored reference itself, so changes made to
            // the returned TextItem's own members do not pass through this setter and raise no
            // notification from this class.
            get { return mQtaImpegnatoProduzioneLabel; }
            set
            {
                if (mQtaImpegnatoProduzioneLabel != value)
                {
                    RaiseNotifyPropertyChanging("QtaImpegnatoProduzioneLabel");
                    mQtaImpegnatoProduzioneLabel = value;
                    RaiseNotifyPropertyChanged("QtaImpegnatoProduzioneLabel");
                }
            }
        }
        /// <summary>
        /// Quantità impegnata a produzione
        /// </summary>
        [DataMember]
        public TextItem QtaImpegnatoProduzione
        {
            get { return mQtaImpegnatoProduzione; }
            set
            {
                // Assigning null over a stored item counts as a change: both notifications are
                // raised and the getter then returns null.
                if (mQtaImpegnatoProduzione != value)
                {
                    RaiseNotifyPropertyChanging("QtaImpegnatoProduzione");
                    mQtaImpegnatoProduzione = value;
                    RaiseNotifyPropertyChanged("QtaImpegnatoProduzione");
                }
            }
        }
        /// <summary>
        /// Etichetta quantità impegnata terzista
        /// </summary>
        [DataMember]
        public TextItem QtaImpegnatoTerzistaLabel
        {
            // The getter has no fallback: if only the value half of this pair is set, the label
            // stays null.
            get { return mQtaImpegnatoTerzistaLabel; }
            set
            {
                if (mQtaImpegnatoTerzistaLabel != value)
                {
                    RaiseNotifyPropertyChanging("QtaImpegnatoTerzistaLabel");
                    mQtaImpegnatoTerzistaLabel = value;
                    RaiseNotifyPropertyChanged("QtaImpegnatoTerzistaLabel");
                }
            }
        }
        /// <summary>
        /// Quantità impegnata terzista
        /// </summary>
        [DataMember]
        public TextItem QtaImpegnatoTerzista
        {
            get { return mQtaImpegnatoTerzista; }
            set
            {
                // No check ties this committed subcontractor figure to the ordered subcontractor
                // figure; each is stored exactly as the caller supplies it.
                if (mQtaImpegnatoTerzista != value)
                {
                    RaiseNotifyPropertyChanging("QtaImpegnatoTerzista");
                    mQtaImpegnatoTerzista = value;
                    RaiseNotifyPropertyChanged("QtaImpegnatoTerzista");
                }
            }
        }
        /// <summary>
        /// Etichetta quantità ordinata fornitore
        /// </summary>
        [DataMember]
        public TextItem QtaOrdinatoFornitoreLabel
        {
            get { return mQtaOrdinatoFornitoreLabel; }
            set
            {
                if (mQtaOrdinatoFornitoreLabel != value)
                {
                    RaiseNotifyPropertyChanging("QtaOrdinatoFornitoreLabel");
                    mQtaOrdinatoFornitoreLabel = value;
                    RaiseNotifyPropertyChanged("QtaOrdinatoFornitoreLabel");
                }
            }
        }
        /// <summary>
        /// Quantità ordinata fornitore
        /// </summary>
        [DataMember]
        public TextItem QtaOrdinatoFornitore
        {
            get { return mQtaOrdinatoFornitore; }
            set
            {
                // Example of the guard: assigning item A twice raises events only on the first
                // call, and assigning item B afterwards raises them again.
                if (mQtaOrdinatoFornitore != value)
                {
                    RaiseNotifyPropertyChanging("QtaOrdinatoFornitore");
                    mQtaOrdinatoFornitore = value;
                    RaiseNotifyPropertyChanged("QtaOrdinatoFornitore");
                }
            }
        }
        /// <summary>
        /// Etichetta quantità ordinata a produzione
        /// </summary>
        [DataMember]
        public TextItem QtaOrdinatoProduzioneLabel
        {
            get { return mQtaOrdinatoProduzioneLabel; }
            set
            {
                if (mQtaOrdinatoProduzioneLabel != value)
                {
                    RaiseNotifyPropertyChanging("QtaOrdinatoProduzioneLabel");
                    mQtaOrdinatoProduzioneLabel = value;
                    RaiseNotifyPropertyChanged("QtaOrdinatoProduzioneLabel");
                }
            }
        }
        /// <summary>
        /// Quantià ordinata a produzione
        /// </summary>
        [DataMember]
        public TextItem QtaOrdinatoProduzione
        {
            get { return mQtaOrdinatoProduzione; }
            set
            {
                if (mQtaOrdinatoProduzione != value)
                {
                    RaiseNotifyPropertyChanging("QtaOrdinatoProduzione");
                    mQtaOrdinatoProduzione = value;
                    RaiseNotifyPropertyChanged("QtaOrdinatoProduzione");
                }
            }
        }
        /// <summary>
        /// Etichetta quantità ordinata terzista
        /// </summary>
        [DataMember]
        public TextItem QtaOrdinatoTerzistaLabel
        {
            // As with every label here, there is no default text; it stays null until a caller
            // sets it.
            get { return mQtaOrdinatoTerzistaLabel; }
            set
            {
                if (mQtaOrdinatoTerzistaLabel != value)
                {
                    RaiseNotifyPropertyChanging("QtaOrdinatoTerzistaLabel");
                    mQtaOrdinatoTerzistaLabel = value;
                    RaiseNotifyPropertyChanged("QtaOrdinatoTerzistaLabel");
                }
            }
        }
        /// <summary>
        /// Quantità ordinata terzista
        /// </summary>
        [DataMember]
        public TextItem QtaOrdinatoTerzista
        {
            get { return mQtaOrdinatoTerzista; }
            set
            {
                if (mQtaOrdinatoTerzista != value)
                {
                    RaiseNotifyPropertyChanging("QtaOrdinatoTerzista");
                    mQtaOrdinatoTerzista = value;
                    RaiseNotifyPropertyChanged("QtaOrdinatoTerzista");
                }
            }
        }
        /// <summary>
        /// Etichetta quantità impegnato presso terzista
        /// </summary>
        [DataMember]
        public TextItem QtaImpegnatoPressoTerzistaLabel
        {
            get { return mQtaImpegnatoPressoTerzistaLabel; }
            set
            {
                if (mQtaImpegnatoPressoTerzistaLabel != value)
                {
                    RaiseNotifyPropertyChanging("QtaImpegnatoPressoTerzistaLabel");
                    mQtaImpegnatoPressoTerzistaLabel = value;
                    RaiseNotifyPropertyChanged("QtaImpegnatoPressoTerzistaLabel");
                }
            }
        }
        /// <summary>
        /// Quantità impegnato presso terzista
        /// </summary>
        [DataMember]
        public TextItem QtaImpegnatoPressoTerzista
        {
            get { return mQtaImpegnatoPressoTerzista; }
            set
            {
                // Compared only against its own field, not against the label of the same pair, so
                // one TextItem can be assigned as both label and value and each setter notifies
                // independently.
                if (mQtaImpegnatoPressoTerzista != value)
                {
                    RaiseNotifyPropertyChanging("QtaImpegnatoPressoTerzista");
                    mQtaImpegnatoPressoTerzista = value;
                    RaiseNotifyPropertyChanged("QtaImpegnatoPressoTerzista");
                }
            }
        }
        /// <summary>
        /// Etichetta quantità impegnato presso produzione
        /// </summary>
        [DataMember]
        public TextItem QtaImpegnatoPressoProduzioneLabel
        {
            get { return mQtaImpegnatoPressoProduzioneLabel; }
            set
            {
                if (mQtaImpegnatoPressoProduzioneLabel != value)
                {
                    RaiseNotifyPropertyChanging("QtaImpegnatoPressoProduzioneLabel");
                    mQtaImpegnatoPressoProduzioneLabel = value;
                    RaiseNotifyPropertyChanged("QtaImpegnatoPressoProduzioneLabel");
                }
            }
        }
        /// <summary>
        /// Quantità impegnato presso produzione
        /// </summary>
        [DataMember]
        public TextItem QtaImpegnatoPressoProduzione
        {
            get { return mQtaImpegnatoPressoProduzione; }
            set
            {
                // The setters never validate the incoming item, so null or any TextItem is
                // accepted.
                if (mQtaImpegnatoPressoProduzione != value)
                {
                    RaiseNotifyPropertyChanging("QtaImpegnatoPressoProduzione");
                    mQtaImpegnatoPressoProduzione = value;
                    RaiseNotifyPropertyChanged("QtaImpegnatoPressoProduzione");
                }
            }
        }
        /// <summary>
        /// Etichetta quantità vendibile
        /// </summary>
        [DataMember]
        public TextItem QtaVendibileLabel
        {
            get { return mQtaVendibileLabel; }
            set
            {
                if (mQtaVendibileLabel != value)
                {
                    RaiseNotifyPropertyChanging("QtaVendibileLabel");
                    mQtaVendibileLabel = value;
                    RaiseNotifyPropertyChanged("QtaVendibileLabel");
                }
            }
        }
        /// <summary>
        /// Quantità vendibile
        /// </summary>
        [DataMember]
        public TextItem QtaVendibile
        {
            // Not derived from the committed or ordered quantities in this class; it returns only
            // what was last assigned to it.
            get { return mQtaVendibile; }
            set
            {
                if (mQtaVendibile != value)
                {
                    RaiseNotifyPropertyChanging("QtaVendibile");
                    mQtaVendibile = value;
                    RaiseNotifyPropertyChanged("QtaVendibile");
                }
            }
        }
    }
}
