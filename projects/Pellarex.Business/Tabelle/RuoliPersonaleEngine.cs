/*
 * Manages staff-role records together with their hourly cost and revenue rows per schedule. On
 * load, the company validity-date flag is copied onto the entity, and for an existing role one row
 * is read per schedule line of each inquadramento linked to the role. Saving marks every row
 * Modified, deletes the stored cost rows for each role and inquadramento in the entity's rows,
 * then writes all rows back after the base update.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class RuoliPersonaleEngine : CardEngineBase
    {
        #region constructor

        protected RuoliPersonaleEngine(string item) : base(item) { }

        #endregion

        #region properties

        protected RuoliPersonaleEntity Entity { get { return (RuoliPersonaleEntity)mBusinessEntity; } }

        #endregion

        #region methods

        protected override AbstractCardEntity Read()
        {
            base.Read();
            // A blank role gets the company flag too, so the validity-end option is set before any
            // load.
            Entity.AbilitaDataFineValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            Entity.AbilitaDataFineValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            StringBuilder q = new StringBuilder();
            DataDB p = DataDBFactory.DBCreate();
            // The left join also returns schedule rows that have no cost and revenue row yet.
            // A missing or null cost or revenue is read as 0.
            q.Append(@"Select 
                        ANARuoliAttivitaInquadramento.CodRuolo,
                        ANARuoliAttivitaInquadramento.IdRiga,
                        ANARuoliAttivitaInquadramento.IdInquadramento,
                        IdRIgaInquadramento = TSHInquadramentoRighe.IdRiga,
                        CostoOrario = isnull(ANARuoliAttivitaRegimeOrario.CostoOrario, 0),
                        RicavoOrario = isnull(ANARuoliAttivitaRegimeOrario.RicavoOrario, 0),
                        TSHInquadramentoRighe.CodRegimeOrario,
                        TSHRegimeOrario.Descrizione
						from ANARuoliAttivitaInquadramento
                        inner join TSHInquadramentoRighe on ANARuoliAttivitaInquadramento.IdInquadramento = TSHInquadramentoRighe.IdInquadramento 
                        inner join TSHRegimeOrario on TSHRegimeOrario.CodRegimeOrario = TSHInquadramentoRighe.CodRegimeOrario 
                        left join ANARuoliAttivitaRegimeOrario on ANARuoliAttivitaInquadramento.CodRuolo = ANARuoliAttivitaRegimeOrario.CodRuolo 
								and ANARuoliAttivitaInquadramento.IdRiga = ANARuoliAttivitaRegimeOrario.IdRiga 
								and ANARuoliAttivitaInquadramento.IdInquadramento = ANARuoliAttivitaRegimeOrario.IdInquadramento 
								and ANARuoliAttivitaRegimeOrario.IdRIgaInquadramento = TSHInquadramentoRighe.IdRiga
                        where ANARuoliAttivitaInquadramento.CodRuolo = @CodRuolo");
            // The result is mapped into RigaRuoloAttivitaRegimeOrario objects, one per
            // role-activity row and schedule line pair, and handed to the entity.
            Entity.SetRigheRegimeOrario(p.ExecuteRead<List<RigaRuoloAttivitaRegimeOrario>>(q.ToString(),
                new DataParameter("CodRuolo", DataType.String, Entity.Ruolo)));
            return Entity;
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            // The role code is set on the entity before the rows are marked.
            Entity.SetCodiceRuolo();
            // Marks loaded, unchanged rows too, so the later write in Update treats all rows
            // alike.
            Entity.RigheRuoliAttivitaTotali.ForEach(p => p.State = EntityState.Modified);
        }

        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);
            // Grouping collapses rows into distinct role and inquadramento pairs so each pair is
            // deleted once; for example, rows (R1,5), (R1,5), (R1,7) issue two deletes. With no
            // rows, nothing is deleted from this table.
            foreach (var item in Entity.RigheRuoliAttivitaTotali
                .GroupBy(p => new { p.CodRuolo, p.IdInquadramento }, (key, group) => new { key.CodRuolo, key.IdInquadramento }))
            {
                DataParameters dp = new DataParameters();
                dp.Add(new DataParameter("CodRuolo", DataType.String, item.CodRuolo));
                dp.Add(new DataParameter("IdInquadramento", DataType.Int, item.IdInquadramento));
                db.ExecuteCommand("Delete ANARuoliAttivitaRegimeOrario where CodRuolo = @CodRuolo AND IdInquadramento = @IdInquadramento", dp);
            }
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);
            // Writes the full row list after the base record; the select text only gives the table
            // and columns used for the write.
            db.ExecuteUpdate(Entity.RigheRuoliAttivitaTotali, "Select * from ANARuoliAttivitaRegimeOrario");
        }

        #endregion
    }
}
