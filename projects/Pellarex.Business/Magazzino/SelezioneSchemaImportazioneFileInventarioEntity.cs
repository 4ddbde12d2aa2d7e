/*
 * Extends the file import selection with the same inventory inputs as the barcode variant
 * (deposit, calculation date, valuation and stock-display types). Here the article rows are held
 * directly as a TempTable1N, alongside a list of discarded articles and a flag that marks the
 * on-screen list as empty. The notifying properties raise changing and then changed only when the
 * new value differs. ElencoVuoto is a plain auto-property that raises nothing, and nothing here
 * keeps it in step with the row table.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneSchemaImportazioneFileInventarioEntity : SelezioneSchemaImportazioneFileEntity
    {
        /// <summary>
        /// Deposito
        /// </summary>
        private string mDeposito;

        /// <summary>
        /// Data di calcolo.
        /// </summary>
        private DateTime mDataCalcolo;

        /// <summary>
        /// Che tipo di valorizzazione viene usata.
        /// </summary>
        private int mTipoValorizzazione;

        /// <summary>
        /// Che tipo di visualizzazione
        /// </summary>
        private int mTipoVisualizzazioneGiacenza;

        /// <summary>
        /// Holds the table object itself: assigning a different table notifies listeners, but rows
        /// added to or removed from the same table never pass through this setter.
        /// </summary>
        private TempTable1N mRigheArticoli;

        /// <summary>
        /// Null until a caller assigns a list, because the constructor leaves it unset.
        /// </summary>
        private MessageList mArticoliScartati;

        /// <summary>
        /// Imposta i dati di partenza dell'entity.
        /// </summary>
        public SelezioneSchemaImportazioneFileInventarioEntity()
        {
        }

        /// <summary>
        /// Deposito
        /// </summary>
        [DataMember, StringLen(10),Column(Name = "Deposito")]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                // Compares string contents, so re-assigning the same code is silent; the length
                // attribute is not enforced by this setter.
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Data di calcolo.
        /// </summary>
        [DataMember, Column(Name = "DataCalcolo")]
        public DateTime DataCalcolo
        {
            get { return mDataCalcolo; }
            set
            {
                if (mDataCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("DataCalcolo");
                    mDataCalcolo = value;
                    RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        /// <summary>
        /// Che tipo di valorizzazione viene usata.
        /// </summary>
        [DataMember, Column(Name = "TipoValorizzazione")]
        public int TipoValorizzazione
        {
            get { return mTipoValorizzazione; }
            set
            {
                // Any int is stored, with no range check; 0 until set.
                if (mTipoValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazione");
                    mTipoValorizzazione = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazione");
                }
            }
        }

        /// <summary>
        /// Che tipo di visualizzazione
        /// </summary>
        [DataMember, Column(Name = "TipoVisualizzazioneGiacenza")]
        public int TipoVisualizzazioneGiacenza
        {
            get { return mTipoVisualizzazioneGiacenza; }
            set
            {
                if (mTipoVisualizzazioneGiacenza != value)
                {
                    RaiseNotifyPropertyChanging("TipoVisualizzazioneGiacenza");
                    mTipoVisualizzazioneGiacenza = value;
                    RaiseNotifyPropertyChanged("TipoVisualizzazioneGiacenza");
                }
            }
        }

        [DataMember]
        public TempTable1N RigheArticoli
        {
            get { return mRigheArticoli; }
            set
            {
                // The check is by reference unless TempTable1N defines its own !=, so assigning
                // the same table instance again raises no notification.
                if (mRigheArticoli != value)
                {
                    RaiseNotifyPropertyChanging("RigheArticoli");
                    mRigheArticoli = value;
                    RaiseNotifyPropertyChanged("RigheArticoli");
                }
            }
        }

        /// <summary>
        /// Lista degli articoli scartati durante l'importazione.
        /// </summary>
        [DataMember]
        public MessageList ArticoliScartati
        {
            get { return mArticoliScartati; }
            set
            {
                if (mArticoliScartati != value)
                {
                    RaiseNotifyPropertyChanging("ArticoliScartati");
                    mArticoliScartati = value;
                    RaiseNotifyPropertyChanged("ArticoliScartati");
                }
            }
        }

        /// <summary>
        /// Indica che l'elenco a video è vuoto
        /// </summary>
        [DataMember]
        public bool ElencoVuoto { get; set; }
    }
}
