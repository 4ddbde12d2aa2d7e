/*
 * Builds and saves a product configuration for a sales item, made of variant and option values.
 * Read fills the entity from the incoming parameters and loads the configurator for the article.
 * It then sets the unit sale price through LeggiPrezzoVendita, which ends by recomputing the
 * surcharges. CheckEntity runs the base checks and then CheckConfigurazione on the user's choices.
 * On the "Ok" action, SalvataggioConfigurazione writes the configuration in a transaction, but
 * only when the entity comes from a document. The same action then returns the entity's values,
 * and the selected rows when the entity does not come from a document.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Implementazione dell'engine per l'entity ConfiguratoreProdottoEntity
    /// </summary>
    public class ConfiguratoreProdottoEngine : ModalEngineBase
    {
        #region public properties

        /// <summary>
        /// Hides the base Entity with a typed view of mEntity; it yields null until Read has
        /// assigned mEntity or if mEntity is another type.
        /// </summary>
        protected new ConfiguratoreProdottoEntity Entity
        {
            get { return this.mEntity as ConfiguratoreProdottoEntity; }
        }

        #endregion

        #region constructor

        protected ConfiguratoreProdottoEngine(string itemName) : base(itemName)
        { }

        #endregion

        #region protected method

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // mEntity must be set first, because every later access to Entity casts this field.
            this.mEntity = base.Read(param);

            // Callers must pass a ConfiguratoreProdottoParamEntity; its members are read below
            // with no null check on paramEntity.
            ConfiguratoreProdottoParamEntity paramEntity = param as ConfiguratoreProdottoParamEntity;

            Entity.IdConfigurazione = paramEntity.IdConfigurazione;
            Entity.Descrizione = paramEntity.Descrizione;
            // An unset registration date falls back to the user's application date, so
            // CheckConfigurazione only rejects a null date when the parameter and this fallback
            // are both null dates.
            Entity.DataRegistrazione = !DBHelper.IsNullDate(paramEntity.DataRegistrazione) ? paramEntity.DataRegistrazione : UserContext.Current.DataApplicazione;
            Entity.Articolo = paramEntity.Articolo;
            Entity.IdAnagrafica = paramEntity.IdAnagrafica;
            Entity.FromDocumento = paramEntity.FromDocumento;
            // Document family, type and state are copied only when the call comes from a document
            // that is actually supplied; otherwise they keep the entity's defaults.
            if (Entity.FromDocumento && paramEntity.DocumentoEntity != null)
            {
                Entity.TipoFamiglia = paramEntity.DocumentoEntity.TipoFamiglia;
                Entity.TipoDocumento = paramEntity.DocumentoEntity.TipoDocumento;
                Entity.DocumentoEntityState = paramEntity.DocumentoEntity.EntityState;
            }

            // get confiurazione articoli
            Common.ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(base.AlbeTor);
            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

            // The configurator is looked up from the configuration id, the article, the document
            // state and any configuration rows passed in; when nothing is found, the entity keeps
            // its current configurator data.
            ConfiguratoreProdotto configuratoreProdotto = AlbeTorVendite.GetConfiguratoreProdottoArticolo(AlbeTor, Entity.IdConfigurazione, Entity.Articolo, null, Entity.DocumentoEntityState, paramEntity.RigheConfigurazioniProdotto);
            if (configuratoreProdotto != null)
                Entity.SetConfiguratoreProdotto(configuratoreProdotto);

            // calcola prezzo di vendita
            LeggiPrezzoVendita(paramEntity);

            return Entity;
        }

        /// <summary>
        /// Sets PrezzoVendita by one of two routes, then always recomputes the surcharge totals,
        /// even when no article is set and the price is left untouched.
        /// </summary>
        protected virtual void LeggiPrezzoVendita(ConfiguratoreProdottoParamEntity configuratoreProdottoParamEntity)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Articolo))
            {
                // From a document of family Documento, the price comes from the document row's
                // price and discount calculation; the document and row must then be
                // DocumentoOperativoEntity and RigaDocumentoOperativo, or the casts throw.
                if (Entity.FromDocumento && Entity.TipoFamiglia == TipoFamigliaDocumento.Documento)
                {
                    var prezziScontiProdottoRigaDocumento = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(AlbeTor, (DocumentoOperativoEntity)configuratoreProdottoParamEntity.DocumentoEntity, (RigaDocumentoOperativo)configuratoreProdottoParamEntity.RigaDocumento);
                    Entity.PrezzoVendita = prezziScontiProdottoRigaDocumento.ValoreUnitario;
                }
                else
                {
                    // Otherwise the article's product data supplies the base unit of measure for a
                    // price-list lookup.
                    var prodottoArticolo = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.Articolo);

                    // Lookup for one unit in the base unit and base currency, for the customer
                    // IdAnagrafica, at the application date.
                    var prezziScontiProdottoRigaDocumento = AlbeTorCommon.GetPrezziScontiProdotto(AlbeTor, UserContext.Current.DataApplicazione, "PORD",
                    Entity.Articolo, 1, prodottoArticolo.UnitaMisuraBase, Common.CurrentUserContext.DivisaBase(UserContext.Current), TipoAnagrafica.Cliente, Entity.IdAnagrafica,
                    TipoFamigliaDocumento.Documento, 1, false);
                    Entity.PrezzoVendita = prezziScontiProdottoRigaDocumento.ValoreUnitario;
                }
            }

            // calcola totali
            Entity.SetMaggiorazionePrezzoVendita();
        }

        /// <summary>
        /// Base checks run first; the configuration checks append their errors to the same list.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);

            CheckConfigurazione(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            ConfiguratoreProdottoResult result = new ConfiguratoreProdottoResult();
            // Only "Ok" fills the result; any other action name returns an empty
            // ConfiguratoreProdottoResult.
            if (actionName == "Ok")
            {
                // salvataggio configuraizone riga
                if (Entity.FromDocumento)
                {
                    // Saving first sets ArticoloBaseVariante and may replace IdConfigurazione, so
                    // it has to run before the result is filled.
                    SalvataggioConfigurazione();
                }

                SalvataggioAnagraficaArticoli();

                result.IdConfigurazione = Entity.IdConfigurazione;
                result.Descrizione = Entity.Descrizione;
                result.DataRegistrazione = Entity.DataRegistrazione;
                result.Articolo = Entity.Articolo;
                result.ArticoloBaseVariante = Entity.ArticoloBaseVariante;
                result.IdAnagrafica = Entity.IdAnagrafica;
                result.PrezzoVendita = Entity.PrezzoVendita;
                result.PrezzoMaggiorazioneTotale = Entity.PrezzoMaggiorazioneTotale;
                result.PrezzoVenditaTotale = Entity.PrezzoVenditaTotale;

                // The selected rows are returned only outside a document; ToList copies the
                // current rows into a new list.
                if (!Entity.FromDocumento)
                    result.RigheValoriVariantiSelezionateList = Entity.RigheRiepilogoValoriVarianteOpzioneList.ToList();
            }
            return result;
        }

        /// <summary>
        /// Saves the configuration from the entity's summary rows through the
        /// "ConfigurazioniProdotto" engine, inside a transaction on a connection created here.
        /// </summary>
        protected virtual void SalvataggioConfigurazione()
        {
            // reperimento articolo base variante
            StringBuilder statement = new StringBuilder();

            statement.Append("SELECT * ");
            statement.Append("FROM MAGArticoliDefinizioneVariante ADV ");
            statement.Append("WHERE ADV.CodArt = @CodArt ");

            DataParameters dataParameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            dataParameters.Add(new DataParameter("@CodArt", DataType.String, Entity.Articolo));
            dataDB.ExecuteRead(dataTable, statement.ToString(), dataParameters);

            // The first matching row gives the base variant article; an article with no variant
            // definition is its own base.
            if (dataTable.Rows.Count > 0)
            {
                Entity.ArticoloBaseVariante = DataTableHelper.GetField<string>(dataTable.Rows[0], "CodArtBaseVariante");
            }
            else
            {
                Entity.ArticoloBaseVariante = Entity.Articolo;
            }

            ConfigurazioneProdottoEngine configurazioneProdottoEngine = CreateEngine<ConfigurazioneProdottoEngine>("ConfigurazioniProdotto");

            ConfigurazioneProdottoEntity configurazioneProdottoEntity;
            // A new configuration gets its id from the freshly read entity, and that id is stored
            // on this entity at once.
            if (Entity.GeneraNuovaConfigurazione)
            {
                // salvataggio nuova configurazione
                configurazioneProdottoEntity = configurazioneProdottoEngine.ExecuteRead<ConfigurazioneProdottoEntity>();
                Entity.IdConfigurazione = configurazioneProdottoEntity.IdConfigurazione;
            }
            else
            {
                // salvataggio configurazione esistente, viene ri-generata per assicurarsi che abbia tutte le variante
                // e variante/opzioni recenti
                configurazioneProdottoEntity = configurazioneProdottoEngine.ExecuteReadRegenerate<ConfigurazioneProdottoEntity>(Entity.IdConfigurazione);
            }

            configurazioneProdottoEntity.Descrizione = Entity.Descrizione;
            configurazioneProdottoEntity.DataRegistrazione = Entity.DataRegistrazione;
            configurazioneProdottoEntity.Articolo = Entity.Articolo;
            configurazioneProdottoEntity.ArticoloBaseVariante = Entity.ArticoloBaseVariante;
            configurazioneProdottoEntity.IdAnagrafica = Entity.IdAnagrafica;

            // Every summary row is copied, selected or not, with its IsSelected flag and price
            // surcharges, and appended to the configuration's rows.
            foreach (var rigaRiepilogoValoriVarianteOpzione in Entity.RigheRiepilogoValoriVarianteOpzioneList)
            {
                    RigaConfigurazioneProdotto newRigaConfigurazioneProdotto = new RigaConfigurazioneProdotto();
                    newRigaConfigurazioneProdotto.IdConfigurazione = configurazioneProdottoEntity.IdConfigurazione;
                    newRigaConfigurazioneProdotto.IdRiga = rigaRiepilogoValoriVarianteOpzione.IdRiga;
                    newRigaConfigurazioneProdotto.NrVarianteOpzione = rigaRiepilogoValoriVarianteOpzione.NrVarianteOpzione;
                    newRigaConfigurazioneProdotto.TipoVarianteOpzione = rigaRiepilogoValoriVarianteOpzione.TipoVarianteOpzione;
                    newRigaConfigurazioneProdotto.Obbligatoria = rigaRiepilogoValoriVarianteOpzione.Obbligatoria;
                    newRigaConfigurazioneProdotto.IsSelected = rigaRiepilogoValoriVarianteOpzione.IsSelected;
                    newRigaConfigurazioneProdotto.CategoriaVariante = rigaRiepilogoValoriVarianteOpzione.CategoriaVariante;
                    newRigaConfigurazioneProdotto.DescrizioneCategoriaVariante = rigaRiepilogoValoriVarianteOpzione.DescrizioneCategoriaVariante;
                    newRigaConfigurazioneProdotto.IdVariante = rigaRiepilogoValoriVarianteOpzione.IdVariante;
                    newRigaConfigurazioneProdotto.Variante = rigaRiepilogoValoriVarianteOpzione.Variante;
                    newRigaConfigurazioneProdotto.DescrizioneVariante = rigaRiepilogoValoriVarianteOpzione.DescrizioneVariante;
                    newRigaConfigurazioneProdotto.MaggiorazionePrezzoVendita = rigaRiepilogoValoriVarianteOpzione.MaggiorazionePrezzoVendita;
                    newRigaConfigurazioneProdotto.MaggiorazionePrezzoVenditaPercentuale = rigaRiepilogoValoriVarianteOpzione.MaggiorazionePrezzoVenditaPercentuale;
                    newRigaConfigurazioneProdotto.OpzioneBase = rigaRiepilogoValoriVarianteOpzione.OpzioneBase;
                    configurazioneProdottoEntity.RigheConfigurazioniProdotto.Add(newRigaConfigurazioneProdotto);
            }

            // IMPORTANTE
            // il controllo va passato altrimenti in configurazioneProdottoEntity gli articoli vengono inseriti
            // in tutte le righe, anche quelle non selezionate
            MessageList messageList = configurazioneProdottoEngine.ExecuteCheckEntity();

            // Open, begin, update and commit must run in this order on the same dataDB, which the
            // engine update receives.
            try
            {
                dataDB.Open();
                dataDB.BeginTransaction();
                configurazioneProdottoEngine.ExecuteUpdate(dataDB);
                dataDB.CommitTransaction();
                // The id is copied back after commit, so the result reports the id of the saved
                // configuration.
                Entity.IdConfigurazione = configurazioneProdottoEntity.IdConfigurazione;
            }
            catch (Exception ex)
            {
                // Rollback runs only if a transaction was started, since the failure may come from
                // Open or BeginTransaction. The exception is then rethrown to the caller, and the
                // finally block closes the connection in every case.
                if (dataDB.IsTranctionActive)
                {
                    dataDB.RollbackTransaction();
                }
                messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new string[] { ex.Message.ToString() }));
                throw;
            }
            finally
            {
                dataDB.Close();
            }
        }

        /// <summary>
        /// Hook for article master data after saving; here it only calls CheckEsistenzaArticolo and
        /// ignores its result.
        /// </summary>
        protected virtual void SalvataggioAnagraficaArticoli()
        {
            CheckEsistenzaArticolo();
        }

        /// <summary>
        /// Adds one error for each missing field, each mandatory category with no selection, and
        /// each category with more than one selection.
        /// </summary>
        protected virtual void CheckConfigurazione(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Entity.Articolo))
            {
                messageList.Add(new MessageItem("Non è stato definito l'Articolo", -1, MessageType.Error, new string[] { Entity.Articolo }));
            }

            if (DBHelper.IsNullDate(Entity.DataRegistrazione))
            {
                messageList.Add(new MessageItem("Non è stato definita la Data Registrazione", -1, MessageType.Error, new string[] { Entity.DataRegistrazione.ToString() }));
            }

            if (string.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                messageList.Add(new MessageItem("Non è stato definita una Descrizione", -1, MessageType.Error, new string[] { Entity.Descrizione }));
            }

            List<RigaVariantiOpzioni> righeVariantiObbligatorie = Entity.GetRigheVariantiObbligatorie();
            List<RigaValoriVarianteOpzione> righeValoriVariantiSelezionate = Entity.GetRigheValoreVariantiSelezionate();

            foreach (var rigaVariante in righeVariantiObbligatorie)
            {
                // A mandatory variant is met when at least one selected value has
                // CategoriaVariante equal to its Codice.
                if (righeValoriVariantiSelezionate.Where(a => a.CategoriaVariante == rigaVariante.Codice).ToList().Count == 0)
                {
                    messageList.Add(new MessageItem("Non è stato definito alcun valore per la Categoria Variante {0}", -1, MessageType.Error, new string[] { rigaVariante.Codice }));
                }
            }

            List<RigaVariantiOpzioni> righeOpzioniObbligatorie = Entity.GetRigheOpzioniObbligatorie();
            List<RigaValoriVarianteOpzione> righeValoriOpzioneSelezionate = Entity.GetRigheValoreOpzioniSelezionate();

            foreach (var rigaOpzioneObbligatoria in righeOpzioniObbligatorie)
            {
                // Options are matched the same way: by CategoriaVariante against the Codice of the
                // mandatory option.
                if (righeValoriOpzioneSelezionate.Where(a => a.CategoriaVariante == rigaOpzioneObbligatoria.Codice).ToList().Count == 0)
                {
                    messageList.Add(new MessageItem("Non è stato definito alcun valore per l'Opzione obbigatoria {0}", -1, MessageType.Error, new string[] { rigaOpzioneObbligatoria.Codice }));
                }
            }

            // Allows at most one selected value per code and type; for example, two selected
            // Variante values in category "COL" give "too many values for the Variante COL".
            foreach (var rigaVarianteOpzione in Entity.RigheVariantiOpzioniList)
            {
                if (Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.IsSelected == true && a.CategoriaVariante == rigaVarianteOpzione.Codice &&
                    a.TipoVarianteOpzione == rigaVarianteOpzione.TipoVarianteOpzione).ToList().Count > 1)
                {
                    if (rigaVarianteOpzione.TipoVarianteOpzione == TipoVarianteOpzione.Variante)
                        messageList.Add(new MessageItem("Sono stati definiti troppi valori per la Variante {0}", -1, MessageType.Error, new string[] { rigaVarianteOpzione.Codice }));
                    else
                        messageList.Add(new MessageItem("Sono stati definiti troppi valori per l'Opzione {0}", -1, MessageType.Error, new string[] { rigaVarianteOpzione.Codice }));
                }
            }
        }

        /// <summary>
        /// The base version does no check and returns true.
        /// </summary>
        protected virtual bool CheckEsistenzaArticolo()
        {
            return true;
        }

        #endregion

        #region private method

        /// <summary>
        /// Joins every variant/option code, each in single quotes and separated by commas: codes A
        /// and B give 'A','B'; an empty list gives an empty string.
        /// </summary>
        private string ConcatenaCategorieVarianti()
        {
            string value = string.Empty;
            foreach (var rigaVariante in Entity.RigheVariantiOpzioniList)
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    value += ",";
                }
                value += "\'" + rigaVariante.Codice + "\'";
            }

            return value;
        }

        #endregion
    }
}
