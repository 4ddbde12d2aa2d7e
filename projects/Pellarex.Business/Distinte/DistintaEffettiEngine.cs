/*
 * Prints bill batches from COGDistinte. Read and ReadFromTemplate leave the batch number bounds as
 * strings, never null, and every later step reads them through Entity. GetHeaderSelection then
 * turns the selection into header text, and GetRecordSelections turns much of the same selection
 * into equality and Between filters on COGDistinte columns. GetLocations fills _RPTTMPEstratto
 * through the COGDistinteEffettiStampa stored procedure. Some choices, such as payment type and
 * presentation bank, only add a heading and no filter.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Prints bill batches. The selection defaults, the header text and the record filters are all
    /// built from the same entity fields.
    /// </summary>
    public class DistintaEffettiEngine : InvioMailBaseReportEngine
    {
        protected DistintaEffettiEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// The cast uses as, so it gives null when mEntity holds another entity type, and each
        /// override that touches Entity would then throw.
        /// </summary>
        protected DistintaEffettiEntity Entity
        {
            get { return mEntity as DistintaEffettiEntity; }
        }

        /// <summary>
        /// Defaults to batches dated within the month of the application date, for example 1 to 31
        /// March when it falls on 14 March. Also sets no batch number range, totals per due date
        /// and the base currency.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The return value is discarded, so Entity below reads whatever mEntity the base call
            // leaves.
            base.Read(param);

            Entity.DataDistintaDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.DataDistintaA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            // Empty rather than null bounds keep the IsNullOrWhiteSpace checks in
            // GetHeaderSelection false, so no number heading appears by default.
            Entity.NumeroDistintaA = string.Empty; ;
            Entity.NumeroDistintaDa = string.Empty; ;
            Entity.StampaTotaliScadenza = true;
            // The base currency comes from the current user context, not from the request
            // parameters.
            Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);

            // This returns the same object the base stored in mEntity, seen through the typed
            // Entity property.
            return Entity;
        }

        /// <summary>
        /// A template may leave the number bounds null or blank, so they are set to an empty string
        /// for the checks and CodBetween calls that follow.
        /// </summary>
        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // As in Read, the base result is discarded and Entity reads mEntity.
            base.ReadFromTemplate(templateName);

            if (string.IsNullOrWhiteSpace(Entity.NumeroDistintaDa))
            {
                Entity.NumeroDistintaDa = string.Empty;
            }

            if (string.IsNullOrWhiteSpace(Entity.NumeroDistintaA))
            {
                Entity.NumeroDistintaA = string.Empty;
            }
            
            return Entity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> headerSelection = new List<TextItem>();
            // The one format taken from the user context serves every date printed in the header.
            FormatInfo dataFormat = CurrentUserContext.Data(UserContext.Current);

            // Batch dates appear only when both bounds are set. Presentation dates below also show
            // a single bound.
            if (!DBHelper.IsNullDate(Entity.DataDistintaDa) && !DBHelper.IsNullDate(Entity.DataDistintaA))
            {
                headerSelection.Add(new TextItem("Distinte Dal: {0} Al: {1}", -1,
                                                 Entity.DataDistintaDa.ToString(dataFormat),
                                                 Entity.DataDistintaA.ToString(dataFormat)));
            }
            if (!DBHelper.IsNullDate(Entity.DataPresentazioneDa) && !DBHelper.IsNullDate(Entity.DataPresentazioneA))
            {
                headerSelection.Add(new TextItem("Presentate Dal: {0} Al: {1}", -1,
                                                 Entity.DataPresentazioneDa.ToString(dataFormat),
                                                 Entity.DataPresentazioneA.ToString(dataFormat)));
            }
            else
            {
                // With only DataPresentazioneA set, this branch adds only "Presentate Fino Al" and
                // no "Dal" line.
                if (!DBHelper.IsNullDate(Entity.DataPresentazioneDa))
                {
                    headerSelection.Add(new TextItem("Presentate Dal: {0}", -1, Entity.DataPresentazioneDa.ToString(dataFormat)));

                }
                if (!DBHelper.IsNullDate(Entity.DataPresentazioneA))
                {
                    headerSelection.Add(new TextItem("Presentate Fino Al: {0}", -1, Entity.DataPresentazioneA.ToString(dataFormat)));
                }
            }
            // Tipologia pagamento
            if (Entity.TipologiePagamento != 0)
            {
                // The header shows the description, not the code. GetRecordSelections adds no
                // payment type filter, so this choice is text only.
                headerSelection.Add(new TextItem("Tipologia Pagamento: {0} ", -1, Entity.DescrizioneTipologiaPagamento));
            }

            // Distinta 
            if (!string.IsNullOrWhiteSpace(Entity.NumeroDistintaDa) && !string.IsNullOrWhiteSpace(Entity.NumeroDistintaA))
            {
                // A single number bound adds no heading here, though GetRecordSelections still
                // passes both bounds to CodBetween.
                headerSelection.Add(new TextItem("Da Distinta Numero: {0} a Distinta Numero: {1}", -1, Entity.NumeroDistintaDa, Entity.NumeroDistintaA));
            }
            
            // banca di presentazione
            if (Entity.BancaPresentazione != 0) headerSelection.Add(new TextItem("Banca di Presentazione {0}", -1, Entity.DescrizioneBanca));
            // SbfSconto only adds header text, and GetRecordSelections adds no presentation filter
            // for it.
            switch (Entity.TipoPresentazione)
            {
                // GetRecordSelections has no case for Nessuno, so no TipoPresentazione filter is
                // added for it.
                case TipoAccreditoEffetti.Nessuno:
                    headerSelection.Add(new TextItem("Sbf e allo Sconto", -1));
                    break;
                case TipoAccreditoEffetti.Sbf:
                    headerSelection.Add(new TextItem("Sbf", -1));
                    break;
                case TipoAccreditoEffetti.Sconto:
                    headerSelection.Add(new TextItem("allo Sconto", -1));
                    break;
            }
            // AccorpatoNonAccorpato likewise adds a heading only, with no filter on
            // DistintaAccorpata.
            switch (Entity.TipoAccorpamento)
            {
                // TutteAccorpate also has no matching case in GetRecordSelections, so
                // DistintaAccorpata is not filtered.
                case TipoAccorpamentoDistinta.TutteAccorpate:
                    headerSelection.Add(new TextItem("Accorpate e Non Accorpate", -1));
                    break;
                case TipoAccorpamentoDistinta.Accorpate:
                    headerSelection.Add(new TextItem("Accorpate", -1));
                    break;
                case TipoAccorpamentoDistinta.NonAccorpate:
                    headerSelection.Add(new TextItem("Non Accorpate", -1));
                    break;
            }

            // Tutte adds neither a heading nor a StatoDistinta filter.
            if (Entity.TipoDistinte != TipologieDistinte.Tutte)
                headerSelection.Add(new TextItem("Stato Distinte: {0}", -1, Entity.TipoDistinte.ToString()));

            return headerSelection;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters retDataParams = base.GetFormulas();

            // The IBAN formula is passed only when the report is not limited to due-date details.
            if (!Entity.SoloDettagliScadenze)
            {
                // When SoloDettagliScadenze is true, the formula is left out entirely rather than
                // passed as false.
                retDataParams.Add(new DataParameter("StIban", DataType.Boolean, Entity.CodiceIban));
            }
            
            return retDataParams;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters retDataParams = base.GetRecordSelections();
            // Only Sbf and Sconto add a filter here. Each filter compares the COGDistinte column
            // with the chosen enum value using Operator.Equal.
            switch (Entity.TipoPresentazione)
            {
                case TipoAccreditoEffetti.Sbf:
                    // nameof resolves to "TipoPresentazione", so the entity property name and the
                    // column name are the same string.
                    retDataParams.Add(new DataParameter("TipoPresentazione", nameof(Entity.TipoPresentazione), "COGDistinte", DataType.Int, Operator.Equal, TipoAccreditoEffetti.Sbf));
                    break;
                case TipoAccreditoEffetti.Sconto:
                    retDataParams.Add(new DataParameter("TipoPresentazione", nameof(Entity.TipoPresentazione), "COGDistinte", DataType.Int, Operator.Equal, TipoAccreditoEffetti.Sconto));
                    break;
            }
            switch (Entity.TipoAccorpamento)
            {
                // Accorpate and NonAccorpate map to true and false on the DistintaAccorpata bit
                // column.
                case TipoAccorpamentoDistinta.Accorpate:
                    retDataParams.Add(new DataParameter("DistintaAccorpata", "DistintaAccorpata", "COGDistinte", DataType.Boolean, Operator.Equal, true));
                    break;
                case TipoAccorpamentoDistinta.NonAccorpate:
                    retDataParams.Add(new DataParameter("DistintaAccorpata", "DistintaAccorpata", "COGDistinte", DataType.Boolean, Operator.Equal, false));
                    break;
            }
            switch (Entity.TipoDistinte)
            {
                // Each listed state filters StatoDistinta on its own enum value, so a new state
                // added to TipologieDistinte needs its own case here to be filterable.
                case TipologieDistinte.Emessa:
                    retDataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.Equal, TipologieDistinte.Emessa));
                    break;
                case TipologieDistinte.DaEmettere:
                    retDataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.Equal, TipologieDistinte.DaEmettere));
                    break;
                case TipologieDistinte.DaContabilizzare:
                    retDataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.Equal, TipologieDistinte.DaContabilizzare));
                    break;
                case TipologieDistinte.Contabilizzata:
                    retDataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.Equal, TipologieDistinte.Contabilizzata));
                    break;
                case TipologieDistinte.Chiusa:
                    retDataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.Equal, TipologieDistinte.Chiusa));
                    break;
            }
            // An empty list from CodBetween adds no batch number filter.
            var listValues = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.NumeroDistintaDa, 
                                Entity.NumeroDistintaA, EntityHelper.GetStringLenFromAttribute(Entity, nameof(Entity.NumeroDistintaDa)),
                                false, "COGDistinte", "NumeroDistinta");
            // The list from CodBetween goes in whole as the single value of the Between filter.
            if (listValues.Count > 0)
                retDataParams.Add(new DataParameter(
                    "NumeroDistinta", "NumeroDistinta",
                    "COGDistinte", DataType.String, Operator.Between, 
                    listValues));

            return retDataParams;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locs = base.GetLocations(parameters);
            // Added to the caller's collection before the location is registered, so the stored
            // procedure below receives Distinta = true along with the other parameters.
            parameters.Add(new DataParameter("Distinta", DataType.Boolean, true));

            // FillReportTable is a lambda that runs later. It captures the parameters collection
            // itself, so anything added to that collection before the fill reaches the stored
            // procedure.
            locs.Add(new Location()
            {
                ReportTable = "_RPTTMPEstratto",
                FillReportTable = () =>
                {
                    // The stored procedure writes the report rows into _RPTTMPEstratto and
                    // receives all selection parameters, including Distinta.
                    DataDBFactory.DBCreate().ExecuteStoredProc("COGDistinteEffettiStampa", parameters);
                }
            });
            // The base locations stay in the list, and this one is added after them.
            return locs;
        }

    }
}
