/*
 * Handles cost-centre analytic movements and the variant linked to an invoice. New cards take
 * default cost centre, sub-centre and numbering class from the analytic parameters that the base
 * engine has already loaded. Loaded cards get each row's TipoRipartoCdc from its cost centre,
 * which CheckUpdate compares with the movement's TipoRipartizione. ReadRegenerate reloads only the
 * header row from ANAMovCDCTesta. MovimentiCentriDiCostoCollegatiEngine adds a balance check for
 * movements linked to received or issued invoices.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    public class MovimentiCentriDiCostoEngine : MovimentiAnaliticiEngine
    {
        #region Costruttori

        /// <summary>
        /// Engine base
        /// </summary>
        /// <param name="item"></param>
        protected MovimentiCentriDiCostoEngine(string item) 
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Entity movimenti centri di costo
        /// </summary>
        protected MovimentoAnaliticoCentroDiCostoEntity Entity
        {
            // Hides the base Entity with the same held object cast to
            // MovimentoAnaliticoCentroDiCostoEntity; it is null if the held entity is of another
            // type.
            get { return (this.mBusinessEntity as MovimentoAnaliticoCentroDiCostoEntity); }
        }
        #endregion

        #region Metodi

        protected override AbstractCardEntity Read()
        {
            base.Read();

            // Imposto come default il centro e il sottocentro di costo dai parametri
			if (!string.IsNullOrWhiteSpace(Entity.ParametriAnaliticaEDI.CodCDCDefault))
            {
				// ParametriAnaliticaEDI is already filled because base.Read ran
				// ImpostaDatiNuovoModelloDuplica.
				Entity.CentroDiCosto = Entity.ParametriAnaliticaEDI.CodCDCDefault;

				// The default sub-centre is applied only inside the default-centre branch; a
				// sub-centre default without a centre default is ignored.
				if (!string.IsNullOrWhiteSpace(Entity.ParametriAnaliticaEDI.CodSottoCdcDefault))
                {
					Entity.SottocentroDiCosto = Entity.ParametriAnaliticaEDI.CodSottoCdcDefault;
                }
            }

            return this.Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The base read loads the rows first; LeggiInformazioniCdcRiga then tags each row with
            // its centre's allocation type for CheckUpdate.
            base.Read(pkValue, onlyBrowsing);

            // Leggo le informazioni del centro di costo per riga
            this.LeggiInformazioniCdcRiga();

            return this.Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

             // Controllo che il centro di costo sia congruente con la tipologia di ripartizione, per ogni riga
             foreach (RigaMovimentoAnaliticoCentroDiCosto itemRigaCdc in Entity.GetRigheMovimentoAnalitico())
             {
                 // Same rule as for allocation models: a Costi centre needs TipoRipartizione Costo
                 // and a Ricavi centre needs Ricavo. Example: row 3 with a Costi centre on a
                 // Ricavo movement adds one error naming NrRiga 3.
                 if((itemRigaCdc.TipoRipartoCdc == TipoRipartoCdcCom.Costi && Entity.TipoRipartizione != TipoRipartoAnalitico.Costo) ||
                    (itemRigaCdc.TipoRipartoCdc == TipoRipartoCdcCom.Ricavi && Entity.TipoRipartizione != TipoRipartoAnalitico.Ricavo)) 
                 {
                     messageList.Add(new MessageItem("Sulla riga movimento {0} è indicato un Centro di Costo non congruente con il tipo di ripartizione selezionato", -1, MessageType.Error, itemRigaCdc.NrRiga.ToString())); 
                 }
             }
        }

		protected override AbstractCardEntity ReadRegenerate(object pkValue)
		{
            var fTime = Logger.StartTime(null, mItemName);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdMovCDC", DataType.Int, (int)pkValue));
            // Only the header row is read into Entity, on a connection created here. pkValue must
            // box an int, or the unboxing cast throws InvalidCastException.
            DataDBFactory.DBCreate().ExecuteRead(Entity, "SELECT * FROM ANAMovCDCTesta WHERE IdMovCDC = @IdMovCDC", parameters);

            Logger.StopTime(fTime);
            return Entity;
		}

		protected override void SetClasseDefaultDaParametri()
		{
			base.SetClasseDefaultDaParametri();

			// Se è presente la classe di default nei parametri
			if (!string.IsNullOrWhiteSpace(base.Entity.ParametriAnaliticaEDI.ClasseDefaultMovimentiCDC))
			{
				// Uses the MovimentoAnaliticoEntity view of the same object, where Classe and
				// ParametriAnaliticaEDI live. A blank parameter leaves Classe unchanged, and
				// SetNumerazione then proposes no number if it is still blank.
				base.Entity.Classe = base.Entity.ParametriAnaliticaEDI.ClasseDefaultMovimentiCDC;
			}

		}

        #endregion

        #region Private

		private void LeggiInformazioniCdcRiga()
		{
            foreach (RigaMovimentoAnaliticoCentroDiCosto itemRigaCdc in Entity.GetRigheMovimentoAnalitico())
            {
                CentroDiCosto centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(this.AlbeTor, itemRigaCdc.CodiceCDC);
                
                // For an invalid centre code, the row keeps its previous TipoRipartoCdc, so
                // CheckUpdate may not flag that row.
                if(centroDiCosto.IsValid)
                {
                    itemRigaCdc.TipoRipartoCdc = centroDiCosto.TipoRiparto;
                }
            }
		}

        #endregion
    }
    /// <summary>
    /// Cost-centre movement linked to a document, whose header must balance with the linked invoice
    /// amount.
    /// </summary>
    public class MovimentiCentriDiCostoCollegatiEngine : MovimentiCentriDiCostoEngine
    {
        #region Costruttori

        /// <summary>
        /// Engine base
        /// </summary>
        /// <param name="item"></param>
        protected MovimentiCentriDiCostoCollegatiEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Entity movimenti centri di costo collegati
        /// </summary>
        protected MovimentiCentriDiCostoCollegatiEntity Entity
        {
            get { return (this.mBusinessEntity as MovimentiCentriDiCostoCollegatiEntity); }
        }
        #endregion

        #region Metodi

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // Runs after the inherited row checks, so its message follows any coherence errors.
            CheckUpdate_Quadratura(messageList);
        }

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			// CheckUpdate_Quadratura reads ParametriAnaliticaEDI from this entity, so the analytic
			// parameters are set on the loaded card here.
			base.Read(pkValue, onlyBrowsing);

            // Valorizzo la key per "quadratura bloccante" in questi entity serve
            Entity.SetParametriAziendaAnaliticaEDI(AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor));
            
            return Entity;
		}
        #endregion

        #region Private

        private void CheckUpdate_Quadratura(MessageList messageList)
        {
            // Only received and issued invoices are checked; other link types and unlinked
            // movements pass whatever their Scostamento.
            if (Entity.TipoDocumentoCollegato == TipologiaDocumento.FatturaRicevuta || Entity.TipoDocumentoCollegato == TipologiaDocumento.FatturaEmessa)
            {
                if (Entity.Scostamento != decimal.Zero)
                {
					// Any non-zero Scostamento, such as 0.01 or -0.01, adds one error message.
					messageList.Add(new MessageItem("Il movimento analitico non quadra con l'importo del documento collegato", -1, Entity.ParametriAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Error));
                }
            }
        }

        #endregion
    }

}
