/*
 * Loads a UnitaMisura entity by its CodUnMis key for the entity data provider framework, selecting
 * just the code and description columns from MAGUnitaMisura.
 */
namespace Pellarex.Magazzino
{
    public class UnitaMisuraDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof (Pellarex.Magazzino.UnitaMisura);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            // The inherited Parameters must carry the @CodUnMis value, because entityName is not
            // used in the lookup.
            Pellarex.EstroAF.DataParameters parameters = Parameters;
            Pellarex.EstroAF.DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append("SELECT CodUnMis, Descrizione FROM MAGUnitaMisura WHERE CodUnMis = @CodUnMis");
            return db.ExecuteRead<Pellarex.Magazzino.UnitaMisura>(sql.ToString(), parameters);
        }
    }
}
