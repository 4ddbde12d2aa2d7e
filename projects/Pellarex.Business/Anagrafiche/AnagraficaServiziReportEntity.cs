/*
 * Holds the parameters of a report over service records and chooses which of its two layouts to
 * print. Every setter follows one pattern: it compares the new value with the field and, only when
 * they differ, raises the changing notification, stores the value and raises the changed
 * notification. Re-assigning an equal value is therefore silent. FetchReportSource maps the print
 * type to a named entry of ReportSources. DmsReportAttachment ties the produced report to the
 * AnagraficaArticoli item through the lower code bound.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnagraficaServiziReportEntity : InvioMailBaseReportEntity
    {
        #region Members

        /// <summary>
        /// The print type chosen for the report; in FetchReportSource only Sintetica selects the
        /// summary layout, and any other value selects the detailed one.
        /// </summary>
        TipoStampaSinteticaDettagliata mTipoStampa;
        /// <summary>
        /// CodiceDa and CodiceA are the lower and upper bounds of the code range; both are filled
        /// from the same Articolo input property and limited to 50 characters.
        /// </summary>
        private string mCodiceDa;
        private string mCodiceA;
        private string mDescrizione;
        private string mCategoriaStatistica;

        #endregion

        #region Properties

        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get { return mTipoStampa; }
            set
            {
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampa");
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "Articolo")]
        [StringLen(50)]
        public string CodiceDa
        {
            get { return mCodiceDa; }
            set
            {
                // String inequality compares contents, so an equal string is ignored, while null
                // and an empty string count as different and switching between them raises both
                // notifications.
                if (mCodiceDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "Articolo")]
        [StringLen(50)]
        public string CodiceA
        {
            get { return mCodiceA; }
            set
            {

                if (mCodiceA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceA");
                    mCodiceA = value;
                    RaiseNotifyPropertyChanged("CodiceA");
                }
            }
        }


        /// <summary>
        /// Declared in the RecordSelections group against field Descrizione of
        /// MAGAnagraficaArticoli with the Like operator and IgnoreIfDefault set;
        /// CategoriaStatistica below uses Equal on field CodStat of the same table.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Descrizione")]
        [DataParameter(Group = "RecordSelections", FieldName = "Descrizione", TableName = "MAGAnagraficaArticoli", Operator = Operator.Like, IgnoreIfDefault = true)]
        public string Descrizione
        {
            get { return mDescrizione; }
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

        [DataMember]
        [MapInputProperty(SourcePropertyName = "CategoriaStatistica")]
        [DataParameter(Group = "RecordSelections", FieldName = "CodStat", TableName = "MAGAnagraficaArticoli", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CategoriaStatistica
        {
            get { return mCategoriaStatistica; }
            set
            {
                if (mCategoriaStatistica != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaStatistica");
                    mCategoriaStatistica = value;
                    RaiseNotifyPropertyChanged("CategoriaStatistica");
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds no messages and does not call base.OnIsValid, so neither the code range nor the
        /// filters are checked by this override.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        protected override void FetchReportSource(string propertyName)
        {
            // Any other property name leaves the current selection untouched, and the base version
            // is not called from this method.
            if (propertyName == "ReportSources" || propertyName == "TipoStampa")
            {
                // Example: TipoStampa Sintetica selects the entry keyed AnagraficaServizi, and
                // every other value selects AnagraficaServiziDettagliata.
                if (TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                {
                    ReportSources.SelectedItem = ReportSources["AnagraficaServizi"];

                }
                else
                {
                    ReportSources.SelectedItem = ReportSources["AnagraficaServiziDettagliata"];
                }


            }

        }

        public override DmsReportAttachment DmsReportAttachment()
        {
            // PkLink is CodiceDa exactly as entered, so it is null when no lower bound was given.
            var dms =
                new DmsReportAttachment
                {
                    ItemName = "AnagraficaArticoli",
                    PkLink = CodiceDa
                };
            return dms;
        }
    }
}
