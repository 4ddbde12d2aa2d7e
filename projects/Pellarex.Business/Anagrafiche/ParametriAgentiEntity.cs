/*
 * Holds agent parameter settings as one serializable entity: scalar properties mapped to columns
 * with change notification, and child collections of rate rows. For massimali, minimali and
 * scaglioni it keeps a Completo list with the rows of every validity period, and an observable
 * list showing one selected period. The Set...Completo methods install the full list and build the
 * visible one from it. The Filtra methods refill the visible list from the full one, while the
 * Aggiorna and Delete methods edit only the full list. PreparaListe stamps the full-list rows with
 * this IdParametri and the Added state, and OnIsValid checks captions and thresholds.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Serialization contract for the whole entity: only members marked DataMember are serialized.
    /// That covers every scalar property and all child collections, including the Completo lists
    /// even though their setters are protected.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]

    public class ParametriAgentiEntity : AbstractCardEntity
    {
        #region fields

        /// <summary>
        /// Key of this parameter set. PreparaListe copies it onto every row of the three Completo
        /// lists, and the filter and delete methods match child rows against an IdParametri value.
        /// </summary>
        private int mIdParametri;
        /// <summary>
        /// Option flags; each is a plain mapped column with no logic in this class beyond change
        /// notification.
        /// </summary>
        private bool mConsideraRischioPerAgenti;
        private bool mProvvigioneAgentiSuDataScadenzaeDataPagamento;
        private bool mConsideraProvvigioneDocaZero;
        private bool mGestioneAgentiinTesta;
        /// <summary>
        /// The six numbered columns are parallel slots: slot n is described by CodConto n, TipoRiga
        /// n, ServizioParcella n and Caption n. The only rule enforced here is that a slot with an
        /// account code must also have a caption.
        /// </summary>
        private string mCodConto1;
        private string mCodConto2;
        private string mCodConto3;
        private string mCodConto4;
        private string mCodConto5;
        private string mCodConto6;
        private TipoRigaParcella mTipoRiga1;
        private TipoRigaParcella mTipoRiga2;
        private TipoRigaParcella mTipoRiga3;
        private TipoRigaParcella mTipoRiga4;
        private TipoRigaParcella mTipoRiga5;
        private TipoRigaParcella mTipoRiga6;
        private string mServizioParcella1;
        private string mServizioParcella2;
        private string mServizioParcella3;
        private string mServizioParcella4;
        private string mServizioParcella5;
        private string mServizioParcella6;
        private string mCaption1;
        private string mCaption2;
        private string mCaption3;
        private string mCaption4;
        private string mCaption5;
        private string mCaption6;
        /// <summary>
        /// Identifying data of this parameter set; OnIsValid applies no validation to these fields.
        /// </summary>
        private string mRagioneSociale;
        private string mRagioneSociale2;
        private string mPartitaIva;
        private string mCodiceFiscale;
        private bool mPredefinito;

        #endregion

        #region Override

        /// <summary>
        /// Validation hook of the base entity. Problems are reported by adding messages to the list
        /// passed in, never by throwing, so one call can return several messages. Every message
        /// here uses -1 as its second argument.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Each column is checked on its own, so up to six caption messages can be added. Only
            // an account code without a caption fails; a caption with no account code, or both
            // empty, passes. IsNullOrEmpty treats null and "" alike on both sides.
            if (!string.IsNullOrEmpty(CodConto1) && string.IsNullOrEmpty(Caption1))
                messageList.Add(new MessageItem("Impostare la descrizione della colonna 1", -1));
            if (!string.IsNullOrEmpty(CodConto2) && string.IsNullOrEmpty(Caption2))
                messageList.Add(new MessageItem("Impostare la descrizione della colonna 2", -1));
            if (!string.IsNullOrEmpty(CodConto3) && string.IsNullOrEmpty(Caption3))
                messageList.Add(new MessageItem("Impostare la descrizione della colonna 3", -1));
            if (!string.IsNullOrEmpty(CodConto4) && string.IsNullOrEmpty(Caption4))
                messageList.Add(new MessageItem("Impostare la descrizione della colonna 4", -1));
            if (!string.IsNullOrEmpty(CodConto5) && string.IsNullOrEmpty(Caption5))
                messageList.Add(new MessageItem("Impostare la descrizione della colonna 5", -1));
            if (!string.IsNullOrEmpty(CodConto6) && string.IsNullOrEmpty(Caption6))
                messageList.Add(new MessageItem("Impostare la descrizione della colonna 6", -1));
            // The check reads the visible scaglioni list. After FiltraRigheAssistenziali that list
            // holds only the selected validity period, so rows of other periods kept in the
            // Completo list are not checked here. The list must not be null when this runs.
            if (ATTAgentiAliquoteAssistenzialiScaglioni.Count > 0)
            {
                foreach (RigaEnasarcoScaglioni r in ATTAgentiAliquoteAssistenzialiScaglioni)
                {
                    // Strict comparison: a SogliaA of exactly 999999999999 passes, and one unit
                    // more fails. One message is added per offending row, so three oversized rows
                    // yield three identical messages.
                    if (r.SogliaA > 999999999999)
                        messageList.Add(new MessageItem("Soglia Da superiore al massimo consentito (999.999.999.999,00)", -1));

                }
            }
        }
        #endregion

        #region Properties


        /// <summary>
        /// Every scalar property below follows the same pattern: the Column attribute names the
        /// mapped column, and the setter does nothing when the new value equals the stored one.
        /// Otherwise it raises the changing notification, stores the value, then raises the changed
        /// notification.
        /// </summary>
        [DataMember]
        [Column(Name = "IdParametri")]
        public int IdParametri
        {
            get { return mIdParametri; }
            set
            {
                // Skipping equal values means that reassigning the same value raises no
                // notifications, so listeners only see real changes.
                if (mIdParametri != value)
                {
                    // Order matters: the changing notification fires while the old value is still
                    // stored, and the changed one after the new value is in place. The string
                    // passed must match the property name exactly.
                    RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }


        [DataMember]
        [Column(Name = "ConsideraRischioPerAgenti")]
        public bool ConsideraRischioPerAgenti
        {
            get { return mConsideraRischioPerAgenti; }
            set
            {
                if (mConsideraRischioPerAgenti != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRischioPerAgenti");
                    mConsideraRischioPerAgenti = value;
                    RaiseNotifyPropertyChanged("ConsideraRischioPerAgenti");
                }
            }
        }


        /// <summary>
        /// Here the mapped column name is shorter than the property name. The notifications use the
        /// property name, not the column name, so the two must not be swapped when editing.
        /// </summary>
        [DataMember]
        [Column(Name = "ProvAgentiSuDataScadenzaeDataPagamento")]
        public bool ProvvigioneAgentiSuDataScadenzaeDataPagamento
        {
            get { return mProvvigioneAgentiSuDataScadenzaeDataPagamento; }
            set
            {
                if (mProvvigioneAgentiSuDataScadenzaeDataPagamento != value)
                {
                    RaiseNotifyPropertyChanging("ProvvigioneAgentiSuDataScadenzaeDataPagamento");
                    mProvvigioneAgentiSuDataScadenzaeDataPagamento = value;
                    RaiseNotifyPropertyChanged("ProvvigioneAgentiSuDataScadenzaeDataPagamento");
                }
            }
        }


        [DataMember]
        [Column(Name = "ConsideraProvvigioneDocaZero")]
        public bool ConsideraProvvigioneDocaZero
        {
            get { return mConsideraProvvigioneDocaZero; }
            set
            {
                if (mConsideraProvvigioneDocaZero != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraProvvigioneDocaZero");
                    mConsideraProvvigioneDocaZero = value;
                    RaiseNotifyPropertyChanged("ConsideraProvvigioneDocaZero");
                }
            }
        }

        [DataMember]
        [Column(Name = "GestioneAgentiinTesta")]
        public bool GestioneAgentiinTesta
        {
            get { return mGestioneAgentiinTesta; }
            set
            {
                if (mGestioneAgentiinTesta != value)
                {
                    RaiseNotifyPropertyChanging("GestioneAgentiinTesta");
                    mGestioneAgentiinTesta = value;
                    RaiseNotifyPropertyChanged("GestioneAgentiinTesta");
                }
            }
        }

        /// <summary>
        /// For strings, != compares content, not reference. Null and "" count as different, so
        /// changing one to the other still raises notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto1")]
        public string CodConto1
        {
            get { return mCodConto1; }
            set
            {
                if (mCodConto1 != value)
                {
                    RaiseNotifyPropertyChanging("CodConto1");
                    mCodConto1 = value;
                    RaiseNotifyPropertyChanged("CodConto1");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodConto2")]
        public string CodConto2
        {
            get { return mCodConto2; }
            set
            {
                if (mCodConto2 != value)
                {
                    RaiseNotifyPropertyChanging("CodConto2");
                    mCodConto2 = value;
                    RaiseNotifyPropertyChanged("CodConto2");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodConto3")]
        public string CodConto3
        {
            get { return mCodConto3; }
            set
            {
                if (mCodConto3 != value)
                {
                    RaiseNotifyPropertyChanging("CodConto3");
                    mCodConto3 = value;
                    RaiseNotifyPropertyChanged("CodConto3");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodConto4")]
        public string CodConto4
        {
            get { return mCodConto4; }
            set
            {
                if (mCodConto4 != value)
                {
                    RaiseNotifyPropertyChanging("CodConto4");
                    mCodConto4 = value;
                    RaiseNotifyPropertyChanged("CodConto4");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodConto5")]
        public string CodConto5
        {
            get { return mCodConto5; }
            set
            {
                if (mCodConto5 != value)
                {
                    RaiseNotifyPropertyChanging("CodConto5");
                    mCodConto5 = value;
                    RaiseNotifyPropertyChanged("CodConto5");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodConto6")]
        public string CodConto6
        {
            get { return mCodConto6; }
            set
            {
                if (mCodConto6 != value)
                {
                    RaiseNotifyPropertyChanging("CodConto6");
                    mCodConto6 = value;
                    RaiseNotifyPropertyChanged("CodConto6");
                }
            }
        }

        /// <summary>
        /// Row type of column slot 1, an enum value compared by value in the setter.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga1")]
        public TipoRigaParcella TipoRiga1
        {
            get { return mTipoRiga1; }
            set
            {
                if (mTipoRiga1 != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga1");
                    mTipoRiga1 = value;
                    RaiseNotifyPropertyChanged("TipoRiga1");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoRiga2")]
        public TipoRigaParcella TipoRiga2
        {
            get { return mTipoRiga2; }
            set
            {
                if (mTipoRiga2 != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga2");
                    mTipoRiga2 = value;
                    RaiseNotifyPropertyChanged("TipoRiga2");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoRiga3")]
        public TipoRigaParcella TipoRiga3
        {
            get { return mTipoRiga3; }
            set
            {
                if (mTipoRiga3 != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga3");
                    mTipoRiga3 = value;
                    RaiseNotifyPropertyChanged("TipoRiga3");
                }
            }
        }


        [DataMember]
        [Column(Name = "TipoRiga4")]
        public TipoRigaParcella TipoRiga4
        {
            get { return mTipoRiga4; }
            set
            {
                if (mTipoRiga4 != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga4");
                    mTipoRiga4 = value;
                    RaiseNotifyPropertyChanged("TipoRiga4");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoRiga5")]
        public TipoRigaParcella TipoRiga5
        {
            get { return mTipoRiga5; }
            set
            {
                if (mTipoRiga5 != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga5");
                    mTipoRiga5 = value;
                    RaiseNotifyPropertyChanged("TipoRiga5");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoRiga6")]
        public TipoRigaParcella TipoRiga6
        {
            get { return mTipoRiga6; }
            set
            {
                if (mTipoRiga6 != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga6");
                    mTipoRiga6 = value;
                    RaiseNotifyPropertyChanged("TipoRiga6");
                }
            }
        }

        /// <summary>
        /// Service of column slot 1. Like the other slot fields it is stored as given, with no
        /// check against the account code.
        /// </summary>
        [DataMember]
        [Column(Name = "ServizioParcella1")]
        public string ServizioParcella1
        {
            get { return mServizioParcella1; }
            set
            {
                if (mServizioParcella1 != value)
                {
                    RaiseNotifyPropertyChanging("ServizioParcella1");
                    mServizioParcella1 = value;
                    RaiseNotifyPropertyChanged("ServizioParcella1");
                }
            }
        }

        [DataMember]
        [Column(Name = "ServizioParcella2")]
        public string ServizioParcella2
        {
            get { return mServizioParcella2; }
            set
            {
                if (mServizioParcella2 != value)
                {
                    RaiseNotifyPropertyChanging("ServizioParcella2");
                    mServizioParcella2 = value;
                    RaiseNotifyPropertyChanged("ServizioParcella2");
                }
            }
        }

        [DataMember]
        [Column(Name = "ServizioParcella3")]
        public string ServizioParcella3
        {
            get { return mServizioParcella3; }
            set
            {
                if (mServizioParcella3 != value)
                {
                    RaiseNotifyPropertyChanging("ServizioParcella3");
                    mServizioParcella3 = value;
                    RaiseNotifyPropertyChanged("ServizioParcella3");
                }
            }
        }

        [DataMember]
        [Column(Name = "ServizioParcella4")]
        public string ServizioParcella4
        {
            get { return mServizioParcella4; }
            set
            {
                if (mServizioParcella4 != value)
                {
                    RaiseNotifyPropertyChanging("ServizioParcella4");
                    mServizioParcella4 = value;
                    RaiseNotifyPropertyChanged("ServizioParcella4");
                }
            }
        }

        [DataMember]
        [Column(Name = "ServizioParcella5")]
        public string ServizioParcella5
        {
            get { return mServizioParcella5; }
            set
            {
                if (mServizioParcella5 != value)
                {
                    RaiseNotifyPropertyChanging("ServizioParcella5");
                    mServizioParcella5 = value;
                    RaiseNotifyPropertyChanged("ServizioParcella5");
                }
            }
        }

        [DataMember]
        [Column(Name = "ServizioParcella6")]
        public string ServizioParcella6
        {
            get { return mServizioParcella6; }
            set
            {
                if (mServizioParcella6 != value)
                {
                    RaiseNotifyPropertyChanging("ServizioParcella6");
                    mServizioParcella6 = value;
                    RaiseNotifyPropertyChanged("ServizioParcella6");
                }
            }
        }


        /// <summary>
        /// Caption of column slot 1; OnIsValid requires it whenever CodConto1 is set.
        /// </summary>
        [DataMember]
        [Column(Name = "Caption1")]
        public string Caption1
        {
            get { return mCaption1;}
            set
            {
                if (mCaption1 != value)
                {
                    RaiseNotifyPropertyChanging("Caption1");
                    mCaption1 = value;
                    RaiseNotifyPropertyChanged("Caption1");
                }
            }
        }

        [DataMember]
        [Column(Name = "Caption2")]
        public string Caption2
        {
            get { return mCaption2; }
            set
            {
                if (mCaption2 != value)
                {
                    RaiseNotifyPropertyChanging("Caption2");
                    mCaption2 = value;
                    RaiseNotifyPropertyChanged("Caption2");
                }
            }
        }

        [DataMember]
        [Column(Name = "Caption3")]
        public string Caption3
        {
            get { return mCaption3; }
            set
            {
                if (mCaption3 != value)
                {
                    RaiseNotifyPropertyChanging("Caption3");
                    mCaption3 = value;
                    RaiseNotifyPropertyChanged("Caption3");
                }
            }
        }

        [DataMember]
        [Column(Name = "Caption4")]
        public string Caption4
        {
            get { return mCaption4; }
            set
            {
                if (mCaption4 != value)
                {
                    RaiseNotifyPropertyChanging("Caption4");
                    mCaption4 = value;
                    RaiseNotifyPropertyChanged("Caption4");
                }
            }
        }

        [DataMember]
        [Column(Name = "Caption5")]
        public string Caption5
        {
            get { return mCaption5; }
            set
            {
                if (mCaption5 != value)
                {
                    RaiseNotifyPropertyChanging("Caption5");
                    mCaption5 = value;
                    RaiseNotifyPropertyChanged("Caption5");
                }
            }
        }

        [DataMember]
        [Column(Name = "Caption6")]
        public string Caption6
        {
            get { return mCaption6; }
            set
            {
                if (mCaption6 != value)
                {
                    RaiseNotifyPropertyChanging("Caption6");
                    mCaption6 = value;
                    RaiseNotifyPropertyChanged("Caption6");
                }
            }
        }

        
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2
        {
            get { return mRagioneSociale2; }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale2");
                    mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        [DataMember]
        [Column(Name = "PartitaIva")]
        public string PartitaIva
        {
            get { return mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIva");
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        
        /// <summary>
        /// Stored flag only; nothing in this class checks it against other parameter sets.
        /// </summary>
        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }        

        /// <summary>
        /// Child collections have no Column attribute and are auto-properties, so assigning them
        /// raises no change notification.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaValiditaEnasarco> ATTAgentiAliquotePrevidenziali { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaEnasarcoDalAl> ATTAgentiAliquoteAssistenziali { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaParametriFirr> ATTAgentiFirrMono { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaParametriFirr> ATTAgentiFirrPluri { get; set; }

        /// <summary>
        /// Visible massimali: the rows of the selected validity period, rebuilt by
        /// FiltraRighePrevidenziali from ATTAgentiMassimaliPrevidenzialiCompleto.
        /// </summary>
        [DataMember]
        public ObservableList<RigaMassimaliMinimaliEnasarco> ATTAgentiMassimaliPrevidenziali { get; set; }

        /// <summary>
        /// Full massimali list for all validity periods. Because of the protected setter, outside
        /// code installs it only through SetMassimaliPrevidenzialiCompleto, and until then it is
        /// null. The Delete, Aggiorna and PreparaListe methods dereference it without a null check,
        /// so Set must be called first.
        /// </summary>
        [DataMember]
        public List<RigaMassimaliMinimaliEnasarco> ATTAgentiMassimaliPrevidenzialiCompleto { get; protected set; }

        /// <summary>
        /// Visible minimali, filled from the Completo list below in the same way as the massimali.
        /// </summary>
        [DataMember]
        public ObservableList<RigaMassimaliMinimaliEnasarco> ATTAgentiMinimaliPrevidenziali { get; set; }
        [DataMember]
        public List<RigaMassimaliMinimaliEnasarco> ATTAgentiMinimaliPrevidenzialiCompleto { get; protected set; }

        /// <summary>
        /// Visible scaglioni of the selected period; OnIsValid validates this list, not the
        /// Completo one.
        /// </summary>
        [DataMember]
        public ObservableList<RigaEnasarcoScaglioni> ATTAgentiAliquoteAssistenzialiScaglioni { get; set; }
        [DataMember]
        public List<RigaEnasarcoScaglioni> ATTAgentiAliquoteAssistenzialiScaglioniCompleto { get; protected set; }

        #endregion

        #region Metodi
        /// <summary>
        /// Keeps the caller's list object itself as the Completo list, so later Add and RemoveAll
        /// calls on it change the caller's list too. The visible list is replaced by a new
        /// ObservableList instance built from it. Anything still holding the previous visible
        /// instance will not see later filtering.
        /// </summary>
        public void SetMassimaliPrevidenzialiCompleto(List<RigaMassimaliMinimaliEnasarco> righeMassimaliMinimaliEnasarco)
        {
            this.ATTAgentiMassimaliPrevidenzialiCompleto = righeMassimaliMinimaliEnasarco;
            this.ATTAgentiMassimaliPrevidenziali = new ObservableList<RigaMassimaliMinimaliEnasarco>(this.ATTAgentiMassimaliPrevidenzialiCompleto);
        }

        /// <summary>
        /// Same as SetMassimaliPrevidenzialiCompleto, for the minimali pair.
        /// </summary>
        public void SetMinimaliPrevidenzialiCompleto(List<RigaMassimaliMinimaliEnasarco> righeMassimaliMinimaliEnasarco)
        {
            this.ATTAgentiMinimaliPrevidenzialiCompleto = righeMassimaliMinimaliEnasarco;
            this.ATTAgentiMinimaliPrevidenziali = new ObservableList<RigaMassimaliMinimaliEnasarco>(this.ATTAgentiMinimaliPrevidenzialiCompleto);
        }

        /// <summary>
        /// Same pattern for scaglioni. Until a filter runs, the visible list starts with the rows
        /// of every period.
        /// </summary>
        public void SetAliquoteAssistenzialiScaglioniCompleto(List<RigaEnasarcoScaglioni> righeEnasarcoScaglioni)
        {
            this.ATTAgentiAliquoteAssistenzialiScaglioniCompleto = righeEnasarcoScaglioni;
            this.ATTAgentiAliquoteAssistenzialiScaglioni = new ObservableList<RigaEnasarcoScaglioni>(this.ATTAgentiAliquoteAssistenzialiScaglioniCompleto);
        }

        /// <summary>
        /// Shows the massimali and minimali of one validity period. A null argument leaves both
        /// visible lists untouched. Each visible list is refilled only if its Completo list exists,
        /// which also requires the visible list to be non-null, as the Set methods guarantee.
        /// </summary>
        public void FiltraRighePrevidenziali(RigaValiditaEnasarco rigaValiditaEnasarco)
        {
            if (rigaValiditaEnasarco != null)
            {
                if (this.ATTAgentiMassimaliPrevidenzialiCompleto != null)
                {
                    // Cleared and refilled in place rather than replaced, so the instance created
                    // by the Set method stays in use.
                    this.ATTAgentiMassimaliPrevidenziali.Clear();
                    // A row matches only if both IdValidita and IdParametri equal those of the
                    // selected period, and matching rows keep their Completo order. Example:
                    // Completo rows (IdParametri 1, IdValidita 10), (1, 11), (1, 10) with
                    // selection (1, 10) give the first and third rows.
                    foreach (RigaMassimaliMinimaliEnasarco r in this.ATTAgentiMassimaliPrevidenzialiCompleto.Where(p => p.IdValidita == rigaValiditaEnasarco.IdValidita && p.IdParametri == rigaValiditaEnasarco.IdParametri))
                        this.ATTAgentiMassimaliPrevidenziali.Add(r);
                }

                if (this.ATTAgentiMinimaliPrevidenzialiCompleto != null)
                {
                    this.ATTAgentiMinimaliPrevidenziali.Clear();
                    foreach (RigaMassimaliMinimaliEnasarco r in this.ATTAgentiMinimaliPrevidenzialiCompleto.Where(p => p.IdValidita == rigaValiditaEnasarco.IdValidita && p.IdParametri == rigaValiditaEnasarco.IdParametri))
                        this.ATTAgentiMinimaliPrevidenziali.Add(r);
                }
            }
        }

        /// <summary>
        /// Removes every minimale and massimale of the given period from the Completo lists only.
        /// The visible lists keep the removed rows until the next FiltraRighePrevidenziali call.
        /// </summary>
        public void DeleteRighePrevidenziali(RigaValiditaEnasarco rigaValidita)
        {
            ATTAgentiMinimaliPrevidenzialiCompleto.RemoveAll(p => p.IdParametri == rigaValidita.IdParametri && p.IdValidita == rigaValidita.IdValidita);
            ATTAgentiMassimaliPrevidenzialiCompleto.RemoveAll(p => p.IdParametri == rigaValidita.IdParametri && p.IdValidita == rigaValidita.IdValidita);
        }

        /// <summary>
        /// Matches on IdParametri and IdValidita only, not IdDettaglio, so every minimale of the
        /// passed row's period is removed, not just that row. The visible list is unchanged.
        /// </summary>
        public void DeleteRigheMinimali(RigaMassimaliMinimaliEnasarco rigaMinimali)
        {
            ATTAgentiMinimaliPrevidenzialiCompleto.RemoveAll(p => p.IdParametri == rigaMinimali.IdParametri && p.IdValidita == rigaMinimali.IdValidita);

        }

        /// <summary>
        /// Same rule as DeleteRigheMinimali, applied to the massimali: all rows of the period are
        /// removed.
        /// </summary>
        public void DeleteRigheMassimali(RigaMassimaliMinimaliEnasarco rigaMassimali)
        {
            ATTAgentiMassimaliPrevidenzialiCompleto.RemoveAll(p => p.IdParametri == rigaMassimali.IdParametri && p.IdValidita == rigaMassimali.IdValidita);

        }

        /// <summary>
        /// Drops every scaglione of the period identified by the given row from the Completo list.
        /// The visible scaglioni list is not refreshed here.
        /// </summary>
        public void DeleteRigheAssistenziali(RigaEnasarcoDalAl rigaEnasarcoDalAl)
        {
            ATTAgentiAliquoteAssistenzialiScaglioniCompleto.RemoveAll(p => p.IdParametri == rigaEnasarcoDalAl.IdParametri && p.IdValidita == rigaEnasarcoDalAl.IdValidita);
        }
        /// <summary>
        /// Also matches IdScaglione, so only the scaglione with this key in this period is removed.
        /// Any rows sharing the same three keys are all removed.
        /// </summary>
        public void DeleteRigaEnasarcoScaglioni(RigaEnasarcoScaglioni rigaEnasarcoScaglioni)
        {
            ATTAgentiAliquoteAssistenzialiScaglioniCompleto.RemoveAll(p => p.IdParametri == rigaEnasarcoScaglioni.IdParametri && p.IdValidita == rigaEnasarcoScaglioni.IdValidita && p.IdScaglione == rigaEnasarcoScaglioni.IdScaglione);
        }


        /// <summary>
        /// Same as FiltraRighePrevidenziali, for the scaglioni. A null argument does nothing;
        /// otherwise the visible list is cleared and refilled with Completo rows matching both
        /// IdValidita and IdParametri.
        /// </summary>
        public void FiltraRigheAssistenziali(RigaEnasarcoDalAl rigaEnasarcoDalAl)
        {
            if (rigaEnasarcoDalAl != null)
            {
                if (this.ATTAgentiAliquoteAssistenzialiScaglioniCompleto != null)
                {
                    this.ATTAgentiAliquoteAssistenzialiScaglioni.Clear();
                    foreach (RigaEnasarcoScaglioni r in this.ATTAgentiAliquoteAssistenzialiScaglioniCompleto.Where(p => p.IdValidita == rigaEnasarcoDalAl.IdValidita && p.IdParametri == rigaEnasarcoDalAl.IdParametri))
                        this.ATTAgentiAliquoteAssistenzialiScaglioni.Add(r);
                }
            }
        }

        /// <summary>
        /// Overwrites IdParametri on every row in the three Completo lists with this entity's
        /// current value and marks each row Added, including rows that were loaded rather than
        /// created. The visible lists are not touched directly. All three Completo lists must be
        /// set first.
        /// </summary>
        public void PreparaListe()
        {
            // Because filters and deletes match on IdParametri, after this call rows match only
            // periods carrying this same IdParametri.
            this.ATTAgentiMassimaliPrevidenzialiCompleto.ForEach(p => { p.IdParametri = IdParametri; p.State = EstroAF.EntityState.Added; });
            this.ATTAgentiMinimaliPrevidenzialiCompleto.ForEach(p => { p.IdParametri = IdParametri; p.State = EstroAF.EntityState.Added; });
            this.ATTAgentiAliquoteAssistenzialiScaglioniCompleto.ForEach(p => { p.IdParametri = IdParametri; p.State = EstroAF.EntityState.Added; });
        }

        /// <summary>
        /// Adds the row to the massimali or minimali Completo list, chosen by isMassimale, only
        /// when no row with the same IdParametri, IdValidita and IdDettaglio is there. An existing
        /// match is neither replaced nor updated. Example: if the list holds (1, 10, 3), passing
        /// (1, 10, 3) adds nothing and passing (1, 10, 4) appends it. The visible list is not
        /// updated.
        /// </summary>
        public void AggiornaMassimaliMinimaliCompleta(RigaMassimaliMinimaliEnasarco rigaMassimaleMinimale, bool isMassimale)
        {
            if (isMassimale)
            {
                bool esiste = ATTAgentiMassimaliPrevidenzialiCompleto.Find(p => p.IdParametri == rigaMassimaleMinimale.IdParametri && p.IdValidita == rigaMassimaleMinimale.IdValidita && p.IdDettaglio == rigaMassimaleMinimale.IdDettaglio) != null;
                if (!esiste)
                    ATTAgentiMassimaliPrevidenzialiCompleto.Add(rigaMassimaleMinimale);
            }
            else
            {
                bool esiste = ATTAgentiMinimaliPrevidenzialiCompleto.Find(p => p.IdParametri == rigaMassimaleMinimale.IdParametri && p.IdValidita == rigaMassimaleMinimale.IdValidita && p.IdDettaglio == rigaMassimaleMinimale.IdDettaglio) != null;
                if (!esiste)
                    ATTAgentiMinimaliPrevidenzialiCompleto.Add(rigaMassimaleMinimale);
            }
        }
        /// <summary>
        /// Same add-if-absent rule for scaglioni, keyed on IdParametri, IdValidita and IdScaglione.
        /// An existing row with those keys stays as it is, and the visible list is not updated.
        /// </summary>
        public void AggiornaScaglioniCompleta(RigaEnasarcoScaglioni rigaEnasarcoScaglioni)
        {
            bool esiste = ATTAgentiAliquoteAssistenzialiScaglioniCompleto.Find(p => p.IdParametri == rigaEnasarcoScaglioni.IdParametri && p.IdValidita == rigaEnasarcoScaglioni.IdValidita && p.IdScaglione == rigaEnasarcoScaglioni.IdScaglione) != null;
            if (!esiste)
                ATTAgentiAliquoteAssistenzialiScaglioniCompleto.Add(rigaEnasarcoScaglioni);

        }
        #endregion
    }
}
