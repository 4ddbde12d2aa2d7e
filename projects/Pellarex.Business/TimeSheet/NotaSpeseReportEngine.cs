/*
 * Builds the expense-note report by collecting matching expense-note ids into the temporary table
 * _RPTTMPIdNoteSpese. Read loads the entity and attaches the company timesheet parameters.
 * GetLocations adds the staff-range values to the shared parameter list and registers a location
 * whose FillReportTable callback builds and runs an INSERT … SELECT. That callback reads the
 * entity and the same parameters object only when the base engine invokes it. GetFormulas passes
 * the logo path to the report.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Pellarex.TimeSheet
{
    public class NotaSpeseReportEngine : ReportEngineBase
    {
        protected NotaSpeseReportEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// This is a direct cast, so an entity of another type throws InvalidCastException here
        /// rather than giving null.
        /// </summary>
        public NotaSpeseReportEntity Entity => (NotaSpeseReportEntity)mEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // base.Read runs first and its return value is ignored; the entity is then read back
            // through Entity and returned.
            base.Read(param);
            Entity.SetParametriAziendaTimeSheet(AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor));
            return Entity;
        }

        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {
            base.CheckEntity(entity, messageList);
        }


        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> list = base.GetLocations(parameters);

            // The length of the DalPersonale field, taken from its attribute, is passed to
            // CodiciDaA along with the true flag, and the result is read as a lower and upper
            // bound.
            List<string> codici = UtilityGestionale.CodiciDaA(Entity.DalPersonale, Entity.AlPersonale, EntityHelper.GetStringLenFromAttribute(Entity, nameof(Entity.DalPersonale)), true);
            if (codici.Count > 0)
            {
                // The bounds go into the same parameters object that ExecuteCommand later
                // receives. @DalPersonale and @AlPersonale therefore exist only when codici is
                // non-empty, while the SQL references them whenever the entity field is filled.
                parameters.Add(new DataParameter("@DalPersonale", DataType.String, codici[0]));
                parameters.Add(new DataParameter("@AlPersonale", DataType.String, codici[1]));
            }


            list.Add(new Location()
            {
                ReportTable = "_RPTTMPIdNoteSpese",
                FillReportTable = () =>
                {
                    StringBuilder sb = new StringBuilder();

                    sb.Append($"INSERT INTO _RPTTMPIdNoteSpese (IdNotaSpese, IdParametri, UserName, ItemName ) ");
                    sb.Append($"Select T.IdNotaSpese, 1,@UserName, @ItemName  ");
                    sb.Append($"from TSHNotaSpeseTeste T ");
                    sb.Append($"INNER JOIN TSHNotaSpeseRighe R ");
                    sb.Append($"ON R.IdnotaSpese = T.IdNotaSpese ");
                    // The user tables are LEFT JOINed on the current login. If the login has no
                    // TSHUtentiTesta row, UT.UtenteLogin is null and every note passes. Otherwise
                    // a note passes only if its CodOperaio equals a Valore in one of that user's
                    // TSHUtentiRighe rows.
                    sb.Append($"LEFT JOIN TSHUtentiTesta UT ON UT.UtenteLogin = @UserName ");
                    sb.Append($"LEFT JOIN TSHUtentiRighe  UR    ON UT.IdUtente = UR.IdUtente ");
                    sb.Append($"WHERE (UT.UtenteLogin IS NULL OR(UT.UtenteLogin IS NOT NULL AND T.CodOperaio = UR.Valore))");                    

                    // Each optional clause is appended only when the matching entity field is set,
                    // and the clause itself also lets a null or empty parameter through.
                    if (!DBHelper.IsNullDate(Entity.Dal))
                        sb.Append($"AND (@Dal IS NULL OR T.DataInizio >= @Dal) ");
                    if (!DBHelper.IsNullDate(Entity.Al))
                        sb.Append($"AND (@Al IS NULL OR T.DataFine <= @Al) ");                    

                    if (!string.IsNullOrEmpty(Entity.DalPersonale))
                        sb.Append($"AND (LEN(ISNULL(@DalPersonale,'')) = 0 OR T.CodOperaio >= @DalPersonale) ");

                    if (!string.IsNullOrEmpty(Entity.AlPersonale))
                        sb.Append($"AND (LEN(ISNULL(@AlPersonale,'')) = 0 OR T.CodOperaio <= @AlPersonale) ");

                    if (!string.IsNullOrEmpty(Entity.DaNumeroDocumento))
                        sb.Append($"AND (LEN(ISNULL(@DaNumeroDocumento,'')) = 0 OR T.NumeroDocumento >= @DaNumeroDocumento) ");

                    if (!string.IsNullOrEmpty(Entity.ANumeroDocumento))
                        sb.Append($"AND (LEN(ISNULL(@ANumeroDocumento,'')) = 0 OR T.NumeroDocumento <= @ANumeroDocumento) ");

                    if (!string.IsNullOrEmpty(Entity.Commessa))
                        sb.Append($"AND (@Commessa is null OR R.CodCommessa = @Commessa) ");

                    if (!string.IsNullOrEmpty(Entity.SottoCommessa))
                        sb.Append($"AND (@SottoCommessa is null OR R.CodSottoCommessa = @SottoCommessa) ");

                    // The joins yield one row per expense line and per matching user row, so
                    // grouping leaves one row per IdNotaSpese.
                    sb.Append("GROUP BY T.IdNotaSpese");

                    DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), parameters);
                }
            });
            return list;
        }

        protected override DataParameters GetFormulas()
        {
            var formulas = base.GetFormulas();
            // Path.Combine with a single argument returns that path as it is.
            formulas.Add(new DataParameter("PercorsoLogo", DataType.String, Path.Combine(ServerSettings.LogoPath)));

            return formulas;
        }
    }
}
