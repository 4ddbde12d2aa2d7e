using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Text;

namespace Pellarex.Vendite
{
    /// <summary>
    /// <para>Provider per la EDI <see cref="ServizioPrepagato"/></para>
    /// </summary>
    public class ServizioPrepagatoDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// <para>Nome completo di namespace e classe della EDI associata alla chiamata dell'evento</para>
        /// </summary>
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(ServizioPrepagato);
        }

        /// <summary>
        /// Ottient il tipo dell'entity <see cref="EntityDataInfoProviderBase.EDIParam"/>
        /// </summary>
        /// <param name="ediName"></param>
        /// <returns></returns>
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// Metodo che restituisce creando un'entità del tipo specificato dal metodo <see cref="GetEDIType"/>
        /// in cui inserisce le informazioni richieste dall'utente
        /// </summary>
        /// <param name="ediName">Nome della chiamata EDI</param>
        /// <returns>Entità contenente le informazioni restituite dalla chiamata.</returns>
        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            StringBuilder select = new StringBuilder();

            // Recupero la connessione
            DataDB db = DataDBFactory.DBCreate();

            // Si controlla prima se per l'articolo è stato indicato un codice servizio prepagato
            select.Append("SELECT ServizioPrepagato FROM MAGArticoliPrepagati ");
            // Both queries receive the same Parameters, which supply @Prodotto and @Divisa.
            select.Append("WHERE CodArt = @Prodotto AND CodDivisa = @Divisa ");

            ServizioPrepagato servizio = db.ExecuteRead<ServizioPrepagato>(select.ToString(), Parameters);

			// The article-specific code takes precedence. Only when it is blank is the single
			// company-wide code for the same currency used.
			if (string.IsNullOrWhiteSpace(servizio.CodiceServizioPrepagato)) 
			{
                // Si controlla se indipendentemente dall'articolo è stato indicato dai parametri prepagati un unico codice servizio prepagato
                select.Clear();
                select.Append("SELECT ServizioPrepagato FROM STDParametriPrepagati ");
                select.Append("WHERE CodDivisa = @Divisa ");

                servizio = db.ExecuteRead<ServizioPrepagato>(select.ToString(), Parameters);
            }

            // The code can still be blank when neither table supplies one.
            return servizio;
        }

    }
}
