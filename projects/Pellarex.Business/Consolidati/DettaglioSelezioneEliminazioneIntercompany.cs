/*
 * Holds one row of intercompany-elimination detail used during selection: a company, its
 * counterpart, a counterpart description and four decimal amounts, Attivita, Passivita, Costi and
 * Ricavi. Each property writes its backing field only when the new value differs. It raises a
 * changing notification before the write and a changed notification after it. DataMember puts
 * every property into data-contract serialization, and each Column attribute gives the column it
 * maps to.
 */
namespace Pellarex.Consolidati
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// Classe che rappresenta la tabella temporanea dati di dettaglio di eliminazione intercompany in fase di selezione
    /// </summary>
    [DataContract]
    public class DettaglioSelezioneEliminazioneIntercompany : AbstractTempTableItem
    {
        /// <summary>
        /// Company code, mapped to column CodAzienda. Null until assigned, and setting null again
        /// raises nothing.
        /// </summary>
        string mAzienda;
        /// <summary>
        /// Azienda
        /// </summary>
        [DataMember]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get => this.mAzienda;
            set
            {
                // Ordinal, case-sensitive comparison: a value differing only in letter case counts
                // as a change and notifies.
                if (this.mAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }
        /// <summary>
        /// Counterpart company code, mapped to column CodAziendaControparte.
        /// </summary>
        string mAziendaControparte;
        /// <summary>
        /// Azienda controparte
        /// </summary>
        [DataMember]
        [Column(Name = "CodAziendaControparte")]
        public string AziendaControparte
        {
            get => this.mAziendaControparte;
            set
            {
                if (this.mAziendaControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("AziendaControparte");
                    this.mAziendaControparte = value;
                    this.RaiseNotifyPropertyChanged("AziendaControparte");
                }
            }
        }
        /// <summary>
        /// The field and the column refer to the counterpart's description, but the property is
        /// named DescrizioneAzienda. Mappings that go by column must use
        /// DescrizioneAziendaControparte.
        /// </summary>
        string mDescrizioneAziendaControparte;
        /// <summary>
        /// Descrizione azienda controparte
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneAziendaControparte")]
        public string DescrizioneAzienda
        {
            get => this.mDescrizioneAziendaControparte;
            set
            {
                if (this.mDescrizioneAziendaControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneAziendaControparte");
                    this.mDescrizioneAziendaControparte = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneAziendaControparte");
                }
            }
        }
        /// <summary>
        /// The four amounts start at 0. Nothing in this class relates them to each other or
        /// constrains their sign.
        /// </summary>
        decimal mAttivita;
        /// <summary>
        /// Attività
        /// </summary>
        [DataMember]
        [Column(Name = "Attivita")]
        public decimal Attivita
        {
            get => this.mAttivita;
            set
            {
                // Decimal equality ignores scale: with 5.0 stored, assigning 5.00 is no change, so
                // the stored scale stays 5.0.
                if (this.mAttivita != value)
                {
                    // Runs before the write, so a handler reading Attivita still gets the previous
                    // amount.
                    this.RaiseNotifyPropertyChanging("Attivita");
                    this.mAttivita = value;
                    // Runs after the write, so handlers read the new amount.
                    this.RaiseNotifyPropertyChanged("Attivita");
                }
            }
        }
        decimal mPassivita;
        /// <summary>
        /// Passività
        /// </summary>
        [DataMember]
        [Column(Name = "Passivita")]
        public decimal Passivita
        {
            get => this.mPassivita;
            set
            {
                if (this.mPassivita != value)
                {
                    this.RaiseNotifyPropertyChanging("Passivita");
                    this.mPassivita = value;
                    this.RaiseNotifyPropertyChanged("Passivita");
                }
            }
        }
        decimal mCosti;
        /// <summary>
        /// Costi
        /// </summary>
        [DataMember]
        [Column(Name = "Costi")]
        public decimal Costi
        {
            get => this.mCosti;
            set
            {
                if (this.mCosti != value)
                {
                    this.RaiseNotifyPropertyChanging("Costi");
                    this.mCosti = value;
                    this.RaiseNotifyPropertyChanged("Costi");
                }
            }
        }
        /// <summary>
        /// Ricavi, mapped to column Ricavi, with the same setter rules as Costi.
        /// </summary>
        decimal mRicavi;
        /// <summary>
        /// Ricavi
        /// </summary>
        [DataMember]
        [Column(Name = "Ricavi")]
        public decimal Ricavi
        {
            get => this.mRicavi;
            set
            {
                if (this.mRicavi != value)
                {
                    this.RaiseNotifyPropertyChanging("Ricavi");
                    this.mRicavi = value;
                    this.RaiseNotifyPropertyChanged("Ricavi");
                }
            }
        }
    }
}
