/*
 * Reads address-book contacts for one kind of registry (customers, suppliers, leads, free entries
 * or agents) by building SQL text and a parameter list, then running it through a DataDB from
 * DataDBFactory. GetFirst and GetPage both return the result of the same private builder, and
 * GetNumberOfPages runs that query too and turns its row count into pages of 30. The page number
 * decides whether OFFSET/FETCH paging is added. The free-text filter becomes one LIKE parameter
 * per word. Customer and lead rows are further limited by the agents tied to the login matching
 * $USER.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Anagrafiche
{
    public class AddressBookEngine : IAddressBookEngine
    {
        public List<AddressBookEntity> GetFirst(AddressBookGetPageParams param)
        {
            return LeggiRiferimenti(param);
        }

        private List<AddressBookEntity> LeggiRiferimenti(AddressBookGetPageParams param)
        {
            DataParameters dataParameters = new DataParameters();
            if (param.PageNumber != 0)
            {
                // Page numbers start at 1, so page 3 skips (3-1)*30 = 60 rows and takes the next
                // 30; a page number of 0 adds no paging and returns every row.
                dataParameters.Add(new DataParameter("@Offset", DataType.Int, (param.PageNumber - 1) * 30));
                dataParameters.Add(new DataParameter("@Rows", DataType.Int, 30));
            }


            StringBuilder query = new StringBuilder();
            string tabellaAnagrafica = string.Empty;
            string tabellaRiferimenti = string.Empty;
            string tabellaClienti = string.Empty;

            switch (param.TipoAnagrafica)
            {
                case "Clienti":
                case "Fornitori":
                case "Leads":
                    // The three cases share one query shape; only leads read the CRM table trio,
                    // while customers and suppliers read the STD trio.
                    if (param.TipoAnagrafica == "Leads")
                    {
                        tabellaAnagrafica = "CRMAnagrafiche";
                        tabellaRiferimenti = "CRMAnagRiferimenti";
                        tabellaClienti = "CRMAnagraficaClienti";
                    }
                    else
                    {
                        tabellaAnagrafica = "STDAnagrafiche";
                        tabellaRiferimenti = "STDAnagRiferimenti";
                        tabellaClienti = "STDAnagraficaClienti";
                    }

                    query.Append("SELECT DISTINCT PkValue = A.IdAnagrafica, PkRefValue = R.IdRiferimento, A.RagioneSociale, R.Cognome, R.Nome, R.Mail, Telefono = R.Telefono1, R.Telefono2, Portatile = R.Cellulare ");
                    query.AppendFormat("FROM {0} A ", tabellaAnagrafica);
                    query.AppendFormat("INNER JOIN {0} R ON A.IdAnagrafica = R.IdAnagrafica ", tabellaRiferimenti);

                    // Suppliers skip both the customer join and the agent restriction.
                    if (param.TipoAnagrafica == "Clienti" || param.TipoAnagrafica == "Leads")
                    {
                        query.AppendFormat("INNER JOIN {0} C ON A.IdAnagrafica = C.IdAnagrafica ", tabellaClienti);

                        query.Append("LEFT JOIN ATTUtentiAgentiTesta ON ATTUtentiAgentiTesta.UtenteLogin = $USER ");
                        query.Append("LEFT JOIN ATTUtentiAgentiRighe ON ATTUtentiAgentiTesta.IdUtenteAgente = ATTUtentiAgentiRighe.IdUtenteAgente ");
                    }
                    // This WHERE is what lets the later "AND Cliente", "AND Fornitore" and filter
                    // clauses attach for these three kinds.
                    query.Append("WHERE Disattivo = 0 ");
                    if (param.TipoAnagrafica == "Clienti" || param.TipoAnagrafica == "Leads")
                    {
                        // A row is kept when the user has no agent header, so the left join gives
                        // NULL, or when the customer's agent is one of the user's agent rows.
                        query.Append("AND (ATTUtentiAgentiTesta.UtenteLogin IS NULL ");
                        query.Append("OR (ATTUtentiAgentiTesta.UtenteLogin IS NOT NULL AND C.IdAgente = ATTUtentiAgentiRighe.IdAgente)) ");
                    }
                    break;
                // Free entries have no linked contacts, so PkRefValue is fixed at 0 and no WHERE
                // is written yet.
                case "Liberi":
                    query.Append("SELECT DISTINCT PkValue = IdAnagraficaLibera, PkRefValue = 0, RagioneSociale = RagioneSociale, Cognome, Nome, Mail, Telefono = Telefono1, Telefono2, Portatile = Cellulare ");
                    query.Append("FROM STDAnagraficheLibere R ");
                    break;
                case "Agenti":
                    // Agents have no person name, so the company name is returned as Nome and
                    // RagioneSociale and Cognome are empty.
                    query.Append("SELECT DISTINCT PkValue = A.IdAnagrafica, PkRefValue = 0, RagioneSociale = '', Cognome = '', Nome = A.RagioneSociale, Mail = A.E_mail, A.Telefono, A.Telefono2, A.Portatile ");
                    query.Append("FROM STDAnagrafiche A ");
                    query.Append("INNER JOIN STDAnagraficaAgenti R ON A.IdAnagrafica = R.IdAnagrafica ");
                    break;
            }

            // Any TipoAnagrafica outside the five cases gets no SELECT from the switch and none of
            // these clauses.
            if (param.TipoAnagrafica == "Clienti")
            {
                query.Append("AND Cliente = 1 ");
            }
            else if (param.TipoAnagrafica == "Fornitori")
            {
                query.Append("AND Fornitore = 1 ");
            }
            else if (param.TipoAnagrafica == "Agenti")
            {
                query.Append("WHERE Agente = 1 ");
            }


            if (!string.IsNullOrWhiteSpace(param.Filter))
            {
                // The filter "mario rossi" yields @Filtro1 = '%mario%' and @Filtro2 = '%rossi%',
                // and the OR between words keeps a row that matches any one of them.
                string[] filtroParse = param.Filter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (filtroParse.Length > 0)
                {
                    int i = 0;

                    foreach (string filtro in filtroParse)
                    {
                        i++;

                        dataParameters.Add(new DataParameter("@Filtro" + i, DataType.String, $"%{ filtro }%"));

                        if (i == 1)
                        {
                            // Free entries have no WHERE so far, so the first word opens one;
                            // every other kind already has a WHERE and continues with AND.
                            if (param.TipoAnagrafica == "Liberi")
                            {
                                query.Append("WHERE (");
                            }
                            else
                            {
                                query.Append("AND ( ");
                            }
                        }
                        else
                        {
                            query.Append("OR ");
                        }

                        if (param.TipoAnagrafica != "Agenti")
                        {
                            query.Append("R.Cognome like @Filtro" + i + " OR R.Nome like @Filtro" + i + " ");
                            // The free-entry query has only the R alias, so its company name is
                            // read from R instead of A.
                            query.Append((param.TipoAnagrafica == "Liberi" ? "OR R.RagioneSociale like @Filtro" : "OR A.RagioneSociale like @Filtro") + i + " ");
                        }
                        else
                        {
                            query.Append("A.RagioneSociale like @Filtro" + i + " ");
                        }
                    }
                    query.Append(") ");
                }
            }

            // ORDER BY is always written, and the OFFSET/FETCH clause below needs it.
            if (param.TipoAnagrafica != "Agenti")
            {
                query.Append("ORDER BY Cognome ");
            }
            else
            {
                query.Append("ORDER BY A.RagioneSociale ");
            }

            if (param.PageNumber != 0)
            {
                query.Append("OFFSET @Offset ROWS ");
                query.Append("FETCH NEXT @Rows ROWS ONLY ");
            }

            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<List<AddressBookEntity>>(query.ToString(), dataParameters);
        }

        public int GetNumberOfPages(AddressBookGetPageParams param)
        {
            // The count comes from the same read as a page, so it depends on param.PageNumber in
            // the same way.
            var sss = LeggiRiferimenti(param);
            if (sss.Count > 0)
            {
                if (sss.Count < 30)
                {
                    return 1;
                }
                else
                {
                    decimal result = Convert.ToDecimal(30);
                    // With 61 rows, 61 / 30 = 2.03, which rounds up to 3 pages; exactly 30 rows
                    // gives 1, and no rows returns 0.
                    return Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(sss.Count) / result));
                }
            }
            return 0;
        }

        public List<AddressBookEntity> GetPage(AddressBookGetPageParams param)
        {
            return LeggiRiferimenti(param);
        }
    }
}
