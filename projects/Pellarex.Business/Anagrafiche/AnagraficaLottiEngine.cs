/*
 * Card engine for lots that ties automatic load and unload to both the article and its lot
 * numbering class. Flags are computed from the article's automatic-lot setting combined with the
 * class settings, on read by key and when copying a card. Validation rejects a code already used
 * by another lot of the same article and checks the dates that the class needs. On insert, a
 * placeholder code is replaced by a generated one before the base save, and the result is pushed
 * into the data bag.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Data;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Lot card engine built on the shared base, which calls ImpostaFlag after a read by key.
    /// </summary>
    public class AnagraficaLottiEngine : AnagraficaLottiMatricoleEngineBase
    {
        protected AnagraficaLottiEngine(string item) : base(item)
        {
        }

        /// <summary>
        /// Typed view of the base business entity as a lot entity.
        /// </summary>
        protected AnagraficaLottiEntity Entity => (AnagraficaLottiEntity)mBusinessEntity;

        /// <summary>
        /// A copied lot first goes through the base copy, then has its code handled and its
        /// automatic flags recomputed for the new card.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            ImpostaLottiAutomatici();

            return Entity;
        }

        /// <summary>
        /// Only runs with an article set; each flag needs both the article's automatic-lot setting
        /// and the matching class flag, e.g. article automatic, class load on and unload off gives
        /// CaricoAutomatico true and ScaricoAutomatico false.
        /// </summary>
        protected override void ImpostaFlag()
        {
            if (!string.IsNullOrWhiteSpace(Entity.Articolo))
            {
                ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(base.AlbeTor, Entity.Articolo);
                Entity.ClasseNumerazioneEDI = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(base.AlbeTor, articolo.ClasseNumerazioneLotti);

                Entity.CaricoAutomatico = (articolo.LottiAutomatici && Entity.ClasseNumerazioneEDI.CaricoAutomatico);
                Entity.ScaricoAutomatico = (articolo.LottiAutomatici && Entity.ClasseNumerazioneEDI.ScaricoAutomatico);
            }
        }

        /// <summary>
        /// A duplicate code is an error; class-based checks run only when a valid numbering class
        /// was loaded.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            if (LottoDuplicato())
            {
                messageList.Add(new MessageItem("Codice Lotto già presente per questo articolo.", -1, MessageType.Error));
            }

            if (Entity.ClasseNumerazioneEDI != null && Entity.ClasseNumerazioneEDI.IsValid)
            {
                if (DBHelper.IsNullDate(Entity.DataCarico) && Entity.CaricoAutomatico)
                {
                    // A missing load date is an error only if any of the three code parameters
                    // uses the load date, because then the code cannot be generated.
                    if (Entity.ClasseNumerazioneEDI.ParametroDefinizioneCodice1 == TipoParametroCodiceLottoMatricola.DataCarico ||
                        Entity.ClasseNumerazioneEDI.ParametroDefinizioneCodice2 == TipoParametroCodiceLottoMatricola.DataCarico ||
                        Entity.ClasseNumerazioneEDI.ParametroDefinizioneCodice3 == TipoParametroCodiceLottoMatricola.DataCarico)
                    {
                        messageList.Add(new MessageItem(
                            "La Classe di Numerazione prevede l'utilizzo della Data di Carico nella generazione del Codice, occorre impostarla",
                            -1,
                            "DataCarico",
                            MessageType.Error));
                    }
                }

                // A missing expiry date under date-based automatic unloading is only a warning,
                // with DataScadenza as the field name.
                if (DBHelper.IsNullDate(Entity.DataScadenza) && Entity.ScaricoAutomatico)
                {
                    if (Entity.ClasseNumerazioneEDI.CriterioScarico == Enum.CriterioScarico.Data)
                    {
                        messageList.Add(new MessageItem(
                            "La Classe di Numerazione prevede l'utilizzo della Data Scadenza per lo scarico automatico",
                            -1,
                            "DataScadenza",
                            MessageType.Warning));
                    }
                }
            }
        }

        protected override void Update(DataDB db)
        {
            // The code is generated only for a new lot still holding the placeholder, and before
            // the base save so the stored row carries the real code; the description is set to the
            // same value.
            if (Entity.EntityState == CardEntityState.Added && Entity.Lotto == "<Da Assegnare>")
            {
                NumerazioneLottiMatricoleDataLayer numLotMatDAL =
                                    CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");

                Entity.Lotto = numLotMatDAL.GetCodice<ParametriLotti>(true, Entity.Articolo, Entity.DataCarico);
                Entity.Descrizione = Entity.Lotto;
            }

            base.Update(db);
        }

        /// <summary>
        /// Passes the possibly generated code and description on after the base values.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);
            dataBag.Add("Lotto", Entity.Lotto);
            dataBag.Add("Descrizione", Entity.Descrizione);
        }

        /// <summary>
        /// For a new card that has a code and automatic loading, the copied code is cleared; this
        /// test uses the flag as copied, before it is recomputed below.
        /// </summary>
        private void ImpostaLottiAutomatici()
        {
            if (Entity.EntityState == CardEntityState.Added)
            {
                if (!string.IsNullOrWhiteSpace(Entity.Lotto))
                {
                    if (Entity.CaricoAutomatico)
                    {
                        Entity.Lotto = string.Empty;
                    }
                }
            }

            // The recomputation runs whether or not an article is set, and overwrites both flags.
            ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(base.AlbeTor, Entity.Articolo);
            Entity.ClasseNumerazioneEDI = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(base.AlbeTor, articolo.ClasseNumerazioneLotti);

            Entity.CaricoAutomatico = (articolo.LottiAutomatici && Entity.ClasseNumerazioneEDI.CaricoAutomatico);
            Entity.ScaricoAutomatico = (articolo.LottiAutomatici && Entity.ClasseNumerazioneEDI.ScaricoAutomatico);
        }

        /// <summary>
        /// Reads lots with the same article and code on a connection of its own, not the save
        /// connection.
        /// </summary>
        private bool LottoDuplicato()
        {
            bool lottoDuplicato = false;
            StringBuilder sb = new StringBuilder();

            DataTable dt = new DataTable();

            DataParameters param = new DataParameters();

            param.Add(new DataParameter("Articolo", DataType.String, Entity.Articolo));
            param.Add(new DataParameter("Lotto", DataType.String, Entity.Lotto));

            sb.Append("SELECT * FROM MAGAnagraficaLotti WHERE CodArt = @Articolo AND CodLotto = @Lotto");

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteRead(dt, sb.ToString(), param);

            // A new lot is a duplicate if any row matches; a modified lot only if a matching row
            // has a different IdLotto; any other state returns false.
            if (Entity.EntityState == CardEntityState.Added)
            {
                lottoDuplicato = dt.Rows.Count > 0;
            }else if (Entity.EntityState == CardEntityState.Modified)
            {
                if (dt.Rows.Count > 0)
                {
                    foreach(DataRow dr in dt.Rows)
                    {
                        if(DataTableHelper.GetField<int>(dr, "IdLotto") != Entity.IdLotto)
                        {
                            lottoDuplicato = true;
                        }
                    }
                }
            }

            return lottoDuplicato;
        }


    }
}
