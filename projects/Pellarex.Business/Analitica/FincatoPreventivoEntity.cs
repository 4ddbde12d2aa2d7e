/*
 * Carries the filters for a quotation report: a quotation id, a registry id, a date range and a
 * number range, plus class, job, cost and revenue cause codes, progress state, analytic-movement
 * flag, registry type, an id list and a detail flag. Every setter compares the new value with the
 * old one and raises Changing before the write and Changed after it only when they differ.
 * OnIsValid completes a half-filled range before it checks order. For a date range the missing
 * bound becomes the first or last day of the application date's month. For a number range the
 * missing bound is copied from the other one. DmsReportAttachment builds the attachment link from
 * IdPreventivo.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoPreventivoEntity : InvioMailBaseReportEntity
    {
        private int mIdPreventivo;

        /// <summary>
        /// Sent as report parameter IdPreventivo in the LocationParameters group. The same value is
        /// the key used by DmsReportAttachment.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "IdPreventivo"), MapInputProperty]
        public int IdPreventivo
        {
            get { return mIdPreventivo; }
            // Assigning the value the property already holds raises no notification. Every setter
            // in this class follows this pattern.
            set
            {
                if (mIdPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("IdPreventivo");
                    mIdPreventivo = value;
                    RaiseNotifyPropertyChanged("IdPreventivo");
                }
            }
        }

        private int mIdAnagrafica;

        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "IdAnagrafica"), MapInputProperty]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        private DateTime mDaDataPreventivo;

        /// <summary>
        /// Mapped from DataRegistrazione, like ADataPreventivo, so both bounds of the range filter
        /// the same source field. Its dynamic default is the first day of the month.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "DaDataPreventivo"), MapInputProperty(SourcePropertyName = "DataRegistrazione"), DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DaDataPreventivo
        {
            get { return mDaDataPreventivo; }
            set
            {
                if (mDaDataPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("DaDataPreventivo");
                    mDaDataPreventivo = value;
                    RaiseNotifyPropertyChanged("DaDataPreventivo");
                }
            }
        }

        private DateTime mADataPreventivo;

        /// <summary>
        /// Its dynamic default is the last day of the month, so together with DaDataPreventivo the
        /// default range covers one calendar month.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "ADataPreventivo"), MapInputProperty(SourcePropertyName = "DataRegistrazione"), DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime ADataPreventivo
        {
            get { return mADataPreventivo; }
            set
            {
                if (mADataPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("ADataPreventivo");
                    mADataPreventivo = value;
                    RaiseNotifyPropertyChanged("ADataPreventivo");
                }
            }
        }

        private string mDaNumeroPreventivo;

        /// <summary>
        /// Unlike the date bounds, the number bounds have no DataParameter. They are limited to 20
        /// characters and both map from NumeroPreventivo.
        /// </summary>
        [DataMember()]
        [StringLen(20), MapInputProperty(SourcePropertyName = "NumeroPreventivo")]
        public string DaNumeroPreventivo
        {
            get { return mDaNumeroPreventivo; }
            set
            {
                if (mDaNumeroPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("DaNumeroPreventivo");
                    mDaNumeroPreventivo = value;
                    RaiseNotifyPropertyChanged("DaNumeroPreventivo");
                }
            }
        }

        private string mANumeroPreventivo;

        [DataMember()]
        [StringLen(20), MapInputProperty(SourcePropertyName = "NumeroPreventivo")]
        public string ANumeroPreventivo
        {
            get { return mANumeroPreventivo; }
            set
            {
                if (mANumeroPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("ANumeroPreventivo");
                    mANumeroPreventivo = value;
                    RaiseNotifyPropertyChanged("ANumeroPreventivo");
                }
            }
        }

        private string mClassePreventivo;

        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "ClassePreventivo"), MapInputProperty(SourcePropertyName = "ClassePreventivo")]
        public string ClassePreventivo
        {
            get { return mClassePreventivo; }
            set
            {
                if (mClassePreventivo != value)
                {
                    RaiseNotifyPropertyChanging("ClassePreventivo");
                    mClassePreventivo = value;
                    RaiseNotifyPropertyChanged("ClassePreventivo");
                }
            }
        }

        private string mCommessa;

        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "Commessa"), MapInputProperty(SourcePropertyName = "Commessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        private string mCodCausaleCommessaCosto;

        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "CodCausaleCommessaCosto"), MapInputProperty(SourcePropertyName = "CodCausaleCommessaCosto")]
        public string CodCausaleCommessaCosto
        {
            get { return mCodCausaleCommessaCosto; }
            set
            {
                if (mCodCausaleCommessaCosto != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleCommessaCosto");
                    mCodCausaleCommessaCosto = value;
                    RaiseNotifyPropertyChanged("CodCausaleCommessaCosto");
                }
            }
        }

        private string mCodCausaleCommessaRicavo;

        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "CodCausaleCommessaRicavo"), MapInputProperty(SourcePropertyName = "CodCausaleCommessaRicavo")]
        public string CodCausaleCommessaRicavo
        {
            get { return mCodCausaleCommessaRicavo; }
            set
            {
                if (mCodCausaleCommessaRicavo != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleCommessaRicavo");
                    mCodCausaleCommessaRicavo = value;
                    RaiseNotifyPropertyChanged("CodCausaleCommessaRicavo");
                }
            }
        }

        private Pellarex.Enum.StatoAvanzamentoPreventivoFiltro mStatoAvanzamento;

        /// <summary>
        /// The value is of type StatoAvanzamentoPreventivoFiltro, so it is sent and mapped as that
        /// enum value.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "StatoAvanzamento"), MapInputProperty(SourcePropertyName = "StatoAvanzamento")]
        public Pellarex.Enum.StatoAvanzamentoPreventivoFiltro StatoAvanzamento
        {
            get { return mStatoAvanzamento; }
            set
            {
                if (mStatoAvanzamento != value)
                {
                    RaiseNotifyPropertyChanging("StatoAvanzamento");
                    mStatoAvanzamento = value;
                    RaiseNotifyPropertyChanged("StatoAvanzamento");
                }
            }
        }

        private Pellarex.Enum.GeneraMovimentoAnaliticoFiltro mGeneraMovAnalitico;

        /// <summary>
        /// Has a DataParameter but no MapInputProperty, unlike most filters here.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "GeneraMovAnalitico")]
        public Pellarex.Enum.GeneraMovimentoAnaliticoFiltro GeneraMovAnalitico
        {
            get { return mGeneraMovAnalitico; }
            set
            {
                if (mGeneraMovAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("GeneraMovAnalitico");
                    mGeneraMovAnalitico = value;
                    RaiseNotifyPropertyChanged("GeneraMovAnalitico");
                }
            }
        }

        private TipoAnagrafica mTipoAnagrafica;

        /// <summary>
        /// Has a MapInputProperty but no DataParameter.
        /// </summary>
        [DataMember()]
        [MapInputProperty(SourcePropertyName = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        private string mElencoIdPreventivo;

        /// <summary>
        /// A single string under the name ElencoIdPreventivo, apart from the single IdPreventivo.
        /// Nothing in this class reads or checks it.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "ElencoIdPreventivo")]
        public string ElencoIdPreventivo
        {
            get { return mElencoIdPreventivo; }
            set
            {
                if (mElencoIdPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("ElencoIdPreventivo");
                    mElencoIdPreventivo = value;
                    RaiseNotifyPropertyChanged("ElencoIdPreventivo");
                }
            }
        }

        private bool mDettagliCapitoliSpesa;

        /// <summary>
        /// Mapped by its own name and sent to the report under no parameter name declared here.
        /// </summary>
        [DataMember]
        [MapInputProperty]
        public bool DettagliCapitoliSpesa
        {
            get { return mDettagliCapitoliSpesa; }
            set
            {
                if (mDettagliCapitoliSpesa != value)
                {
                    RaiseNotifyPropertyChanging("DettagliCapitoliSpesa");
                    mDettagliCapitoliSpesa = value;
                    RaiseNotifyPropertyChanged("DettagliCapitoliSpesa");
                }
            }
        }

        /// <summary>
        /// Writes to the range properties while it validates, so change notifications can fire
        /// during validation. The only error it adds is for a reversed date range.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Acts only when exactly one date bound is empty; when both are empty neither is
            // filled. The filled bound comes from the application date, not from the given bound.
            // For example, with only ADataPreventivo set to a day in January and an application
            // date in March, DaDataPreventivo becomes 1 March, and the check below then reports
            // the range.
            if (DBHelper.IsNullDate(DaDataPreventivo) && !DBHelper.IsNullDate(ADataPreventivo))
            {
                DaDataPreventivo = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
            }
            else if (!DBHelper.IsNullDate(DaDataPreventivo) && DBHelper.IsNullDate(ADataPreventivo))
            {
                ADataPreventivo = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
            }

            // Whitespace-only counts as empty. With only ANumeroPreventivo set to "15", both
            // bounds become "15", so the range selects that one number.
            if (String.IsNullOrWhiteSpace(DaNumeroPreventivo) && !String.IsNullOrWhiteSpace(ANumeroPreventivo))
            {
                DaNumeroPreventivo = ANumeroPreventivo;
            }
            else if (!String.IsNullOrWhiteSpace(DaNumeroPreventivo) && String.IsNullOrWhiteSpace(ANumeroPreventivo))
            {
                ANumeroPreventivo = DaNumeroPreventivo;
            }

            // Runs after the fill-in, so a filled date takes part in the comparison. The number
            // range is never checked for order.
            if (DaDataPreventivo > ADataPreventivo)
            {
                messageList.Add(new MessageItem("La data finale deve essere maggiore della data iniziale", -1));
            }
        }

        /// <summary>
        /// The item name is fixed. The link key is IdPreventivo as text, so an unset id gives "0".
        /// </summary>
        public override DmsReportAttachment DmsReportAttachment()
        {
            return new DmsReportAttachment()
            {
                ItemName = "PreventiviPerCommessa",
                PkLink = this.IdPreventivo.ToString()
            };
        }
    }
}
