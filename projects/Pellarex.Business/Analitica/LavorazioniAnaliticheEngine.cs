/*
 * Reads and checks cards of internal or external processing items, chosen by the item name the
 * engine is built with. Each read stamps the processing type and two company settings on the
 * entity. A new card is rejected when its code already exists in MAGAnagraficaArticoli, and the
 * message names the type of the existing item.
 */
using System.Data;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using DataTableHelper = Pellarex.EstroAF.DataTableHelper;


namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine
    /// API_HIDE_MEMBER
    public class LavorazioniAnaliticheEngine : CardEngineBase
    {
        private TipoArticolo mTipoArticolo;

        protected LavorazioniAnaliticheEngine(string item) : base(item)
        {
            // Only these two names set a type; any other name leaves mTipoArticolo at the enum's
            // default value.
            switch (item)
            {
                case "LavorazioniInterne":
                    mTipoArticolo = TipoArticolo.LavorazioneInterna;
                    break;
                case "LavorazioniEsterne":
                    mTipoArticolo = TipoArticolo.LavorazioneEsterna;
                    break;
            }
        }

        protected LavorazioniAnaliticheEntity Entity => (LavorazioniAnaliticheEntity)mBusinessEntity;

        protected override AbstractCardEntity Read()
        {
            base.Read();

            // Both read paths set the same three values, so new and loaded cards carry the
            // engine's type and the current company settings.
            Entity!.TipologiaArticolo = mTipoArticolo;
            Entity.AbilitaDataFineValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            Entity.TipoAttivitaFluida = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor).TipoAttivitaFluida;

            return Entity!;
        }

        protected override AbstractCardEntity Read(object? pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            Entity!.TipologiaArticolo = mTipoArticolo;
            Entity.AbilitaDataFineValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            Entity.TipoAttivitaFluida = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor).TipoAttivitaFluida;

            return Entity!;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            if (Entity!.EntityState == CardEntityState.Added)
            {
                // Only new cards are checked for a duplicate code; the boolean result is ignored
                // because the error goes into messageList.
                OkInsert(messageList);
            }
        }

        private bool OkInsert(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable result = new();

            DataParameters parameters = new DataParameters
            {
                new DataParameter("@CodArt", DataType.String, Entity!.CodiceLavorazione)
            };

            db.ExecuteRead(result, "SELECT CodArt, TipoArticolo FROM MAGAnagraficaArticoli WHERE CodArt = @CodArt ", parameters);
            if (result.Rows.Count > 0)
            {
                // The {0} placeholder is filled with the label of the first matching row's
                // TipoArticolo, for example Cespite.
                messageList.Add(new MessageItem("Il Codice inserito è già utilizzato come {0}", -1, MessageType.Error, GetTipoArticolo(DataTableHelper.GetField<TipoArticolo>(result.Rows[0], "TipoArticolo"))));
            }

            // IsEmpty covers every message in the list, including any that base.CheckUpdate added
            // before this call.
            return messageList.IsEmpty;
        }

        private string GetTipoArticolo(TipoArticolo tipoArticolo)
        {
            switch (tipoArticolo)
            {
                case TipoArticolo.Articolo:
                    return "Articolo";
                case TipoArticolo.Cespite:
                    return "Cespite";
                case TipoArticolo.Costo:
                    return "Costo";
                case TipoArticolo.Lavorazione:
                    return "Lavorazione";
                case TipoArticolo.LavorazioneEsterna:
                    return "Lavorazione Esterna";
                case TipoArticolo.LavorazioneInterna:
                    return "Lavorazione Interna";
            }
            // Types without a label here give an empty string.
            return string.Empty;
        }

    } // class
} //namespace
