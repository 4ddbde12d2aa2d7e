/*
 * Describes the print of reminder types, choosing between a summary and a detailed report source
 * and carrying a from/to reminder range. It derives from InvioMailBaseReportEntity directly rather
 * than from StampeSollecitiReportEntity, so it has none of that class's date or customer fields.
 * OnIsValid adds no messages.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologieSollecitiReportEntity : InvioMailBaseReportEntity
    {
        private int mDalSollecito;
        private int mAlSollecito;
        private TipoStampaSinteticaDettagliata mTipoStampa;

        protected override void FetchReportSource(string propertyName)
        {
            base.FetchReportSource(propertyName);

            // Only a propertyName of TipoStampa leads to a choice, made after the base call so it
            // replaces whatever the base selected. A TipoStampa value other than Sintetica or
            // Dettagliata matches no case and leaves the base selection in place.
            if (propertyName == "TipoStampa")
            {
                switch (TipoStampa)
                {
                    case TipoStampaSinteticaDettagliata.Sintetica:
                        ReportSources.SelectedItem = ReportSources["TipiSollecitoSintetica"];
                        break;
                    case TipoStampaSinteticaDettagliata.Dettagliata:
                        ReportSources.SelectedItem = ReportSources["TipiSollecito"];
                        break;
                }
            }
        }

        #region IValidable
        protected override void OnIsValid(MessageList messageList) { }
        #endregion

        /// <summary>
        /// DalSollecito and AlSollecito both name TipoSollecito as the source property in their
        /// mapping attribute.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoSollecito")]
        public int DalSollecito
        {
            get { return this.mDalSollecito; }
            set
            {
                if (mDalSollecito == value) return;
                this.RaiseNotifyPropertyChanging("DalSollecito");
                this.mDalSollecito = value;
                this.RaiseNotifyPropertyChanged("DalSollecito");
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoSollecito")]
        public int AlSollecito
        {
            get { return this.mAlSollecito; }
            set
            {
                if (mAlSollecito == value) return;
                this.RaiseNotifyPropertyChanging("AlSollecito");
                this.mAlSollecito = value;
                this.RaiseNotifyPropertyChanged("AlSollecito");
            }
        }

        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get { return this.mTipoStampa; }
            set
            {
                // The TipoStampa literal passed to the notifications must match the string tested
                // in FetchReportSource.
                if (mTipoStampa == value) return;
                this.RaiseNotifyPropertyChanging("TipoStampa");
                this.mTipoStampa = value;
                this.RaiseNotifyPropertyChanged("TipoStampa");
            }
        }

    }
}
