/*
 * Shared base for card engines built on this lot entity type, such as the lot engine, covering
 * reads, copies and a check of mandatory attributes. A key of -1 or 0 is treated as a new card.
 * Any other key loads the record and then fills in warehouse parameters, the article's quality
 * flag and its attribute family before calling the abstract ImpostaFlag. Validation matches the
 * family's attributes to the entity's fixed attribute slots by position within each data type, and
 * lists the mandatory ones left empty in a single warning.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System;
using System.Data;
using System.Linq;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Abstract base; derived engines supply ImpostaFlag.
    /// </summary>
    public abstract class AnagraficaLottiMatricoleEngineBase : CardEngineBase
    {

        protected AnagraficaLottiMatricoleEngineBase(string item) : base(item)
        {
        }

        protected AnagraficaLottiMatricoleEntityBase Entity => (AnagraficaLottiMatricoleEntityBase)mBusinessEntity;

        /// <summary>
        /// A new card always goes through ReadNoAnagrafica.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            ReadNoAnagrafica();

            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // Keys -1 and 0 both mean "no record" and produce a new card; Convert.ToInt32 throws
            // if the key cannot be converted.
            if (Convert.ToInt32(pkValue) == -1 || Convert.ToInt32(pkValue) == 0)
            {
                ReadNoAnagrafica();
            }
            else
            {
                base.Read(pkValue, onlyBrowsing);

                ParametriAziendaMagazzino parametriAzienda = AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
                Entity.AbilitaGestioneAttributiDettagli = parametriAzienda.AbilitaGestioneAttributiDettagli;

                ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(base.AlbeTor, Entity.Articolo);
                // The article counts as quality-managed when it has a non-zero test class id.
                Entity.Articolo_GestitoQualita = prodotto.IdClasseCollaudo != 0;

                // The family is loaded only with an article and attributes enabled; otherwise it
                // stays as read, and the mandatory check skips a null family.
                if (!string.IsNullOrWhiteSpace(Entity.Articolo) && Entity.AbilitaGestioneAttributiDettagli)
                {
                    Entity.FamigliaAttributi = AlbeTorCommon.GetFamigliaAttributi(base.AlbeTor, prodotto.CodFamigliaAttributi);
                }

                // Called last so derived engines can use the article and class data already on the
                // entity.
                ImpostaFlag();
            }

            return Entity;
        }

        /// <summary>
        /// Derived engines set their automatic flags from article data here.
        /// </summary>
        protected abstract void ImpostaFlag();

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            return Entity;
        }

        /// <summary>
        /// A copy takes the year of the application date, and loses its description when automatic
        /// loading was on in the copied data.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            Entity.Anno = UserContext.Current.DataApplicazione.Year; ;
            if (Entity.CaricoAutomatico) Entity.Descrizione = string.Empty;
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // The mandatory-attribute check is skipped when warnings are turned off or the company
            // has attributes disabled.
            if (!Entity.WarningOff && Entity.AbilitaGestioneAttributiDettagli) CheckAttributiObbligatori(messageList);
        }

        /// <summary>
        /// Runs the engine base's plain read (not this class's override), then sets the year and
        /// the attribute switch; no article lookup or ImpostaFlag call happens here.
        /// </summary>
        protected virtual void ReadNoAnagrafica()
        {
            base.Read();
            
            Entity.Anno = UserContext.Current.DataApplicazione.Year;
            ParametriAziendaMagazzino parametriAzienda = AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
            Entity.AbilitaGestioneAttributiDettagli = parametriAzienda.AbilitaGestioneAttributiDettagli;
        }

        /// <summary>
        /// Boolean attributes are ignored; the others are matched to slots by their position within
        /// each type, and each counter advances whether or not the attribute is mandatory.
        /// </summary>
        private void CheckAttributiObbligatori(MessageList messageList)
        {
            string attributiMancanti = "";

            int countText = 1;

            int countDate = 1;

            int countNum = 1;

            if (Entity.FamigliaAttributi == null) return;

            // Example: String "Colore" mandatory, Intero "Peso" optional, Decimal "Spessore"
            // mandatory; Spessore maps to AttributoNum2, because integers and decimals share one
            // counter.
            foreach (Attributo attributo in Entity.FamigliaAttributi.Attributi.Where(a => a.TipoDato != TipoDatoAttributo.Boolean))
            {
                switch (attributo.TipoDato)
                {
                    case TipoDatoAttributo.String:
                        switch (countText)
                        {
                            case 1:
                                if (attributo.Obbligatorio == true && string.IsNullOrWhiteSpace(Entity.AttributiDettagli.AttributoText1)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 2:
                                if (attributo.Obbligatorio == true && string.IsNullOrWhiteSpace(Entity.AttributiDettagli.AttributoText2)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 3:
                                if (attributo.Obbligatorio == true && string.IsNullOrWhiteSpace(Entity.AttributiDettagli.AttributoText3)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 4:
                                if (attributo.Obbligatorio == true && string.IsNullOrWhiteSpace(Entity.AttributiDettagli.AttributoText4)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 5:
                                if (attributo.Obbligatorio == true && string.IsNullOrWhiteSpace(Entity.AttributiDettagli.AttributoText5)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 6:
                                if (attributo.Obbligatorio == true && string.IsNullOrWhiteSpace(Entity.AttributiDettagli.AttributoText6)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 7:
                                if (attributo.Obbligatorio == true && string.IsNullOrWhiteSpace(Entity.AttributiDettagli.AttributoText7)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 8:
                                if (attributo.Obbligatorio == true && string.IsNullOrWhiteSpace(Entity.AttributiDettagli.AttributoText8)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 9:
                                if (attributo.Obbligatorio == true && string.IsNullOrWhiteSpace(Entity.AttributiDettagli.AttributoText9)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 10:
                                if (attributo.Obbligatorio == true && string.IsNullOrWhiteSpace(Entity.AttributiDettagli.AttributoText10)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                        }
                        // Only 10 text slots exist; an 11th string attribute advances the counter
                        // but is never checked.
                        countText++;
                        break;

                    case TipoDatoAttributo.Date:
                        switch (countDate)
                        {
                            case 1:
                                if (attributo.Obbligatorio == true && DBHelper.IsNullDate(Entity.AttributiDettagli.AttributoDate1)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 2:
                                if (attributo.Obbligatorio == true && DBHelper.IsNullDate(Entity.AttributiDettagli.AttributoDate2)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 3:
                                if (attributo.Obbligatorio == true && DBHelper.IsNullDate(Entity.AttributiDettagli.AttributoDate3)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 4:
                                if (attributo.Obbligatorio == true && DBHelper.IsNullDate(Entity.AttributiDettagli.AttributoDate4)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 5:
                                if (attributo.Obbligatorio == true && DBHelper.IsNullDate(Entity.AttributiDettagli.AttributoDate5)) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                        }
                        // Only 5 date slots exist; later date attributes are not checked.
                        countDate++;
                        break;

                    case TipoDatoAttributo.Intero:
                    case TipoDatoAttributo.Decimal:
                        switch (countNum)
                        {
                            case 1:
                                // Zero counts as missing for numeric attributes, so a mandatory
                                // value of 0 is always reported.
                                if (attributo.Obbligatorio == true && Entity.AttributiDettagli.AttributoNum1 == 0) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 2:
                                if (attributo.Obbligatorio == true && Entity.AttributiDettagli.AttributoNum2 == 0) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 3:
                                if (attributo.Obbligatorio == true && Entity.AttributiDettagli.AttributoNum3 == 0) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 4:
                                if (attributo.Obbligatorio == true && Entity.AttributiDettagli.AttributoNum4 == 0) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                            case 5:
                                if (attributo.Obbligatorio == true && Entity.AttributiDettagli.AttributoNum5 == 0) attributiMancanti += attributo.Descrizione + ", ";
                                break;
                        }
                        countNum++;
                        break;
                }
            }

            if (attributiMancanti.Length > 0)
            {
                // Drops the trailing ", "; in the example above, empty Text1 and Num2 give
                // "Colore, Spessore".
                attributiMancanti = attributiMancanti.Substring(0, attributiMancanti.Length - 2);

                string messaggio = "I seguenti attributi sono indicati come obbligatori nella famiglia attributi: " +
                                    Environment.NewLine +
                                    attributiMancanti +
                                    ".";

                // Every missing attribute is reported in one warning with index -1.
                messageList.Add(new MessageItem(messaggio, -1, MessageType.Warning));
            }
        }
    }
}
