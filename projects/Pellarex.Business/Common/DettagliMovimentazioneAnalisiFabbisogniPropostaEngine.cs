#region ==========> Using <==========

using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Common
{
    /// <summary>
    /// Engine per la determinazione dei dettagli movimentazione di una
    /// proposta
    /// </summary>
    public class DettagliMovimentazioneAnalisiFabbisogniPropostaEngine : DettagliMovimentazioneEngine
    {
        #region ==========> Constructor <==========

        /// <summary>
        /// Costruttore standard del motore del modale Dettagli Movimentazione
        /// </summary>
        /// <param name="itemName">Nome Item Property</param>
        protected DettagliMovimentazioneAnalisiFabbisogniPropostaEngine(string itemName)
            : base(itemName) { }

        #endregion

        /// <summary>
        /// Espone la tipizzazione del modal entity di Dettagli Movimentazione
        /// Analisi Fabbisogni Proposta
        /// </summary>
        private DettagliMovimentazioneAnalisiFabbisogniModalEntity Entity
        {
            // The cast assumes mEntity is a DettagliMovimentazioneAnalisiFabbisogniModalEntity.
            // Any other type throws InvalidCastException.
            get { return (DettagliMovimentazioneAnalisiFabbisogniModalEntity)this.mEntity; }
        }

        /// <summary>
        /// Metodo sovrascritto per la lettura del modal entity di Dettagli
        /// Movimentazione Analisi Fabbisogni Proposta.
        /// Esegue una query per ottenere i dettagli di movimentazione della
        /// proposta e poi sovrascrive il metodo padre che si occupa di gestire
        /// la tabella temporanea per la visualizzazione
        /// </summary>
        /// <param name="param">Parametro per la ricerca</param>
        /// <returns>Modal entity di Dettagli Movimentazione</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            //Ottengo il parametro specifico
            //di Analisi Fabbisogni
            ParametriDettagliAnalisiFabbisogni analisiProposteParam = param as ParametriDettagliAnalisiFabbisogni;

            // Determino i dettagli tramite la tabella dei dettagli proposta
            DeterminaDettagliProposta(analisiProposteParam);

            // Utilizzo la base class per la lettura del modal entity
            base.Read(analisiProposteParam);

            return Entity;
        }

        /// <summary>
        /// Determina se un dettaglio di movimentazione deve essere preso in considerazione o meno
        /// in base alla proposta.
        /// </summary>
        /// <param name="a">Dettaglio di movimentazione</param>
        /// <returns>True se il dettaglio riguarda la proposta corrente</returns>
        protected override bool FiltroDettaglioMovimentazione(RigaDettaglioMovimentazioneBase a)
        {
            // A row is kept only when its IdFabbisognoProposta matches the proposal in the entity
            // parameters. This is the same key used by the read, the update and the delete of the
            // temporary rows.
            return a.IdFabbisognoProposta == this.Entity.ParametriDettagli.IdFabbisognoProposta;
        }

        /// <summary>
        /// Determina i dettagli per la visualizzazione della movimentazione
        /// </summary>
        /// <param name="analisiProposteParam">Parameter entity Proposte</param>
        private void DeterminaDettagliProposta(ParametriDettagliAnalisiFabbisogni analisiProposteParam)
        {
            //Clausola per estrazione dei dettagli, presi dalla testa di proposta
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dp = new DataParameters();

            // The parameter stays in dp, so the later UPDATE and the re-read reuse it for their
            // WHERE clause.
            dp.Add(new DataParameter("IdProposta", DataType.Int, analisiProposteParam.IdFabbisognoProposta));

            // A table name cannot be bound as a parameter, so it is formatted into the text.
            sql.AppendFormat("SELECT * FROM {0} ", analisiProposteParam.TabellaDettagliProposte);
            sql.Append("WHERE IdFabbisognoProposta = @IdProposta ");

            analisiProposteParam.DettagliMovimentazione = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql.ToString(), dp);

            //Se ci sono più dettagli di movimentazione, verifico che ci sia
            //corrispondenza tra quantità su testata e dettaglio. In caso questi non
            //coincidano, allineo il dettaglio di movimentazione restituita con la qta
            //di articolo impostata su testata.
            //Questo caso, per ora, capita quado si usa la rottura automatica di un dettaglio
            //di movimentazione. In questo caso, i dettagli delle tabelle proposte sono diventati
            //diversi a causa dalla rottura e bisogna allinearli per evitare un errore
            //nel salvataggio
            if (analisiProposteParam.DettagliMovimentazione.Count == 1
                && !analisiProposteParam.GestitoLotti
                && !analisiProposteParam.GestitoMatricole
                && !analisiProposteParam.GestitoVarianti
                && !analisiProposteParam.Deposito1_GestisceUbicazioni)
            {
                // Alignment applies only to a single detail row of an item without lots, serials,
                // variants or bins. That row must carry the whole header quantity. For example, a
                // header of 10 with the row left at 6 after a split is rewritten to 10. A mismatch
                // in either the quantity or the base quantity rewrites both.
                if (analisiProposteParam.DettagliMovimentazione[0].QtaDettaglio != analisiProposteParam.Quantita
                    || analisiProposteParam.DettagliMovimentazione[0].QtaDettaglioBase != analisiProposteParam.QuantitaBase)
                {
                    // These are added to the same dp that still holds IdProposta, which the
                    // UPDATE's WHERE needs.
                    dp.Add(new DataParameter("QuantitaProposta", DataType.Decimal, analisiProposteParam.Quantita));
                    dp.Add(new DataParameter("QuantitaBaseProposta", DataType.Decimal, analisiProposteParam.QuantitaBase));

                    sql.Clear();
                    // Every row for the id is updated. Under the single-row guard above, that is
                    // exactly the row just read.
                    sql.AppendFormat("UPDATE {0} SET QtaDettaglio = @QuantitaProposta, QtaDettaglioBase = @QuantitaBaseProposta ", analisiProposteParam.TabellaDettagliProposte);
                    sql.Append("WHERE IdFabbisognoProposta = @IdProposta ");

                    // The stored rows are changed, not only the list in memory, so the saved
                    // details match the header.
                    db.ExecuteCommand(sql.ToString(), dp);

                    sql.Clear();
                    sql.AppendFormat("SELECT * FROM {0} ", analisiProposteParam.TabellaDettagliProposte);
                    sql.Append("WHERE IdFabbisognoProposta = @IdProposta ");

                    // Reading again makes the list reflect the stored values. The extra quantity
                    // parameters in dp are not referenced by this SELECT.
                    analisiProposteParam.DettagliMovimentazione = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql.ToString(), dp);
                }
            }
        }

        /// <summary>
        /// Metodo sovrascritto per lo storno della temporanea
        /// dei dettagli di movimentazione delle Analisi Proposte.
        /// </summary>
        protected override void StornaTemporaneaDettagliMovimentazione()
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            // Only this proposal's rows are deleted from the temporary table. Rows of other
            // proposals in the same table stay.
            sql.AppendFormat("DELETE FROM {0} ", Entity.TabellaTemporaneaDettagliMovimentazione.TableName);
            sql.Append("WHERE IdFabbisognoProposta = @IdFabbisognoProposta ");

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@IdFabbisognoProposta", DataType.Int, Entity.ParametriDettagli.IdFabbisognoProposta));

            db.ExecuteCommand(sql.ToString(), param);
        }
    }
}
