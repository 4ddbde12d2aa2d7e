/*
 * Sets up the modal form that imports trips into the timesheet. Read fills the form's defaults
 * from the call parameters and the company timesheet settings. CheckEntity then warns about a
 * missing travel regime before the engine proceeds.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.TimeSheet
{
    public class ImportazioneTrasfertaTimeSheetEngine : ModalEngineBase
    {
        #region Costruttori

        protected ImportazioneTrasfertaTimeSheetEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Proprietà

        public ImportazioneTrasfertaTimeSheetEntity Entity => (ImportazioneTrasfertaTimeSheetEntity)mEntity;

        #endregion

        #region Controlli

        /// <summary>
        /// Runs the base checks first and then adds one extra message. That message is typed Info,
        /// and its own text says the travel rows are still added, so an empty travel regime is
        /// reported but not rejected.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);

            if (Entity.GeneraRigheViaggio
              && string.IsNullOrEmpty(Entity.DefaultRegimeOrarioViaggio))
            {
                messageList.Add(new MessageItem("Regime Orario di Viaggio non impostato. Le righe verranno aggiunte comunque.", -1, MessageType.Info));
            }
        }

        #endregion

        #region Operazioni sui dati

        /// <summary>
        /// Both generation flags start on. The standard regime comes from the
        /// "DefaultRegimeOrarioStandard" call parameter. The travel regime comes from the company's
        /// RegimeViaggioDefault. Each code is looked up with GetRegimeOrario only to copy its
        /// Descrizione into the entity, so the form can show a label next to the code.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.GeneraRigheOrdinarie = true;
            Entity.GeneraRigheViaggio = true;

            Entity.DefaultRegimeOrarioStandard = param.Parameters.FindByName("DefaultRegimeOrarioStandard").Value.ToString();
            
            RegimeOrario regime = AlbeTorTimeSheet.GetRegimeOrario(AlbeTor, Entity.DefaultRegimeOrarioStandard);
            Entity.DescrizioneDefaultRegimeOrarioStandard = regime.Descrizione;
            
            ParametriAziendaTimesheet parametriAzienda = AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor);

            Entity.DefaultRegimeOrarioViaggio = parametriAzienda.RegimeViaggioDefault;
            RegimeOrario regimeViaggio = AlbeTorTimeSheet.GetRegimeOrario(AlbeTor, Entity.DefaultRegimeOrarioViaggio);
            Entity.DescrizioneDefaultRegimeOrarioViaggio = regimeViaggio.Descrizione;
            
            
            return Entity;
        }

        #endregion
    }
}
