/*
 * Lets the user view and change the whole set of feature rows stored in SysFunzionalita as one
 * card. Read copies the table into two temporary tables, one with each distinct area and one with
 * every feature row, and links them as a master/detail pair on the area code. Update later
 * rebuilds SysFunzionalita from the detail temporary table. Any edits the user makes must
 * therefore be in that temporary table before Update runs.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Servizi
{
    public class AttivazioneFunzionalitaEngine : ActiveCardEngineBase
    {

        #region Constructors
        protected AttivazioneFunzionalitaEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        protected AttivazioneFunzionalitaEntity Entity
        {
            get { return (AttivazioneFunzionalitaEntity)this.mBusinessEntity; }
        }
        #endregion

        #region Override action methods
        /// <summary>
        /// Builds two SELECT ... INTO statements whose target table is the base class placeholder,
        /// so CreateTempTable1N can choose the real temporary table names. The first statement
        /// keeps one row per area through DISTINCT. The second statement copies every feature row
        /// with its own area columns, so each detail row can be matched to its area.
        /// </summary>
        protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            //crea tabelle temporanee con dati
            StringBuilder areaSelect = new StringBuilder();
            StringBuilder dettaglioSelect = new StringBuilder();

            areaSelect.Append("SELECT DISTINCT CodArea, DescrizioneArea ");
            areaSelect.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
            areaSelect.Append("FROM SysFunzionalita ");


            dettaglioSelect.Append("SELECT CodFunzionalita, CodModulo, CodArea, Descrizione, DescrizioneArea, Attiva, Posizione ");
            dettaglioSelect.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
            dettaglioSelect.Append("FROM SysFunzionalita ");

            // The PropertyRelation joins master and detail on CodiceArea, which gives the 1-to-N
            // grouping of features under their area. The result is stored on the entity so that
            // Update can later reach the detail table through Funzionalita.Slave.
            Entity.Funzionalita = base.CreateTempTable1N<RigaFunzionalitaAree, RigaFunzionalita>( "Funzionalita",
                                                                                                   areaSelect.ToString(),
                                                                                                   dettaglioSelect.ToString(),
                                                                                                   new PropertyRelation("CodiceArea", "CodiceArea", DataType.String));
            
            return this.Entity;
        }

        /// <summary>
        /// Replaces the whole table rather than applying row-by-row changes: every row is deleted,
        /// then every row in the detail temporary table is inserted back.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);

            StringBuilder sb = new StringBuilder();

            //salva le modifiche
            sb.Append("DELETE SysFunzionalita");
            // The delete has to run before the insert. Otherwise the rows read at load time would
            // stay alongside the copies and every feature would appear twice.
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            sb.Append("INSERT INTO SysFunzionalita (CodFunzionalita, CodModulo, CodArea, Descrizione, DescrizioneArea, Attiva, Posizione)");
            // The slave table name is only available after Read has created the temporary tables,
            // so Update depends on a prior Read of the same entity.
            sb.AppendFormat("SELECT CodFunzionalita, CodModulo, CodArea, Descrizione, DescrizioneArea, Attiva, Posizione FROM {0}", this.Entity.Funzionalita.Slave.TableName);
            db.ExecuteCommand(sb.ToString());
        }
        #endregion

    }

}
