using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Modal engine that copies the images of one article into a temporary table and deletes the
    /// rows the user marks as selected.
    /// </summary>
    public class CancellazioneImmaginiArticoloEngine : ModalEngineBase
    {
        #region Contructor

        /// <summary>
        /// Inizializza la classe <see cref="CancellazioneImmaginiArticoloEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected CancellazioneImmaginiArticoloEngine(string itemName) : base(itemName) { }

        #endregion

        #region Property

        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected CancellazioneImmaginiArticoloEntity Entity { get { return (CancellazioneImmaginiArticoloEntity)mEntity; } }

        #endregion
        #region method override

        /// <summary>
        /// Legge l'entità di dominio.
        /// </summary>
        /// <param name="param">Parametri di chiamata del modulo.</param>
        /// <returns>L'entità di dominio.</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base read must run first because it creates mEntity, which the Entity property
            // casts and the next lines fill.
            mEntity = base.Read(param);
            CaricamentoImmaginiArticoloParamEntity inputParam = param as CaricamentoImmaginiArticoloParamEntity;
            // The article code has to be set before LeggiImmaginiArticolo, because that query
            // filters on it.
            Entity.Articolo = inputParam.Articolo;
            Entity.ElencoImmagini = LeggiImmaginiArticolo();
            return mEntity;
        }

        /// <summary>
        /// Esegue l'azione associata.
        /// </summary>
        /// <param name="actionName">Il nome dell'azione.</param>
        /// <returns>Un oggetto <see cref="ResultEntity"/>.</returns>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            switch (actionName)
            {
                // Any other action name returns an empty ResultEntity with no messages.
                case "EliminaImmagini":
                    result = EliminaImmagini();
                    break;
            }
            return result;
        }

        #endregion



        #region Private Method

        /// <summary>
        /// Elimina le immagini selezionate.
        /// </summary>
        /// <returns>Il risultato dell'eliminazione delle immagini.</returns>
        private ResultEntity EliminaImmagini()
        {
            ResultEntity result = new ResultEntity();
            StringBuilder stb = new StringBuilder();

            // Only rows flagged as selected in the temporary table are read back.
            DataParameter param = new DataParameter("@IsSelected", DataType.Int, TempTableColumnIsSelected.Selected);
            DataDB db = DataDBFactory.DBCreate();
            DataTable tableRead = new DataTable();

            // Istruzione per recuperare tutte gli id delle immagini selezionate.
            stb.AppendFormat("SELECT IdImmagine FROM {0} ", Entity.ElencoImmagini.TableName);
            stb.Append("WHERE IsSelected = @IsSelected ");
            db.ExecuteRead(tableRead, stb.ToString(), param);

            // With no selected rows nothing is deleted, and a warning is returned instead of the
            // success message.
            if (tableRead.Rows.Count > 0)
            {
                // converto la lista di id in una stringa con i valori separati da virgola.
                string idImmaginiList = string.Empty;
                // Ids are joined with commas, so ids 4, 7 and 9 give "4,7,9" for the IN list. The
                // first id starts the string without a leading comma.
                foreach (DataRow dr in tableRead.Rows)
                {
                    if (string.IsNullOrWhiteSpace(idImmaginiList))
                    {
                        idImmaginiList = DataTableHelper.GetField<int>(dr, "IdImmagine").ToString();
                    }
                    else
                    {
                        idImmaginiList = idImmaginiList + "," + DataTableHelper.GetField<int>(dr, "IdImmagine").ToString();
                    }
                }

                var p = new DataParameters();
                // The article code is also filtered, so the delete only touches this article's
                // images.
                p.Add(new DataParameter("@CodArt", DataType.String, Entity.Articolo));

                stb.Clear();
                stb.Append("DELETE FROM MAGImmaginiArticoli ");
                stb.AppendFormat("WHERE CodArt = @CodArt AND IdImmagine IN ({0}) ", idImmaginiList);
                db.ExecuteCommand(stb.ToString(), p);

                result.MessageList.Add(new MessageItem("Immagini eliminate con successo.", -1, MessageType.Info));

            }
            else
            {
                result.MessageList.Add(new MessageItem("Non sono state selezionate immagini da eliminare.", -1, MessageType.Warning));

            }

            return result;
        }

        /// <summary>
        /// Recupera la lista delle immagini associate al'articolo.
        /// </summary>
        /// <returns>Una lista di immagini.</returns>
        private TempTable LeggiImmaginiArticolo()
        {
            StringBuilder sb = new StringBuilder();
            DataParameter param = new DataParameter("@CodArt", DataType.String, Entity.Articolo);
            DataDB db = DataDBFactory.DBCreate();
            sb.Append("SELECT IdImmagine, CodArt, NomeFile, Predefinita ");
            // The query selects into the placeholder table, and CreateTempTable builds the
            // ElencoImmagini temporary table from it.
            sb.AppendFormat("INTO {0} FROM MAGImmaginiArticoli ", TempTablePlaceHolder);
            sb.Append("WHERE CodArt = @CodArt ");

            return CreateTempTable<ImmagineArticoloDaElminiare>("ElencoImmagini", sb.ToString(), param);
        }

        #endregion
    }
}
