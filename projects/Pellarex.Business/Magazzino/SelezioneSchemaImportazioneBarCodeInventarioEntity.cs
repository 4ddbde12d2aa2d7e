/*
 * Extends the barcode import selection with inputs for inventory: a deposit code, a calculation
 * date, valuation and stock-display types, the names of the article and detail row tables, and a
 * list of discarded articles. Each property has a backing field and raises the changing and
 * changed notifications only when the new value differs. Row data are referenced by table name as
 * strings rather than held here as tables. Nothing in the class fills or checks these values.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneSchemaImportazioneBarCodeInventarioEntity : SelezioneSchemaImportazioneBarCodeEntity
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
        /// Holds only a name; the rows themselves are not held by this entity, so any code that
        /// reads the articles has to look the table up by this string.
        /// </summary>
        private string mRigheArticoliTableName;

        private string mRigheDettagliTableName;

        /// <summary>
        /// Not created by the constructor, so it stays null until a caller assigns a list; code
        /// that records discarded articles has to create the list first.
        /// </summary>
        private MessageList mArticoliScartati;

        /// <summary>
        /// Imposta i dati di partenza dell'entity.
        /// </summary>
        public SelezioneSchemaImportazioneBarCodeInventarioEntity()
        {
        }

        /// <summary>
        /// Deposito
        /// </summary>
        [DataMember, StringLen(10), Column(Name = "Deposito")]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                // String != compares contents, so assigning an equal string from a different
                // instance raises no notification. The StringLen(10) attribute is only metadata
                // here: this setter does not check length, and an 11-character code is stored as
                // given.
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
            // Defaults to DateTime.MinValue because the constructor sets nothing. DateTime
            // equality compares ticks and ignores Kind, so the same ticks with a different Kind
            // count as no change.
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
                // Plain int with no range check: it is 0 by default, and any value, including a
                // negative one, is stored.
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
        public string RigheArticoliTableName
        {
            get { return mRigheArticoliTableName; }
            set
            {
                if (mRigheArticoliTableName != value)
                {
                    RaiseNotifyPropertyChanging("RigheArticoliTableName");
                    mRigheArticoliTableName = value;
                    RaiseNotifyPropertyChanged("RigheArticoliTableName");
                }
            }
        }

        [DataMember]
        public string RigheDettagliTableName
        {
            get { return mRigheDettagliTableName; }
            set
            {
                if (mRigheDettagliTableName != value)
                {
                    RaiseNotifyPropertyChanging("RigheDettagliTableName");
                    mRigheDettagliTableName = value;
                    RaiseNotifyPropertyChanged("RigheDettagliTableName");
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
    }
}
