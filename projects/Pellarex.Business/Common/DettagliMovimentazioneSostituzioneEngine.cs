/*
 * Edits the substitution detail rows of a document row. Read loads the base entity and fills
 * DettagliMovimentazioneSostituzione, either from rows already carried in the parameters or by
 * computing availability through the data layer. After the base update,
 * AggiornaTemporaneaDettagliMovimentazione links each active master row to its NrDettaglio 2
 * slave. It then rewrites the slave rows and the substitution rows for the current IdDoc and
 * IdRiga in their temporary tables by deleting and reinserting them.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex;
using Pellarex.EstroAF;
using System.Text;
using System.Data;

namespace Pellarex.Common
{
	public class DettagliMovimentazioneSostituzioneEngine : DettagliMovimentazioneEngine
	{
		#region Construction

		protected DettagliMovimentazioneSostituzioneEngine(string itemName)
			: base(itemName)
		{
		}

		#endregion

		#region Active Record

		#endregion

		#region Properties

		private DettagliMovimentazioneSostituzioneModalEntity Entity
		{
			get { return (DettagliMovimentazioneSostituzioneModalEntity)mEntity; }
			set { mEntity = value;}
		}

		#endregion

		#region Methods
        /// <summary>
        /// Metodo di lettura di un'entity.
        /// </summary>
		protected override AbstractModalEntity Read(GenericParamEntity param)
		{
			// The setter stores the base result back into mEntity, so the typed Entity below
			// refers to the object returned by the base read.
			Entity = (DettagliMovimentazioneSostituzioneModalEntity)base.Read(param);

            var dl = CreateDataLayer<DettagliMovimentazioneDataLayer>("DettagliMovimentazioneDataLayer");

            List<RigaDettaglioMovimentazioneBase> righeSostituzione = null;
            // When the entity has no substitution rows, null is passed on to the availability
            // calculation.
            if (Entity.DettagliMovimentazioneSostituzione != null)
            {
                righeSostituzione = Entity.DettagliMovimentazioneSostituzione.ToList();
            }

            // solo nel caso di sostituzione di materia prima in avanzamento, lo scarico generato viene calcolato dalla temporanea
            // perchè allo scarico del pezzo finito viene attribuito subito il costo (SfasamentoImputazioneScaricoMP=Falso)
            // negli altri casi non c'è sostituzione se non ho già fatto una sostituzione prima, perchè nel caso di MP Costituenti, non ho lo scarico fatto tramite avanzamento
            if (Entity.ParametriDettagli.DettagliMovimentazioneSostituzione.Count == 0)
            {
                // Availability is calculated on Deposito2, with the entity's rows of the other
                // document rows passed along; only the Master part of the result is kept.
                var sostituzioniMP = dl.CalcolaDiponibileDettaglio(Entity.ParametriDettagli, righeSostituzione, null, Entity.DettagliMovimentazioneAltreRighe, false, Entity.ParametriDettagli.Deposito2, true);
                
                // assegno id documento e id riga dei parametri alle righe sostituzioni
                foreach (var item in sostituzioniMP.Master)
                {
                    // The computed rows are stamped with the current document and row ids so they
                    // belong to the row being edited.
                    item.IdDocumento = Entity.ParametriDettagli.IdDocumento;
                    item.IdRiga = Entity.ParametriDettagli.IdRiga;
                }
                Entity.DettagliMovimentazioneSostituzione = sostituzioniMP.Master;
            }
            else
            {
                // Rows already in the parameters are copied into a new ObservableList instead of
                // being recalculated.
                Entity.DettagliMovimentazioneSostituzione = new ObservableList<RigaDettaglioMovimentazioneBase>(Entity.ParametriDettagli.DettagliMovimentazioneSostituzione);

            }

            return Entity;
		}

        protected override void AggiornaTemporaneaDettagliMovimentazione()
        {
            base.AggiornaTemporaneaDettagliMovimentazione();

            // aggiorno i link 

            foreach (var item in Entity.DettagliMovimentazione.Master.Where(a =>a.QtaDettaglio !=decimal.Zero || a.QtaDettaglioBase != decimal.Zero ||  a.RigaSostituita))
            {
                // A master row counts as active when either quantity is non-zero or it is flagged
                // as substituted; only these rows are linked.
                Entity.SetDettagliMovimentazioneCollegato(item);
            }

            foreach (var riga in Entity.DettagliMovimentazione.Master.Where(a => a.QtaDettaglio != decimal.Zero || a.QtaDettaglioBase != decimal.Zero ||  a.RigaSostituita))
            {
                // First requires, for every active master, a slave with NrDettaglio 2 and the same
                // NrDettaglioMovimentazione, and throws InvalidOperationException when there is
                // none. The slave then points back to its master through
                // NrDettaglioMovimentazioneLink.
                var rigaSlave = Entity.DettagliMovimentazione.Slave.Where(a => a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione && a.NrDettaglio == 2).First();
                rigaSlave.NrDettaglioMovimentazioneLink = riga.NrDettaglioMovimentazione;                         
            }
                        
            // aggiorno le temporanee

            // cancello i dati prima di aggiornare
            var sb = new StringBuilder();

            var dataDB = DataDBFactory.DBCreate();
            var parametri = new DataParameters();

            // The same two parameters serve both DELETE statements and scope them to the current
            // document row.
            parametri.Add(new DataParameter("@IdDoc", DataType.Int, Entity.ParametriDettagli.IdDocumento));
            parametri.Add(new DataParameter("@IdRiga", DataType.Int, Entity.ParametriDettagli.IdRiga));

            // The existing NrDettaglio 2 rows of this document row are removed first, so writing
            // the slaves does not leave the old rows beside the new ones.
            sb.AppendFormat("DELETE FROM {0} ", Entity.TabellaTemporaneaDettagliMovimentazione.TableName);
            sb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga AND NrDettaglio = 2");

            dataDB.ExecuteCommand(sb.ToString(), parametri);

            sb.Clear();
            sb.AppendFormat("SELECT * FROM {0} ", Entity.TabellaTemporaneaDettagliMovimentazione.TableName);
            dataDB.ExecuteUpdate(Entity.DettagliMovimentazione.Slave, sb.ToString());

            // cancello dati temporanea sostituzione
            sb.Clear();
            sb.AppendFormat("DELETE FROM {0} ", Entity.TabellaTemporaneaDettagliMovimentazioneSostituzione.TableName);
            sb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");
            dataDB.ExecuteCommand(sb.ToString(), parametri);
            // After the delete, every substitution row is marked Added, so the update inserts all
            // of them again whatever their earlier state.
            foreach (var item in Entity.DettagliMovimentazioneSostituzione)
            {
                item.State = Pellarex.EstroAF.EntityState.Added;
            }

            sb.Clear();
            sb.AppendFormat("SELECT * FROM {0} ", Entity.TabellaTemporaneaDettagliMovimentazioneSostituzione.TableName);
            dataDB.ExecuteUpdate(Entity.DettagliMovimentazioneSostituzione, sb.ToString());
                                                            
        }
	
		#endregion
	}
}
