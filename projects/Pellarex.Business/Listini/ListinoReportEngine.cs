/*
 * Prepares the price list report. Read sets the product filters to all product types with an empty
 * code range, and takes from the company parameters whether validity dates are managed.
 * GetRecordSelections turns each set filter into a condition on the list header, validity, product
 * master or list row tables. GetHeaderSelection builds the printed lines describing those filters.
 * GetFormulas passes the user's number of discount decimals to the report.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.Listini
{
    public class ListinoReportEngine : InvioMailBaseReportEngine
    {
        protected ListinoReportEngine(string itemName)
            : base(itemName)
        {
        }

        protected ListinoReportEntity Entity { get { return mEntity as ListinoReportEntity; } }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // Product type starts at Tutti, so by default GetRecordSelections adds no product type
            // condition.
            Entity.TipoProdotto = TipoProdottoListiniReport.Tutti;
            Entity.DaProdotto = string.Empty;
            Entity.AProdotto = string.Empty;

            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            return Entity;
        }


        /// <summary>
        /// Empty, so the base check on the entity does nothing for this report.
        /// </summary>
        protected override void CheckEntity(AbstractReportEntity entity, Pellarex.EstroAF.MessageList messageList)
        {
            //Attivo il controllo errori solo sul pulsante Ok
        }
        
        /// <summary>
        /// Override del metodo che determina i filtri di selezione
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters conditions = base.GetRecordSelections();

            // A date keeps the validities whose range contains it, inclusive at both ends. A
            // validity running from day 1 to day 31 matches a ValidoIl of day 1, 15 or 31.
            if (!DBHelper.IsNullDate(Entity.ValidoIl))
            {
                conditions.Add(new DataParameter("DataInizioValidita", "DataInizioValidita", "STDListinoValidita", DataType.Date, Operator.LessEqual, Entity.ValidoIl));
                conditions.Add(new DataParameter("DataFineValidita", "DataFineValidita", "STDListinoValidita", DataType.Date, Operator.GreatEqual, Entity.ValidoIl));
            }

            // Nessuno on either list type or price type means no filter on that STDListinoTesta
            // column.
            if (Entity.TipoListino != TipoListino.Nessuno)
            {
                conditions.Add(new DataParameter("TipoListino", "TipoListino", "STDListinoTesta", DataType.Int, Operator.Equal, Entity.TipoListino));
            }

            if (Entity.TipoPrezzoListino != TipoPrezzoListino.Nessuno)
            {
                conditions.Add(new DataParameter("TipoPrezzo", "TipoPrezzo", "STDListinoTesta", DataType.Int, Operator.Equal, Entity.TipoPrezzoListino));
            }

            if (Entity.TipoProdotto != TipoProdottoListiniReport.Tutti)
            {
                // The entity's TipoProdotto is matched against column TipoArticolo of
                // MAGAnagraficaArticoli.
                conditions.Add(new DataParameter("TipoProdotto", "TipoArticolo", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, Entity.TipoProdotto));
            }

            // Codes between DaProdotto and AProdotto are read from MAGAnagraficaArticoli and
            // applied to STDListinoRighe. If none come back, no code filter is added.
            List<string> valori = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DaProdotto, Entity.AProdotto, EntityHelper.GetStringLenFromAttribute(Entity, "DaProdotto"), false, "MAGAnagraficaArticoli", "CodArt");
            if (valori.Count > 0)
            {
                conditions.Add(new DataParameter("CodArt", "CodArt", "STDListinoRighe", DataType.String, Operator.In, valori));
            }

            return conditions;
        }

        /// <summary>
        /// Override del metodo che determina l'intestazione della stampa listino
        /// </summary>
        /// <returns></returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> listHeaderSelection = new List<TextItem>();
            FormatInfo fmt = CurrentUserContext.Data(UserContext.Current);

            if (!string.IsNullOrWhiteSpace(Entity.DescrizioneListino))
            {
                listHeaderSelection.Add(new TextItem("Listino: {0}", -1, Entity.DescrizioneListino));
            }

            if (!string.IsNullOrWhiteSpace(Entity.DaProdotto))
            {
                listHeaderSelection.Add(new TextItem("Dal Prodotto: {0}", -1, Entity.DaProdotto));
            }

            if (!string.IsNullOrWhiteSpace(Entity.AProdotto))
            {
                listHeaderSelection.Add(new TextItem("Al Prodotto: {0}", -1, Entity.AProdotto));
            }

            if (!DBHelper.IsNullDate(Entity.ValidoIl))
            {
                // The date is formatted with the current user's format info.
                listHeaderSelection.Add(new TextItem("Valido Il: {0}", -1, Entity.ValidoIl.ToString(fmt)));
            }

            // A counterparty line is printed only when IdAnagrafica is set. It is labelled
            // Fornitore for the two supplier list types and Cliente for the two customer types,
            // and it is omitted for any other TipoListino.
            if (Entity.IdAnagrafica != 0)
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);

                if (Entity.TipoListino == TipoListino.AziendaleFornitore || Entity.TipoListino == TipoListino.AnagraficoFornitore)
                {
                    listHeaderSelection.Add(new TextItem("Fornitore: {0}", -1, anagrafica.RagioneSociale));
                }
                if (Entity.TipoListino == TipoListino.AziendaleCliente || Entity.TipoListino == TipoListino.AnagraficoCliente)
                {
                    listHeaderSelection.Add(new TextItem("Cliente: {0}", -1, anagrafica.RagioneSociale));
                }
            }


            // The ListinoIvato line is always printed, as Si or No.
            if (Entity.ListinoIvato)
            {
                listHeaderSelection.Add(new TextItem("Ivato: {0}", -1, "Si"));
            }
            else
            {
                listHeaderSelection.Add(new TextItem("Ivato: {0}", -1, "No"));
            }

            return listHeaderSelection;
        }

        /// <summary>
        /// Override del metodo che determina le formule
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetFormulas()
        {
            DataParameters formulaFields = base.GetFormulas();

            // PercScontoDecimali carries the number of decimals set for discount percentages in
            // the current user context.
            formulaFields.Add(new DataParameter("PercScontoDecimali", DataType.Int, CurrentUserContext.PercentualeSconto(UserContext.Current).DecimalNumber));

            return formulaFields;
        }



    }
}
