/*
 * Collects the options for a report: a year, four detail flags passed as formula values, and a
 * flag that chooses between two report sources. Setters raise changing and changed notifications
 * only when the value actually differs. Validation rejects a year left at 0. FetchReportSource
 * handles only the ReportSources and DataCompetenzaIva property names. For either one it selects
 * one of two named report sources according to DataCompetenzaIva.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class DatiSoggettiIvaConsumatoriFinaliReportEntity : Common.InvioMailBaseReportEntity
    {
        /// <summary>
        /// Defaults to 0, which OnIsValid reports as an unset year.
        /// </summary>
        private Int16 mAnno;


        /// <summary>
        /// The year is sent both as a formula value and as a location parameter.
        /// </summary>
        [DataParameter(Group = "Formulas"),
         DataParameter(Group = "LocationParameters")]
        [DataMember()]
        public Int16 Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }


        private bool mDettaglioSezionale;

        [DataParameter(Group = "Formulas")]
        [DataMember()]
        public bool DettaglioSezionale
        {
            get { return mDettaglioSezionale; }
            set
            {
                if (mDettaglioSezionale != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioSezionale");
                    mDettaglioSezionale = value;
                    RaiseNotifyPropertyChanged("DettaglioSezionale");
                }
            }
        }

        private bool mGestioneAttivitaSeparate;
        [DataParameter(Group = "Formulas")]
        [DataMember()]
        public bool GestioneAttivitaSeparate
        {
            get { return mGestioneAttivitaSeparate; }
            set
            {
                if (mGestioneAttivitaSeparate != value)
                {
                    RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
                    mGestioneAttivitaSeparate = value;
                    RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
                }
            }
        }

        private Boolean mDettaglioRegione;
        [DataParameter(Group = "Formulas")]
        [DataMember()]
        public Boolean DettaglioRegione
        {
            get
            {
                return mDettaglioRegione;
            }
            set
            {
                if (mDettaglioRegione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioRegione");
                    mDettaglioRegione = value;
                    RaiseNotifyPropertyChanged("DettaglioRegione");
                }
            }
        }

        private Boolean mDettaglioAnagrafica;
        [DataParameter(Group = "Formulas")]
        [DataMember()]
        public Boolean DettaglioAnagrafica
        {
            get
            {
                return mDettaglioAnagrafica;
            }
            set
            {
                if (mDettaglioAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioAnagrafica");
                    mDettaglioAnagrafica = value;
                    RaiseNotifyPropertyChanged("DettaglioAnagrafica");
                }
            }
        }

        /// <summary>
        /// Not tagged as a DataParameter; in this class it only decides which report source
        /// FetchReportSource selects.
        /// </summary>
        private bool mDataCompetenzaIva;
        [DataMember()]
        public bool DataCompetenzaIva
        {
            get { return mDataCompetenzaIva; }
            set
            {
                if (mDataCompetenzaIva != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaIva");
                    mDataCompetenzaIva = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaIva");
                }
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // An Int16 year left unassigned is 0, so this catches a missing year. Negative or
            // implausible years are not rejected here.
            if (Anno == 0)
            {
                messageList.Add(new MessageItem("Impostare l'anno di elaborazione.", -1, "Anno", MessageType.Error));
            }
        }

        /// <summary>
        /// Receives the name of a property and returns without doing anything for any name other
        /// than the two tested below.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            // Besides the flag itself, the name ReportSources also triggers the choice, so the
            // selection is reapplied for either name.
            if (propertyName == "ReportSources" || propertyName == "DataCompetenzaIva")
            {
                // Example: DataCompetenzaIva true selects the entry keyed DichiarazioneVTDataIva,
                // and false selects the entry keyed DichiarazioneVT.
                if (DataCompetenzaIva)
                {
                    ReportSources.SelectedItem = ReportSources["DichiarazioneVTDataIva"];
                }
                else
                {
                    ReportSources.SelectedItem = ReportSources["DichiarazioneVT"];
                }
            }
        }
    }
}
