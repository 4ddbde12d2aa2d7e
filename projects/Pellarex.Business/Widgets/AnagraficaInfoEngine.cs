/*
 * Builds the dashboard card for one registry record (anagrafica). It reads the
 * clients/suppliers/leads view by id and type, fills the widget with rows through the base class,
 * and also places the map address and e-mail in the result data. Action handles only "ReadData"
 * and passes every other action name to the base. GetShowMapAddress is its helper that joins
 * address, postal code and city into one map string. Entity must already hold IdAnagrafica and
 * TipoAnagrafica when ReadData runs, since both feed the query parameters.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex.Contabilita;
using Pellarex.Listini;
using Pellarex.Magazzino;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Engine relativo allo widget del cruscotto contabilita' che restituisce i dati principali di un'anagrafica
    /// </summary>
    public class AnagraficaInfoEngine : WidgetEngineBase
    {
        protected AnagraficaInfoEngine(string itemName) : base(itemName)
        { }

        /// <summary>
        /// Typed view of the base's mEntity; the cast throws InvalidCastException if the base holds
        /// a different entity type.
        /// </summary>
        protected AnagraficaInfoEntity Entity
        {
            get
            {
                return (AnagraficaInfoEntity)this.mEntity;
            }
        }

        protected override Pellarex.EstroAF.ResultEntity Action(string actionName)
        {
            switch (actionName)
            {
                case "ReadData":


                    ResultEntity result = new ResultEntity();

                    // Id and type are both matched and passed as parameters rather than
                    // concatenated into the text.
                    string query = "SELECT Anag.IdAnagrafica, Anag.RagioneSociale, Anag.RagioneSociale2, Anag.PartitaIva, Anag.CodiceFiscale, Anag.Citta, Anag.Indirizzo, Anag.Provincia, Anag.Cap, Anag.Telefono, Anag.E_mail, Anag.TipoAnagrafica FROM STDViewAnagraficheClientiFornitoriLeads As Anag WHERE Anag.IdAnagrafica = @idAnagrafica and Anag.TipoAnagrafica = @tipoAnagrafica";

                    DataParameters dataParameters = new DataParameters();
                    dataParameters.Add(new DataParameter("@idAnagrafica", DataType.Int, Entity.IdAnagrafica));
                    dataParameters.Add(new DataParameter("@tipoAnagrafica", DataType.Int, Entity.TipoAnagrafica));

                    DataDB dataDB = DataDBFactory.DBCreate();
                    DataTable dataTable = new DataTable();
                    dataDB.ExecuteRead(dataTable, query, dataParameters);

                    // The card is filled only when exactly one row matches; zero rows, or more
                    // than one, fall through to the single "Sconosciuta" row.
                    if (dataTable.Rows.Count == 1)
                    {
                        var dataRow = dataTable.Rows[0];

                        // Field<int> on a non-nullable int throws if the column is DBNull, so this
                        // row needs the id to be present in the view.
                        base.AddRow(null, new TextItem("Id: {0}", dataRow.Field<int>("IdAnagrafica").ToString()).Text);
                        base.AddRow(null, dataRow.GetField<string>("RagioneSociale"), new WidgetAction("ApriAnagrafica", null, WidgetActionTemplate.Hyperlink));
                        base.AddOptionalRow(null, dataRow.Field<string>("RagioneSociale2"));

                        // Either the VAT number or the fiscal code is shown, never both: the
                        // fiscal code row is used only when PartitaIva is null, empty or
                        // whitespace.
                        if (!string.IsNullOrWhiteSpace(dataRow.Field<string>("PartitaIva")))
                        {
                            base.AddRow(null, new TextItem("PI {0}", dataRow.Field<string>("PartitaIva")).Text);
                        }
                        else
                        {
                            base.AddOptionalRow(null, new TextItem("CF {0}", dataRow.Field<string>("CodiceFiscale")).Text);
                        }

                        // indirizzo per mostrare la mappa
                        base.AddRow(null, dataRow.Field<string>("Indirizzo"), new WidgetAction("ApriMappa", null, WidgetActionTemplate.Hyperlink));
                        // String concatenation turns null parts into empty text. With CAP "cap",
                        // city "city" and province "PR" the line reads "cap city (PR)"; with all
                        // three null it reads " ()".
                        base.AddRow(null, dataRow.Field<string>("Cap") + " " + dataRow.Field<string>("Citta") + " (" + dataRow.Field<string>("Provincia") + ")", new WidgetAction("ApriMappa", null, WidgetActionTemplate.Hyperlink));
                        // Unlike the displayed lines, the map string leaves out the province and
                        // is built by GetShowMapAddress; it travels in result.Data next to the
                        // rows linked to "ApriMappa".
                        result.Data["IndirizzoPerMappa"] = GetShowMapAddress(dataRow);

                        // The e-mail is read once and used both for the "InviaMail" row and for
                        // result.Data["E_mail"], so the caller receives the same value that is
                        // shown.
                        string eMail = dataRow.Field<string>("E_mail");
                        base.AddOptionalRow(null, eMail, new WidgetAction("InviaMail", null, WidgetActionTemplate.Hyperlink));
                        result.Data["E_mail"] = eMail;
                        base.AddOptionalRow(null, dataRow.Field<string>("Telefono"));
                    }
                    else
                    {
                        base.AddRow(new TextItem("Anagrafica"), "Sconosciuta");
                    }
                    return result;
                default:
                    // Every action name other than "ReadData" is handled by the base class.
                    return base.ExecuteAction(actionName);
            }
        }

        /// <summary>
        /// GetShowMapAddress
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetShowMapAddress(DataRow row)
        {
            // Starts from the street address; if that is null or blank it is returned unchanged,
            // without CAP or city.
            string showMapAddress = row.Field<string>("Indirizzo");

            if (!string.IsNullOrWhiteSpace(showMapAddress))
            {
                string cap = row.Field<string>("Cap");
                string citta = row.Field<string>("Citta");

                // A city is required for any suffix, so a CAP without a city is dropped. Example:
                // "addr", "cap", "city" gives "addr, cap city"; "addr", null, "city" gives "addr,
                // city"; "addr", "cap", null gives "addr".
                if (!string.IsNullOrWhiteSpace(citta))
                {
                    if (!string.IsNullOrWhiteSpace(cap))
                    {
                        showMapAddress = showMapAddress + ", " + cap + " "+ citta;
                    }
                    else
                    {
                        showMapAddress = showMapAddress + ", " + citta;
                    }
                }
            }

            return showMapAddress;
        }
    }
}
