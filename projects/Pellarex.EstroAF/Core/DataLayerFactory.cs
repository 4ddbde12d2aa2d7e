using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Fornisce metodi per la creazione delle dati layer
    /// </summary>
    public static class DataLayerFactory
    {
        /// <summary>
        /// Crea un data layer
        /// </summary>
        /// <typeparam name="T">Tipo di data layer specifico</typeparam>
        /// <param name="itemName">Nome del data laynme</param>
        /// <param name="dalName">Nome del data layer</param>
        public static T CreateDataLayer<T>(string itemName, string dalName)
            where T : DataLayerBase
        {
            // Looks up the type configured under dalName and builds it through a non-public
            // constructor that takes itemName. Because of the "as" cast, the result is null when
            // the created object is not a T.
            var dataLayerInfo = AppConfig.GetDataLayerConfig(dalName);
            var dataLayer = TypeHelper.CreateNonPublic(dataLayerInfo.QualifiedName, new object[] { itemName });
            return dataLayer as T;
        }
    }
}
