/*
 * Supplies CategoriaMerceologica data to the entity data provider framework by reading the row of
 * MAGCategorieMerceologiche whose CodCatMerc matches the given key.
 */
namespace Pellarex.Magazzino
{
    public class CategoriaMerceologicaDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof (Pellarex.Magazzino.CategoriaMerceologica);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            string sql = "SELECT * FROM MAGCategorieMerceologiche WHERE CodCatMerc = @CodCatMerc";
            // The @CodCatMerc value comes from the inherited Parameters, and entityName plays no
            // part in the query.
            return Pellarex.EstroAF.DataDBFactory.DBCreate().ExecuteRead<CategoriaMerceologica>(sql.ToString(), Parameters);
        }
    }
}
