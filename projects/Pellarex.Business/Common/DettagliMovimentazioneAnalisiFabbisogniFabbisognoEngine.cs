#region ==========> Using <==========

using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Common
{
    /// <summary>
    /// Engine per la determinazione dei dettagli movimentazione di un
    /// fabbisogno
    /// </summary>
    public class DettagliMovimentazioneAnalisiFabbisogniFabbisognoEngine : DettagliMovimentazioneEngine
    {
        #region ==========> Constructor <==========

        /// <summary>
        /// Costruttore standard del motore del modale Dettagli Movimentazione
        /// </summary>
        /// <param name="itemName">Nome Item Property</param>
        protected DettagliMovimentazioneAnalisiFabbisogniFabbisognoEngine(string itemName)
            : base(itemName) { }

        #endregion

        /// <summary>
        /// Espone la tipizzazione del modal entity di Dettagli Movimentazione
        /// Analisi Fabbisogni Fabbisogno
        /// </summary>
        private DettagliMovimentazioneModalEntity Entity
        {
            // The cast assumes the base engine created mEntity as a
            // DettagliMovimentazioneModalEntity. Any other type throws InvalidCastException here.
            get { return (DettagliMovimentazioneModalEntity)this.mEntity; }
        }

        /// <summary>
        /// Metodo sovrascritto per la lettura del modal entity di Dettagli
        /// Movimentazione Analisi Fabbisogni Fabbisogno.
        /// Esegue una query per ottenere i dettagli di movimentazione del
        /// fabbisogno e poi sovrascrive il metodo padre che si occupa di gestire
        /// la tabella temporanea per la visualizzazione
        /// </summary>
        /// <param name="param">Parametro per la ricerca</param>
        /// <returns>Modal entity di Dettagli Movimentazione</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            //Ottengo il parametro specifico
            //di Analisi Fabbisogni
            ParametriDettagliAnalisiFabbisogni analisiFabbisogniParam = param as ParametriDettagliAnalisiFabbisogni;

            // Determino i dettagli tramite la tabella dei dettagli fabbisogni
            DeterminaDettagliFabbisogno(analisiFabbisogniParam);

            // Utilizzo la base class per la lettura del modal entity
            base.Read(param);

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
            // Only rows with the IdFabbisognoProposta of the current parameters are kept. This is
            // the same key the query in DeterminaDettagliFabbisogno uses, so the filter and the
            // read agree on which rows belong to this requirement.
            return a.IdFabbisognoProposta == Entity.ParametriDettagli.IdFabbisognoProposta;
        }

        /// <summary>
        /// Determina i dettagli per la visualizzazione della movimentazione
        /// </summary>
        /// <param name="analisiFabbisogniParam">Parameter entity Fabbisogni</param>
        private void DeterminaDettagliFabbisogno(ParametriDettagliAnalisiFabbisogni analisiFabbisogniParam)
        {
            //Clausola per estrazione dei dettagli, presi dalla testa di Fabbisogno
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dp = new DataParameters();

            // The parameter must be a ParametriDettagliAnalisiFabbisogni. With any other type, the
            // as cast in Read yields null and this access throws.
            dp.Add(new DataParameter("IdFabbisogno", DataType.Int, analisiFabbisogniParam.IdFabbisognoProposta));

            sql.Clear();
            // A table name cannot be bound as a SQL parameter, so it is formatted into the text.
            // Only the id is bound.
            sql.AppendFormat("SELECT * FROM {0} ", analisiFabbisogniParam.TabellaDettagliFabbisogni);
            sql.Append("WHERE IdFabbisognoProposta = @IdFabbisogno ");

            // This replaces the previous list on the parameter. Read calls this before base.Read,
            // so the rows are in place when the base reads the same parameter.
            analisiFabbisogniParam.DettagliMovimentazione = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql.ToString(), dp);
        }
    }
}
