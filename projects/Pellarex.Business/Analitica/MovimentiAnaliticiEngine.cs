/*
 * Shared engine for analytic movements, extended by the cost-centre and job engines. New cards,
 * copies and templates go through ImpostaDatiNuovoModelloDuplica, which stamps the application
 * date, drops any linked document, loads exercise, exchange and analytic parameters and proposes a
 * registration number. Loading an existing card loads the same reference data and recomputes
 * totals. When a new movement is saved, the definitive number is taken from the numbering data
 * layer on the same DataDB before the base save, and UpdateDataBag exposes it as "Protocollo".
 * Derived engines choose the numbering class by overriding SetClasseDefaultDaParametri.
 */
using System.Data;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    public class MovimentiAnaliticiEngine : CardEngineBase
    {
        #region Costruttori

        /// <summary>
        /// Engine base
        /// </summary>
        /// <param name="item"></param>
        protected MovimentiAnaliticiEngine(string item) 
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Entity movimenti analitici
        /// </summary>
        protected MovimentoAnaliticoEntity Entity
        {
            get { return (this.mBusinessEntity as MovimentoAnaliticoEntity); }
        }
        #endregion

        #region Metodi

        #region egn
        protected override AbstractCardEntity Read()
        {
            // fTime times the whole method and t only the framework read; both are stopped before
            // returning.
            var fTime = Logger.StartTime(null, mItemName);
            var t = Logger.StartTime("framework", mItemName);
            base.Read();
            Logger.StopTime(t);
            
            ImpostaDatiNuovoModelloDuplica();

            // Set after ImpostaDatiNuovoModelloDuplica and only in this overload, so only
            // brand-new cards receive these defaults, while copies and templates keep the values
            // they bring.
            Entity.TipoRipartizione = TipoRipartoAnalitico.Default;
            Entity.TipologiaMovimento = TipoMovimentoAnalitico.Manuale;
            
            Logger.StopTime(fTime);
            return this.mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            ImpostaDatiNuovoModelloDuplica();

            return this.mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            ImpostaDatiNuovoModelloDuplica();

            return this.mBusinessEntity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

			// Valorizzo le caratteristiche di pagamento
            Entity.SetCambioEDI(AlbeTorCommon.GetCambio(this.AlbeTor));
            Entity.SetParametriAziendaAnaliticaEDI(AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor));
            Entity.SetEsercizio(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione));

			// Calcolo i totali del movimento
			Entity.CalcolaTotali();
            // The exercise is looked up from the stored DataRegistrazione, whereas new cards use
            // the application date.
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            return this.Entity;
        }

        protected override void Update(DataDB db)
        {
            var fTime = Logger.StartTime(null, mItemName);
            // The number is taken before base.Update, so the entity already carries its definitive
            // NumeroRegistrazione when the base save runs, and both use the same db.
            if (Entity.EntityState == CardEntityState.Added)
            {
                Update_Added(db);
            }

            var t = Logger.StartTime("framework", mItemName);
            base.Update(db);
            Logger.StopTime(t);
            Logger.StopTime(fTime);
        }

        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            // Exposes the registration number under the key "Protocollo", alongside whatever the
            // base adds.
            dataBag.Add("Protocollo", this.Entity.NumeroRegistrazione);
        }
        #endregion

        #endregion

        #region private

        private void ImpostaDatiNuovoModelloDuplica()
        {
            var fTime = Logger.StartTime(null, mItemName);

            // Valorizzo la data del movimento
            this.Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            this.Entity.DataCompetenza = UserContext.Current.DataApplicazione;

            // Resetto il collegamento del modello
            Entity.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
            // -1 together with TipologiaDocumento.Nessuno marks the movement as unlinked, so a
            // duplicate is not tied to the source document.
            Entity.IdDocCollegato = -1;

            // Valorizzo le caratteristiche di pagamento
            Entity.SetEsercizio(AlbeTorCommon.GetEsercizio(AlbeTor, this.Entity.DataRegistrazione));
            Entity.SetCambioEDI(AlbeTorCommon.GetCambio(this.AlbeTor));
            // Must precede SetNumerazione: derived overrides of SetClasseDefaultDaParametri read
            // the default class from ParametriAnaliticaEDI.
            Entity.SetParametriAziendaAnaliticaEDI(AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor));


            // Leggo numerazione e la assegno
            this.SetNumerazione();
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            Logger.StopTime(fTime);

        }
		/// <summary>
		/// Metodo che mi setta il numero protocollo della testa
		/// </summary>
		private void SetNumerazione()
		{
			// Gives derived engines the chance to fill Entity.Classe before it is checked below.
			SetClasseDefaultDaParametri();

			// Se non sono ancora riuscito a compilare la classe il numero non me lo valorizza (cosi' resta in sospeso fino a che non mi torna valida)
			if (string.IsNullOrWhiteSpace(Entity.Classe))
			{
				// With no class, no number is proposed and NumeroRegistrazione keeps its current
				// value.
				return;
			}

			NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, Entity.TipoDocumento, Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.TipoRegistro, Entity.Classe);

			if (numerazioneDocumento.IsValid)
			{
				// This is only the number shown on the new card; at save, Update_Added overwrites
				// it with the number returned by SetProssimoNumero. An invalid numbering leaves
				// the field untouched.
				Entity.NumeroRegistrazione = numerazioneDocumento.UltimoNumero;
			}
		}

        private void Update_Added(DataDB db)
        {
            var fTime = Logger.StartTime(null, mItemName);
            NumerazioneDocumentoDataLayer dataLayerNumerazione = this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");

            // Receives the open db and the whole entity, so the numbering update runs on the same
            // connection as the base save that follows.
            NumerazioneDocumento numerazioneDocumento = dataLayerNumerazione.SetProssimoNumero(db, this.Entity);

            this.Entity.NumeroRegistrazione = numerazioneDocumento.UltimoNumero;
            Logger.StopTime(fTime);
        }

        /// <summary>
        /// Empty hook called at the start of SetNumerazione; derived engines override it to set
        /// Entity.Classe from the analytic parameters.
        /// </summary>
        protected virtual void SetClasseDefaultDaParametri()
        {
        }
        #endregion
    }
}
