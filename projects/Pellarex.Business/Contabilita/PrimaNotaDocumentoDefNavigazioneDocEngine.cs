/*
 * Extends the prima nota document navigation with cross-area links: warehouse movements,
 * contracts, opportunities, customer orders, sales offers, received DDTs, scadenze, analytic
 * movements and receipts. EseguiLettura starts from the base result and calls each reader in a
 * fixed order. Each reader receives the list accumulated so far, and its output is appended. Most
 * readers open one connection and create a session temporary table. They fill it with one row per
 * qualifying source document, then run a single join query. The connection is closed only
 * afterwards, since the temp table exists only on that open connection.
 */
using System.Collections.Generic;
using System.Linq;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine base per la navigazione tra i documenti commerciali.
    /// </summary>
    public class PrimaNotaDocumentoDefNavigazioneDocEngine : PrimaNotaDocumentoNavigazioneDocEngine
    {
        protected PrimaNotaDocumentoDefNavigazioneDocEngine(string itemName) : base(itemName)
        {

        }

        /// <summary>
        /// Wrapper dell'entity di estensione.
        /// </summary>
        protected PrimaNotaDocumentoDefNavigazioneDocEntity Entity
        {
            // Casts the shared mEntity to this engine's entity type. It throws
            // InvalidCastException if a different entity was assigned.
            get { return (PrimaNotaDocumentoDefNavigazioneDocEntity)this.mEntity; }
        }

        #region Metodi relativi alla gestione della multi-area
        /// <summary>
        /// Lettura dei dati del documento commerciale.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // Each later reader is handed the growing list, so records added by earlier readers
            // can themselves be sources. For example, warehouse movements added here can feed the
            // scadenze and analytic reads below.
            List<RecordNavigazioneDocumenti> documenti = base.EseguiLettura();

            if (this.Entity.Filtri[2].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                documenti.AddRange(this.LeggiMovimentiMagazzino(documenti));
            }

            if (this.Entity.Filtri[3].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Contratti))
            {
                documenti.AddRange(this.LeggiContratti(documenti));
            }

            if (this.Entity.Filtri[4].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Opportunita))
            {
                documenti.AddRange(this.LeggiOpportunita(documenti));
            }

            // Filters 5 and 6 are both gated by the OrdiniCliente license; filter 7 is gated by
            // Acquisti.
            if (this.Entity.Filtri[5].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente))
            {
                documenti.AddRange(this.LeggiOrdiniClienteCrossArea(documenti));
            }

            if (this.Entity.Filtri[6].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente))
            {
                documenti.AddRange(this.LeggiOffertaVenditaCrossArea(documenti));
            }

            if (this.Entity.Filtri[7].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
            {
                documenti.AddRange(this.LeggiDDTRicevutiClienteCrossArea(documenti));
            }

            if (this.Entity.Filtri[1].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
            {
                documenti.AddRange(this.LeggiScadenze(documenti));
            }

            // Analytic movements are read after all cross-area documents, so they are searched
            // across the whole list.
            if (this.Entity.Filtri[0].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                documenti.AddRange(this.LeggiMovimentiAnaliticiCommessa(documenti));
                documenti.AddRange(this.LeggiMovimentiAnaliticiCdC(documenti));
            }

            // The receipts filter is found by its Text rather than by index. The filter list must
            // contain an entry with Text "Scontrini", since FirstOrDefault would otherwise yield
            // null before IsChecked is read.
            if(this.Entity.Filtri.Where(a => a.Text == "Scontrini").FirstOrDefault().IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale))
            {
                documenti.AddRange(this.LeggiScontriniDaFattura(documenti));
            }

            return documenti;
        }

        /// <summary>
        /// Lettura dei contratti collegati ai documenti presi in input.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiContratti(List<RecordNavigazioneDocumenti> documenti)
        {
            string query = string.Empty;
            DataDB dbEngine = DataDBFactory.DBCreate();
            // The connection stays open across all commands because #ordiniFatturazione is a
            // session temporary table, dropped when the connection ends.
            dbEngine.Open();

            query = "CREATE TABLE #ordiniFatturazione (IdDocContratto INT NOT NULL DEFAULT(0), IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            dbEngine.ExecuteCommand(query);

            // Only records of document types 2, 4 and 97 can carry a contract reference. If none
            // qualify, the temp table stays empty and an empty list is returned.
            foreach (RecordNavigazioneDocumenti doc in documenti.Where(a => a.TipoDocumentoLink == 2 || a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 97).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));

                // Copies the IdDocContratto of the source header together with the source's id,
                // type and level. A source row whose header is missing inserts nothing.
                query = @"INSERT INTO #ordiniFatturazione(IdDocContratto, IdDoc, TipoDocumento, Livello) 
                        SELECT IdDocContratto, @IdDoc, @TipoDocumento, @Livello
                        FROM ATTDocTeste
                        WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDocumento";
                dbEngine.ExecuteCommand(query, parameters);
            }

            // Each contract is placed one level beyond its source document (d.Livello - 1), so a
            // source at -1 yields a contract at -2. A contract referenced by several sources
            // appears once per source.
            query = @"SELECT IdDoc = 0, TipoDocumento = 0, Livello = 0, t.IdDoc As IdDocLink, 
                           98 As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroContratto AS NumeroDocumento, 
                               DataDocumento = CASE    
                                                  WHEN t.IdDoc IS NOT NULL THEN t.DataRegistrazione
                                               END,
                               td.Colore, td.Descrizione, d.Livello - 1 As LivelloLink,
                               ItemName =  CASE td.TipoDocumento 
                                                WHEN 98 THEN 'Contratti'                                                 
                                            END
                               FROM CRMContratti t
                               INNER JOIN STDTipologieDocumento td on td.TipoDocumento = 98
                               INNER JOIN #ordiniFatturazione d ON t.IdDoc = d.IdDocContratto";

            // The read runs on the same open connection, which is closed only after the temp table
            // has been queried.
            var retVal = dbEngine.ExecuteRead<List<RecordNavigazioneDocumenti>>(query);
            dbEngine.Close();

            return retVal;
        }

        /// <summary>
        /// Lettura delle opportunità.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiOpportunita(List<RecordNavigazioneDocumenti> documenti)
        {
            string query = string.Empty;
            DataDB dbEngine = DataDBFactory.DBCreate();
            dbEngine.Open();

            query = "CREATE TABLE #offertaOpportunita (IdOpportunita INT NOT NULL DEFAULT(0), IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            dbEngine.ExecuteCommand(query);

            // Only type 1 records are sources for opportunities.
            foreach (RecordNavigazioneDocumenti doc in documenti.Where(a => a.TipoDocumentoLink == 1).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));

                query = @"INSERT INTO #offertaOpportunita(IdOpportunita, IdDoc, TipoDocumento, Livello) 
                        SELECT IdOpportunita, @IdDoc, @TipoDocumento, @Livello
                        FROM ATTDocTeste
                        WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDocumento";
                dbEngine.ExecuteCommand(query, parameters);
            }

            // Opportunities get type 600, an empty NumeroDocumento and fixed colour, description
            // and ItemName values instead of values from STDTipologieDocumento. Their level is
            // again the source's level minus one.
            query = @"SELECT IdDoc = 0, TipoDocumento = 0, Livello = 0, t.IdOpportunita As IdDocLink, 
                           600 As TipoDocumentoLink, 0 As IdRigaLink, '' AS NumeroDocumento, 
                               DataDocumento = CASE    
                                                  WHEN t.IdOpportunita IS NOT NULL THEN t.DataInserimento
                                               END,
                               Colore = 'Green', Descrizione = 'Opportunita', d.Livello - 1 As LivelloLink,
                               ItemName =  'Opportunita'                                                 
                               FROM CRMOpportunita t                               
                               INNER JOIN #offertaOpportunita d ON t.IdOpportunita = d.IdOpportunita";

            var retVal = dbEngine.ExecuteRead<List<RecordNavigazioneDocumenti>>(query);
            dbEngine.Close();

            return retVal;
        }

        protected virtual List<RecordNavigazioneDocumenti> LeggiScontriniDaFattura(List<RecordNavigazioneDocumenti> documenti)
        {
            string query = string.Empty;
            DataDB dbEngine = DataDBFactory.DBCreate();
            dbEngine.Open();

            query = "CREATE TABLE #fatturaScontrino (IdDocScontrino INT NOT NULL DEFAULT(0), IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            dbEngine.ExecuteCommand(query);

            // Receipts are looked up only from type 4 records, through the IdDocScontrino column
            // of the document header.
            foreach (RecordNavigazioneDocumenti doc in documenti.Where(a => a.TipoDocumentoLink == 4).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));

                query = @"INSERT INTO #fatturaScontrino(IdDocScontrino, IdDoc, TipoDocumento, Livello) 
                        SELECT IdDocScontrino, @IdDoc, @TipoDocumento, @Livello
                        FROM ATTDocTeste
                        WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDocumento";
                dbEngine.ExecuteCommand(query, parameters);
            }

            // Unlike contracts and opportunities, a receipt keeps its own TipoDocumento. Its
            // colour and description come from STDTipologieDocumento, and its level is the
            // source's level minus one.
            query = @"SELECT IdDoc = 0, TipoDocumento = 0, Livello = 0, t.IdDoc As IdDocLink, 
                           t.TipoDocumento As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, 
                               DataDocumento = CASE    
                                                  WHEN t.IdDoc IS NOT NULL THEN t.DataRegistrazione
                                               END,
                               Colore = td.Colore, Descrizione = td.Descrizione , d.Livello - 1 As LivelloLink,
                               ItemName =  'Scontrini'                                                 
                               FROM MAGScontriniTeste t                               
                               INNER JOIN #fatturaScontrino d ON t.IdDoc = d.IdDocScontrino
                               INNER JOIN STDTipologieDocumento td ON t.TipoDocumento = td.TipoDocumento ";

            var retVal = dbEngine.ExecuteRead<List<RecordNavigazioneDocumenti>>(query);
            dbEngine.Close();

            return retVal;
        }

        protected override List<RecordNavigazioneDocumenti> LeggiMovimentiMagazzino(List<RecordNavigazioneDocumenti> documenti)
        {
            string newSelectCommand = string.Empty;
            DataDB dbEngine = DataDBFactory.DBCreate();
            dbEngine.Open();

            newSelectCommand = "CREATE TABLE #MovimentiMagazzino (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
            dbEngine.ExecuteCommand(newSelectCommand);

            // Types 3, 4, 5, 6 and 7 are sources for warehouse movements. Their id, type and level
            // are stored in the temp table as they are, with no lookup.
            foreach (RecordNavigazioneDocumenti doc in documenti.Where(a => a.TipoDocumentoLink == 3 ||  a.TipoDocumentoLink ==  7 || a.TipoDocumentoLink == 4 || a.TipoDocumentoLink == 5 || a.TipoDocumentoLink == 6 ).ToList())
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, doc.IdDocLink));
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, doc.TipoDocumentoLink));
                parameters.Add(new DataParameter("@Livello", DataType.Int, doc.LivelloLink));

                newSelectCommand = "INSERT INTO #MovimentiMagazzino(IdDoc, TipoDocumento, Livello) VALUES (@IdDoc, @TipoDocumento, @Livello)";
                dbEngine.ExecuteCommand(newSelectCommand, parameters);
            }

            // LeggiTesteMovimentiMagazzino receives the same open connection, on which
            // #MovimentiMagazzino exists. Close is therefore called only after it returns.
            List<RecordNavigazioneDocumenti> retVal = LeggiTesteMovimentiMagazzino(dbEngine);
            dbEngine.Close();

            return retVal;
        }
        #endregion
    }
}
