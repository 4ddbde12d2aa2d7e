/*
 * Holds one header row derived from AbstractTempTableItem with nine members. These are an
 * IdDocumento bound to IdSollecito, a Divisa bound to CodDivisa, ImportoScaduto and
 * ImportoSollecitato each with a VB counterpart, DataInvio, an int TipoSollecito and a
 * Descrizione. Each member is serialized under a code from TSO01 to TSO09 and carries a Column
 * attribute, and each setter raises the changing and changed hooks around the field write only
 * when the value differs. Nothing is derived: the VB amounts are stored as assigned, not computed
 * from the plain amounts.
 */
#region << Using >>

using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

#endregion

namespace Pellarex.CRM
{
    /// <summary>
    /// Classe che contiene l'intestazione dei dati riferiti ai solleciti del cliente (tabella temporanea)
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaSollecitiCruscottoCliente : AbstractTempTableItem
    {
        /// <summary>
        /// Unlike RigaScadenzeSollecitiCruscottoCliente, this IdDocumento is not an override, yet
        /// both classes bind it to the IdSollecito column.
        /// </summary>
        private int mIdDocumento;
        private string mDivisa;
        /// <summary>
        /// ImportoScaduto and ImportoSollecitato are independent. Nothing here keeps one at or
        /// below the other, so a row with ImportoScaduto 100 and ImportoSollecitato 150 is accepted
        /// unchanged.
        /// </summary>
        private decimal mImportoScaduto;
        private decimal mImportoScadutoVB;
        private decimal mImportoSollecitato;
        private decimal mImportoSollecitatoVB;
        /// <summary>
        /// DataInvio starts at DateTime.MinValue, and assigning MinValue to a fresh row raises no
        /// notification because nothing changes.
        /// </summary>
        private DateTime mDataInvio;
        /// <summary>
        /// TipoSollecito is a raw int with no range check, so zero and negatives are stored like
        /// any other value.
        /// </summary>
        private int mTipoSollecito;
        private string mDescrizione;

        #region << Properties >>

        /// <summary>
        /// Ottiene o imposta la proprietà "IdDocumento".
        /// </summary>
        [DataMember(Name = "TSO01")]
        [Column(Name = "IdSollecito")]
        public int IdDocumento
        {
            get
            {
                return this.mIdDocumento;
            }
            set
            {
                if (this.mIdDocumento != value)
                {
                    // The changing hook fires while the old id is still in place and the changed
                    // hook after the write. This gives listeners the old value first and the new
                    // value second.
                    RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "Divisa".
        /// </summary>
        [DataMember(Name = "TSO02")]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get
            {
                return this.mDivisa;
            }
            set
            {
                // Divisa is compared ordinally, so a code differing only in letter case counts as
                // a change and notifies.
                if (this.mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "ImportoScaduto".
        /// </summary>
        [DataMember(Name = "TSO03")]
        [Column(Name = "ImportoScaduto")]
        public decimal ImportoScaduto
        {
            get
            {
                return this.mImportoScaduto;
            }
            set
            {
                // Decimal != ignores scale. Setting 10.00m over 10.0m raises nothing and keeps the
                // stored 10.0m, which can alter how the amount is later formatted.
                if (this.mImportoScaduto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoScaduto");
                    this.mImportoScaduto = value;
                    RaiseNotifyPropertyChanged("ImportoScaduto");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "ImportoScadutoVB".
        /// </summary>
        [DataMember(Name = "TSO04")]
        [Column(Name = "ImportoScadutoVB")]
        public decimal ImportoScadutoVB
        {
            get
            {
                return this.mImportoScadutoVB;
            }
            set
            {
                // Each VB amount is independent of its plain counterpart, so changing
                // ImportoScaduto leaves ImportoScadutoVB as it was.
                if (this.mImportoScadutoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoScadutoVB");
                    this.mImportoScadutoVB = value;
                    RaiseNotifyPropertyChanged("ImportoScadutoVB");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "ImportoSollecitato".
        /// </summary>
        [DataMember(Name = "TSO05")]
        [Column(Name = "ImportoSollecitato")]
        public decimal ImportoSollecitato
        {
            get
            {
                return this.mImportoSollecitato;
            }
            set
            {
                if (this.mImportoSollecitato != value)
                {
                    RaiseNotifyPropertyChanging("ImportoSollecitato");
                    this.mImportoSollecitato = value;
                    RaiseNotifyPropertyChanged("ImportoSollecitato");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "ImportoSollecitatoVB".
        /// </summary>
        [DataMember(Name = "TSO06")]
        [Column(Name = "ImportoSollecitatoVB")]
        public decimal ImportoSollecitatoVB
        {
            get
            {
                return this.mImportoSollecitatoVB;
            }
            set
            {
                if (this.mImportoSollecitatoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoSollecitatoVB");
                    this.mImportoSollecitatoVB = value;
                    RaiseNotifyPropertyChanged("ImportoSollecitatoVB");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "DataInvio".
        /// </summary>
        [DataMember(Name = "TSO07")]
        [Column(Name = "DataInvio")]
        public DateTime DataInvio
        {
            get
            {
                return this.mDataInvio;
            }
            set
            {
                // DateTime != compares ticks only, so the same instant with a different Kind is
                // treated as unchanged and the old Kind is kept.
                if (this.mDataInvio != value)
                {
                    RaiseNotifyPropertyChanging("DataInvio");
                    this.mDataInvio = value;
                    RaiseNotifyPropertyChanged("DataInvio");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "TipoSollecito".
        /// </summary>
        [DataMember(Name = "TSO08")]
        [Column(Name = "TipoSollecito")]
        public int TipoSollecito
        {
            get
            {
                return this.mTipoSollecito;
            }
            set
            {
                // An int compare is exact, so every distinct TipoSollecito value triggers exactly
                // one changing/changed pair.
                if (this.mTipoSollecito != value)
                {
                    RaiseNotifyPropertyChanging("TipoSollecito");
                    this.mTipoSollecito = value;
                    RaiseNotifyPropertyChanged("TipoSollecito");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "Descrizione".
        /// </summary>
        [DataMember(Name = "TSO09")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                // Descrizione is TSO09 on the wire here, whereas the Descrizione of
                // RigaProdottiClientiCruscottoCliente uses a DataMember with no Name. The same
                // property name therefore serializes differently in the two types.
                if (this.mDescrizione != value)
                {
                    // The hook strings match the property name exactly, and a misspelling would
                    // report a property this type does not have.
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion
    }
}
