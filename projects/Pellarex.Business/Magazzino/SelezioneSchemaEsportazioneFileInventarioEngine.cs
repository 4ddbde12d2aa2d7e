/*
 * Exports inventory rows to an Excel sheet whose columns follow a selected import schema, where
 * each schema row code becomes one column. GetSqlSelectDaSchemaImportazione builds the query that
 * both paths share. SetHeaderRow runs it with an always-empty filter only to get the column names.
 * GetSqlSelectDaTemporanea renames the schema codes CodArt and Quantita to the columns Articolo
 * and GiacenzaFisica for the data rows. SetRecords then writes those rows under the header and
 * types the numeric columns. ControllaDati warns when the inventory holds articles managed by
 * Lotti, Matricole, Varianti or Ubicazioni that the schema has no column for.
 */
#region using directives

using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using OfficeOpenXml;

#endregion using directives

namespace Pellarex.Magazzino
{
    public class SelezioneSchemaEsportazioneFileInventarioEngine : EsportazioneXlsEngine
    {
        #region Constructors
        /// <summary>
        /// Non usare direttamente oggetti della classe ma utilizza il factory object.
        /// </summary>
        protected SelezioneSchemaEsportazioneFileInventarioEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion Constructors

        #region Entity
        /// <summary>
        /// Restituisce l'entity come SelezioneSchemaEsportazioneFileInventarioEntity
        /// </summary>
        protected SelezioneSchemaEsportazioneFileInventarioEntity Entity
        {
            // Yields null when the base entity is another type, so every member here that reads
            // Entity.SchemaImportazione or Entity.RigheArticoli needs the matching entity type.
            get { return mEntity as SelezioneSchemaEsportazioneFileInventarioEntity; }
        }
        #endregion Entity



        #region Modal data access
        /// <summary>
        /// Metodo richiamato per la lettura dati.
        /// </summary>
        /// <param name="param">Parametri di lettura</param>
        /// <returns>L'entity del modulo</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            //Read del padre
            base.Read(param);

            //Read del modulo
            return Entity;
        }

        #endregion Modal data access

        #region Action
        protected override ResultEntity Action(string actionName)
        {
            // Adds no actions of its own, so every action name goes to EsportazioneXlsEngine.
            return base.Action(actionName);
        }

        /// <summary>
        /// Restituisce la select che legge i dati dalla temporanea
        /// </summary>
        protected override string GetSqlSelectDaTemporanea()
        {
            // The replacements are plain text over the whole SQL, so they also rename the ORDER BY
            // list. For example, schema codes CodArt, Lotto and Quantita give "A.CodArt, D.Lotto,
            // D.Quantita", which becomes "A.Articolo, D.Lotto, D.GiacenzaFisica" in both the
            // select list and the ordering.
            return GetSqlSelectDaSchemaImportazione(false).
                Replace("CodArt", "Articolo").
                Replace("Quantita", "GiacenzaFisica");
        }
        /// <summary>
        /// Setta la prima righa del foglio di lavoro excel impostando alcuni valori speciali per l'inventario
        /// </summary>
        protected override void SetHeaderRow(ExcelWorksheet worksheet, DataTable dt)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            // Passing true adds WHERE 1=0, so the query returns no rows and only supplies column
            // names for the header.
            string strSql = GetSqlSelectDaSchemaImportazione(true);
            // The aliases keep the header columns named CodArt and Quantita, as in the schema,
            // while reading Articolo and GiacenzaFisica.
            strSql = strSql.Replace("A.CodArt", "CodArt = A.Articolo");
            strSql = strSql.Replace("D.Quantita", "Quantita = D.GiacenzaFisica");
            dataDb.ExecuteRead(dataTable, strSql);

