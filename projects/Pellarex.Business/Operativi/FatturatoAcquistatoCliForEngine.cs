namespace Pellarex.Operativi
{
    using Pellarex.EstroAF;

    /// <summary>
    /// Engine di stampa per il Fatturato/Acquistato per Cliente/Fornitore
    /// </summary>
    public class FatturatoAcquistatoCliForEngine : FatturatoAcquistatoEngine
    {
        /// <summary>
        /// Initializes a new instance of the FatturatoAcquistatoCliForEngine class.
        /// </summary>
        /// <param name="itemName">Nome della pagina.</param>
        protected FatturatoAcquistatoCliForEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Gets l'Entity 
        /// </summary>
        protected FatturatoAcquistatoCliForEntity Entity
        {
            get
            {
                // Hides the base Entity, which base methods still use. The as-cast gives null for
                // other entity types.
                return this.mEntity as FatturatoAcquistatoCliForEntity;
            }
        }

        /// <summary>
        /// Eseguire la lettura dei parametri eventualmente passati nel titolo del report.
        /// </summary>
        /// <param name="param">parametri iniziali che verrano eventualmente passati.</param>
        /// <returns>risultato dell'operazione.</returns>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);
            // Defaults to sorting by customer/supplier rather than by turnover.
            this.Entity.OrdinatoPerAnagrafica = true;
            this.Entity.OrdinatoPerFatturato = false;
            return this.Entity;
        }

        /// <summary>
        /// Prendi l'array di parametri dal'entity
        /// </summary>
        /// <returns>Dati dell'entity</returns>
        protected override DataParameters GetFormulas()
        {
            DataParameters formuleRel = base.GetFormulas();
            // OrdAnagrafica is true for sorting by customer/supplier and false for turnover. Both
            // flags set add two parameters, neither adds none.
            if (this.Entity.OrdinatoPerAnagrafica)
            {
                formuleRel.Add(new DataParameter("OrdAnagrafica", DataType.Boolean, true));
            }

            if (this.Entity.OrdinatoPerFatturato)
            {
                formuleRel.Add(new DataParameter("OrdAnagrafica", DataType.Boolean, false));
            }

            return formuleRel;
        }

        /// <summary>
        ///	Prendi l'array di parametri dal'entity
        /// </summary>
        /// <returns>Dati dell'entity</returns>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();
            // The base result is already translated. This second pass changes only names still
            // equal to a placeholder.
            return this.ImpostaNomiTabelle(param);
        }
    }
}
