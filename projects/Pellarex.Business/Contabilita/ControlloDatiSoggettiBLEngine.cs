/*
 * Checks subject data on accounting entries over a registration-date range, defaulting to the
 * current month of the application date. On "Refresh" it maps the entity's document type to the
 * numeric code the stored procedure expects and runs it into a master-detail temp table linked on
 * IdRelazione.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class ControlloDatiSoggettiBLEngine : DataViewEngineBase
    {
        protected ControlloDatiSoggettiBLEngine(string itemName) : base(itemName)
        {
        }

        protected ControlloDatiSoggettiBLEntity Entity
        {
            get { return mEntity as ControlloDatiSoggettiBLEntity; }
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;
            ControlloDatiSoggettiBLEntity controlloDati = mEntity as ControlloDatiSoggettiBLEntity;
            DataDB db = DataDBFactory.DBCreate();
            // The parameters and the document-type code are built before the action name is
            // checked, so this work is done for every action.
            DataParameters dataParam = controlloDati.GetDataParameters("Refresh");

            short tipoDoc = -1;

            // Only the two listed entry types map to a code; any other value passes -1.
            switch (controlloDati.TipoDocumento)
            {
                case Enum.TipoPrimaNota.AcquistiVendite:
                    tipoDoc = 21;
                    break;
                case Enum.TipoPrimaNota.Beni:
                    tipoDoc = 22;
                    break;
            }
            dataParam.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDoc));

            PropertyRelation masterDetailRelations = new PropertyRelation("IdRelazione", "IdRelazione", DataType.Int);

            // Only "Refresh" produces a result; any other action returns null.
            if (actionName == "Refresh")
            {
                result = new ResultEntity();
                TempTable1N tempTable = CreateTempTable1NSP<RigaDatiSoggettiBL, RigaDettaglioDatiSoggettiBL>("Risultato", "COGControlloDatiFiscalitaBL", dataParam, masterDetailRelations, "RagioneSociale", "DataRegistrazione");
                // The temp table is refreshed before it is added to the result data.
                Refresh(tempTable);
                result.Data.Add(tempTable);
            }
            return result;
        }

        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The default range runs from the first to the last day of the month containing the
            // application date.
            Entity.DaDataRegistrazione = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.ADataRegistrazione = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            return mEntity;
        }
    }
}
