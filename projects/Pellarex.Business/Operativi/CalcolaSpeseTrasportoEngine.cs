namespace Pellarex.Operativi
{
    using System.Collections.Generic;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Trasporti;

    /// <summary>
    /// Engine del Modale della Calcolo Spese Tracporto
    /// </summary>
    public class CalcolaSpeseTrasportoEngine : ModalEngineBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalcolaSpeseTrasportoEngine"/> class.
        /// </summary>
        /// <param name="itemName">Field come parametro standard già implementato nella datalayer base.<para>
        /// Non viene utilizzato in questo engine ma aperto a future implementazioni.</para></param>
        protected CalcolaSpeseTrasportoEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Entity protected di questo engine
        /// </summary>
        protected CalcolaSpeseTrasportoEntity Entity
        {
            get
            {
                return this.mEntity as CalcolaSpeseTrasportoEntity;
            }
        }

        /// <summary>
        /// Read della entity
        /// </summary>
        /// <param name="param">Parametri.
        /// </param>
        /// <returns>
        /// L'entity caricata.
        /// </returns>
        protected override Pellarex.EstroAF.AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);
            return this.mEntity;
        }

        /// <summary>
        /// Engine -ASE. Aggiungere in questo metodo le azioni da fare in base all'azione che 
        /// è stata scatenata dalla wpf.
        /// </summary>
        /// <param name="actionName">Action Name</param>
        /// <returns>Result con i dati che poi verranno copiati nell'entity</returns>
        protected override ResultEntity Action(string actionName)
        {
            // Any action other than "Ok" returns this empty result, so nothing is copied back into
            // the entity.
            var result = new CalcolaSpeseTrasportoResult();
            if (actionName == "Ok")
            {
                // The services list starts empty, so with a blank Servizi the result carries an
                // empty list of services.
                var datalayer = this.CreateDataLayer<TrasportiDataLayer>("TrasportiDataLayer");
                var listaServizi = new List<RigaServizioTrasportoEdi>();
                // Se arriva almeno un servizio da test carichiamo i valori calcolato per ogni servizio
                if (!string.IsNullOrWhiteSpace(this.Entity.Servizi))
                {
                    listaServizi = datalayer.GetCostiAttesiServiziTrasporti(this.Entity.Servizi, this.Entity.IdVettore1, this.Entity.TotalePesoLordo, this.Entity.TotaleMerceVB, this.Entity.TotaleCubaggio, this.Entity.DataDocumento);
                }

                // Se arriva almeno uno dei parametri inseriti nel documento in testa carica allora va a caricare le speso vettori
                SpeseSpedizioneVettore expectedSpese = AlbeTorTrasporti.GetSpeseSpedizioneVettore(this.AlbeTor, this.Entity.SpeseVettoriDataParameters);
                // Both values are set only on "Ok".
                result.ServiziValorizzati = listaServizi;
                result.SpeseTrasporto = expectedSpese.SpeseTrasporto;
            }

            return result;
        }
    }
}
