/*
 * Groups the data of a widget entity: an observable list of RigaWidgetProgressivi rows, a
 * DataCalcolo date, the Articolo, Deposito and Magazzino codes, and a DisponibilitaArticoli
 * TempTable. Every property compares with its stored field, then raises the inherited changing
 * notification, assigns and raises the changed notification, so nothing fires when the value is
 * unchanged. The string codes carry StringLen limits that the setters do not enforce themselves.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Widgets
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProgressiviCruscottoEntity : AbstractWidgetEntity
    {
        private ObservableList<RigaWidgetProgressivi> mRigheProgressiviMagazzino;
        private DateTime mDataCalcolo;
        private string mArticolo;
        private string mDeposito;
        private string mMagazzino;
        private TempTable mDisponibilitaArticoli;


        [DataMember]
        public ObservableList<RigaWidgetProgressivi> RigheProgressiviMagazzino
        {
            get { return mRigheProgressiviMagazzino; }
            set
            {
                // The != check is on the list reference. Adding or removing rows in the same
                // ObservableList raises no notification from this property; only replacing the
                // list does, which leaves row-level changes to whatever the list itself reports.
                if (mRigheProgressiviMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheProgressiviMagazzino");
                    mRigheProgressiviMagazzino = value;
                    this.RaiseNotifyPropertyChanged("RigheProgressiviMagazzino");
                }
            }
        }

        [DataMember]
        public DateTime DataCalcolo
        {
            get { return mDataCalcolo; }
            set
            {
                // DateTime comparison ignores Kind, so a value with equal ticks but a different
                // Kind is not stored.
                if (mDataCalcolo != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCalcolo");
                    mDataCalcolo = value;
                    this.RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        [DataMember]
        [StringLen(50)]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// The declared maximum is 10 characters, the same as Magazzino, while Articolo allows 50.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        public string Magazzino
        {
            get { return mMagazzino; }
            set
            {
                if (mMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("Magazzino");
                    mMagazzino = value;
                    this.RaiseNotifyPropertyChanged("Magazzino");
                }
            }
        }

        [DataMember]
        [Column(Name = "DisponibilitaArticoli")]
        public TempTable DisponibilitaArticoli
        {
            get { return mDisponibilitaArticoli; }
            set
            {
                if (mDisponibilitaArticoli != value)
                {
                    this.RaiseNotifyPropertyChanging("DisponibilitaArticoli");
                    mDisponibilitaArticoli = value;
                    this.RaiseNotifyPropertyChanged("DisponibilitaArticoli");
                }
            }
        }
    }

}
