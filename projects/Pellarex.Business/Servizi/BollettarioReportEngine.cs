/*
 * Sets up the bollettari report. Read defaults the year range to the application year and the type
 * to Tutti. GetRecordSelections turns the year, bollettario and type choices into filters on
 * STDBollettari. GetHeaderSelection echoes those choices as header lines. Every override reaches
 * the entity through Entity, which casts mEntity, and entity validation is switched off.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class BollettarioReportEngine : InvioMailBaseReportEngine
    {

        #region Contructor

        /// <summary>
        /// Inizializza la classe <see cref="BollettarioReportEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected BollettarioReportEngine(string itemName) : base(itemName) { }

        #endregion

        #region Property

        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected BollettarioReportEntity Entity { get { return (BollettarioReportEntity)mEntity; } }

        #endregion

        #region method override

        /// <summary>
        /// The body is empty and does not call base.CheckEntity, so no base validation runs and
        /// messageList is left as it came in.
        /// </summary>
        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {
            //check non necessario
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The result of base.Read is not kept. The defaults below are written through Entity,
            // so they rely on base.Read having stored the entity in mEntity.
            base.Read(param);
            Entity.AnnoDa = UserContext.Current.DataApplicazione.Year;
            Entity.AnnoA = UserContext.Current.DataApplicazione.Year;
            Entity.TipoBollettario = TipoBollettario.Tutti;

            return Entity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters pars = base.GetRecordSelections();
            // The year filter and the bollettario filter are each added only when CodiciDaA
            // returns a non-empty list.
            List<int> Anni = UtilityGestionale.CodiciDaA(Entity.AnnoDa, Entity.AnnoA, false);
            if (Anni.Count > 0) pars.Add(new DataParameter("Anno", "Anno", "STDBollettari", DataType.Int, Operator.Between, Anni));
            List<int> Bollettari = UtilityGestionale.CodiciDaA(Entity.BollettarioDa, Entity.BollettarioA, false);
            if (Bollettari.Count > 0) pars.Add(new DataParameter("IdBollettario", "IdBollettario", "STDBollettari", DataType.Int, Operator.Between, Bollettari));

            // Tutti adds no filter. Acquisti filters on Vendite = 0, and any other type filters on
            // Vendite = 1.
            if (Entity.TipoBollettario != TipoBollettario.Tutti)
            {
                if (Entity.TipoBollettario == TipoBollettario.Acquisti)
                {
                    pars.Add(new DataParameter("Vendite", "Vendite", "STDBollettari", DataType.Int, Operator.Equal, 0));
                }
                else
                {
                    pars.Add(new DataParameter("Vendite", "Vendite", "STDBollettari", DataType.Int, Operator.Equal, 1));
                }
            }
            return pars;

        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Starts from an empty list instead of base.GetHeaderSelection, so only the lines
            // built here appear. With AnnoDa 3 and AnnoA 0 the single year line reads "Anno dal:
            // 3". With both at 0 no year line is added.
            List<TextItem> lstTextBreakRecord = new List<TextItem>();

            if (Entity.AnnoDa != 0 && Entity.AnnoA != 0)
                lstTextBreakRecord.Add(new TextItem("Anno dal: {0} al: {1}", -1, Entity.AnnoDa.ToString(), Entity.AnnoA.ToString()));
            else if (Entity.AnnoDa != 0 && Entity.AnnoA == 0)
                lstTextBreakRecord.Add(new TextItem("Anno dal: {0}", -1, Entity.AnnoDa.ToString()));
            else if (Entity.AnnoDa == 0 && Entity.AnnoA != 0)
                lstTextBreakRecord.Add(new TextItem("Anno al: {0}", -1, Entity.AnnoA.ToString()));
       
            if (Entity.BollettarioDa != 0 && Entity.BollettarioA != 0)
                lstTextBreakRecord.Add(new TextItem("Bollettario dal: {0} al: {1}", -1, Entity.BollettarioDa.ToString(), Entity.BollettarioA.ToString()));
            else if (Entity.BollettarioDa != 0 && Entity.BollettarioA == 0)
                lstTextBreakRecord.Add(new TextItem("Bollettario dal: {0}", -1, Entity.BollettarioDa.ToString()));
            else if (Entity.BollettarioDa == 0 && Entity.BollettarioA != 0)
                lstTextBreakRecord.Add(new TextItem("Bollettario al: {0}", -1, Entity.BollettarioA.ToString()));

            // A type line is always appended: the Acquisti text for Acquisti, and the Vendite text
            // for any other value.
            if (Entity.TipoBollettario == TipoBollettario.Acquisti)
                lstTextBreakRecord.Add(new TextItem("Tipo Bollettario: Acquisti", -1));
            else
                lstTextBreakRecord.Add(new TextItem("Tipo Bollettario: Vendite", -1));

            return lstTextBreakRecord;
        }
        #endregion
    }
}
