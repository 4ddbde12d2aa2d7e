/*
 * Base engine for the invoiced/purchased reports, extended in this document by the per-company,
 * per-customer/supplier and per-product engines. Read defaults the period to the application
 * date's year, from month 1 to the current month. GetRecordSelections adds an issued or registered
 * filter according to the document family, then remaps placeholder table names through the virtual
 * ImpostaNomiTabelle. GetHeaderSelection and GetFormulas add the article descriptor texts and the
 * CONAI flag to what the base produces.
 */
namespace Pellarex.Operativi
{
    using System.Collections.Generic;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    /// <summary>
    /// Engine di stampa base per il Fatturato/Acquistato
    /// </summary>
    public class FatturatoAcquistatoEngine : CategorieArticoliRptEngine
    {
        /// <summary>
        /// Variabile per l'impostazione dei parametri
        /// </summary>
        private List<TextItem> mSelezione = new List<TextItem>();

        /// <summary>
        /// Initializes a new instance of the FatturatoAcquistatoEngine class.
        /// </summary>
        /// <param name="itemName">Nome della pagina.</param>
        protected FatturatoAcquistatoEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Gets l'Entity 
        /// </summary>
        protected FatturatoAcquistatoEntity Entity
        {
            get
            {
                // The as cast gives null if mEntity is not a FatturatoAcquistatoEntity, and then
                // every Entity member access in this class throws.
                return this.mEntity as FatturatoAcquistatoEntity;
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
            // Example: an application date in month 5 gives AnnoDa and AnnoA equal to that year,
            // MeseDa 1 and MeseA 5, i.e. the year to date.
            this.Entity.AnnoDa = UserContext.Current.DataApplicazione.Year;
            this.Entity.AnnoA = UserContext.Current.DataApplicazione.Year;
            this.Entity.MeseDa = 1;
            this.Entity.MeseA = UserContext.Current.DataApplicazione.Month;
            return this.Entity;
        }

        /// <summary>
        /// Metodo che converte il nomi standard delle tabelle col nome dell'azienda
        /// </summary>
        /// <param name="param">Lista dei parametri</param>
        /// <returns>La lista dei parametri con i nomi delle tabelle ben assestati</returns>
        protected virtual DataParameters ImpostaNomiTabelle(DataParameters param)
        {
            // Works on the passed object itself: its items are changed in place and the same
            // reference is returned.
            DataParameters result = param;
            foreach (DataParameter item in result)
            {
                // Upper-casing makes the match case-insensitive. Names outside the four
                // placeholders are left unchanged, and a null TableName makes ToUpper throw.
                switch (item.TableName.ToUpper())
                {
                    case "TESTA":
                        item.TableName = this.Entity.TabellaTeste;
                        break;
                    case "RIGHE":
                        item.TableName = this.Entity.TabellaRighe;
                        break;
                    case "CODA":
                        item.TableName = this.Entity.TabellaCoda;
                        break;
                    case "ANAGRAFICA":
                        item.TableName = this.Entity.TabellaAnagrafiche;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        ///	Prendi l'array di parametri dal'entity
        /// </summary>
        /// <returns>Dati dell'entity</returns>
        protected override DataParameters GetRecordSelections()
        {
            // The two filters added here already carry the real TabellaTeste name, so the final
            // remapping only affects placeholder names still in the list.
            DataParameters param = base.GetRecordSelections();
            // Active-cycle documents are included only if Emesso is true.
            if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                param.Add(new DataParameter(
                    "Emesso",
                    "Emesso",
                    this.Entity.TabellaTeste,
                    DataType.Boolean,
                    Operator.Equal,
                    true));
            }

            // Passive-cycle documents need Registrato true unless IncludiFattureNumerata is set.
            // Any other TipoFamiglia adds neither filter.
            if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo && !this.Entity.IncludiFattureNumerata)
            {
                param.Add(new DataParameter(
                    "Registrato",
                    "Registrato",
                    this.Entity.TabellaTeste,
                    DataType.Boolean,
                    Operator.Equal,
                    true));
            }

            return this.ImpostaNomiTabelle(param);
        }

        /// <summary>
        /// Imposta le selezioni per l'header
        /// </summary>
        /// <returns>Lista dei valori delle selezioni</returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // Appends to the list the base returns and returns that same list.
            List<TextItem> selezioni = base.GetHeaderSelection();

            #region SELEZIONI
            // Each descriptive field adds a labelled line only when it holds non-whitespace text.
            if (!string.IsNullOrWhiteSpace(this.Entity.Area))
            {
                selezioni.Add(new TextItem("Area:{0}", -1, this.Entity.Area));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaMerceologica))
            {
                selezioni.Add(new TextItem("Cat. Merceologica:{0}", -1, this.Entity.CategoriaMerceologica));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaStatistica))
            {
                selezioni.Add(new TextItem("Cat. Statistica:{0}", -1, this.Entity.CategoriaStatistica));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Famiglia))
            {
                selezioni.Add(new TextItem("Famiglia:{0}", -1, this.Entity.Famiglia));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Classe))
            {
                selezioni.Add(new TextItem("Classe:{0}", -1, this.Entity.Classe));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Natura))
            {
                selezioni.Add(new TextItem("Natura:{0}", -1, this.Entity.Natura));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Marca))
            {
                selezioni.Add(new TextItem("Marca:{0}", -1, this.Entity.Marca));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Modello))
            {
                selezioni.Add(new TextItem("Modello:{0}", -1, this.Entity.Modello));
            }

            // The CONAI text appears only when the flag is true, while GetFormulas passes the flag
            // in either case.
            if (this.Entity.DecurtaCONAI)
            {
                selezioni.Add(new TextItem("Fatturato Netto decurtato CONAI"));
            }
            #endregion SELEZIONI

            return selezioni;
        }

        /// <summary>
        ///	Prendi l'array di parametri dal'entity
        /// </summary>
        /// <returns>Dati dell'entity</returns>
        protected override DataParameters GetFormulas()
        {
            DataParameters formuleRel = base.GetFormulas();
            // DecurtaCONAI is always passed as a formula value, true or false, so the report
            // receives it even when the header shows nothing.
            formuleRel.Add(new DataParameter("DecurtaCONAI", DataType.Boolean, this.Entity.DecurtaCONAI));
            return formuleRel;
        }
    }
}
