/*
 * Holds one machine record: a code, description, work centre, theoretical hours, setup and
 * processing times and costs, and two pairs of analytic account codes, the second pair with Ricavo
 * in their names. Each mapped property has a backing field and a setter that raises the changing
 * and changed notifications only when the new value differs, so reassigning the same value is
 * silent. OnIsValid is empty, so the only constraint declared in the class is the Required
 * attribute on Descrizione. AbilitaDataFineValidita stands apart as a serialized auto-property
 * with no column and no notifications.
 */
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// No constructor is declared, so the numbers start at zero and the codes at null until they
    /// are assigned.
    /// </summary>
    [DataContract(Namespace = "http://www.entity-vendor.example/entity")]
    public class MacchinariEntity : AbstractCardEntity
    {

        #region Member Fields
        private string mCodiceMacchina;
        private string mDescrizione;
        private string mCentroLavoro;
        /// <summary>
        /// These fields are int, so they hold whole units only and cannot store a fractional value.
        /// </summary>
        private int mOreLavorazioneTeoriche;
        private int mTempoAttrezzaggio;
        private int mTempoLavorazione;
        /// <summary>
        /// Costs are decimal and are kept separate from the int times; nothing in this class
        /// combines a time with a cost.
        /// </summary>
        private decimal mCostoAttrezzaggio;
        private decimal mCostoLavorazione;
        /// <summary>
        /// The two default analytic accounts map to CodContoANAComDefault and
        /// CodContoANACdcDefault; the pair below mirrors them with columns ending in Ricavo.
        /// </summary>
        private string mContoAnaliticoCommessa;
        private string mContoAnaliticoCdc;

        private string mContoAnaliticoCommessaRicavo;
        private string mContoAnaliticoCdcRicavo;

        #endregion
        #region Validation
        /// <summary>
        /// This override is empty, so any mix of times, costs and account codes passes this class's
        /// own check, including negative numbers.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        #endregion
        #region Member Properties

        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;Codice Macchinario</B> relativo 
        /// alla &lt;Tabella&gt;Macchinari</b>
        /// </summary>
        [DataMember]
        [Column(Name = "CodMacchina")]
        public string CodiceMacchina
        {
            get
            {
                return mCodiceMacchina;
            }
            set
            {
                // String setters compare contents, so assigning an equal code raises nothing,
                // while null and empty count as different.
                if (mCodiceMacchina != value)
                {
                    RaiseNotifyPropertyChanging("CodiceMacchina");
                    mCodiceMacchina = value;
                    RaiseNotifyPropertyChanged("CodiceMacchina");
                }
            }

        }

        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;Descrizione</B> relativo 
        /// alla &lt;Tabella&gt;Macchinari</b>
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }

        }
        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;CentroLavoro</B> relativo 
        /// alla &lt;Tabella&gt;Macchinari</b>
        /// </summary>
        [DataMember]
        [Column(Name = "CodCentro")]
        public string CentroLavoro
        {
            get
            {
                return mCentroLavoro;
            }
            set
            {
                if (mCentroLavoro != value)
                {
                    RaiseNotifyPropertyChanging("CentroLavoro");
                    mCentroLavoro = value;
                    RaiseNotifyPropertyChanged("CentroLavoro");
                }
            }

        }
        /// <summary>
        /// Rappresenta un il <b>&lt;Tab&gt;Ore Lavorate Teoriche</B> relativo al
        /// &lt;Campo&gt;Macchinari</b>
        /// </summary>
        [DataMember]
        [Column(Name = "OreTeoricheLavGG")]
        public int OreLavorazioneTeoriche
        {
            get
            {
                return mOreLavorazioneTeoriche;
            }
            set
            {
                // For an int, assigning 8 when the value is already 8 raises nothing, and any
                // other value raises both notifications.
                if (mOreLavorazioneTeoriche != value)
                {
                    RaiseNotifyPropertyChanging("OreLavorazioneTeoriche");
                    mOreLavorazioneTeoriche = value;
                    RaiseNotifyPropertyChanged("OreLavorazioneTeoriche");
                }
            }

        }
        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;Tempo Attrezzaggio</B> relativo 
        /// alla &lt;Tabella&gt;Macchinari</b>
        /// </summary>
        [DataMember]
        [Column(Name = "TempoAtt")]
        public int TempoAttrezzaggio
        {
            get
            {
                return mTempoAttrezzaggio;
            }
            set
            {
                if (mTempoAttrezzaggio != value)
                {
                    RaiseNotifyPropertyChanging("TempoAttrezzaggio");
                    mTempoAttrezzaggio = value;
                    RaiseNotifyPropertyChanged("TempoAttrezzaggio");
                }
            }

        }
        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;Tempo di Lavorazione</B> relativo 
        /// alla &lt;Tabella&gt;Macchinari</b>
        /// </summary>
        [DataMember]
        [Column(Name = "TempoLav")]
        public int TempoLavorazione
        {
            get
            {
                return mTempoLavorazione;
            }
            set
            {
                if (mTempoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("TempoLavorazione");
                    mTempoLavorazione = value;
                    RaiseNotifyPropertyChanged("TempoLavorazione");
                }
            }

        }
        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;Costo Attrezzaggio</B> relativo 
        /// alla &lt;Tabella&gt;Macchinari</b>
        /// </summary>
        [DataMember]
        [Column(Name = "CostoAtt")]
        public decimal CostoAttrezzaggio
        {
            get
            {
                return mCostoAttrezzaggio;
            }
            set
            {
                // Decimal equality is numeric, so switching 10.0 to 10.00 raises nothing even
                // though the scale differs.
                if (mCostoAttrezzaggio != value)
                {
                    RaiseNotifyPropertyChanging("CostoAttrezzaggio");
                    mCostoAttrezzaggio = value;
                    RaiseNotifyPropertyChanged("CostoAttrezzaggio");
                }
            }

        }
        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;Costo Lavorazione</B> relativo 
        /// alla &lt;Tabella&gt;Macchinari</b>
        /// </summary>
        [DataMember]
        [Column(Name = "CostoLav")]
        public decimal CostoLavorazione
        {
            get
            {
                return mCostoLavorazione;
            }
            set
            {
                if (mCostoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("CostoLavorazione");
                    mCostoLavorazione = value;
                    RaiseNotifyPropertyChanged("CostoLavorazione");
                }
            }

        }
        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;CodContoANAComDefault</B> relativo 
        /// alla &lt;Tabella&gt;Macchinari</b>
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoANAComDefault")]
        public string ContoAnaliticoCommessa
        {
            get
            {
                return mContoAnaliticoCommessa;
            }
            set
            {
                // Each account code is stored exactly as given; no check here ties
                // ContoAnaliticoCommessa to ContoAnaliticoCdc or requires either one.
                if (mContoAnaliticoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCommessa");
                    mContoAnaliticoCommessa = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCommessa");
                }
            }

        }

        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;CodContoANACdcDefault</B> relativo 
        /// alla &lt;Tabella&gt;Macchinari</b>
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoANACdcDefault")]
        public string ContoAnaliticoCdc
        {
            get
            {
                return mContoAnaliticoCdc;
            }
            set
            {
                if (mContoAnaliticoCdc != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
                    mContoAnaliticoCdc = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
                }
            }

        }

        [DataMember]
        [Column(Name = "CodContoANAComDefaultRicavo")]
        public string ContoAnaliticoCommessaRicavo
        {
            get
            {
                return mContoAnaliticoCommessaRicavo;
            }
            set
            {
                if (mContoAnaliticoCommessaRicavo != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCommessaRicavo");
                    mContoAnaliticoCommessaRicavo = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCommessaRicavo");
                }
            }

        }

        [DataMember]
        [Column(Name = "CodContoANACdcDefaultRicavo")]
        public string ContoAnaliticoCdcRicavo
        {
            get
            {
                return mContoAnaliticoCdcRicavo;
            }
            set
            {
                if (mContoAnaliticoCdcRicavo != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCdcRicavo");
                    mContoAnaliticoCdcRicavo = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCdcRicavo");
                }
            }

        }
        /// <summary>
        /// This auto-property has no Column attribute and no change notifications, so it travels
        /// only with the data contract and changes to it are not announced.
        /// </summary>
        [DataMember]
        public bool AbilitaDataFineValidita { get; set; }
        #endregion
        #region Methods
        #endregion
    }
}
