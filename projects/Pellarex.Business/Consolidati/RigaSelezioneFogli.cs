/*
 * A temporary-table row describing one sheet in a selection. It carries the sheet name in two
 * forms, the file name, a period, a company and a currency (each as a code plus a description),
 * and a boolean flag. Every property is serialized and column-mapped. Every setter compares the
 * new value with the stored one, and only when they differ raises a changing notification, stores
 * the value, then raises a changed notification. Code properties map to Cod-prefixed columns, so
 * Periodo is read from CodPeriodo rather than from Periodo.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class RigaSelezioneFogli : AbstractTempTableItem
    {
        /// <summary>
        /// NomeFoglioFile and NomeFoglio are separate columns. The row stores both as given and
        /// derives neither from the other or from NomeFile.
        /// </summary>
        private string mNomeFoglioFile;
        [DataMember]
        [Column(Name = "NomeFoglioFile")]

        public string NomeFoglioFile
        {
            get { return this.mNomeFoglioFile; }
            set
            {
                // The comparison is ordinal string equality. Assigning "Foglio1" when "Foglio1" is
                // already stored raises no notifications, while "foglio1" counts as a change
                // because the comparison is case-sensitive.
                if (this.mNomeFoglioFile != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFoglioFile");
                    this.mNomeFoglioFile = value;
                    this.RaiseNotifyPropertyChanged("NomeFoglioFile");
                }
            }
        }

        private string mNomeFoglio;
        [DataMember]
        [Column(Name = "NomeFoglio")]

        public string NomeFoglio
        {
            get { return this.mNomeFoglio; }
            set
            {
                if (this.mNomeFoglio != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFoglio");
                    this.mNomeFoglio = value;
                    this.RaiseNotifyPropertyChanged("NomeFoglio");
                }
            }
        }

        /// <summary>
        /// NomeFile maps to the NomeFile column, the same column name RigaSelezioneFiles uses, so
        /// both row types carry the file name under one key.
        /// </summary>
        private string mNomeFile;
        [DataMember]
        [Column(Name = "NomeFile")]
        public string NomeFile
        {
            get { return this.mNomeFile; }
            set
            {
                if (this.mNomeFile != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFile");
                    this.mNomeFile = value;
                    this.RaiseNotifyPropertyChanged("NomeFile");
                }
            }
        }

        /// <summary>
        /// Periodo holds the period code in the CodPeriodo column, and DescrizionePeriodo holds its
        /// text separately. Nothing in this class keeps the two in step.
        /// </summary>
        private string mPeriodo;
        [DataMember]
        [Column(Name = "CodPeriodo")]
        public string Periodo
        {
            get { return this.mPeriodo; }
            set
            {
                if (this.mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        private string mDescrizionePeriodo;
        [DataMember]
        [Column(Name = "DescrizionePeriodo")]
        public string DescrizionePeriodo
        {
            get { return this.mDescrizionePeriodo; }
            set
            {
                if (this.mDescrizionePeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizionePeriodo");
                    this.mDescrizionePeriodo = value;
                    this.RaiseNotifyPropertyChanged("DescrizionePeriodo");
                }
            }
        }

        /// <summary>
        /// Azienda maps to CodAzienda and pairs with DescrizioneAzienda, following the same
        /// code-plus-description pattern as the period.
        /// </summary>
        private string mAzienda;
        [DataMember]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get { return this.mAzienda; }
            set
            {
                if (this.mAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        private string mDescrizioneAzienda;
        [DataMember]
        [Column(Name = "DescrizioneAzienda")]
        public string DescrizioneAzienda
        {
            get { return this.mDescrizioneAzienda; }
            set
            {
                if (this.mDescrizioneAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneAzienda");
                    this.mDescrizioneAzienda = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneAzienda");
                }
            }
        }

        /// <summary>
        /// Divisa maps to CodDivisa, the same column name ImportazioneBilanciEntity uses for its
        /// own Divisa property.
        /// </summary>
        private string mDivisa;
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get { return this.mDivisa; }
            set
            {
                if (this.mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        private string mDescrizioneDivisa;
        [DataMember]
        [Column(Name = "DescrizioneDivisa")]
        public string DescrizioneDivisa
        {
            get { return this.mDescrizioneDivisa; }
            set
            {
                if (this.mDescrizioneDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneDivisa");
                    this.mDescrizioneDivisa = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneDivisa");
                }
            }
        }

        /// <summary>
        /// NotaIntegrativa is the row's only bool and defaults to false. Assigning false to a new
        /// row raises no notification, because the value does not change.
        /// </summary>
        private bool mNotaIntegrativa;
        [DataMember]
        [Column(Name = "NotaIntegrativa")]
        public bool NotaIntegrativa
        {
            get { return this.mNotaIntegrativa; }
            set
            {
                if (this.mNotaIntegrativa != value)
                {
                    this.RaiseNotifyPropertyChanging("NotaIntegrativa");
                    this.mNotaIntegrativa = value;
                    this.RaiseNotifyPropertyChanged("NotaIntegrativa");
                }
            }
        }
    }
}
