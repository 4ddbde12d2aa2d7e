/*
 * Collects the parameters of a stock-valuation report and chooses which report layout to run.
 * SetEsercizio copies a fiscal year's code and status flags, and for a closed warehouse it forces
 * DataCalcolo to the year's end. SetMagazzino appends one RigaDepositi per warehouse to the list
 * the constructor creates, so the constructor must have run first. The costing flags are plain
 * fields, and the derived getters and FetchReportSource read them again on every call instead of
 * keeping a result. RigaDepositi and RigaDepositiTempTable are the row shapes used for the
 * warehouse list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Parameters for stock valuation. Four costing flags plus PerCategoria drive the derived
    /// TipoValSelezionato and UnicoCriterio. FetchReportSource uses them to pick one of nine report
    /// layouts.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ValorizzazioneMagazzinoEntity : CategorieArticoliRptEntity
    {
        #region "LocationParameters"
        /// <summary>
        /// Fiscal-year code, published as Esercizio; it stays 0 until SetEsercizio or the setter
        /// assigns it.
        /// </summary>
        private short mCodiceEsercizio;
        /// <summary>
        /// Single warehouse code, required and limited to 10 characters; no method here connects it
        /// to the rows in RigheDepositi.
        /// </summary>
        private string mMagazzino;
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        /// <summary>
        /// Starts at DateTime.MinValue in this class; the last-day-of-year default is only declared
        /// by the attribute on the property.
        /// </summary>
        private DateTime mDataCalcolo;
        /// <summary>
        /// TipoValSelezionato, UnicoCriterio and OnIsValid read these four costing fields directly,
        /// not through the properties.
        /// </summary>
        private bool mCostoStandard;
        private bool mUltimoCosto;
        private bool mCostoMedio;
        private bool mLifo;
        private bool mLifoPerCategoria;
        /// <summary>
        /// Category code for Lifo; no method in this class reads it.
        /// </summary>
        private string mCategoriaLifo;
        private bool mPerCategoria;
        /// <summary>
        /// Every read of TipoValSelezionato overwrites this field, so it holds either the last
        /// computed result or a value assigned since then.
        /// </summary>
        private short mTipoValSelezionato;
        /// <summary>
        /// Like mTipoValSelezionato, this field is overwritten by every read of UnicoCriterio.
        /// </summary>
        private bool mUnicoCriterio;
        private TipoDisponibile mTipoGiacenza;
        private bool mSoloValoriDiversiZero;
        private bool mTotaliCategoria;
        private bool mDettaglioDeposito;
        private bool mRaggruppaDeposito;
        /// <summary>
        /// This entity owns the list: SetMagazzino appends to it, and the setter replaces it as a
        /// whole.
        /// </summary>
        private ObservableList<RigaDepositi> mRigheDepositi;
        /// <summary>
        /// Copied from the fiscal year in SetEsercizio. MagazzinoChiuso then decides whether
        /// DataCalcolo is overwritten.
        /// </summary>
        private bool mMagazzinoDaAggiornare;
        private bool mMagazzinoChiuso;
        private bool mAbilitaConservazioneSostitutiva;
        #endregion

        #region Constructors

        /// <summary>
        /// The list is created here so SetMagazzino can add rows without a null check.
        /// DataContractSerializer does not run constructors, so a deserialized instance holds
        /// whatever list was serialized.
        /// </summary>
        public ValorizzazioneMagazzinoEntity() : base()
        {
            // This assignment goes through the property, not the field, so the changing and
            // changed notifications fire once here, with null as the old value.
            RigheDepositi = new ObservableList<RigaDepositi>();
        }

        #endregion Constructors


        #region Properties

        /// <summary>
        /// Published under the name "Esercizio" in both parameter groups, not under the property
        /// name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "Esercizio")]
        [DataParameter(Group = "Formulas", Name = "Esercizio", IgnoreIfDefault = true)]
        public short CodiceEsercizio
        {
            get { return this.mCodiceEsercizio; }
            set
            {
                if (this.mCodiceEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceEsercizio");
                    this.mCodiceEsercizio = value;
                    this.RaiseNotifyPropertyChanged("CodiceEsercizio");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [StringLen(10)]
        [Required]
        public string Magazzino
        {
            get
            {
                return mMagazzino;
            }
            set
            {
                // The comparison is by content, but an empty string and null count as different,
                // so switching between them raises notifications.
                if (mMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("Magazzino");
                    mMagazzino = value;
                    this.RaiseNotifyPropertyChanged("Magazzino");
                }
            }
        }

        /// <summary>
        /// Unlike the same pair in SituazioneInizialeDepositiEntity, these carry no DataParameter.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get
            {
                return mArticoloDa;
            }
            set
            {
                if (mArticoloDa != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    this.RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get
            {
                return mArticoloA;
            }
            set
            {
                if (mArticoloA != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    this.RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = "LocationParameters")]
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
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Defaults to the last day of the fiscal year. SetEsercizio overwrites it with the year's end date
        /// when the warehouse is closed. DataIncongruente is not computed from it here.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfFiscalYear)]
        public DateTime DataCalcolo
        {
            get
            {
                return mDataCalcolo;
            }
            set
            {
                if (mDataCalcolo != value)
                {
                    // Also raised when SetEsercizio forces the year's end date, because that path
                    // uses this setter.
                    this.RaiseNotifyPropertyChanging("DataCalcolo");
                    mDataCalcolo = value;
                    this.RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool CostoStandard
        {
            get
            {
                return mCostoStandard;
            }
            set
            {
                // A costing flag raises notifications only under its own name. Nothing here raises
                // a change for TipoValSelezionato or UnicoCriterio, even though both depend on it.
                if (mCostoStandard != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoStandard");
                    mCostoStandard = value;
                    this.RaiseNotifyPropertyChanged("CostoStandard");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool UltimoCosto
        {
            get
            {
                return mUltimoCosto;
            }
            set
            {
                if (mUltimoCosto != value)
                {
                    this.RaiseNotifyPropertyChanging("UltimoCosto");
                    mUltimoCosto = value;
                    this.RaiseNotifyPropertyChanged("UltimoCosto");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool CostoMedio
        {
            get
            {
                return mCostoMedio;
            }
            set
            {
                if (mCostoMedio != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoMedio");
                    mCostoMedio = value;
                    this.RaiseNotifyPropertyChanged("CostoMedio");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool Lifo
        {
            get
            {
                return mLifo;
            }
            set
            {
                // Setting Lifo together with LifoPerCategoria still sends FetchReportSource to the
                // Lifo-per-category layouts, because that flag is tested first.
                if (mLifo != value)
                {
                    this.RaiseNotifyPropertyChanging("Lifo");
                    mLifo = value;
                    this.RaiseNotifyPropertyChanged("Lifo");
                }
            }
        }

        /// <summary>
        /// Not part of TipoValSelezionato, UnicoCriterio or the OnIsValid check. It only routes
        /// FetchReportSource to the Lifo-per-category layouts.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool LifoPerCategoria
        {
            get
            {
                return mLifoPerCategoria;
            }
            set
            {
                if (mLifoPerCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("LifoPerCategoria");
                    mLifoPerCategoria = value;
                    this.RaiseNotifyPropertyChanged("LifoPerCategoria");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string CategoriaLifo
        {
            get
            {
                return mCategoriaLifo;
            }
            set
            {
                if (mCategoriaLifo != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaLifo");
                    mCategoriaLifo = value;
                    this.RaiseNotifyPropertyChanged("CategoriaLifo");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool PerCategoria
        {
            get
            {
                return mPerCategoria;
            }
            set
            {
                // PerCategoria counts as a criterion in UnicoCriterio and OnIsValid, but not in
                // TipoValSelezionato.
                if (mPerCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("PerCategoria");
                    mPerCategoria = value;
                    this.RaiseNotifyPropertyChanged("PerCategoria");
                }
            }
        }

        /// <summary>
        /// Derived on every read. The result is 1 for standard, 2 for last, 3 for average and 4 for
        /// Lifo, but only when exactly that one costing flag is set; otherwise it is 0. Example:
        /// CostoStandard and CostoMedio both true gives 0. PerCategoria is ignored, so CostoMedio
        /// with PerCategoria gives 3.
        /// </summary>
        [DataMember]
        public short TipoValSelezionato
        {
            get
            {
                // Reset on each read, so any value assigned through the setter or by
                // deserialization is replaced at the next get. This overwrite raises no
                // notification.
                this.mTipoValSelezionato = 0;
                // The four conditions exclude one another: each needs a different single flag true
                // and the other three false. So at most one assignment runs, and the order of the
                // ifs does not matter.
                if (this.mCostoStandard == true && this.mUltimoCosto == false && this.mCostoMedio == false && this.mLifo == false)
                {
                    // Example: CostoStandard alone gives 1. With UltimoCosto also set, no branch
                    // matches and the 0 from the reset stays.
                    this.mTipoValSelezionato = 1;
                }
                if (this.mCostoStandard == false && this.mUltimoCosto == true && this.mCostoMedio == false && this.mLifo == false)
                {
                    this.mTipoValSelezionato = 2;
                }
                if (this.mCostoStandard == false && this.mUltimoCosto == false && this.mCostoMedio == true && this.mLifo == false)
                {
                    this.mTipoValSelezionato = 3;
                }
                // Lifo alone gives 4 even when LifoPerCategoria is also true, because that flag is
                // not tested here.
                if (this.mCostoStandard == false && this.mUltimoCosto == false && this.mCostoMedio == false && this.mLifo == true)
                {
                    this.mTipoValSelezionato = 4;
                }
                return this.mTipoValSelezionato;
            }
            set
            {
                // Example: with only CostoStandard true, setting 2 stores 2 and raises both
                // notifications, yet the next read returns 1.
                if (mTipoValSelezionato != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoValSelezionato");
                    mTipoValSelezionato = value;
                    this.RaiseNotifyPropertyChanged("TipoValSelezionato");
                }
            }
        }

        /// <summary>
        /// True only when exactly one of the five flags is set: the four costing flags and
        /// PerCategoria. Example: Lifo alone gives true, Lifo with PerCategoria gives false, and no
        /// flag gives false. It is recomputed on every read, so an assigned value does not last.
        /// </summary>
        [DataMember]
        public bool UnicoCriterio
        {
            get
            {
                // Starting from false means that any combination other than the five single-flag
                // patterns below ends as false.
                this.mUnicoCriterio = false;
                // As in TipoValSelezionato, the five patterns exclude one another, so at most one
                // branch assigns true.
                if (this.mCostoMedio == true && this.mCostoStandard == false && this.mUltimoCosto == false && this.mLifo == false && this.mPerCategoria == false)
                {
                    this.mUnicoCriterio = true;
                }
                if (this.mCostoMedio == false && this.mCostoStandard == true && this.mUltimoCosto == false && this.mLifo == false && this.mPerCategoria == false)
                {
                    this.mUnicoCriterio = true;
                }
                if (this.mCostoMedio == false && this.mCostoStandard == false && this.mUltimoCosto == true && this.mLifo == false && this.mPerCategoria == false)
                {
                    this.mUnicoCriterio = true;
                }
                if (this.mCostoMedio == false && this.mCostoStandard == false && this.mUltimoCosto == false && this.mLifo == true && this.mPerCategoria == false)
                {
                    this.mUnicoCriterio = true;
                }
                // PerCategoria alone gives true here while TipoValSelezionato gives 0 for the same
                // flags, so the two derived values can disagree.
                if (this.mCostoMedio == false && this.mCostoStandard == false && this.mUltimoCosto == false && this.mLifo == false && this.mPerCategoria == true)
                {
                    this.mUnicoCriterio = true;
                }
                return this.mUnicoCriterio;
            }
            set
            {
                // Example: with CostoMedio and Lifo both true, assigning true raises the
                // notifications, but the next read returns false.
                if (mUnicoCriterio != value)
                {
                    this.RaiseNotifyPropertyChanging("UnicoCriterio");
                    mUnicoCriterio = value;
                    this.RaiseNotifyPropertyChanged("UnicoCriterio");
                }
            }
        }

        /// <summary>
        /// Passed to the report as a parameter; no method in this class reads it.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public TipoDisponibile TipoGiacenza
        {
            get
            {
                return mTipoGiacenza;
            }
            set
            {
                if (mTipoGiacenza != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoGiacenza");
                    mTipoGiacenza = value;
                    this.RaiseNotifyPropertyChanged("TipoGiacenza");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool SoloValoriDiversiZero
        {
            get
            {
                return mSoloValoriDiversiZero;
            }
            set
            {
                if (mSoloValoriDiversiZero != value)
                {
                    this.RaiseNotifyPropertyChanging("SoloValoriDiversiZero");
                    mSoloValoriDiversiZero = value;
                    this.RaiseNotifyPropertyChanged("SoloValoriDiversiZero");
                }
            }
        }

        /// <summary>
        /// Serialized but not published as a report parameter, and FetchReportSource does not
        /// consult it.
        /// </summary>
        [DataMember]
        public bool TotaliCategoria
        {
            get
            {
                return mTotaliCategoria;
            }
            set
            {
                if (mTotaliCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaliCategoria");
                    mTotaliCategoria = value;
                    this.RaiseNotifyPropertyChanged("TotaliCategoria");
                }
            }
        }

        /// <summary>
        /// In FetchReportSource this wins over RaggruppaDeposito when both are true.
        /// </summary>
        [DataMember]
        public bool DettaglioDeposito
        {
            get
            {
                return mDettaglioDeposito;
            }
            set
            {
                if (mDettaglioDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioDeposito");
                    mDettaglioDeposito = value;
                    this.RaiseNotifyPropertyChanged("DettaglioDeposito");
                }
            }
        }

        /// <summary>
        /// Consulted by FetchReportSource only after DettaglioDeposito has been found false.
        /// </summary>
        [DataMember]
        public bool RaggruppaDeposito
        {
            get
            {
                return mRaggruppaDeposito;
            }
            set
            {
                if (mRaggruppaDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("RaggruppaDeposito");
                    mRaggruppaDeposito = value;
                    this.RaiseNotifyPropertyChanged("RaggruppaDeposito");
                }
            }
        }

        /// <summary>
        /// A notification fires only when the list reference is replaced. Adding rows to the
        /// current list, as SetMagazzino does, raises none here.
        /// </summary>
        [DataMember]
        public ObservableList<RigaDepositi> RigheDepositi
        {
            get
            {
                return mRigheDepositi;
            }
            set
            {
                // This is a reference comparison, so assigning the same list instance raises
                // nothing even if its contents have changed.
                if (mRigheDepositi != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheDepositi");
                    mRigheDepositi = value;
                    this.RaiseNotifyPropertyChanged("RigheDepositi");
                }
            }
        }

        [DataMember]
        [NoTemplate]
        public bool MagazzinoDaAggiornare
        {
            get
            {
                return mMagazzinoDaAggiornare;
            }
            set
            {
                if (mMagazzinoDaAggiornare != value)
                {
                    this.RaiseNotifyPropertyChanging("MagazzinoDaAggiornare");
                    mMagazzinoDaAggiornare = value;
                    this.RaiseNotifyPropertyChanged("MagazzinoDaAggiornare");
                }
            }
        }

        [DataMember]
        [NoTemplate]
        public bool MagazzinoChiuso
        {
            get
            {
                return mMagazzinoChiuso;
            }
            set
            {
                // SetEsercizio reads this back right after assigning it, to decide whether to
                // overwrite DataCalcolo.
                if (mMagazzinoChiuso != value)
                {
                    this.RaiseNotifyPropertyChanging("MagazzinoChiuso");
                    mMagazzinoChiuso = value;
                    this.RaiseNotifyPropertyChanged("MagazzinoChiuso");
                }
            }
        }

        [DataMember]
        public bool AbilitaConservazioneSostitutiva
        {
            // Serialized only: it is not published as a report parameter and no method here reads
            // it.
            get
            {
                return mAbilitaConservazioneSostitutiva;
            }
            set
            {
                if (mAbilitaConservazioneSostitutiva != value)
                {
                    this.RaiseNotifyPropertyChanging("AbilitaConservazioneSostitutiva");
                    mAbilitaConservazioneSostitutiva = value;
                    this.RaiseNotifyPropertyChanged("AbilitaConservazioneSostitutiva");
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no notification. OnIsValid only reads it.
        /// </summary>
        [DataMember]
        public bool DataIncongruente { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The two checks are independent, so both messages can be added together.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base class messages come first; the checks below only append to the list.
            base.OnIsValid(messageList);

            // PerCategoria alone satisfies this check even with no costing flag set.
            // LifoPerCategoria alone does not.
            if (mCostoMedio == false && mCostoStandard == false && mUltimoCosto == false && mLifo == false && mPerCategoria == false)
            {
                // Example: a new instance with every flag false adds this message, and for the
                // same flags FetchReportSource would pick RptValoriz.
                messageList.Add(new MessageItem("Impostare il criterio di valorizzazione", -1));
            }

            if (this.DataIncongruente == true)
            {
                messageList.Add(new MessageItem("Impostare una data di calcolo all'interno dell'esercizio indicato", -1));
            }

        }

        /// <summary>
        /// Does nothing when there are no report sources. Only the listed property names trigger a
        /// new selection. Precedence: LifoPerCategoria first, then UnicoCriterio, then
        /// DettaglioDeposito over RaggruppaDeposito.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            // Both tests are needed: without the null test, reading Count would throw, and an
            // empty collection has nothing to select.
            if (this.ReportSources != null && this.ReportSources.Count > 0)
            {
                // Names not listed, such as Magazzino, DataCalcolo, CategoriaLifo or TipoGiacenza,
                // reach default and leave the current selection unchanged.
                switch (propertyName)
                {
                    case "CostoStandard":
                    case "CostoMedio":
                    case "UltimoCosto":
                    case "Lifo":
                    case "LifoPerCategoria":
                    case "PerCategoria":
                    case "DettaglioDeposito":
                    // All eight names share one body, so the layout depends only on the current
                    // flags, not on which flag changed.
                    case "RaggruppaDeposito":
                        #region Valorizzazione per categoria
                        // Each break here leaves the switch. Both inner branches always end in
                        // break, so the Lifo-per-category block runs only when LifoPerCategoria is
                        // true.
                        if (this.LifoPerCategoria == false)
                        {
                            // Example: CostoMedio alone with DettaglioDeposito gives
                            // RptValorizCatDettDep. CostoMedio with CostoStandard and no deposit
                            // option gives RptValoriz.
                            if (this.UnicoCriterio == true)
                            {
                                // Example: PerCategoria alone makes UnicoCriterio true, so with no
                                // warehouse option the category layout RptValorizCat is chosen.
                                if (this.DettaglioDeposito == true)
                                {
                                    this.ReportSources.SelectedItem = this.ReportSources["RptValorizCatDettDep"];
                                    break;
                                }
                                // Tested only once DettaglioDeposito is false, so setting both
                                // options still gives the detail layout.
                                if (this.RaggruppaDeposito == true)
                                {
                                    this.ReportSources.SelectedItem = this.ReportSources["RptValorizCatRaggrDep"];
                                    break;
                                }
                                this.ReportSources.SelectedItem = this.ReportSources["RptValorizCat"];
                                break;
                            }
                            else
                            {
                                // Reached with no flag at all, or with two or more of the five.
                                // Example: CostoStandard with PerCategoria and RaggruppaDeposito
                                // gives RptValorizRaggrDep.
                                if (this.DettaglioDeposito == true)
                                {
                                    this.ReportSources.SelectedItem = this.ReportSources["RptValorizDettDep"];
                                    break;
                                }
                                if (this.RaggruppaDeposito == true)
                                {
                                    this.ReportSources.SelectedItem = this.ReportSources["RptValorizRaggrDep"];
                                    break;
                                }
                                this.ReportSources.SelectedItem = this.ReportSources["RptValoriz"];
                                break;
                            }
                        }
                        #endregion
                        #region Valorizzazione con lifo per categoria
                        // Reached only with LifoPerCategoria true, whatever the other costing
                        // flags are.
                        if (this.DettaglioDeposito == true)
                        {
                            // Example: LifoPerCategoria with DettaglioDeposito gives
                            // RptValorizCatLifoDettDep, whether UnicoCriterio is true or false.
                            this.ReportSources.SelectedItem = this.ReportSources["RptValorizCatLifoDettDep"];
                            break;
                        }
                        if (this.RaggruppaDeposito == true)
                        {
                            this.ReportSources.SelectedItem = this.ReportSources["RptValorizCatLifoRaggrDep"];
                            break;
                        }
                        this.ReportSources.SelectedItem = this.ReportSources["RptValorizCatLifo"];
                        // C# does not allow control to fall from one switch section into the next;
                        // this break ends the section on its last path.
                        break;
                    #endregion
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The year code and both flags are copied every time. DataCalcolo changes only for a
        /// closed warehouse; otherwise it keeps its current value.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            // esercizio is used at once, so a null argument throws before any property changes.
            this.CodiceEsercizio = esercizio.CodiceEsercizio;
            // Each assignment goes through its setter and raises notifications only for values
            // that actually change.
            this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
            this.MagazzinoChiuso = esercizio.MagazzinoChiuso;
            // Reads the value assigned just above, so the order of these two steps matters.
            if (this.MagazzinoChiuso == true)
            {
                // For a closed year, DataFine replaces any date already chosen. For an open year,
                // the chosen date stays, even one outside the year, since nothing here compares
                // them.
                DataCalcolo = esercizio.DataFine;
            }
        }

        /// <summary>
        /// Appends one row per warehouse without clearing existing rows, so a second call
        /// duplicates them. IsSelected stays at its default. A null list throws on the foreach.
        /// </summary>
        public void SetMagazzino(List<Deposito> depositi)
        {
            // Rows are appended in the order of depositi.
            foreach (Deposito deposito in depositi)
            {
                RigaDepositi Norigadeposito = new RigaDepositi();
                // Only the code and description are copied; the row keeps no reference to the
                // Deposito object.
                Norigadeposito.Deposito = deposito.CodiceDeposito;
                Norigadeposito.Descrizione = deposito.Descrizione;
                // Goes through the property getter, so the rows land in whatever list is currently
                // assigned, including one set from outside or restored by deserialization.
                this.RigheDepositi.Add(Norigadeposito);
            }
        }


        #endregion Methods
    }

    /// <summary>
    /// One selectable warehouse row in RigheDepositi: code, description and selection state.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDepositi : AbstractUpdatableEntity, ICloneable
    {
        TempTableColumnIsSelected mIsSelected;
        [DataMember]
        [Column(Name = "IsSelected")]
        public TempTableColumnIsSelected IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                if (mIsSelected != value)
                {
                    this.RaiseNotifyPropertyChanging("IsSelected");
                    mIsSelected = value;
                    this.RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Receives Deposito.CodiceDeposito in SetMagazzino.
        /// </summary>
        string mDeposito;
        [DataMember]
        [Column(Name = "Deposito")]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                if (mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Receives Deposito.Descrizione in SetMagazzino.
        /// </summary>
        string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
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
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

    }

    /// <summary>
    /// Uses the same Deposito and Descrizione column names as RigaDepositi.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDepositiTempTable : AbstractTempTableItem
    {
        /// <summary>
        /// Holds the same two values as RigaDepositi but on a different base type; nothing in this
        /// file copies values between the two.
        /// </summary>
        string mDeposito;
        [DataMember]
        [Column(Name = "Deposito")]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                if (mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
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
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
}