            // The dt argument is not used; the header comes from the empty table read above.
            base.SetHeaderRow(worksheet, dataTable);
        }
        /// <summary>
        /// Setta il contenuto dei records delcalcolando la formattazione delle celle per la visualizzazione dei numeri.
        /// </summary>
        protected override void SetRecords(ExcelWorksheet worksheet, DataTable dt)
        {
            // col is 1-based to match Excel cells and is also used as col - 1 to index the
            // DataTable, so sheet columns follow the DataTable column order.
            int col = 1;
            foreach (DataColumn c in dt.Columns)
            {
                string columnName = c.ColumnName;
                for (int j = 2 /*2 perche' teniamo conto della riga per le intestazioni*/;
                    j < dt.Rows.Count + 2;
                    j++)
                {     
                    // Data row i goes to sheet row i + 2. For example, dt.Rows[0] lands in row 2,
                    // just under the header.
                    string cellValue = dt.Rows[j - 2][col - 1].ToString();
                    if (ColonnaNumerica(columnName))
                    {
                        decimal value;
                        // When parsing fails, value is left at 0, so an empty or non-numeric value
                        // in a numeric column is written as 0.
                        decimal.TryParse(cellValue, out value);
                        worksheet.Cells[j, col].Value = value;
                        // ColonnaNumericaInt matches only an empty name, so here Quantita,
                        // GiacenzaFisica and ValoreUnitario all get the two-decimal format unless
                        // a subclass overrides it.
                        if (!ColonnaNumericaInt(columnName))
                        {
                            worksheet.Cells[j, col].Style.Numberformat.Format = "#,##0.00";
                        }
                        else
                        {
                            worksheet.Cells[j, col].Style.Numberformat.Format = "0";
                        }
                    }
                    else
                    {
                        // Other columns are written as text, and DBNull becomes an empty string.
                        worksheet.Cells[j, col].Value = cellValue;
                    }
                }

                col++;
            }
        }

        #region Controllo dati
        /// <summary>
        /// Reports an error when the selected schema is not valid. Otherwise each check looks for
        /// at least one flagged article in the master table and warns when no schema row has a
        /// matching code. A warning does not stop the checks that follow it.
        /// </summary>
        protected override void ControllaDati(MessageList messageList)
        {
            string strSql = string.Empty;
            DataDB dataDb = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            SchemaImportazioneFile entityDataInfo = Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);
            if (entityDataInfo.IsValid)
            {
                #region Lotti
                dtResult = new DataTable();
                // TOP 1 is enough because only the existence of a flagged article matters.
                strSql = "SELECT TOP 1 Articolo " +
                        "FROM " + Entity.RigheArticoli.Master.TableName + " A " +
                        "WHERE A.GestitoLotti = 1 ";
                dataDb.ExecuteRead(dtResult, strSql);
                if (dtResult.Rows.Count > 0)
                {
                    int count = entityDataInfo.Righe.Where(a => a.Codice == "Lotto").Count();
                    if (count == 0)
                    {
                        messageList.Add(new MessageItem("Nell'Inventario sono presenti degli articoli gestiti a Lotti ma lo schema selezionato non li prevede.", -1, MessageType.Warning));
                    }
                }
                #endregion Lotti

                #region Matricola
                dtResult = new DataTable();
                strSql = "SELECT TOP 1 Articolo " +
                        "FROM " + Entity.RigheArticoli.Master.TableName + " A " +
                        "WHERE A.GestitoMatricole = 1 ";

                dataDb.ExecuteRead(dtResult, strSql);
                if (dtResult.Rows.Count > 0)
                {
                    int count = entityDataInfo.Righe.Where(a => a.Codice == "Matricola").Count();
                    if (count == 0)
                    {
                        messageList.Add(new MessageItem("Nell'Inventario sono presenti degli articoli gestiti a Matricole ma lo schema selezionato non le prevede.", -1, MessageType.Warning));
                    }
                }
                #endregion Matricole

                #region Varianti
                dtResult = new DataTable();
                strSql = "SELECT TOP 1 Articolo " +
                        "FROM " + Entity.RigheArticoli.Master.TableName + " A " +
                        "WHERE A.GestitoVarianti = 1 ";

                dataDb.ExecuteRead(dtResult, strSql);
                if (dtResult.Rows.Count > 0)
                {
                    // Any one of the five variant codes is enough to pass.
                    int count = entityDataInfo.Righe.Where(a =>
                        a.Codice == "Variante1" ||
                        a.Codice == "Variante2" ||
                        a.Codice == "Variante3" ||
                        a.Codice == "Variante4" ||
                        a.Codice == "Variante5").Count();
                    if (count == 0)
                    {
                        messageList.Add(new MessageItem("Nell'Inventario sono presenti degli articoli gestiti a Varianti ma lo schema selezionato non le prevede.", -1, MessageType.Warning));
                    }
                }
                #endregion Varianti

                #region Ubicazioni
                dtResult = new DataTable();
                strSql = "SELECT TOP 1 Articolo " +
                        "FROM " + Entity.RigheArticoli.Master.TableName + " A " +
                        "WHERE A.Deposito_GestisceUbicazioni = 1 ";

                dataDb.ExecuteRead(dtResult, strSql);
                if (dtResult.Rows.Count > 0)
                {
                    // Any one of the four coordinates is enough to pass.
                    int count = entityDataInfo.Righe.Where(a =>
                        a.Codice == "CoordinataX" ||
                        a.Codice == "CoordinataY" ||
                        a.Codice == "CoordinataZ" ||
                        a.Codice == "CoordinataW").Count();
                    if (count == 0)
                    {
                        messageList.Add(new MessageItem("Il deposito gestisce le Ubicazioni ma lo schema selezionato non le prevede.", -1, MessageType.Warning));
                        return;
                    }
                }
                #endregion Ubicazioni
            }
            else
            {
                messageList.Add(new MessageItem("Selezionare uno schema di importazione", -1, MessageType.Error));
            }
        }
        /// <summary>
        /// Builds the select list from the schema rows in their order, each with the alias chosen
        /// by IsCampoArticolo: A for the master table and D for the detail (Slave) table. For
        /// example, CodArt gives A.CodArt and Lotto gives D.Lotto.
        /// </summary>
        protected virtual string GetSqlSelectDaSchemaImportazione(bool alwaysFalse)
        {
            SchemaImportazioneFile entityDataInfo = Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);

            #region Select
            StringBuilder sbColonne = new StringBuilder();
            foreach (SchemaImportazioneFileRighe riga in entityDataInfo.Righe)
            {
                // This puts a separator before every code except the first.
                if (!string.IsNullOrWhiteSpace(sbColonne.ToString()))
                {
                    sbColonne.Append(", ");
                }
                string tableAlias = IsCampoArticolo(riga.Codice) ? "A." : "D.";
                sbColonne.Append(tableAlias + riga.Codice);
            }
            #endregion Select

            string strSql = string.Empty;
            // The CTE counts detail rows per article so the filter can tell whether an article has
            // more than one detail.
            strSql += ";WITH CTE_COUNT AS (SELECT D.Articolo, CountDettagli = COUNT(D.Articolo) "
                        + "FROM " + Entity.RigheArticoli.Slave.TableName + " D GROUP BY D.Articolo) ";
            // The LEFT JOIN keeps master articles that have no detail rows; their D columns come
            // back NULL.
            strSql += string.Format("SELECT {0} FROM {1} A LEFT JOIN {2} D ON A.Articolo = D.Articolo ",
                sbColonne,
                Entity.RigheArticoli.Master.TableName,
                Entity.RigheArticoli.Slave.TableName);

            strSql += "LEFT JOIN CTE_COUNT CTE ON A.Articolo = CTE.Articolo ";

            if (alwaysFalse)
            {
                strSql += "WHERE 1=0 ";
            }
            else
            {
                //Condizione per visualizzare SOLO gli articoli senza dettaglio di Lotti o Matricola, oppure gli articoli con dettaglio se il deposito ha individuato giacenza
                strSql += "WHERE 1 = CASE WHEN A.GestitoLotti = 0 AND A.GestitoMatricole = 0 THEN 1 ";
                // A lot-managed detail row is dropped only when its IdLotto is 0 or -1, both
                // stocks are 0 and the article has more than one detail. For example, an article
                // with a real lot plus a zero row with IdLotto -1 keeps only the real lot, while
                // an article whose only detail is that zero row keeps it, because CountDettagli is
                // 1. Articles with both flags are decided by this branch alone.
                strSql += "WHEN A.GestitoLotti = 1 AND " +
                    "NOT((D.IdLotto = 0 OR D.IdLotto = -1) AND D.Giacenza = 0 AND D.GiacenzaFisica = 0 AND CTE.CountDettagli > 1) THEN 1 ";
                strSql += "WHEN A.GestitoMatricole = 1 AND " +
                    "NOT((D.IdMatricola = 0 OR D.IdMatricola = -1) AND D.Giacenza = 0 AND D.GiacenzaFisica = 0 AND CTE.CountDettagli > 1) THEN 1 ELSE 0 END ";

                // Reusing the select list makes rows sort by the schema's column order.
                strSql += string.Format("ORDER BY {0} ", sbColonne);
            }
            return strSql;
        }
        protected virtual bool IsCampoArticolo(string codice)
        {
            switch (codice)
            {
                //Non posso chiamare entityDataInfo.Righe.Where(a => a.Codice == "Lotto") perche' ci sono righe in temporanea
                //che hanno Lotto,Matricola etc, ma vuote, perche' l'articolo non prevede quelle info
                case "CodArt":
                case "ValoreUnitario":
                    return true;

                case "Lotto":
                case "Matricola":
                case "Variante1":
                case "Variante2":
                case "Variante3":
                case "Variante4":
                case "Variante5":
                case "CoordinataX":
                case "CoordinataY":
                case "CoordinataZ":
                case "CoordinataW":
                case "Quantita": return false;

                // Codes not listed above are read from the master table.
                default: return true;
            }
        }
        protected virtual bool ColonnaNumerica(string columnName)
        {
            // These names cover both the schema codes and the renamed column GiacenzaFisica used
            // for the data rows.
            return columnName == "Quantita" || columnName == "GiacenzaFisica" || columnName == "ValoreUnitario";
        }
        protected virtual bool ColonnaNumericaInt(string columnName)
        {
            return columnName == "";
        }
        #endregion Controllo dati
        #endregion Action
    }
}
