/*
 * Adapts movement-detail handling to order generation. Read stores the order-generation parameters
 * and, in Both master/slave mode, subtracts product details. Saving in Both mode goes to the base
 * class; other modes rewrite the slave temporary table directly. That rewrite deletes the rows for
 * the current RelationInfo and Sequenza, inserts the non-zero detail rows, then stamps the new
 * rows with the same two keys. Read must run before saving, because saving uses the parameters
 * Read stores.
 */
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public class DettagliMovimentazioneGenerazioneOrdiniEngine : DettagliMovimentazioneEngine
    {
        protected DettagliMovimentazioneGenerazioneOrdiniEngine(string itemName) : base(itemName)
        {
        }
        public DettagliMovimentazioneGenerazioneOrdiniModalEntity Entity => (DettagliMovimentazioneGenerazioneOrdiniModalEntity)mEntity;
        #region Inherited Members    
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // param must be a ParametriDettagliGenerazioneOrdini, because the next line
            // dereferences the result of this as cast.
            Entity.ParametriDettagliGenerazioneOrdini = param as ParametriDettagliGenerazioneOrdini;
            if (Entity.ParametriDettagliGenerazioneOrdini.TipoMasterSlave == TipoMasterSlave.Both)
            {
                SottrazioneDettagliProdotti();                
            }
            return Entity;
        }

        protected override void AggiornaTemporaneaDettagliMovimentazione()
        {
            if (Entity.ParametriDettagliGenerazioneOrdini.TipoMasterSlave == TipoMasterSlave.Both)
            {
                base.AggiornaTemporaneaDettagliMovimentazione();
            }
            else
            {
                StringBuilder strb = new StringBuilder();
                DataDB db = DataDBFactory.DBCreate();
                // Clearing this key's rows first keeps repeated saves from piling up duplicate
                // rows.
                strb.AppendFormat("DELETE FROM {0} ", Entity.TabellaTemporaneaDettagliMovimentazioneSlave.TableName);
                strb.Append("WHERE RelationInfo = @RelationInfo AND Sequenza = @Sequenza ");
                var parameters = new DataParameters();
                parameters.Add(new DataParameter("@RelationInfo", DataType.String, Entity.ParametriDettagliGenerazioneOrdini.RelationInfo));
                parameters.Add(new DataParameter("@Sequenza", DataType.Int, Entity.ParametriDettagliGenerazioneOrdini.Sequenza));
                db.ExecuteCommand(strb.ToString(), parameters);

                // The counter is shared by the master and slave loops, so numbering continues
                // across both: with three master rows, the first slave row gets 4.
                var nr = 1;

                // A row is skipped only when both quantities are zero. Marking the kept rows Added
                // has the update below write them as new records.
                foreach (RigaDettaglioMovimentazioneBase row in Entity.DettagliMovimentazione.Master.Where(a => a.QtaDettaglio != decimal.Zero || a.QtaDettaglioBase != decimal.Zero))
                {
                    row.State = EntityState.Added;
                    if (Entity.ParametriDettagli.GestisceUbicazioni && !Entity.ParametriDettagli.GestitoDettagli)
                    {
                        row.NrDettaglioMovimentazione = nr++;
                    }
                }
                strb.Clear();
                strb.AppendFormat("SELECT * FROM {0} ", Entity.TabellaTemporaneaDettagliMovimentazioneSlave.TableName);
                db.ExecuteUpdate(Entity.DettagliMovimentazione.Master, strb.ToString());
                // Slave rows are written only for depot-to-depot movements, and they go into the
                // same slave table.
                if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                {
                    foreach (RigaDettaglioMovimentazioneBase row in Entity.DettagliMovimentazione.UnfilteredSlave.Where(a => a.QtaDettaglio != decimal.Zero || a.QtaDettaglioBase != decimal.Zero))
                    {
                        row.State = EntityState.Added;
                        if (Entity.ParametriDettagli.GestisceUbicazioni && !Entity.ParametriDettagli.GestitoDettagli)
                        {
                            row.NrDettaglioMovimentazione = nr++;
                        }
                    }
                    strb.Clear();
                    strb.AppendFormat("SELECT * FROM {0} ", Entity.TabellaTemporaneaDettagliMovimentazioneSlave.TableName);
                    db.ExecuteUpdate(Entity.DettagliMovimentazione.UnfilteredSlave, strb.ToString());
                }
                strb.Clear();
                strb.AppendFormat("UPDATE {0} SET RelationInfo = @RelationInfo, Sequenza = @Sequenza ", Entity.TabellaTemporaneaDettagliMovimentazioneSlave.TableName);
                // The inserted rows carry no keys yet, so any row with an empty RelationInfo and
                // zero Sequenza is assigned to the current key, using the parameters from the
                // delete.
                strb.Append("WHERE IsNull(RelationInfo, '') = '' AND IsNull(Sequenza, 0) = 0 ");
                db.ExecuteCommand(strb.ToString(), parameters);
            }
        }        
        #endregion
    }
}
