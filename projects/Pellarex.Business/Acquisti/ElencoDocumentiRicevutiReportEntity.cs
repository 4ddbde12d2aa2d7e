/*
 * Base filter entity for reports that list received purchase documents. It adds category, analytic
 * cause, commessa and sottocommessa string filters, each with a setter that notifies only on
 * change. It maps the report onto the purchase tables: headers in PasDocTeste, rows in
 * PasDocRighe, properties in PasProprieta and counterparts in the supplier registry. The document
 * family is fixed to CicloPassivo. Subclasses set TipoDocumento and add status filters, and the
 * customer DDT variant replaces only AnagraficaTableName.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ElencoDocumentiRicevutiReportEntity : ElencoDocumentoOperativoReportEntity
    {
        #region field

        private string mCategoria;
        private string mCausaleAnalitica;
        private string mCommessa;
        private string mSottocommessa;

        #endregion

        public ElencoDocumentiRicevutiReportEntity()
        {
        }

        #region DataMember

        [DataMember]
        [StringLen(10)]
        public string Categoria
        {
            get
            {
                return mCategoria;
            }
            set
            {
                // String inequality here is ordinal, so a change of letter case alone fires both
                // events, and so does going from null to an empty string.
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoDocumentiRicevutiReport.Categoria.Name);
                    mCategoria = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoDocumentiRicevutiReport.Categoria.Name);
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "CausaleAnalitica")]
        public string CausaleAnalitica
        {
            get
            {
                return mCausaleAnalitica;
            }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoDocumentiRicevutiReport.CausaleAnalitica.Name);
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoDocumentiRicevutiReport.CausaleAnalitica.Name);
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "Commessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoDocumentiRicevutiReport.Commessa.Name);
                    mCommessa = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoDocumentiRicevutiReport.Commessa.Name);
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "Sottocommessa")]
        public string Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoDocumentiRicevutiReport.Sottocommessa.Name);
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoDocumentiRicevutiReport.Sottocommessa.Name);
                }
            }
        }

        #endregion

        #region EstroIgnore

        /// <summary>
        /// EstroJsonIgnore keeps the table-name properties out of the JSON form, since they are
        /// constant per class and hold no filter value.
        /// </summary>
        [EstroJsonIgnore]
        public override string TableName
        {
            get { return DbConstant.PasDocTeste; }
        }

        /// <summary>
        /// tabella delle righe della vista utilizzata per il report
        /// come il campo id, anche il campo TableName è necessario
        /// </summary>
        [EstroJsonIgnore]
        public string TableNameRighe
        {
            get { return DbConstant.PasDocRighe; }
        }

        [EstroJsonIgnore]
        public override string ProprietaTableName
        {
            get { return DbConstant.PasProprieta; }
        }

        [EstroJsonIgnore]
        public override string AnagraficaTableName
        {
            get { return DbConstant.StdAnagraficaFornitori; }
        }

        /// <summary>
        /// All received-document reports fall in the passive cycle; none of the subclasses shown
        /// here overrides this.
        /// </summary>
        public override Pellarex.Enum.TipoFamigliaDocumento TipoFamiglia
        {
            get
            {
                return Pellarex.Enum.TipoFamigliaDocumento.CicloPassivo;
            }
        }
        #endregion

        /// <summary>
        /// Empty validation: the four string filters are never checked here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
