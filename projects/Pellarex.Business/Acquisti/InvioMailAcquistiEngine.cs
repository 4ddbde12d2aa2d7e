namespace Pellarex.Acquisti
{
    using System;
    using System.Text;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.Operativi;
    using EstroAF;
    using EstroAF.Core;
    using EstroAF.Engines;

    /// <summary>
    /// Classe Motore per l'invio mail dei documenti di acquisto
    /// </summary>
    public class InvioMailAcquistiEngine : InvioMailOperativiEngine
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InvioMailAcquistiEngine"/> class.
        /// </summary>
        /// <param name="itemName"> Nome Item associato al Engine </param>
        protected InvioMailAcquistiEngine(string itemName) : base(itemName)
        {

        }

        #endregion Constructors

        #region Protected Properties

        /// <summary>
        /// Gets Entità della Wizard
        /// </summary>
        protected InvioMailAcquistiEntity Entity => this.mEntity as InvioMailAcquistiEntity;

        #endregion Protected Properties

        #region Protected Methods

        protected override AbstractWizardEntity Read()
        {
            this.mEntity = base.Read();
            // The family is set after the base read, so it overrides whatever the base read
            // assigned.
            this.Entity.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
            return this.Entity;
        }

        protected override string ComponiDescrizione(InvioMailRiga riga)
        {
            StringBuilder retVal = new StringBuilder();

            // Carico il campo TipoDocumento dell'entity per la descrizione
            string tipoDocumentoToShow = UtilityGestionale.DescrizioneTipologiaDocumento(this.Entity.TipoDocumento, false);

            // Creo la descrizione da aggiungere nella griglia nel frontend
            retVal.Append(base.ComponiDescrizione(riga));
            // The base description may hold the %TipoDocumento placeholder, which is replaced with
            // the readable description of the document type.
            retVal.Replace("%TipoDocumento", tipoDocumentoToShow);

            return retVal.ToString();
        }

        protected override string Filtri()
        {
            StringBuilder retVal = new StringBuilder();
            retVal.Append(base.Filtri());
            // An empty or NULL @CategoriaControparte disables the filter; the text begins with
            // AND, so it relies on the base filter ending with a complete condition.
            retVal.Append("AND\t(LEN(ISNULL(@CategoriaControparte, '')) = 0 ");
            // The category column depends on the counterpart type: CodCatFornitore for suppliers,
            // otherwise CodCatCliente. A NULL category never matches a non-empty filter.
            retVal.AppendFormat("OR\t\tISNULL(CAT.{0},'') = @CategoriaControparte) ", this.Entity.TipoAnagrafica == TipoAnagrafica.Fornitore ? "CodCatFornitore" : "CodCatCliente");

            return retVal.ToString();
        }

        #endregion Protected Methods
    }
}
