/*
 * Per-article variant of the invoiced/purchased report, built on FatturatoAcquistatoEngine. Read
 * keeps the base year-to-date period and turns on ordering by product and all four article kinds.
 * GetFormulas turns the ordering flags into the OrdArticolo formula. GetRecordSelections adds a
 * row-type filter and an article code list, both on the entity's TabellaRighe table, before
 * remapping table names again. GetHeaderSelection adds the article range to the base header texts.
 */
namespace Pellarex.Operativi
{
    using System.Collections.Generic;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    /// <summary>
    /// Engine di stampa per il Fatturato/Acquistato per articolo
    /// </summary>
    public class FatturatoAcquistatoProdottoEngine : FatturatoAcquistatoEngine
    {
        /// <summary>
        /// Variabile per l'impostazione dei parametri
        /// </summary>
        private List<TextItem> mSelezione = new List<TextItem>();

        /// <summary>
        /// Initializes a new instance of the FatturatoAcquistatoProdottoEngine class.
        /// </summary>
        /// <param name="itemName">Nome della pagina.</param>
        protected FatturatoAcquistatoProdottoEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Gets l'Entity 
        /// </summary>
        protected FatturatoAcquistatoProdottoEntity Entity
        {
            get
            {
                // Hides the base Entity with a narrower cast of the same mEntity field. The as
                // cast gives null when the field holds another type.
                return this.mEntity as FatturatoAcquistatoProdottoEntity;
            }
        }

        /// <summary>
        /// Eseguire la lettura dei parametri eventualmente passati nel titolo del report.
        /// </summary>
        /// <param name="param">parametri iniziali che verrano eventualmente passati.</param>
        /// <returns>risultato dell'operazione.</returns>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // These defaults are set after the base Read has set the period. With all four kind
            // flags true, GetRecordSelections takes its broadest branch.
            this.mEntity = base.Read(param);
            this.Entity.OrdinatoPerProdotto = true;
            this.Entity.OrdinatoPerFatturato = false;
            this.Entity.TipoArticoloArticolo = true;
            this.Entity.TipoArticoloOmaggio = true;
            this.Entity.TipoArticoloServizio = true;
            this.Entity.TipoArticoloLavorazione = true;
            return this.Entity;
        }

        /// <summary>
        /// Prendi l'array di parametri dal'entity
        /// </summary>
        /// <returns>Dati dell'entity</returns>
        protected override DataParameters GetFormulas()
        {
            DataParameters formuleRel = base.GetFormulas();
            // With the defaults only OrdArticolo true is added. If both flags were set, two
            // OrdArticolo values would be added, true then false.
            if (this.Entity.OrdinatoPerProdotto)
            {
                formuleRel.Add(new DataParameter("OrdArticolo", DataType.Boolean, true));
            }

            if (this.Entity.OrdinatoPerFatturato)
            {
                formuleRel.Add(new DataParameter("OrdArticolo", DataType.Boolean, false));
            }

            return formuleRel;
        }

        /// <summary>
        ///	Prendi l'array di parametri dal'entity
        /// </summary>
        /// <returns>Dati dell'entity</returns>
        protected override DataParameters GetRecordSelections()
        {
            // The base call has already added the Emesso/Registrato filters and run one remapping
            // pass.
            DataParameters param = base.GetRecordSelections();
            var tipoRigaOr = new List<TipoRigaDocumento>();
            // Selecting all four kinds adds six row types, including Obsoleto and
            // OmaggioCarteggio, which no single flag adds. Otherwise each flag adds only its own
            // type: for example, Servizio and Articolo alone give [Servizio, Articolo].
            if (this.Entity.TipoArticoloServizio && this.Entity.TipoArticoloOmaggio && this.Entity.TipoArticoloArticolo && this.Entity.TipoArticoloLavorazione)
            {
                tipoRigaOr.Add(TipoRigaDocumento.Articolo);
                tipoRigaOr.Add(TipoRigaDocumento.Obsoleto);
                tipoRigaOr.Add(TipoRigaDocumento.Lavorazione);
                tipoRigaOr.Add(TipoRigaDocumento.Omaggio);
                tipoRigaOr.Add(TipoRigaDocumento.OmaggioCarteggio);
                tipoRigaOr.Add(TipoRigaDocumento.Servizio);
                this.mSelezione.Add(new TextItem("Servizi Articoli Omaggi"));
            }
            else
            {
                if (this.Entity.TipoArticoloServizio)
                {
                    this.mSelezione.Add(new TextItem("Servizi"));
                    tipoRigaOr.Add(TipoRigaDocumento.Servizio);
                }

                if (this.Entity.TipoArticoloArticolo)
                {
                    this.mSelezione.Add(new TextItem("Articoli"));
                    tipoRigaOr.Add(TipoRigaDocumento.Articolo);
                }

                if (this.Entity.TipoArticoloOmaggio)
                {
                    this.mSelezione.Add(new TextItem("Omaggi"));
                    tipoRigaOr.Add(TipoRigaDocumento.Omaggio);
                }

                if (this.Entity.TipoArticoloLavorazione)
                {
                    this.mSelezione.Add(new TextItem("Lavorazioni"));
                    tipoRigaOr.Add(TipoRigaDocumento.Lavorazione);
                }
            }

            // The row-type list is passed with Operator.Equal. The filter is added even when no
            // flag is set and the list is empty.
            param.Add(new DataParameter(
                "TipoRiga",
                "TipoRiga",
                this.Entity.TabellaRighe,
                DataType.Int,
                Operator.Equal,
                tipoRigaOr));

            // CodBetween returns the CodArt values for the DaArticolo/AArticolo bounds, using the
            // declared length of DaArticolo. An empty result adds no article filter.
            UtilityGestionaleDataLayer topic = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            List<string> codArtBetween = topic.CodBetween(
                this.Entity.DaArticolo,
                this.Entity.AArticolo,
                this.Entity.GetStringLenFromAttribute("DaArticolo"),
                false,
                "MAGAnagraficaArticoli",
                "CodArt");
            if (codArtBetween.Count > 0)
            {
                param.Add(new DataParameter(
                            "CodArt",
                            "CodArt",
                            this.Entity.TabellaRighe,
                            DataType.String,
                            Operator.In,
                            codArtBetween));
            }

            // The base has already remapped its placeholders and the filters here use
            // TabellaRighe, so this pass only matters for names that still match a placeholder.
            return this.ImpostaNomiTabelle(param);
        }

        /// <summary>
        /// Imposta le selezioni per l'header
        /// </summary>
        /// <returns>Lista dei valori delle selezioni</returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // The range line is added when either bound is non-blank. A blank bound is printed as
            // it stands.
            List<TextItem> selezioni = base.GetHeaderSelection();

            FormatInfo format = CurrentUserContext.Data(UserContext.Current);
            if (!string.IsNullOrWhiteSpace(this.Entity.DaArticolo) || !string.IsNullOrWhiteSpace(this.Entity.AArticolo))
            {
                selezioni.Add(new TextItem("Dal: {0} Al: {1}", -1, this.Entity.DaArticolo, this.Entity.AArticolo));
            }

            return selezioni;
        }
    }
}
