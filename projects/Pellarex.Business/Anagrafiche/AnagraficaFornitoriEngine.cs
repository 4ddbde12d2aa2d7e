/*
 * Extends the operational registry card engine for suppliers by hooking into the base read,
 * validation and save steps. The read paths shown (new card, by key, from a template, from another
 * entity) end by copying the company's split-payment setting onto the entity. Reads by key also
 * refresh each questionnaire row from its module when a qualification class is set. Validation
 * adds warnings for contradictory tax flags and for self-employment codes outside a fixed list.
 * Saving uses the quality data layer field: PrepareUpdate builds it, DeletePreviousData rebuilds
 * it for a deletion and relies on the PrepareUpdate instance for a modification, and Update saves
 * the declaration state through it.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Qualita;
using System.Text;
using System.Linq;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Supplier card engine; each override calls its base first and then adds supplier-specific
    /// work.
    /// </summary>
    public class AnagraficaFornitoriEngine : AnagraficaOperativaEngine
    {
        /// <summary>
        /// Quality data layer, null until InitQualitaDAL runs; each call replaces it with a new
        /// instance loaded from the current entity.
        /// </summary>
        QualitaDataLayer mQualitaDAL;

        protected AnagraficaFornitoriEngine(string item) : base(item)
        {
        }

        /// <summary>
        /// Typed view of the base business entity; the cast throws if the card holds a different
        /// entity type.
        /// </summary>
        protected AnagraficaFornitoriEntity Entity => (AnagraficaFornitoriEntity)mBusinessEntity;

        /// <summary>
        /// New empty card: after the base read, only the split-payment flag is filled in from
        /// company parameters.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            ImpostaAziendaSplit();

            return Entity;
        }

        /// <summary>
        /// Existing card loaded by key; questionnaire rows are touched only when the supplier has a
        /// non-empty qualification class.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            if (!string.IsNullOrEmpty(Entity.AltriDati.ClasseQualificazione))
            {
                foreach (RigaQuestionari rigaQuestionario in Entity.RigheQuestionari)
                {
                    // The module's current revision and simplified flag overwrite whatever the
                    // stored row carried.
                    Modulo modulo = AlbeTorGestioneQualita.GetModulo(base.AlbeTor, rigaQuestionario.IdModulo, true);
                    rigaQuestionario.IdRevisione = modulo.IdRevisione;
                    rigaQuestionario.Semplificato = modulo.Semplificato;
                }
            }

            ImpostaAziendaSplit();

            return Entity;
        }

        /// <summary>
        /// Copies the company's split-payment setting onto the entity; when the parameters are not
        /// valid, the flag keeps the value the base read left.
        /// </summary>
        private void ImpostaAziendaSplit()
        {
            ParametriAziendaContabili parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor);

            if (parametriAzienda.IsValid)
            {
                Entity.AltriDati.AziendaSoggettaSplitPaymentPassivo = parametriAzienda.AziendaSplitPayment;
            }
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            // A card built from a template must not inherit the quality update date, so it is
            // reset to the null date.
            Entity.AltriDati.DataUltimoAggiornamentoQualita = DBHelper.NullDateValue;

            ImpostaAziendaSplit();

            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            // Same reset as for templates: a copied supplier starts with no quality update date.
            Entity.AltriDati.DataUltimoAggiornamentoQualita = DBHelper.NullDateValue;

            ImpostaAziendaSplit();

            return Entity;
        }

        /// <summary>
        /// After the base sets up edit mode, the stored sex code is mapped onto the radio value the
        /// UI binds to.
        /// </summary>
        protected override void ImpostaAnagraficaInModifica(bool onlyBrowsing)
        {
            base.ImpostaAnagraficaInModifica(onlyBrowsing);
            SetSessoComboFromObject();
        }

        protected override void PrepareUpdateSpecializzata()
        {
            base.PrepareUpdateSpecializzata();

            // Only natural persons keep a sex selection; for any other supplier it is reset to 0
            // before saving.
            if (!Entity.AltriDati.PersonaFisica) Entity.AltriDati.SessoRadio = 0;
        }

        /// <summary>
        /// Checks run only for Added or Modified cards, so a deletion adds no messages here; every
        /// message added directly is a warning with index -1.
        /// </summary>
        protected override void CheckUpdateSpecializzata(MessageList messageList)
        {
            base.CheckUpdateSpecializzata(messageList);

            AnagraficheDataLayer dal;

            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    dal = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");

                    if (Entity.AltriDati.Terzista) 
                    {
                        // Subcontractor consistency is checked by the data layer, which adds its
                        // own messages to the same list.
                        dal.OkSalvaTerzisti(Entity.AltriDati.DepositoTerzista, Entity.EntityState, Entity.IdAnagrafica, messageList);
                    }

                    if (Entity.AltriDati.EntePubblico && Entity.AltriDati.IsInSospensione) 
                    {
                        messageList.Add(new MessageItem(
                            "L'anagrafica è stata indicata come ente pubblico e in sospensione di imposta",
                            -1,
                            MessageType.Warning));
                    }

                    // The cast to the base registry entity is needed to reach the nation data; the
                    // two warnings below apply only to EU nations.
                    if (((AnagraficaEntity)Entity).NazioneEDI.TipoNazione == Enum.TipoNazione.Cee) 
                    {
                        if (Entity.AltriDati.ReverseCharge) 
                        {
                            messageList.Add(new MessageItem(
                                "L'anagrafica è stata indicata come intracomunitaria e reverse charge",
                                -1,
                                MessageType.Warning));
                        }

                        if (Entity.AltriDati.IsInSospensione) 
                        {
                            messageList.Add(new MessageItem(
                                "L'anagrafica è stata indicata come intracomunitaria e in sospensione",
                                -1,
                                MessageType.Warning));
                        }
                    }

                    // A code of 0 means none is set; each non-zero code is checked separately, and
                    // the label tells which field is wrong, e.g. CodLavAutSpese = 3 produces "Il
                    // Codice Lavoro Autonomo Spese Non Soggette a RA non è un codice gestito".
                    if (Entity.AltriDati.CodLavAutPercipiente != 0)
                    {
                        CheckCodiceLavoroAutonomo(Entity.AltriDati.CodLavAutPercipiente, messageList, "Compenso");
                    }
                    if (Entity.AltriDati.CodLavAutSpese != 0)
                    {
                        CheckCodiceLavoroAutonomo(Entity.AltriDati.CodLavAutSpese, messageList, "Spese Non Soggette a RA");
                    }
                    if (Entity.AltriDati.CodLavAutBolli != 0)
                    {
                        CheckCodiceLavoroAutonomo(Entity.AltriDati.CodLavAutBolli, messageList, "Bolli");
                    }

                    // AziendaSoggettaSplitPaymentPassivo comes from ImpostaAziendaSplit at read
                    // time, so this warning reflects the company setting, not a user choice.
                    if (Entity.AltriDati.Percipiente && Entity.AltriDati.AziendaSoggettaSplitPaymentPassivo && !Entity.AltriDati.NoSoggettoSplitPayment)
                    {
                        messageList.Add(new MessageItem(
                            "Attenzione! L'azienda è soggetta a Split Payment e l'anagrafica è percipiente, ma non è presente il flag Non soggetto a split payment",
                            -1,
                            MessageType.Warning));
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds one warning naming the field when the code is not in the accepted list.
        /// </summary>
        private void CheckCodiceLavoroAutonomo(short codLavAut, MessageList messageList, string tipoCodice)
        {
            if (!IsCodiceLavoroAutonomoGestito(codLavAut))
            {
                messageList.Add(new MessageItem(
                    "Il Codice Lavoro Autonomo " + tipoCodice + " non è un codice gestito",
                    -1,
                    MessageType.Warning));
            }
        }

        /// <summary>
        /// Fixed list of accepted codes: for example, 9 and 21 return true, while 10 and 3 return
        /// false.
        /// </summary>
        private bool IsCodiceLavoroAutonomoGestito(short codLavoroAutonomo)
        {
            switch (codLavoroAutonomo)
            {
                case 2:
                case 4:
                case 6:
                case 8:
                case 9:
                case 13:
                case 14:
                case 15:
                case 21:
                case 22:
                case 23:
                case 24:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds the quality data layer from the entity after the base preparation, so Update and
        /// DeletePreviousData see the rows being saved.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            InitQualitaDAL();
        }

        /// <summary>
        /// After the base save, Added and Modified cards persist the declaration state; a Deleted
        /// card instead removes its supplier nature rows.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);

            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
            {
                mQualitaDAL.SalvaStatoDichiarazione(db);
            }

            if(Entity.EntityState == CardEntityState.Deleted)
            {
                Update_DeleteNatureFornitore(db);
            }
        }

        /// <summary>
        /// Parameterised delete of every TELNatureFornitore row for this supplier's IdAnagrafica,
        /// run on the caller's connection.
        /// </summary>
        private void Update_DeleteNatureFornitore(DataDB db)
        {
            StringBuilder sb = new StringBuilder();

            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));

            sb.Clear();
            sb.Append("DELETE TELNatureFornitore WHERE IdAnagrafica = @IdAnagrafica ");
            db.ExecuteCommand(sb.ToString(), param);
        }

        /// <summary>
        /// Added cards skip this step; a Deleted card gets a fresh data layer here, while a
        /// Modified card uses the one built in PrepareUpdate, so that must have run first.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);

            if (Entity.EntityState == CardEntityState.Deleted)
            {
                InitQualitaDAL();
            }

            if (Entity.EntityState == CardEntityState.Deleted || Entity.EntityState == CardEntityState.Modified)
            {
                mQualitaDAL.CancellaStatoDichiarazione(db, Entity.EntityState);
            }
        }

        /// <summary>
        /// When a card is copied, questionnaire rows are detached from the source: owner id 0,
        /// dates and number cleared, score 0 and status set back to under audit.
        /// </summary>
        protected override void ImpostaAnagraficaReadFrom()
        {
            base.ImpostaAnagraficaReadFrom();
            
            int riga = 1;

            foreach (RigaQuestionari rigaQuestionari in Entity.RigheQuestionari)
            {
                rigaQuestionari.IdAnagrafica = 0;
                // Rows are renumbered from 1 in list order, e.g. three copied rows get IdRiga 1,
                // 2, 3 whatever they had before.
                rigaQuestionari.IdRiga = riga;
                rigaQuestionari.DataQuestionario = DBHelper.NullDateValue;
                rigaQuestionari.DataScadenza = DBHelper.NullDateValue;
                rigaQuestionari.NumeroQuestionario = string.Empty;
                rigaQuestionari.Operatore = string.Empty;
                rigaQuestionari.Punteggio = 0;
                rigaQuestionari.StatoQuestionario = Enum.StatoRapporto.FornitoreSottoAudit;

                riga++;
            }
        }

        /// <summary>
        /// Purchase parameters of the company are loaded into the entity's settings after the base
        /// parameters.
        /// </summary>
        protected override void ReadParametriAggiuntivi()
        {
            base.ReadParametriAggiuntivi();

            ParametriAziendaAcquisti parametriAcquisti = AlbeTorCommon.GetParametriAziendaAcquisti(base.AlbeTor);

            Entity.Impostazioni.SetImpostazioni(Entity, parametriAcquisti);
        }

        /// <summary>
        /// Blank maps to 0, "M" to 1 and "F" to 2; any other code leaves SessoRadio unchanged.
        /// </summary>
        private void SetSessoComboFromObject()
        {
            if (string.IsNullOrWhiteSpace(Entity.AltriDati.Sesso)) Entity.AltriDati.SessoRadio = 0;
            if (Entity.AltriDati.Sesso == "M") Entity.AltriDati.SessoRadio = 1;
            if (Entity.AltriDati.Sesso == "F") Entity.AltriDati.SessoRadio = 2;
        }


        /// <summary>
        /// Parameterised delete of every MAGArticoliFornitori row for this supplier's IdAnagrafica.
        /// </summary>
        private void DeletePreviousData_ArticoliFornitori(DataDB db)
        {
            StringBuilder sb = new StringBuilder();

            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));

            sb.Clear();
            sb.Append("DELETE MAGArticoliFornitori WHERE IdAnagrafica = @IdAnagrafica ");
            db.ExecuteCommand(sb.ToString(), param);
        }

        /// <summary>
        /// Each call creates a new data layer and takes the row and module ids from the entity as
        /// they are at that moment.
        /// </summary>
        private void InitQualitaDAL()
        {
            mQualitaDAL = base.CreateDataLayer<QualitaDataLayer>("QualitaDataLayer");
            mQualitaDAL.TipoChiamante = Pellarex.Enum.TipoChiamanteDichiarazione.Fornitore;
            mQualitaDAL.IdChiamante = Entity.IdAnagrafica;
            // Row ids replace the list, while module ids are appended to the data layer's existing
            // list.
            mQualitaDAL.IdRigaChiamanteList = Entity.RigheQuestionari.Select(a => a.IdRiga).ToList();
            mQualitaDAL.IdModuloFornituraList.AddRange(Entity.RigheQuestionari.Select(a => a.IdModulo).ToList());
            mQualitaDAL.TesteDichiarazione = Entity.TesteDichiarazione;
            mQualitaDAL.RigheDichiarazioneFornitura = Entity.RigheDichiarazione;
        }
    }
}
