namespace Pellarex.Operativi
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    /// <summary>
    /// Engine del Modale ProdottoDateConsegnaRigaDettaglioEngine
    /// </summary>
    public class ProdottoDateConsegnaRigaDettaglioEngine : ModalEngineBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProdottoDateConsegnaRigaDettaglioEngine"/> class.
        /// </summary>
        /// <param name="itemName">Field come parametro standard già implementato nella datalayer base.<para>
        /// Non viene utilizzato in questo engine ma aperto a future implementazioni.</para></param>
        protected ProdottoDateConsegnaRigaDettaglioEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Entity protected di questo engine
        /// </summary>
        protected ProdottoDateConsegnaRigaDettaglioEntity Entity
        {
            get
            {
                // A direct cast, so an entity of another type throws an InvalidCastException
                // instead of giving null.
                return (ProdottoDateConsegnaRigaDettaglioEntity)this.mEntity;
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
            base.Read(param);
            var parameters = new DataParameters();

            if (param != null)
            {
                // The product code must be a string entry under "prodotto", and the detail flag is
                // always true here.
                parameters.Add(new DataParameter("@Prodotto", DataType.String, (string)param.Parameters["prodotto"].Value));
                parameters.Add(new DataParameter("@Dettaglio", DataType.Boolean, true));
            }

            var datatable = this.CreateTempTableSP<RigaDettaglioDateConsegna>("RigheDettaglio", "PASProdottoDateConsegna", parameters, "DataConsegna");

            // Product and description are read again by key, so a non-null param must carry both
            // "prodotto" and "descrizione" as strings.
            if (param != null)
            {
                this.Entity.Prodotto = (string)param.Parameters["prodotto"].Value;
                this.Entity.Descrizione = (string)param.Parameters["descrizione"].Value;
            }
            this.Entity.RigheDettaglio = datatable;
            return this.mEntity;
        }
    }
}
