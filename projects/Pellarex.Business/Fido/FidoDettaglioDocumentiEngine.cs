/*
 * Shows, in a modal window, the documents that make up a customer's credit exposure. Read copies
 * the customer and presumed-delivery settings from the parameter entity. LeggiDettaglioDocumenti
 * then computes a cutoff date, lets a stored procedure fill a temp table and reads that table back
 * into a list.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Fido
{
    public class FidoDettaglioDocumentiEngine : ModalEngineBase
    {
        protected FidoDettaglioDocumentiEngine(String itemName) : base(itemName) { }

        public FidoDettaglioDocumentiEntity Entity
        {
            get
            {
                return mEntity as FidoDettaglioDocumentiEntity;
            }
        }

        protected override AbstractModalEntity Read(Pellarex.EstroAF.GenericParamEntity param)
        {
            base.mEntity = base.Read(param);
            // The param must be a FidoDettaglioDocumentiParamEntity; any other type gives null
            // here and the next line throws.
            FidoDettaglioDocumentiParamEntity paramEntity = param as FidoDettaglioDocumentiParamEntity;
            Entity.IdAnagrafica = paramEntity.IdAnagrafica;
            Entity.DataRiferimento = paramEntity.DataRiferimento;
            Entity.ConsideraDataPresuntaConsegnaFido = paramEntity.ConsideraDataPresuntaConsegnaFido;
            Entity.GiorniDataPresuntaConsegnaFido = paramEntity.GiorniDataPresuntaConsegnaFido;
            // The list is loaded last because it depends on the delivery settings assigned just
            // above.
            Entity.RigaDettaglioDocumento = LeggiDettaglioDocumenti();


            return Entity;
        }

        private ObservableList<RigaDettaglioDocumento> LeggiDettaglioDocumenti()
        {
            DataParameters dp = new DataParameters();

            DateTime dataConsegnaCaricoEffettiva = new DateTime();
            // Same cutoff rule as the wizard recompute: the application date plus the configured
            // days, or a fixed far-future date when disabled.
            if (Entity.ConsideraDataPresuntaConsegnaFido)
            {
                TimeSpan offsetDays = new TimeSpan(Entity.GiorniDataPresuntaConsegnaFido, 0, 0, 0);
                dataConsegnaCaricoEffettiva = UserContext.Current.DataApplicazione.Date.Add(offsetDays);
            }
            else
            {
                dataConsegnaCaricoEffettiva = new DateTime(2099, 12, 31);
            }

            dp.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            // @DataRiferimento receives the computed cutoff date.
            dp.Add(new DataParameter("@DataRiferimento", DataType.Date, dataConsegnaCaricoEffettiva));

            // The procedure fills the temp table, with rows sorted by document type, date and
            // number.
            TempTable tmp = CreateTempTableSP<RigaDettaglioDocumento>(
                "FidoInfoDettaglio",
                "ATTFidoInfoDettaglio",
                dp,
                "TipoDocumento, DataDocumento, NumeroDocumento");

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * ");
            sb.AppendFormat("FROM {0}", tmp.TableName);

            // Reads every row of the temp table into the list that is assigned to the entity.
            return DataDBFactory.DBCreate().ExecuteRead<ObservableList<RigaDettaglioDocumento>>(sb.ToString(), dp);

        }
    }
}
