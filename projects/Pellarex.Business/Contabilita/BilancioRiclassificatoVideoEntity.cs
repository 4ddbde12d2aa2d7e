/*
 * Holds the parameters for viewing a reclassified balance: the chosen scheme id, two competence
 * date ranges labelled EC and EP, which first-note kinds to include, and the detail and interim
 * flags, plus the result data and a file path. Every settable property raises changing and changed
 * notifications only when the new value differs from the stored one. SetBilancio and SetEsercizio
 * supply the scheme and fiscal-year objects, and both ImpostaDate and OnIsValid read those
 * objects. ImpostaDate derives the EP range from the fiscal year. OnIsValid first completes
 * half-filled date ranges, then records validation messages.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BilancioRiclassificatoVideoEntity : AbstractDataViewEntity
    {
        #region protected internal member
        /// <summary>
        /// Result data for the view; as with every field here, assigning a value equal to the
        /// current one raises no notification.
        /// </summary>
        private AbstractPagedData1N mBilancio;
        /// <summary>
        /// Together with mPrimeNoteDefinitive this selects the first-note kinds. OnIsValid requires
        /// at least one of the two when the provisional module is licensed, and requires the
        /// definitive one alone when it is not.
        /// </summary>
        private bool mPrimeNoteProvvisorie;
        private bool mPrimeNoteDefinitive;
        /// <summary>
        /// Scheme id; zero is treated as no scheme selected and fails validation.
        /// </summary>
        private short mIdBilancioRiclassificato;
        /// <summary>
        /// The EC and EP ranges. OnIsValid fills an unset end from its set partner, and ImpostaDate
        /// overwrites the EP pair.
        /// </summary>
        private DateTime mDataCompetenzaECDal;
        private DateTime mDataCompetenzaECAl;
        private DateTime mDataCompetenzaEPDal;
        private DateTime mDataCompetenzaEPAl;
        /// <summary>
        /// When true, ImpostaDate clears the EP range and OnIsValid stops requiring an EP range for
        /// comparative schemes.
        /// </summary>
        private bool mDettaglioConti;
        /// <summary>
        /// When true, OnIsValid requires the EC end date to be the last day of its month.
        /// </summary>
        private bool mInfrannuale;
        private string mPercorsoFile;
        private short mIdBilancioRefresh;
        #endregion

        #region costructor
        /// <summary>
        /// Starting with definitive first notes selected lets the default pass the first-note check
        /// in both license branches of OnIsValid. The new scheme object gives ImpostaDate and
        /// OnIsValid a non-null RiclassificazioneBilancioEDI before SetBilancio is called.
        /// EsercizioEDI is not assigned here and comes only from SetEsercizio.
        /// </summary>
        public BilancioRiclassificatoVideoEntity() : base()
        {
            PrimeNoteDefinitive = true;
            DettaglioConti = false;
            this.RiclassificazioneBilancioEDI = new Common.RiclassificazioneBilancio();
        }
        #endregion

        #region Public Properties
        [DataMember]
        public AbstractPagedData1N Bilancio
        {
            get
            {
                return mBilancio;
            }
            set
            {
                // The changing/changed pair fires only on a real change, so setting the same value
                // twice notifies once.
                if (mBilancio != value)
                {
                    RaiseNotifyPropertyChanging("Bilancio");
                    mBilancio = value;
                    RaiseNotifyPropertyChanged("Bilancio");
                }
            }
        }

        [DataMember]
        public bool PrimeNoteProvvisorie
        {
            get
            {
                return mPrimeNoteProvvisorie;
            }
            set
            {
                if (mPrimeNoteProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("PrimeNoteProvvisorie");
                    mPrimeNoteProvvisorie = value;
                    RaiseNotifyPropertyChanged("PrimeNoteProvvisorie");
                }
            }
        }

        /// <summary>
        /// Tagged as parameter Definitive in the Refresh group, so the parameter name differs from
        /// the property name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Definitive")]
        public bool PrimeNoteDefinitive
        {
            get
            {
                return mPrimeNoteDefinitive;
            }
            set
            {
                if (mPrimeNoteDefinitive != value)
                {
                    RaiseNotifyPropertyChanging("PrimeNoteDefinitive");
                    mPrimeNoteDefinitive = value;
                    RaiseNotifyPropertyChanged("PrimeNoteDefinitive");
                }
            }
        }

        /// <summary>
        /// Besides the Required attribute, OnIsValid reports a zero value under the key IdBilancio,
        /// the same name this property carries as a Refresh parameter.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "IdBilancio")]
        [Required(Title = "IdBilancioRiclassificato")]
        public short IdBilancioRiclassificato
        {
            get
            {
                return mIdBilancioRiclassificato;
            }
            set
            {
                if (mIdBilancioRiclassificato != value)
                {
                    RaiseNotifyPropertyChanging("IdBilancioRiclassificato");
                    mIdBilancioRiclassificato = value;
                    RaiseNotifyPropertyChanged("IdBilancioRiclassificato");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DataCompetenzaECDal")]
        public DateTime DataCompetenzaECDal
        {
            get
            {
                return mDataCompetenzaECDal;
            }
            set
            {
                if (mDataCompetenzaECDal != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaECDal");
                    mDataCompetenzaECDal = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaECDal");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DataCompetenzaECAl")]
        public DateTime DataCompetenzaECAl
        {
            get
            {
                return mDataCompetenzaECAl;
            }
            set
            {
                if (mDataCompetenzaECAl != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaECAl");
                    mDataCompetenzaECAl = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaECAl");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DataCompetenzaEPDal")]
        public DateTime DataCompetenzaEPDal
        {
            get
            {
                return mDataCompetenzaEPDal;
            }
            set
            {
                if (mDataCompetenzaEPDal != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaEPDal");
                    mDataCompetenzaEPDal = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaEPDal");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DataCompetenzaEPAl")]
        public DateTime DataCompetenzaEPAl
        {
            get
            {
                return mDataCompetenzaEPAl;
            }
            set
            {
                if (mDataCompetenzaEPAl != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaEPAl");
                    mDataCompetenzaEPAl = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaEPAl");
                }
            }
        }

        [DataMember]
        public bool DettaglioConti
        {
            get
            {
                return mDettaglioConti;
            }
            set
            {
                if (mDettaglioConti != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioConti");
                    mDettaglioConti = value;
                    RaiseNotifyPropertyChanged("DettaglioConti");
                }
            }
        }

        /// <summary>
        /// The parameter name Infrannuali is plural, unlike the property name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Infrannuali")]
        public bool Infrannuale
        {
            get
            {
                return mInfrannuale;
            }
            set
            {
                if (mInfrannuale != value)
                {
                    RaiseNotifyPropertyChanging("Infrannuale");
                    mInfrannuale = value;
                    RaiseNotifyPropertyChanged("Infrannuale");
                }
            }
        }

        [DataMember]
        public string PercorsoFile
        {
            get
            {
                return mPercorsoFile;
            }
            set
            {
                if (mPercorsoFile != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoFile");
                    mPercorsoFile = value;
                    RaiseNotifyPropertyChanged("PercorsoFile");
                }
            }
        }

        /// <summary>
        /// Read for its Comparato and IsValid flags. The protected setter means code outside the
        /// class hierarchy replaces it only through SetBilancio.
        /// </summary>
        [DataMember]
        public RiclassificazioneBilancio RiclassificazioneBilancioEDI
        {
            get;
            protected set;
        }

        /// <summary>
        /// Its EsercizioPrecedenteDefinito flag and the EsercizioPrecedente start and end dates
        /// drive the EP range. Code outside the class hierarchy sets it only through SetEsercizio.
        /// </summary>
        [DataMember]
        public Esercizio EsercizioEDI
        {
            get;
            protected set;
        }

        [DataMember]
        public short IdBilancioRefresh
        {
            get
            {
                return mIdBilancioRefresh;
            }
            set
            {
                if (mIdBilancioRefresh != value)
                {
                    RaiseNotifyPropertyChanging("IdBilancioRefresh");
                    mIdBilancioRefresh = value;
                    RaiseNotifyPropertyChanged("IdBilancioRefresh");
                }
            }
        }

        #endregion

        #region enunciation of abstract method

        /// <summary>
        /// After the base checks the steps run in a set order: scheme selected, ranges completed,
        /// EP range required for comparative schemes, ranges ordered, interim end date, first-note
        /// kinds. Completing ranges first matters. With EC Dal 01/01 and EC Al unset, Al becomes
        /// 01/01, so the later Dal &gt; Al test compares two real dates and passes. The fills go
        /// through the property setters, so they raise notifications and stay on the entity even
        /// when messages are added.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (IdBilancioRiclassificato == 0)
            {
                messageList.Add(new MessageItem("Impostare lo schema di bilancio da consultare", -1, "IdBilancio"));
            }
            // A half-filled range collapses to a single day. Only the unset end is copied, so a
            // pair that is fully set or fully unset stays as it is.
            if (!DBHelper.IsNullDate(this.DataCompetenzaECDal) && DBHelper.IsNullDate(this.DataCompetenzaECAl))
            {
                this.DataCompetenzaECAl = this.DataCompetenzaECDal;
            }

            if (DBHelper.IsNullDate(this.DataCompetenzaECDal) && !DBHelper.IsNullDate(this.DataCompetenzaECAl))
            {
                this.DataCompetenzaECDal = this.DataCompetenzaECAl;
            }

            if (!DBHelper.IsNullDate(this.DataCompetenzaEPDal) && DBHelper.IsNullDate(this.DataCompetenzaEPAl))
            {
                this.DataCompetenzaEPAl = this.DataCompetenzaEPDal;
            }

            if (DBHelper.IsNullDate(this.DataCompetenzaEPDal) && !DBHelper.IsNullDate(this.DataCompetenzaEPAl))
            {
                this.DataCompetenzaEPDal = this.DataCompetenzaEPAl;
            }


            // After the fills above, each pair is either both set or both unset. This message
            // therefore appears only when the EP pair is entirely empty for a comparative scheme
            // whose previous year is defined and whose account detail is off.
            if (RiclassificazioneBilancioEDI.Comparato && EsercizioEDI.EsercizioPrecedenteDefinito && !this.DettaglioConti)
            {
                if (DBHelper.IsNullDate(this.DataCompetenzaEPDal) || DBHelper.IsNullDate(this.DataCompetenzaEPAl))
                {
                    messageList.Add(new MessageItem("Impostare una data di inizio o fine periodo precedente", -1, "DataCompetenzaEPDal"));
                }
            }

            // A null start implies a null end at this point, so the guard skips an empty range.
            // For example, Dal 31/03 with Al 01/03 adds the message.
            if (!DBHelper.IsNullDate(this.DataCompetenzaECDal) && this.DataCompetenzaECDal > this.DataCompetenzaECAl)
            {
                // Impostare una data di inizio periodo selezionato precedente alla data di fine periodo selezionato
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataCompetenzaDal"));
            }

            if (!DBHelper.IsNullDate(this.DataCompetenzaEPDal) && this.DataCompetenzaEPDal > this.DataCompetenzaEPAl)
            {
                // Impostare una data di inizio periodo selezionato Anno Precedente precedente alla data di fine periodo selezionato Anno Precedente
                messageList.Add(new MessageItem("Impostare una data di inizio selezione Anno Precedente, precedente alla data di fine selezione", -1, "DataCompetenzaAPDal"));
            }

            // For an interim run the error is raised when the selected period's end date is not the
            // last day of its month. EC Al 31/03 passes even when EP Al is 15/03.
            if (Infrannuale)
            {
                if (this.DataCompetenzaECAl != Common.DateUtility.UltimoGiornoMese(this.DataCompetenzaECAl))
                {
                    messageList.Add(new MessageItem("In caso di elaborazione infrannuale il periodo di competenza finale deve corrispondere all'ultimo giorno del mese", -1, MessageType.Error, new string[] { "DataAl" }));
                }
            }

            // Which first-note rule applies depends on whether the provisional first-note module
            // is licensed.
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.PrimeNoteProvvisorie))
            {                
                //la prima nota provvisoria e definitiva possono coesistere
                if (!this.PrimeNoteProvvisorie && !this.PrimeNoteDefinitive)
                {
                    // One message per checkbox, so both fields are flagged.
                    messageList.Add(new MessageItem("Impostare una delle due tipologie di prima nota", -1, "PrimeNoteProvvisorie"));
                    messageList.Add(new MessageItem("Impostare una delle due tipologie di prima nota", -1, "PrimeNoteDefinitive"));
                }
            }
            else
            {
                //si usa sempre la prima nota definitiva
                if (!this.PrimeNoteDefinitive)
                {
                    // Without the module only the definitive kind counts, and the value of
                    // PrimeNoteProvvisorie is not checked.
                    messageList.Add(new MessageItem("Impostare la tipologia di prima nota", -1, "PrimeNoteDefinitive"));
                }
            }
        }
        #endregion

        /// <summary>
        /// Replaces the scheme object whose Comparato and IsValid flags ImpostaDate and OnIsValid
        /// read.
        /// </summary>
        public void SetBilancio(RiclassificazioneBilancio riclassificazioneBilancio)
        {
            RiclassificazioneBilancioEDI = riclassificazioneBilancio;
        }

        /// <summary>
        /// Supplies the fiscal year whose previous-year data ImpostaDate copies into the EP range.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            EsercizioEDI = esercizio;
        }

        /// <summary>
        /// With account detail on, the EP range is cleared. Otherwise, for a valid scheme, it takes
        /// the previous fiscal year's start and end when the scheme is comparative, the previous
        /// year is defined and an EC end date is set, and is cleared in all other cases. With no
        /// detail and a null or invalid scheme, the EP dates are left untouched.
        /// </summary>
        public void ImpostaDate()
        {
            if (DettaglioConti)
            {
                DataCompetenzaEPDal = DBHelper.NullDateValue;
                DataCompetenzaEPAl = DBHelper.NullDateValue;
            }
            else if (RiclassificazioneBilancioEDI != null && RiclassificazioneBilancioEDI.IsValid)
            {
                // All three conditions must hold. An unset EC end date alone sends control to the
                // else branch, which clears the EP range.
                if (RiclassificazioneBilancioEDI.Comparato && EsercizioEDI.EsercizioPrecedenteDefinito && !DBHelper.IsNullDate((DateTime)this.DataCompetenzaECAl))
                {
                    DataCompetenzaEPDal = EsercizioEDI.EsercizioPrecedente.DataInizio;
                    DataCompetenzaEPAl = EsercizioEDI.EsercizioPrecedente.DataFine;
                }
                else
                {
                    DataCompetenzaEPDal = DBHelper.NullDateValue;
                    DataCompetenzaEPAl = DBHelper.NullDateValue;
                }
            }
        }
    }
}
