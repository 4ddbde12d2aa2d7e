/*
 * Handles job analytic movements on top of the shared analytic engine. Loaded movements are marked
 * as detailed, and each row gets the allocation type of its job, which CheckUpdate compares with
 * the movement's TipoRipartizione. New cards take their numbering class from
 * ClasseDefaultMovimentiCom through the SetClasseDefaultDaParametri hook. ReadRegenerate reloads
 * the header from ANAMovCommessaTeste, and UpdateDataBag adds DettaglioMovimenti next to the base
 * "Protocollo".
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Data.Common;

namespace Pellarex.Analitica
{
    public class MovimentiCommesseEngine : MovimentiAnaliticiEngine
    {
        #region Costruttori

        /// <summary>
        /// Engine base
        /// </summary>
        /// <param name="item"></param>
        protected MovimentiCommesseEngine(string item) 
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Entity movimenti commesse
        /// </summary>
        protected MovimentoAnaliticoCommessaEntity Entity
        {
            get { return (this.mBusinessEntity as MovimentoAnaliticoCommessaEntity); }
        }
        #endregion

        #region Metodi

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // Every movement read from storage gets DettaglioMovimenti set to true, and
            // UpdateDataBag then passes that flag on.
            base.Read(pkValue, onlyBrowsing);

            // Come sono stati inseriti i movimenti commesse
            Entity.DettaglioMovimenti = true;


            // Leggo le informazioni della commessa per riga
            this.LeggiInformazioniCommessaRiga();

            return this.Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

             // Controllo che il tipo di ripartizione sia congruente con la commessa per riga
             foreach (RigaMovimentoAnaliticoCommessa itemRigaCommessa in Entity.GetRigheMovimentoAnalitico())
             {
                 // A job allocating costs needs a Costo movement and one allocating revenues needs
                 // a Ricavo movement; for example, a Ricavi job on a Costo movement adds an error
                 // naming the row's NrRiga.
                 if((itemRigaCommessa.TipoRipartoCommessa == TipoRipartoCdcCom.Costi && Entity.TipoRipartizione != TipoRipartoAnalitico.Costo) ||
                    (itemRigaCommessa.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi && Entity.TipoRipartizione != TipoRipartoAnalitico.Ricavo))
                 {
                     messageList.Add(new MessageItem("Sulla riga movimento {0} è indicata una Commessa non congruente con il tipo di ripartizione selezionato", -1, MessageType.Error, itemRigaCommessa.NrRiga.ToString()));
                 }
             }
        }

        protected override AbstractCardEntity ReadRegenerate(object pkValue)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdMovCommessa", DataType.Int, (int)pkValue));
            // Reads only the header row, on a new connection; pkValue must box an int, or the cast
            // throws InvalidCastException.
            DataDBFactory.DBCreate().ExecuteRead(Entity, "SELECT * FROM ANAMovCommessaTeste WHERE IdMovCommessa = @IdMovCommessa", parameters);

            return Entity;
        }

        protected override void SetClasseDefaultDaParametri()
        {
            base.SetClasseDefaultDaParametri();

            // Se è presente la classe di default nei parametri
			if (!string.IsNullOrWhiteSpace(base.Entity.ParametriAnaliticaEDI.ClasseDefaultMovimentiCom))
			{
                // A blank parameter leaves Classe as it was, so no number may be proposed for a
                // new card.
                base.Entity.Classe = base.Entity.ParametriAnaliticaEDI.ClasseDefaultMovimentiCom;
            }

        }

        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            // Added after the base entries, so the bag carries both "Protocollo" and
            // "DettaglioMovimenti".
            dataBag.Add("DettaglioMovimenti", this.Entity.DettaglioMovimenti); 
        }

        #endregion

        #region Private

        private void LeggiInformazioniCommessaRiga()
        {
            foreach (RigaMovimentoAnaliticoCommessa itemRigaCommessa in Entity.GetRigheMovimentoAnalitico())
            {
                var commessa = AlbeTorAnalitica.GetCommessa(this.AlbeTor, itemRigaCommessa.CodCommessa);

                // Rows with an invalid job code keep their previous TipoRipartoCommessa and may
                // escape the coherence check.
                if(commessa.IsValid)
                {
                    itemRigaCommessa.TipoRipartoCommessa = commessa.TipoRiparto;
                }
            }
        }
        #endregion
    }

}
