/*
 * Extends the bill-of-materials engine with the handling of phase rows and their links. When a
 * bill is read from another one, its phases are renumbered and the links are remapped to them.
 * When a revision is read, phases from earlier revisions are merged into the current list in
 * sequence order. Before saving, changed phases are validated and ghost children are checked for
 * phases of their own. When phases are updated, the modified ones move to the current revision.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Adds phase and link logic on top of the base engine's read, check and update steps, working
    /// on the entity held by the base class.
    /// </summary>
    public class GestioneDistintaBaseEngine : GestioneDistintaBaseEngineBase
    {
        protected GestioneDistintaBaseEngine(string item)
            : base(item)
        {
        }

        /// <summary>
        /// Typed view of the base class's business entity. The cast throws if that entity is some
        /// other type.
        /// </summary>
        protected GestioneDistintaBaseEntity Entity
        {
            get
            {
                return (GestioneDistintaBaseEntity)this.mBusinessEntity;
            }
        }

        /// <summary>
        /// After the base copy, gives the phases fresh row ids starting at 1 and clears their bill
        /// and end-validity ids, so they are saved as new rows of the current revision.
        /// </summary>
        protected override void ImpostaDistintaBaseReadFrom()
        {
            base.ImpostaDistintaBaseReadFrom();

            if (this.Entity.GetRigheFasi<RigaFaseDistintaBase>() != null)
            {
                int newId = 1;
                // The original phase ids are captured before any row is changed. Phases 5 and 1
                // become 1 and 2. Without this snapshot, a link to phase 5 would first be set to 1
                // and then match the second phase, ending at 2.
                var legamiOriginali = this.Entity.GetRigheLegami<RigaLegameDistintaBase>().Select(a => new { Legame = a, IdDistintaFase = a.IdDistintaFase, IdRigaFase = a.IdRigaFase }).ToList();
                foreach (RigaFaseDistintaBase rigaFase in this.Entity.GetRigheFasi<RigaFaseDistintaBase>())
                {
                    foreach (var legame in legamiOriginali.Where(a => a.IdDistintaFase == rigaFase.IdDistinta && a.IdRigaFase == rigaFase.IdRiga))
                    {
                        legame.Legame.IdRigaFase = newId;
                    }

                    rigaFase.IdDistinta = 0;
                    rigaFase.IdRiga = newId;
                    rigaFase.IdDistintaOriginale = 0;
                    rigaFase.IdRevisione = this.Entity.IdRevisione;
                    rigaFase.IdRevisioneFineValidita = 0;

                    newId++;
                }
            }
        }

        /// <summary>
        /// Loads phases of earlier revisions with the same bill code that are still valid at the
        /// current revision, and merges them into the current phase list.
        /// </summary>
        public virtual void LeggiRigheFasiRevisioniPrecedenti<T>()
            where T : RigaFaseDistintaBase
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDistinta", DataType.Int, this.Entity.IdDistinta));
            parameters.Add(new DataParameter("@Distinta", DataType.String, this.Entity.CodiceDistinta));
            parameters.Add(new DataParameter("@IdRevisione", DataType.Int, this.Entity.IdRevisione));

            StringBuilder query = new StringBuilder();
            query.Clear();
            query.Append("SELECT DF.*, IdDistintaOriginale = DF.IdDistinta, ");
            // Turns the seconds in TempoLav into hh:mm:ss. For 3725 this gives 3725/3600 = 1 hour,
            // (3725 - 3600)/60 = 2 minutes and 125 - 120 = 5 seconds, so 01:02:05.
            query.Append("TempoLavorazioneFormat = RIGHT(REPLICATE('0', 2) + CAST((DF.TempoLav / 3600) As varchar(2)), 2) + ':' + RIGHT(REPLICATE('0', 2) + CAST((DF.TempoLav - CAST((DF.TempoLav / 3600) As Int) * 3600) / 60 As varchar(2)), 2) + ':' + RIGHT(REPLICATE('0', 2) + CAST((DF.TempoLav - CAST((DF.TempoLav / 3600) As Int) * 3600) - (((DF.TempoLav - CAST((DF.TempoLav / 3600) As Int) * 3600) / 60) * 60) As varchar(2)), 2), ");
            query.Append("TempoManodoperaFormat = RIGHT(REPLICATE('0', 2) + CAST((DF.TempoMan / 3600) As varchar(2)), 2) + ':' + RIGHT(REPLICATE('0', 2) + CAST((DF.TempoMan - CAST((DF.TempoMan / 3600) As Int) * 3600) / 60 As varchar(2)), 2) + ':' + RIGHT(REPLICATE('0', 2) + CAST((DF.TempoMan - CAST((DF.TempoMan / 3600) As Int) * 3600) - (((DF.TempoMan - CAST((DF.TempoMan / 3600) As Int) * 3600) / 60) * 60) As varchar(2)), 2), ");
            // Phase types 0 and 1 carry no cost. Type 2 takes its cost fields from PRDFasi and
            // type 3 from PRDFasiAttrezzaggio.
            query.Append("ConsideraCostiOrari = CASE WHEN DF.TipoFase = 0 OR DF.TipoFase = 1 THEN 0 WHEN DF.TipoFase = 2 THEN F.CostiOrari WHEN DF.TipoFase = 3 THEN FA.CostiOrari END, ");
            query.Append("CostoManodoperaAnagrafico = CASE WHEN DF.TipoFase = 0 OR DF.TipoFase = 1 THEN CAST(0 AS DECIMAL(19, 8)) WHEN DF.TipoFase = 2 THEN F.CostoMan WHEN DF.TipoFase = 3 THEN FA.CostoMan END, ");
            query.Append("CostoLavorazioneAnagrafico = CASE WHEN DF.TipoFase = 0 OR DF.TipoFase = 1 THEN CAST(0 AS DECIMAL(19, 8)) WHEN DF.TipoFase = 2 THEN F.CostoLav WHEN DF.TipoFase = 3 THEN FA.CostoLav END ");
            query.Append("FROM PRDDistintaTesta DT ");
            query.Append("INNER JOIN PRDDistintaFasi DF ");
            query.Append("ON DT.CodDistinta = DF.CodPadre ");
            query.Append("AND DT.IdRevisione = DF.IdRevisione ");
            query.Append("LEFT JOIN PRDFasi F ");
            query.Append("ON DF.CodFase = F.CodFase ");
            query.Append("LEFT JOIN PRDFasiAttrezzaggio FA ");
            query.Append("ON DF.CodFase = FA.CodFase ");
            // A row qualifies when it has no end revision, or ends after the requested revision.
            // Rows of the current bill id are excluded because the list already holds them.
            query.Append("WHERE DF.IdRevisione <= DT.IdRevisione AND (DF.IdRevisioneFineValidita = 0 OR DF.IdRevisioneFineValidita > @IdRevisione) ");
            query.Append("AND DF.CodPadre = @Distinta AND DF.IdRevisione < @IdRevisione AND DF.IdDistinta <> @IdDistinta ");
            // Rows arrive from the highest sequence down. Each one goes before the first row with
            // a greater sequence. With current rows 10 and 30, reading 40 and then 20 gives 10,
            // 20, 30, 40.
            query.Append("ORDER BY DF.Sequenza DESC ");

            foreach (T rigaFase in dataDB.ExecuteRead<List<T>>(query.ToString(), parameters))
            {
                int index = this.Entity.GetRigheFasi().IndexOf(this.Entity.GetRigheFasi<T>().FirstOrDefault(a => a.Sequenza > rigaFase.Sequenza));

                // The ids and sequence are saved before the insert and written back after it. This
                // way the row keeps the values read from the database, whatever the list does on
                // Insert or Add.
                int tempIdDistinta = rigaFase.IdDistinta;
                int tempIdRiga = rigaFase.IdRiga;
                int tempSequenza = rigaFase.Sequenza;

                if (index != -1)
                {
                    this.Entity.GetRigheFasi().Insert(index, rigaFase);
                }
                else
                {
                    this.Entity.GetRigheFasi().Add(rigaFase);
                }

                rigaFase.IdDistinta = tempIdDistinta;
                rigaFase.IdRiga = tempIdRiga;
                rigaFase.Sequenza = tempSequenza;

                // Marks the merged row as not to be saved by this entity.
                rigaFase.State = EntityState.Unchanged;
            }
        }

        /// <summary>
        /// Only added or modified phases are checked for missing fields. If any of them has
        /// sequence 0, only those errors are reported and the other phase checks are skipped. The
        /// ghost check always runs.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            List<RigaFaseDistintaBase> righeFasi = new List<RigaFaseDistintaBase>();
            if (this.Entity.GetRigheFasi<RigaFaseDistintaBase>() != null)
            {
                righeFasi = this.Entity.GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.State == EntityState.Modified || a.State == EntityState.Added).ToList();
            }            

            List<RigaFaseDistintaBase> righeFasiSequenza = righeFasi.Where(a => a.Sequenza == 0).ToList();
            if (righeFasiSequenza.Count() > 0)
            {
                righeFasiSequenza.ForEach(a => { messageList.Add(new MessageItem("Fasi - Impostare la Sequenza per la fase '{0}'", -1, MessageType.Error, a.CodiceFase)); });
            }
            else
            {
                if (this.Entity.GetRigheFasi<RigaFaseDistintaBase>() != null)
                {
                    // The duplicate check covers every phase that is not deleted, not just the
                    // changed ones.
                    foreach (var valore in this.Entity.GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.State != EntityState.Deleted).GroupBy(a => a.Sequenza).Where(a => a.Count() > 1))
                    {
                        messageList.Add(new MessageItem("Legami - La Sequenza {0} è duplicata", -1, MessageType.Error, valore.Key.ToString()));
                    }
                }

                List<RigaFaseDistintaBase> righeFasiTipo = righeFasi.Where(a => a.TipoFase == TipoFaseProduzione.Nessuno).ToList();
                if (righeFasiTipo.Count() > 0)
                {
                    righeFasiTipo.ForEach(a => { messageList.Add(new MessageItem("Fasi - Sequenza: {0} - Impostare il Tipo Fase", -1, MessageType.Error, a.Sequenza.ToString())); });
                }

                List<RigaFaseDistintaBase> righeFasiCodiceFase = righeFasi.Where(a => string.IsNullOrWhiteSpace(a.CodiceFase)).ToList();
                if (righeFasiCodiceFase.Count() > 0)
                {
                    righeFasiCodiceFase.ForEach(a => { messageList.Add(new MessageItem("Fasi - Sequenza: {0} - Impostare il Codice Fase", -1, MessageType.Error, a.Sequenza.ToString())); });
                }

                List<RigaFaseDistintaBase> righeFasiUnitaMisura = righeFasi.Where(a => a.TipoFase == TipoFaseProduzione.Ricarico && string.IsNullOrWhiteSpace(a.UnitaMisura)).ToList();
                if (righeFasiUnitaMisura.Count() > 0)
                {
                    righeFasiUnitaMisura.ForEach(a => { messageList.Add(new MessageItem("Fasi - Sequenza: {0} - Impostare l'Unità di Misura", -1, MessageType.Error, a.Sequenza.ToString())); });
                }

                this.CheckUpdateRigheFasi(messageList);

                // The date order is checked only when both dates are set.
                List<RigaFaseDistintaBase> righeFasiDate = righeFasi.Where(a => !DBHelper.IsNullDate(a.DataInizioValidita) && !DBHelper.IsNullDate(a.DataFineValidita) && a.DataInizioValidita > a.DataFineValidita).ToList();
                if (righeFasiDate.Count() > 0)
                {
                    righeFasiDate.ForEach(a => { messageList.Add(new MessageItem("Fasi - Sequenza: {0} - Impostare una Data Inizio Validità inferiore alla Data Fine Validità", -1, MessageType.Error, a.Sequenza.ToString())); });
                }
            }

            this.CheckPresenzaFasiInGhost(messageList);
        }

        /// <summary>
        /// Empty hook for subclasses. It runs only when no changed phase has sequence 0, after the
        /// unit-of-measure check and before the date check.
        /// </summary>
        protected virtual void CheckUpdateRigheFasi(MessageList messageList)
        {
        }

        /// <summary>
        /// Reports an error for each ghost child whose half-finished revision has at least one
        /// phase row.
        /// </summary>
        private void CheckPresenzaFasiInGhost(MessageList messageList)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();

            // One query text is reused, and each link gets its own parameter set.
            query.Append("SELECT COUNT(IdRiga) FROM PRDDistintaFasi WHERE CodPadre = @Semilavorato AND IdRevisione = @IdRevisioneSL");

            foreach (RigaLegameDistintaBase riga in this.Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.DistintaGhost))
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("Semilavorato", DataType.String, riga.CodiceFiglio));
                parameters.Add(new DataParameter("IdRevisioneSL", DataType.Int, riga.IdRevisioneSemilavorato));

                if (dataDB.ExecuteScalar<int>(query.ToString(), parameters) > 0)
                {
                    messageList.Add(new MessageItem("La Distinta Ghost {0} con sequenza {1} ha delle fasi associate.", -1, MessageType.Error, riga.CodiceFiglio, riga.Sequenza.ToString()));
                }
            }
        }

        /// <summary>
        /// After the base update, modified phases take the entity's current revision. Added phases
        /// are left as they are here.
        /// </summary>
        protected override void AggiornaFasi()
        {
            base.AggiornaFasi();

            foreach (RigaFaseDistintaBase riga in this.Entity.GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.State == EntityState.Modified))
            {
                riga.IdRevisione = this.Entity.IdRevisione;
            }
        }
    }
}
