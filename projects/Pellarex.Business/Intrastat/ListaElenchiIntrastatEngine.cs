/*
 * Supplies a report engine with filters, formulas and header text for printing Intrastat lists.
 * GetFormulas looks up the period type that the year's Intrastat parameters set for the selected
 * month and stores it in mPeriodicita. It turns that type into presentation-type, month and
 * quarter formulas. GetRecordSelections reuses the stored type to filter by month or quarter. It
 * always filters by list type and year, excludes ContabRegistroCespiti documents, and adds the VAT
 * number when one is given.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// Engine per le Lista degli elenchi Intrastat
    /// </summary>
    public class ListaElenchiIntrastatEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Only GetFormulas sets this and GetRecordSelections reads it, so the period filter
        /// depends on GetFormulas running first. Until then it holds the enum's default value, and
        /// with invalid parameters it keeps its previous value.
        /// </summary>
        private TipoPeriodicitaIntrastat mPeriodicita;

        /// <summary>
        /// Costruttore dell'oggetto
        /// </summary>
        /// <param name="itemName">nome dell'item</param>
        protected ListaElenchiIntrastatEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Entità collegata all'engine
        /// </summary>
        protected ListaElenchiIntrastatEntity Entity
        {
            get
            {
                // The as cast gives null for an entity of another type, and the first member
                // access then throws NullReferenceException.
                return mEntity as ListaElenchiIntrastatEntity;
            }
        }

        /// <summary>
        /// Funzione per la gestione dei parametri di selezione del report
        /// </summary>
        /// <returns>DataParameters</returns>
        protected override DataParameters GetRecordSelections()
        {
            // The base selections are extended, not replaced.
            DataParameters param = base.GetRecordSelections();
            string tableName = string.Empty;

            // The five list sections filter on COGIntrastat columns; any other Lista value leaves
            // the table name empty.
            if (Entity.Lista == TipoSezioneModelloIntrastat.ListaAcquisti || 
                Entity.Lista == TipoSezioneModelloIntrastat.ListaVendite || 
                Entity.Lista == TipoSezioneModelloIntrastat.ListaCCv_Acquisti ||
                Entity.Lista == TipoSezioneModelloIntrastat.ListaCCv_Vendite ||
                Entity.Lista == TipoSezioneModelloIntrastat.ListaCallOffStock)
            {
                tableName =  "COGIntrastat"; 
            }

            if (Entity.Lista == TipoSezioneModelloIntrastat.ListaCallOffStock)
            {
                // The call-off-stock list always filters on CallOffStock, whatever Entity.Elenco
                // holds.
                param.Add(new DataParameter("Elenco", "TipoRegIntra", tableName, DataType.Int,
                         Operator.Equal, TipoElencoIntrastat.CallOffStock));
            }
            else
            {
                param.Add(new DataParameter("Elenco", "TipoRegIntra", tableName,DataType.Int,
                         Operator.Equal, Entity.Elenco));
            }

            // The VAT number filter is added only when it is not blank, the same rule
            // GetHeaderSelection uses for its header line.
            if (!string.IsNullOrWhiteSpace(Entity.CodiceIva))
            {
                param.Add(new DataParameter("PartitaIVA", "CodiceIva", tableName, DataType.String,
                         Operator.Equal, Entity.CodiceIva));
            }


            param.Add(new DataParameter("Anno", "Anno", tableName, DataType.Int,
                Operator.Equal, Entity.Anno));

            // Periodo is a month number: monthly lists filter on it directly, and quarterly ones
            // on PeriodoTrimestre(Periodo). Any other type leaves out the period filter, so the
            // whole year is selected.
            switch (mPeriodicita)
            {
                case TipoPeriodicitaIntrastat.Mensile:
                    param.Add(new DataParameter("Mese", "Mese", tableName, DataType.Int,
                            Operator.Equal, Entity.Periodo));
                    break;
                case TipoPeriodicitaIntrastat.Trimestrale:
                    param.Add(new DataParameter("Trimestre", "Trimestre", tableName, DataType.Int,
                            Operator.Equal, Common.DateUtility.PeriodoTrimestre(Entity.Periodo)));
                    break;
                default:
                    // Annuale - Non faccio nulla 
                    break;
            }

            // ContabRegistroCespiti documents are always excluded.
            param.Add(new DataParameter("TipoDocumento", "TipoDocumento", tableName, DataType.Int,
            Operator.NotEqual, TipologiaDocumento.ContabRegistroCespiti));
            return param;
        }

        /// <summary>
        /// Funzione per il recupero delle formule del report.
        /// </summary>
        /// <returns>Ritorna DataParameters</returns>
        protected override DataParameters GetFormulas()
        {
            ParametriIntrastat parametriIntra = AlbeTorIntrastat.GetParametriIntrastat(this.AlbeTor, Entity.Anno);
            if (parametriIntra.IsValid)
            {
                // Periodo minus one is the index, so Periodo must be a month from 1 to 12; Periodo
                // 7 reads element 6.
                mPeriodicita = parametriIntra.Periodicita(Entity.Elenco)[Entity.Periodo - 1];
            }


            DataParameters formulas = base.GetFormulas();
            ParametriAzienda parametri = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            if (parametri.IsValid)
            {
                // The presenter VAT number is added only when the company parameters are valid.
                formulas.Add(new DataParameter("PIvaPresentatore", DataType.String, parametri.PartitaIva));
            }


            // Each branch supplies all three formulas, with blanks where they do not apply.
            // ToString("00") pads to two digits, so 3 prints as "03". A value outside these three
            // cases adds none of them.
            switch (mPeriodicita)
            {
                case TipoPeriodicitaIntrastat.Mensile:
                    formulas.Add(new DataParameter("TipoPresentazione", DataType.String, "Mensile"));
                    formulas.Add(new DataParameter("Mese", DataType.String, Entity.Periodo.ToString("00")));
                    formulas.Add(new DataParameter("Trimestre", DataType.String, string.Empty));
                    break;
                case TipoPeriodicitaIntrastat.Trimestrale:
                    formulas.Add(new DataParameter("TipoPresentazione", DataType.String, "Trimestrale"));
                    formulas.Add(new DataParameter("Trimestre", DataType.String, Common.DateUtility.PeriodoTrimestre(Entity.Periodo).ToString("00")));
                    formulas.Add(new DataParameter("Mese", DataType.String, string.Empty));
                    break;
                case TipoPeriodicitaIntrastat.Annuale:
                    formulas.Add(new DataParameter("TipoPresentazione", DataType.String, "Annuale"));
                    formulas.Add(new DataParameter("Trimestre", DataType.String, string.Empty));
                    formulas.Add(new DataParameter("Mese", DataType.String, string.Empty));
                    break;
            }

            return formulas;
        }

        /// <summary>
        /// Funzione per la compilazione delle stringhe del filtro nell'intestazione del report
        /// </summary>
        /// <returns>Ritorna List&lt;TextItem&gt;</returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> headerSelections = new List<TextItem>();

            // Only the VAT number filter appears in the report header; an empty list means no
            // header selection text.
            if (!string.IsNullOrWhiteSpace(Entity.CodiceIva))
            {
                headerSelections.Add(new TextItem("Soggetto con P.I. {0}", -1, Entity.CodiceIva));
            }

            return headerSelections;
        }
    }
}
