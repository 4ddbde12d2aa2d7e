/*
 * Report filter for DDTs received from a customer. It reuses the received-documents report base
 * and sets the document type in its constructor. It swaps the base's supplier registry for the
 * customer registry and adds a single warehouse-status filter.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ElencoDDTRicevutiDaClienteReportEntity : ElencoDocumentiRicevutiReportEntity
    {
        #region field

        private int mStatoMagazzino;

        #endregion

        /// <summary>
        /// Overrides the base, which points at the supplier registry, because these documents are
        /// tied to customers.
        /// </summary>
        public override string AnagraficaTableName
        {
            get { return DbConstant.StdAnagraficaClienti; }
        }

        public ElencoDDTRicevutiDaClienteReportEntity()
        {
            TipoDocumento = Pellarex.Enum.TipologiaDocumento.DDTRicevutoDaCliente;
        }

        #region DataMember

        [DataMember]
        public int StatoMagazzino
        {
            get
            {
                return mStatoMagazzino;
            }
            set
            {
                // Events fire only when the value really differs, so assigning the same value
                // again stays silent.
                if (mStatoMagazzino != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoDDTRicevutiDaClienteReport.StatoMagazzino.Name);
                    mStatoMagazzino = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoDDTRicevutiDaClienteReport.StatoMagazzino.Name);
                }
            }
        }

        #endregion

        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
