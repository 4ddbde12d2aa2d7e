/*
 * Exercises DataDB's private command-building steps through reflection, on SqlClient commands that
 * are never given a connection. The steps tested are SQL normalisation, conversion of each
 * DataParameter to a DbParameter, and the ODBC marker and connection-string rewrite.
 * SQLCommandBuilder is also covered, generating UPDATE, INSERT and DELETE for JobEntity from a
 * DataTable schema and the property mapper that DataDB supplies. Temp-table qualification and the
 * missing-key refusal close the file.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using Pellarex.Agent.Schedule;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Data;
using Xunit;

namespace Pellarex.Tests.Core
{
    /// <summary>DataDB's command building as its Execute* methods join it, on SqlClient objects that are never opened.</summary>
    public class DataDBTests
    {
        /// <summary>
        /// Provider factory used only to create command and parameter objects; no connection is
        /// opened from it.
        /// </summary>
        private static readonly DbProviderFactory SqlClient = DbProviderFactories.GetFactory("System.Data.SqlClient");

        /// <summary>
        /// Invokes a private instance method of DataDB by name. It rethrows the inner exception so
        /// tests can assert on the real exception, not on TargetInvocationException.
        /// </summary>
        private static object Call(object target, string method, params object[] args)
        {
            try
            {
                return typeof(DataDB).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>What ExecuteCommand does before it runs: normalise the SQL, then turn each DataParameter into a DbParameter.</summary>
        private static DbCommand Prepare(DataDBType type, string sql, DataParameters parameters)
        {
            // This DataDB exists only so its private methods can be called; its connection string
            // is never opened.
            var db = new DataDB(type, "System.Data.SqlClient", "Server=127.0.0.1;Database=Pellarex");
            DbCommand cmd = SqlClient.CreateCommand();
            cmd.CommandText = (string)Call(db, "NormalizeSqlParam", sql, parameters);
            foreach (DataParameter parameter in parameters)
            {
                // The command is passed in so GetDbParameter can build the provider parameter from
                // it.
                cmd.Parameters.Add((DbParameter)Call(db, "GetDbParameter", cmd, parameter));
            }
            return cmd;
        }

        [Fact]
        public void The_job_update_statement_gets_typed_parameters_with_nulls_sent_as_DBNull()
        {
            const string sql = "UPDATE SCHJOBS SET JobState = @JobState, NextExecution=@NextExecution, LastError=@LastError, Pid = @Pid WHERE Id = @Id";
            var job = new JobEntity { Id = 7, JobState = JobState.Running, NextExecution = DBHelper.NullDateValue, Pid = 4242 };
            // NextExecution holds DBHelper.NullDateValue and LastError is null, and both are
            // expected as DBNull.Value. The last entry is named with an @ prefix, yet its
            // ParameterName is asserted as Pid, so the prefix is stripped.
            var parameters = new DataParameters { { new DataParameter("Id", DataType.Int, job.Id) },
                                                  { new DataParameter("JobState", DataType.Int, (int)job.JobState) },
                                                  { new DataParameter("NextExecution", DataType.Date, job.NextExecution) },
                                                  { new DataParameter("LastError", DataType.String, job.LastError) },
                                                  { new DataParameter("@Pid", DataType.String, job.Pid) } };

            DbCommand cmd = Prepare(DataDBType.SqlServer, sql, parameters);

            // SQL Server keeps its @name markers, so the text comes back unchanged.
            Assert.Equal(sql, cmd.CommandText);
            Assert.Equal(new[] { "Id", "JobState", "NextExecution", "LastError", "Pid" }, cmd.Parameters.Cast<DbParameter>().Select(p => p.ParameterName).ToArray());
            Assert.Equal(DbType.Int32, cmd.Parameters["Id"].DbType);
            Assert.Equal(7, cmd.Parameters["Id"].Value);
            // JobState.Running is passed as its int cast, which is 2 here.
            Assert.Equal(2, cmd.Parameters["JobState"].Value);
            Assert.Equal(DBNull.Value, cmd.Parameters["NextExecution"].Value);
            Assert.Equal(DBNull.Value, cmd.Parameters["LastError"].Value);
            // The Pid parameter is declared String but holds 4242, and it is expected to get Size
            // 4, matching the four characters of that value.
            Assert.Equal(4, cmd.Parameters["Pid"].Size);
            Assert.True(cmd.Parameters.Cast<DbParameter>().All(p => p.Direction == ParameterDirection.Input));
        }

        [Fact]
        public void Parameter_rules_like_prefix_output_buffer_decimal_scale_and_uninitialised_name()
        {
            // An Output parameter with no value; it comes out with Direction Output and a Size of
            // 1024.
            var output = new DataParameter("Msg", DataType.String, null, StoredProcedureDirection.Output);
            // For the Like operator, Ros gets a trailing % and becomes Ros%, while %ma, which
            // already has a wildcard, is left as it is.
            var parameters = new DataParameters { { new DataParameter("Nome", "Nome", "Clienti", DataType.String, Operator.Like, "Ros") },
                                                  { new DataParameter("Citta", "Citta", "Clienti", DataType.String, Operator.Like, "%ma") },
                                                  { new DataParameter("Importo", DataType.Decimal, 12.5m) },
                                                  { output } };

            DbCommand cmd = Prepare(DataDBType.SqlServer, "EXEC Test", parameters);

            Assert.Equal("Ros%", cmd.Parameters["Nome"].Value);
            Assert.Equal("%ma", cmd.Parameters["Citta"].Value);
            // The decimal 12.5 is given precision 19 and scale 8, fixed values rather than the
            // digits of the value.
            Assert.Equal(19, cmd.Parameters["Importo"].Precision);
            Assert.Equal(8, cmd.Parameters["Importo"].Scale);
            Assert.Equal(ParameterDirection.Output, cmd.Parameters["Msg"].Direction);
            Assert.Equal(1024, cmd.Parameters["Msg"].Size);

            // The collection holds the same output instance, so clearing its Name afterwards
            // affects Prepare, which then fails with a message mentioning SetValues.
            var unnamed = new DataParameters(output);
            output.Name = null;
            Assert.Contains("SetValues", Assert.ThrowsAny<Exception>(() => Prepare(DataDBType.SqlServer, "EXEC Test", unnamed)).Message);
        }

        [Fact]
        public void Odbc_gets_positional_markers_and_the_connection_string_loses_its_command_timeout()
        {
            var parameters = new DataParameters { { new DataParameter("@Descr", DataType.String, "x") }, { new DataParameter("@Id", DataType.Int, 1) } };
            var db = new DataDB(DataDBType.Odbc, "System.Data.Odbc", "Driver={SQL Server};CommandTimeout=90;Server=127.0.0.1");

            // Each @name marker becomes a positional ? for ODBC.
            Assert.Equal("UPDATE T SET Descr=? WHERE Id=?", Call(db, "NormalizeSqlParam", "UPDATE T SET Descr=@Descr WHERE Id=@Id", parameters));
            // CommandTimeout=90 is removed from the connection string, which is rebuilt with a
            // trailing semicolon, and the value 90 moves to the CommandTimeout property.
            Assert.Equal("Driver={SQL Server};Server=127.0.0.1;", db.ConnectionString);
            Assert.Equal(90, db.CommandTimeout);
        }

        /// <summary>
        /// Builds a schema with Id as auto-increment, and as primary key only when withKey is set.
        /// The mapper comes from DataDB's private GetPropertyMapper for JobEntity.
        /// </summary>
        private static SQLCommandBuilder JobsBuilder(string tableName, bool withKey)
        {
            var schema = new DataTable(tableName);
            DataColumn id = schema.Columns.Add("Id", typeof(int));
            id.AutoIncrement = true;
            schema.Columns.Add("Description", typeof(string));
            schema.Columns.Add("Freq", typeof(int));
            schema.Columns.Add("NextExecution", typeof(DateTime));
            schema.Columns.Add("LastError", typeof(string));
            schema.Columns.Add("PID", typeof(int));
            if (withKey)
                schema.PrimaryKey = new[] { id };
            var db = new DataDB(DataDBType.SqlServer, "System.Data.SqlClient", "Server=127.0.0.1");
            var mapper = (PropertyMapper)Call(db, "GetPropertyMapper", typeof(JobEntity));
            return new SQLCommandBuilder(typeof(JobEntity), schema, mapper, null, DataDBType.SqlServer);
        }

        [Fact]
        public void An_entity_list_update_builds_update_insert_and_delete_from_the_schema_and_the_Column_attributes()
        {
            SQLCommandBuilder builder = JobsBuilder("SCHJOBS", true);
            var job = new JobEntity { Id = 7, Description = "Backup", Freq = JobFrequency.OneHour, NextExecution = DBHelper.NullDateValue, Pid = 42 };
            DbCommand update = SqlClient.CreateCommand(), insert = SqlClient.CreateCommand(), delete = SqlClient.CreateCommand();
            builder.InitUpdateCommand(update);
            builder.InitInsertCommand(insert);
            builder.InitDeleteCommand(delete);
            // Only update and delete receive values; insert is checked on its text alone.
            builder.SetParametersValue(update, job);
            builder.SetParametersValue(delete, job);

            // Id, the auto-increment key, is left out of SET and of the INSERT columns and appears
            // only in WHERE, as @p6 in the update and @p1 in the delete.
            Assert.Equal("UPDATE SCHJOBS SET [Description] = @p1, [Freq] = @p2, [NextExecution] = @p3, [LastError] = @p4, [PID] = @p5 WHERE [Id] = @p6", update.CommandText);
            Assert.Equal("INSERT INTO SCHJOBS ([Description], [Freq], [NextExecution], [LastError], [PID]) VALUES (@p1, @p2, @p3, @p4, @p5)", insert.CommandText);
            Assert.Equal("DELETE FROM SCHJOBS WHERE [Id] = @p1", delete.CommandText);
            // Values follow parameter order. Freq OneHour reads 101 as an int, the null date and
            // the null LastError become DBNull, and the key 7 comes last.
            Assert.Equal(new object[] { "Backup", 101, DBNull.Value, DBNull.Value, 42, 7 },
                update.Parameters.Cast<DbParameter>().Select(p => p.Value is System.Enum ? Convert.ToInt32(p.Value) : p.Value).ToArray());
            // SourceColumn keeps the schema's column names, so the entity's Pid maps to the column
            // PID.
            Assert.Equal(new[] { "Description", "Freq", "NextExecution", "LastError", "PID", "Id" }, update.Parameters.Cast<DbParameter>().Select(p => p.SourceColumn).ToArray());
            Assert.Equal(7, delete.Parameters["@p1"].Value);
        }

        [Fact]
        public void Temp_tables_are_qualified_into_tempdb_and_an_update_without_a_key_is_refused()
        {
            // The name is _0, a 32-digit hex Guid, then abcd. The builder qualifies this name, and
            // the same name with _log, into [tempdb].[dbo].
            string temp = "_0" + Guid.NewGuid().ToString("N") + "abcd";
            Assert.Equal("DELETE FROM [tempdb].[dbo].[" + temp + "] WHERE [Id] = @p1", JobsBuilder(temp, true).SqlDelete);
            Assert.StartsWith("DELETE FROM [tempdb].[dbo].[" + temp + "_log]", JobsBuilder(temp + "_log", true).SqlDelete);

            // The builder is created without a key without error; the refusal comes only when
            // SqlUpdate is read.
            Assert.Contains("Manca la chiave primaria", Assert.ThrowsAny<Exception>(() => JobsBuilder("SCHJOBS", false).SqlUpdate).Message);
        }
    }
}
