namespace Pellarex.Trasporti
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Factories;
    using System;

    /// <summary>
    /// Factory per entity del modulo trasporti.
    /// </summary>
    public static class AlbeTorTrasporti
    {
        /// <summary>
        /// Metodo per il recupero della categoria del vettore
        /// </summary>
        /// <param name="instance">Extension EDIAbstractFactoryBase</param>
        /// <param name="idVettore">idVettore</param>
        /// <returns>CategoriaVettori</returns>
        public static CategoriaVettori GetCategorieVettori(this EDIAbstractFactoryBase instance, int idVettore)
        {
            // The category is looked up by carrier id, not by IdCategoriaVettori.
            // "CategorieVettori" is the same name the entity lists in its EDICachable attribute.
            return instance.GetEntityDataInfo<CategoriaVettori>("CategorieVettori", new DataParameter("IdVettore", DataType.Int, idVettore));
        }

        /// <summary>
        /// Recupera la proprieta dei tipi di anomalie della merce.
        /// </summary>
        /// <param name="instance">Extension EDIAbstractFactoryBase</param>
        /// <param name="CodProprieta">CodProprieta</param>
        /// <returns>ProprietaAnomaliaMerce</returns>
        public static ProprietaAnomaliaMerce GetProprietaAnomaliaMerce(this EDIAbstractFactoryBase instance, string CodProprieta)
        {
            DataParameters parameters = new DataParameters();
            // Codes are passed as DataType.String, like the other code lookups here.
            parameters.Add(new DataParameter("CodProprieta", DataType.String, CodProprieta));
            return instance.GetEntityDataInfo<ProprietaAnomaliaMerce>("ProprietaAnomaliaMerce", parameters);
        }
        /// <summary>
        /// Recupera la riga della proprieta dei tipi di anomalie della merce per tipo documento.
        /// </summary>
        /// <param name="instance">Extension EDIAbstractFactoryBase</param>
        /// <param name="CodProprieta">CodProprieta</param>
        /// <param name="TipoDocumento">TipoDocumento</param>
        /// <returns>ProprietaAnomaliaMerceRighe</returns>
        public static ProprietaAnomaliaMerceRighe GetProprietaAnomaliaMerceRighe(this EDIAbstractFactoryBase instance, string CodProprieta, int TipoDocumento)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodProprieta", DataType.String, CodProprieta));
            // A property can have rows for several document types, so code and type together pick
            // the single row returned.
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, TipoDocumento));
            return instance.GetEntityDataInfo<ProprietaAnomaliaMerceRighe>("ProprietaAnomaliaMerceRighe", parameters);
        }

        /// <summary>
        /// Recupera la causali per il ritiro.
        /// </summary>
        /// <param name="instance">Extension EDIAbstractFactoryBase</param>
        /// <param name="CodCausaleRitiro">CodCausaleRitiro</param>
        /// <returns>CausaleRitiroMerce</returns>
        public static CausaleRitiroMerce GetCausaleRitiroMerce(this EDIAbstractFactoryBase instance, string CodCausaleRitiro)
        {
            DataParameters parameters = new DataParameters();
            // The parameter is named CodCausaleRitiro, not CodCausale like the entity's column,
            // and this name is what the lookup receives.
            parameters.Add(new DataParameter("CodCausaleRitiro", DataType.String, CodCausaleRitiro));
            return instance.GetEntityDataInfo<CausaleRitiroMerce>("CausaleRitiroMerce", parameters);
        }

        /// <summary>
        /// Recupera i dati dei servizi trasporto.
        /// </summary>
        /// <param name="instance">Extension EDIAbstractFactoryBase</param>
        /// <param name="CodServizio">CodServizio</param>
        /// <returns>ServiziSpedizione</returns>
        public static ServiziSpedizione GetServiziSpedizione(this EDIAbstractFactoryBase instance, string CodServizio)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodServizio", DataType.String, CodServizio));
            // ServiziSpedizione matches the name in the entity's EDICachable attribute.
            return instance.GetEntityDataInfo<ServiziSpedizione>("ServiziSpedizione", parameters);
        }

        /// <summary>
        /// Metodo per il recupero delle spese di spedizione trasportatore
        /// </summary>
        /// <param name="instance">Extension EDIAbstractFactoryBase</param>
        /// <param name="parameters">DataParameters</param>
        /// <returns>SpeseSpedizioneVettore</returns>
        public static SpeseSpedizioneVettore GetSpeseSpedizioneVettore(this EDIAbstractFactoryBase instance, DataParameters parameters)
        {
            // No parameters are added here. The caller must build every one with the names the
            // SpeseSpedizioneVettore lookup expects, and a null is passed on as is.
            return instance.GetEntityDataInfo<SpeseSpedizioneVettore>("SpeseSpedizioneVettore", parameters);
        }

    }
}
