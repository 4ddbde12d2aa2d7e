/*
 * Manages a work order sent to a subcontractor as a purchase-document engine. On load it marks the
 * document as not invoiceable and copies the warehouse validity-date setting. A new document gets
 * its defaults from the subcontractor parameters, and validation rejects a document with no
 * finished-product row. During a save, DeletePreviousData snapshots the stored
 * PASDocDettaglioEvasione rows before the base runs. Update then writes their subcontractor and
 * processed quantities back after the base has saved the document.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Magazzino;

namespace Pellarex.Terzisti
{
    public class OrdineDiLavorazioneEngine : DocumentoAcquistoEngine
    {
        #region Costruttori

        protected OrdineDiLavorazioneEngine(String item)
            : base(item)
        {
        }
        #endregion

        #region Proprieta'

        /// <summary>
        /// Typed view of mBusinessEntity; the explicit cast throws if the base holds a different,
        /// non-null entity type.
        /// </summary>
        protected OrdineDiLavorazioneEntity Entity
        {
            get { return (OrdineDiLavorazioneEntity)mBusinessEntity; }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// The base load runs first, so forcing StatoFatturazione to NonFatturabile here overrides
        /// whatever invoicing state the base may have loaded.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            Entity.StatoFatturazione = StatoFatturazioneDocumento.NonFatturabile;
            ImpostaParametri();

            return Entity;
        }

        /// <summary>
        /// After the base copies from another entity, each work-order row's DataInvioMateriePrime
        /// is reset to DBHelper.NullDateValue, so the copy starts with no raw-material dispatch
        /// date. The argument is returned, not Entity.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            foreach (var riga in Entity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>())
                riga.DataInvioMateriePrime = DBHelper.NullDateValue;

            return entity;
        }

        private void ImpostaParametri()
        {
            ParametriAziendaMagazzino parMag = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.AbilitaGestioneDateValidita = parMag.AbilitaGestioneDateValidita;
        }

        /// <summary>
        /// Stores the invoicing state as its int enum value, alongside whatever the base adds to
        /// the bag.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);
            dataBag.Add("StatoFatturazione", (int)Entity.StatoFatturazione);
        }

        protected override void CheckUpdateSlaves(MessageList messageList)
        {
            base.CheckUpdateSlaves(messageList);

            // Counts rows of type ProdottoFinito; a document holding only MateriaPrima rows, or no
            // rows at all, gets an error message with code -1.
            if (Entity.RigheDocumento.Where(a => a.TipoRiga == TipoRigaDocumento.ProdottoFinito).Count() == 0)
                messageList.Add(new MessageItem("Inserire almeno un Prodotto Finito.", -1, MessageType.Error));
        }

        protected override void ImpostaDocumentoInNuovo(bool applicaDefault)
        {
            base.ImpostaDocumentoInNuovo(applicaDefault);

            ParametriAziendaTerzisti parTer = AlbeTorCommon.GetParametriAziendaTerzisti(AlbeTor);

            // Deposito is cleared on every new document, whether or not the subcontractor
            // parameters are valid.
            Entity.Deposito = string.Empty;

            if (parTer.IsValid)
            {
                Entity.CausaleMagazzino = parTer.CausaleProdottoFinito;
                // The causale is looked up and applied to the header only when it is non-blank and
                // the lookup returns a valid record.
                if (string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) == false)
                {
                    var causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino);

                    if (causale.IsValid)
                        Entity.SetCausaleMagazzinoTesta(causale, applicaDefault);
                }

                // Analytics flags are copied only when defaults are requested, so a call with
                // applicaDefault false keeps the entity's current values.
                if (applicaDefault)
                {
                    Entity.GeneraAnaliticaComTerz = parTer.GeneraAnaliticaComTerz;
                    Entity.TipoGenerazioneMovimentoAna = parTer.TipoGenerazioneMovAnalitica;
                }
            }

            // A CodCausaleCommessa paired with any split type other than Nessuno is cleared
            // together with that split type, leaving the header with no analytic allocation.
            if (string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa) == false && Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                Entity.CodCausaleCommessa = string.Empty;
                Entity.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
            }
        }

        /// <summary>
        /// Rows of PASDocDettaglioEvasione for this document, captured in DeletePreviousData and
        /// replayed in Update; null until DeletePreviousData has run.
        /// </summary>
        List<RigaDettaglioEvasioneTerzista> mDettaglioEvasioneProduzione;

        /// <summary>
        /// The snapshot is taken before calling the base, so the quantities are read as stored
        /// before the previous data is deleted.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, Object primaryKeyValue)
        {
            var query = "SELECT * FROM PASDocDettaglioEvasione WHERE IdDoc = @IdDoc ";
            mDettaglioEvasioneProduzione = db.ExecuteRead<List<RigaDettaglioEvasioneTerzista>>(query, new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));

            base.DeletePreviousData(db, primaryKeyValue);
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);

            // Only added or modified documents get their quantities restored; the foreach below
            // needs mDettaglioEvasioneProduzione to have been filled by DeletePreviousData.
            if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("UPDATE PASDocDettaglioEvasione SET QtaTerzista = @QtaTerzista, QtaTerzistaBase = @QtaTerzistaBase, QtaLavorata = @QtaLavorata, QtaLavorataBase = @QtaLavorataBase ");
                // Each row is matched on its full five-part key; a captured row whose key no
                // longer exists after the base save simply updates nothing.
                sb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga AND NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMov AND NrDettaglioEvasione = @NrDettaglioEvasione ");

                foreach (var row in mDettaglioEvasioneProduzione)
                {
                    DataParameters parameters = new DataParameters();

                    parameters.Add(new DataParameter("@IdDoc", DataType.Int, row.IdDocumento));
                    parameters.Add(new DataParameter("@IdRiga", DataType.Int, row.IdRiga));
                    parameters.Add(new DataParameter("@NrDettaglio", DataType.Int, row.NrDettaglio));
                    parameters.Add(new DataParameter("@NrDettaglioMov", DataType.Int, row.NrDettaglioMovimentazione));
                    parameters.Add(new DataParameter("@NrDettaglioEvasione", DataType.Int, row.NrDettaglioEvasione));
                    parameters.Add(new DataParameter("@QtaTerzista", DataType.Decimal, row.QtaTerzista));
                    parameters.Add(new DataParameter("@QtaTerzistaBase", DataType.Decimal, row.QtaTerzistaBase));
                    parameters.Add(new DataParameter("@QtaLavorata", DataType.Decimal, row.QtaLavorata));
                    parameters.Add(new DataParameter("@QtaLavorataBase", DataType.Decimal, row.QtaLavorataBase));

                    // The same SQL text is executed once per captured row, each time with a fresh
                    // parameter set.
                    db.ExecuteCommand(sb.ToString(), parameters);
                }
            }
        }

        #endregion
    }
}
