/*
 * Carries the search parameters for printing Intrastat lists: year, section, list type, period,
 * detail flag, registry id and VAT code, each with a setter that notifies only on a real change.
 * The constructor seeds Anno from the application date in UserContext. OnIsValid appends errors
 * for an unsupported list type, a year before 2010 and a zero period. FetchReportSource reacts to
 * changes of Lista, Elenco, DettaglioDocumento or ReportSources by selecting the matching named
 * report from the inherited ReportSources collection. Changing any of those three properties can
 * therefore switch the selected report.
 */
namespace Pellarex.Intrastat
{
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    /// <summary>
    /// Entity : parametri di ricerca per gli elenchi intrastat
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListaElenchiIntrastatEntity : InvioMailBaseReportEntity
    {
        private short mAnno;

        private TipoSezioneModelloIntrastat mLista;

        private TipoElencoIntrastat mElenco;

        /// <summary>
        /// Periodo starts at 0, which OnIsValid rejects, so it has to be set before validation can
        /// pass.
        /// </summary>
        private short mPeriodo;

        private bool mDettaglioDocumento;

        private int mIdAnagrafica;

        private string mCodiceIva;

        public ListaElenchiIntrastatEntity()
            : base()
        {
            // Anno is assigned through its property, so a changing and changed pair is raised
            // during construction. The year is cast to short, which holds any four-digit year.
            this.Anno = (short)UserContext.Current.DataApplicazione.Year;
        }

        [DataMember]
        public TipoElencoIntrastat Elenco
        {
            get
            {
                return this.mElenco;
            }

            set
            {
                if (this.mElenco != value)
                {
                    this.RaiseNotifyPropertyChanging("Elenco");
                    this.mElenco = value;
                    this.RaiseNotifyPropertyChanged("Elenco");
                }
            }
        }

        [DataMember]
        public short Anno
        {
            get
            {
                return this.mAnno;
            }

            set
            {
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        [DataMember]
        public TipoSezioneModelloIntrastat Lista
        {
            get
            {
                return this.mLista;
            }

            set
            {
                if (this.mLista != value)
                {
                    this.RaiseNotifyPropertyChanging("Lista");
                    this.mLista = value;
                    this.RaiseNotifyPropertyChanged("Lista");
                }
            }
        }

        [DataMember]
        public short Periodo
        {
            get
            {
                return this.mPeriodo;
            }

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

        [DataMember]
        public bool DettaglioDocumento
        {
            get
            {
                return this.mDettaglioDocumento;
            }

            set
            {
                if (this.mDettaglioDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioDocumento");
                    this.mDettaglioDocumento = value;
                    this.RaiseNotifyPropertyChanged("DettaglioDocumento");
                }
            }
        }

        /// <summary>
        /// Overrides the base property but keeps the value in this class's own field, raising
        /// notices under the name IdAnagrafica.
        /// </summary>
        [DataMember]
        public override int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }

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
        /// StringLen caps the VAT code at 16 characters; this setter itself does not check the
        /// length.
        /// </summary>
        [DataMember]
        [StringLen(16)]
        public string CodiceIva
        {
            get
            {
                return this.mCodiceIva;
            }

            set
            {
                if (this.mCodiceIva != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceIva");
                    this.mCodiceIva = value;
                    this.RaiseNotifyPropertyChanged("CodiceIva");
                }
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first. Each check below then appends its own error
            // independently, so one call can add up to three messages, each tagged with the name
            // of the field it concerns.
            base.OnIsValid(messageList);
            // Only Acquisti and Cessioni pass, so any other list type is reported as an error.
            if (this.Elenco != TipoElencoIntrastat.Acquisti && this.Elenco != TipoElencoIntrastat.Cessioni)
            {
                messageList.Add(new MessageItem("Tipologia Elenco non valida", -1, MessageType.Error, new string[]
                {
                    "TipoElenco"
                }));
            }

            // Boundary: Anno 2009 adds an error, while 2010 and any later year pass.
            if (this.Anno < 2010)
            {
                messageList.Add(new MessageItem("Gestione valida a partire dal 2010", -1, MessageType.Error, new string[]
                {
                    "Anno"
                }));
            }

            // Only zero is rejected; this method places no other bound on Periodo.
            if (this.Periodo == 0)
            {
                messageList.Add(new MessageItem("Periodo non valido", -1, MessageType.Error, new string[]
                {
                    "Periodo"
                }));
            }
        }

        protected override void FetchReportSource(string propertyName)
        {
            // Selection runs only for these four property names. Changes to Anno, Periodo,
            // IdAnagrafica or CodiceIva leave the selected report as it is.
            if (propertyName == "ReportSources" || propertyName == "Lista" || propertyName == "Elenco" || propertyName == "DettaglioDocumento")
            {
                // Lista picks the report family. Within it, Elenco separates purchases from sales,
                // and for IntraBis only, DettaglioDocumento picks the detailed layout. A Lista
                // value not handled by the switch leaves SelectedItem unchanged.
                switch (this.Lista)
                {
                    case TipoSezioneModelloIntrastat.IntraBis:
                        // Any Elenco other than Acquisti falls into the Cessioni reports. Example:
                        // Lista IntraBis, Elenco Cessioni and DettaglioDocumento true select
                        // CessioniIntraBisDettaglio; with DettaglioDocumento false the choice is
                        // CessioniIntraBis.
                        if (this.Elenco == TipoElencoIntrastat.Acquisti)
                        {
                            if (this.DettaglioDocumento)
                            {
                                base.ReportSources.SelectedItem = base.ReportSources["AcquistiIntraBisDettaglio"];
                            }
                            else
                            {
                                base.ReportSources.SelectedItem = base.ReportSources["AcquistiIntraBis"];
                            }
                        }
                        else if (this.DettaglioDocumento)
                        {
                            base.ReportSources.SelectedItem = base.ReportSources["CessioniIntraBisDettaglio"];
                        }
                        else
                        {
                            base.ReportSources.SelectedItem = base.ReportSources["CessioniIntraBis"];
                        }

                        break;
                    case TipoSezioneModelloIntrastat.IntraTer:
                        // IntraTer ignores DettaglioDocumento: Elenco alone decides between the
                        // two report names.
                        if (this.Elenco == TipoElencoIntrastat.Acquisti)
                        {
                            base.ReportSources.SelectedItem = base.ReportSources["AcquistiIntraTer"];
                        }
                        else
                        {
                            base.ReportSources.SelectedItem = base.ReportSources["CessioniIntraTer"];
                        }

                        break;
                    case TipoSezioneModelloIntrastat.IntraQuater:
                        // IntraQuater and IntraQuinquies each map to a single report, whatever
                        // Elenco and DettaglioDocumento hold.
                        base.ReportSources.SelectedItem = base.ReportSources["IntraQuater"];
                        break;

                    case TipoSezioneModelloIntrastat.IntraQuinquies:
                        base.ReportSources.SelectedItem = base.ReportSources["IntraQuinquies"];
                        break;

                    case TipoSezioneModelloIntrastat.Dispatch:
                        // The key for Dispatch is the string IntraSexsies, not the enum member
                        // name, so renaming either the enum member or the report entry means
                        // updating this line.
                        base.ReportSources.SelectedItem = base.ReportSources["IntraSexsies"];
                        break;
                }
            }
        }
    }
}
