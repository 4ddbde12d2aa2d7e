/*
 * Extends the purchase document navigation read with two optional lookups that follow links
 * through the quality area. EseguiLettura takes the list built by the base read. For each of two
 * filters that is checked, with the quality module licensed, it appends the rows returned by
 * LeggiNoteAccreditoCrossArea or LeggiDDTEmessi. Both helpers use the same steps on one
 * connection. They create a temp table and fill it with the evasion links of every listed record
 * whose link type is 15. They then join the ATT document tables against it to fetch type 5 or type
 * 3 documents that point back to those records.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Acquisti;

///<summary>
///	Engine di DdtRicevutoDaClienteNavigazioneDocEngine de progetti:
///NavigazioneDocumenti
///</summary>
public class DdtRicevutoDaClienteNavigazioneDocEngine : DocumentoAcquistoNavigazioneDocEngine
{

    #region Constructors
    protected DdtRicevutoDaClienteNavigazioneDocEngine(string itemName)
        : base(itemName)
    {
    }
    #endregion

    //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
    #region Data Providing

    #endregion

    #region Properties
    protected DdtRicevutoDaClienteNavigazioneDocEntity Entity
    {
        // With the as operator, an entity of another type yields null, and the filter lookups in
        // EseguiLettura would then fail.
        get { return this.mEntity as DdtRicevutoDaClienteNavigazioneDocEntity; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// The extra reads run after the base read because they take its records as input. The rows
    /// appended by the first read carry TipoDocumentoLink 5, so the type 15 filter inside
    /// LeggiDDTEmessi never picks them up, and the two results do not feed each other.
    /// </summary>
    protected override List<RecordNavigazioneDocumenti> EseguiLettura()
    {
        List<RecordNavigazioneDocumenti> documenti = base.EseguiLettura();
        // The filter is found by its exact display text, and FirstOrDefault gives null when no
        // filter has that text, so Filtri must contain this entry before IsChecked can be read.
        if (this.Entity.Filtri.Where(a => a.Text == "Note Accr. Eme. Ciclo Incrociato").FirstOrDefault().IsChecked
            && LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
        {
            //Il documento origine di tipo Dt Emesso dalla qualità è una Nota di accredito, il suo depostio origine è il Collaudo se è fatto il Collaudo di tipo ritorno
            //Permette di riportare a ritroso la Nota di Credito di ritrono dalla qualità al Ddt emesso dal Deposito Collaudo relativo all'operazione di qualità
            documenti.AddRange(this.LeggiNoteAccreditoCrossArea(documenti));
        }
        // Each filter is checked on its own, so both, one or neither extra list can be appended.
        if (this.Entity.Filtri.Where(a => a.Text == "DDT Emessi").FirstOrDefault().IsChecked
            && LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
        {
            //Nel caso sia il documento origine non parto da solo ma ricerco l'evento origine se è un documento del DEpsoito Collaudo e lo aggiungo
            //Nel caso sia un documento origine permetta di riportare a ritroso un Ddt emesso al Ddt ricevuto dalla qualità
            //Funziona per Ddt di qualità sia di creazione evento che di ritorno
            documenti.AddRange(this.LeggiDDTEmessi(documenti));
        }
        return documenti;
    }

    /// <summary>
    /// Returns an empty list when no input record has TipoDocumentoLink 15, because the temp table
    /// stays empty and the final inner join matches nothing.
    /// </summary>
    protected virtual List<RecordNavigazioneDocumenti> LeggiNoteAccreditoCrossArea(List<RecordNavigazioneDocumenti> documenti)
    {
        string sqlStatement = string.Empty;
        // This connection must stay open until the final read, since the temp table exists only
        // for this session.
        DataDB db = DataDBFactory.DBCreate();
        db.Open();
        // The # prefix makes this a local SQL Server temp table, tied to the connection opened
        // above. Its name differs from the one in LeggiDDTEmessi, so the two reads keep separate
        // tables.
        sqlStatement = @"CREATE TABLE #NoteAccreditoCrossArea (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
        db.ExecuteCommand(sqlStatement);

        // Each matching record issues its own INSERT, so n records of type 15 mean n round trips.
        foreach (RecordNavigazioneDocumenti documento in documenti.Where(a => a.TipoDocumentoLink == 15).ToList())
        {
            DataParameters parameters = new ();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, documento.IdDocLink));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, documento.TipoDocumentoLink));
            parameters.Add(new DataParameter("@Livello", DataType.Int, documento.LivelloLink));
            // Copies one row per distinct evasion link of the linked document's rows, skipping
            // rows with TipoRiga 3. IdDoc and Livello come from the record's IdDocLink and
            // LivelloLink. TipoDocumento is always 15, because the WHERE clause pins it to the
            // parameter.
            sqlStatement = @"INSERT INTO #NoteAccreditoCrossArea(IdDoc, TipoDocumento, IdDocLink, IdRigaLink, Livello) 
                        SELECT DISTINCT @IdDoc, t.TipoDocumento, ra.IdDocumentoLink, ra.IdRigaLink, @Livello                    
                                        FROM PASDocTeste t
                                        INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc                    
                                              AND r.TipoRiga <> 3";
            db.ExecuteCommand(sqlStatement, parameters);
        }
        // Finds type 5 ATT rows whose evasion links point at a document in the temp table. Each is
        // reported with its own type, id and row as the link side and the temp-table document as
        // origin, one level deeper. Example: a record with IdDocLink 40 and LivelloLink 2 yields
        // rows with IdDoc 40, Livello 2 and LivelloLink 3. DISTINCT folds the duplicates that
        // arise when document 40 has several evasion links and so several temp rows.
        sqlStatement = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS "
 + " IdRigaLink, o.Livello + 1 AS LivelloLink,"
 + @"
                                        IdDoc = o.IdDoc, TipoDocumento = o.TipoDocumento, Livello = o.Livello, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 5 THEN 'NoteAccreditoEmesse'                                                 
                                            END
                                        FROM ATTDocTeste t
                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #NoteAccreditoCrossArea o ON ra.IdDocumentoLink = o.IdDoc AND ra.TipoDocumentoLink = o.TipoDocumento
                                        WHERE t.TipoDocumento = 5";
        List<RecordNavigazioneDocumenti> lista = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlStatement);
        // The temp table is not dropped explicitly and lives only as long as this session.
        db.Close();
        return lista;
    }

    /// <summary>
    /// Follows the same steps as LeggiNoteAccreditoCrossArea with its own temp table. The final
    /// query looks for type 3 ATT documents instead, and it likewise returns an empty list when no
    /// input record has TipoDocumentoLink 15.
    /// </summary>
    protected virtual List<RecordNavigazioneDocumenti> LeggiDDTEmessi(List<RecordNavigazioneDocumenti> documenti)
    {
        string sqlStatement = string.Empty;
        DataDB db = DataDBFactory.DBCreate();
        db.Open();
        sqlStatement = @"CREATE TABLE #DDTEmessi (IdDoc INT NOT NULL DEFAULT(0), TipoDocumento SMALLINT NOT NULL DEFAULT(0), IdDocLink INT NOT NULL DEFAULT(0), IdRigaLink INT NOT NULL DEFAULT(0), Livello INT NOT NULL DEFAULT(0))";
        db.ExecuteCommand(sqlStatement);

        foreach (RecordNavigazioneDocumenti documento in documenti.Where(a => a.TipoDocumentoLink == 15).ToList())
        {
            DataParameters parameters = new ();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, documento.IdDocLink));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, documento.TipoDocumentoLink));
            parameters.Add(new DataParameter("@Livello", DataType.Int, documento.LivelloLink));
            sqlStatement = @"INSERT INTO #DDTEmessi(IdDoc, TipoDocumento, IdDocLink, IdRigaLink, Livello) 
                        SELECT DISTINCT @IdDoc, t.TipoDocumento, ra.IdDocumentoLink, ra.IdRigaLink, @Livello                    
                                        FROM PASDocTeste t
                                        INNER JOIN PASDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN PASDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga                    
                                        WHERE t.TipoDocumento = @TipoDocumento                   
                                              AND t.IdDoc = @IdDoc                    
                                              AND r.TipoRiga <> 3";
            db.ExecuteCommand(sqlStatement, parameters);
        }
        // Because the WHERE keeps only type 3 and the CASE names only type 3, every returned row
        // gets ItemName DDTEmessi, with LivelloLink one above the origin's Livello.
        sqlStatement = @"SELECT DISTINCT t.TipoDocumento AS TipoDocumentoLink, t.IdDoc AS IdDocLink, r.IdRiga AS "
 + " IdRigaLink, o.Livello + 1 AS LivelloLink,"
 + @"
                                        IdDoc = o.IdDoc, TipoDocumento = o.TipoDocumento, Livello = o.Livello, t.NumeroDocumento, t.DataDocumento, td.Colore, td.Descrizione,
                                        ItemName =  CASE td.TipoDocumento 
                                                WHEN 3 THEN 'DDTEmessi'                                                 
                                            END
                                        FROM ATTDocTeste t
                                        INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                                        INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IdRiga = RA.IdRiga 
                                        INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                                        INNER JOIN #DDTEmessi o ON ra.IdDocumentoLink = o.IdDoc AND ra.TipoDocumentoLink = o.TipoDocumento
                                        WHERE t.TipoDocumento = 3";
        List<RecordNavigazioneDocumenti> lista = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(sqlStatement);
        db.Close();
        return lista;
    }
    #endregion

    //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
}
