using System.Collections.Generic;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;



namespace Pellarex.Common
{
  #region SchemaImportazioneFileDataInfoProvider

  /// <summary>
  /// Rappresenta l'oggetto <see cref="SchemaImportazioneFileDataInfo"/>
  /// </summary>
  public class SchemaImportazioneFileDataInfoProvider : EntityDataInfoProviderBase
  {
    #region Overrides

    /// <summary>
    /// Funzione virtuale che restituisce il tipo di EDIName che stiamo creando
    /// </summary>
    protected override System.Type GetEDIType(string EDIName)
    {
      return typeof(SchemaImportazioneFile);
    }

    /// <summary>
    /// Restituisce il tipo di parametro generico o nullo (se l'entity non ha parametri generici)
    /// </summary>
    protected override System.Type GetGenericParameterType(string ediName)
    {
      return null;
    }

    /// <summary>
    /// Crea l'oggetto EDI
    /// </summary>
    protected override EntityDataInfoBase CreateEDI(string entityName)
    {
      //preparo l'accesso ai dati
      var dataDb = DataDBFactory.DBCreate();

      // The head is read through the same joins as the rows, taken as outer joins, so a schema with
      // no rows, or whose rows match no field of its family in STDCampiSchemiImportazioneFile, still
      // yields its head. The join returns one record per row, and each repeats the head columns.
      var ds = dataDb.ExecuteRead<SchemaImportazioneFile>(CercaTesta(), Parameters);

      // No head was found, so an empty schema is returned and SetRighe is never called for it.
      if (ds == null)
      {
        //non ho trovato nulla quindi creo un schema
        ds = new SchemaImportazioneFile();
      }
      //se sono copia incolla (14, 15, 16) devo estrarre anche le descrizioni delle colonne
      //estraggo le righe
      else if (ds.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.TestoPiano ||
        ds.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.TestoMovimenti ||
        ds.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.TestoCliFor)
        ds.SetRighe(dataDb.ExecuteRead<List<SchemaImportazioneFileRighe>>(CercaRigheSchemaCopiaIncolla(), Parameters));
      else
        ds.SetRighe(dataDb.ExecuteRead<List<SchemaImportazioneFileRighe>>(CercaRighe(), Parameters));

      return ds;
    }

    /// <summary>
    /// Trova i campi del testo nella tabella <see cref="Database.STDSchemiImportazioneFileTeste"/> collegati con le altre tabelle
    /// </summary>
    /// <returns>La stringa che contiene la query sql da eseguire</returns>
    private string CercaTesta()
    {
      var sqlStringBuilder = new StringBuilder();
      sqlStringBuilder.Append("SELECT STDSchemiImportazioneFileTeste.* ");
      sqlStringBuilder.Append("FROM STDSchemiImportazioneFileTeste ");
      sqlStringBuilder.Append("LEFT JOIN STDSchemiImportazioneFileRighe ");
      sqlStringBuilder.Append("ON STDSchemiImportazioneFileTeste.CodSchema = STDSchemiImportazioneFileRighe.CodSChema ");
      sqlStringBuilder.Append("LEFT JOIN STDCampiSchemiImportazioneFile ");
      sqlStringBuilder.Append("ON STDSchemiImportazioneFileTeste.TipoFamiglia = STDCampiSchemiImportazioneFile.TipoFamiglia ");
      sqlStringBuilder.Append("AND STDSchemiImportazioneFileRighe.Codice = STDCampiSchemiImportazioneFile.Codice ");
      // @schemaImportazione must be among Parameters; it is the only filter on the schema.
      sqlStringBuilder.Append("WHERE STDSchemiImportazioneFileTeste.CodSchema = @schemaImportazione ");
      sqlStringBuilder.Append("ORDER BY STDSchemiImportazioneFileRighe.NrRiga ASC ");
      return sqlStringBuilder.ToString();

    }

