/*
 * Builds sales PDF attachments by creating a contract report engine named after the document type,
 * then reading its report data with empty generic parameters.
 */
namespace Pellarex.CRM
{
    public class AllegatoPDFEngineVendite : Pellarex.Operativi.AllegatoPDFEngine
    {
        protected AllegatoPDFEngineVendite(string itemName) : base(itemName) { }
        protected override Pellarex.Common.InvioMailBaseReportEngine CreateEngineReport(Pellarex.Operativi.AllegatoPDFParamEntity parametriAllegato)
        {
            // The report name comes from the attachment's TipoDocumento.
            return CreateEngine<FincatoContrattoEngine>(Pellarex.Common.UtilityGestionale.GetNomeFincato(parametriAllegato.TipoDocumento));
        }

        protected override Pellarex.Common.InvioMailBaseReportEntity CreateEntityReport(Pellarex.Common.InvioMailBaseReportEngine engineReport)
        {
            // Both casts throw InvalidCastException if the engine or its result has another type.
            return (FincatoContrattoEntity)((Pellarex.EstroAF.Engines.ReportEngineBase)engineReport).ExecuteRead(new Pellarex.EstroAF.GenericParamEntity());
        }
    }
}
