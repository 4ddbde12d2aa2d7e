using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Percipienti
{
    /// <summary>
    /// Classe Engines per la gestione della tabella delle causali percipienti
    /// </summary>
    public class CausaliPercipientiEngine : CardEngineBase
    {

        #region "--- Costruttori e distruttori ---"

        /// <summary>
        /// contruttore della classe 
        /// </summary>
        /// <param name="item"></param>
        protected CausaliPercipientiEngine(string item)
               : base(item)
        {

        }
        #endregion

        #region "--- Properties Protected ---"

        /// <summary>
        /// Proprietà che restituisce l'Entity di tipo CausaliPercipientiEntity.
        /// </summary>
        /// <returns>Oggetto di tipo CausaliPercipientiEntity</returns>
        protected CausaliPercipientiEntity Entity
        {
            get
            {
                return (CausaliPercipientiEntity)this.mBusinessEntity;
            }
        }
        #endregion

        #region "--- Method Protected ---"

        /// <summary>
        /// Runs the base checks first, then adds an Enasarco warning. It is a warning, not an
        /// error, so the save still goes ahead: a nonzero Enasarco percentage with a zero taxable
        /// percentage is stored, and the message says Enasarco will not be calculated.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            //  Il controllo se è stata inserita la percentuale imponibile solo quando l'enasarco è diverso da 0
            if (Entity.PercentualeEnasarco != 0 && Entity.PercentualeImponibileEnasarco == 0)
                messageList.Add(new MessageItem("E' stata definitiva una percentuale enasarco, ma la percentuale imponibile è zero. L'enasarco non verrà calcolato", -1, MessageType.Warning));
        }

        /// <summary>
        /// Browsing
        /// </summary>
        /// <param name="pkValue">Chiave della causale da caricare</param>
        /// <param name="onlyBrowsing">Indica se il caricamento è in sola consultazione</param>
        /// <returns>L'Entity</returns>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The base load comes first, so the values set below go onto the entity it produced
            // and are not replaced by it.
            base.Read(pkValue, onlyBrowsing);

            ImpostaParametri();

            CausaliPercipientiDataLayer causaliPercipientiDataLayer = CreateDataLayer<CausaliPercipientiDataLayer>("CausaliPercipientiDataLayer");
            // Only the load by key checks whether the reason code is already used in movements;
            // the blank-page Read has no code to check.
            Entity.CausaleMovimentata = causaliPercipientiDataLayer.CheckCausaleMovimentata(Entity.Causale);

            return this.Entity;

        }

        /// <summary>
        /// Caricamento pagina
        /// </summary>
        /// <returns>L'Entity</returns>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            ImpostaParametri();

            return this.Entity;

        }

        private void ImpostaParametri()
        {
            // The validity-date flag is copied from the company parameters on every load, so the
            // page follows the current setting.
            ParametriAziendaMagazzino  parametri = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);

            Entity.AbilitaGestioneDateValidita = parametri.AbilitaGestioneDateValidita;

        }
        #endregion

    }
}
