/*
 * A report engine for the register of declarations of intent, for either customers or suppliers.
 * Read loads the report entity through the base class and forces its year to the application
 * date's year. GetHeaderSelection and EndPrintAction both read the entity that Read stores in
 * mEntity. GetHeaderSelection adds the register type, year and any registration-date bounds to the
 * header lines. After printing, EndPrintAction runs an SQL update on STDDichiarazioniIntento if a
 * final print was requested. The update marks as definitive the rows for the same year, register
 * type and date bounds.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Text;


namespace Pellarex.Servizi
{
    public class RegistroDichiarazioniIntentoEngine : InvioMailBaseReportEngine
    {
        
         
        #region costruttore

        /// <summary>
        /// Protected, so only a derived engine can create it; itemName is passed unchanged to the
        /// base engine.
        /// </summary>
        protected RegistroDichiarazioniIntentoEngine(string itemName)
            : base(itemName)
        {

        }

        #endregion

        #region proprieta

        protected RegistroDichiarazioniIntentoEntity Entity
        {
            // The as cast yields null when mEntity is some other report entity type, so any member
            // access through Entity would then throw NullReferenceException.
            get { return this.mEntity as RegistroDichiarazioniIntentoEntity; }
        }

        #endregion

        #region funzioni overridabili

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The year from the loaded parameters is overwritten by the application date's year
            // every time the entity is read.
            this.mEntity = base.Read(param);
            //resetto anno
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            return this.Entity;
        }
           

        protected override List<TextItem> GetHeaderSelection()
        {
            FormatInfo format = CurrentUserContext.Data(UserContext.Current);
         

            List<TextItem> values = base.GetHeaderSelection();
                // Any TipoAnagrafica other than Cliente is labelled "Fornitori".
                values.Add(new TextItem("Registro {0} ", -1, Entity.TipoAnagrafica == TipoAnagrafica.Cliente ? "Clienti":"Fornitori"));
                values.Add(new TextItem("Anno {0} ", -1,  Entity.Anno.ToString()));
                // Both bounds give one range line, a single bound gives a one-sided line, and no
                // bounds add no date line.
                if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && !DBHelper.IsNullDate(Entity.DataRegistrazioneA))
                {
                    values.Add(new TextItem("Dalla Data Registrazione {0} alla Data Registrazione {1} ", -1, Entity.DataRegistrazioneDa.ToString(format), Entity.DataRegistrazioneA.ToString(format)));
                }
                else if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
                    values.Add(new TextItem("Dalla Data Registrazione {0} ", -1, Entity.DataRegistrazioneDa.ToString(format)));
                else if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
                    values.Add(new TextItem("Alla Data Registrazione {0} ", -1, Entity.DataRegistrazioneA.ToString(format)));

            return values;
        }

        protected override void EndPrintAction()
        {
            // The base end-of-print work runs before the update, whether or not the print is
            // final.
            base.EndPrintAction();
            //aggiorno flag definitiva se si è fatta la stampa definitiva
            if (Entity.StampaDefinitiva)
            {
                DataDB dataDB = DataDBFactory.DBCreate();
                StringBuilder sql = new StringBuilder();


                // UPDATE with an alias and a FROM clause is SQL Server syntax.
                sql.Append("UPDATE D ");
                sql.Append("SET D.Definitiva = 1 ");
                sql.AppendFormat("FROM {0} D ", "STDDichiarazioniIntento");
                // Year and register type always filter the update; the date conditions below are
                // appended only when the matching bound is set.
                sql.AppendFormat("WHERE Anno = @Anno AND TipoAnagrafica = @TipoAnagrafica ");


                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@Anno", "Anno", "STDDichiarazioniIntento",
                      DataType.Int, Operator.Equal, Entity.Anno));
                parameters.Add(new DataParameter("@TipoAnagrafica", "TipoAnagrafica", "STDDichiarazioniIntento",
                     DataType.Int, Operator.Equal, Entity.TipoAnagrafica));

                //verifico se inserite date
                if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && !DBHelper.IsNullDate(Entity.DataRegistrazioneA))
                {
                    parameters.Add(new DataParameter("@DataDichiarazioneDa", "DataDichiarazione", "STDDichiarazioniIntento",
                       DataType.Date, Operator.GreatEqual, Entity.DataRegistrazioneDa));
                    parameters.Add(new DataParameter("@DataDichiarazioneA", "DataDichiarazione", "STDDichiarazioniIntento",
                       DataType.Date, Operator.LessEqual, Entity.DataRegistrazioneA));
                    // BETWEEN includes both ends, matching the GreatEqual and LessEqual
                    // parameters. With no bounds set, every row for that year and register type is
                    // marked.
                    sql.AppendFormat("AND DataDichiarazione BETWEEN @DataDichiarazioneDa AND @DataDichiarazioneA ");
                }
                else if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
                {
                    parameters.Add(new DataParameter("@DataDichiarazioneDa", "DataDichiarazione", "STDDichiarazioniIntento",
                       DataType.Date, Operator.GreatEqual, Entity.DataRegistrazioneDa));
                    sql.AppendFormat("AND DataDichiarazione >= @DataDichiarazioneDa ");
                }
                else if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
                {
                    parameters.Add(new DataParameter("@DataDichiarazioneA", "DataDichiarazione", "STDDichiarazioniIntento",
                       DataType.Date, Operator.LessEqual, Entity.DataRegistrazioneA));
                    sql.AppendFormat("AND DataDichiarazione <= @DataDichiarazioneA ");
                }
                // The connection is opened only after the command text and parameters are
                // complete.
                dataDB.Open();
                try
                {
                    dataDB.ExecuteCommand(sql.ToString(), parameters);
                }
                catch
                {
                    // The exception is rethrown unchanged, so a failed update still reaches the
                    // caller after the connection closes.
                    throw;
                }
                finally
                {
                    // Close runs in finally, so the connection is released on both success and
                    // failure.
                    dataDB.Close();
                }
            }
        }
      

        #endregion

    }
}
