/*
 * Sets up the asset-book report. Read seeds defaults into the entity. GetFormulas and
 * GetHeaderSelection turn entity fields into report formulas and header lines, and
 * GetRecordSelections adds a category filter. GetLocations registers a temporary table that a
 * stored procedure fills using the entity's year, print type and tax type. Entity is a cast over
 * mEntity, so Read must run before the other overrides, and UploadConservation passes the produced
 * file to a conservation data layer together with the year, category and tax type.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    public class LibroCespitiEngine : InvioMailBaseReportEngine
    {
        protected LibroCespitiEngine(string itemName)
            : base(itemName)
        {

        }

        /// <summary>
        /// Uses an "as" cast, so it yields null when mEntity is not a LibroCespitiEntity, and every
        /// member access below would then throw.
        /// </summary>
        protected LibroCespitiEntity Entity { get { return mEntity as LibroCespitiEntity; } }

        protected override EstroAF.AbstractReportEntity Read(EstroAF.GenericParamEntity param)
        {
            // Assigns mEntity first so that Entity, which only views that field, refers to the
            // object just read before the defaults below are written into it.
            mEntity = base.Read(param);
            Entity.TipoFiscalita = Enum.TipoQuoteCespiti.Fiscali;
            // The default year is the CodiceEsercizio of the year returned by the parameterless
            // AlbeTor.GetEsercizio. GetFormulas later looks that code up again to get the year's
            // start and end dates.
            Entity.Esercizio = AlbeTor.GetEsercizio().CodiceEsercizio;
            Entity.DataOraUtente = true;
            return mEntity;
        }

        protected override EstroAF.DataParameters GetFormulas()
        {
            var retVal = base.GetFormulas();
            var esercizio = AlbeTor.GetEsercizio(Entity.Esercizio);
            retVal.Add(new EstroAF.DataParameter("DataInizioEs", EstroAF.DataType.Date, esercizio.DataInizio));
            retVal.Add(new EstroAF.DataParameter("DataFineEs", EstroAF.DataType.Date, esercizio.DataFine));
            // && binds tighter than ||, so the Esercizio formula is added for Ind_Contabili with
            // any print type, or for Fiscali only with the summary print; Fiscali with the
            // detailed print gets no such formula.
            if (Entity.TipoFiscalita == Enum.TipoQuoteCespiti.Ind_Contabili ||
                Entity.TipoFiscalita == Enum.TipoQuoteCespiti.Fiscali && Entity.TipoStampa == Enum.TipoStampaSinteticaDettagliata.Sintetica)
            {
                retVal.Add(new EstroAF.DataParameter("Esercizio", EstroAF.DataType.Int, Entity.Esercizio));
            }
            retVal.Add(new EstroAF.DataParameter("@StDataOraUtente", EstroAF.DataType.Boolean, Entity.DataOraUtente));
            retVal.Add(new EstroAF.DataParameter("@StTotGenerali", EstroAF.DataType.Boolean, Entity.StampaTotaliGenerali));
            return retVal;
        }

        protected override List<EstroAF.TextItem> GetHeaderSelection()
        {
            // Builds a fresh list instead of extending base.GetHeaderSelection, so only the lines
            // added here appear in the header.
            var retVal = new List<EstroAF.TextItem>();
            retVal.Add(new EstroAF.TextItem("Esercizio: {0}", -1, Entity.Esercizio.ToString()));
            if (!string.IsNullOrWhiteSpace(Entity.Categoria))
            {
                retVal.Add(new EstroAF.TextItem("Categoria: {0}", -1, Entity.Categoria));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CodCespite))
            {
                retVal.Add(new EstroAF.TextItem("Cespite: {0}", -1, Entity.CodCespite));
            }

            // Any TipoStampa other than Sintetica, including an unset one, is labelled as the
            // detailed print.
            if (Entity.TipoStampa == Enum.TipoStampaSinteticaDettagliata.Sintetica)
            {
                retVal.Add(new EstroAF.TextItem("Stampa Sintetica"));
            }
            else
            {
                retVal.Add(new EstroAF.TextItem("Stampa Dettagliata"));
            }
            return retVal;
        }

        protected override EstroAF.DataParameters GetRecordSelections()
        {
            var recordSelection = base.GetRecordSelections();
            if (!string.IsNullOrWhiteSpace(Entity.Categoria))
            {
                recordSelection.Add(new EstroAF.DataParameter("CodCategoria", "CodCategoria", "CSPCategorieCespiti", EstroAF.DataType.String, EstroAF.Operator.Equal, Entity.Categoria));
            }

            return recordSelection;
        }

        protected override List<EstroAF.Engines.Location> GetLocations(EstroAF.DataParameters parameters)
        {
            var retVal = base.GetLocations(parameters);

            // These values are added to the caller's parameters collection after base.GetLocations
            // has run, so both the caller and the stored procedure below see them.
            parameters.Add(new EstroAF.DataParameter("@Esercizio", EstroAF.DataType.Int, Entity.Esercizio));
            parameters.Add(new EstroAF.DataParameter("@Sintetica", EstroAF.DataType.Boolean, Entity.TipoStampa == Enum.TipoStampaSinteticaDettagliata.Sintetica));
            parameters.Add(new EstroAF.DataParameter("@Fiscale", EstroAF.DataType.Boolean, Entity.TipoFiscalita == Enum.TipoQuoteCespiti.Fiscali));
            parameters.Add(new EstroAF.DataParameter("@RptQuadraturaCespiti", EstroAF.DataType.Boolean, false));

            retVal.Add(new EstroAF.Engines.Location
            {
                ReportTable = "_RPTTMPLibroCespiti",
                FillReportTable = () =>
                {
                    // Runs only when FillReportTable is invoked; because the lambda captures
                    // parameters, it uses whatever the collection holds at that moment, not when
                    // the Location was built.
                    EstroAF.DataDBFactory.DBCreate().ExecuteStoredProc("CSPRecuperaQuote", parameters);
                }
            });
            return retVal;
        }

        protected override EstroAF.ResultEntity UploadConservation(string itemName, byte[] file, EstroAF.AbstractReportEntity entity)
        {
            // The result of the base upload is discarded; the method returns only the data layer's
            // result.
            base.UploadConservation(itemName, file, entity);
            var paramsSP = new List<object>();
            var libroEntity = (LibroCespitiEntity)entity;
            // The values go in this order: year, category, then the tax type converted to a 16-bit
            // integer.
            paramsSP = new List<object>()
            { 
            libroEntity.Esercizio, libroEntity.Categoria, (Int16) libroEntity.TipoFiscalita
            };

            return CreateDataLayer<Pellarex.Servizi.ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer").InviaReportContabileADMS(itemName, file, paramsSP.ToArray());
        }
    }
}
