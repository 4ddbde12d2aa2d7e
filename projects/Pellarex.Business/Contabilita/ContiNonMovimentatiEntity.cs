/*
 * Holds the options for listing accounts with no movements, such as entry type, ordering, registry
 * type and a single registry id, a check date and an account range. Only the check date is
 * validated here, on top of the base class checks. The other options are passed on through their
 * serialized members and report parameters.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.Contabilita
{
    [Serializable]
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ContiNonMovimentatiEntity : InvioMailBaseReportEntity
    {
        #region Constrctor
        public ContiNonMovimentatiEntity()
        {
        }

        #endregion

        #region Properties
        [DataMember]
        public TipoPrimaNota TipoPrimeNote
        {
            get { return mTipoPrimeNote; }
            set { if (mTipoPrimeNote != value) { this.RaiseNotifyPropertyChanging("TipoPrimeNote"); mTipoPrimeNote = value; this.RaiseNotifyPropertyChanged("TipoPrimeNote"); } }
        }
        /// <summary>
        /// The field starts at the enum's zero value until the property is set.
        /// </summary>
        private TipoPrimaNota mTipoPrimeNote;

        /// <summary>
        /// This value is derived and has no setter. It is true only when ordering is by competence
        /// date. It has no DataMember, so it is not serialized, and it raises no notification of
        /// its own when Ordinamento changes.
        /// </summary>
        [DataParameter(Name = "PerCompetenza", Group = DataParameter.LocationParametersGroup)]
        public bool PerCompetenza
        {
            get { return this.Ordinamento == TipoOrdinamento.DataCompetenza; }
        }

        [DataMember]
        public TipoOrdinamento Ordinamento
        {
            get { return mOrdinamento; }
            set { if (mOrdinamento != value) { this.RaiseNotifyPropertyChanging("Ordinamento"); mOrdinamento = value; this.RaiseNotifyPropertyChanged("Ordinamento"); } }
        }
        private TipoOrdinamento mOrdinamento;

        [DataMember, DataParameter(Name = "TipoAnagrafica", Group = DataParameter.LocationParametersGroup)]
        public TipoAnagraficaOperativa TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set { if (mTipoAnagrafica != value) { this.RaiseNotifyPropertyChanging("TipoAnagrafica"); mTipoAnagrafica = value; this.RaiseNotifyPropertyChanged("TipoAnagrafica"); } }
        }
        private TipoAnagraficaOperativa mTipoAnagrafica;

        [DataMember, DataParameter(Name = "DettaglioCliFor", Group = DataParameter.LocationParametersGroup)]
        public bool DettaglioCliFor
        {
            get { return mDettaglioCliFor; }
            set { if (mDettaglioCliFor != value) { this.RaiseNotifyPropertyChanging("DettaglioCliFor"); mDettaglioCliFor = value; this.RaiseNotifyPropertyChanged("DettaglioCliFor"); } }
        }
        private bool mDettaglioCliFor;

        /// <summary>
        /// This override keeps its own backing field and exposes the value as a report parameter.
        /// </summary>
        [DataMember, DataParameter(Name = "IdAnagrafica", Group = DataParameter.LocationParametersGroup)]
        public override int IdAnagrafica { get { return mIdAnagrafica; }
            set { if (mIdAnagrafica != value) { this.RaiseNotifyPropertyChanging("IdAnagrafica"); mIdAnagrafica = value; this.RaiseNotifyPropertyChanged("IdAnagrafica"); } }
        }
        private int mIdAnagrafica;

        /// <summary>
        /// The declared dynamic default is the application date. OnIsValid still rejects the null
        /// date, so the property must end up holding a real date.
        /// </summary>
        [DataMember, DataParameter(Name = "DataVerifica", Group = DataParameter.LocationParametersGroup), DynamicDate(DefaultValue = Pellarex.EstroAF.DynamicDateValues.AppDate)]
        public DateTime DataVerifica { get { return mDataVerifica; }
            set { if (mDataVerifica != value) { this.RaiseNotifyPropertyChanging("DataVerifica"); mDataVerifica = value; this.RaiseNotifyPropertyChanged("DataVerifica"); } }
        }
        private DateTime mDataVerifica;

        /// <summary>
        /// The account bounds are plain strings with no report-parameter attribute. Neither bound
        /// is checked here, so an empty or reversed range is not reported.
        /// </summary>
        [DataMember]
        public string ContoDal {
            get { return mContoDal; }
            set { if (mContoDal != value) { this.RaiseNotifyPropertyChanging("ContoDal"); mContoDal = value; this.RaiseNotifyPropertyChanged("ContoDal"); } }
        }
        private string mContoDal;

        [DataMember]
        public string ContoAl {
            get { return mContoAl; }
            set { if (mContoAl != value) { this.RaiseNotifyPropertyChanging("ContoAl"); mContoAl = value; this.RaiseNotifyPropertyChanged("ContoAl"); } }
        }
        private string mContoAl;
        #endregion

        #region Methods
        /// <summary>
        /// The base validation runs first, and then a missing check date is added as an error keyed
        /// to DataVerifica.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (DBHelper.IsNullDate(this.DataVerifica))
            {
                messageList.Add(new MessageItem("Impostare una data verifica", MessageItem.NULL_ID, "DataVerifica"));
            }
        }

        #endregion

    }
}
