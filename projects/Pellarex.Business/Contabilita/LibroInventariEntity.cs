/*
 * Carries the parameters of the inventory book report: financial year, date bounds, detail and
 * layout flags, the lists to include, page-heading data and the account mask. Most properties are
 * serialized through compare-then-notify setters, and those marked with DataParameter are
 * published in the formulas group. OnIsValid rejects a missing year. FetchReportSource takes a
 * property name and, for the source list or either layout flag, selects a layout by name from
 * ReportSources. SettaParametriAzienda copies the three heading values from a company parameter
 * object through the same setters, so they raise the usual notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Parameters for the inventory book report. OnIsValid requires an Esercizio. FetchReportSource
    /// picks one of three layouts from Contrapposto and SoloSaldiConti.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class LibroInventariEntity : InvioMailBaseReportEntity
    {
	    /// <summary>
	    /// Each field is read and written only through its property, and the setter decides whether
	    /// notifications fire. Writing a field directly would skip them.
	    /// </summary>
	    private short mEsercizio;
	    private DateTime mDataDal;
	    private DateTime mDataAl;
	    private bool mNonFormattato;
	    private short mLivelloDettaglio;
	    private bool mSoloSaldiConti;
	    private bool mContrapposto;
	    private bool mElencoClienti;
	    private bool mElencoFornitori;
	    private bool mDatiCespiti;
	    private string mNote;
	    private bool mIntestaBollato;
	    private int mNumeroPaginaIniziale;
	    private bool mAbilitaConservazioneSostitutiva;
	    private string mMaskConto;
	    private short mNumeroLivelliPianoConti;
	    private short mMaxLivello;
	    private string mRagioneSocialeBollato;
	    private string mCodiceFiscaleBollato;
	    private string mPartitaIvaBollato;


	    /// <summary>
	    /// Zero means no financial year was chosen and is rejected by OnIsValid.
	    /// </summary>
	    [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup)] 
        public short Esercizio
        {
            get { return mEsercizio; }
            set
            {
                // The comparison is on the short value, so setting the same year again raises no
                // events. Setting 0 after a year makes OnIsValid fail again.
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        /// <summary>
        /// DataDal and DataAl carry no DataParameter attribute and OnIsValid does not compare them,
        /// so a start date after the end date is accepted.
        /// </summary>
        [DataMember]
        public DateTime DataDal
        {
            get { return mDataDal; }
            set
            {
                if (mDataDal != value)
                {
                    RaiseNotifyPropertyChanging("DataDal");
                    mDataDal = value;
                    RaiseNotifyPropertyChanged("DataDal");
                }
            }
        }


        [DataMember]
        public DateTime DataAl
        {
            get { return mDataAl; }
            set
            {
                if (mDataAl != value)
                {
                    RaiseNotifyPropertyChanging("DataAl");
                    mDataAl = value;
                    RaiseNotifyPropertyChanged("DataAl");
                }
            }
        }


        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "NonFormattato")]
        public bool NonFormattato
        {
            get { return mNonFormattato; }
            set
            {
                if (mNonFormattato != value)
                {
                    RaiseNotifyPropertyChanging("NonFormattato");
                    mNonFormattato = value;
                    RaiseNotifyPropertyChanged("NonFormattato");
                }
            }
        }


        /// <summary>
        /// LivelloDettaglio is serialized but not published as a formula parameter, unlike
        /// MaxLivello. Neither is checked against NumeroLivelliPianoConti here.
        /// </summary>
        [DataMember]
        public short LivelloDettaglio
        {
            get { return mLivelloDettaglio; }
            set
            {
                if (mLivelloDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("LivelloDettaglio");
                    mLivelloDettaglio = value;
                    RaiseNotifyPropertyChanged("LivelloDettaglio");
                }
            }
        }


        /// <summary>
        /// Example: with Contrapposto false, setting SoloSaldiConti true selects
        /// LibroInventariScalare, and clearing it again selects LibroInventari.
        /// </summary>
        [DataMember]
        public bool SoloSaldiConti
        {
            get { return mSoloSaldiConti; }
            set
            {
                if (mSoloSaldiConti != value)
                {
                    RaiseNotifyPropertyChanging("SoloSaldiConti");
                    mSoloSaldiConti = value;
                    RaiseNotifyPropertyChanged("SoloSaldiConti");
                }
            }
        }


        /// <summary>
        /// When both Contrapposto and SoloSaldiConti are true, Contrapposto wins in
        /// FetchReportSource.
        /// </summary>
        [DataMember]
        public bool Contrapposto
        {
            get { return mContrapposto; }
            set
            {
                if (mContrapposto != value)
                {
                    RaiseNotifyPropertyChanging("Contrapposto");
                    mContrapposto = value;
                    RaiseNotifyPropertyChanged("Contrapposto");
                }
            }
        }
	    
        /// <summary>
        /// ElencoClienti, ElencoFornitori and DatiCespiti are independent flags published in the
        /// formulas group. None of them affects layout selection or validation.
        /// </summary>
        [DataMember]
	    [DataParameter(Group = DataParameter.FormulasGroup)] 
	    public bool ElencoClienti
		{
            get { return mElencoClienti; }
			set 
			{
	            if (mElencoClienti != value)
		        {
		            RaiseNotifyPropertyChanging("ElencoClienti");
		            mElencoClienti = value;
		            RaiseNotifyPropertyChanged("ElencoClienti");
		        }
			}
		}

        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup)] 
        public bool ElencoFornitori
		{
            get { return mElencoFornitori; }
			set 
			{
	            if (mElencoFornitori != value)
		        {
		            RaiseNotifyPropertyChanging("ElencoFornitori");
		            mElencoFornitori = value;
		            RaiseNotifyPropertyChanged("ElencoFornitori");
		        }
			}
		}

        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup)] 
        public bool DatiCespiti
		{
            get { return mDatiCespiti; }
			set 
			{
	            if (mDatiCespiti != value)
		        {
		            RaiseNotifyPropertyChanging("DatiCespiti");
		            mDatiCespiti = value;
		            RaiseNotifyPropertyChanged("DatiCespiti");
		        }
			}
		}

        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup)] 
        public string Note
        {
            get { return mNote; }
			set
            {
	            // Note is stored as given. Null and an empty string count as different values
	            // here, so moving between them raises both notifications.
	            if (mNote != value)
		        {
		            RaiseNotifyPropertyChanging("Note");
		            mNote = value;
		            RaiseNotifyPropertyChanged("Note");
		        }
	        }
		}


        /// <summary>
        /// RagioneSocialeBollato, CodiceFiscaleBollato and PartitaIvaBollato below are filled from
        /// the company parameters by SettaParametriAzienda.
        /// </summary>
        [DataMember]
        public bool IntestaBollato
        {
            // Setting IntestaBollato does not fill or clear the heading fields. Only
            // SettaParametriAzienda or a direct assignment changes them.
            get { return mIntestaBollato; }
			set 
			{
	            if (mIntestaBollato != value)
		        {
		            RaiseNotifyPropertyChanging("IntestaBollato");
		            mIntestaBollato = value;
		            RaiseNotifyPropertyChanged("IntestaBollato");
		        }
			}
		}

        [DataMember]
        public int NumeroPaginaIniziale
        {
            // No lower bound is enforced, so a start page of 0 or a negative number is accepted.
            get { return mNumeroPaginaIniziale; }
            set
            {
                if (mNumeroPaginaIniziale != value)
                {
                    RaiseNotifyPropertyChanging("NumeroPaginaIniziale");
                    mNumeroPaginaIniziale = value;
                    RaiseNotifyPropertyChanged("NumeroPaginaIniziale");
                }
            }
        }

        [DataMember]
        public bool AbilitaConservazioneSostitutiva
        {
            get { return mAbilitaConservazioneSostitutiva; }
			set 
			{
	            if (mAbilitaConservazioneSostitutiva != value)
		        {
		            RaiseNotifyPropertyChanging("AbilitaConservazioneSostitutiva");
		            mAbilitaConservazioneSostitutiva = value;
		            RaiseNotifyPropertyChanged("AbilitaConservazioneSostitutiva");
		        }
			}
		}

        /// <summary>
        /// Fixed to ContiGenerici. It has no setter and no DataMember attribute, so it is neither
        /// serialized nor notified.
        /// </summary>
        public TipoBilancio TipoBilancio => TipoBilancio.ContiGenerici;

        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup)] 
        public string MaskConto
        {
            // The mask is stored and published as given. No format check is applied to it here.
            get { return mMaskConto; }
			set 
			{
	            if (mMaskConto != value)
		        {
		            RaiseNotifyPropertyChanging("MaskConto");
		            mMaskConto = value;
		            RaiseNotifyPropertyChanged("MaskConto");
		        }
			}
		}

        [DataMember]
        public short NumeroLivelliPianoConti
        {
            // NumeroLivelliPianoConti is serialized but not published as a parameter, while
            // MaxLivello below is. The two values are not compared here.
            get { return mNumeroLivelliPianoConti; }
			set 
			{
	            if (mNumeroLivelliPianoConti != value)
		        {
		            RaiseNotifyPropertyChanging("NumeroLivelliPianoConti");
		            mNumeroLivelliPianoConti = value;
		            RaiseNotifyPropertyChanged("NumeroLivelliPianoConti");
		        }
			}
		}

        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup)] 
        public short MaxLivello
        {
            get { return mMaxLivello; }
			set 
			{
	            if (mMaxLivello != value)
		        {
		            RaiseNotifyPropertyChanging("MaxLivello");
		            mMaxLivello = value;
		            RaiseNotifyPropertyChanged("MaxLivello");
		        }
			}
		}

        [DataMember]
        public string RagioneSocialeBollato
        {
            // The public setter allows direct assignment, but a later call to
            // SettaParametriAzienda overwrites whatever was set here.
            get { return mRagioneSocialeBollato; }
            set
            {
                if (mRagioneSocialeBollato != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSocialeBollato");
                    mRagioneSocialeBollato = value;
                    RaiseNotifyPropertyChanged("RagioneSocialeBollato");
                }
            }
        }

        [DataMember]
        public string CodiceFiscaleBollato
        {
            get { return mCodiceFiscaleBollato; }
            set
            {
                if (mCodiceFiscaleBollato != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscaleBollato");
                    mCodiceFiscaleBollato = value;
                    RaiseNotifyPropertyChanged("CodiceFiscaleBollato");
                }
            }
        }

        [DataMember]
        public string PartitaIvaBollato
        {
            get { return mPartitaIvaBollato; }
            set
            {
                if (mPartitaIvaBollato != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIvaBollato");
                    mPartitaIvaBollato = value;
                    RaiseNotifyPropertyChanged("PartitaIvaBollato");
                }
            }
        }

        /// <summary>
        /// Not a DataMember and raises no notifications, so a serialized copy does not carry it.
        /// </summary>
        public bool Comparato { get; set; }

        protected override void OnIsValid(MessageList messageList)
        {
            // Base checks run first, so any messages they add come before the year message in the
            // list.
            base.OnIsValid(messageList);
            // Only zero is rejected. No range is checked on the year value itself.
            if (Esercizio == 0)
            {
                messageList.Add(new MessageItem(
                        "Non è stato selezionato l'Esercizio di riferimento"));
            }
        }

        /// <summary>
        /// Layout choice, in order: Contrapposto true gives LibroInventariContrapposto. Otherwise
        /// SoloSaldiConti true gives LibroInventariScalare. Otherwise LibroInventari. Example:
        /// Contrapposto true with SoloSaldiConti true still gives LibroInventariContrapposto.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            // Reacts only to the report list and these two flags. A change to any other property
            // leaves the selected layout as it is.
            if ((propertyName == "ReportSources") || (propertyName == "SoloSaldiConti") || (propertyName == "Contrapposto"))
            {
                if (Contrapposto)
                {
                    // The layout is looked up by an exact string key, which ties these three names
                    // to the entries registered in ReportSources. Example: Contrapposto true
                    // selects LibroInventariContrapposto whatever SoloSaldiConti holds.
                    ReportSources.SelectedItem = ReportSources["LibroInventariContrapposto"];
                    // The early returns keep a lower-priority layout from overwriting the one just
                    // chosen.
                    return;
                }
                if (SoloSaldiConti)
                {
                    ReportSources.SelectedItem = ReportSources["LibroInventariScalare"];
                    return;
                }
                // This line is reached only when both flags are false. Example: Contrapposto false
                // and SoloSaldiConti false select LibroInventari.
                ReportSources.SelectedItem = ReportSources["LibroInventari"];
            }
        }

        /// <summary>
        /// Goes through the setters, so each changed field raises its notifications. A null
        /// argument throws at the first read, before any field is changed.
        /// </summary>
        public void SettaParametriAzienda(ParametriAziendaContabili parametriazienda)
        {
            // The three values are assigned in this order, so a listener sees
            // RagioneSocialeBollato change first. A value equal to the current one raises nothing
            // for that property.
            RagioneSocialeBollato = parametriazienda.RagioneSocialeBollato;
            CodiceFiscaleBollato = parametriazienda.CodiceFiscaleBollato;
            PartitaIvaBollato = parametriazienda.PartitaIvaBollato;
        }
    }
}
