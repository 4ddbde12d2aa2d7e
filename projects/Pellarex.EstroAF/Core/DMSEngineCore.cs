/*
 * Stores, reads, searches and deletes the documents of a document-management store (DMS), together
 * with their metadata tags, full-text entries and file content. File content travels in parts of
 * at most 1 MiB. Saving is two-phase: SaveDocumentAttachment or SaveCompanyDocument write
 * DMSDocInfo rows as Uncommitted and return operation tickets with pre-allocated file ids. The
 * client then uploads each part through SaveFile and ends with CommitSaveFromCard or
 * RollbackSaveFromCard. Search state is held in mEntity, which SetEntity must fill before
 * ExecuteAction builds a temp table of matching documents. GetFileRepositoryDataDB picks where
 * content lives, and old deleted documents are purged by a background pass after each save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Core;
using Pellarex.EstroAF.License;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Construction fails unless the Archiviazione module is active and a DMS type is configured.
    /// Each background purge builds a new instance, so these checks run again there against
    /// UserContext.Current.
    /// </summary>
    public sealed class DMSEngineCore : PagedDataSupportBase
    {
        #region Constants

        /// <summary>
        /// Number of months a DMSDocInfo row with Stato 1 must age, measured by datediff on
        /// DataOperazione, before RemoveDeletedDocument removes its record and content.
        /// </summary>
        private const int MAX_MONTH_AGE = 3;
        /// <summary>
        /// Size of one transfer part, 1,048,576 bytes. Part n starts at byte (n - 1) × this value,
        /// and the part count is the content length divided by it, rounded up. For example, a
        /// 2,500,000-byte file gives 3 parts, and the last one holds 402,848 bytes.
        /// </summary>
        private const int MAX_SIZE_IN_BYTE = 1024 * 1024;
        #endregion

        /// <summary>
        /// Search state given by SetEntity and read by ExecuteAction and the ReadClassTags/Refresh
        /// helpers. The Refresh helpers also remove the free-keyword tag from its ClassTags list,
        /// so the entity is changed by a search.
        /// </summary>
        private DMSSearchEntity mEntity;
        #region Constructors

        public DMSEngineCore()
            : base("DMSSearch")
        {
            // Throws a plain Exception with an Italian message when the Archiviazione module is
            // off for the current user context.
            if (!UserContextCore.Current.IsModuleActive((Int32)EstroModules.Archiviazione))
                throw new Exception("Modulo ARCHIVIAZIONE non abilitato.");

            // Without a repository type, GetFileRepositoryDataDB could not choose a database, so
            // the engine refuses to exist at all.
            if (UserContext.Current.DatabaseInfo.DMSType == DMSType.None)
                throw new NotSupportedException(new TextItem("DMS non configurato").Text);
        }
        #endregion

        /// <summary>
        /// Resolves the document to one IDFile through DMSDocInfoContenutoFile and then delegates
        /// to LoadFile(int, int). The TOP 1 has no ORDER BY, so if a document has several links,
        /// any one of them may be picked.
        /// </summary>
        public BinaryFileEntity LoadFile(DMSDocInfo document, Int32 part)
        {
            // The link table is read from the application database, while the content itself is
            // read from the repository database in the overload below.
            DataDB db = DataDBFactory.DBCreate();

            DataParameter dataParameter = new DataParameter("IDDoc", DataType.Int, document.IDDoc);

            string sql =
                @"SELECT top 1 f.idfile 
                FROM DMSDocInfo d INNER JOIN DMSDocInfoContenutoFile f ON d.IDDoc = f.IDDoc 
                 WHERE d.IDDoc = @IDDoc";
            var idFile = db.ExecuteScalar<int>(sql, dataParameter);

            return LoadFile(idFile, part);
        }

        /// <summary>
        /// Returns one part of a stored file, with part counted from 1, plus the total part count
        /// and the last write time of the content row. Any failure is rethrown with idFile and part
        /// attached to the exception.
        /// </summary>
        public BinaryFileEntity LoadFile(int idFile, int part)
        {
            try
            {
                var db = GetFileRepositoryDataDB();

                byte[] byteBlob = this.GetFileContent(db, idFile, part);
                // Decimal division avoids integer truncation before Ceiling: 3,145,729 bytes /
                // 1,048,576 = 3.000001, which gives 4 parts. A zero-length content gives 0 parts.
                int totalParts = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(GetFileContentLenght(db, idFile)) / Convert.ToDecimal(MAX_SIZE_IN_BYTE)));
                // DataOperazione is written by SaveFile with DateTime.UtcNow. Below, its ticks are
                // relabelled as UTC without shifting, so LastWriteTimeUtc keeps the stored clock
                // value.
                DateTime lastWriteTimeUtc = db.ExecuteRead<DateTime>(
                    " SELECT [DataOperazione] FROM [DMSContenutoFile] WHERE [IDFile] = @IDFile"
                    , new DataParameter("IDFile", DataType.Int, idFile));

                return new BinaryFileEntity
                {
                    Bytes = byteBlob,
                    Part = part,
                    TotalParts = totalParts,
                    LastWriteTimeUtc = new DateTime(lastWriteTimeUtc.Ticks, DateTimeKind.Utc)
                };
            }
            catch (Exception ex)
            {
                // throw; keeps the original stack trace while the added info carries the inputs
                // that failed.
                ex.AddInfo("idFile", idFile);
                ex.AddInfo("part", part);
                throw;
            }
        }

        /// <summary>
        /// Uses its own SqlConnection, built from the DataDB connection string, so that
        /// SqlDataReader.GetBytes can copy a byte range of the varbinary column. Returns the full
        /// buffer when the part is complete, a trimmed copy when fewer bytes remain, and an empty
        /// array when no row exists for idFile.
        /// </summary>
        private byte[] GetFileContent(DataDB db, int idFile, int part)
        {
            byte[] byteBlob = new Byte[MAX_SIZE_IN_BYTE];

            var connection = new SqlConnection(db.ConnectionString);
            using (connection)
            {
                var cmd = new SqlCommand(
                    "SELECT [ContenutoFile] FROM [DMSContenutoFile] WHERE [IDFile] = @IDFile",
                    connection);
                // Two-minute timeout for reading large content rows.
                cmd.CommandTimeout = 120;
                var p = new SqlParameter("IDFile", SqlDbType.Int);
                p.Value = idFile;
                cmd.Parameters.Add(p);

                connection.Open();
                var reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    if (reader.Read())
                    {
                        // Byte offset of the requested part: part 3 gives (3 - 1) × 1,048,576 =
                        // 2,097,152.
                        long partOffset = Convert.ToInt64((part - 1) * MAX_SIZE_IN_BYTE);

                        // Copies at most one part length, starting at the offset, into the buffer,
                        // and returns how many bytes were actually copied.
                        int chunkReadSize = (int)reader.GetBytes(0, partOffset, byteBlob, 0, byteBlob.Length);

                        // A short read means this is the last part, so only the filled bytes are
                        // returned. Otherwise the full 1 MiB buffer is returned below.
                        if (chunkReadSize < byteBlob.Length)
                        {
                            var ultima_part = new byte[chunkReadSize];
                            Array.Copy(byteBlob, 0, ultima_part, 0, chunkReadSize);
                            // On this early return, disposing the connection at the end of the
                            // using block also ends the open reader.
                            return ultima_part;
                        }
                    }
                }
                else
                {
                    // No content row for idFile gives an empty array rather than a zero-filled 1
                    // MiB buffer.
                    byteBlob = new byte[0];
                }

                reader.Close();
            }

            return byteBlob;
        }
        /// <summary>
        /// Returns the stored content length in bytes. LoadFile divides it by the part size to get
        /// TotalParts.
        /// </summary>
        private static long GetFileContentLenght(DataDB db, int idFile)
        {
            string sql = "SELECT convert(bigint, DATALENGTH([ContenutoFile])) FROM [DMSContenutoFile] WHERE [IDFile] = @IDFile";
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IDFile", DataType.Int, idFile));
            return db.ExecuteScalar<long>(sql, parameters);
        }

        /// <summary>
        /// Writes one uploaded part. Part 1 replaces the whole row, and any other part is appended
        /// to the end of the existing content. Parts must therefore arrive in order 1, 2, 3 and so
        /// on, because Part only decides replace or append, never the position. Always returns
        /// true; errors surface as exceptions from ExecuteCommand.
        /// </summary>
        public Boolean SaveFile(int idFile, int version, BinaryFileEntity binaryFile)
        {
            var db = GetFileRepositoryDataDB();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IDFile", DataType.Int, idFile));
            parameters.Add(new DataParameter("@FileContent", DataType.Binary, binaryFile.Bytes));
            parameters.Add(new DataParameter("@Version", DataType.Int, version));
            // New content starts as Uncommitted. CommitSaveFromCard later sets it to Committed,
            // and RollbackSaveFromCard deletes rows still in this state.
            parameters.Add(new DataParameter("@OpState", DataType.Int, DMSOperationState.Uncommitted));
            parameters.Add(new DataParameter("@OpUser", DataType.String, UserContext.Current.User));
            parameters.Add(new DataParameter("@OpDate", DataType.Date, DateTime.UtcNow));

            if (binaryFile.Part == 1)
            {
                // Deleting first lets a re-sent part 1 restart the upload, and keeps the INSERT
                // from colliding with an existing row for the same IDFile.
                db.ExecuteCommand(@"DELETE FROM DMSContenutoFile WHERE IDFile = @IDFile", parameters);

                db.ExecuteCommand(
                                @"INSERT INTO DMSContenutoFile (IdFile, ContenutoFile, Versione, StatoOperazione, UtenteOperazione, DataOperazione) 
                                VALUES (@IDFile, @FileContent, @Version, @OpState, @OpUser, @OpDate)", parameters);
            }
            else
            {
                // In SQL Server, .WRITE with a NULL offset appends @FileContent to the end of the
                // current value. This only works after part 1 has created the row.
                db.ExecuteCommand(
                    @"UPDATE DMSContenutoFile SET [ContenutoFile].WRITE(@FileContent, NULL, 0) WHERE IdFile = @IDFile", parameters);
            }

            return true;
        }

        /// <summary>
        /// Reads the full DMSDocInfo row from the application database. SetPrimaryAttachment uses
        /// it to find the class and link of a document.
        /// </summary>
        public DMSDocInfo GetDocInfo(Int32 idDoc)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataParameter dataParameter = new DataParameter("IDDoc", DataType.Int, idDoc);

            string sql = @"SELECT * FROM [DMSDocInfo] WHERE [IdDoc] = @IDDoc";
            return db.ExecuteRead<DMSDocInfo>(sql, dataParameter);
        }
        #region Search

        public void SetEntity(DMSSearchEntity entity)
        {
            // Must be called before ExecuteAction, which dereferences mEntity without a null
            // check.
            this.mEntity = entity;
        }

        /// <summary>
        /// Builds the starting search entity: all categories, checked by default; enabled classes
        /// ordered by description; and the saved search templates. ClassTags starts empty and
        /// DocInfoList null until ReadClassTags and Refresh fill them.
        /// </summary>
        public DMSSearchEntity ExecuteReadDMSSearchEntity()
        {
            DataDB db = DataDBFactory.DBCreate();

            List<DMSCategory> categories = db.ExecuteRead<List<DMSCategory>>(
                @"SELECT * FROM [DMSCategorie] ORDER BY [Nome] ASC");
            // Every category starts selected, so an untouched form does not narrow the search by
            // category.
            categories.ForEach(a => a.Checked = true);

            List<DMSClass> classes = db.ExecuteRead<List<DMSClass>>(
                @"SELECT * FROM [DMSClassi] WHERE [Abilitato] = @Enabled Order By [Descrizione]",
                new DataParameter("Enabled", DataType.Boolean, true));

            // Reads DMSSearch templates for the DMSSearch item that are either shared, meaning an
            // empty or null User, or whose User matches the $User token in the SQL text.
            List<TemplateEntity> templates = db.ExecuteRead<List<TemplateEntity>>(@"
                                        SELECT * FROM [SysTemplates]
                                        WHERE [TemplateType] = @Type 
                                        AND [ItemName] = 'DMSSearch' 
                                        AND ([User] in ($User, '') OR [User] IS NULL)",
                new DataParameter("Type", DataType.Int, TemplateType.DMSSearch));

            return new DMSSearchEntity { Catagories = categories, Classes = classes, DocInfoList = null, ClassTags = new List<DMSClassTags>(), Templates = templates };
        }

        /// <summary>
        /// Dispatches on actionName and then on mEntity.SearchMode. Unknown action names or modes
        /// return an empty ResultEntity. ReadClassTags has no full-text branch, so in that mode it
        /// returns nothing.
        /// </summary>
        public ResultEntity ExecuteAction(string actionName)
        {
            ResultEntity result = new ResultEntity();

            // The application connection is only used by the ReadClassTags branches; each Refresh
            // helper creates its own when needed.
            DataDB appDB = DataDBFactory.DBCreate();

            switch (actionName)
            {
                case "ReadClassTags":
                    switch (mEntity.SearchMode)
                    {
                        case SearchMode.ByClass:
                            ReadClassTagsByClasses(result, appDB);
                            break;
                        case SearchMode.ByMetadata:
                            ReadClassTagsByMetadata(result, appDB);
                            break;
                    }
                    break;
                case "Refresh":
                    switch (mEntity.SearchMode)
                    {
                        case SearchMode.ByFullTextSearch:
                            RefreshDocInfoListByFullText(result);
                            break;
                        case SearchMode.ByClass:
                            RefreshDocInfoListByClass(result);
                            break;
                        case SearchMode.ByMetadata:
                            RefreshDocInfoListByMetadata(result);
                            break;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Class-based search. Builds a SELECT DISTINCT … INTO TBL_NAME over visible, valid,
        /// committed documents. It adds an optional class filter, a free-keyword filter, and one
        /// LEFT JOIN plus one condition per edited tag. The text and parameters go to
        /// CreateTempTable, whose table is returned in result.Data. DISTINCT folds the duplicates
        /// produced when several security rows match one document.
        /// </summary>
        private void RefreshDocInfoListByClass(ResultEntity result)
        {
            // Componi la query
            StringBuilder sqlBuilder = new StringBuilder("");
            sqlBuilder.AppendLine("SELECT DISTINCT d.iddoc, d.nome, d.Estensione, d.IDLink, d.descrizione, d.TipoAllegatoFatturazioneElettronica");
            sqlBuilder.AppendLine(", d.DataInserimento, d.UtenteInserimento, d.UltimaModifica, d.Utente, c.ItemName, cl.[Descrizione] as classe, cl.[ClasseLibera]");
            sqlBuilder.AppendLine(", d.RicercaLibera, d.Dimensione");
            sqlBuilder.AppendLine(", d.StatoConservazione, d.NomeFilePortale");
            sqlBuilder.AppendLine(", d.CodicePraticaFirmaSignBook, d.StatoFirmaSignBook");
            sqlBuilder.AppendLine("INTO TBL_NAME FROM  DMSDocInfo d ");
            sqlBuilder.AppendLine("INNER JOIN DMSClassi cl on d.IDClasse = cl.IDClasse ");
            sqlBuilder.AppendLine("LEFT JOIN DMSItemClasse c on d.IDClasse = c.IDClasse ");
            // Only classes with at least one viewing permission row take part. The user's groups
            // are matched against s.CodGroup in the WHERE clause.
            sqlBuilder.AppendLine("INNER JOIN DMSClassiSicurezza s ON d.IDClasse = s.IDClasse AND s.Visualizzazione = 1 ");

            // The WHERE text ends with a dangling AND. The group clause appended further down
            // always completes it, so every branch yields valid SQL.
            StringBuilder sqlFilterBuilder = new StringBuilder("WHERE d.Stato = @State AND d.StatoOperazione = @OpState AND ");
            // Componi la sezione di filtri
            DataParameters parameters = new DataParameters();
            // The free-keyword entry is the synthetic tag with IDClass 0 and IDTag 0 appended by
            // the ReadClassTags helpers. It only counts when the user edited it to a non-empty
            // value.
            DMSClassTags freeTag = mEntity.ClassTags.FirstOrDefault(a => a.IDClass == 0 && a.IDTag == 0 && !string.IsNullOrEmpty(Convert.ToString(a.Value)) && a.State == EntityState.Modified);
            if (freeTag != null)
            {
                // Removed from the entity so the tag loop below does not try to join it as a
                // metadata tag. This also means a second Refresh on the same entity no longer sees
                // it.
                mEntity.ClassTags.Remove(freeTag);
                string value = Convert.ToString(freeTag.Value);
                // A Like search without a wildcard becomes a contains-search: "fatt" becomes
                // "%fatt%". A value such as "fatt%" is left as typed.
                if (freeTag.Operator == Operator.Like && !value.Contains("%"))
                    value = "%" + value + "%";
                // Ricerca nella RicercaLibera => like
                parameters.Add(new DataParameter("FreeTag", DataType.String, value));
                // The free-keyword condition ends with "AND " because the group clause always
                // follows it.
                sqlFilterBuilder.AppendLine(string.Format("d.RicercaLibera {0} @FreeTag AND ", GetTagOperator(result.MessageList, "Parole chiave libere", freeTag.Operator)));
            }

            parameters.Add(new DataParameter("State", DataType.Int, DMSDocInfoState.Valid));
            parameters.Add(new DataParameter("OpState", DataType.Int, DMSOperationState.Committed));

            // Each group from GetUserGroups is quoted and put in the IN list, so the user only
            // sees documents of classes that some of their groups may view.
            sqlFilterBuilder.AppendFormat("s.CodGroup IN ({0}) ", string.Join(", ", GetUserGroups().Select(a => string.Format("'{0}'", a))));
            List<DMSClass> selectedClasses = mEntity.Classes.Where(a => a.Checked).ToList();
            if (selectedClasses.Count > 0)
            {
                // Class ids are integers, so they are joined without quotes. With no class
                // checked, all visible classes are searched.
                sqlFilterBuilder.Append(string.Format("AND d.IDClasse IN ({0})", string.Join(", ", selectedClasses.Select(a => a.IDClass).ToArray())));
            }

            // Componi le condizioni sui tags
            int tagCount = 0;
            string paramName = null;
            string paramCompareValue = null;
            string paramCompareValueOperator = null;
            string paramIdRiga = null;
            // Only tags marked Modified and holding a non-default value take part; compared as
            // strings against DBHelper.GetDefaultValue. A Between tag takes part if either bound
            // differs from the default. Tags left as ReadClassTags set them (Detached) never
            // filter.
            foreach (DMSClassTags tag in mEntity.ClassTags.Where(a => (a.Operator != Operator.Between && Convert.ToString(a.Value) != Convert.ToString(DBHelper.GetDefaultValue(a.DataType)) && a.State == EntityState.Modified) || (a.Operator == Operator.Between && (Convert.ToString(a.Value) != Convert.ToString(DBHelper.GetDefaultValue(a.DataType)) || Convert.ToString(a.OtherValue) != Convert.ToString(DBHelper.GetDefaultValue(a.DataType))) && a.State == EntityState.Modified)))
            {
                // tagCount numbers each tag's parameters and join alias. For example, the second
                // selected tag uses TagId2, IDRiga2, TagValue2 and the alias m2.
                tagCount++;
                paramName = string.Format("TagId{0}", tagCount);
                paramIdRiga = string.Format("IDRiga{0}", tagCount);
                parameters.Add(new DataParameter(paramName, DataType.Int, tag.IDTag));
                parameters.Add(new DataParameter(paramIdRiga, DataType.Int, tag.IDRiga));
                paramCompareValue = string.Format("TagValue{0}", tagCount);

                // Between is handled here because GetTagOperator has no SQL text for it.
                if (tag.Operator == Operator.Between)
                {
                    switch (tag.DataType)
                    {
                        case DataType.Double:
                        case DataType.Decimal:
                            // Double and Decimal tags cannot be searched; the exception ends the
                            // whole Refresh.
                            throw new Exception("Tipo di dato non supportato in ricerca");
                        case DataType.Int:
                            // Metadata values are stored as text. A document without this tag gets
                            // '-9999' before the cast, so it compares as -9999.
                            sqlFilterBuilder.AppendLine(
                                string.Format(" AND cast(isnull(m{0}.Valore, '-9999') as int) BETWEEN @{1}_1 AND @{1}_2 ", tagCount, paramCompareValue));
                            break;
                        case DataType.Date:
                            // Dates are stored as yyyyMMdd, which is style 112. A missing value
                            // becomes 1900-01-01 and falls outside most ranges.
                            sqlFilterBuilder.AppendLine(
                                string.Format(" AND convert(datetime, isnull(m{0}.Valore, '19000101'), 112) BETWEEN @{1}_1 AND @{1}_2 ", tagCount, paramCompareValue));
                            break;
                        default:
                            sqlFilterBuilder.AppendLine(
                                string.Format(" AND isnull(m{0}.Valore, '') BETWEEN @{2}_1 AND @{2}_2 ", tagCount, paramName, paramCompareValue, paramIdRiga));
                            break;
                    }
                    // The lower and upper bounds become TagValueN_1 and TagValueN_2, typed with
                    // the tag's DataType, from Value and OtherValue.
                    parameters.Add(new DataParameter(string.Format("{0}_1", paramCompareValue, tagCount), tag.DataType, tag.Value));
                    parameters.Add(new DataParameter(string.Format("{0}_2", paramCompareValue, tagCount), tag.DataType, tag.OtherValue));
                }
                else
                {
                    // For an unsupported operator this adds an error and returns null. The SQL
                    // below is still built, but the error stops CreateTempTable at the end.
                    paramCompareValueOperator = GetTagOperator(result.MessageList, tag.Description, tag.Operator);

                    switch (tag.DataType)
                    {
                        case DataType.Double:
                        case DataType.Decimal:
                            throw new Exception("Tipo di dato non supportato in ricerca");
                        case DataType.Int:
                            sqlFilterBuilder.AppendLine(
                                string.Format(" AND cast(isnull(m{0}.Valore, '-9999') as int) {1} @{2} ", tagCount, paramCompareValueOperator, paramCompareValue));
                            break;
                        case DataType.Date:
                            sqlFilterBuilder.AppendLine(
                                string.Format(" AND convert(datetime, isnull(m{0}.Valore, '19000101'), 112) {1} @{2} ", tagCount, paramCompareValueOperator, paramCompareValue));
                            break;
                        default:
                            if (tag.Operator == Operator.Like)
                            {
                                // For strings under Like, the wildcards are added in SQL around
                                // the parameter, so the user value needs none.
                                sqlFilterBuilder.AppendLine(
                                    string.Format(" AND isnull(m{0}.Valore, '') {1} '%' + @{2} + '%'", tagCount, paramCompareValueOperator, paramCompareValue));
                            }
                            else
                            {
                                sqlFilterBuilder.AppendLine(
                                    string.Format(" AND isnull(m{0}.Valore, '') {1} @{2} ", tagCount, paramCompareValueOperator, paramCompareValue));
                            }
                            break;
                    }

                    // Typed with the tag's DataType, so for example a Date compares against the
                    // converted datetime expression.
                    parameters.Add(new DataParameter(paramCompareValue, tag.DataType, tag.Value));
                }

                // Each tag is joined by tag id and by row position (IDRiga). The same tag used on
                // two rows of a class therefore needs two separate joins.
                sqlBuilder.AppendLine(string.Format("LEFT JOIN DMSDocInfoMetadati m{0} ON d.IDDoc = m{0}.IDDoc AND m{0}.IDMetadato = @{1} AND m{0}.IDRiga = @{2}", tagCount, paramName, paramIdRiga));
            }
            // On any operator error no temp table is created, and result carries only the
            // messages.
            if (!result.MessageList.HasErrors)
            {
                TempTable table = CreateTempTable<DMSDocInfo>("DocInfoList", sqlBuilder.ToString() + sqlFilterBuilder.ToString(), parameters);
                result.Data.Add(table);
            }
        }

        /// <summary>
        /// Maps a comparison operator to SQL text padded with spaces, for example GreatEqual to "
        /// &gt;= ". Any other operator, including Between, adds an error naming the tag description
        /// and returns null. Callers check the message list before running SQL.
        /// </summary>
        private static string GetTagOperator(MessageList messages, string description, Operator condition)
        {
            string paramCompareValueOperator = null;
            switch (condition)
            {
                case Operator.Equal:
                    paramCompareValueOperator = " = ";
                    break;
                case Operator.NotEqual:
                    paramCompareValueOperator = " <> ";
                    break;
                case Operator.Greater:
                    paramCompareValueOperator = " > ";
                    break;
                case Operator.GreatEqual:
                    paramCompareValueOperator = " >= ";
                    break;
                case Operator.Less:
                    paramCompareValueOperator = " < ";
                    break;
                case Operator.LessEqual:
                    paramCompareValueOperator = " <= ";
                    break;
                case Operator.Like:
                    paramCompareValueOperator = " like ";
                    break;
                default:
                    messages.Add(new MessageItem("Operatore non supportato per '{0}'", -1, MessageType.Error, new string[] { description }));

                    break;
            }

            return paramCompareValueOperator;
        }

        /// <summary>
        /// Loads the tags of the checked classes. With one class it returns that class's tags. With
        /// several it keeps only tags common to all of them and collapses them to one entry per
        /// tag. Every tag is then reset to its default value and operator, and the free-keyword
        /// entry is appended. With no class checked, it returns an empty list with no free-keyword
        /// entry.
        /// </summary>
        private void ReadClassTagsByClasses(ResultEntity result, DataDB appDB)
        {
            // Ricava tutti i Tag associati alle classi selezionate dall'utente
            List<DMSClassTags> tags = null;
            int[] classes = mEntity.Classes
                                    .Where(a => a.Checked == true)
                                    .Select(a => a.IDClass)
                                    .ToArray();

            if (classes.Length > 0)
            {
                string sqlReadClassTags = @"
                        
                        SELECT ct.[IDTag], ct.[IDClasse], ct.[IDRiga], ct.[ValoreDefault], ct.[Obbligatorio], 
                                case when c.[ClasseLibera] = 1 then ct.[Descrizione] else t.[Descrizione] end as [Descrizione], 
                                case when c.[ClasseLibera] = 1 then ct.[SorgenteControllo] else t.[SorgenteControllo] end as [SorgenteControllo], 
                                t.[TipoDato], t.[TipoTag], t.[TipoControllo], c.[ClasseLibera], c.[ClassePersonale] 
                        FROM [DMSClassi] c 
                                INNER JOIN [DMSClassiTag] ct ON c.[IDClasse] = ct.[IDClasse] 
                                INNER JOIN [DMSTag] t ON ct.IDTag = t.IDTag ";
                // Class ids are integers from the entity, joined straight into the IN list.
                // Disabled classes are excluded.
                sqlReadClassTags += string.Format(" WHERE ct.[IDClasse] IN ({0}) AND c.[Abilitato] = 1 ", string.Join(",", classes));
                sqlReadClassTags += " ORDER BY ct.NrRiga";

                tags = appDB.ExecuteRead<List<DMSClassTags>>(sqlReadClassTags);
                // The intersection only runs when more than one class is checked; with a single
                // class, every tag row is kept as read.
                if (tags.Count > 0 && classes.Length > 1)
                {
                    var tagsForClass = tags.GroupBy(a => a.IDClass)
                                                .Select(b => new { IDClass = b.Key, Tags = b.Select(c => new ClassTagSearch() { IDTag = c.IDTag, Description = c.Description }).ToList() }).ToList();
                    // Only one class among the checked ones has tags, so the others share none and
                    // the common set is empty.
                    if (tagsForClass.Count() == 1)
                    {
                        tags.Clear();
                    }
                    else
                    {
                        // The common set starts from the first class and is narrowed lazily by
                        // each further class. Tags match on both IDTag and Description. For
                        // example, with classes holding tags {1,2,3}, {2,3} and {3}, only {3}
                        // remains. Each Where keeps its own iteration variable, so every class
                        // filters in turn.
                        IEnumerable<ClassTagSearch> allTags = tagsForClass.First().Tags;
                        tagsForClass = tagsForClass.Skip(1).ToList();
                        foreach (var tagForClass in tagsForClass)
                        {
                            allTags = allTags.Where(a => tagForClass.Tags.FirstOrDefault(b => a.IDTag == b.IDTag && a.Description == b.Description) != null);
                        }

                        // Drops rows whose tag is not common. One row per class still remains for
                        // each common tag.
                        tags.RemoveAll(a => allTags.FirstOrDefault(b => b.IDTag == a.IDTag && a.Description == b.Description) == null);
                        // The merged tag no longer belongs to a single class. Its non-zero IDTag
                        // keeps it distinct from the free-keyword entry, which has both ids at 0.
                        tags.ForEach(a => a.IDClass = 0);

                        // Collapses the rows for each IDTag. Rows from ordinary classes share the
                        // tag's own description, so the first one is kept. Rows from free classes
                        // carry their own class-level description, so one is kept per distinct
                        // description. For example, tag 7 from two ordinary and two free classes
                        // labelled "A" and "B" gives three entries.
                        tags = tags.
                                    GroupBy(a => a.IDTag).
                                    Select(a =>
                                    {
                                        var classeLibera = a.Where(b => b.ClasseLibera).ToList();
                                        var sameControl = a.Where(b => !b.ClasseLibera).ToList();
                                        var finalList = new List<DMSClassTags>();
                                        if (sameControl.Count > 0)
                                        {
                                            finalList.Add(sameControl.First());
                                        }

                                        if (classeLibera.Count > 0)
                                        {
                                            finalList.AddRange(classeLibera.GroupBy(b => b.Description).Select(c => c.FirstOrDefault()));
                                        }

                                        return finalList;
                                    }).SelectMany(a => a).
                                    ToList();
                    }
                }

                tags.ForEach(a =>
                {
                    // The read value passes through FromTagValue, so a null becomes the type
                    // default. OtherValue always starts at the default, which leaves a Between
                    // range unset.
                    a.Value = this.FromTagValue(a.Value, a.DataType);
                    a.OtherValue = DBHelper.GetDefaultValue(a.DataType);

                    // Code-picker controls always use Equal. Other controls use Like for strings
                    // and Equal for everything else, chosen by SetDefautOperator.
                    if (a.UIControlType == DMSUIControlType.ESCode)
                    {
                        a.Operator = Operator.Equal;
                    }
                    else
                    {
                        a.Operator = SetDefautOperator(a.DataType);
                    }
                    // Detached marks the tag as untouched. The Refresh filters only pick up tags
                    // that the client changed to Modified.
                    a.State = EntityState.Detached;
                });
                // Synthetic free-keyword entry with ids 0 and 0. The Refresh helpers recognise it
                // by those ids and search it against RicercaLibera instead of a metadata join.
                tags.Add(new DMSClassTags() { IDClass = 0, IDTag = 0, Operator = Operator.Like, Description = "Parole chiave libere", DataType = DataType.String, UIControlType = DMSUIControlType.ESText, State = EntityState.Detached });
            }
            else
            {
                tags = new List<DMSClassTags>();
            }
            result.Data.Add("ClassTags", tags);
        }

        /// <summary>
        /// Default comparison for a fresh tag: Like for strings, Equal for every other data type.
        /// </summary>
        private Operator SetDefautOperator(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.String:
                    return Operator.Like;
                default:
                    return Operator.Equal;
            }
        }

        #endregion Search

        /// <summary>
        /// Returns an empty search entity when no template has the given name; otherwise the entity
        /// is filled from the stored template.
        /// </summary>
        public DMSSearchEntity ExecuteReadFromTemplate(string templateName)
        {
            DMSSearchEntity entity = new DMSSearchEntity();
            TemplateEngine engine = new TemplateEngine();
            TemplateEntity template = engine.Read(TemplateType.DMSSearch, "DMSSearch", templateName);

            if (template != null)
                ((ITemplateEntity)entity).CopyFrom(template);

            return entity;
        }

        /// <summary>
        /// Returns a document's metadata as display text. Dates use the user's "Data" format,
        /// booleans become "Sì" or "No", and doubles and decimals use the "Numerico" format.
        /// Strings and integers keep their stored text. Every row is marked Detached.
        /// </summary>
        public List<DMSDocInfoMetadata> GetDocInfoMetadata(Int32 idDoc)
        {
            DataDB db = DataDBFactory.DBCreate();

            List<DMSDocInfoMetadata> list = this.GetDocInfoMetadataCore<DMSDocInfoMetadata>(db, idDoc);
            list.ForEach(a =>
            {
                switch (a.DataType)
                {
                    case DataType.Date:
                        // The stored yyyyMMdd text is first parsed by FromTagValue, then formatted
                        // for the user. A null value is formatted as the type default.
                        a.Value = ConvertHelper.ToFormattedString((DateTime)(FromTagValue(a.Value, a.DataType)), UserContext.Current.FormatInfoList["Data"]);
                        break;
                    case DataType.Boolean:
                        a.Value = (bool)(FromTagValue(a.Value, a.DataType)) ? "Sì" : "No";
                        break;
                    case DataType.Double:
                        a.Value = ConvertHelper.ToFormattedString((double)(FromTagValue(a.Value, a.DataType)), UserContext.Current.FormatInfoList["Numerico"]);
                        break;
                    case DataType.Decimal:
                        a.Value = ConvertHelper.ToFormattedString((decimal)(FromTagValue(a.Value, a.DataType)), UserContext.Current.FormatInfoList["Numerico"]);
                        break;
                }

                a.State = EntityState.Detached;
            });

            return list;
        }

        /// <summary>
        /// Restituisce la lista dei valori associati al documento dms passato come parametro.
        /// Al suo interno la proprietà MetadataDescription è stato utilizzato in alcuni casi con significati diversi
        /// per mascherare/mostrare specifiche informazioni in funzione del contesto.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="appDb"></param>
        /// <param name="idDoc"></param>
        /// <returns></returns>
        private List<T> GetDocInfoMetadataCore<T>(DataDB appDb, int idDoc) where T : DMSDocInfoMetadata
        {
            // Returns every tag defined on the document's class, not only those with a stored
            // value. The LEFT JOIN leaves m.* empty for unset tags. Free classes take the
            // description from the class-tag row, and other classes from the tag itself.
            var metaDatas = appDb.ExecuteRead<List<T>>(@"
                        SELECT m.*, case when b.[ClasseLibera] = 1 then c.[Descrizione] else t.[Descrizione] end [Descrizione], 
                                t.[idtag], t.[TipoDato], t.[TipoControllo], t.[SorgenteControllo], c.[ValoreDefault],
                                d.Dimensione, d.UtenteInserimento
                        FROM [DMSTag] t 
                            INNER JOIN [DMSClassiTag] c ON t.[IdTag] = c.[IDTag] 
                            INNER JOIN [DMSClassi] b ON c.[IDClasse] = b.[IDClasse] 
                            INNER JOIN [DMSDocInfo] d ON b.[IDClasse] = d.[IDClasse] 
                            LEFT JOIN [DMSDocInfoMetadati] m ON t.[IDTag] = m.[IDMetadato] and m.[IDDoc] = d.[IDDoc] and m.[IDRiga] = c.[IdRiga]
                        WHERE d.[IDDoc] = @IdDoc 
                        ORDER BY c.[NrRiga] ASC",
                    new DataParameter("IdDoc", DataType.Int, idDoc));

            if (typeof(T) == typeof(DMSCompanyDocumentMetadata))
            {
                metaDatas.Cast<DMSCompanyDocumentMetadata>().ToList().ForEach(a =>
                {
                    a.DataValue = FromTagValue(a.Value, a.DataType);
                    if (object.Equals(a.DataValue, DBHelper.IsDefaultValues(a.DataType)))
                    {
                        a.DataValue = FromTagValue(a.Default, a.DataType);
                    }
                });
            }

            // For the plain metadata type, two display-only rows are appended: the size
            // description and the creating user, labelled through MetadataDescription.
            if (typeof(T) == typeof(DMSDocInfoMetadata))
            {
                var docInfo = appDb.ExecuteRead<DMSDocInfo>(@"SELECT * FROM DMSDocInfo WHERE IDDoc = @IdDoc",
                    new DataParameter("IdDoc", DataType.Int, idDoc));
                var metadataList = new List<DMSDocInfoMetadata>
                {
                    new DMSDocInfoMetadata() {DataType = DataType.String, Value = docInfo.SizeDescription, MetadataDescription = "Dimensione (KB)"},
                    new DMSDocInfoMetadata() {DataType = DataType.String, Value = docInfo.CreatedBy, MetadataDescription = "Utente Inserimento"}
                };
                // Cast<T> succeeds here because T is exactly DMSDocInfoMetadata in this branch.
                metaDatas.AddRange(metadataList.Cast<T>());
            }

            return metaDatas;
        }

        /// <summary>
        /// Saves a list of attachments for one record (itemName and idLink). It sorts entries by
        /// State: Modified entries are stamped, Deleted entries become a soft delete, and Added
        /// entries get new ids. It resets any previous primary document, writes the rows and sets
        /// operation states. It then computes metadata and full text and, for new entries, returns
        /// operation tickets for the file upload. Metadata errors are returned in the result, while
        /// the document rows stay written.
        /// </summary>
        public ResultEntity SaveDocumentAttachment(string itemName, string idLink, bool forceUpdateMetadata, List<DMSDocInfo> docList)
        {
            ResultEntity result = new ResultEntity();
            DataDB appDB = DataDBFactory.DBCreate();
            int idClass = ReadIDClasse(appDB, itemName);
            // ReadIDClasse returns -1 unless the menu item maps to exactly one class, so zero or
            // duplicate mappings both end here.
            if (idClass <= 0)
                throw new Exception(new TextItem("Classe documentale non definita per la voce i menù '{0}'", -1, new string[] { itemName }).Text);

            var updateDocInfo = docList.Where(a => a.State == EntityState.Modified).ToList();
            DateTime now = DateTime.Now;
            updateDocInfo.ForEach(a =>
            {
                a.LastChangeTime = now;
                a.ModifiedBy = UserContext.Current.User;
                a.LastMetadataChange = now;
            });

            // Entries the client marked Deleted are rewritten as Modified with DocInfoState
            // Deleted. The row is therefore updated to a deleted state rather than removed.
            var reactivateDocInfo = docList.Where(a => a.State == EntityState.Deleted).ToList();
            reactivateDocInfo.ForEach(a =>
            {
                a.State = EntityState.Modified;
                a.DocInfoState = DMSDocInfoState.Deleted;
                a.LastChangeTime = DateTime.Now;
            });
            // From here on, updateDocInfo holds both the changed and the soft-deleted entries.
            updateDocInfo = updateDocInfo.Union(reactivateDocInfo).ToList();


            var insertDocInfo = docList.Where(a => a.State == EntityState.Added).ToList();
            // Decided before any state change: only calls that add documents mark rows Uncommitted
            // and hand out tickets.
            bool allocateAndSetState = insertDocInfo.Count > 0;
            insertDocInfo.ForEach(
                a =>
                {
                    // Each new document takes the next DMSDocInfo counter and the class of the
                    // menu item.
                    a.IDDoc = GetNextCounter("DMSDocInfo");
                    a.IDClass = idClass;
                    a.CreatedBy = UserContext.Current.User;
                    a.CreationTime = DateTime.Now;
                    a.LastChangeTime = DateTime.Now;
                });

            // At most one primary document per link and class. If any incoming entry is primary,
            // every current primary for that link is cleared first, and the write below sets the
            // new one.
            if (insertDocInfo.FirstOrDefault(a => a.IsPrimary) != null || updateDocInfo.FirstOrDefault(a => a.IsPrimary) != null)
            {
                DataParameters parameters = new DataParameters
                {
                    new DataParameter("IDClasse", DataType.Int, idClass),
                    new DataParameter("IDLink", DataType.String, idLink)
                };
                appDB.ExecuteCommand(
                    @"UPDATE [DMSDocInfo] SET [DocumentoPrimario] = 0 WHERE [IDLink] = @IDLink AND [IDClasse] = @IDClasse AND [DocumentoPrimario] = 1",
                    parameters);
            }

            // Inserts and updates go out in one ExecuteUpdate call, with each entry's State as set
            // above.
            appDB.ExecuteUpdate(insertDocInfo.Union(updateDocInfo).ToList(), @"SELECT * FROM [DMSDocInfo]");

            // New rows start Uncommitted until CommitSaveFromCard. Without new rows, soft-deleted
            // entries are stamped Committed at once, because no upload follows.
            if (allocateAndSetState)
            {
                this.SetStatoOperazione(appDB, insertDocInfo, DMSOperationState.Uncommitted);
            }
            else if (reactivateDocInfo.Count > 0)
            {
                this.SetStatoOperazione(appDB, reactivateDocInfo, DMSOperationState.Committed);
            }

            if (forceUpdateMetadata)
            {
                // Every entry the client marked Deleted was switched to Modified above, so this
                // selects the whole list for metadata recomputation.
                insertDocInfo = docList.Where(a => a.State != EntityState.Deleted).ToList();
            }

            // Throws when the class is a free class. Other metadata problems come back as
            // messages.
            MessageList metadataMessages = this.SaveMetadata(appDB, idClass, itemName, idLink, insertDocInfo);
            //salva Search Full Text
            this.SaveFullTextSearch(appDB, insertDocInfo.Union(updateDocInfo).ToList());
            if (metadataMessages.HasErrors)
            {
                result.MessageList.AddRange(metadataMessages);
            }

            if (allocateAndSetState)
            {
                // One ticket per new document, with a pre-allocated IDFile for the content row and
                // IDBound for the link row. The client passes IDFile to SaveFile and later hands
                // the tickets to CommitSaveFromCard or RollbackSaveFromCard.
                var operations = insertDocInfo.Select(a => new DMSOperationTicket { IDDoc = a.IDDoc, IDClass = idClass, IDFile = this.GetNextCounter("DMSContenutoFile"), IDBound = this.GetNextCounter("DMSDocInfoContenutoFile"), OperationState = DMSOperationState.Uncommitted, ClientFilePath = a.ClientFilePath })
                    .ToList();

                // Each new document gets a link row that ties it to the IDFile in its ticket.
                insertDocInfo.ForEach(
                    a =>
                        a.FileLink = new DMSDocInfoFileContent
                        {
                            ID = operations.First(b => b.IDDoc == a.IDDoc).IDBound,
                            IDDoc = a.IDDoc,
                            IDFile = operations.First(b => b.IDDoc == a.IDDoc).IDFile,
                            State = EntityState.Added
                        });

                // Writes the FileLink of every entry in the full list that has one, not only the
                // new ones.
                this.UpdateDocInfoContenutoFile(appDB, docList);

                result.Data.Add("OperationTickets", operations);
            }

            //Per liberare file da DB eliminazione del contenuto fisico
            //dove lo stato è pending da più di tre mesi
            RemoveDeletedDocumentAsync();

            return result;
        }

        /// <summary>
        /// Runs RemoveDeletedDocument on a pool thread through a fresh engine. Success and failure
        /// are only logged, so the caller never sees an error from the purge.
        /// </summary>
        private static void RemoveDeletedDocumentAsync()
        {
            // Rimozione asincrona dei file DMS cancellati
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    var engine = new DMSEngineCore();
                    engine.RemoveDeletedDocument();

                    Log.WriteMessage("La rimozione dei documenti DMS cancellati terminata.");
                }
                catch (Exception ex2)
                {
                    Log.WriteMessage("La rimozione dei documenti DMS cancellati è fallita.");
                    Log.TraceException(ex2);
                }
            });
        }
    

        /// <summary>
        /// Writes the link rows, meaning the ID, IDDoc and IDFile columns of
        /// DMSDocInfoContenutoFile, for every entry that carries a FileLink.
        /// </summary>
        private void UpdateDocInfoContenutoFile(DataDB appDB, List<DMSDocInfo> docList)
        {
            appDB.ExecuteUpdate(
                docList
                    .Where(a => a.FileLink != null)
                    .Select(a => a.FileLink).ToList(),
                @"SELECT [ID], [IDDoc], [IDFile] FROM [DMSDocInfoContenutoFile]");
        }

        /// <summary>
        /// Reset degli stati dei media
        /// </summary>
        /// <param name="tickets">Stati</param>
        /// <returns>Risultato</returns>
        public ResultEntity CommitSaveFromCard(List<DMSOperationTicket> tickets)
        {
            // Completes the upload: each ticket's document becomes Committed, with Stato Deleted
            // for ToDelete tickets and Valid otherwise, and its content row becomes Committed.
            // Both databases run in their own transactions. The application side commits first,
            // and on an exception both open transactions are rolled back before the rethrow.
            var appDB = DataDBFactory.DBCreate();
            var dmsDB = GetFileRepositoryDataDB();

            DataParameters parameters = new DataParameters();
            // One parameter set is built once and refilled for every ticket. It serves both UPDATE
            // statements, each using only the names it references.
            parameters.Add(new DataParameter("IDDoc", DataType.String, null));
            parameters.Add(new DataParameter("OpState", DataType.Int, null));
            parameters.Add(new DataParameter("DocState", DataType.Int, null));
            parameters.Add(new DataParameter("IDFile", DataType.Int, null));

            try
            {
                appDB.Open();
                appDB.BeginTransaction();
                dmsDB.Open();
                dmsDB.BeginTransaction();

                foreach (var ticket in tickets)
                {
                    parameters["IDDoc"].Value = ticket.IDDoc;
                    parameters["OpState"].Value = DMSOperationState.Committed;
                    // Only ToDelete tickets end with a deleted document. Any other ticket state
                    // finishes as a valid document.
                    parameters["DocState"].Value = ticket.OperationState == DMSOperationState.ToDelete ? DMSDocInfoState.Deleted : DMSDocInfoState.Valid;

                    appDB.ExecuteCommand("UPDATE [DMSDocInfo] SET [StatoOperazione] = @OpState, [Stato] = @DocState WHERE [IdDoc] = @IDDoc", parameters);

                    parameters["IDFile"].Value = ticket.IDFile;
                    parameters["OpState"].Value = DMSOperationState.Committed;

                    dmsDB.ExecuteCommand("UPDATE DMSContenutoFile SET StatoOperazione = @OpState WHERE IDFile = @IDFile", parameters);
                }

                appDB.CommitTransaction();
                dmsDB.CommitTransaction();
                return new ResultEntity();
            }
            catch (Exception)
            {
                if (appDB.IsTranctionActive)
                {
                    appDB.RollbackTransaction();
                }
                if (dmsDB.IsTranctionActive)
                {
                    dmsDB.RollbackTransaction();
                }

                throw;
            }
            finally
            {
                if (appDB.IsConnectionOpened)
                {
                    appDB.Close();
                }
                if (dmsDB.IsConnectionOpened)
                {
                    dmsDB.Close();
                }
            }
        }

        /// <summary>
        /// Undoes a pending save for each ticket. A document in ToDelete goes back to Committed, a
        /// document still Uncommitted is deleted, and an Uncommitted content row is deleted. Rows
        /// already Committed match none of the conditions and stay as they are.
        /// </summary>
        public ResultEntity RollbackSaveFromCard(List<DMSOperationTicket> tickets)
        {
            var appDB = DataDBFactory.DBCreate();
            var dmsDB = GetFileRepositoryDataDB();

            DataParameters appParameters = new DataParameters();
            appParameters.Add(new DataParameter("IDDoc", DataType.String, null));
            appParameters.Add(new DataParameter("OpState", DataType.Int, null));
            appParameters.Add(new DataParameter("OpState2", DataType.Int, null));
            appParameters.Add(new DataParameter("IDFile", DataType.Int, null));
            
            try
            {
                appDB.Open();
                appDB.BeginTransaction();
                dmsDB.Open();
                dmsDB.BeginTransaction();

                foreach (var ticket in tickets)
                {
                    appParameters["IDDoc"].Value = ticket.IDDoc;
                    appParameters["OpState"].Value = DMSOperationState.ToDelete;
                    appParameters["OpState2"].Value = DMSOperationState.Committed;

                    // Run before the delete, so that a ToDelete row restored to Committed is not
                    // caught by the Uncommitted filter of the next statement.
                    appDB.ExecuteCommand("UPDATE DMSDocInfo SET StatoOperazione = @OpState2 WHERE StatoOperazione = @OpState AND IdDoc = @IDDoc", appParameters);

                    appParameters["OpState"].Value = DMSOperationState.Uncommitted;

                    appDB.ExecuteCommand("DELETE FROM DMSDocInfo WHERE IDDoc = @IDDoc AND StatoOperazione = @OpState", appParameters);

                    appParameters["OpState"].Value = DMSOperationState.Uncommitted;
                    appParameters["IDFile"].Value = ticket.IDFile;

                    // Only unfinished content is removed. Content of committed documents survives
                    // a rollback with the same ticket.
                    dmsDB.ExecuteCommand("DELETE FROM DMSContenutoFile WHERE IDFile = @IDFile AND StatoOperazione = @OpState", appParameters);
                }

                appDB.CommitTransaction();
                dmsDB.CommitTransaction();
                return new ResultEntity();
            }
            catch (Exception)
            {
                if (appDB.IsTranctionActive)
                {
                    appDB.RollbackTransaction();
                }
                if (dmsDB.IsTranctionActive)
                {
                    dmsDB.RollbackTransaction();
                }

                throw;
            }
            finally
            {
                if (appDB.IsConnectionOpened)
                {
                    appDB.Close();
                }
                if (dmsDB.IsConnectionOpened)
                {
                    dmsDB.Close();
                }
            }
        }
        #region ADD DMS

        /// <summary>
        /// Resolves the class of the menu item, throws when it cannot, and returns the visible
        /// documents linked to idLink with their file links and the user's permissions.
        /// </summary>
        public DMSDocListEntity ReadDocumentAttachment(string itemName, string idLink)
        {

            var result = new ResultEntity();
            DataDB appDB = DataDBFactory.DBCreate();
            int idClass = ReadIDClasse(appDB, itemName);
            if (idClass <= 0)
                throw new Exception(new TextItem("Classe documentale non definita per la voce i menù '{0}'", -1, new string[] { itemName }).Text);

            return this.ReadDocumentAttachmentCore(idLink, appDB, idClass);
        }

        private DMSDocListEntity ReadDocumentAttachmentCore(string idLink, DataDB appDB, int idClass)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdClass", DataType.Int, idClass));
            parameters.Add(new DataParameter("IdLink", DataType.String, idLink));
            parameters.Add(new DataParameter("OpState", DataType.Int, DMSOperationState.Committed));
            parameters.Add(new DataParameter("DocState", DataType.Int, DMSDocInfoState.Valid));

            // Returns only valid, committed documents of the class and link. The EXISTS requires
            // some security row with viewing allowed for the class, for any group.
            string sql = @"SELECT d.*, c.[ItemName] FROM [DMSDocInfo] d INNER JOIN [DMSItemClasse] c on d.[IDClasse] = c.[IDClasse] WHERE d.[Stato] = @DocState AND d.[StatoOperazione] = @OpState and d.[IDClasse] = @IDClass AND d.[IdLink] = @IdLink AND EXISTS(SELECT 1 FROM [DMSClassiSicurezza] s WHERE c.[IDClasse] = s.[IDClasse] and s.[Visualizzazione] = 1)";

            DMSDocListEntity retVal = new DMSDocListEntity();
            retVal.DMSEnabled = true;
            retVal.DocInfoList = appDB.ExecuteRead<ObservableList<DMSDocInfo>>(sql, parameters);

            // Reuses the same parameter set, so the file links are filtered by the same class,
            // link and committed state.
            ReadFileLink(appDB, parameters, retVal);

            // Each permission flag is true when at least one of the user's groups grants it on the
            // class.
            var classSecurits = appDB.ExecuteRead<List<DMSClassSecurity>>(
                string.Format("SELECT * FROM [DMSClassiSicurezza] WHERE [IDClasse] = @IdClass AND  [CodGroup] IN ({0})", string.Join(",", GetUserGroups().Select(a => "'" + a + "'")))
                , new DataParameter("IdClass", DataType.Int, idClass));

            retVal.CanInsert = classSecurits.FirstOrDefault(a => a.CanInsert) != null;
            retVal.CanModify = classSecurits.FirstOrDefault(a => a.CanModify) != null;
            retVal.CanOpen = classSecurits.FirstOrDefault(a => a.CanOpen) != null;
            retVal.CanDelete = classSecurits.FirstOrDefault(a => a.CanDelete) != null;

            retVal.State = EntityState.Detached;

            return retVal;
        }

        /// <summary>
        /// Makes one document the primary for its class and link. It first clears the current
        /// primary, then sets the flag on idDoc, in two separate statements.
        /// </summary>
        public void SetPrimaryAttachment(int idDoc)
        {
            // Ricava la classe che lega tutto
            DMSDocInfo docInfo = GetDocInfo(idDoc);

            DataDB appDB = DataDBFactory.DBCreate();

            // Resetta (solo per gli allegati)
            DataParameters parameters = new DataParameters
            {
                new DataParameter("IDClass", DataType.Int, docInfo.IDClass),
                new DataParameter("IDLink", DataType.Int, docInfo.IDLink) // Non dovrebbe capitare in un allegato diverso da Int
            };

            appDB.ExecuteCommand(@"
                update DMSDocInfo
                set DocumentoPrimario = 0 
                where DocumentoPrimario = 1
                and IDClasse = @IDClass
                and IDLink = @IDLink
            ", parameters);

            // Setta
            parameters = new DataParameters
            {
                new DataParameter("IDDoc", DataType.Int, idDoc),
            };

            appDB.ExecuteCommand(@"
                update DMSDocInfo
                set DocumentoPrimario = 1
                where IDDoc = @IDDoc
            ", parameters);
        }

        /// <summary>
        /// GroupList from the user context is a ';'-separated string. Callers quote each entry into
        /// SQL IN lists.
        /// </summary>
        private string[] GetUserGroups()
        {
            return UserContext.Current.GetData("GroupList").ToString().Split(';');
        }

        /// <summary>
        /// Attaches to each loaded document the first link row with the same IDDoc. Documents
        /// without content keep a null FileLink.
        /// </summary>
        private static void ReadFileLink(DataDB appDB, DataParameters parameters, DMSDocListEntity retVal)
        {
            var sql = "SELECT f.* FROM DMSDocInfo d INNER JOIN DMSDocInfoContenutoFile f ON d.IDDoc = f.IDDoc WHERE d.StatoOperazione = @OpState and d.IDClasse = @IDClass AND d.IdLink = @IdLink";
            var fileLinkList = appDB.ExecuteRead<List<DMSDocInfoFileContent>>(sql, parameters);

            foreach (DMSDocInfo doc in retVal.DocInfoList)
            {
                doc.FileLink = fileLinkList.FirstOrDefault(a => a.IDDoc == doc.IDDoc);
            }

        }

        private int ReadIDClasse(DataDB appDB, string itemName)
        {
            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("DECLARE @IDClasse int = -1");
            queryBuilder.AppendLine("SELECT @IDClasse = IDClasse FROM DMSItemClasse WHERE ItemName = @ItemName");
            queryBuilder.AppendLine("IF @@ROWCOUNT = 1 SELECT @IDClasse ELSE SELECT -1");
            return appDB.ExecuteScalar<int>(queryBuilder.ToString(), new DataParameter("ItemName", DataType.String, itemName));
        }

        /// <summary>
        /// Stamps operation state, user and local time on the given documents. ToDelete also
        /// updates the last-change user and date. An empty list issues no SQL.
        /// </summary>
        private void SetStatoOperazione(DataDB appDB, IEnumerable<DMSDocInfo> doc2update, DMSOperationState dMSStatoOperazione)
        {
            int[] docs2Update = doc2update.Select(a => a.IDDoc).ToArray();
            if (docs2Update.Length > 0)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("OpState", DataType.Int, dMSStatoOperazione));
                parameters.Add(new DataParameter("OpUser", DataType.String, UserContext.Current.User));
                parameters.Add(new DataParameter("OpDate", DataType.Date, DateTime.Now));

                if (dMSStatoOperazione == DMSOperationState.ToDelete)
                {
                    appDB.ExecuteCommand(string.Format("UPDATE [DMSDocInfo] SET [StatoOperazione] = @OpState, [UtenteOperazione] = @OpUser, [DataOperazione] = @OpDate, Utente = @OpUser, UltimaModifica = @OpDate WHERE [IDDoc] IN ({0})", string.Join(", ", docs2Update)), parameters);
                }
                else
                {
                    appDB.ExecuteCommand(string.Format("UPDATE [DMSDocInfo] SET [StatoOperazione] = @OpState, [UtenteOperazione] = @OpUser, [DataOperazione] = @OpDate WHERE [IDDoc] IN ({0})", string.Join(", ", docs2Update)), parameters);
                }
            }
        }

        /// <summary>
        /// Attachment metadata is computed from the owning record, which free classes lack, so a
        /// free class is refused before anything is written.
        /// </summary>
        private MessageList SaveMetadata(DataDB appDB, int idClass, string itemName, string idLink, IEnumerable<DMSDocInfo> docList)
        {

            // Verifica se è un classe libera
            bool isFreeClass = appDB.ExecuteScalar<bool>("SELECT [ClasseLibera] FROM [DMSClassi] WHERE [IDClasse] = @IDClasse",
                new DataParameter("IDClasse", DataType.Int, idClass));
            if (isFreeClass == true)
                throw new Exception("La classe DMS associata ai documenti non può essere una classe libera");

            return SaveAndCalculateMetadata(appDB, idClass, itemName, idLink, docList);
        }
        /// <summary>
        /// Computes tag values from the owning record. MasterTable tags copy a column of the master
        /// row, LookUp tags run their own SQL with values from that row, and other tags keep their
        /// configured default. It then enforces mandatory tags, drops default values, and rewrites
        /// each document's metadata rows in one transaction. Configuration problems come back as
        /// error messages without writing anything.
        /// </summary>
        private MessageList SaveAndCalculateMetadata(DataDB appDB, int idClass, string itemName, string idLink, IEnumerable<DMSDocInfo> docList)
        {
            MessageList messages = new MessageList();

            // Ricava i tag della classe e recupera i singoli valori

            string sqlReadTagInfo = @"SELECT t.*, c.[IDRiga], c.[Obbligatorio], c.[ValoreDefault] FROM [DMSClassiTag] c INNER JOIN [DMSTag] t ON c.[IDTag] = t.[IDTag] AND c.[IDClasse] = @IDClasse";
            List<DMSClassTags> tags = appDB.ExecuteRead<List<DMSClassTags>>(
                sqlReadTagInfo,
                new DataParameter("IDClasse", DataType.Int, idClass));
            tags.ForEach(a =>
            {
                // The configured default seeds every tag, and the master or lookup values below
                // overwrite it.
                if (!string.IsNullOrEmpty(a.DefaultValue))
                {
                    a.Value = a.DefaultValue;
                }
            });

            DataTable itemNameTable = new DataTable();
            // The master table name, its key column and whether the key is a counter come from
            // ViewInfo in the AppConfig database. The XML deployment information is the fallback
            // when no row exists.
            var connection = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            connection.ExecuteRead(itemNameTable, "SELECT [TblName], [PrimaryKey], [IsCounter] FROM [ViewInfo] WHERE [Item] = @ItemName",
                new DataParameter("ItemName", DataType.String, itemName));

            bool counter = false;
            string tableName = string.Empty;
            string primaryKeyName = string.Empty;
            if (itemNameTable.Rows.Count == 0)
            {
                XmlViewInfoEntity viewInfo = XmlDeploymentDAL.GetViewInfo(itemName);
                if (viewInfo == null)
                {
                    messages.Add(new MessageItem("Nessuna master table impostata per l'oggetto di menù {0}", -1, MessageType.Error, new string[] { itemName }));
                    return messages;
                }

                counter = viewInfo.IsCounter;
                tableName = viewInfo.TableName;
                primaryKeyName = viewInfo.PrimaryKeyName;
            }
            else
            {
                counter = itemNameTable.Rows[0].GetField<bool>("IsCounter");
                tableName = itemNameTable.Rows[0].GetField<string>("TblName");
                primaryKeyName = itemNameTable.Rows[0].GetField<string>("PrimaryKey");
            }

            // Counter keys are integers, so idLink is parsed with Convert.ToInt32, which throws on
            // non-numeric text. Other keys are compared as strings.
            DataParameter pkParam = new DataParameter("Pk", counter ? DataType.Int : DataType.String, idLink);
            if (counter) pkParam.Value = Convert.ToInt32(idLink);

            // Legge i tags legati a colonne
            List<DMSClassTags> tagsCol = tags.Where(a => a.TagType == DMSTagType.MasterTable).ToList();
            if (tagsCol.Count > 0)
            {
                // Reads only the columns named by MasterTable tags, from the single master row
                // identified by the key.
                string sqlReadOwnerData = "SELECT " + string.Join(",", tagsCol.Select(a => "[" + a.LookupField + "]").ToArray()) +
                                          " FROM [" + tableName + "] WHERE [" + primaryKeyName + "] = @Pk";
                DataTable ownerData = new DataTable();
                appDB.ExecuteRead(ownerData, sqlReadOwnerData, pkParam);
                if (ownerData.Rows.Count == 0)
                {
                    messages.Add(new MessageItem("Non è presente alcun valore sulla tabella master", -1, MessageType.Error));
                    return messages;
                }

                DMSClassTags tag = null;
                foreach (DataColumn field in ownerData.Columns)
                {
                    // Columns are matched to tags by LookupField without regard to case.
                    tag = tagsCol.FirstOrDefault(a => a.LookupField.ToLower() == field.ColumnName.ToLower());
                    if (tag != null)
                        tag.Value = ToTagValue(ownerData.Rows[0], field.ColumnName);
                }
            }

            // Legge i tags legate a lookup
            List<DMSClassTags> tagsLookup = tags.Where(a => a.TagType == DMSTagType.LookUp).ToList();
            if (tagsLookup.Count > 0)
            {
                // Creo un valore di ritorno fittizio per recuperare i tipi sql delle colonne della tabella
                string sqlReadOwnerData = string.Format("SELECT * FROM [{0}] WHERE [{1}] = @Pk", tableName, primaryKeyName);
                DataTable ownerData = new DataTable();
                appDB.ExecuteRead(ownerData, sqlReadOwnerData, pkParam);
                if (ownerData.Rows.Count == 0)
                {
                    messages.Add(new MessageItem("Non è presente alcun valore sulla tabella master", -1, MessageType.Error));
                    return messages;
                }

                foreach (DMSClassTags tag in tagsLookup)
                {
                    // Legge il campo
                    LookupResult lookup = GetLookupParameters(tag.SqlLookup, tag.Description, messages);
                    if (messages.HasErrors) return messages;

                    foreach (DataParameter parameter in lookup.Parameters)
                    {
                        if (ownerData.Columns.Contains(parameter.Name))
                        {
                            // Each lookup parameter must name a column of the master row. The
                            // parameter type comes from that column's CLR type.
                            parameter.Type = DBHelper.GetDbColumnType(ownerData.Columns[parameter.Name].DataType);
                            parameter.Value = ownerData.Rows[0][parameter.Name];
                        }
                        else
                        {
                            messages.Add(new MessageItem("Non è possibile determinare il valore per il tag '{0}': il parametro di lookup '{1}' non è definito tra i campi della tabella master '{1}'", -1, MessageType.Error, new string[] { tag.Description, parameter.Name, tableName }));
                            return messages;
                        }
                    }

                    object val = appDB.ExecuteScalar(tag.SqlLookup, lookup.Parameters);
                    // A NULL lookup result is stored as the text of the type default, which the
                    // step below treats as "no value".
                    if (val == DBNull.Value)
                    {
                        tag.Value = this.ToTagValue(DBHelper.GetDefaultValue(tag.DataType));
                    }
                    else
                    {
                        tag.Value = ToTagValue(val);
                    }
                }
            }

            // Controlla se è stato valorizzato sempre
            DMSClassTags mandatoryMissing = tags.FirstOrDefault(a => a.Mandatory && ToTagValue(DBHelper.GetDefaultValue(a.DataType)) == Convert.ToString(a.Value));
            if (mandatoryMissing != null)
            {
                messages.Add(new MessageItem("Il tag '{0}' è obbligatorio ma privo di valore", -1, MessageType.Error, new string[] { mandatoryMissing.Description }));
                return messages;
            }

            // Tags still at the default are not stored, so their existing rows end up deleted
            // below.
            tags.RemoveAll(a => (string)a.Value == ToTagValue(DBHelper.GetDefaultValue(a.DataType)));

            try
            {
                appDB.Open();
                appDB.BeginTransaction();

                var pIdDoc = new DataParameter("IdDoc", DataType.String, null);
                List<DMSDocInfoMetadata> currentMetadataValues = null;
                List<DMSDocInfoMetadata> metadataValues = null;
                foreach (DMSDocInfo docInfo in docList)
                {
                    pIdDoc.Value = docInfo.IDDoc;

                    currentMetadataValues = appDB.ExecuteRead<List<DMSDocInfoMetadata>>(@"SELECT * FROM [DMSDocInfoMetadati] WHERE [IdDoc] = @IdDoc", pIdDoc);
                    // Every current row starts as Deleted. Rows matched by a tag become Modified,
                    // and the rest stay Deleted and are appended for removal.
                    currentMetadataValues.ForEach(a => a.State = EntityState.Deleted);

                    metadataValues = tags.Select(a =>
                    {
                        // Rows are matched on both tag id and row position, so the same tag on two
                        // class rows keeps two separate values.
                        DMSDocInfoMetadata metadata = currentMetadataValues.FirstOrDefault(b => b.IDTag == a.IDTag && b.IDRiga == a.IDRiga);
                        if (metadata != null)
                        {
                            metadata.State = EntityState.Modified;
                            metadata.Value = ToTagValue(a.Value);
                            return metadata;
                        }
                        else
                        {
                            // Tags without a current row get a new DMSDocInfoMetadati counter and
                            // are added.
                            return new DMSDocInfoMetadata
                            {
                                ID = GetNextCounter("DMSDocInfoMetadati"),
                                IDDoc = docInfo.IDDoc,
                                IDRiga = a.IDRiga,
                                IDTag = a.IDTag,
                                Value = this.ToTagValue(a.Value),
                                State = EntityState.Added
                            };
                        }
                    }).
                        ToList();
                    metadataValues.AddRange(currentMetadataValues.Where(a => a.State == EntityState.Deleted)); // da cancellare

                    // Stored values are cut to their first 100 characters; a 130-character value
                    // keeps characters 1 to 100.
                    foreach (DMSDocInfoMetadata metadataValue in metadataValues.Where(a => a.Value != null && a.Value.Length > 100))
                    {
                        metadataValue.Value = metadataValue.Value.Substring(0, 100);
                    }

                    appDB.ExecuteUpdate(metadataValues.ToList(), @"SELECT * FROM [DMSDocInfoMetadati]");
                }

                appDB.CommitTransaction();
            }
            catch (Exception)
            {
                if (appDB.IsTranctionActive)
                {
                    appDB.RollbackTransaction();
                }

                throw;
            }
            finally
            {
                if (appDB.IsConnectionOpened)
                {
                    appDB.Close();
                }
            }
            return messages;
        }

        /// <summary>
        /// For callers that already hold an open transaction on appDB: the rows are written without
        /// opening, committing or closing it.
        /// </summary>
        private void SaveFullTextSearchWithoutTransaction(DataDB appDB, List<DMSDocInfo> docInfo)
        {
            SaveFullTextSearch(appDB, docInfo, true);
        }

        /// <summary>
        /// Builds one DmsDocInfoFullText row per document. The text is the values of metadata whose
        /// tag has IncludiFullText set, followed by the free keywords, joined by spaces and
        /// trimmed. For example, values "alfa" and "beta" with keywords "urgente" give "alfa beta
        /// urgente". Soft-deleted documents get a Deleted row. Other documents with no text are
        /// skipped.
        /// </summary>
        private void SaveFullTextSearch(DataDB appDB, List<DMSDocInfo> docInfo, bool isTransactionOpen = false)
        {
            List<DmsDocInfoFullTextEntity> ftsList = new List<DmsDocInfoFullTextEntity>();
            foreach (var doc in docInfo)
            {
                // The row takes the document's State unless the document is soft-deleted, in which
                // case its full-text row is removed.
                DmsDocInfoFullTextEntity fts = new DmsDocInfoFullTextEntity
                {
                    IDDoc = doc.IDDoc,
                    State = doc.DocInfoState == DMSDocInfoState.Deleted
                        ? EntityState.Deleted
                        : doc.State
                };
                List<DMSDocInfoMetadata> metadataList = appDB.ExecuteRead<List<DMSDocInfoMetadata>>(@"
                SELECT * FROM DMSDocInfoMetadati d INNER JOIN DMSTag t ON t.IDTag = d.IDMetadato WHERE d.IDDoc = @IDDoc AND t.IncludiFullText = 1",
                    new DataParameter("IDDoc", DataType.Int, doc.IDDoc));

                if (fts.State != EntityState.Deleted)
                {
                    // Documents without indexed metadata and without free keywords produce no row,
                    // so no empty entry is written.
                    if (metadataList.Any() || !string.IsNullOrEmpty(doc.FreeTags))
                    {
                        foreach (DMSDocInfoMetadata metadata in metadataList)
                        {
                            // The text starts out null; concatenating a null string in C# yields
                            // just the appended part, and the final Trim removes the leading
                            // space.
                            fts.FullTextSearch += " " + metadata.Value;
                        }
                        fts.FullTextSearch += " " + doc.FreeTags;
                        fts.FullTextSearch = fts.FullTextSearch.Trim();

                        ftsList.Add(fts);
                    }
                }
                else
                {
                    ftsList.Add(fts);
                }
            }

            if (ftsList.Any())
            {
                // The own transaction in the other branch is opened only when the caller did not
                // pass one.
                if (isTransactionOpen)
                {
                    appDB.ExecuteUpdate(ftsList, @"SELECT * FROM [DmsDocInfoFullText]");
                }
                else
                {
                    try
                    {
                        appDB.Open();
                        appDB.BeginTransaction();

                        appDB.ExecuteUpdate(ftsList, @"SELECT * FROM [DmsDocInfoFullText]");

                        appDB.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        if (appDB.IsTranctionActive)
                        {
                            appDB.RollbackTransaction();
                        }

                        throw;
                    }
                    finally
                    {
                        if (appDB.IsConnectionOpened)
                        {
                            appDB.Close();
                        }
                    }
                }
            }
        }

        private LookupResult GetLookupParameters(string sql, string tagDescription, MessageList messages)
        {
            return DMSTagHelper.GetLookupParameters(sql, tagDescription, messages);
        }

        /// <summary>
        /// A NULL column becomes the text of the default for the column's CLR type, not an empty
        /// string.
        /// </summary>
        private object ToTagValue(System.Data.DataRow dataRow, string columnName)
        {
            object val = dataRow[columnName];
            if (val == DBNull.Value)
            {
                return this.ToTagValue(DBHelper.GetDefaultValue(dataRow.Table.Columns[columnName].DataType));
            }

            return ToTagValue(val);
        }
        /// <summary>
        /// Converts a value to the text stored in DMSDocInfoMetadati. Null becomes "", integers
        /// keep their plain digits, decimal and double use six decimals in invariant culture (3.5
        /// becomes "3.500000"), booleans become "1" or "0", and dates become yyyyMMdd after ToIt().
        /// Any other runtime type throws NotSupportedException. The switch matches GetType().Name
        /// in lower case.
        /// </summary>
        private string ToTagValue(object objValue)
        {
            if (objValue == null) return "";

            string objType = objValue.GetType().Name;
            switch (objType.ToLower())
            {
                case "string":
                    return objValue as String;
                case "uint16":
                case "uint32":
                case "uint64":
                case "int16":
                case "int32":
                case "int64":
                case "byte":
                case "char":
                    return objValue.ToString();
                case "decimal":
                    return ((decimal)objValue).ToString("F6", CultureInfo.InvariantCulture);
                case "double":
                    return ((double)objValue).ToString("F6", CultureInfo.InvariantCulture);
                case "float":
                    return ((float)objValue).ToString("F6", CultureInfo.InvariantCulture);
                case "boolean":
                    return (bool)objValue ? "1" : "0";
                case "datetime":
                    return ((DateTime)objValue).ToIt().ToString("yyyyMMdd");
            }

            throw new NotSupportedException(new TextItem("Conversione valore tag non supportata. Tipo: {0}", -1, new string[] { objType }).Text);
        }

        /// <summary>
        /// Reverses the stored text for a declared DataType. Null becomes the type default, dates
        /// parse yyyyMMdd, only "1" is true, and numbers parse with invariant culture. Malformed
        /// text throws FormatException. Unlisted types return the value unchanged.
        /// </summary>
        private object FromTagValue(object tagValue, DataType dataType)
        {
            object defValue = DBHelper.GetDefaultValue(dataType);
            if (tagValue == null)
            {
                return defValue;
            }

            switch (dataType)
            {
                case DataType.String:
                    return tagValue;
                case DataType.Date:
                    return DateTime.ParseExact(tagValue.ToString(), "yyyyMMdd", CultureInfo.InvariantCulture);
                case DataType.Boolean:
                    return tagValue.ToString() == "1";
                case DataType.Int:
                    return Int32.Parse(tagValue.ToString());
                case DataType.Double:
                    return Double.Parse(tagValue.ToString(), CultureInfo.InvariantCulture);
                case DataType.Decimal:
                    return Decimal.Parse(tagValue.ToString(), CultureInfo.InvariantCulture);
            }

            return tagValue;
        }

        #endregion

        #region DMS

        /// <summary>
        /// Chooses where file content lives. ApplicationDB uses the application database.
        /// ExternalDB uses a database on the same server named after the application one plus
        /// "_DMS", with the same credentials. Cloud uses a connection read from the licence. None
        /// throws.
        /// </summary>
        internal DataDB GetFileRepositoryDataDB()
        {
            switch (UserContext.Current.DatabaseInfo.DMSType)
            {
                case DMSType.ApplicationDB:
                    return DataDBFactory.DBCreate();
                case DMSType.ExternalDB:
                    var dbName = UserContext.Current.DatabaseInfo.DatabaseName + "_DMS";
                    return DataDBFactory.DBCreate(
                                DataDBType.SqlServer,
                                UserContext.Current.DatabaseInfo.Server,
                                dbName,
                                UserContext.Current.DatabaseInfo.User,
                                UserContext.Current.DatabaseInfo.Password);
                case DMSType.Cloud:
                    // May return null when the licence has no matching DBSource entry or no
                    // connection attribute.
                    return GetCloudFileRepository(UserContext.Current.DatabaseInfo.DMSConnectionInfo, UserContext.Current.DatabaseInfo.DatabaseName + "_DMS");
                case DMSType.None:
                default:
                    throw new NotSupportedException(new TextItem("DMS non configurato").Text);
            }
        }

        /// <summary>
        /// Verifies the licence text with LicenseReader and finds the DBSource element whose Name
        /// equals externalDatabaseName. It AES-decrypts that element's CnnString attribute to build
        /// the DataDB, and returns null when either the element or the attribute is missing.
        /// </summary>
        public static DataDB GetCloudFileRepository(string dmsCloudLicense, string externalDatabaseName)
        {
            var doc = LicenseReader.VerifyLicenseFile(new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(dmsCloudLicense)));
            XmlNode item = doc.SelectSingleNode(string.Format("//DBSource[@Name='{0}']", externalDatabaseName));
            if (item != null)
            {
                XmlAttribute cnnAttribute = item.Attributes.OfType<XmlAttribute>().FirstOrDefault(a => a.LocalName == "CnnString");
                if (cnnAttribute != null)
                {
                    var cnnString = CryptHelper.DecryptStringAES(cnnAttribute.Value, "CRYPT_KEY_PLACEHOLDER");
                    return DataDBFactory.DBCreate(cnnString);
                }
            }

            return null;
        }

        /// <summary>
        /// Purges documents that have been in Stato 1 for at least MAX_MONTH_AGE months. It
        /// collects their file ids first, because that join needs the DMSDocInfo rows, then deletes
        /// the document rows and finally the content rows in the repository database. Each step is
        /// a separate statement without a transaction.
        /// </summary>
        public void RemoveDeletedDocument()
        {
            var appDB = DataDBFactory.DBCreate();

            DataTable dt = new DataTable();
            // datediff in months counts month boundaries crossed. For example, DataOperazione on
            // 31 January and today on 1 April gives 3, so the row qualifies.
            appDB.ExecuteRead(dt, @"SELECT [IdDoc] FROM [DMSDocInfo] WHERE [stato] = 1 and datediff(m, [DataOperazione], getdate()) >= @MaxMonth",
                new DataParameter("MaxMonth", DataType.Int, MAX_MONTH_AGE));
            if (dt.Rows.Count > 0)
            {
                // Document ids are integers read back from the database, joined straight into the
                // IN clauses below.
                var docToRemove = dt.Rows.OfType<DataRow>().Select(a => a.GetField<int>("IdDoc")).ToArray();
                var docToRemoveClause = String.Join(", ", docToRemove);
                var sql = String.Format(
                    @"SELECT df.[IDFile] FROM [DMSDocInfoContenutoFile] df INNER JOIN [DMSDocInfo] d ON df.[IDDoc] = d.[IDDoc] WHERE d.[IDDoc] in ({0})",
                    docToRemoveClause);

                dt = new DataTable();
                appDB.ExecuteRead(dt, sql);

                var filesToRemove = dt.Rows.OfType<DataRow>().Select(a => a.GetField<int>("IDFile")).ToArray();

                sql = String.Format(@"DELETE FROM [DMSDocInfo] WHERE [IDDoc] IN ({0})", docToRemoveClause);
                appDB.ExecuteCommand(sql);

                var dmsDB = this.GetFileRepositoryDataDB();
                // Content is deleted through the repository connection, which may be a different
                // database from the one where the document rows were removed.
                dmsDB.ExecuteCommand(String.Format(@"DELETE FROM [DMSContenutoFile] WHERE [IDFile] IN ({0})", string.Join(", ", filesToRemove)));
            }
        }
        /// <summary>
        /// Removes the document with Stato 0 for a class, link and e-invoice attachment type, but
        /// only when it has a file link. The link and document rows are deleted and committed
        /// first. The content row in the repository database is deleted afterwards, outside that
        /// transaction.
        /// </summary>
        public void DeleteDocumentIfAny(string itemName, string cardPkValue, FeAttachmentType feAttachmentType = FeAttachmentType.NotSet)
        {
            var appDB = DataDBFactory.DBCreate();
            try
            {
                appDB.Open();
                appDB.BeginTransaction();

                int idClass = this.ReadIDClasse(appDB, itemName);

                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IDClasse", DataType.Int, idClass));
                parameters.Add(new DataParameter("IDLink", DataType.String, cardPkValue));
                parameters.Add(new DataParameter("TipoFE", DataType.Int, (int)feAttachmentType));
                // Nullable result: no matching document gives null, and the method does nothing
                // else.
                var idDoc = appDB.ExecuteScalar<int?>(
                    @"
                SELECT [IdDoc] 
                FROM [DMSDocInfo] 
                WHERE 
                    [Stato] = 0 AND 
                    [IDClasse] = @IDClasse AND  
                    [IDLink] = @IDLink AND 
                    [TipoAllegatoFatturazioneElettronica] = @TipoFE ",
                    parameters);

                if (idDoc.HasValue)
                {
                    var pKey = new DataParameter("IDDoc", DataType.Int, idDoc.Value);
                    int? idFile = appDB.ExecuteScalar<int?>(@"SELECT [IDFile] FROM [DMSDocInfoContenutoFile] WHERE [IDDoc] = @IDDoc", pKey);
                    // Se ha un file allegato lo cancella
                    if (idFile.HasValue)
                    {
                        appDB.ExecuteCommand(@"DELETE FROM [DMSDocInfoContenutoFile] WHERE [IDDoc] = @IDDoc", pKey);
                        appDB.ExecuteCommand(@"DELETE FROM [DMSDocInfo] WHERE [IDDoc] = @IDDoc", pKey);
                        appDB.CommitTransaction();

                        var dmsDB = this.GetFileRepositoryDataDB();
                        dmsDB.ExecuteCommand(@"DELETE FROM [DMSContenutoFile] WHERE [IDFile] = @IDFile", new DataParameter("IDFile", DataType.Int, idFile.Value));
                    }
                }
            }
            catch (Exception ex)
            {
                // A rollback failure is swallowed so that the original exception, enriched below,
                // is the one rethrown.
                try
                {
                    if (appDB.IsTranctionActive)
                    {
                        appDB.RollbackTransaction();
                    }
                }
                catch (Exception)
                {
                }


                ex.AddInfo("itemName", itemName);
                ex.AddInfo("cardPkValue", cardPkValue);
                ex.AddInfo("feAttachmentType", feAttachmentType);

                throw;
            }
            finally
            {
                if (appDB.IsConnectionOpened)
                {
                    appDB.Close();
                }
            }
        }
        #endregion

        #region Ricerca per metadati
        /// <summary>
        /// Returns the distinct tag names found in DMSMetadataView, sorted. The client marks them
        /// as checked for metadata search.
        /// </summary>
        public ResultEntity GetDMSMetadataList()
        {
            ResultEntity result = new ResultEntity();
            DataDB appDB = DataDBFactory.DBCreate();

            //Legge Tutti i metadati distinti
            var allMetadata = appDB.ExecuteRead<List<DMSMetadataEntity>>(@"SELECT * FROM [DMSMetadataView]");
            List<DMSGroupedMetadataEntity> metadataList = allMetadata.GroupBy(a => a.Tag).
                Select(a => new DMSGroupedMetadataEntity { Tag = a.Key }).OrderBy(a => a.Tag).ToList();

            result.Data.Add("MetadataList", metadataList);
            return result;
        }

        /// <summary>
        /// Effettua la ricerca e restituisce i classtags associati al metadata selezionato
        /// </summary>
        /// <param name="result"></param>
        /// <param name="appDB"></param>
        private void ReadClassTagsByMetadata(ResultEntity result, DataDB appDB)
        {
            List<DMSClassTags> classTags = new List<DMSClassTags>();

            //Recupero i metadati filtrati
            IEnumerable<DMSGroupedMetadataEntity> selectedMetadata = this.mEntity.
                MetadataList.Where(a => a.IsChecked).AsEnumerable();

            //recupera i classTags associati
            string sqlReadClassTags = @"
SELECT distinct ct.[ValoreDefault], ct.[Obbligatorio], 
        case when c.[ClasseLibera] = 1 then ct.[Descrizione] else t.[Descrizione] end as [Descrizione], 
        case when c.[ClasseLibera] = 1 then ct.[SorgenteControllo] else t.[SorgenteControllo] end as [SorgenteControllo], 
        t.[TipoDato], t.[TipoTag], t.[TipoControllo], c.[ClasseLibera], c.[ClassePersonale],
        ct.[IDTag], ct.[IDClasse], ct.[IDRiga]
FROM 
    DMSTag t 
        inner join DMSClassiTag ct On t.IDTag = ct.IDTag
        inner join DMSClassi c on ct.IDClasse = c.IDClasse
where t.IDTag in ({0}) and c.Abilitato = 1";

            string sqlReadDMSMetadata =
                @"SELECT * FROM [DMSMetadataView] WHERE [tag] = @TagDescription";
            DataParameter metadataParameter = new DataParameter("TagDescription", DataType.String, String.Empty);

            List<DMSClassTags> tempTags = new List<DMSClassTags>();
            List<DMSMetadataEntity> dmsMetadata = null;

            foreach (var metadata in selectedMetadata)
            {
                metadataParameter.Value = metadata.Tag;
                dmsMetadata = appDB.ExecuteRead<List<DMSMetadataEntity>>(sqlReadDMSMetadata, metadataParameter);

                // The tag ids found for the name fill the IN list of the class-tag query.
                tempTags = appDB.ExecuteRead<List<DMSClassTags>>(
                        String.Format(sqlReadClassTags,
                            String.Join(", ", dmsMetadata.Select(a => a.IDTag.ToString()).ToArray())));

                // For example, two rows both using a text control make one group with a count of
                // 2, so a single text Like entry replaces them.
                if (tempTags.GroupBy(a => a.UIControlType).Where(a => a.Count() > 1).Count() > 0)
                { 
                    // la ricerca viene impostata come testuale
                    var tag = tempTags.First();
                    tag.UIControlType = DMSUIControlType.ESText;
                    tag.Operator = Operator.Like;

                    classTags.Add(tag);
                }
                else
                {
                    classTags.AddRange(tempTags);
                }
                
            }

            //Aggiungere sempre il filtro libero
            classTags.Add(new DMSClassTags() { IDClass = 0, IDTag = 0, Operator = Operator.Like, Description = "Parole chiave libere", DataType = DataType.String, UIControlType = DMSUIControlType.ESText, State = EntityState.Detached });

            result.Data.Add("ClassTags", classTags);
        }

        /// <summary>
        /// Ricerca activi dal valore dei metadati
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private void RefreshDocInfoListByMetadata(ResultEntity result)
        {
            // Componi la query
            StringBuilder sqlBuilder = new StringBuilder("");
            // Metadata-based search. It builds the same temp-table SELECT as the class search, but
            // each edited tag is joined by every tag id that shares its description, with no
            // row-position match, and the class filter is not applied. The free-keyword condition
            // starts with AND here, because the group clause is already in place.
            sqlBuilder.AppendLine("SELECT DISTINCT d.iddoc, d.nome, d.Estensione, d.IDLink, d.descrizione, d.TipoAllegatoFatturazioneElettronica");
            sqlBuilder.AppendLine(", d.DataInserimento, d.UltimaModifica, d.Utente, c.ItemName, cl.[Descrizione] as classe, cl.[ClasseLibera]");
            sqlBuilder.AppendLine(", d.RicercaLibera, d.Dimensione");
            sqlBuilder.AppendLine(", d.StatoConservazione, d.NomeFilePortale");
            sqlBuilder.AppendLine(", d.CodicePraticaFirmaSignBook, d.StatoFirmaSignBook");
            sqlBuilder.AppendLine("INTO TBL_NAME FROM  DMSDocInfo d ");
            sqlBuilder.AppendLine("INNER JOIN DMSClassi cl on d.IDClasse = cl.IDClasse ");
            sqlBuilder.AppendLine("LEFT JOIN DMSItemClasse c on d.IDClasse = c.IDClasse ");
            sqlBuilder.AppendLine("INNER JOIN DMSClassiSicurezza s ON d.IDClasse = s.IDClasse AND s.Visualizzazione = 1 ");

            StringBuilder sqlFilterBuilder = new StringBuilder("WHERE d.Stato = @State AND d.StatoOperazione = @OpState AND ");
            sqlFilterBuilder.AppendFormat("s.CodGroup IN ({0}) ",
                String.Join(", ", GetUserGroups().Select(a => String.Format("'{0}'", a)).ToArray()));

            // Componi la sezione di filtri
            DataParameters parameters = new DataParameters {
                    new DataParameter("State", DataType.Int, DMSDocInfoState.Valid),
                    new DataParameter("OpState", DataType.Int, DMSOperationState.Committed)
                };

            DMSClassTags freeTag = mEntity.ClassTags.FirstOrDefault(a => a.IDClass == 0 && a.IDTag == 0 && !String.IsNullOrEmpty(Convert.ToString(a.Value)) && a.State == EntityState.Modified);
            if (freeTag != null)
            {
                mEntity.ClassTags.Remove(freeTag);

                string value = Convert.ToString(freeTag.Value);

                if (freeTag.Operator == Operator.Like && !value.Contains("%"))
                    value = "%" + value + "%";
                // Ricerca nella RicercaLibera => like
                parameters.Add(new DataParameter("FreeTag", DataType.String, value));
                sqlFilterBuilder.AppendLine(String.Format("AND d.RicercaLibera {0} @FreeTag ", GetTagOperator(result.MessageList, "Parole chiave libere", freeTag.Operator)));
            }

            //Rimuove possibili duplicati sui metadati
            DataDB appDB = DataDBFactory.DBCreate();
            IEnumerable<DMSGroupedMetadataEntity> selectedMetadata = this.mEntity.
                MetadataList.Where(a => a.IsChecked).AsEnumerable();

            // With no metadata checked, every metadata name on the entity is used to resolve tag
            // ids.
            if (selectedMetadata.Count() == 0)
                selectedMetadata = this.mEntity.MetadataList.ToList();

            DataParameters metadataParameters = new DataParameters();
            List<string> metadataParameterNames = new List<string>();
            foreach (var metadata in selectedMetadata)
            {
                // Metadata names are passed as parameters Tag0, Tag1 and so on, rather than as
                // inline text.
                string metadataParameterName = String.Format("Tag{0}", metadataParameterNames.Count);
                metadataParameters.Add(new DataParameter(metadataParameterName, DataType.String, metadata.Tag));
                metadataParameterNames.Add("@" + metadataParameterName);
            }

            List<DMSMetadataEntity> allMetadata = appDB.
                ExecuteRead<List<DMSMetadataEntity>>(
                String.Format(@"SELECT * FROM [DMSMetadataView] WHERE [Tag] in ({0})",
                    String.Join(", ", metadataParameterNames.ToArray())), metadataParameters);

            IEnumerable<DMSMetadataEntity> selectedDmsMetaData;

            // Soddisfa le condizioni sui tags
            int tagCount = 0;
            string paramName = null;
            string paramCompareValue = null;
            string paramCompareValueOperator = null;
            string paramIdRiga = null;
            foreach (var tag in mEntity.ClassTags.Where(a => (a.Operator != Operator.Between && Convert.ToString(a.Value) != Convert.ToString(DBHelper.GetDefaultValue(a.DataType)) && a.State == EntityState.Modified) || (a.Operator == Operator.Between && (Convert.ToString(a.Value) != Convert.ToString(DBHelper.GetDefaultValue(a.DataType)) || Convert.ToString(a.OtherValue) != Convert.ToString(DBHelper.GetDefaultValue(a.DataType))) && a.State == EntityState.Modified)))
            {
                // An edited tag is tied to its tag ids by comparing names trimmed and in lower
                // case.
                selectedDmsMetaData = allMetadata.Where(a => a.Tag.Trim().ToLower() == tag.Description.Trim().ToLower()).ToList();

                if (selectedDmsMetaData != null)
                {
                    // Each distinct tag id is quoted into the IN list of this tag's join.
                    string idTagClause = String.Join(", ", selectedDmsMetaData.GroupBy(a => a.IDTag).Select(a => String.Format("'{0}'", a.Key)).ToArray());

                    tagCount++;
                    paramName = String.Format("TagId{0}", tagCount);
                    paramIdRiga = String.Format("IDRiga{0}", tagCount);
                    
                    paramCompareValue = String.Format("TagValue{0}", tagCount);

                    if (tag.Operator == Operator.Between)
                    {
                        switch (tag.DataType)
                        {
                            case DataType.Double:
                            case DataType.Decimal:
                                throw new Exception("Tipo di dato non supportato in ricerca");
                            case DataType.Int:
                                sqlFilterBuilder.AppendLine(
                                    String.Format(" AND cast(isnull(m{0}.Valore, '-9999') as int) BETWEEN @{1}_1 AND @{1}_2 ", tagCount, paramCompareValue));
                                break;
                            case DataType.Date:
                                sqlFilterBuilder.AppendLine(
                                    String.Format(" AND convert(datetime, isnull(m{0}.Valore, '19000101'), 112) BETWEEN @{1}_1 AND @{1}_2 ", tagCount, paramCompareValue));
                                break;
                            default:
                                sqlFilterBuilder.AppendLine(
                                    String.Format(" AND isnull(m{0}.Valore, '') BETWEEN @{2}_1 AND @{2}_2 ", tagCount, paramName, paramCompareValue, paramIdRiga));
                                break;
                        }
                        parameters.Add(new DataParameter(String.Format("{0}_1", paramCompareValue, tagCount), tag.DataType, tag.Value));
                        parameters.Add(new DataParameter(String.Format("{0}_2", paramCompareValue, tagCount), tag.DataType, tag.OtherValue));
                    }
                    else
                    {
                        paramCompareValueOperator = GetTagOperator(result.MessageList, tag.Description, tag.Operator);

                        switch (tag.DataType)
                        {
                            case DataType.Double:
                            case DataType.Decimal:
                                throw new Exception("Tipo di dato non supportato in ricerca");
                            case DataType.Int:
                                sqlFilterBuilder.AppendLine(
                                    String.Format(" AND cast(isnull(m{0}.Valore, '-9999') as int) {1} @{2} ", tagCount, paramCompareValueOperator, paramCompareValue));
                                break;
                            case DataType.Date:
                                sqlFilterBuilder.AppendLine(
                                    String.Format(" AND convert(datetime, isnull(m{0}.Valore, '19000101'), 112) {1} @{2} ", tagCount, paramCompareValueOperator, paramCompareValue));
                                break;
                            default:
                                if (tag.Operator == Operator.Like)
                                {
                                    sqlFilterBuilder.AppendLine(
                                        String.Format(" AND isnull(m{0}.Valore, '') {1} '%' + @{2} + '%'", tagCount, paramCompareValueOperator, paramCompareValue));
                                }
                                else
                                {
                                    sqlFilterBuilder.AppendLine(
                                        String.Format(" AND isnull(m{0}.Valore, '') {1} @{2} ", tagCount, paramCompareValueOperator, paramCompareValue));
                                }
                                break;
                        }

                        parameters.Add(new DataParameter(paramCompareValue, tag.DataType, tag.Value));
                    }

                    // Joins any metadata row of the listed tag ids. DISTINCT in the SELECT folds
                    // the duplicates when a document has several such rows.
                    sqlBuilder.AppendLine(String.Format("LEFT JOIN DMSDocInfoMetadati m{0} ON d.IDDoc = m{0}.IDDoc AND m{0}.IDMetadato in ({1})", tagCount, idTagClause));
                }
            }

            if (!result.MessageList.HasErrors)
            {
                TempTable table = CreateTempTable<DMSDocInfo>("DocInfoList", sqlBuilder.ToString() + sqlFilterBuilder.ToString(), parameters);
                result.Data.Add(table);
            }
        }
        #endregion

        #region Ricerca Fulltext
        /// <summary>
        /// Scatenata dalla ricerca fulltext
        /// </summary>
        /// <param name="result"></param>
        private void RefreshDocInfoListByFullText(ResultEntity result)
        {
            // Full-text search. Each parameter carries a column, a table alias and an operator,
            // and DataParametersConverter.ToDbWhereStatement turns them into the WHERE clause.
            // Valid and Committed are always required.
            DataParameters parameters = new DataParameters {
                    new DataParameter("State", "Stato", "d", DataType.Int, Operator.Equal, DMSDocInfoState.Valid),
                    new DataParameter("OpState", "StatoOperazione", "d", DataType.Int, Operator.Equal, DMSOperationState.Committed),
                };
            
            // Componi la query
            StringBuilder sqlBuilder = new StringBuilder("");
            sqlBuilder.AppendLine("SELECT DISTINCT d.iddoc, d.nome, d.Estensione, d.IDLink, d.descrizione, d.TipoAllegatoFatturazioneElettronica");
            sqlBuilder.AppendLine(", d.DataInserimento, d.UltimaModifica, d.Utente, c.ItemName, cl.[Descrizione] as classe, cl.[ClasseLibera]");
            sqlBuilder.AppendLine(", d.RicercaLibera, d.Dimensione");
            sqlBuilder.AppendLine(", d.StatoConservazione, d.NomeFilePortale");
            sqlBuilder.AppendLine(", d.CodicePraticaFirmaSignBook, d.StatoFirmaSignBook");
            sqlBuilder.AppendLine("INTO TBL_NAME FROM  DMSDocInfo d ");
            sqlBuilder.AppendLine("INNER JOIN DMSClassi cl on d.IDClasse = cl.IDClasse ");
            sqlBuilder.AppendLine("LEFT JOIN DMSItemClasse c on d.IDClasse = c.IDClasse ");
            sqlBuilder.AppendLine("INNER JOIN DMSClassiSicurezza ON d.IDClasse = DMSClassiSicurezza.IDClasse AND DMSClassiSicurezza.Visualizzazione = 1 ");

            //File name
            if (!String.IsNullOrEmpty(this.mEntity.FullTextFileName))
            {
                parameters.Add(new DataParameter("Nome", "Nome", "d", DataType.String, Operator.Like, this.mEntity.FullTextFileName));
            }

            //Creation Date - start
            if (!DBHelper.IsNullDate(this.mEntity.FullTextCreationDate))
            {
                // A creation date selects the whole day: on or after the date and before the next
                // day.
                parameters.Add(new DataParameter("DataInserimentoG", "DataInserimento", "d", DataType.Date, Operator.GreatEqual, this.mEntity.FullTextCreationDate));
                parameters.Add(new DataParameter("DataInserimentoL", "DataInserimento", "d", DataType.Date, Operator.Less, this.mEntity.FullTextCreationDate.AddDays(1)));
            }

            //File extension
            if (!String.IsNullOrEmpty(this.mEntity.FullTextExtensionFile))
            {
                parameters.Add(new DataParameter("Estensione", "Estensione", "d", DataType.String, Operator.Like, this.mEntity.FullTextExtensionFile));
            }

            //classId
            if (this.mEntity.Classes?.Where(a => a.Checked).ToList()?.Count > 0)
            {
                parameters.Add(new DataParameter("IDClasse", "IDClasse", "d", DataType.Int, Operator.In,
                    this.mEntity.Classes.Where(a => a.Checked).ToList().Select(a => a.IDClass).ToArray()));
            }

            //Security Clause
            parameters.Add(new DataParameter("CodGroup", "CodGroup", "DMSClassiSicurezza", DataType.String, Operator.In, this.GetUserGroups()));

            string sqlFilterBuilder = string.Empty;
            if (!string.IsNullOrEmpty(mEntity.FullTextRicercaFullText))
            {
                // Splits the text on spaces and turns each word into a quoted prefix term, OR-ed
                // together. For example, "fatt rossi" becomes "fatt*" OR "rossi*", so a document
                // matches when any word starts a term.
                string fullTextClause = string.Join(" OR ",
                                                new List<string>(
                                                    mEntity.FullTextRicercaFullText
                                                           .Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries)
                                                           .Select(s => s.Trim()).Select(s => "\"" + s + "*\"")));

                // Componi la sezione di filtri

                parameters.Add(new DataParameter("search", DataType.String, fullTextClause));

                // CONTAINSTABLE returns the keys of the full-text rows that match, and the inner
                // join keeps only those documents.
                sqlBuilder.AppendLine("inner join CONTAINSTABLE(DMSDocInfoFullText,FullTextSearch, @search) as t on d.IDDoc = t.[key]");
                sqlFilterBuilder = parameters.Count > 0 ? " WHERE " + DataParametersConverter.ToDbWhereStatement(parameters) : String.Empty;
                sqlBuilder.AppendLine(sqlFilterBuilder);
            }
            else
            {
                sqlFilterBuilder = parameters.Count > 0 ? " WHERE " + DataParametersConverter.ToDbWhereStatement(parameters) : String.Empty;
                sqlBuilder.AppendLine(sqlFilterBuilder);
            }

            if (!result.MessageList.HasErrors)
            {
                TempTable table = CreateTempTable<DMSDocInfo>("DocInfoList", sqlBuilder.ToString(), parameters);
                result.Data.Add(table);
            }
        }
        #endregion

        #region Company Document Management

        /// <summary>
        /// Requires the Documentale module. With idDoc above zero, it loads a document only if it
        /// is valid, committed, in a free class and viewable by one of the user's groups, and
        /// throws otherwise. It then adds the free classes, metadata, file link and permissions.
        /// With idDoc 0, it returns a blank entity marked Added, with every permission true. The
        /// maximum file size is set in both cases.
        /// </summary>
        public DMSCompanyDocumentEntity ReadCompanyDocument(int idDoc = 0)
        {
            if (!UserContextCore.Current.IsModuleActive((Int32)EstroModules.Documentale))
                throw new Exception("Modulo DOCUMENTALE non abilitato.");
            
            DMSCompanyDocumentEntity retVal = null;
            DataDB appDB = DataDBFactory.DBCreate();

            var securityClause = String.Join(",", this.GetUserGroups().Select(a => "'" + a + "'"));
            if (idDoc > 0)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IDDoc", DataType.Int, idDoc));
                parameters.Add(new DataParameter("OpState", DataType.Int, DMSOperationState.Committed));
                parameters.Add(new DataParameter("DocState", DataType.Int, DMSDocInfoState.Valid));

                string sql = @"
                    SELECT d.*, 'DMSCompanyDocument' as ItemName 
                    FROM [DMSDocInfo] d 
                        INNER JOIN [DMSClassi] z on d.[IDClasse] = z.[IDClasse]
                        INNER JOIN [DMSClassiSicurezza] s ON d.[IDClasse] = s.[IDClasse] 
                    WHERE
                        d.[IDDoc] = @IDDoc AND 
                        d.[Stato] = @DocState AND 
                        d.[StatoOperazione] = @OpState AND
                        z.[ClasseLibera] = 1 AND
                        s.[Visualizzazione] = 1 AND
                        s.[CodGroup] IN (" + securityClause + ")";

                retVal = appDB.ExecuteRead<DMSCompanyDocumentEntity>(sql, parameters);
                if (retVal == null)
                {
                    throw new Exception("Documento aziendale non trovato");
                }
                retVal.ClassList = this.ReadCompanyDocumentClasses(appDB);
                // ReadCompanyDocumentMetadata names its parameters (idDoc, idClass) but receives
                // (IDClass, IDDoc) and forwards them swapped. The core therefore gets the class
                // first and the document second, as its own signature expects.
                retVal.MetadataList = this.ReadCompanyDocumentMetadata(appDB, retVal.IDClass, retVal.IDDoc);

                // The file-link query below reuses this parameter set and also needs the class id.
                parameters.Add(new DataParameter("IdClass", DataType.Int, retVal.IDClass));
                string sqlFileLink =
                    @"
                    SELECT TOP 1 f.* 
                    FROM [DMSDocInfo] d 
                            INNER JOIN [DMSDocInfoContenutoFile] f ON d.[IDDoc] = f.[IDDoc] 
                    WHERE d.[StatoOperazione] = @OpState AND d.[IDClasse] = @IDClass AND d.[IDDoc] = @IDDoc";
                // Only one link row is read. A document without content keeps a null FileLink.
                retVal.FileLink = appDB.ExecuteRead<DMSDocInfoFileContent>(sqlFileLink, parameters);

                List<DMSClassSecurity> classSecurit = appDB.ExecuteRead<List<DMSClassSecurity>>(
                string.Format("SELECT * FROM [DMSClassiSicurezza] WHERE [IDClasse] = @IdClass AND  [CodGroup] IN ({0})", securityClause)
                , new DataParameter("IdClass", DataType.Int, retVal.IDClass));

                retVal.CanInsert = classSecurit.FirstOrDefault(a => a.CanInsert) != null;
                retVal.CanModify = classSecurit.FirstOrDefault(a => a.CanModify) != null;
                retVal.CanOpen = classSecurit.FirstOrDefault(a => a.CanOpen) != null;
                retVal.CanDelete = classSecurit.FirstOrDefault(a => a.CanDelete) != null;
            }
            else
            {
                retVal = new DMSCompanyDocumentEntity();
                retVal.ClassList = ReadCompanyDocumentClasses(appDB);
                retVal.MetadataList = new List<DMSCompanyDocumentMetadata>();
                retVal.CanInsert = true;
                retVal.CanModify = true;
                retVal.CanOpen = true;
                retVal.CanDelete = true;
            }

            // Loaded documents start unchanged (Detached). A blank one is Added, which makes
            // SaveCompanyDocument insert it.
            retVal.State = idDoc > 0 ? EntityState.Detached : EntityState.Added;

            retVal.MaxFileSize = this.GetCompanyDocumentMaxFileSize();

            return retVal;
        }
        /// <summary>
        /// Reads DMSMaxFileSize for the current DBSource and tenant from the AppConfig database,
        /// considering only entries whose DMSType is not 0.
        /// </summary>
        private int GetCompanyDocumentMaxFileSize()
        {
            var appDB = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("DBSource", DataType.String, UserContextCore.Current.DatabaseInfo.DBSource));
            parameters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            return appDB.ExecuteScalar<int>(@"
                                SELECT [DMSMaxFileSize] 
                                FROM [DBSources] 
                                WHERE [DBSource] = @DBSource 
                                        AND [DMSType] <> 0 and IDTenant = @IDTenant", parameters);
        }

        private List<DMSCompanyDocumentMetadata> ReadCompanyDocumentMetadata(DataDB db, int idDoc, int idClass)
        {
            return this.GetCompanyDocumentMetadataByClassCore(db, idDoc, idClass);

        }
        /// <summary>
        /// Company documents may only use free classes that are enabled.
        /// </summary>
        private List<DMSClass> ReadCompanyDocumentClasses(DataDB db)
        {
           return db.ExecuteRead<List<DMSClass>>(@"SELECT * FROM [DMSClassi] WHERE [ClasseLibera] = 1 AND [Abilitato] = 1 ORDER BY [Nome]");
        }
        
        /// <summary>
        /// Public entry for reloading the metadata form when the class of a company document
        /// changes. The arguments keep the core's order: class first.
        /// </summary>
        public List<DMSCompanyDocumentMetadata> GetCompanyDocumentMetadataByClass(int idClass, int idDoc)
        {
            DataDB db = DataDBFactory.DBCreate();

            return this.GetCompanyDocumentMetadataByClassCore(db, idClass, idDoc);
        }
        /// <summary>
        /// Returns every tag of the class with the document's stored value, or nothing when unset.
        /// DataValue holds the typed value and falls back to the configured default when the stored
        /// value equals the type default. For a new document (idDoc 0), no values exist, so every
        /// tag shows its default.
        /// </summary>
        private List<DMSCompanyDocumentMetadata> GetCompanyDocumentMetadataByClassCore(DataDB db, int idClass, int idDoc)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IDDoc", DataType.Int, idDoc));
            parameters.Add(new DataParameter("IdClass", DataType.Int, idClass));

            var metadataList = DataDBFactory.DBCreate().ExecuteRead<List<DMSCompanyDocumentMetadata>>(
                @"
                        SELECT m.*, c.[IDRiga], c.[Descrizione], t.[IDTag] as [IDMetadato], t.[TipoDato], t.[TipoControllo], c.[SorgenteControllo], c.[Obbligatorio], c.[ValoreDefault]     
                        FROM [DMSTag] t 
                            INNER JOIN [DMSClassiTag] c ON t.[IDTag] = c.[IDTag] 
                            LEFT JOIN [DMSDocInfoMetadati] m ON t.[IDTag] = m.[IDMetadato] AND m.[IDDoc] = @IDDoc AND c.[IDRiga] = m.[IDRiga]
                        WHERE c.[IDClasse] = @IdClass 
                        ORDER BY c.[NrRiga] ASC"
                , parameters);

            metadataList.ForEach(a =>
            {
                a.DataValue = this.FromTagValue(a.Value, a.DataType);
                if (object.Equals(a.DataValue, DBHelper.GetDefaultValue(a.DataType)) && a.Default != null)
                {
                    a.DataValue = this.FromTagValue(a.Default, a.DataType);
                }
            });

            return metadataList;
        }

        /// <summary>
        /// Saves a company document in one transaction. Permissions come from the class security
        /// rows of the user's groups. Added needs CanInsert, Deleted needs CanDelete and becomes a
        /// soft delete, and Modified needs CanModify. The method writes the row, sets operation
        /// state, issues an upload ticket for a new file, rewrites metadata and full text, and
        /// commits. The purge of old deleted documents is queued in finally, so it runs even after
        /// a failure.
        /// </summary>
        public ResultEntity SaveCompanyDocument(DMSCompanyDocumentEntity entity)
        {
            if (!UserContextCore.Current.IsModuleActive((Int32)EstroModules.Documentale))
                throw new Exception("Modulo DOCUMENTALE non abilitato.");

            ResultEntity result = new ResultEntity();
            DataDB appDB = DataDBFactory.DBCreate();

            // Read before the switch, which may change State.
            bool allocateAndSetState = entity.State == EntityState.Added;
            List<DMSDocInfo> docList = new List<DMSDocInfo>();
            docList.Add(entity);

            try
            {
                var securityClause = String.Join(",", this.GetUserGroups().Select(a => "'" + a + "'"));
                appDB.Open();
                appDB.BeginTransaction();
                List<DMSClassSecurity> classSecurit = appDB.ExecuteRead<List<DMSClassSecurity>>(
                string.Format("SELECT * FROM [DMSClassiSicurezza] WHERE [IDClasse] = @IdClass AND  [CodGroup] IN ({0})", securityClause)
                , new DataParameter("IdClass", DataType.Int, entity.IDClass));

                entity.CanInsert = classSecurit.FirstOrDefault(a => a.CanInsert) != null;
                entity.CanModify = classSecurit.FirstOrDefault(a => a.CanModify) != null;
                entity.CanOpen = classSecurit.FirstOrDefault(a => a.CanOpen) != null;
                entity.CanDelete = classSecurit.FirstOrDefault(a => a.CanDelete) != null;

                DateTime saveInstant = DateTime.Now;
                switch (entity.State)
                {
                    case EntityState.Added:
                        if (!entity.CanInsert)
                        {
                            throw new Exception("Utente non abilitato all'inserimento");
                        }
                        entity.IDDoc = GetNextCounter("DMSDocInfo");
                        entity.CreatedBy = UserContext.Current.User;
                        entity.CreationTime = saveInstant;
                        entity.DocInfoState = DMSDocInfoState.Valid;
                        break;
                    case EntityState.Modified:
                    case EntityState.Deleted:
                        if (entity.State == EntityState.Deleted)
                        {
                            if (!entity.CanDelete)
                            {
                                throw new Exception("Utente non abilitato alla cancellazione");
                            }
                            // Turned into Modified so that ExecuteUpdate rewrites the row with
                            // DocInfoState Deleted.
                            entity.State = EntityState.Modified;
                            entity.DocInfoState = DMSDocInfoState.Deleted;
                        }
                        else if (!entity.CanModify)
                        {
                            throw new Exception("Utente non abilitato alla modifica");
                        }
                        entity.ModifiedBy = UserContext.Current.User;
                        entity.LastChangeTime = saveInstant;
                        entity.LastMetadataChange = saveInstant;
                        break;
                }
                // Company documents are not tied to a record, so the link is stored as an empty
                // string.
                entity.IDLink = "";
                appDB.ExecuteUpdate(entity, @"SELECT * FROM [DMSDocInfo]");

                if (allocateAndSetState)
                {
                    // A new document stays Uncommitted until its upload is confirmed with
                    // CommitSaveFromCard.
                    this.SetStatoOperazione(appDB, docList, DMSOperationState.Uncommitted);

                    // A ticket and link row are created only when the client names a file to
                    // upload; a document saved without a file gets none.
                    if (!string.IsNullOrEmpty(entity.ClientFilePath))
                    {
                        List<DMSOperationTicket> operations = new List<DMSOperationTicket>();
                        var item = new DMSOperationTicket
                        {
                            IDDoc = entity.IDDoc,
                            IDClass = entity.IDClass,
                            IDFile = this.GetNextCounter("DMSContenutoFile"),
                            IDBound = this.GetNextCounter("DMSDocInfoContenutoFile"),
                            OperationState = DMSOperationState.Uncommitted,
                            ClientFilePath = entity.ClientFilePath
                        };
                        operations.Add(item);

                        entity.FileLink = new DMSDocInfoFileContent
                        {
                            ID = item.IDBound,
                            IDDoc = entity.IDDoc,
                            IDFile = item.IDFile,
                            State = EntityState.Added
                        };
                        appDB.ExecuteUpdate(entity.FileLink, @"SELECT [ID], [IDDoc], [IDFile] FROM [DMSDocInfoContenutoFile]");

                        result.Data.Add("OperationTickets", operations);
                    }
                }
                else if (entity.DocInfoState == DMSDocInfoState.Deleted)
                {
                    //cancellazione allegato web
                    // Imposta lo stato dell'operazione corrente
                    this.SetStatoOperazione(appDB, docList, DMSOperationState.Committed);
                }

                // Legge ed aggiorna i metadati
                if (entity.DocInfoState != DMSDocInfoState.Deleted)
                {
                    // Deleted documents keep their metadata rows; their full-text row is removed
                    // in the next call.
                    this.SaveCompanyDocumentMetadata(appDB, entity);
                }

                // Runs inside the open transaction, so a full-text failure also rolls back the
                // document row.
                this.SaveFullTextSearchWithoutTransaction(appDB, new List<DMSDocInfo>{entity});

                appDB.CommitTransaction();

                if (entity.DocInfoState != DMSDocInfoState.Deleted)
                {
                    result.Data.Add("CreatedBy", entity.CreatedBy);
                    result.Data.Add("CreationTime", entity.CreationTime);
                    result.Data.Add("ModifiedBy", entity.ModifiedBy);
                    result.Data.Add("LastChangeTime", entity.LastChangeTime);
                    result.Data.Add("IDDoc", entity.IDDoc);
                    result.Data.Add("IClientFilePathDDoc", entity.ClientFilePath);
                }
                return result;
            }
            catch (Exception)
            {
                if (appDB.IsTranctionActive)
                {
                    appDB.RollbackTransaction();
                }

                throw;
            }
            finally
            {
                if (appDB.IsConnectionOpened)
                {
                    appDB.Close();
                }

                //Avvia Scarto file gia cancellati
                RemoveDeletedDocumentAsync();
            }
        }

        /// <summary>
        /// Salva lo stato dei metadati del documento aziendale indicato
        /// </summary>
        /// <param name="appDB">Connessione attiva al database</param>
        /// <param name="entity">Documento</param>
        private void SaveCompanyDocumentMetadata(DataDB appDB, DMSCompanyDocumentEntity entity)
        {
            // Elimina i vecchi metadati associati
            var pIdDoc = new DataParameter("IdDoc", DataType.Int, entity.IDDoc);
            // Reads the current rows, deletes them all, then sends the rows back through
            // ExecuteUpdate. Rows the entity still holds are sent as Added with their old ID and
            // the new value. Rows the entity dropped are sent as Deleted. New rows get a fresh
            // counter.
            List<DMSDocInfoMetadata> currentMetadata = appDB.ExecuteRead<List<DMSDocInfoMetadata>>(@"SELECT * FROM [DMSDocInfoMetadati] WHERE [IdDoc] = @IdDoc", pIdDoc);
            appDB.ExecuteCommand(@"DELETE FROM [DMSDocInfoMetadati] WHERE [IdDoc] = @IdDoc", pIdDoc);

            // Cancella i rami senza valori
            entity.MetadataList.RemoveAll(a => object.Equals(a.DataValue, DBHelper.GetDefaultValue(a.DataType)));

            // Aggiunge i nuovi metadati
            List<DMSDocInfoMetadata> metadataValues = new List<DMSDocInfoMetadata>();
            // Joined on ID: an existing row that the entity still holds is reinserted under the
            // same ID with the entity's converted value.
            metadataValues.AddRange(currentMetadata.Join(entity.MetadataList,
                a => a.ID, b => b.ID,
                (c, d) =>
                {
                    c.IDDoc = entity.IDDoc;
                    c.State = EntityState.Added;
                    c.Value = this.ToTagValue(d.DataValue);
                    return c;
                }));
            metadataValues.AddRange(currentMetadata.Where(a => entity.MetadataList.FirstOrDefault(b => b.ID == a.ID) == null).Select(a =>
                 {
                     a.IDDoc = entity.IDDoc;
                     a.State = EntityState.Deleted;
                     return a;
                 }));
            metadataValues.AddRange(entity.MetadataList.Where(a => currentMetadata.FirstOrDefault(b => b.ID == a.ID) == null).Select(a =>
            {
                a.ID = GetNextCounter("DMSDocInfoMetadati");
                a.IDDoc = entity.IDDoc;
                a.State = EntityState.Added;
                a.Value = this.ToTagValue(a.DataValue);
                return a;
            }));

            appDB.ExecuteUpdate(metadataValues, @"SELECT * FROM [DMSDocInfoMetadati]");
        }

        #endregion Company Document Management

        #region CRM / Fatturazione Elettronica / SISTEMA / HelpDesk integration

        /// <summary>
        /// Soft-deletes every document with Stato 0 of the item's class linked to pk, stamping user
        /// and time. It runs on the DataDB passed by the caller and does nothing when the current
        /// DBSource is AppConfig or the item has no class.
        /// </summary>
        public void RemoveAttachment(DataDB db, string itemName, object pk)
        {
            if (UserContext.Current.DatabaseInfo.DBSource == "AppConfig")
            {
                return;
            }

            int? idClass = db.ExecuteScalar<int?>(@"SELECT [IdClasse] FROM [DMSItemClasse] WHERE [ItemName] = @Item", new DataParameter("Item", DataType.String, itemName));
            if (idClass.HasValue)
            {
                var parameters = new DataParameters();
                parameters.Add(new DataParameter("Stato", DataType.Int, DMSDocInfoState.Deleted));
                parameters.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));
                parameters.Add(new DataParameter("Classe", DataType.Int, idClass.Value));
                // IDLink is compared as text, so the key is converted to a string whatever its
                // type.
                parameters.Add(new DataParameter("Id", DataType.String, Convert.ToString(pk)));
                parameters.Add(new DataParameter("Data", DataType.Date, DateTime.Now));

                db.ExecuteCommand(@"UPDATE [DMSDocInfo] SET 
                [Stato] = @Stato
                , [UtenteOperazione] = @Utente
                , [DataOperazione] = @Data 
                , [UltimaModifica] = @Data 
                , [Utente] = @Utente 
                WHERE [IDClasse] = @Classe AND [IDLink] = @Id 
                AND [Stato] = 0 ", parameters);
            }
        }

        /// <summary>
        /// Creates the data layer by its type name through TypeHelper and calls its
        /// CheckFileOnPortal method with IdDoc through reflection. The result is returned as text,
        /// and a null result gives an empty string.
        /// </summary>
        public string ResetConservationState(int IdDoc)
        {
            var engine = (DataLayerBase)TypeHelper.CreateNonPublic("Pellarex.Servizi.ConservazioneSostitutivaDataLayer, ConservazioneSostitutivaDataLayer", "ConservazioneSostitutivaDataLayer");
            return Convert.ToString(this.InvokeMethod(engine, "CheckFileOnPortal", new object[] { IdDoc }));
        }
        private object InvokeMethod(DataLayerBase engine, string methodName, object[] parameters = null)
        {
            List<Type> typeList = new List<Type>();
            
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    typeList.Add(parameter.GetType());
                }
            }
            // Looks up a public instance method by name only. An overloaded name makes GetMethod
            // throw, and a missing name makes Invoke fail on null.
            return engine.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Invoke(engine, parameters);
        }
        #endregion

        #region Constant Queries

        /// <summary>
        /// DDL for the content table: IDFile primary key, varbinary(max) content, Versione
        /// defaulting to 0, StatoOperazione defaulting to 0, and operation user and date. The three
        /// statements are separated by newlines.
        /// </summary>
        public static string CREATE_DMSCONTENUTOFILE =
           @"CREATE TABLE [dbo].[DMSContenutoFile] (
   [IDFile]              INT      NOT NULL,
   [ContenutoFile]       VARBINARY(MAX) NOT NULL,
   [Versione]            INT       NOT NULL,

   [StatoOperazione]			SMALLINT	 NOT NULL,
   [UtenteOperazione]			VARCHAR(30)  NULL,
   [DataOperazione]				DATETIME	 NULL,

   CONSTRAINT [PK_DMSContenutoFile] PRIMARY KEY CLUSTERED ([IDFile] ASC)
);
" + Environment.NewLine +
                  @"ALTER TABLE [dbo].[DMSContenutoFile] ADD CONSTRAINT [DF_DMSContenutoFile_Versione]  DEFAULT (0) FOR [Versione];" + Environment.NewLine +
                  @"ALTER TABLE [dbo].[DMSContenutoFile] ADD  CONSTRAINT [DF_DMSContenutoFile_StatoOperazione]  DEFAULT ((0)) FOR [StatoOperazione];";

        #endregion
    }
}
