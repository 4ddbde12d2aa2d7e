/*
 * Selection parameters for customer-order reports. It fixes the document type, keeps the order
 * status the user chose and maps that status to the closure states to filter on. The
 * CastellettoIva switch reaches the report as a formula and can be filled from company sales
 * parameters through SetParametriAzienda. DmsReportAttachment files the printed report under
 * OrdiniCliente, keyed by IdDocumento.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;


namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class FincatoOrdineDaClienteEntity : FincatoDocumentiVenditaEntity
    {
        #region Member Variables

        private StatoChiusuraDocumento mStatoDocumentoOrdine;
        private bool mOrdiniConCastellettoIVA;
        #endregion

        #region Constructor
        public FincatoOrdineDaClienteEntity()
        {
            TipoDocumento = TipologiaDocumento.OrdineDaCliente;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Serialized under the explicit name StatoDocumentoOrdine. It feeds StatoChiusuraArray,
        /// which recomputes from it on each read.
        /// </summary>
        [DataMember(Name = "StatoDocumentoOrdine")]
        public StatoChiusuraDocumento StatoDocumentoOrdine
        {
            get { return mStatoDocumentoOrdine; }
            set
            {
                if (mStatoDocumentoOrdine != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumentoOrdine");
                    mStatoDocumentoOrdine = value;
                    RaiseNotifyPropertyChanged("StatoDocumentoOrdine");
                }
            }
        }

        /// <summary>
        /// Aperto selects both open and closed orders, so it gives [Aperto, Chiuso], while Chiuso
        /// gives only [Chiuso]. Any other value, including the enum default if it is neither,
        /// leaves the array empty. Nothing is cached, so changing StatoDocumentoOrdine takes effect
        /// on the next read.
        /// </summary>
        public StatoChiusuraDocumento[] StatoChiusuraArray
        {
            get
            {
                List<StatoChiusuraDocumento> statoChiusuraList = new List<StatoChiusuraDocumento>();

                switch (StatoDocumentoOrdine)
                {
                    case StatoChiusuraDocumento.Aperto:
                    statoChiusuraList.Add(StatoChiusuraDocumento.Aperto);
                    statoChiusuraList.Add(StatoChiusuraDocumento.Chiuso);
                        break;
                    case StatoChiusuraDocumento.Chiuso:
                        statoChiusuraList.Add(StatoChiusuraDocumento.Chiuso);
                        break ;
                }
                return statoChiusuraList.ToArray();
            }
        }

        /// <summary>
        /// Passed to the report as the CastellettoIva formula. The setter notifies only on a real
        /// change.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "CastellettoIva", Group = "Formulas")]
        public bool OrdiniConCastellettoIVA
        {
            get { return mOrdiniConCastellettoIVA; }
            set
            {
                if (mOrdiniConCastellettoIVA != value)
                {
                    RaiseNotifyPropertyChanging("OrdiniConCastellettoIVA");
                    mOrdiniConCastellettoIVA = value;
                    RaiseNotifyPropertyChanged("OrdiniConCastellettoIVA");
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Copies VisualizzaCastellettoIva from the company parameters into
        /// OrdiniConCastellettoIVA. A null argument throws a NullReferenceException.
        /// </summary>
        public void SetParametriAzienda(ParametriAziendaVendite parametriAzienda)
        {
            OrdiniConCastellettoIVA = parametriAzienda.VisualizzaCastellettoIva;
        }
        public override DmsReportAttachment DmsReportAttachment()
        {
            return new DmsReportAttachment { ItemName = "OrdiniCliente", PkLink = IdDocumento.ToString() };
        }
        #endregion

        #region Internal Methods

        #endregion

        #region Protected Methods

        #endregion
    }
}
