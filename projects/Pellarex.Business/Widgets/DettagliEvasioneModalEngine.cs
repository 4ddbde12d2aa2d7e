/*
 * Backs a modal that shows fulfilment details for an article. Read lets the base engine handle the
 * parameters first, stores the "Articolo" parameter on the entity, then queries the article's
 * variant records for up to five variant category codes with their descriptions and hands the rows
 * to the entity. Actions produce no result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Widgets
{
    public class DettagliEvasioneModalEngine : ModalEngineBase
    {
        //==================================================================
        //  costruttore
        //==================================================================
        protected DettagliEvasioneModalEngine(string itemName) : base(itemName) { }

        //==================================================================
        //  proprietà
        //==================================================================
        protected DettagliEvasioneModalEntity Entity
        {
            get { return (DettagliEvasioneModalEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base read runs first, and the article code is set only after it; the code must
            // be in place before the variant query, which filters on it.
            base.Read(param);
            // The cast accepts a string or null; a value of any other type throws
            // InvalidCastException.
            Entity.Articolo = (string)param.Parameters["Articolo"].Value;
            AssegnaCodiciCategorieVarianti();
            return Entity;
        }

        private void AssegnaCodiciCategorieVarianti()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            System.Text.StringBuilder sqlSelect = new System.Text.StringBuilder();

            // The article code travels as a typed parameter bound to @Articolo instead of being
            // written into the SQL text.
            var dataParameter = new DataParameter("Articolo", DataType.String, Entity.Articolo);
            // The LEFT JOINs keep each variant row even when a category code has no match in
            // MAGCategorieVarianti, and that description column then comes back null.
            sqlSelect.Append(@"SELECT AV.CodCategoriaVariante1, CV1.Descrizione AS DescrizioneCategoriaVariante1,
                                AV.CodCategoriaVariante2, CV2.Descrizione AS DescrizioneCategoriaVariante2,
                                AV.CodCategoriaVariante3, CV3.Descrizione AS DescrizioneCategoriaVariante3,
                                AV.CodCategoriaVariante4, CV4.Descrizione AS DescrizioneCategoriaVariante4,
                                AV.CodCategoriaVariante5, CV5.Descrizione AS DescrizioneCategoriaVariante5
                        FROM MAGArticoliVarianti AV 
                        LEFT JOIN MAGCategorieVarianti CV1 
                            ON AV.CodCategoriaVariante1 = CV1.Codice 
                        LEFT JOIN MAGCategorieVarianti CV2 
                            ON AV.CodCategoriaVariante2 = CV2.Codice 
                        LEFT JOIN MAGCategorieVarianti CV3 
                            ON AV.CodCategoriaVariante3 = CV3.Codice 
                        LEFT JOIN MAGCategorieVarianti CV4 
                            ON AV.CodCategoriaVariante4 = CV4.Codice 
                        LEFT JOIN MAGCategorieVarianti CV5 
                            ON AV.CodCategoriaVariante5 = CV5.Codice 
                        WHERE CodArt = @Articolo");
            var codiciCategorieVariant = dataDB.ExecuteRead<Pellarex.Common.CodiciVariantiArticolo>(sqlSelect.ToString(), dataParameter);
            Entity.AssegnaCodiciCategorieVarianti(codiciCategorieVariant);
        }

        protected override ResultEntity Action(string actionName)
        {
            // Every action name yields null.
            return null;
        }
    }
}
