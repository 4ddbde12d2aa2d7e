/*
 * Holds one row of a reminder mailing on top of the inherited mail row: overdue amount, reminded
 * amount, description, statement date and reminder type. Each of these maps to a column of the
 * same name and is exposed as a data member. Every setter first compares against the stored value.
 * Only on a change does it raise the changing notification, store the value, then raise the
 * changed notification, so assigning the same value is silent.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class InvioMailSollecitiRiga : InvioMailRiga
    {
        #region Costruttori
        /// <summary>
        /// Leaves every field at its default: amounts 0, Descrizione null, DataEstrattoConto
        /// DateTime.MinValue and TipoSollecito 0.
        /// </summary>
        public InvioMailSollecitiRiga()
        {
        }
        #endregion

        #region Metodi Pubblici

        [DataMember, Column(Name = "ImportoScaduto")]
        public decimal ImportoScaduto
        {
            get { return this.mImportoScaduto; }
            set
            {
                // Decimal equality ignores scale, so assigning 10.00 over a stored 10.0 counts as
                // no change, and the stored 10.0 keeps its original scale.
                if (this.mImportoScaduto != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoScaduto");
                    this.mImportoScaduto = value;
                    this.RaiseNotifyPropertyChanged("ImportoScaduto");
                }
            }
        }

        [DataMember, Column(Name = "ImportoSollecitato")]
        public decimal ImportoSollecitato
        {
            get { return this.mImportoSollecitato; }
            set
            {
                if (this.mImportoSollecitato != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoSollecitato");
                    this.mImportoSollecitato = value;
                    this.RaiseNotifyPropertyChanged("ImportoSollecitato");
                }
            }
        }

        [DataMember, Column(Name = "Descrizione")]
        public String Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember, Column(Name = "DataEstrattoConto")]
        public DateTime DataEstrattoConto
        {
            get { return this.mDataEstrattoConto; }
            set
            {
                // Equality compares the full DateTime value, time of day included, so the same
                // date with a different time still raises notifications.
                if (this.mDataEstrattoConto != value)
                {
                    this.RaiseNotifyPropertyChanging("DataEstrattoConto");
                    this.mDataEstrattoConto = value;
                    this.RaiseNotifyPropertyChanged("DataEstrattoConto");
                }
            }
        }

        /// <summary>
        /// Declared as Int32 here, while RigaSollecitiDaEliminare stores the same-named column as a
        /// short.
        /// </summary>
        [DataMember, Column(Name = "TipoSollecito")]
        public Int32 TipoSollecito
        {
            get { return this.mTipoSollecito; }
            set
            {
                if (this.mTipoSollecito != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSollecito");
                    this.mTipoSollecito = value;
                    this.RaiseNotifyPropertyChanged("TipoSollecito");
                }
            }
        }
        #endregion Metodi Pubblici

        #region Variabili Membro
        private decimal mImportoScaduto;
        private decimal mImportoSollecitato;
        private String mDescrizione;
        private DateTime mDataEstrattoConto;
        private Int32 mTipoSollecito;
        #endregion Variabili Membro
    }
}