    /// <summary>
    /// Trova i campi del testo nella tabella <see cref="Database.STDSchemiImportazioneFileRighe"/> collegati con le altre tabelle
    /// </summary>
    /// <returns>La stringa che contiene la query sql da eseguire</returns>
    private string CercaRighe()
    {
      var sqlStringBuilder = new StringBuilder();
      // Only rows whose Codice has an entry for the schema's TipoFamiglia survive the inner join,
      // and DataType comes from that entry. Rows come back in NrRiga order, which is the order of
      // the layout's columns.
      sqlStringBuilder.Append("SELECT STDSchemiImportazioneFileRighe.*, STDCampiSchemiImportazioneFile.DataType ");
      sqlStringBuilder.Append("FROM STDSchemiImportazioneFileTeste ");
      sqlStringBuilder.Append("INNER JOIN STDSchemiImportazioneFileRighe ");
      sqlStringBuilder.Append("ON STDSchemiImportazioneFileTeste.CodSchema = STDSchemiImportazioneFileRighe.CodSChema ");
      sqlStringBuilder.Append("INNER JOIN STDCampiSchemiImportazioneFile ");
      sqlStringBuilder.Append("ON STDSchemiImportazioneFileTeste.TipoFamiglia = STDCampiSchemiImportazioneFile.TipoFamiglia ");
      sqlStringBuilder.Append("AND STDSchemiImportazioneFileRighe.Codice = STDCampiSchemiImportazioneFile.Codice ");
      sqlStringBuilder.Append("WHERE STDSchemiImportazioneFileTeste.CodSchema = @schemaImportazione ");
      sqlStringBuilder.Append("ORDER BY STDSchemiImportazioneFileRighe.NrRiga ASC ");
      return sqlStringBuilder.ToString();
    }

    /// <summary>
    /// Trova i campi del testo nella tabella <see cref="Database.STDSchemiImportazioneFileRighe"/> collegati con le altre tabelle
    /// per gli schemi di copia incolla 14, 15, 16. In questo caso siccome ho le male stringhe, devo recuperarmi i dati con una union,
    /// una query prende i dati validi, l'altra prende col datatype in bianco (in modo da avere * colonne) i dati non validi
    /// </summary>
    /// <returns>La stringa che contiene la query sql da eseguire</returns>
    private string CercaRigheSchemaCopiaIncolla()
    {
      // The first SELECT gives the catalogued rows with their DataType. The second adds the rows
      // whose Codice starts with NCP, which the inner join would drop, with DataType as an empty
      // string so both branches have the same columns. UNION gives no order of its own, so the
      // outer ORDER BY on NrRiga merges the two sets back into layout order.
      var sqlStringBuilder = new StringBuilder();
      //ora estraggo prima i dati validi e poi tutte le stringhe "vuote"
      sqlStringBuilder.Append(@"   SELECT * 
                            FROM
                            (
	                            SELECT STDSchemiImportazioneFileRighe.*, STDCampiSchemiImportazioneFile.DataType 
	                            FROM STDSchemiImportazioneFileTeste 
	                            INNER JOIN STDSchemiImportazioneFileRighe 
		                            ON STDSchemiImportazioneFileTeste.CodSchema = STDSchemiImportazioneFileRighe.CodSChema 
	                            INNER JOIN STDCampiSchemiImportazioneFile 
		                            ON STDSchemiImportazioneFileTeste.TipoFamiglia = STDCampiSchemiImportazioneFile.TipoFamiglia AND STDSchemiImportazioneFileRighe.Codice = STDCampiSchemiImportazioneFile.Codice
	                            WHERE STDSchemiImportazioneFileTeste.CodSchema = @schemaImportazione

	                            UNION 

	                            SELECT STDSchemiImportazioneFileRighe.*, '' As DataType
	                            FROM STDSchemiImportazioneFileTeste 
	                            INNER JOIN STDSchemiImportazioneFileRighe 
		                            ON STDSchemiImportazioneFileTeste.CodSchema = STDSchemiImportazioneFileRighe.CodSChema 
	                            WHERE STDSchemiImportazioneFileTeste.CodSchema = @schemaImportazione AND STDSchemiImportazioneFileRighe.Codice LIKE 'NCP%'
                            ) TMP
                            ORDER BY TMP.NrRiga");
      return sqlStringBuilder.ToString();
    }
    #endregion
  }
  #endregion
}
