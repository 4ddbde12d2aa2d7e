/*
 * Extends the entity factory with a lookup that loads the TagClassiDocumentali record for one tag
 * id.
 */
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;


namespace Pellarex.Servizi
{
    public static class AlbeTorServizi
    {
        public static TagClassiDocumentaliEntityDataInfo GetTagClassiDocumetali(this EDIAbstractFactoryBase instance, int idTag)
        {
            DataParameters dataParameters = new DataParameters();
            // The only parameter sent is the id, named IdTag and typed Int; the record kind comes
            // from the string key below.
            dataParameters.Add(new DataParameter("IdTag", Pellarex.EstroAF.DataType.Int, idTag));

            return instance.GetEntityDataInfo<TagClassiDocumentaliEntityDataInfo>("TagClassiDocumentali", dataParameters);
        }
    }
}
