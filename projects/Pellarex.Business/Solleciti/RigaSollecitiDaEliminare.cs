/*
 * Carries one stored reminder row as a data-contract item on a temp-table base: reminder id,
 * customer id and company name, currency code, overdue and reminded amounts each with a separate
 * VB column, reminder type and description, send date and statement date. Every property maps to a
 * column of its own name and is serialized under that name. Every setter raises the changing
 * notification, assigns, then raises the changed notification, and does so only when the value
 * differs. No property reads or derives another, so any relation between an amount and its VB
 * column is up to the code that fills the row.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaSollecitiDaEliminare : AbstractTempTableItem
    {
        #region Metodi Pubblici

        [DataMember]
        [Column(Name = "IdSollecito")]
        public int IdSollecito
        {
            get { return this.mIdSollecito; }
            set
            {
                // The default of 0 stays until a different id is assigned; assigning 0 to a fresh
                // row raises no notifications.
                if (this.mIdSollecito != value)
                {
                    this.RaiseNotifyPropertyChanging("IdSollecito");
                    this.mIdSollecito = value;
                    this.RaiseNotifyPropertyChanged("IdSollecito");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // String comparison is ordinal and case-sensitive, so changing only the letter
                // case of the name counts as a change and raises notifications.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// The currency code is stored as given, with no length or format check, and null is
        /// accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string CodDivisa
        {
            get { return this.mCodDivisa; }
            set
            {
                if (this.mCodDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodDivisa");
                    this.mCodDivisa = value;
                    this.RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoScaduto")]
        public decimal ImportoScaduto
        {
            get { return this.mImportoScaduto; }
            set
            {
                // Decimal equality ignores trailing zeros, so assigning 5.00 over a stored 5.0
                // raises nothing and keeps the stored scale.
                if (this.mImportoScaduto != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoScaduto");
                    this.mImportoScaduto = value;
                    this.RaiseNotifyPropertyChanged("ImportoScaduto");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoScadutoVB")]
        public decimal ImportoScadutoVB
        {
            get { return this.mImportoScadutoVB; }
            set
            {
                if (this.mImportoScadutoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoScadutoVB");
                    this.mImportoScadutoVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoScadutoVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoSollecitato")]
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

        [DataMember]
        [Column(Name = "ImportoSollecitatoVB")]
        public decimal ImportoSollecitatoVB
        {
            get { return this.mImportoSollecitatoVB; }
            set
            {
                if (this.mImportoSollecitatoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoSollecitatoVB");
                    this.mImportoSollecitatoVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoSollecitatoVB");
                }
            }
        }

        /// <summary>
        /// Typed short, unlike the Int32 TipoSollecito of InvioMailSollecitiRiga and
        /// KeyMailModificateSolleciti. Copying from those needs an explicit cast, which cannot hold
        /// values outside the short range.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoSollecito")]
        public short TipoSollecito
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

        /// <summary>
        /// The setter treats null and an empty string as different values, so switching between
        /// them raises notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneSollecito")]
        public string DescrizioneSollecito
        {
            get { return this.mDescrizioneSollecito; }
            set
            {
                if (this.mDescrizioneSollecito != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneSollecito");
                    this.mDescrizioneSollecito = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneSollecito");
                }
            }
        }

        /// <summary>
        /// Kept separately from RagioneSociale; nothing here keeps the id and the name consistent.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Both dates default to DateTime.MinValue until set. Equality compares the full value
        /// including time of day, so a different time on the same day counts as a change.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInvio")]
        public DateTime DataInvio
        {
            get { return this.mDataInvio; }
            set
            {
                if (this.mDataInvio != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInvio");
                    this.mDataInvio = value;
                    this.RaiseNotifyPropertyChanged("DataInvio");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataEstrattoConto")]
        public DateTime DataEstrattoConto
        {
            get { return this.mDataEstrattoConto; }
            set
            {
                if (this.mDataEstrattoConto != value)
                {
                    this.RaiseNotifyPropertyChanging("DataEstrattoConto");
                    this.mDataEstrattoConto = value;
                    this.RaiseNotifyPropertyChanged("DataEstrattoConto");
                }
            }
        }

        #endregion Metodi Pubblici

        #region Variabili Membro
        /// <summary>
        /// Backing fields start at their defaults: 0 for numbers, null for strings and
        /// DateTime.MinValue for dates.
        /// </summary>
        private int mIdSollecito;
        private string mRagioneSociale;
        private string mCodDivisa;
        private decimal mImportoScaduto;
        private decimal mImportoScadutoVB;
        private decimal mImportoSollecitato;
        private decimal mImportoSollecitatoVB;
        private Int16 mTipoSollecito;
        private string mDescrizioneSollecito;
        private int mIdAnagrafica;
        private DateTime mDataInvio;
        private DateTime mDataEstrattoConto;
        #endregion Variabili Membro
    }
}
