/*
 * Carries one selectable allocation row: ids for the allocation record and the registry entry, the
 * counterparty's name and document number, account and analytic codes, a distribution type, a
 * yearly total with twelve monthly amounts, and a budget-exclusion flag. Every property is a
 * DataContract member bound to a column of the same name. Each setter raises changing, then
 * changed, only when the value actually differs. TipoRipartizione and TotaleAnno carry Required;
 * the others do not. DescrizioneContratto turns NumeroDocumento, TipoAnagrafica, RagioneSociale
 * and IdAnagrafica into a display label.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Rappresenta una Riga di selezione per lo Stanziamento
    /// </summary>
    [DataContract]
    public class RigaSelezioneGestioneStanziamento : AbstractTempTableItem
    {
        #region Fields
        /// <summary>
        /// Id of the allocation management record. It is 0 until assigned, and nothing in this
        /// class checks its value.
        /// </summary>
        private int mIdGestioneStanziamento;
        /// <summary>
        /// Registry id. DescrizioneContratto appends the counterparty part only when this is
        /// greater than 0, so 0 or a negative value yields the bare contract label.
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// RagioneSociale reaches the label only when IdAnagrafica is positive. A null value is
        /// allowed and is formatted as empty text.
        /// </summary>
        private string mRagioneSociale;
        /// <summary>
        /// NumeroDocumento is the one value DescrizioneContratto puts into every label it returns.
        /// </summary>
        private string mNumeroDocumento;
        /// <summary>
        /// Declared with its fully qualified enum type, as its property is. DescrizioneContratto
        /// writes Cliente for the Cliente member and Fornitore for any other value.
        /// </summary>
        private Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
        /// <summary>
        /// ContoContabile and DescrizioneContoContabile are set through separate setters, so
        /// nothing here keeps the description consistent with the code.
        /// </summary>
        private string mContoContabile;
        private string mDescrizioneContoContabile;
        /// <summary>
        /// CodCdc, CodSottoCdc and CodContoAnalitico are plain strings with no format, length or
        /// null check in this class.
        /// </summary>
        private string mCodCdc;
        private string mCodSottoCdc;
        private string mCodContoAnalitico;
        /// <summary>
        /// Its property carries Required, but the field itself starts at the enum's zero value when
        /// not set.
        /// </summary>
        private TipoRipartizioneGestioneStanziamento mTipoRipartizione;
        /// <summary>
        /// Yearly total, kept on its own: setting a month does not change it, and setting it does
        /// not change any month.
        /// </summary>
        private decimal mTotaleAnno;
        /// <summary>
        /// Monthly amounts, from Gennaio to Dicembre, each with its own column and setter. Being
        /// decimal, they hold values such as 0.1 exactly, without binary rounding.
        /// </summary>
        private decimal mGennaio;
        private decimal mFebbraio;
        private decimal mMarzo;
        private decimal mAprile;
        private decimal mMaggio;
        private decimal mGiugno;
        private decimal mLuglio;
        private decimal mAgosto;
        private decimal mSettembre;
        private decimal mOttobre;
        private decimal mNovembre;
        private decimal mDicembre;
        /// <summary>
        /// When true, the row is marked as excluded from the economic budget. It is false by
        /// default.
        /// </summary>
        private bool mEscludiDaBudgetEconomico;
        #endregion

        #region Properties
        /// <summary>
        /// Ottiene o imposta IdGestioneStanziamento
        /// </summary>
        [DataMember]
        [Column(Name = "IdGestioneStanziamento")]
        public int IdGestioneStanziamento
        {
            get { return this.mIdGestioneStanziamento; }
            set
            {
                // Integer comparison: reassigning the same id raises nothing.
                if (this.mIdGestioneStanziamento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdGestioneStanziamento");
                    this.mIdGestioneStanziamento = value;
                    this.RaiseNotifyPropertyChanged("IdGestioneStanziamento");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta IdAnagrafica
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
        /// Ottiene o imposta RagioneSociale
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // Content comparison of strings, so an equal string from another source leaves the
                // row untouched. Null and an empty string are different values.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta NumeroDocumento
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta TipoAnagrafica
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
        {
            get { return this.mTipoAnagrafica; }
            set
            {
                // Enum comparison: switching between Cliente and another member notifies, and that
                // changes the word DescrizioneContratto writes.
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta ContoContabile
        /// </summary>
        [DataMember]
        [Column(Name = "ContoContabile")]
        public string ContoContabile
        {
            get { return this.mContoContabile; }
            set
            {
                if (this.mContoContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoContabile");
                    this.mContoContabile = value;
                    this.RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta DescrizioneContoContabile
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneContoContabile")]
        public string DescrizioneContoContabile
        {
            get { return this.mDescrizioneContoContabile; }
            set
            {
                // The description changes independently of ContoContabile, and each change
                // notifies under its own property name.
                if (this.mDescrizioneContoContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneContoContabile");
                    this.mDescrizioneContoContabile = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneContoContabile");
                }
            }
        }

       
        /// <summary>
        /// Ottiene o imposta CodCdc
        /// </summary>
        [DataMember]
        [Column(Name = "CodCdc")]
        public string CodCdc
        {
            get { return this.mCodCdc; }
            set
            {
                if (this.mCodCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCdc");
                    this.mCodCdc = value;
                    this.RaiseNotifyPropertyChanged("CodCdc");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta CodSottoCdc
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCdc")]
        public string CodSottoCdc
        {
            get { return this.mCodSottoCdc; }
            set
            {
                if (this.mCodSottoCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("CodSottoCdc");
                    this.mCodSottoCdc = value;
                    this.RaiseNotifyPropertyChanged("CodSottoCdc");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta CodContoAnalitico
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string CodContoAnalitico
        {
            get { return this.mCodContoAnalitico; }
            set
            {
                if (this.mCodContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging("CodContoAnalitico");
                    this.mCodContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged("CodContoAnalitico");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta TipoRipartizione
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRipartizione")]
        [Required]
        public Pellarex.Enum.TipoRipartizioneGestioneStanziamento TipoRipartizione
        {
            get { return this.mTipoRipartizione; }
            set
            {
                if (this.mTipoRipartizione != value)
                {
                    // Changing is raised before the write and changed after it, so handlers of the
                    // first still see the previous distribution type.
                    this.RaiseNotifyPropertyChanging("TipoRipartizione");
                    this.mTipoRipartizione = value;
                    this.RaiseNotifyPropertyChanged("TipoRipartizione");
                }
            }
        }
        
        /// <summary>
        /// Ottiene o imposta Totale Anno
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleAnno")]
        [Required]
        public decimal TotaleAnno
        {
            get { return this.mTotaleAnno; }
            set
            {
                // Decimal equality ignores trailing zeros. With 10.0 stored, assigning 10.00
                // compares equal, so neither notification fires and the stored value keeps its
                // one-decimal scale.
                if (this.mTotaleAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleAnno");
                    this.mTotaleAnno = value;
                    this.RaiseNotifyPropertyChanged("TotaleAnno");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Gennaio
        /// </summary>
        [DataMember]
        [Column(Name = "Gennaio")]
        public decimal Gennaio
        {
            get { return this.mGennaio; }
            set
            {
                // Same pattern as every month: going from 0 to 150.25 notifies, but going from
                // 150.25 to 150.250 does not, since the two compare equal.
                if (this.mGennaio != value)
                {
                    this.RaiseNotifyPropertyChanging("Gennaio");
                    this.mGennaio = value;
                    this.RaiseNotifyPropertyChanged("Gennaio");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Febbraio
        /// </summary>
        [DataMember]
        [Column(Name = "Febbraio")]
        public decimal Febbraio
        {
            get { return this.mFebbraio; }
            set
            {
                if (this.mFebbraio != value)
                {
                    this.RaiseNotifyPropertyChanging("Febbraio");
                    this.mFebbraio = value;
                    this.RaiseNotifyPropertyChanged("Febbraio");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Marzo
        /// </summary>
        [DataMember]
        [Column(Name = "Marzo")]
        public decimal Marzo
        {
            get { return this.mMarzo; }
            set
            {
                if (this.mMarzo != value)
                {
                    this.RaiseNotifyPropertyChanging("Marzo");
                    this.mMarzo = value;
                    this.RaiseNotifyPropertyChanged("Marzo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Aprile
        /// </summary>
        [DataMember]
        [Column(Name = "Aprile")]
        public decimal Aprile
        {
            get { return this.mAprile; }
            set
            {
                if (this.mAprile != value)
                {
                    this.RaiseNotifyPropertyChanging("Aprile");
                    this.mAprile = value;
                    this.RaiseNotifyPropertyChanged("Aprile");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Maggio
        /// </summary>
        [DataMember]
        [Column(Name = "Maggio")]
        public decimal Maggio
        {
            get { return this.mMaggio; }
            set
            {
                if (this.mMaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Maggio");
                    this.mMaggio = value;
                    this.RaiseNotifyPropertyChanged("Maggio");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Giugno
        /// </summary>
        [DataMember]
        [Column(Name = "Giugno")]
        public decimal Giugno
        {
            get { return this.mGiugno; }
            set
            {
                if (this.mGiugno != value)
                {
                    this.RaiseNotifyPropertyChanging("Giugno");
                    this.mGiugno = value;
                    this.RaiseNotifyPropertyChanged("Giugno");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Luglio
        /// </summary>
        [DataMember]
        [Column(Name = "Luglio")]
        public decimal Luglio
        {
            get { return this.mLuglio; }
            set
            {
                if (this.mLuglio != value)
                {
                    this.RaiseNotifyPropertyChanging("Luglio");
                    this.mLuglio = value;
                    this.RaiseNotifyPropertyChanged("Luglio");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Agosto
        /// </summary>
        [DataMember]
        [Column(Name = "Agosto")]
        public decimal Agosto
        {
            get { return this.mAgosto; }
            set
            {
                if (this.mAgosto != value)
                {
                    this.RaiseNotifyPropertyChanging("Agosto");
                    this.mAgosto = value;
                    this.RaiseNotifyPropertyChanged("Agosto");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Settembre
        /// </summary>
        [DataMember]
        [Column(Name = "Settembre")]
        public decimal Settembre
        {
            get { return this.mSettembre; }
            set
            {
                if (this.mSettembre != value)
                {
                    this.RaiseNotifyPropertyChanging("Settembre");
                    this.mSettembre = value;
                    this.RaiseNotifyPropertyChanged("Settembre");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Ottobre
        /// </summary>
        [DataMember]
        [Column(Name = "Ottobre")]
        public decimal Ottobre
        {
            get { return this.mOttobre; }
            set
            {
                if (this.mOttobre != value)
                {
                    this.RaiseNotifyPropertyChanging("Ottobre");
                    this.mOttobre = value;
                    this.RaiseNotifyPropertyChanged("Ottobre");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Novembre
        /// </summary>
        [DataMember]
        [Column(Name = "Novembre")]
        public decimal Novembre
        {
            get { return this.mNovembre; }
            set
            {
                if (this.mNovembre != value)
                {
                    this.RaiseNotifyPropertyChanging("Novembre");
                    this.mNovembre = value;
                    this.RaiseNotifyPropertyChanged("Novembre");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Dicembre
        /// </summary>
        [DataMember]
        [Column(Name = "Dicembre")]
        public decimal Dicembre
        {
            get { return this.mDicembre; }
            set
            {
                if (this.mDicembre != value)
                {
                    this.RaiseNotifyPropertyChanging("Dicembre");
                    this.mDicembre = value;
                    this.RaiseNotifyPropertyChanged("Dicembre");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta EscludiDaBudgetEconomico
        /// </summary>
        [DataMember]
        [Column(Name = "EscludiDaBudgetEconomico")]
        public bool EscludiDaBudgetEconomico
        {
            get { return this.mEscludiDaBudgetEconomico; }
            set
            {
                // Boolean comparison: only a real flip between true and false raises the
                // notifications.
                if (this.mEscludiDaBudgetEconomico != value)
                {
                    this.RaiseNotifyPropertyChanging("EscludiDaBudgetEconomico");
                    this.mEscludiDaBudgetEconomico = value;
                    this.RaiseNotifyPropertyChanged("EscludiDaBudgetEconomico");
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// DescrizioneContratto
        /// </summary>
        public string DescrizioneContratto()
        {
            string descrizione = "Contratto N.{0}";

            // The string array binds to string.Format's params object[] through array covariance,
            // so its elements become the format arguments and {0} takes NumeroDocumento. For
            // example, "12" gives "Contratto N.12", and a null NumeroDocumento formats as empty,
            // giving "Contratto N.".
            descrizione = string.Format(descrizione, new string[] { this.NumeroDocumento, this.TipoAnagrafica == Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Cliente ? "Cliente" : "Fornitore", this.RagioneSociale });

            // The suffix is added only for a positive IdAnagrafica. NumeroDocumento "12",
            // TipoAnagrafica Cliente, RagioneSociale "R1" and IdAnagrafica 7 give "Contratto N.12
            // Cliente R1", while IdAnagrafica 0 gives just "Contratto N.12".
            if (this.IdAnagrafica > 0)
            {
                // Any TipoAnagrafica other than Cliente is written as Fornitore. A null
                // RagioneSociale formats as empty, which leaves a trailing space after the type
                // word.
                descrizione += string.Format(" {0} {1}", new string[] { this.TipoAnagrafica == Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Cliente ? "Cliente" : "Fornitore", this.RagioneSociale });
            }

            // Never null, because the template text is always part of the result.
            return descrizione;
        }
        #endregion
    }
}
