/*
 * Builds read requests for an entity-data factory. Most extension methods on
 * EDIAbstractFactoryBase pack their arguments into a DataParameters collection, a single
 * DataParameter or a typed parameter entity. Each then names an entity by string and calls
 * GetEntityDataInfo<T> for one record, or GetEntityDataInfoArray<T> for many, whose result is
 * usually copied into a List. The methods share no fields; the only common state they read is
 * UserContext.Current (application date, base currency, logged-in user), plus Logger timing spans
 * that pair each StartTime id with its StopTime. A few overloads only convert or default their
 * arguments and then call a sibling, and three lookups return null for enum values they do not
 * route.
 */
using Pellarex.Cespiti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Extension methods that turn typed arguments into a parameter set and ask the factory for one
    /// entity (GetEntityDataInfo) or a sequence (GetEntityDataInfoArray) by entity name. The entity
    /// name and every parameter name are sent exactly as written, including case and any leading
    /// "@". Renaming one changes what the entity receives. Several methods share one entity name
    /// and differ only in which keys they send.
    /// </summary>
    public static partial class AlbeTorCommon
    {
        #region Logged User Parameters
        /// <summary>
        /// Sends an empty parameter set, so nothing in the call selects the company. The row
        /// depends only on the factory instance. Every parameterless Parametri* method here works
        /// the same way.
        /// </summary>
        public static ParametriAzienda GetParametriAzienda(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            // The compiler does not check this entity string against the type argument or anything
            // else. A misspelt name still builds, and nothing in this class ties the string to
            // ParametriAzienda.
            return instance.GetEntityDataInfo<ParametriAzienda>("ParametriAzienda", parameters);
        }

        /// <summary>
        /// Not timed. Among the parameterless Parametri* lookups, only Vendite, Anagrafiche,
        /// Cespiti, Percipienti, Analitica, Consolidati, Timesheet and Agenti go through
        /// Logger.StartTime and StopTime. The rest, like this one, call the factory directly.
        /// </summary>
        public static ParametriAziendaChiusuraApertura GetParametriAziendaChiusuraApertura(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            // The factory result is returned with no null check. Whatever comes back for a missing
            // row reaches the caller unchanged, so callers decide how to treat an absent record.
            return instance.GetEntityDataInfo<ParametriAziendaChiusuraApertura>("ParametriAziendaChiusuraApertura", parameters);
        }

        public static ParametriAziendaContabili GetParametriAziendaContabili(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            // The entity name and the return type are the same word here, as they are for every
            // Parametri* lookup in this region. That makes the type name a reliable way to find
            // the entity string.
            return instance.GetEntityDataInfo<ParametriAziendaContabili>("ParametriAziendaContabili", parameters);
        }

        public static ParametriAziendaIntegrazioni GetParametriAziendaIntegrazioni(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriAziendaIntegrazioni>("ParametriAziendaIntegrazioni", parameters);
        }

        public static ParametriAziendaVendite GetParametriAziendaVendite(this EDIAbstractFactoryBase instance)
        {
            // Timed under the label "EDI_ParametriAziendaVendite". StopTime runs only when the
            // lookup returns, so an exception skips it. The other timed methods follow the same
            // pattern.
            Int64 idLog = Logger.StartTime("EDI_ParametriAziendaVendite");
            // Here the timer starts before the empty parameter set is built, so the logged span
            // covers that allocation as well as the factory call.
            DataParameters parameters = new DataParameters();
            // The result is kept in res so that StopTime can run between the lookup and the
            // return. Returning the call directly would leave no point at which to stop the timer.
            ParametriAziendaVendite res = instance.GetEntityDataInfo<ParametriAziendaVendite>("ParametriAziendaVendite", parameters);
            // StopTime receives the id that StartTime returned, and that id is what pairs the two
            // calls. Each timed method keeps its own local idLog, so nested or concurrent spans do
            // not share an id through this code.
            Logger.StopTime(idLog);
            return res;
        }

        public static ParametriAziendaAcquisti GetParametriAziendaAcquisti(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriAziendaAcquisti>("ParametriAziendaAcquisti", parameters);
        }

        public static ParametriAziendaMagazzino GetParametriAziendaMagazzino(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriAziendaMagazzino>("ParametriAziendaMagazzino", parameters);
        }

        public static ParametriAziendaResi GetParametriAziendaResi(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriAziendaResi>("ParametriAziendaResi", parameters);
        }

        public static ParametriAziendaDistintaBase GetParametriAziendaDistintaBase(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriAziendaDistintaBase>("ParametriAziendaDistintaBase", parameters);
        }

        public static ParametriAziendaTerzisti GetParametriAziendaTerzisti(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriAziendaTerzisti>("ParametriAziendaTerzisti", parameters);
        }

        public static ParametriAziendaProduzione GetParametriAziendaProduzione(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriAziendaProduzione>("ParametriAziendaProduzione", parameters);
        }

        public static ParametriAziendaConti GetParametriAziendaConti(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriAziendaConti>("ParametriAziendaConti", parameters);
        }

        public static ParametriAziendaFido GetParametriAziendaFido(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriAziendaFido>("ParametriAziendaFido", parameters);
        }        

        /// <summary>
        /// Sends only TipoIndirizzo. Which address comes back without an id is decided by the
        /// entity query.
        /// </summary>
        public static ParametriAziendaIndirizzi GetParametriAziendaIndirizzi(this EDIAbstractFactoryBase instance, TipoIndirizzo tipoIndirizzo)
        {
            // The single key is built inline as one DataParameter rather than a DataParameters
            // collection; GetEntityDataInfo is called with either form across this class. The
            // TipoIndirizzo enum is passed as it is under DataType.Int, without an explicit cast.
            return instance.GetEntityDataInfo<ParametriAziendaIndirizzi>("ParametriAziendaIndirizzi", new DataParameter("TipoIndirizzo", DataType.Int, tipoIndirizzo));
        }

        /// <summary>
        /// The address id is an Int16 here, while GetAnagraficaIndirizzo takes an Int32.
        /// </summary>
        public static ParametriAziendaIndirizzi GetParametriAziendaIndirizzi(this EDIAbstractFactoryBase instance, Int16 idIndirizzo, TipoIndirizzo tipoIndirizzo)
        {
            DataParameters parameters = new DataParameters();
            // IdIndirizzo is added first and TipoIndirizzo second. The one-argument overload sends
            // TipoIndirizzo alone under the same spelling, so both overloads hit the same entity
            // and differ only in the presence of the id.
            parameters.Add(new DataParameter("IdIndirizzo", DataType.Int, idIndirizzo));
            parameters.Add(new DataParameter("TipoIndirizzo", DataType.Int, tipoIndirizzo));
            // Timing starts after the keys are built, so here it covers only the lookup call.
            Int64 idLog = Logger.StartTime("EDI_ParametriAziendaIndirizzi");
            ParametriAziendaIndirizzi res = instance.GetEntityDataInfo<ParametriAziendaIndirizzi>("ParametriAziendaIndirizzi", parameters);
            Logger.StopTime(idLog);
            return res;
        }

        public static ParametriAziendaAnagrafiche GetParametriAziendaAnagrafiche(this EDIAbstractFactoryBase instance)
        {
            // The label is the entity name with an EDI_ prefix. All nine timing labels in this
            // region follow that pattern, while GetNumerazioneDocumento uses a differently shaped
            // label. Keep the prefix when adding a timer, so that log entries from these lookups
            // stay comparable.
            Int64 idLog = Logger.StartTime("EDI_ParametriAziendaAnagrafiche");
            DataParameters parameters = new DataParameters();
            ParametriAziendaAnagrafiche res = instance.GetEntityDataInfo<ParametriAziendaAnagrafiche>("ParametriAziendaAnagrafiche", parameters);
            Logger.StopTime(idLog);
            return res;
        }

        public static ParametriAziendaCespiti GetParametriAziendaCespiti(this EDIAbstractFactoryBase instance)
        {
            Int64 idLog = Logger.StartTime("EDI_ParametriAziendaCespiti");
            DataParameters parameters = new DataParameters();
            ParametriAziendaCespiti res = instance.GetEntityDataInfo<ParametriAziendaCespiti>("ParametriAziendaCespiti", parameters);
            Logger.StopTime(idLog);
            return res;
        }
        

        public static ParametriAziendaPercipienti GetParametriAziendaPercipienti(this EDIAbstractFactoryBase instance)
        {
            Int64 idLog = Logger.StartTime("EDI_ParametriAziendaPercipienti");
            DataParameters parameters = new DataParameters();
            ParametriAziendaPercipienti res = instance.GetEntityDataInfo<ParametriAziendaPercipienti>("ParametriAziendaPercipienti", parameters);
            Logger.StopTime(idLog);
            return res;
        }

        public static ParametriAziendaAnalitica GetParametriAziendaAnalitica(this EDIAbstractFactoryBase instance)
        {
            Int64 idLog = Logger.StartTime("EDI_ParametriAziendaAnalitica");
            DataParameters parameters = new DataParameters();
            ParametriAziendaAnalitica res = instance.GetEntityDataInfo<ParametriAziendaAnalitica>("ParametriAziendaAnalitica", parameters);
            Logger.StopTime(idLog);
            return res;
        }

        public static ParametriAziendaConsolidati GetParametriAziendaConsolidati(this EDIAbstractFactoryBase instance)
        {
            Int64 idLog = Logger.StartTime("EDI_ParametriAziendaConsolidati");

            DataParameters parameters = new DataParameters();
            ParametriAziendaConsolidati res = instance.GetEntityDataInfo<ParametriAziendaConsolidati>("ParametriAziendaConsolidati", parameters);
            Logger.StopTime(idLog);
            return res;
        }

        public static ParametriAziendaTimesheet GetParametriAziendaTimesheet(this EDIAbstractFactoryBase instance)
        {
            Int64 idLog = Logger.StartTime("EDI_ParametriAziendaTimesheet");
            DataParameters parameters = new DataParameters();
            ParametriAziendaTimesheet res = instance.GetEntityDataInfo<ParametriAziendaTimesheet>("ParametriAziendaTimesheet", parameters);
            Logger.StopTime(idLog);
            return res;
        }

        public static ParametriAziendaQualita GetParametriAziendaQualita(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriAziendaQualita>("ParametriAziendaQualita", parameters);
        }

        public static ParametriAgenti GetParametriAgenti(this EDIAbstractFactoryBase instance)
        {
            // ParametriAgenti has no Azienda in its name but follows the same timed pattern: start
            // the timer, build the empty set, look up, stop the timer and return. Its label is
            // EDI_ParametriAgenti.
            Int64 idLog = Logger.StartTime("EDI_ParametriAgenti");
            DataParameters parameters = new DataParameters();
            ParametriAgenti res = instance.GetEntityDataInfo<ParametriAgenti>("ParametriAgenti", parameters);
            Logger.StopTime(idLog);
            return res;
        }


        public static ParametriBDGEconomico GetParametriBDGEconomico(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            // ParametriBDGEconomico is untimed and, like the other parameterless lookups in this
            // region, sends no keys at all.
            return instance.GetEntityDataInfo<ParametriBDGEconomico>("ParametriBDGEconomico", parameters);
        }
        #endregion

        #region Factories - CommonEntity
        /// <summary>
        /// One "Esercizio" entity with two keys: the Int16 exercise code, or a date that falls in
        /// it.
        /// </summary>
        public static Esercizio GetEsercizio(this EDIAbstractFactoryBase instance, Int16 codEsercizio)
        {
            // The key is codEsercizio with a lowercase c. The Int16 argument is boxed as a short
            // under DataType.Int. The date overloads send dataCorr instead, so the entity receives
            // exactly one of the two keys per call.
            return instance.GetEntityDataInfo<Esercizio>("Esercizio", new DataParameter("codEsercizio", DataType.Int, codEsercizio));
        }

        /// <summary>
        /// The date is sent as given, time part included. The parameterless overload strips the
        /// time first.
        /// </summary>
        public static Esercizio GetEsercizio(this EDIAbstractFactoryBase instance, DateTime dataCorr)
        {
            // dataCorr is the key that both date-based overloads send, so a change to its spelling
            // must be made in both places. This one does not apply .Date, so a time of day reaches
            // the entity as it is.
            return instance.GetEntityDataInfo<Esercizio>("Esercizio", new DataParameter("dataCorr", DataType.Date, dataCorr));
        }

        /// <summary>
        /// Uses the current user context's application date with the time removed by .Date. A
        /// context date of 15:30 on a given day looks up the same exercise as midnight of that day.
        /// </summary>
        public static Esercizio GetEsercizio(this EDIAbstractFactoryBase instance)
        {
            DateTime dataApplicazione = UserContext.Current.DataApplicazione.Date;
            // Same entity and key as the explicit-date overload. Only the source of the date
            // differs, so both overloads must be kept in step if the key changes.
            return instance.GetEntityDataInfo<Esercizio>("Esercizio", new DataParameter("dataCorr", DataType.Date, dataApplicazione));
        }

        public static Anagrafica GetAnagrafica(this EDIAbstractFactoryBase instance, Int32 idAnagrafica)
        {
            // Uses lowercase idAnagrafica, as the Cliente, Fornitore and Corrispettivi lookups do.
            // The Leads, Vettore and Agente lookups send IdAnagrafica with a capital I, so copying
            // a line between the two groups changes the key the entity receives.
            return instance.GetEntityDataInfo<Anagrafica>("Anagrafica", new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
        }

        /// <summary>
        /// Routes to one of four entities by counterpart type. Any other TipoAnagraficaOperativa
        /// value returns null without querying, so callers must handle null.
        /// </summary>
        public static AnagraficaOperativa GetAnagraficaOperativa(this EDIAbstractFactoryBase instance, TipoAnagraficaOperativa tipoAnagrafica, Int32 idAnagrafica)
        {
            // tipoAnagrafica only picks the entity name. For the first three cases the same
            // idAnagrafica goes out under the same lowercase key, so the branches differ in
            // nothing else.
            switch (tipoAnagrafica)
            {
                case TipoAnagraficaOperativa.Cliente:
                    // GetAnagraficaCliente reads this same "AnagraficaCliente" entity as
                    // AnagraficaCliente. Here the type argument is AnagraficaOperativa instead, so
                    // one entity name serves two result types in this class.
                    return instance.GetEntityDataInfo<AnagraficaOperativa>("AnagraficaCliente", new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
                case TipoAnagraficaOperativa.Fornitore:
                    // Same arrangement for suppliers: the "AnagraficaFornitore" entity is read as
                    // AnagraficaOperativa here and as AnagraficaFornitore by
                    // GetAnagraficaFornitore.
                    return instance.GetEntityDataInfo<AnagraficaOperativa>("AnagraficaFornitore", new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
                case TipoAnagraficaOperativa.CassaCorrispettivi:
                    // The Corrispettivi branch reads "AnagraficaCorrispettivi", the entity
                    // GetAnagraficaCorrispettivi also uses, with the same lowercase idAnagrafica.
                    return instance.GetEntityDataInfo<AnagraficaOperativa>("AnagraficaCorrispettivi", new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
                // Leads is read as AnagraficaLeads under the key spelled "IdAnagrafica" and
                // wrapped in a new AnagraficaOperativa. The other three branches get
                // AnagraficaOperativa straight from the entity.
                case TipoAnagraficaOperativa.Leads:
                    AnagraficaLeads al = instance.GetEntityDataInfo<AnagraficaLeads>("AnagraficaLeads", new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
                    // al is passed straight to the AnagraficaOperativa constructor with no null
                    // check in this method. What happens when no lead matches depends on that
                    // constructor, not on anything here.
                    return new AnagraficaOperativa(al);
                default:
                    return null;
            }
        }

        public static AnagraficaCliente GetAnagraficaCliente(this EDIAbstractFactoryBase instance, Int32 idAnagrafica)
        {
            // Same entity and key as the Cliente branch of GetAnagraficaOperativa, but read into
            // the specific AnagraficaCliente type.
            return instance.GetEntityDataInfo<AnagraficaCliente>("AnagraficaCliente", new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
        }

        public static AnagraficaCorrispettivi GetAnagraficaCorrispettivi(this EDIAbstractFactoryBase instance, Int32 idAnagrafica)
        {
            // Same entity and key as the CassaCorrispettivi branch of GetAnagraficaOperativa, read
            // as AnagraficaCorrispettivi.
            return instance.GetEntityDataInfo<AnagraficaCorrispettivi>("AnagraficaCorrispettivi", new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
        }

        public static AnagraficaFornitore GetAnagraficaFornitore(this EDIAbstractFactoryBase instance, Int32 idAnagrafica)
        {
            // Same entity and key as the Fornitore branch of GetAnagraficaOperativa, read as
            // AnagraficaFornitore.
            return instance.GetEntityDataInfo<AnagraficaFornitore>("AnagraficaFornitore", new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
        }

        public static AnagraficaLeads GetAnagraficaLeads(this EDIAbstractFactoryBase instance, Int32 idAnagrafica)
        {
            return instance.GetEntityDataInfo<AnagraficaLeads>("AnagraficaLeads", new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
        }

        public static AnagraficaVettore GetAnagraficaVettore(this EDIAbstractFactoryBase instance, Int32 idAnagrafica)
        {
            // Vettore has no branch in GetAnagraficaOperativa, and this is the only lookup of the
            // AnagraficaVettore entity in this class. The key again uses the capitalised
            // IdAnagrafica.
            return instance.GetEntityDataInfo<AnagraficaVettore>("AnagraficaVettore", new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
        }

        /// <summary>
        /// The VAT number is passed as given, with no trimming or format check.
        /// </summary>
        public static RicercaPartitaIvaDH GetAnagraficaDigitalHub(this EDIAbstractFactoryBase instance, String partitaIva)
        {
            DataParameters parameters = new DataParameters();
            // The VAT number goes out as DataType.String exactly as received, so a null partitaIva
            // is handed on as the value.
            parameters.Add(new DataParameter("PartitaIva", DataType.String, partitaIva));
            // The entity name RicercaPartitaIvaDH differs from the method name. Search for this
            // string, not the method name, when tracing where the data comes from.
            return instance.GetEntityDataInfo<RicercaPartitaIvaDH>("RicercaPartitaIvaDH", parameters);
        }

        public static AnagraficaAgente GetAnagraficaAgente(this EDIAbstractFactoryBase instance, Int32 idAnagrafica)
        {
            return instance.GetEntityDataInfo<AnagraficaAgente>("AnagraficaAgente", new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
        }

        /// <summary>
        /// InfoAnagrafica is looked up either by account code (CodConto) or by counterpart type and
        /// id, and every overload sends DataValutazione. This one leaves CalcolaSaldo out rather
        /// than sending false.
        /// </summary>
        public static InfoAnagrafica GetInfoAnagrafica(this EDIAbstractFactoryBase instance, String conto, DateTime dataValutazione)
        {
            DataParameters parameters = new DataParameters();
            // CodConto and DataValutazione are capitalised. The type-and-id overloads send
            // lowercase tipoAnagrafica and idAnagrafica next to the same capitalised
            // DataValutazione, so one request can mix both casings.
            parameters.Add(new DataParameter("CodConto", DataType.String, conto));
            parameters.Add(new DataParameter("DataValutazione", DataType.Date, dataValutazione));
            return instance.GetEntityDataInfo<InfoAnagrafica>("InfoAnagrafica", parameters);
        }

        public static InfoAnagrafica GetInfoAnagrafica(this EDIAbstractFactoryBase instance, String conto, DateTime dataValutazione, Boolean calcolaSaldo)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodConto", DataType.String, conto));
            parameters.Add(new DataParameter("DataValutazione", DataType.Date, dataValutazione));
            // CalcolaSaldo is the third key. The two-argument overload differs only by leaving it
            // out, so the entity sees either a boolean value or no key at all.
            parameters.Add(new DataParameter("CalcolaSaldo", DataType.Boolean, calcolaSaldo));
            return instance.GetEntityDataInfo<InfoAnagrafica>("InfoAnagrafica", parameters);
        }

        public static InfoAnagrafica GetInfoAnagrafica(this EDIAbstractFactoryBase instance, TipoAnagraficaOperativa tipoAnagrafica, Int32 idAnagrafica, DateTime dataValutazione)
        {
            DataParameters parameters = new DataParameters();
            // The TipoAnagraficaOperativa enum goes out under DataType.Int as the enum value
            // itself. The keys added here are lowercase, unlike CodConto in the account overloads.
            parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("DataValutazione", DataType.Date, dataValutazione));
            return instance.GetEntityDataInfo<InfoAnagrafica>("InfoAnagrafica", parameters);
        }
        
        /// <summary>
        /// Sends the counterpart type and id together with an account code.
        /// </summary>
        public static InfoAnagrafica GetInfoAnagrafica(this EDIAbstractFactoryBase instance, TipoAnagraficaOperativa tipoAnagrafica, Int32 idAnagrafica, DateTime dataValutazione, string codiceConto)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("DataValutazione", DataType.Date, dataValutazione));
            // The account code goes under the same CodConto key the account-only overloads use, so
            // this request carries four keys that combine both lookup styles: type and id plus
            // account.
            parameters.Add(new DataParameter("CodConto", DataType.String, codiceConto));
            return instance.GetEntityDataInfo<InfoAnagrafica>("InfoAnagrafica", parameters);
        }

        public static AnagraficaMatricola GetAnagraficaMatricola(this EDIAbstractFactoryBase instance, Int32 idMatricola)
        {
            // IdMatricola with a capital I. The key-based overloads below send no id at all, so
            // the entity receives either the id or the descriptive keys.
            return instance.GetEntityDataInfo<AnagraficaMatricola>("AnagraficaMatricola", new DataParameter("IdMatricola", DataType.Int, idMatricola));
        }

        /// <summary>
        /// Matricola by article, serial and year. The next overload uses supplier id and external
        /// serial instead of the serial.
        /// </summary>
        public static AnagraficaMatricola GetAnagraficaMatricola(this EDIAbstractFactoryBase instance, String articolo, String matricola, Int32 anno)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Articolo", DataType.String, articolo));
            parameters.Add(new DataParameter("Matricola", DataType.String, matricola));
            // Anno is an Int32 here, while GetParametriIva and other methods in this class take
            // years as Int16. Both go out under DataType.Int.
            parameters.Add(new DataParameter("Anno", DataType.Int, anno));
            return instance.GetEntityDataInfo<AnagraficaMatricola>("AnagraficaMatricola", parameters);
        }

        public static AnagraficaMatricola GetAnagraficaMatricola(this EDIAbstractFactoryBase instance, string articolo, int idFornitore, string matricolaEsterna, int anno)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Articolo", DataType.String, articolo));
            // IdFornitore and MatricolaEsterna take the place of Matricola. Articolo and Anno keep
            // the same spelling as in the serial overload, so the entity can tell the two searches
            // apart only by which keys are present.
            parameters.Add(new DataParameter("IdFornitore", DataType.Int, idFornitore));
            parameters.Add(new DataParameter("MatricolaEsterna", DataType.String, matricolaEsterna));
            parameters.Add(new DataParameter("Anno", DataType.Int, anno));
            return instance.GetEntityDataInfo<AnagraficaMatricola>("AnagraficaMatricola", parameters);
        }

        public static AnagraficaLotto GetAnagraficaLotto(this EDIAbstractFactoryBase instance, Int32 idLotto)
        {
            // Mirrors GetAnagraficaMatricola(Int32): a single capitalised id key, passed inline.
            return instance.GetEntityDataInfo<AnagraficaLotto>("AnagraficaLotto", new DataParameter("IdLotto", DataType.Int, idLotto));
        }

        public static AnagraficaLotto GetAnagraficaLotto(this EDIAbstractFactoryBase instance, String articolo, String lotto, Int32 anno)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Articolo", DataType.String, articolo));
            // Lotto takes the place that Matricola has in the matricola overload. Articolo and
            // Anno are spelled the same in both, and the three keys are added in the same order.
            parameters.Add(new DataParameter("Lotto", DataType.String, lotto));
            parameters.Add(new DataParameter("Anno", DataType.Int, anno));
            return instance.GetEntityDataInfo<AnagraficaLotto>("AnagraficaLotto", parameters);
        }

        /// <summary>
        /// Uses a parameter entity instead of DataParameters. The entity name is
        /// "DescrizioniProdotto", not the result type's name.
        /// </summary>
        public static DescrizioniLinguaProdotto GetDescrizioniLingua(this EDIAbstractFactoryBase instance, string prodotto, string lingua)
        {
            // DescrizioniLinguaParamEntity carries Prodotto and Lingua as properties, so what the
            // entity receives is set by that type's members rather than by key strings written
            // here.
            DescrizioniLinguaParamEntity parameters = new DescrizioniLinguaParamEntity();
            parameters.Prodotto = prodotto;
            parameters.Lingua = lingua;
            return instance.GetEntityDataInfo<DescrizioniLinguaProdotto>("DescrizioniProdotto", parameters);
        }

        public static AnagraficaIndirizzo GetAnagraficaIndirizzo(this EDIAbstractFactoryBase instance, Int32 idAnagrafica, Int32 idIndirizzo)
        {
            DataParameters parameters = new DataParameters();
            // Both capitalised ids are sent together, and this class has no overload that reads
            // AnagraficaIndirizzo by only one of them.
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("IdIndirizzo", DataType.Int, idIndirizzo));
            return instance.GetEntityDataInfo<AnagraficaIndirizzo>("AnagraficaIndirizzo", parameters);
        }

        public static AnagraficaBanche GetAnagraficaBanche(this EDIAbstractFactoryBase instance, TipoAnagrafica tipoAnagrafica, Int32 idAnagrafica, Int32 idBanca)
        {
            DataParameters parameters = new DataParameters();
            // This TipoAnagrafica is the TipoAnagrafica enum, not the TipoAnagraficaOperativa that
            // InfoAnagrafica and GetAnagraficaOperativa take, so values cannot be passed across
            // without conversion.
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("IdBanca", DataType.Int, idBanca));
            return instance.GetEntityDataInfo<AnagraficaBanche>("AnagraficaBanche", parameters);
        }

        /// <summary>
        /// Same entity and keys as GetAnagraficaBanche, with IdBanca fixed at 0. Which bank row
        /// comes back for 0 is decided by the entity query.
        /// </summary>
        public static AnagraficaBanche GetPrimaAnagraficaBanche(this EDIAbstractFactoryBase instance, TipoAnagrafica tipoAnagrafica, Int32 idAnagrafica)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            // The literal 0 is boxed as an Int32, the same boxed type GetAnagraficaBanche uses for
            // the caller's idBanca. Only the value differs between the two methods.
            parameters.Add(new DataParameter("IdBanca", DataType.Int, 0));
            return instance.GetEntityDataInfo<AnagraficaBanche>("AnagraficaBanche", parameters);
        }

        /// <summary>
        /// Sends the counterpart type and the VAT number together.
        /// </summary>
        public static PartitaIvaResult GetPartitaIvaResult(this EDIAbstractFactoryBase instance, String partitaIva, TipoAnagraficaOperativa tipoAnagrafica)
        {
            DataParameters parameters = new DataParameters();
            // TipoAnagrafica is added before PartitaIva, the reverse of the argument order. The
            // enum here is TipoAnagraficaOperativa, sent under DataType.Int.
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("PartitaIva", DataType.String, partitaIva));
            return instance.GetEntityDataInfo<PartitaIvaResult>("PartitaIvaResult", parameters);
        }

        public static AnagraficaRiferimento GetAnagraficaRiferimento(this EDIAbstractFactoryBase instance, Int32 idAnagrafica, Int32 idRiferimento)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            // Two capitalised ids. The list method below keeps IdAnagrafica and drops
            // IdRiferimento.
            parameters.Add(new DataParameter("IdRiferimento", DataType.Int, idRiferimento));
            return instance.GetEntityDataInfo<AnagraficaRiferimento>("AnagraficaRiferimento", parameters);
        }

        public static List<AnagraficaRiferimento> GetAnagraficaRiferimentoArray(this EDIAbstractFactoryBase instance, Int32 idAnagrafica)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            // The list comes from a separate entity, AnagraficaRiferimentoArray, not from the
            // single-row AnagraficaRiferimento entity. ToList copies the factory result into a new
            // List, so the caller can change the list without touching what the factory returned.
            return instance.GetEntityDataInfoArray<AnagraficaRiferimento>("AnagraficaRiferimentoArray", parameters).ToList();
        }

        /// <summary>
        /// These keys carry a leading "@", while most lookups send bare names. Keep each method's
        /// form when adding keys.
        /// </summary>
        public static AnagraficaFatturazioneResult GetAnagraficaFatturazioneResult(this EDIAbstractFactoryBase instance, Int32 idAnagrafica, DateTime dataCalcolo)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            // '@DataCalcolo' is sent as DataType.Date with the DateTime as given, time part
            // included. No .Date is applied in this method.
            parameters.Add(new DataParameter("@DataCalcolo", DataType.Date, dataCalcolo));
            return instance.GetEntityDataInfo<AnagraficaFatturazioneResult>("AnagraficaFatturazioneResult", parameters);
        }

        public static ClientiDestino GetClientiDestinoResult(this EDIAbstractFactoryBase instance, Int32 idAnagrafica)
        {
            // A single '@' key passed inline. The method name ends in Result, but the entity and
            // the result type are both ClientiDestino.
            return instance.GetEntityDataInfo<ClientiDestino>("ClientiDestino", new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
        }

        public static AnagraficaAgenteMandato GetAnagraficaAgenteMandato(this EDIAbstractFactoryBase instance, Int32 idAnagrafica, DateTime dataValidita)
        {
            DataParameters parameters = new DataParameters();
            // The validity date goes under '@DataValidita' with its time part, and no truncation
            // happens in this method.
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("@DataValidita", DataType.Date, dataValidita));
            return instance.GetEntityDataInfo<AnagraficaAgenteMandato>("AnagraficaAgenteMandato", parameters);
        }

        /// <summary>
        /// All four keys are always sent. A null codPagamento is passed through as the value.
        /// </summary>
        public static List<ServizioSpedizioneAnagraficaCliente> GetServiziSpedizioneAnagraficaClienteArray(this EDIAbstractFactoryBase instance, int idAnagrafica, int idIndirizzo, DateTime data, string codPagamento)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("IdIndirizzo", DataType.Int, idIndirizzo));
            // The key is simply Data, and the date keeps its time part. Together with IdIndirizzo
            // this sends an address and a date alongside the customer id.
            parameters.Add(new DataParameter("Data", DataType.Date, data));
            parameters.Add(new DataParameter("CodPagamento", DataType.String, codPagamento));
            // The entity name is the plural ServiziSpedizioneAnagraficaCliente, while the element
            // type is the singular ServizioSpedizioneAnagraficaCliente.
            return instance.GetEntityDataInfoArray<ServizioSpedizioneAnagraficaCliente>("ServiziSpedizioneAnagraficaCliente", parameters).ToList();
        }


        public static Valuta GetValuta(this EDIAbstractFactoryBase instance, String codDivisa)
        {
            // codDivisa with a lowercase c. GetValutaDaIso and the parameterless overload read the
            // same "Valuta" entity with codIso and codDivisa respectively.
            return instance.GetEntityDataInfo<Valuta>("Valuta", new DataParameter("codDivisa", DataType.String, codDivisa));
        }

        /// <summary>
        /// Same "Valuta" entity as GetValuta, keyed by codIso instead of codDivisa.
        /// </summary>
        public static Valuta GetValutaDaIso(this EDIAbstractFactoryBase instance, String codIso)
        {
            return instance.GetEntityDataInfo<Valuta>("Valuta", new DataParameter("codIso", DataType.String, codIso));
        }

        /// <summary>
        /// With no code given, codDivisa is the base currency of the current user context.
        /// </summary>
        public static Valuta GetValuta(this EDIAbstractFactoryBase instance)
        {
            // CurrentUserContext.DivisaBase is called with UserContext.Current on every call of
            // this method; nothing is cached here. The value then goes under the same codDivisa
            // key as the explicit overload.
            return instance.GetEntityDataInfo<Valuta>("Valuta", new DataParameter("codDivisa", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));
        }

        /// <summary>
        /// Sends no keys, so the entity alone decides which exchange-rate row comes back.
        /// </summary>
        public static Cambio GetCambio(this EDIAbstractFactoryBase instance)
        {
            return instance.GetEntityDataInfo<Cambio>("Cambio", new DataParameters());
        }

        public static Cambio GetCambio(this EDIAbstractFactoryBase instance, String codDivisaDoc, DateTime dataFixing)
        {
            DataParameters parameters = new DataParameters();
            // CodDivisaDoc and DataFixing are capitalised, unlike the codDivisa key of GetValuta,
            // although both name a currency. The date keeps its time part.
            parameters.Add(new DataParameter("CodDivisaDoc", DataType.String, codDivisaDoc));
            parameters.Add(new DataParameter("DataFixing", DataType.Date, dataFixing));
            return instance.GetEntityDataInfo<Cambio>("Cambio", parameters);
        }

        /// <summary>
        /// Same as the date overload, with the caller's fixing value added under "Fixing".
        /// </summary>
        public static Cambio GetCambio(this EDIAbstractFactoryBase instance, String codDivisaDoc, DateTime dataFixing, Decimal fixing)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodDivisaDoc", DataType.String, codDivisaDoc));
            // Keys are added in the order CodDivisaDoc, Fixing, DataFixing, so Fixing sits between
            // the two keys of the date overload. Fixing goes out as DataType.Decimal exactly as
            // received.
            parameters.Add(new DataParameter("Fixing", DataType.Decimal, fixing));
            parameters.Add(new DataParameter("DataFixing", DataType.Date, dataFixing));
            return instance.GetEntityDataInfo<Cambio>("Cambio", parameters);
        }

        /// <summary>
        /// The year becomes 1 January of that year (2024 gives 2024-01-01), then the date overload
        /// runs. Int16 admits 0, negative values and years above 9999, and for those the DateTime
        /// constructor throws ArgumentOutOfRangeException.
        /// </summary>
        public static ParametriIva GetParametriIva(this EDIAbstractFactoryBase instance, Int16 anno)
        {
            DateTime dataIva = new DateTime(anno, 1, 1);
            // The call resolves to the DateTime overload because dataIva is a DateTime, so both
            // overloads end up sending the single dataIva key.
            return instance.GetParametriIva(dataIva);
        }

        public static ParametriIva GetParametriIva(this EDIAbstractFactoryBase instance, DateTime data)
        {
            DataParameters parameters = new DataParameters();
            // The key is dataIva even when the date came from the year overload, where it is
            // always 1 January at midnight.
            parameters.Add(new DataParameter("dataIva", DataType.Date, data));
            return instance.GetEntityDataInfo<ParametriIva>("ParametriIva", parameters);
        }

        public static List<ParametriIvaSemplificato> GetParametriIvaSemplificatoArray(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            // No keys are sent: the whole ParametriIvaSemplificato set comes back and is copied
            // into a new List.
            return instance.GetEntityDataInfoArray<ParametriIvaSemplificato>("ParametriIvaSemplificato", parameters).ToList();
        }

        /// <summary>
        /// Same year-to-1-January conversion and the same range limit as GetParametriIva(Int16).
        /// </summary>
        public static ParametriIvaAttivita GetParametriIvaAttivita(this EDIAbstractFactoryBase instance, Int16 anno, String codAttivita)
        {
            DateTime dataIvaAtt = new DateTime(anno, 1, 1);
            // Resolves to the DateTime overload, which sends dataIva and codAttivita. For anno
            // 2024 that date is 2024-01-01.
            return instance.GetParametriIvaAttivita(dataIvaAtt, codAttivita);
        }

        /// <summary>
        /// Same conversion. The date overload then also derives the previous-year range from this 1
        /// January.
        /// </summary>
        public static ParametriIvaAttivitaPlafond GetParametriIvaAttivitaPlafond(this EDIAbstractFactoryBase instance, Int16 anno, String codAttivita)
        {
            DateTime dataIvaAttPlafond = new DateTime(anno, 1, 1);
            return instance.GetParametriIvaAttivitaPlafond(dataIvaAttPlafond, codAttivita);
        }

        /// <summary>
        /// Same conversion as above. The date overload adds the previous-year range.
        /// </summary>
        public static ParametriIvaPlafond GetParametriIvaPlafond(this EDIAbstractFactoryBase instance, Int16 anno)
        {
            DateTime dataIva = new DateTime(anno, 1, 1);
            return instance.GetParametriIvaPlafond(dataIva);
        }

        public static ParametriIvaAttivita GetParametriIvaAttivita(this EDIAbstractFactoryBase instance, DateTime data, String codAttivita)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("dataIva", DataType.Date, data));
            // codAttivita is lowercase here, as in the plafond lookup and in
            // GetAnagraficaAttivita, so the same key spelling reaches all three entities.
            parameters.Add(new DataParameter("codAttivita", DataType.String, codAttivita));
            return instance.GetEntityDataInfo<ParametriIvaAttivita>("ParametriIvaAttivita", parameters);
        }

        /// <summary>
        /// Adds the whole previous calendar year as a range. For data 2024-05-10 it sends
        /// 2023-01-01 and 2023-12-31. The end bound has no time part, so it is midnight at the
        /// start of 31 December. A date in year 1, including default(DateTime), makes anno - 1
        /// equal 0, and the DateTime constructor throws ArgumentOutOfRangeException.
        /// </summary>
        public static ParametriIvaAttivitaPlafond GetParametriIvaAttivitaPlafond(this EDIAbstractFactoryBase instance, DateTime data, String codAttivita)
        {
            Int32 anno = data.Year;
            DateTime dataInizioAnnoPrec = new DateTime(anno - 1, 1, 1);
            // 31 December exists in every year, so this constructor can only fail through anno - 1
            // itself. It also never fails when the line above succeeds, since both share the same
            // year.
            DateTime dataFineAnnoPrec = new DateTime(anno - 1, 12, 31);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("dataIva", DataType.Date, data));
            // The two previous-year bounds are added between dataIva and codAttivita. For data
            // 2020-03-01 that is 2019-01-01 and 2019-12-31.
            parameters.Add(new DataParameter("dataInizioAnnoPrec", DataType.Date, dataInizioAnnoPrec));
            parameters.Add(new DataParameter("dataFineAnnoPrec", DataType.Date, dataFineAnnoPrec));
            parameters.Add(new DataParameter("codAttivita", DataType.String, codAttivita));
            return instance.GetEntityDataInfo<ParametriIvaAttivitaPlafond>("ParametriIvaAttivitaPlafond", parameters);
        }

        /// <summary>
        /// Same previous-year range as the activity overload, and the same exception for a date in
        /// year 1. No activity code is sent.
        /// </summary>
        public static ParametriIvaPlafond GetParametriIvaPlafond(this EDIAbstractFactoryBase instance, DateTime dataIva)
        {
            Int32 anno = dataIva.Year;
            DateTime dataInizioAnnoPrec = new DateTime(anno - 1, 1, 1);
            DateTime dataFineAnnoPrec = new DateTime(anno - 1, 12, 31);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("dataIva", DataType.Date, dataIva));
            parameters.Add(new DataParameter("dataInizioAnnoPrec", DataType.Date, dataInizioAnnoPrec));
            parameters.Add(new DataParameter("dataFineAnnoPrec", DataType.Date, dataFineAnnoPrec));
            // Same three date keys as the activity overload, without codAttivita, sent to the
            // ParametriIvaPlafond entity.
            return instance.GetEntityDataInfo<ParametriIvaPlafond>("ParametriIvaPlafond", parameters);
        }

        public static AnagraficaAttivita GetAnagraficaAttivita(this EDIAbstractFactoryBase instance, String codAttivita)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("codAttivita", DataType.String, codAttivita));
            return instance.GetEntityDataInfo<AnagraficaAttivita>("AnagraficaAttivita", parameters);
        }

        /// <summary>
        /// Same "AnagraficaAttivita" entity as the single lookup, without codAttivita, read as a
        /// list.
        /// </summary>
        public static List<AnagraficaAttivita> GetAnagraficaAttivitaArray(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfoArray<AnagraficaAttivita>("AnagraficaAttivita", parameters).ToList();
        }

        public static AliquotaIva GetAliquotaIva(this EDIAbstractFactoryBase instance, String codIva)
        {
            // A single inline key. A null codIva is passed through as the value, with no check
            // here.
            return instance.GetEntityDataInfo<AliquotaIva>("AliquotaIva", new DataParameter("codIva", DataType.String, codIva));
        }

        /// <summary>
        /// The list form uses "AliquotaIvaArray", not the "AliquotaIva" entity of the single
        /// lookup.
        /// </summary>
        public static List<AliquotaIva> GetAliquotaIvaArray(this EDIAbstractFactoryBase instance)
        {
            return instance.GetEntityDataInfoArray<AliquotaIva>("AliquotaIvaArray", new DataParameters()).ToList();
        }

        public static VariazioniIva GetVariazioni(this EDIAbstractFactoryBase instance, string codiceVariazione)
        {
            // The method is named GetVariazioni but the entity is VariazioniIva. The single key
            // carries '@' and is spelled '@CodVariazione', not after the codiceVariazione
            // parameter.
            return instance.GetEntityDataInfo<VariazioniIva>("VariazioniIva", new DataParameter("@CodVariazione", DataType.String, codiceVariazione));
        }

        public static PianoDeiConti GetPianoDeiConti(this EDIAbstractFactoryBase instance, String codConto)
        {
            // '@CodConto' with the '@', whereas GetPianoDeiContiSemplificato and
            // GetPianoDeiContiAnalitico send a bare lowercase codConto. The three are separate
            // entities, so each keeps its own spelling.
            DataParameter par = new DataParameter("@CodConto", DataType.String, codConto);
            return instance.GetEntityDataInfo<PianoDeiConti>("PianoDeiConti", par);
        }

        public static PianoDeiContiSemplificato GetPianoDeiContiSemplificato(this EDIAbstractFactoryBase instance, string codConto)
        {
            DataParameters parameters = new DataParameters();
            // A bare, lowercase codConto, the same spelling the analytic lookup uses.
            parameters.Add(new DataParameter("codConto", DataType.String, codConto));
            return instance.GetEntityDataInfo<PianoDeiContiSemplificato>("PianoDeiContiSemplificato", parameters);
        }

        /// <summary>
        /// Both overloads share the "PianoDeiContiCompleto" entity and differ only in the enum key
        /// they send (tipoConti or tipoCliFor). A literal 0 converts implicitly to either enum, so
        /// a call passing plain 0 fails to compile as ambiguous.
        /// </summary>
        public static List<PianoDeiContiSemplificato> GetPianoDeiContiCompleto(this EDIAbstractFactoryBase instance, TipoBilancioConto tipoConti)
        {
            DataParameters parameters = new DataParameters();
            // The TipoBilancioConto enum goes out as DataType.Int under tipoConti, and the whole
            // matching set is copied into a List.
            parameters.Add(new DataParameter("tipoConti", DataType.Int, tipoConti));
            return instance.GetEntityDataInfoArray<PianoDeiContiSemplificato>("PianoDeiContiCompleto", parameters).ToList();
        }

        public static List<PianoDeiContiSemplificato> GetPianoDeiContiCompleto(this EDIAbstractFactoryBase instance, TipoAnagraficaClienteFornitoreLeads tipoCliFor)
        {
            DataParameters parameters = new DataParameters();
            // Same entity as the tipoConti overload. Only the key name tipoCliFor and the enum
            // type change.
            parameters.Add(new DataParameter("tipoCliFor", DataType.Int, tipoCliFor));
            return instance.GetEntityDataInfoArray<PianoDeiContiSemplificato>("PianoDeiContiCompleto", parameters).ToList();
        }

        public static PianoDeiContiAnalitico GetPianoDeiContiAnalitico(this EDIAbstractFactoryBase instance, string codConto)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("codConto", DataType.String, codConto));
            // PianoDeiContiAnalitico is its own entity, with the same lowercase codConto key as
            // the simplified lookup.
            return instance.GetEntityDataInfo<PianoDeiContiAnalitico>("PianoDeiContiAnalitico", parameters);
        }

        /// <summary>
        /// The cost code argument goes into Prodotto. The entity name selects cost data.
        /// </summary>
        public static ProdottiCosti GetProdottiCosti(this EDIAbstractFactoryBase instance, String costo)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            // Prodotto is the field every Prodotti* lookup fills with its code argument, whether
            // that names an article, service, processing, asset, Intrastat product or cost.
            par.Prodotto = costo;
            return instance.GetEntityDataInfo<ProdottiCosti>("ProdottiCosti", par);
        }

        /// <summary>
        /// Reads the "ProdottiStoricoPrezzi" entity into a ProdottiOperativi, keyed by article and
        /// the date the price must be valid on.
        /// </summary>
        public static ProdottiOperativi GetProdottiStoricoPrezzi(this EDIAbstractFactoryBase instance, String articolo, DateTime dataValidita)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = articolo;
            // DataValidita is set only by the dated overloads. The undated ones leave it at
            // whatever the ProdottiParamEntity constructor gives it.
            par.DataValidita = dataValidita;
            return instance.GetEntityDataInfo<ProdottiOperativi>("ProdottiStoricoPrezzi", par);
        }

        public static ProdottiArticoli GetProdottiArticoli(this EDIAbstractFactoryBase instance, String articolo)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = articolo;
            // Undated form: DataValidita stays at the ProdottiParamEntity default.
            return instance.GetEntityDataInfo<ProdottiArticoli>("ProdottiArticoli", par);
        }

        public static ProdottiArticoli GetProdottiArticoli(this EDIAbstractFactoryBase instance, String articolo, DateTime dataValidita)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = articolo;
            par.DataValidita = dataValidita;
            // Same entity as the undated overload, with DataValidita added.
            return instance.GetEntityDataInfo<ProdottiArticoli>("ProdottiArticoli", par);
        }

        /// <summary>
        /// Looks an article up through "ProdottiArticoliReale" by base code and five variant
        /// values. Prodotto and DataValidita are left unset here.
        /// </summary>
        public static ProdottiArticoli GetProdottiArticoli(this EDIAbstractFactoryBase instance, String articoloBaseVariante, String Variante1, String Variante2, String Variante3, String Variante4, String Variante5)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            // ProdottoBaseVariante, not Prodotto, carries the code here, and the five variant
            // fields follow.
            par.ProdottoBaseVariante = articoloBaseVariante;
            par.Variante1 = Variante1;
            par.Variante2 = Variante2;
            par.Variante3 = Variante3;
            par.Variante4 = Variante4;
            par.Variante5 = Variante5;
            // A different entity, ProdottiArticoliReale, from the other two GetProdottiArticoli
            // overloads, though all three return ProdottiArticoli.
            return instance.GetEntityDataInfo<ProdottiArticoli>("ProdottiArticoliReale", par);
        }

        public static ProdottiServizi GetProdottiServizi(this EDIAbstractFactoryBase instance, String servizio)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = servizio;
            // Services use the same ProdottiParamEntity and Prodotto field as articles. Only the
            // entity name and the result type change.
            return instance.GetEntityDataInfo<ProdottiServizi>("ProdottiServizi", par);
        }

        public static ProdottiServizi GetProdottiServizi(this EDIAbstractFactoryBase instance, String servizio, DateTime dataValidita)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = servizio;
            par.DataValidita = dataValidita;
            // Dated form for services; same pairing as GetProdottiArticoli.
            return instance.GetEntityDataInfo<ProdottiServizi>("ProdottiServizi", par);
        }

        public static ProdottiLavorazioni GetProdottiLavorazioni(this EDIAbstractFactoryBase instance, String lavorazione)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = lavorazione;
            // Processing codes follow the same undated and dated pattern, on the
            // ProdottiLavorazioni entity.
            return instance.GetEntityDataInfo<ProdottiLavorazioni>("ProdottiLavorazioni", par);
        }

        public static ProdottiLavorazioni GetProdottiLavorazioni(this EDIAbstractFactoryBase instance, String lavorazione, DateTime dataValidita)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = lavorazione;
            par.DataValidita = dataValidita;
            return instance.GetEntityDataInfo<ProdottiLavorazioni>("ProdottiLavorazioni", par);
        }

        public static ProdottiCespiti GetProdottiCespiti(this EDIAbstractFactoryBase instance, String cespite)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = cespite;
            // Asset codes follow the same pattern on ProdottiCespiti.
            return instance.GetEntityDataInfo<ProdottiCespiti>("ProdottiCespiti", par);
        }

        public static ProdottiCespiti GetProdottiCespiti(this EDIAbstractFactoryBase instance, String cespite, DateTime dataValidita)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = cespite;
            par.DataValidita = dataValidita;
            return instance.GetEntityDataInfo<ProdottiCespiti>("ProdottiCespiti", par);
        }

        public static ProdottiIntrastat GetProdottiIntrastat(this EDIAbstractFactoryBase instance, string prodotto)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = prodotto;
            // Intrastat data is read the same way, by Prodotto with or without DataValidita.
            return instance.GetEntityDataInfo<ProdottiIntrastat>("ProdottiIntrastat", par);
        }

        public static ProdottiIntrastat GetProdottiIntrastat(this EDIAbstractFactoryBase instance, string prodotto, DateTime dataValidita)
        {
            ProdottiParamEntity par = new ProdottiParamEntity();
            par.Prodotto = prodotto;
            par.DataValidita = dataValidita;
            return instance.GetEntityDataInfo<ProdottiIntrastat>("ProdottiIntrastat", par);
        }

        public static ProdottiPesiColliResult GetProdottiPesiColliResult(this EDIAbstractFactoryBase instance, String articolo, Decimal quantita, String unitaMisura)
        {
            DataParameters parameters = new DataParameters();
            // CodArt is the article key here. The Prodotti* lookups above use
            // ProdottiParamEntity.Prodotto instead, so the two groups cannot share a parameter
            // set.
            parameters.Add(new DataParameter("CodArt", DataType.String, articolo));
            // Quantity and unit of measure are sent unchanged, and no conversion is done in this
            // method. The quantity goes as DataType.Decimal.
            parameters.Add(new DataParameter("Quantita", DataType.Decimal, quantita));
            parameters.Add(new DataParameter("UnitaMisura", DataType.String, unitaMisura));
            return instance.GetEntityDataInfo<ProdottiPesiColliResult>("ProdottiPesiColliResult", parameters);
        }

        /// <summary>
        /// The two GetNotaArray overloads differ only in the third argument. A String goes out as
        /// Articolo and an Int32 as Controparte, and the other key is not sent.
        /// </summary>
        public static List<Nota> GetNotaArray(this EDIAbstractFactoryBase instance, TipoNote tipoNota, TipologiaDocumento tipoDocumento, String codiceArticolo)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoNota", DataType.Int, tipoNota));
            // Articolo is added between TipoNota and TipoDocumento. The id overload puts
            // Controparte in the same position.
            parameters.Add(new DataParameter("Articolo", DataType.String, codiceArticolo));
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            return instance.GetEntityDataInfoArray<Nota>("Nota", parameters).ToList();
        }

        public static List<Nota> GetNotaArray(this EDIAbstractFactoryBase instance, TipoNote tipoNota, TipologiaDocumento tipoDocumento, Int32 idAnagrafica)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoNota", DataType.Int, tipoNota));
            // The counterpart id goes under Controparte, not IdAnagrafica, and is sent as
            // DataType.Int.
            parameters.Add(new DataParameter("Controparte", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            return instance.GetEntityDataInfoArray<Nota>("Nota", parameters).ToList();
        }

        public static List<CategorieVariantiArticolo> GetCategorieVariantiArticolo(this EDIAbstractFactoryBase instance, String codiceArticolo)
        {
            DataParameters parameters = new DataParameters();
            // A bare Articolo key, whereas GetCodiciCategorieVariantiArticolo just below sends
            // '@Articolo'.
            parameters.Add(new DataParameter("Articolo", DataType.String, codiceArticolo));
            return instance.GetEntityDataInfoArray<CategorieVariantiArticolo>("CategorieVariantiArticolo", parameters).ToList();
        }
        
        public static CodiceCategorieVarianti GetCodiciCategorieVariantiArticolo(this EDIAbstractFactoryBase instance, string articolo)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Articolo", DataType.String, articolo));
            // The entity name is plural, CodiciCategorieVarianti, while the result type is
            // CodiceCategorieVarianti.
            return instance.GetEntityDataInfo<CodiceCategorieVarianti>("CodiciCategorieVarianti", parameters);
        }
        
        public static VarianteArticoloResult GetVarianteArticoloResult(this EDIAbstractFactoryBase instance, String articolo, String variante1, String variante2, String variante3, String variante4, String variante5)
        {
            DataParameters parameters = new DataParameters();
            // All six keys carry '@'. The five variant values are added in order whether or not
            // they are null.
            parameters.Add(new DataParameter("@Articolo", DataType.String, articolo));
            parameters.Add(new DataParameter("@Variante1", DataType.String, variante1));
            parameters.Add(new DataParameter("@Variante2", DataType.String, variante2));
            parameters.Add(new DataParameter("@Variante3", DataType.String, variante3));
            parameters.Add(new DataParameter("@Variante4", DataType.String, variante4));
            parameters.Add(new DataParameter("@Variante5", DataType.String, variante5));
            return instance.GetEntityDataInfo<VarianteArticoloResult>("VarianteArticoloResult", parameters);
        }

        public static CoordinataResult GetCoordinataResult(this EDIAbstractFactoryBase instance, string coordinata, TipoCoordinata tipoCoordinata)
        {
            DataParameters parameters = new DataParameters();
            // The coordinate text goes under '@Descrizione', not under a key named after the
            // parameter. The TipoCoordinata enum goes under '@TipoCoordinata'.
            parameters.Add(new DataParameter("@Descrizione", DataType.String, coordinata));
            parameters.Add(new DataParameter("@TipoCoordinata", DataType.Int, tipoCoordinata));
            return instance.GetEntityDataInfo<CoordinataResult>("CoordinataResult", parameters);
        }

        public static List<CategoriaVarianteOpzione> GetCategoreVariantiOpzioni(this EDIAbstractFactoryBase instance, string articolo)
        {
            var par = new DataParameters();
            // A bare Articolo key again. The method name reads GetCategoreVariantiOpzioni while
            // the entity is CategoriaVarianteOpzione.
            par.Add(new DataParameter("Articolo", DataType.String, articolo));
            return instance.GetEntityDataInfoArray<CategoriaVarianteOpzione>("CategoriaVarianteOpzione", par).ToList();
        }

        public static BarCodeVarianteResult GetBarCodeVarianteResult(this EDIAbstractFactoryBase instance, string articolo, string textCode)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Articolo", DataType.String, articolo));
            // '@TextCode' carries the textCode argument next to '@Articolo'.
            parameters.Add(new DataParameter("@TextCode", DataType.String, textCode));
            return instance.GetEntityDataInfo<BarCodeVarianteResult>("BarCodeVarianteResult", parameters);
        }

        public static List<ValoriCategoriaVariante> GetValoriaCategoriaVariante(this EDIAbstractFactoryBase instance, String categoria)
        {
            DataParameters parameters = new DataParameters();
            // The key is CategoriaVariante, and the matching values come back as a List.
            parameters.Add(new DataParameter("CategoriaVariante", DataType.String, categoria));
            return instance.GetEntityDataInfoArray<ValoriCategoriaVariante>("ValoriCategoriaVariante", parameters).ToList();
        }
        
        /// <summary>
        /// Vendite and Leasing read sales properties. Every other family, not just Acquisti, falls
        /// through to purchase properties.
        /// </summary>
        public static ProprietaDocumentoOperativo GetProprietaDocumentoOperativo(this EDIAbstractFactoryBase instance, TipoFamigliaDocumento tipoFamiglia, String proprieta)
        {
            DataParameters parameters = new DataParameters();
            // The same parameter set is used for whichever entity the branch picks, so both
            // entities receive only codProprieta.
            parameters.Add(new DataParameter("codProprieta", DataType.String, proprieta));
            // The test names only CicloAttivo and Leasing and compares enum values.
            if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.Leasing)
            {
                return instance.GetEntityDataInfo<ProprietaDocumentoOperativo>("ProprietaDocumentoVendita", parameters);
            }
            return instance.GetEntityDataInfo<ProprietaDocumentoOperativo>("ProprietaDocumentoAcquisto", parameters);
        }

        public static ProprietaDocumentoVendita GetProprietaDocumentoVendita(this EDIAbstractFactoryBase instance, String proprieta)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("codProprieta", DataType.String, proprieta));
            return instance.GetEntityDataInfo<ProprietaDocumentoVendita>("ProprietaDocumentoVendita", parameters);
        }

        public static ProprietaDocumentoContabile GetProprietaDocumentoContabile(this EDIAbstractFactoryBase instance, String proprieta)
        {
            // Accounting document properties use the same codProprieta key as the sales and
            // purchase lookups, passed inline rather than through a collection.
            return instance.GetEntityDataInfo<ProprietaDocumentoContabile>("ProprietaDocumentoContabile", new DataParameter("codProprieta", DataType.String, proprieta));
        }

        public static ProprietaDocumentoAcquisto GetProprietaDocumentoAcquisto(this EDIAbstractFactoryBase instance, String proprieta)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("codProprieta", DataType.String, proprieta));
            return instance.GetEntityDataInfo<ProprietaDocumentoAcquisto>("ProprietaDocumentoAcquisto", parameters);
        }

        public static CondizionePagamento GetCondizionePagamento(this EDIAbstractFactoryBase instance, String pagamento)
        {
            // codPagamento is lowercase here, while the shipping-services list sends CodPagamento
            // capitalised.
            return instance.GetEntityDataInfo<CondizionePagamento>("CondizionePagamento", new DataParameter("codPagamento", DataType.String, pagamento));
        }

        public static TipologiaPagamento GetTipologiaPagamento(this EDIAbstractFactoryBase instance, Int16 tipologiaPagamento)
        {
            // The Int16 argument goes under IdTipologiaPagamento with DataType.Int.
            return instance.GetEntityDataInfo<TipologiaPagamento>("TipologiaPagamento", new DataParameter("IdTipologiaPagamento", DataType.Int, tipologiaPagamento));
        }

        /// <summary>
        /// The class code is sent under CodiceNumerazione.
        /// </summary>
        public static NumerazioneDocumento GetNumerazioneSegnalazioneDifetti(this EDIAbstractFactoryBase instance, System.DateTime dataSegnalazione, string codiceClasse)
        {
            DataParameters parameters = new DataParameters();
            // DataSegnalazione keeps its time part, and this numbering entity is separate from
            // NumerazioneDocumento.
            parameters.Add(new DataParameter("DataSegnalazione", DataType.Date, dataSegnalazione));
            parameters.Add(new DataParameter("CodiceNumerazione", DataType.String, codiceClasse));
            return instance.GetEntityDataInfo<NumerazioneDocumento>("NumerazioneSegnalazioneDifetti", parameters);
        }

        /// <summary>
        /// Shorthand with no full number, protocol 0 and mantieniProtocollo false. With those
        /// values the full overload omits both optional keys.
        /// </summary>
        public static NumerazioneDocumento GetNumerazioneDocumento(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumento, DateTime dataRegistrazione, TipoFamigliaDocumento tipoFamiglia, TipoRegistro tipoRegistro, String codiceNumerazione)
        {
            // Traced through the full overload: string.Empty makes IsNullOrWhiteSpace true, so
            // NumeroDocumentoCompleto is skipped; 0 fails protocollo != 0, so Protocollo is
            // skipped; MantieniProtocollo goes out as false.
            return instance.GetNumerazioneDocumento(tipoDocumento, dataRegistrazione, tipoFamiglia, tipoRegistro, codiceNumerazione, string.Empty, 0, false);
        }


        /// <summary>
        /// TipoDocumento, DataRegistrazione, TipoFamiglia, TipoRegistro, CodiceNumerazione and
        /// MantieniProtocollo are always sent. NumeroDocumentoCompleto and Protocollo are sent only
        /// when the caller supplies them.
        /// </summary>
        public static NumerazioneDocumento GetNumerazioneDocumento(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumento, DateTime dataRegistrazione, TipoFamigliaDocumento tipoFamiglia, TipoRegistro tipoRegistro, String codiceNumerazione, string numeroDocumentoCompleto, int protocollo, bool mantieniProtocollo)
        {
            // The label is shaped differently from the EDI_ labels of the Parametri* timers.
            Int64 idLog = Logger.StartTime("---- GetNumerazioneDocumento ----");
            DataParameters parameters = new DataParameters();
            // The six fixed keys are added unconditionally before the two optional ones, so the
            // optional keys always come last in the collection.
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            parameters.Add(new DataParameter("DataRegistrazione", DataType.Date, dataRegistrazione));
            parameters.Add(new DataParameter("TipoFamiglia", DataType.Int, tipoFamiglia));
            parameters.Add(new DataParameter("TipoRegistro", DataType.Int, tipoRegistro));
            parameters.Add(new DataParameter("CodiceNumerazione", DataType.String, codiceNumerazione));
            parameters.Add(new DataParameter("MantieniProtocollo", DataType.Boolean, mantieniProtocollo));

            // A null, empty or whitespace-only number is left out entirely rather than sent as an
            // empty value.
            if (!string.IsNullOrWhiteSpace(numeroDocumentoCompleto))
            {
                parameters.Add(new DataParameter("NumeroDocumentoCompleto", DataType.String, numeroDocumentoCompleto));
            }
            // A protocol of 0 counts as absent and is not sent, so 0 can never go out as an
            // explicit protocol number.
            if (protocollo != 0)
            {
                parameters.Add(new DataParameter("Protocollo", DataType.Int, protocollo));
            }
            Logger.StopTime(idLog);
            return instance.GetEntityDataInfo<NumerazioneDocumento>("NumerazioneDocumento", parameters);
        }
        public static ClasseOrdine GetClasseOrdine(this EDIAbstractFactoryBase instance, TipoControparte tipoControparte, Int16 anno, String classeOrdine)
        {
            DataParameters parameters = new DataParameters();
            // The TipoControparte value goes under the key '@tipoOrdine', named differently from
            // the parameter.
            parameters.Add(new DataParameter("@tipoOrdine", DataType.Int, tipoControparte));
            // '@Anno' takes the Int16 year boxed as a short.
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@codClasse", DataType.String, classeOrdine));
            return instance.GetEntityDataInfo<ClasseOrdine>("ClasseOrdine", parameters);
        }

        public static NumerazioneSaveState GetNumerazioneSaveState(this EDIAbstractFactoryBase instance, String tipoState, DateTime dataRegistrazione)
        {
            DataParameters parameters = new DataParameters();
            // TipoState is a free string, sent as given with no validation here.
            parameters.Add(new DataParameter("TipoState", DataType.String, tipoState));
            parameters.Add(new DataParameter("DataRegistrazione", DataType.Date, dataRegistrazione));
            return instance.GetEntityDataInfo<NumerazioneSaveState>("NumerazioneSaveState", parameters);
        }

        public static SezionaliIVA GetSezionaleIva(this EDIAbstractFactoryBase instance, TipoRegistro tipoRegistro, Int16 anno, String sezionale)
        {
            DataParameters parameters = new DataParameters();
            // '@tipoRegistro' and '@sezionale' start lowercase after the '@', while '@Anno' is
            // capitalised.
            parameters.Add(new DataParameter("@tipoRegistro", DataType.Int, tipoRegistro));
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@sezionale", DataType.String, sezionale));
            return instance.GetEntityDataInfo<SezionaliIVA>("SezionaliIVA", parameters);
        }

        public static SezionaliContabili GetSezionaleContabile(this EDIAbstractFactoryBase instance, Int16 esercizio, String sezionale)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@esercizio", DataType.Int, esercizio));
            parameters.Add(new DataParameter("@sezionale", DataType.String, sezionale));
            return instance.GetEntityDataInfo<SezionaliContabili>("SezionaliContabili", parameters);
        }

        public static List<SezionaliIVA> GetSezionali(this EDIAbstractFactoryBase instance, Int16 anno)
        {
            DataParameters parameters = new DataParameters();
            // '@anno' is all lowercase here, while GetSezionaleIva sends '@Anno' to the same
            // SezionaliIVA entity.
            parameters.Add(new DataParameter("@anno", DataType.Int, anno));
            // Same entity as GetSezionaleIva, read as a List with only the year key.
            return instance.GetEntityDataInfoArray<SezionaliIVA>("SezionaliIVA", parameters).ToList();
        }

        public static RigaScrittureExtraContSemplificata GetScrittureExtraContabili(this EDIAbstractFactoryBase instance, String codScritturaExtra)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@codScritturaExtra", DataType.String, codScritturaExtra));
            // The entity is ScrittureExtraContabili and the result type
            // RigaScrittureExtraContSemplificata.
            return instance.GetEntityDataInfo<RigaScrittureExtraContSemplificata>("ScrittureExtraContabili", parameters);
        }

        /// <summary>
        /// Copies the caller's lookup fields one by one and forces Dettaglio to true. Every other
        /// price lookup in this class sends Dettaglio false. A field of PrezziScontiArticoloEntity
        /// that is not listed here is not passed on.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdottoDettaglio(this EDIAbstractFactoryBase instance, PrezziScontiArticoloEntity entity)
        {
            PrezziScontiProdottoRigaDocumentoParamEntity parameters = new PrezziScontiProdottoRigaDocumentoParamEntity();
            // IdListino and DataListino come from the caller here, whereas the
            // GetPrezziScontiProdotto overloads fix IdListino at 0 and use the registration date
            // as DataListino.
            parameters.IdListino = entity.IdListino;
            parameters.DataListino = entity.DataListino;
            parameters.Prodotto = entity.Prodotto;
            parameters.Deposito = entity.Deposito;
            parameters.UnitaMisura = entity.UnitaMisura;
            parameters.Proprieta = entity.Proprieta;
            parameters.Divisa = entity.Divisa;
            parameters.Quantita = entity.Quantita;
            parameters.TipoFamiglia = entity.TipoFamiglia;
            parameters.TipoAnagrafica = entity.TipoAnagrafica;
            parameters.IdAnagrafica = entity.IdAnagrafica;
            parameters.Aliquota = entity.Aliquota;
            parameters.ValoreUnitarioIvato = entity.ValoreUnitarioIvato;
            parameters.Dettaglio = true;
            // CambioDocumento comes from the caller's entity, whereas the GetPrezziScontiProdotto
            // overloads take a Cambio argument or leave it unset.
            parameters.CambioDocumento = entity.CambioDocumento;
            parameters.Categoria = entity.Categoria;
            parameters.CausaleMagazzino = entity.CausaleMagazzino;
            parameters.TipoListino = entity.TipoListino;
            parameters.TipoRiga = entity.TipoRiga;
            // The source property is NumeroSconto and the target NumeroSconti.
            parameters.NumeroSconti = entity.NumeroSconto;
            parameters.FattoreConversione = entity.FattoreConversione;
            // TipoDocumento is taken from the caller's entity, so a detail lookup carries the
            // document type whenever the caller set it.
            parameters.TipoDocumento = entity.TipoDocumento;
            // Same entity as the GetPrezziScontiProdotto overloads; only the values in the
            // parameter entity differ.
            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parameters);
        }

        public static CausaliContabili GetCausaliContabili(this EDIAbstractFactoryBase instance, String codCausale)
        {
            // codCausale is lowercase. The list overload reads the same entity by tipoMovimento.
            return instance.GetEntityDataInfo<CausaliContabili>("CausaliContabili", new DataParameter("codCausale", DataType.String, codCausale));
        }

        /// <summary>
        /// Same "CausaliContabili" entity as the code lookup, keyed by movement type and read as a
        /// list.
        /// </summary>
        public static List<CausaliContabili> GetCausaliContabili(this EDIAbstractFactoryBase instance, TipoMovimentoContabile tipoMovimento)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("tipoMovimento", DataType.Int, tipoMovimento));
            return instance.GetEntityDataInfoArray<CausaliContabili>("CausaliContabili", parameters).ToList();
        }

        public static List<ContiPercipientiDaScadenze> GetContiPercipienti(this EDIAbstractFactoryBase instance, Int32 idPrimaNota, TipoAnagraficaClienteFornitoreLeads tipoCliFor, TipoRata tipoRata)
        {
            DataParameters parameters = new DataParameters();
            // idPrimaNota, tipoCliFor and tipoRata are all lowercase, and the two enums go as
            // DataType.Int.
            parameters.Add(new DataParameter("idPrimaNota", DataType.Int, idPrimaNota));
            parameters.Add(new DataParameter("tipoCliFor", DataType.Int, tipoCliFor));
            parameters.Add(new DataParameter("tipoRata", DataType.Int, tipoRata));
            // The entity is ContiPercipientiDaScadenze, which the method name shortens to
            // GetContiPercipienti.
            return instance.GetEntityDataInfoArray<ContiPercipientiDaScadenze>("ContiPercipientiDaScadenze", parameters).ToList();
        }

        /// <summary>
        /// Lotto reads "ParametriLotti" and Matricola reads "ParametriMatricole". The caller must
        /// pick a T that matches the entity its tipoDettaglio selects, because the generic
        /// constraint only requires ParametriLottiMatricoleBase.
        /// </summary>
        public static T GetParametriLottiMatricole<T>(this EDIAbstractFactoryBase instance, TipoDettaglio tipoDettaglio, String classeNumerazione) where T : ParametriLottiMatricoleBase

        {
            string entityInfo = string.Empty;
            switch (tipoDettaglio)
            {
                case TipoDettaglio.Lotti:
                    // TipoDettaglio.Lotti maps to the plural entity name ParametriLotti.
                    entityInfo = "ParametriLotti";
                    break;
                case TipoDettaglio.Matricole:
                    entityInfo = "ParametriMatricole";
                    break;
            }
            // Both entity names receive the same key, Classe, with the numbering class as value.
            return instance.GetEntityDataInfo<T>(entityInfo, new DataParameter("Classe", DataType.String, classeNumerazione));
        }

        public static TipoBlocco GetTipoBlocco(this EDIAbstractFactoryBase instance, TipoAnagrafica tipoAnagrafica, Int16 numeroBlocco)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, tipoAnagrafica));
            // NumeroBlocco is an Int16 boxed as short under DataType.Int.
            parameters.Add(new DataParameter("NumeroBlocco", DataType.Int, numeroBlocco));
            return instance.GetEntityDataInfo<TipoBlocco>("TipoBlocco", parameters);
        }

        /// <summary>
        /// The counterpart type is always Cliente (a TipoControparte value), sent under the key
        /// TipoAnagrafica. Only the solicitation type comes from the caller.
        /// </summary>
        public static TipologiaSollecito GetTipoBloccoSollecito(this EDIAbstractFactoryBase instance, Int16 tipoSollecito)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, TipoControparte.Cliente));
            parameters.Add(new DataParameter("TipoSollecito", DataType.Int, tipoSollecito));
            return instance.GetEntityDataInfo<TipologiaSollecito>("TipologiaSollecito", parameters);
        }

        /// <summary>
        /// Reads one document by type and id with Duplicati false. The GetDuplicatoDocumento
        /// overloads use the same entity with Duplicati true plus search keys.
        /// </summary>
        public static DocumentoGenerico GetDocumentoGenerico(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumento, Int32 idDocumento)
        {
            DocumentoGenericoParamEntity parameters = new DocumentoGenericoParamEntity();
            parameters.TipoDocumento = tipoDocumento;
            parameters.IdDocumento = idDocumento;
            // Data, TipoFamiglia, CodiceNumerazione and the other search fields are left at the
            // parameter entity's defaults here.
            parameters.Duplicati = false;
            return instance.GetEntityDataInfo<DocumentoGenerico>("DocumentoGenerico", parameters);
        }

        public static Navigazione GetNavigazione(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumento, Int32 idDocumento, Int32 idRiga, Boolean dettaglio)
        {
            NavigazioneParamEntity parameters = new NavigazioneParamEntity();
            parameters.TipoDocumento = tipoDocumento;
            parameters.IdDocumento = idDocumento;
            parameters.IdRiga = idRiga;
            // The dettaglio argument sets the plural property Dettagli.
            parameters.Dettagli = dettaglio;
            return instance.GetEntityDataInfo<Navigazione>("Navigazione", parameters);
        }

        /// <summary>
        /// Mind the order: here codiceNumerazione comes before numeroDocumento, while the next
        /// overload has them the other way round. Both are strings, so swapped arguments compile
        /// and each value is sent under the other key.
        /// </summary>
        public static DocumentoGenerico GetDuplicatoDocumento(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumento, Int32 idDocumento, DateTime dataRegistrazione, TipoFamigliaDocumento tipoFamiglia, String codiceNumerazione, String numeroDocumento)
        {
            DocumentoGenericoParamEntity parameters = new DocumentoGenericoParamEntity();
            parameters.TipoDocumento = tipoDocumento;
            parameters.IdDocumento = idDocumento;
            parameters.Duplicati = true;
            // The registration date fills Data, while the later overloads fill it with the
            // document date.
            parameters.Data = dataRegistrazione;
            parameters.TipoFamiglia = tipoFamiglia;
            parameters.CodiceNumerazione = codiceNumerazione;
            parameters.NumeroDocumento = numeroDocumento;
            return instance.GetEntityDataInfo<DocumentoGenerico>("DocumentoGenerico", parameters);
        }

        /// <summary>
        /// numeroDocumento precedes codiceNumerazione here, the reverse of the overload above.
        /// </summary>
        public static DocumentoGenerico GetDuplicatoDocumento(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumento, Int32 idDocumento, TipoFamigliaDocumento tipoFamiglia, Int32 idAnagrafica, DateTime dataDocumento, String numeroDocumento, String codiceNumerazione)
        {
            DocumentoGenericoParamEntity parameters = new DocumentoGenericoParamEntity();
            parameters.TipoDocumento = tipoDocumento;
            parameters.IdDocumento = idDocumento;
            parameters.Duplicati = true;
            parameters.TipoFamiglia = tipoFamiglia;
            parameters.NumeroDocumento = numeroDocumento;
            // IdAnagrafica is set here, unlike in the first duplicate overload.
            parameters.IdAnagrafica = idAnagrafica;
            parameters.Data = dataDocumento;
            parameters.CodiceNumerazione = codiceNumerazione;
            return instance.GetEntityDataInfo<DocumentoGenerico>("DocumentoGenerico", parameters);
        }

        /// <summary>
        /// The register type goes into TipoRegistro and the bollettario code into
        /// CodiceNumerazione. The same keys are used by the sezionale overload below.
        /// </summary>
        public static DocumentoGenerico GetDuplicatoDocumento(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumento, Int32 idDocumento, TipoFamigliaDocumento tipoFamiglia, Int32 idAnagrafica, DateTime dataDocumento, String numeroDocumento, TipoRegistro tipoBollettario, String bollettario)
        {
            DocumentoGenericoParamEntity parameters = new DocumentoGenericoParamEntity();
            parameters.TipoDocumento = tipoDocumento;
            parameters.IdDocumento = idDocumento;
            parameters.Duplicati = true;
            parameters.TipoFamiglia = tipoFamiglia;
            parameters.NumeroDocumento = numeroDocumento;
            parameters.IdAnagrafica = idAnagrafica;
            parameters.Data = dataDocumento;
            // tipoBollettario goes into TipoRegistro, the same field the sezionale overload fills
            // from tipoRegistro.
            parameters.TipoRegistro = tipoBollettario;
            parameters.CodiceNumerazione = bollettario;
            return instance.GetEntityDataInfo<DocumentoGenerico>("DocumentoGenerico", parameters);
        }

        /// <summary>
        /// The family is fixed to Acquisti. The sezionale goes into CodiceNumerazione, and
        /// numeroDocumento is the last argument in this overload.
        /// </summary>
        public static DocumentoGenerico GetDuplicatoDocumento(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumento, Int32 idDocumento, Int32 idAnagrafica, DateTime dataRegistrazione, TipoRegistro tipoRegistro, String sezionale, String numeroDocumento)
        {
            DocumentoGenericoParamEntity parameters = new DocumentoGenericoParamEntity();
            parameters.TipoDocumento = tipoDocumento;
            parameters.IdDocumento = idDocumento;
            parameters.Duplicati = true;
            // Fixed to CicloPassivo whatever the arguments, so this overload has no family
            // argument.
            parameters.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
            parameters.NumeroDocumento = numeroDocumento;
            parameters.IdAnagrafica = idAnagrafica;
            parameters.Data = dataRegistrazione;
            parameters.TipoRegistro = tipoRegistro;
            parameters.CodiceNumerazione = sezionale;
            return instance.GetEntityDataInfo<DocumentoGenerico>("DocumentoGenerico", parameters);
        }

        public static Nazioni GetNazione(this EDIAbstractFactoryBase instance, String codiceNazione)
        {
            DataParameters par = new DataParameters();
            // The key '@codnazione' is all lowercase after the '@'. The entity is Nazione while
            // the type is Nazioni.
            par.Add(new DataParameter("@codnazione", DataType.String, codiceNazione));
            return instance.GetEntityDataInfo<Nazioni>("Nazione", par);
        }

        public static Nazioni GetNazione(this EDIAbstractFactoryBase instance, TipoNazione tipoNazione)
        {
            DataParameters par = new DataParameters();
            // Same entity, keyed by '@tipoNazione' with the enum as value.
            par.Add(new DataParameter("@tipoNazione", DataType.Int, tipoNazione));
            return instance.GetEntityDataInfo<Nazioni>("Nazione", par);
        }

        public static Nazioni GetNazioneFromCodIso(this EDIAbstractFactoryBase instance, String codiceISO)
        {
            DataParameters par = new DataParameters();
            // Same entity, keyed by '@codIso'. GetValutaDaIso uses a bare codIso for currencies.
            par.Add(new DataParameter("@codIso", DataType.String, codiceISO));
            return instance.GetEntityDataInfo<Nazioni>("Nazione", par);
        }

        /// <summary>
        /// The keys are built before the switch. Any type other than Cliente or Fornitore returns
        /// null without querying.
        /// </summary>
        public static ProdottiClientiFornitori GetProdottiClientiFornitori(this EDIAbstractFactoryBase instance, String prodotto, Int32 idAnagrafica, TipoAnagrafica tipoAnagrafica)
        {
            DataParameters par = new DataParameters();
            // '@codArt' and '@idAnagrafica' are the same keys GetProdottiClienti and
            // GetProdottiFornitori send.
            par.Add(new DataParameter("@codArt", DataType.String, prodotto));
            par.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            switch (tipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    // Cliente reads ProdottiClienti, which GetProdottiClienti reads into its own
                    // result type.
                    return instance.GetEntityDataInfo<ProdottiClientiFornitori>("ProdottiClienti", par);
                case TipoAnagrafica.Fornitore:
                    return instance.GetEntityDataInfo<ProdottiClientiFornitori>("ProdottiFornitori", par);
                default:
                    return null;
            }
        }

        public static ProdottiClienti GetProdottiClienti(this EDIAbstractFactoryBase instance, String prodotto, Int32 idAnagrafica)
        {
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@codArt", DataType.String, prodotto));
            par.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            // Same entity and keys as the Cliente branch of GetProdottiClientiFornitori.
            return instance.GetEntityDataInfo<ProdottiClienti>("ProdottiClienti", par);
        }

        public static ProdottiFornitori GetProdottiFornitori(this EDIAbstractFactoryBase instance, String prodotto, Int32 idAnagrafica)
        {
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@codArt", DataType.String, prodotto));
            par.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            // Same entity and keys as the Fornitore branch of GetProdottiClientiFornitori.
            return instance.GetEntityDataInfo<ProdottiFornitori>("ProdottiFornitori", par);
        }

        public static ProdottiClientiFornitori GetCafCacProdotti(this EDIAbstractFactoryBase instance, String prodotto, Int32 idAnagrafica, TipoAnagrafica tipoAnagrafica)
        {
            DataParameters par = new DataParameters();
            // The code goes under '@codArtCliFor' rather than '@codArt'.
            par.Add(new DataParameter("@codArtCliFor", DataType.String, prodotto));
            par.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            switch (tipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    // Cliente reads ProdottiClientiCac and Fornitore ProdottiFornitoriCaf, while
                    // other types return null without querying.
                    return instance.GetEntityDataInfo<ProdottiClientiFornitori>("ProdottiClientiCac", par);
                case TipoAnagrafica.Fornitore:
                    return instance.GetEntityDataInfo<ProdottiClientiFornitori>("ProdottiFornitoriCaf", par);
                default:
                    return null;
            }
        }

        public static CausaliMagazzino GetCausaliMagazzino(this EDIAbstractFactoryBase instance, String codCausale)
        {
            // Same codCausale key name as CausaliContabili, on a different entity.
            return instance.GetEntityDataInfo<CausaliMagazzino>("CausaliMagazzino", new DataParameter("codCausale", DataType.String, codCausale));
        }

        public static Deposito GetDeposito(this EDIAbstractFactoryBase instance, String deposito)
        {
            // Lowercase codDeposito, passed inline.
            return instance.GetEntityDataInfo<Deposito>("Deposito", new DataParameter("codDeposito", DataType.String, deposito));
        }

        /// <summary>
        /// Sends both the current and the previous deposit code. The keys are capitalised, unlike
        /// the "codDeposito" of the single-code overload.
        /// </summary>
        public static Deposito GetDeposito(this EDIAbstractFactoryBase instance, String deposito, String depositoPrecedente)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodDeposito", DataType.String, deposito));
            parameters.Add(new DataParameter("CodDepositoPrecedente", DataType.String, depositoPrecedente));
            return instance.GetEntityDataInfo<Deposito>("Deposito", parameters);
        }

        /// <summary>
        /// The list comes from the plural "Depositi" entity, keyed by warehouse code.
        /// </summary>
        public static List<Deposito> GetDepositoArray(this EDIAbstractFactoryBase instance, String magazzino)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("codMagazzino", DataType.String, magazzino));
            // The key is codMagazzino, and the entity name is plural.
            return instance.GetEntityDataInfoArray<Deposito>("Depositi", parameters).ToList();
        }

        public static FattoreConversioneResult GetFattoreConversioneResult(this EDIAbstractFactoryBase instance, string articolo, string unitaMisura)
        {
            DataParameters parameters = new DataParameters();
            // Both keys are lowercase, articolo and unitaMisura.
            parameters.Add(new DataParameter("articolo", DataType.String, articolo));
            parameters.Add(new DataParameter("unitaMisura", DataType.String, unitaMisura));
            return instance.GetEntityDataInfo<FattoreConversioneResult>("FattoreConversioneResult", parameters);
        }

        public static SchedaTrasportoResult GetSchedaTrasportoResult(this EDIAbstractFactoryBase instance, int idAnagrafica, TipoDatoSchedaTrasporto tipoDato, bool daProprieta)
        {
            DataParameters parameters = new DataParameters();
            // IdAnagrafica is added before the branch, so it is sent in both cases.
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));

            // With no counterpart (idAnagrafica 0), the caller's tipoDato is replaced by Vettore.
            // IdAnagrafica is still sent, as 0.
            if (idAnagrafica == 0)
            {
                parameters.Add(new DataParameter("TipoDato", DataType.Int, TipoDatoSchedaTrasporto.Vettore));
            }
            else
            {
                parameters.Add(new DataParameter("TipoDato", DataType.Int, tipoDato));
            }

            // DaProprieta is added after TipoDato in both branches.
            parameters.Add(new DataParameter("DaProprieta", DataType.Boolean, daProprieta));

            return instance.GetEntityDataInfo<SchedaTrasportoResult>("SchedaTrasportoResult", parameters);
        }

        public static SchedaTrasportoResult GetSchedaTrasportoResult(this EDIAbstractFactoryBase instance, TipoDatoSchedaTrasporto tipoDato, bool daProprieta)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoDato", DataType.Int, TipoDatoSchedaTrasporto.Vettore));
            parameters.Add(new DataParameter("DaProprieta", DataType.Boolean, daProprieta));

            return instance.GetEntityDataInfo<SchedaTrasportoResult>("SchedaTrasportoResult", parameters);
        }

        /// <summary>
        /// Keyed only by loading place type. No counterpart is sent.
        /// </summary>
        public static SchedaTrasportoResult GetSchedaTrasportoResult(this EDIAbstractFactoryBase instance, TipoLuogoCaricoSchedaTrasporto tipoLuogo)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoLuogoCarico", DataType.Int, tipoLuogo));
            return instance.GetEntityDataInfo<SchedaTrasportoResult>("SchedaTrasportoResult", parameters);
        }

        public static SchedaTrasportoResult GetSchedaTrasportoResult(this EDIAbstractFactoryBase instance, int idAnagrafica, int idIndirizzoMerce, bool luogoScarico)
        {
            DataParameters parameters = new DataParameters();
            // Three keys: IdAnagrafica, IdIndirizzoMerce and LuogoScarico. No TipoDato is sent in
            // this overload.
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("IdIndirizzoMerce", DataType.Int, idIndirizzoMerce));
            parameters.Add(new DataParameter("LuogoScarico", DataType.Boolean, luogoScarico));
            return instance.GetEntityDataInfo<SchedaTrasportoResult>("SchedaTrasportoResult", parameters);
        }

        public static BancaDitta GetBancheDitta(this EDIAbstractFactoryBase instance, Int32 idBanca)
        {
            // '@IdBanca', passed inline.
            return instance.GetEntityDataInfo<BancaDitta>("BancaDitta", new DataParameter("@IdBanca", DataType.Int, idBanca));
        }

        public static BancaDitta GetBancheDittaDefaultDocFinance(this EDIAbstractFactoryBase instance)
        {
            // Sends only '@defaultDocFinance' as true, with no bank id, to the same BancaDitta
            // entity.
            return instance.GetEntityDataInfo<BancaDitta>("BancaDitta", new DataParameter("@defaultDocFinance", DataType.Boolean, true));
        }

        /// <summary>
        /// The IBAN goes out split into its parts, one key each. The result is a list, so it can
        /// hold several company banks or none.
        /// </summary>
        public static List<BancaDitta> GetBancheDittaIBAN(this EDIAbstractFactoryBase instance, String paese, String checkDigit, String cin, String abi, String cab, String numeroConto)
        {
            DataParameters parameters = new DataParameters();
            // Six '@' string keys, added in the order country code, check digit, CIN, ABI, CAB and
            // account number.
            parameters.Add(new DataParameter("@CodicePaeseIBAN", DataType.String, paese));
            parameters.Add(new DataParameter("@CheckDigitIBAN", DataType.String, checkDigit));
            parameters.Add(new DataParameter("@CodiceCIN", DataType.String, cin));
            parameters.Add(new DataParameter("@Abi", DataType.String, abi));
            parameters.Add(new DataParameter("@Cab", DataType.String, cab));
            parameters.Add(new DataParameter("@NumeroCc", DataType.String, numeroConto));
            // Read through GetEntityDataInfoArray on the same BancaDitta entity the single lookups
            // use.
            return instance.GetEntityDataInfoArray<BancaDitta>("BancaDitta", parameters).ToList();
        }

        public static CausaleCBI GetCausaleCBI(this EDIAbstractFactoryBase instance, String codCausaleCBI)
        {
            // '@CodCausaleCBI', passed inline.
            return instance.GetEntityDataInfo<CausaleCBI>("CausaleCBI", new DataParameter("@CodCausaleCBI", DataType.String, codCausaleCBI));
        }

        /// <summary>
        /// Search by id. nomeCampo and famiglia are still sent, as string.Empty and 0, so both
        /// overloads always carry the same three keys.
        /// </summary>
        public static CampiTrasformazione GetCampiTrasformazione(this EDIAbstractFactoryBase instance, Int32 idTrasformazione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("idTrasformazione", DataType.Int, idTrasformazione));
            parameters.Add(new DataParameter("nomeCampo", DataType.String, string.Empty));
            parameters.Add(new DataParameter("famiglia", DataType.Int, 0));
            return instance.GetEntityDataInfo<CampiTrasformazione>("CampiTrasformazione", parameters);
        }

        /// <summary>
        /// Search by field name and family. idTrasformazione is still sent, as 0.
        /// </summary>
        public static CampiTrasformazione GetCampiTrasformazione(this EDIAbstractFactoryBase instance, String nomeCampo, TipoFamigliaDocumento famiglia)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("idTrasformazione", DataType.Int, 0));
            parameters.Add(new DataParameter("nomeCampo", DataType.String, nomeCampo));
            parameters.Add(new DataParameter("famiglia", DataType.Int, famiglia));
            return instance.GetEntityDataInfo<CampiTrasformazione>("CampiTrasformazione", parameters);
        }

        /// <summary>
        /// All CriteriTrasformazione overloads send the same seven keys and differ only in which
        /// are filled. This one gives both properties and sends CriterioDefault false.
        /// </summary>
        public static CriteriTrasformazione GetCriteriTrasformazione(this EDIAbstractFactoryBase instance, TipologiaDocumento documentoOrigine, TipologiaDocumento documentoDestinazione, String proprietaOrigine, String proprietaDestinazione)
        {
            DataParameters parameters = new DataParameters();
            // All seven keys in every CriteriTrasformazione overload carry '@'.
            parameters.Add(new DataParameter("@documentoOrigine", DataType.Int, documentoOrigine));
            parameters.Add(new DataParameter("@documentoDestinazione", DataType.Int, documentoDestinazione));
            parameters.Add(new DataParameter("@proprietaOrigine", DataType.String, proprietaOrigine));
            parameters.Add(new DataParameter("@proprietaDestinazione", DataType.String, proprietaDestinazione));
            // IdCriterio 0 and IsDefault false.
            parameters.Add(new DataParameter("@IdCriterio", DataType.Int, 0));
            parameters.Add(new DataParameter("@IsDefault", DataType.Boolean, false));
            parameters.Add(new DataParameter("@CriterioDefault", DataType.Boolean, false));
            return instance.GetEntityDataInfo<CriteriTrasformazione>("CriteriTrasformazione", parameters);
        }

        /// <summary>
        /// Only the destination property is given. The origin property goes out as string.Empty and
        /// CriterioDefault is true.
        /// </summary>
        public static CriteriTrasformazione GetCriteriTrasformazione(this EDIAbstractFactoryBase instance, TipologiaDocumento documentoOrigine, TipologiaDocumento documentoDestinazione, String proprietaDestinazione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@documentoOrigine", DataType.Int, documentoOrigine));
            parameters.Add(new DataParameter("@documentoDestinazione", DataType.Int, documentoDestinazione));
            parameters.Add(new DataParameter("@proprietaOrigine", DataType.String, string.Empty));
            parameters.Add(new DataParameter("@proprietaDestinazione", DataType.String, proprietaDestinazione));
            parameters.Add(new DataParameter("@IdCriterio", DataType.Int, 0));
            parameters.Add(new DataParameter("@IsDefault", DataType.Boolean, false));
            parameters.Add(new DataParameter("@CriterioDefault", DataType.Boolean, true));
            return instance.GetEntityDataInfo<CriteriTrasformazione>("CriteriTrasformazione", parameters);
        }

        public static CriteriTrasformazione GetCriteriTrasformazione(this EDIAbstractFactoryBase instance, TipologiaDocumento documentoOrigine, TipologiaDocumento documentoDestinazione, String proprieta, Boolean isDestinazione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@documentoOrigine", DataType.Int, documentoOrigine));
            parameters.Add(new DataParameter("@documentoDestinazione", DataType.Int, documentoDestinazione));

            // isDestinazione decides which side receives proprieta, and the other side is sent as
            // string.Empty. CriterioDefault is true in both cases.
            if (isDestinazione)
            {
                parameters.Add(new DataParameter("@proprietaOrigine", DataType.String, string.Empty));
                parameters.Add(new DataParameter("@proprietaDestinazione", DataType.String, proprieta));
            }
            else
            {
                parameters.Add(new DataParameter("@proprietaOrigine", DataType.String, proprieta));
                parameters.Add(new DataParameter("@proprietaDestinazione", DataType.String, string.Empty));
            }
            // The last three keys are the same as in the destination-only overload.
            parameters.Add(new DataParameter("@IdCriterio", DataType.Int, 0));
            parameters.Add(new DataParameter("@IsDefault", DataType.Boolean, false));
            parameters.Add(new DataParameter("@CriterioDefault", DataType.Boolean, true));
            return instance.GetEntityDataInfo<CriteriTrasformazione>("CriteriTrasformazione", parameters);
        }

        /// <summary>
        /// Search by criterion id alone. Both document types go out as 0, both properties as
        /// string.Empty, and both flags false.
        /// </summary>
        public static CriteriTrasformazione GetCriteriTrasformazione(this EDIAbstractFactoryBase instance, Int32 idCriterio)
        {
            DataParameters parameters = new DataParameters();
            // Both document types go out as a literal 0 boxed as Int32, not as TipologiaDocumento
            // values.
            parameters.Add(new DataParameter("@documentoOrigine", DataType.Int, 0));
            parameters.Add(new DataParameter("@documentoDestinazione", DataType.Int, 0));
            parameters.Add(new DataParameter("@proprietaOrigine", DataType.String, string.Empty));
            parameters.Add(new DataParameter("@proprietaDestinazione", DataType.String, string.Empty));
            parameters.Add(new DataParameter("@IdCriterio", DataType.Int, idCriterio));
            parameters.Add(new DataParameter("@IsDefault", DataType.Boolean, false));
            parameters.Add(new DataParameter("@CriterioDefault", DataType.Boolean, false));
            return instance.GetEntityDataInfo<CriteriTrasformazione>("CriteriTrasformazione", parameters);
        }

        /// <summary>
        /// Same as the id-only overload, but soloDefault is passed through as IsDefault.
        /// </summary>
        public static CriteriTrasformazione GetCriteriTrasformazione(this EDIAbstractFactoryBase instance, Int32 idCriterio, Boolean soloDefault)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@documentoOrigine", DataType.Int, 0));
            parameters.Add(new DataParameter("@documentoDestinazione", DataType.Int, 0));
            parameters.Add(new DataParameter("@proprietaOrigine", DataType.String, string.Empty));
            parameters.Add(new DataParameter("@proprietaDestinazione", DataType.String, string.Empty));
            parameters.Add(new DataParameter("@IdCriterio", DataType.Int, idCriterio));
            parameters.Add(new DataParameter("@IsDefault", DataType.Boolean, soloDefault));
            parameters.Add(new DataParameter("@CriterioDefault", DataType.Boolean, false));
            return instance.GetEntityDataInfo<CriteriTrasformazione>("CriteriTrasformazione", parameters);
        }

        public static SchemaImportazioneFile GetSchemaImportazioneFile(this EDIAbstractFactoryBase instance, String schemaImportazione)
        {
            DataParameters parameters = new DataParameters();
            // The key is lowercase schemaImportazione.
            parameters.Add(new DataParameter("schemaImportazione", DataType.String, schemaImportazione));
            return instance.GetEntityDataInfo<SchemaImportazioneFile>("SchemaImportazioneFile", parameters);
        }

        public static DichiarazioneIntento GetDichiarazioneIntento(this EDIAbstractFactoryBase instance, TipoAnagrafica tipoAnagrafica, Int32 idAnagrafica, DateTime dataDocumento)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
            // The document date goes under data.
            parameters.Add(new DataParameter("data", DataType.Date, dataDocumento));
            return instance.GetEntityDataInfo<DichiarazioneIntento>("DichiarazioneIntento", parameters);
        }

        public static DichiarazioneIntento GetDichiarazioneIntento(this EDIAbstractFactoryBase instance, Int32 idDichiarazione, DateTime dataDocumento)
        {
            DataParameters parameters = new DataParameters();
            // idDichiarazione replaces the type-and-id pair.
            parameters.Add(new DataParameter("idDichiarazione", DataType.Int, idDichiarazione));
            parameters.Add(new DataParameter("data", DataType.Date, dataDocumento));
            return instance.GetEntityDataInfo<DichiarazioneIntento>("DichiarazioneIntento", parameters);
        }

        /// <summary>
        /// dataInizio is sent under the same "data" key the single-date overloads use, with
        /// dataFine and the id to exclude added.
        /// </summary>
        public static DichiarazioneIntento GetDichiarazioneIntento(this EDIAbstractFactoryBase instance, TipoAnagrafica tipoAnagrafica, Int32 idAnagrafica, DateTime dataInizio, DateTime dataFine, Int32 idDichiarazioneDaEscludere)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("data", DataType.Date, dataInizio));
            parameters.Add(new DataParameter("dataFine", DataType.Date, dataFine));
            // The id to exclude is sent even when it is 0.
            parameters.Add(new DataParameter("idDichiarazioneDaEscludere", DataType.Int, idDichiarazioneDaEscludere));
            return instance.GetEntityDataInfo<DichiarazioneIntento>("DichiarazioneIntento", parameters);
        }

        public static Parcella GetDatiParcella(this EDIAbstractFactoryBase instance, Int32 idScadenza)
        {
            // The method is GetDatiParcella, the entity Parcella, and the key idScadenza.
            return instance.GetEntityDataInfo<Parcella>("Parcella", new DataParameter("idScadenza", DataType.Int, idScadenza));
        }

        public static CausaliPercipienti GetCausaliPercipienti(this EDIAbstractFactoryBase instance, String causale)
        {
            // codCausale key.
            return instance.GetEntityDataInfo<CausaliPercipienti>("CausaliPercipienti", new DataParameter("codCausale", DataType.String, causale));
        }

        public static CausaliPercipienti GetCausaliPercipienti(this EDIAbstractFactoryBase instance, Int32 idScadenza)
        {
            // idScadenza, the same key GetDatiParcella sends to Parcella.
            return instance.GetEntityDataInfo<CausaliPercipienti>("CausaliPercipienti", new DataParameter("idScadenza", DataType.Int, idScadenza));
        }

        public static CausaliPercipienti GetCausaliPercipienti(this EDIAbstractFactoryBase instance, String causale, Int32 idAnagrafica, DateTime dataCompetenza)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("codCausale", DataType.String, causale));
            // Lowercase codCausale next to capitalised IdAnagrafica and DataCompetenza in one
            // request.
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("DataCompetenza", DataType.Date, dataCompetenza));
            return instance.GetEntityDataInfo<CausaliPercipienti>("CausaliPercipienti", parameters);
        }

        /// <summary>
        /// Keyed by contribution type, the two rates and whether the fund is subject to
        /// withholding, rather than by causal code.
        /// </summary>
        public static CausaliPercipienti GetCausaliPercipienti(this EDIAbstractFactoryBase instance, String tipoCassaPrevidenziale, Decimal aliquotaRitenuta, Decimal aliquotaCassaAlbo, Boolean cassaSoggettaRitenuta)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("tipoCassaPrevidenziale", DataType.String, tipoCassaPrevidenziale));
            // Both rates go as DataType.Decimal, with no rounding in this method.
            parameters.Add(new DataParameter("aliquotaRitenuta", DataType.Decimal, aliquotaRitenuta));
            parameters.Add(new DataParameter("aliquotaCassaAlbo", DataType.Decimal, aliquotaCassaAlbo));
            parameters.Add(new DataParameter("cassaSoggettaRitenuta", DataType.Boolean, cassaSoggettaRitenuta));
            return instance.GetEntityDataInfo<CausaliPercipienti>("CausaliPercipienti", parameters);
        }

        public static ScaglioniInps GetScaglioniInps(this EDIAbstractFactoryBase instance, String scaglione)
        {
            // codScaglione is the key for both the Inps and Inail scale lookups.
            return instance.GetEntityDataInfo<ScaglioniInps>("ScaglioniInps", new DataParameter("codScaglione", DataType.String, scaglione));
        }

        public static ScaglioniInail GetScaglioniInail(this EDIAbstractFactoryBase instance, String scaglione)
        {
            return instance.GetEntityDataInfo<ScaglioniInail>("ScaglioniInail", new DataParameter("codScaglione", DataType.String, scaglione));
        }

        /// <summary>
        /// The key is the current user context's user, not a caller argument.
        /// </summary>
        public static UtenteAutorizzatoAnticipay GetUtenteAutorizzatoAnticipay(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            // UserContext.Current.User supplies the value.
            parameters.Add(new DataParameter("utenteAutorizzato", DataType.String, UserContext.Current.User));
            return instance.GetEntityDataInfo<UtenteAutorizzatoAnticipay>("UtenteAutorizzatoAnticipay", parameters);
        }

        public static ParametriAnticipay GetParametriAnticipay(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            // ParametriAnticipay sends no keys.
            return instance.GetEntityDataInfo<ParametriAnticipay>("ParametriAnticipay", parameters);
        }

        public static RiclassificazioneBilancio GetRiclassificazioneBilancio(this EDIAbstractFactoryBase instance, Int16 idBilancio)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("idBilancio", DataType.Int, idBilancio));
            return instance.GetEntityDataInfo<RiclassificazioneBilancio>("RiclassificazioneBilancio", parameters);
        }

        /// <summary>
        /// Same entity as GetRiclassificazioneBilancio, with storicizzato true added.
        /// </summary>
        public static RiclassificazioneBilancio GetRiclassificazioneBilancioStoricizzato(this EDIAbstractFactoryBase instance, Int16 idBilancio)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("idBilancio", DataType.Int, idBilancio));
            // storicizzato true is the only difference from GetRiclassificazioneBilancio.
            parameters.Add(new DataParameter("storicizzato", DataType.Boolean, true));
            return instance.GetEntityDataInfo<RiclassificazioneBilancio>("RiclassificazioneBilancio", parameters);
        }

        /// <summary>
        /// Takes element 0 of the result without checking the count. When no row matches, indexing
        /// an empty array or list throws instead of yielding null, unlike the single-entity lookups
        /// in this class.
        /// </summary>
        public static RiclassificazioneBilancioRiga GetRiclassificazioneBilancioRighe(this EDIAbstractFactoryBase instance, Int16 idBilancio, Int16 idRiga)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("idBilancio", DataType.Int, idBilancio));
            // Both keys are Int16 values boxed as short.
            parameters.Add(new DataParameter("idRiga", DataType.Int, idRiga));
            return instance.GetEntityDataInfoArray<RiclassificazioneBilancioRiga>("RiclassificazioneBilancioRighe", parameters)[0];
        }

        public static List<RiclassificazioneBilancioRiga> GetRiclassificazioneBilancioRighe(this EDIAbstractFactoryBase instance, Int16 idBilancio)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("idBilancio", DataType.Int, idBilancio));
            // The 0 is cast to short so the boxed idRiga is an Int16, the same type the single-row
            // overload sends.
            parameters.Add(new DataParameter("idRiga", DataType.Int, (short)0));
            // Same entity as the single-row overload, copied into a List.
            return instance.GetEntityDataInfoArray<RiclassificazioneBilancioRiga>("RiclassificazioneBilancioRighe", parameters).ToList();
        }

        public static CategorieCespiti GetCategorieCespiti(this EDIAbstractFactoryBase instance, string codCategoriaCespite)
        {
            // The key is codCategoria, shorter than the parameter name.
            return instance.GetEntityDataInfo<CategorieCespiti>("CategorieCespiti", new DataParameter("codCategoria", DataType.String, codCategoriaCespite));
        }

        public static CausaliCespiti GetCausaleCespite(this EDIAbstractFactoryBase instance, string codCausale)
        {
            return instance.GetEntityDataInfo<CausaliCespiti>("CausaliCespiti", new DataParameter("codCausale", DataType.String, codCausale));
        }

        /// <summary>
        /// soloCausaliAcq is always sent, so false goes out explicitly rather than being omitted.
        /// </summary>
        public static List<CausaliCespiti> GetCausaliCespiti(this EDIAbstractFactoryBase instance, bool soloCausaliAcq)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("soloCausaliAcq", DataType.Boolean, soloCausaliAcq));
            return instance.GetEntityDataInfoArray<CausaliCespiti>("CausaliCespiti", parameters).ToList();
        }

        /// <summary>
        /// Two lookups on "MovimentoCespite": this one by document id plus asset code, the next by
        /// movement id alone.
        /// </summary>
        public static MovimentoCespite GetMovimentiCespite(this EDIAbstractFactoryBase instance, int idDoc, String codCespite)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("idDoc", DataType.Int, idDoc));
            // The asset code goes under codCespite.
            parameters.Add(new DataParameter("codCespite", DataType.String, codCespite));
            return instance.GetEntityDataInfo<MovimentoCespite>("MovimentoCespite", parameters);
        }

        public static MovimentoCespite GetMovimentoCespite(this EDIAbstractFactoryBase instance, int idMovCespite)
        {
            DataParameters parameters = new DataParameters();
            // idMovCespite is the only key.
            parameters.Add(new DataParameter("idMovCespite", DataType.Int, idMovCespite));
            return instance.GetEntityDataInfo<MovimentoCespite>("MovimentoCespite", parameters);
        }

        /// <summary>
        /// By model code. The next overload reads the same entity by account, with daContoContabile
        /// choosing how the account is used.
        /// </summary>
        public static ModelloDiRiparto GetModelloDiRiparto(this EDIAbstractFactoryBase instance, string codModelloRiparto)
        {
            DataParameter par = new DataParameter("@modelloDiRiparto", DataType.String, codModelloRiparto);
            // '@modelloDiRiparto' carries the '@'.
            return instance.GetEntityDataInfo<ModelloDiRiparto>("ModelloDiRiparto", par);
        }

        public static ModelloDiRiparto GetModelloDiRiparto(this EDIAbstractFactoryBase instance, String conto, Boolean daContoContabile)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@conto", DataType.String, conto));
            // Mixed style in one request: '@conto' has the '@', daContoContabile does not.
            parameters.Add(new DataParameter("daContoContabile", DataType.Boolean, daContoContabile));
            return instance.GetEntityDataInfo<ModelloDiRiparto>("ModelloDiRiparto", parameters);
        }

        public static List<RigaModelloDiRiparto> GetRigheModelloRiparto(this EDIAbstractFactoryBase instance, String codModelloRiparto)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@modelloDiRiparto", DataType.String, codModelloRiparto));
            // The entity is RigheModelloDiRiparto, keyed by the same '@modelloDiRiparto' as
            // GetModelloDiRiparto.
            return instance.GetEntityDataInfoArray<RigaModelloDiRiparto>("RigheModelloDiRiparto", parameters).ToList();
        }

        public static ConfigurazioneInvioMail GetConfigurazioneInvioMail(this EDIAbstractFactoryBase instance, Int32 idTemplate, Int32 idAnagrafica, TipoAnagrafica tipoAnagrafica)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("idTemplate", DataType.Int, idTemplate));
            parameters.Add(new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
            // tipoAnagrafica is added last here but first in GetDichiarazioneIntento.
            parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, tipoAnagrafica));
            return instance.GetEntityDataInfo<ConfigurazioneInvioMail>("ConfigurazioneInvioMail", parameters);
        }

        public static MailAnagrafica GetMailAnagrafica(this EDIAbstractFactoryBase instance, Int32 idAnagrafica, TipoAnagrafica tipoAnagrafica)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, tipoAnagrafica));
            return instance.GetEntityDataInfo<MailAnagrafica>("MailAnagrafica", parameters);
        }

        public static List<AllegatiDocumento> GetAllegatiDocumento(this EDIAbstractFactoryBase instance, String idDocumento, String tipoDocumento)
        {
            DataParameters parameters = new DataParameters();
            // Both ids are strings with DataType.String, unlike the Int32 ids elsewhere.
            parameters.Add(new DataParameter("IdDocumento", DataType.String, idDocumento));
            parameters.Add(new DataParameter("TipoDocumento", DataType.String, tipoDocumento));
            return instance.GetEntityDataInfoArray<AllegatiDocumento>("AllegatiDocumento", parameters).ToList();
        }
        public static ParametriCRM GetParametriCRM(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            // No keys.
            return instance.GetEntityDataInfo<ParametriCRM>("ParametriCRM", parameters);
        }
        public static ParametriScontrini GetParametriScontrini(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfo<ParametriScontrini>("ParametriScontrini", parameters);
        }

        public static List<CampoImportazioneLeads> GetCampoImportazioneLeadsArray(this EDIAbstractFactoryBase instance, TipoFamigliaSchemaImportazioneFile tipoFamiglia)
        {
            DataParameters parameters = new DataParameters();
            // The TipoFamigliaSchemaImportazioneFile enum goes under TipoFamiglia.
            parameters.Add(new DataParameter("TipoFamiglia", DataType.Int, tipoFamiglia));
            return instance.GetEntityDataInfoArray<CampoImportazioneLeads>("CampoImportazioneLeads", parameters).ToList();
        }

        public static List<CampoImportazioneListini> GetCampoImportazioneListiniArray(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            // No keys, so the whole field list comes back.
            return instance.GetEntityDataInfoArray<CampoImportazioneListini>("CampoImportazioneListini", parameters).ToList();
        }

        public static List<CampoImportazioneRiclassificazioneBilancio> GetCampoImportazioneRiclassificazioneBilancioArray(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            return instance.GetEntityDataInfoArray<CampoImportazioneRiclassificazioneBilancio>("CampoImportazioneRiclassificazioneBilancio", parameters).ToList();
        }

        public static List<CampoImportazioneInventari> GetCampoImportazioneInventariArray(this EDIAbstractFactoryBase instance, TipoFamigliaSchemaImportazioneFile tipoFamiglia)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoFamiglia", DataType.Int, tipoFamiglia));
            // Same TipoFamiglia key as the Leads field list.
            return instance.GetEntityDataInfoArray<CampoImportazioneInventari>("CampoImportazioneInventari", parameters).ToList();
        }

        /// <summary>
        /// Modifica is fixed to false. The next overload lets the caller set it.
        /// </summary>
        public static RigaDocumentoMorphingResult GetRigaDocumentoMorphingResult(this EDIAbstractFactoryBase instance, Int32 idDocumento, Int32 idRiga, TipologiaDocumento tipoDocumento)
        {
            RigaDocumentoMorphingParamEntity parameters = new RigaDocumentoMorphingParamEntity();
            parameters.IdDocumento = idDocumento;
            parameters.IdRiga = idRiga;
            parameters.TipoDocumento = tipoDocumento;
            parameters.Modifica = false;
            return instance.GetEntityDataInfo<RigaDocumentoMorphingResult>("RigaDocumentoMorphingResult", parameters);
        }

        public static RigaDocumentoMorphingResult GetRigaDocumentoMorphingResult(this EDIAbstractFactoryBase instance, Int32 idDocumento, Int32 idRiga, TipologiaDocumento tipoDocumento, Boolean modifica)
        {
            RigaDocumentoMorphingParamEntity parameters = new RigaDocumentoMorphingParamEntity();
            parameters.IdDocumento = idDocumento;
            parameters.IdRiga = idRiga;
            parameters.TipoDocumento = tipoDocumento;
            // The caller's modifica is used as given.
            parameters.Modifica = modifica;
            return instance.GetEntityDataInfo<RigaDocumentoMorphingResult>("RigaDocumentoMorphingResult", parameters);
        }

        /// <summary>
        /// Sets IdTrasformazioneDocumenti and CrossArea, and leaves Modifica at the parameter
        /// entity's default.
        /// </summary>
        public static RigaDocumentoMorphingResult GetRigaDocumentoMorphingResult(this EDIAbstractFactoryBase instance, Int32 idDocumento, Int32 idRiga, TipologiaDocumento tipoDocumento, Int32 idTrasformazioneDocumenti, Boolean crossArea)
        {
            RigaDocumentoMorphingParamEntity parameters = new RigaDocumentoMorphingParamEntity();
            parameters.IdDocumento = idDocumento;
            parameters.IdRiga = idRiga;
            parameters.TipoDocumento = tipoDocumento;
            // IdTrasformazioneDocumenti and CrossArea are set only in this overload.
            parameters.IdTrasformazioneDocumenti = idTrasformazioneDocumenti;
            parameters.CrossArea = crossArea;
            return instance.GetEntityDataInfo<RigaDocumentoMorphingResult>("RigaDocumentoMorphingResult", parameters);
        }

        public static RigaDocumentoAnalisiFabbisogniResult GetRigaDocumentoAnalisiFabbisogniResult(this EDIAbstractFactoryBase instance, Int32 idDocumento, Int32 idRiga, TipologiaDocumento tipoDocumento)
        {
            // A separate parameter-entity type, filled with the same three fields as the first
            // morphing overload.
            RigaDocumentoAnalisiFabbisogniParamEntity parameters = new RigaDocumentoAnalisiFabbisogniParamEntity();
            parameters.IdDocumento = idDocumento;
            parameters.IdRiga = idRiga;
            parameters.TipoDocumento = tipoDocumento;
            return instance.GetEntityDataInfo<RigaDocumentoAnalisiFabbisogniResult>("RigaDocumentoAnalisiFabbisogniResult", parameters);
        }


        /// <summary>
        /// The centriCosto argument goes out as CentriDiCosto, the same flag the
        /// DefaultContoAnalitico lookups use to tell the CDC and COM variants apart.
        /// </summary>
        public static RigaMovimentoAnaliticoCdcCom GetInfoMovimentoAnaliticoAPertura(this EDIAbstractFactoryBase instance, Int32 idScadenza, Int32 nrRata, decimal importoDare, decimal importoAvere, bool centriCosto)
        {
            DataParameters parameters = new DataParameters();
            // IdScadenza and NrRata come first, then the flag, then the two amounts.
            parameters.Add(new DataParameter("IdScadenza", DataType.Int, idScadenza));
            parameters.Add(new DataParameter("NrRata", DataType.Int, nrRata));
            parameters.Add(new DataParameter("CentriDiCosto", DataType.Boolean, centriCosto));            
            // The amounts go as DataType.Decimal, with no sign check in this method.
            parameters.Add(new DataParameter("ImportoDare", DataType.Decimal, importoDare));
            parameters.Add(new DataParameter("ImportoAvere", DataType.Decimal, importoAvere));
            return instance.GetEntityDataInfo<RigaMovimentoAnaliticoCdcCom>("RigaMovimentoAnaliticoCdcCom", parameters);
        }
        /// <summary>
        /// Prima nota variant: CentriDiCosto and IsPrimaNota are true. The customer or supplier
        /// category is sent as "Categoria", not as the "CodCategoriaCliFor" used by the document
        /// variants.
        /// </summary>
        public static DefaultContoAnalitico GetDefaultContoAnaliticoCDCPrimaNota(this EDIAbstractFactoryBase instance, String codContoContabile, TipoAnagraficaOperativa tipoAnagrafica, TipoRegistro tipoRegistro, String codCategoriaCliFor, Int32 idAnagrafica, String codCategoriaProd = null, TipoArticolo tipoArticolo = default(TipoArticolo), String codProd = null)
        {
            DataParameters parameters = new DataParameters();
            // CentriDiCosto is fixed at true.
            parameters.Add(new DataParameter("CentriDiCosto", DataType.Boolean, true));
            parameters.Add(new DataParameter("CodContoContabile", DataType.String, codContoContabile));
            parameters.Add(new DataParameter("Categoria", DataType.String, codCategoriaCliFor));
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("TipoRegistro", DataType.Int, tipoRegistro));
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            // IsPrimaNota is true, where the document variants send IsDocumento.
            parameters.Add(new DataParameter("IsPrimaNota", DataType.Boolean, true));
            return instance.GetEntityDataInfo<DefaultContoAnalitico>("DefaultContoAnalitico", parameters);
        }

        /// <summary>
        /// Document variant (IsDocumento true) with CentriDiCosto true. Its keys match the document
        /// COM overload except for that flag.
        /// </summary>
        public static DefaultContoAnalitico GetDefaultContoAnaliticoCDC(this EDIAbstractFactoryBase instance, String codContoContabile, TipoAnagraficaOperativa tipoAnagrafica, TipoRegistro tipoRegistro, String codCategoriaCliFor, Int32 idAnagrafica, String codCategoriaProd, TipoArticolo tipoArticolo, String codProd)
        {
            DataParameters parameters = new DataParameters();
            // Key order: CentriDiCosto, account, type, register, category, id, product category,
            // article type, product, IsDocumento.
            parameters.Add(new DataParameter("CentriDiCosto", DataType.Boolean, true));
            parameters.Add(new DataParameter("CodContoContabile", DataType.String, codContoContabile));
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("TipoRegistro", DataType.Int, tipoRegistro));
            parameters.Add(new DataParameter("CodCategoriaCliFor", DataType.String, codCategoriaCliFor));
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("CodCategoriaProd", DataType.String, codCategoriaProd));
            parameters.Add(new DataParameter("TipoArticolo", DataType.Int, tipoArticolo));
            parameters.Add(new DataParameter("CodProd", DataType.String, codProd));
            parameters.Add(new DataParameter("IsDocumento", DataType.Boolean, true));
            return instance.GetEntityDataInfo<DefaultContoAnalitico>("DefaultContoAnalitico", parameters);
        }

        /// <summary>
        /// DettagliCdc and DaPrimaNota are always true. The caller supplies account, centre,
        /// sub-centre and analytic causal.
        /// </summary>
        public static DefaultAnaliticaCdcCom GetDefaultCDC(this EDIAbstractFactoryBase instance, String contoContabile, String centroDiCosto, String sottocentroDiCosto, string causaleAnalitica)
        {
            ParametriDefaultAnaliticaEntity parameters = new ParametriDefaultAnaliticaEntity();
            // CdcRiga and SottoCdcRiga take the centre and the sub-centre.
            parameters.CdcRiga = centroDiCosto;
            parameters.SottoCdcRiga = sottocentroDiCosto;
            parameters.ContoContabile = contoContabile;
            parameters.DettagliCdc = true;
            parameters.CausaleAnalitica = causaleAnalitica;
            parameters.DaPrimaNota = true;
            return instance.GetEntityDataInfo<DefaultAnaliticaCdcCom>("DefaultAnaliticaCdcCom", parameters);
        }
    
        /// <summary>
        /// Labour variant (IsManodopera true) for cost centres. The COM overload below sends the
        /// same keys with CentriDiCosto false, so keep the two in step when adding a key.
        /// </summary>
        public static DefaultContoAnalitico GetDefaultContoAnaliticoCDC(this EDIAbstractFactoryBase instance, String centroDiLavoro, String codCateogiraLav, TipoMovimentoAnalitico tipoMovimentoAnalitico, String codLav, String macchinario, String personale, String ruolo, TipoRipartoAnalitico tipoRiparto)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CentriDiCosto", DataType.Boolean, true));
            // CodCateogiraLav is spelled as written, and the COM overload uses the same spelling.
            parameters.Add(new DataParameter("CentroDiLavoro", DataType.String, centroDiLavoro));
            parameters.Add(new DataParameter("CodCateogiraLav", DataType.String, codCateogiraLav));
            parameters.Add(new DataParameter("TipoMovimentoAnalitico", DataType.Int, tipoMovimentoAnalitico));
            parameters.Add(new DataParameter("CodLav", DataType.String, codLav));
            parameters.Add(new DataParameter("Macchinario", DataType.String, macchinario));
            parameters.Add(new DataParameter("Personale", DataType.String, personale));
            parameters.Add(new DataParameter("Ruolo", DataType.String, ruolo));
            parameters.Add(new DataParameter("IsManodopera", DataType.Boolean, true));
            // The tipoRiparto argument goes under TipoRipartizione.
            parameters.Add(new DataParameter("TipoRipartizione", DataType.Int, tipoRiparto));
            return instance.GetEntityDataInfo<DefaultContoAnalitico>("DefaultContoAnalitico", parameters);
        }

        /// <summary>
        /// Same keys as the cost-centre labour overload above, except CentriDiCosto is false.
        /// </summary>
        public static DefaultContoAnalitico GetDefaultContoAnaliticoCOM(this EDIAbstractFactoryBase instance, String centroDiLavoro, String codCateogiraLav, TipoMovimentoAnalitico tipoMovimentoAnalitico, String codLav, String macchinario, String personale, String ruolo, TipoRipartoAnalitico tipoRiparto)
        {
            DataParameters parameters = new DataParameters();
            // CentriDiCosto false is the only difference from the cost-centre labour overload.
            parameters.Add(new DataParameter("CentriDiCosto", DataType.Boolean, false));
            parameters.Add(new DataParameter("CentroDiLavoro", DataType.String, centroDiLavoro));
            parameters.Add(new DataParameter("CodCateogiraLav", DataType.String, codCateogiraLav));
            parameters.Add(new DataParameter("TipoMovimentoAnalitico", DataType.Int, tipoMovimentoAnalitico));
            parameters.Add(new DataParameter("CodLav", DataType.String, codLav));
            parameters.Add(new DataParameter("Macchinario", DataType.String, macchinario));
            parameters.Add(new DataParameter("Personale", DataType.String, personale));
            parameters.Add(new DataParameter("Ruolo", DataType.String, ruolo));
            parameters.Add(new DataParameter("IsManodopera", DataType.Boolean, true));
            parameters.Add(new DataParameter("TipoRipartizione", DataType.Int, tipoRiparto));
            return instance.GetEntityDataInfo<DefaultContoAnalitico>("DefaultContoAnalitico", parameters);          
        }

        /// <summary>
        /// Same keys as the document CDC overload, except CentriDiCosto is false.
        /// </summary>
        public static DefaultContoAnalitico GetDefaultContoAnaliticoCOM(this EDIAbstractFactoryBase instance, String codContoContabile, TipoAnagraficaOperativa tipoAnagrafica, TipoRegistro tipoRegistro, String codCategoriaCliFor, Int32 idAnagrafica, String codCategoriaProd, TipoArticolo tipoArticolo, String codProd)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CentriDiCosto", DataType.Boolean, false));
            parameters.Add(new DataParameter("CodContoContabile", DataType.String, codContoContabile));
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("TipoRegistro", DataType.Int, tipoRegistro));
            parameters.Add(new DataParameter("CodCategoriaCliFor", DataType.String, codCategoriaCliFor));
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("CodCategoriaProd", DataType.String, codCategoriaProd));
            parameters.Add(new DataParameter("TipoArticolo", DataType.Int, tipoArticolo));
            parameters.Add(new DataParameter("CodProd", DataType.String, codProd));
            parameters.Add(new DataParameter("IsDocumento", DataType.Boolean, true));
            return instance.GetEntityDataInfo<DefaultContoAnalitico>("DefaultContoAnalitico", parameters);
        }

        /// <summary>
        /// Purchase-side lookup: supplier, Acquisti family, the current user's base currency,
        /// IdListino 0, Dettaglio false, NumeroSconti 0 and a unit value without VAT. TipoRiga is
        /// set only for Variante. For other article types it keeps the parameter entity's default.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdotto(this EDIAbstractFactoryBase instance, String categoria, DateTime dataRegistrazione, String articolo, Decimal quantita, String unitaMisura, Decimal fattoreConversione, Int32 idAnagrafica, TipoArticolo tipoArticolo, TipoRipartoAnalitico tipoRiparto, TipoMovimentoAnalitico tipoMovimentoAnalitico, Cambio cambio)
        {
            PrezziScontiProdottoRigaDocumentoParamEntity parameters = new PrezziScontiProdottoRigaDocumentoParamEntity();

            // These fixed values (Aliquota 0 and empty CausaleMagazzino, Deposito and Proprieta)
            // are repeated in the other overloads, so changing one here does not change them
            // there.
            parameters.Aliquota = 0;
            parameters.Categoria = categoria;
            parameters.CausaleMagazzino = string.Empty;
            parameters.DataListino = dataRegistrazione;
            parameters.Deposito = string.Empty;
            parameters.Dettaglio = false;
            // Divisa comes from the user context, not from the cambio argument.
            parameters.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            parameters.IdAnagrafica = idAnagrafica;
            parameters.IdListino = 0;
            parameters.Prodotto = articolo;
            parameters.Proprieta = string.Empty;
            parameters.Quantita = quantita;
            // TipoAnagrafica is fixed to Fornitore.
            parameters.TipoAnagrafica = TipoAnagrafica.Fornitore;
            parameters.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
            parameters.FattoreConversione = fattoreConversione;
            parameters.UnitaMisura = unitaMisura;
            parameters.ValoreUnitarioIvato = false;
            parameters.NumeroSconti = 0;
            parameters.TipoArticolo = tipoArticolo;
            // Only Variante sets TipoRiga.
            if (tipoArticolo == TipoArticolo.Variante)
            {
                parameters.TipoRiga = TipoRigaDocumento.Articolo_Variante;
            }
            // TipoRiparto and TipoMovimentoAnalitico are set here and in the TipoAnagrafica
            // overload, but not in the document-type overloads.
            parameters.TipoRiparto = tipoRiparto;
            parameters.TipoMovimentoAnalitico = tipoMovimentoAnalitico;

            // cambio is assigned as passed.
            parameters.CambioDocumento = cambio;

            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parameters);
        }

        /// <summary>
        /// Same fixed supplier and Acquisti values as the first overload, plus document type and
        /// the two price kinds. Whether the unit value includes VAT comes from the caller.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdotto(this EDIAbstractFactoryBase instance, String categoria, DateTime dataRegistrazione, String articolo, Decimal quantita, String unitaMisura, Decimal fattoreConversione, TipologiaDocumento tipoDocumento, TipoArticolo tipoArticolo, TipoPrezzoProdotto tipoPrezzoProdotto, TipoPrezzoLavorazione tipoPrezzoLavorazione, Int32 idAnagrafica, Cambio cambio, bool valoreUnitarioIvato)
        {
            PrezziScontiProdottoRigaDocumentoParamEntity parameters = new PrezziScontiProdottoRigaDocumentoParamEntity();

            parameters.Aliquota = 0;
            parameters.Categoria = categoria;
            parameters.CausaleMagazzino = string.Empty;
            parameters.DataListino = dataRegistrazione;
            parameters.Deposito = string.Empty;
            parameters.Dettaglio = false;
            parameters.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            parameters.IdAnagrafica = idAnagrafica;
            parameters.IdListino = 0;
            parameters.Prodotto = articolo;
            parameters.Proprieta = string.Empty;
            parameters.Quantita = quantita;
            parameters.TipoAnagrafica = TipoAnagrafica.Fornitore;
            parameters.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
            parameters.FattoreConversione = fattoreConversione;
            parameters.UnitaMisura = unitaMisura;
            // valoreUnitarioIvato comes from the caller.
            parameters.ValoreUnitarioIvato = valoreUnitarioIvato;
            parameters.NumeroSconti = 0;

            parameters.CambioDocumento = cambio;
            // TipoDocumento is set here, but not by the first overload.
            parameters.TipoDocumento = tipoDocumento;
            parameters.TipoArticolo = tipoArticolo;
            if (tipoArticolo == TipoArticolo.Variante)
            {
                parameters.TipoRiga = TipoRigaDocumento.Articolo_Variante;
            }
            // The two price kinds are set only here and in the Prezzi Lavorazioni overload.
            parameters.TipoPrezzoProdotto = tipoPrezzoProdotto;
            parameters.TipoPrezzoLavorazione = tipoPrezzoLavorazione;

            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parameters);
        }

        /// <summary>
        /// Forwards to the full overload with valoreUnitarioIvato false.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdotto(this EDIAbstractFactoryBase instance, String categoria, DateTime dataRegistrazione, String articolo, Decimal quantita, String unitaMisura, Decimal fattoreConversione, TipologiaDocumento tipoDocumento, TipoArticolo tipoArticolo, TipoPrezzoProdotto tipoPrezzoProdotto, TipoPrezzoLavorazione tipoPrezzoLavorazione, Int32 idAnagrafica, Cambio cambio)
        {
            // Called in static form, with instance as the first argument. The int idAnagrafica
            // before cambio selects the TipologiaDocumento overload.
            return GetPrezziScontiProdotto(instance, categoria, dataRegistrazione, articolo, quantita, unitaMisura, fattoreConversione, tipoDocumento, tipoArticolo, tipoPrezzoProdotto, tipoPrezzoLavorazione, idAnagrafica, cambio, false);
        }

        /// <summary>
        /// The caller chooses the side through tipoAnagrafica and tipoFamiglia and gives the
        /// currency explicitly. Categoria is sent empty, and TipoRiga and TipoArticolo are left at
        /// their defaults. The next overload is identical except that it takes the category.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdotto(this EDIAbstractFactoryBase instance, DateTime dataRegistrazione, String proprieta, String articolo, decimal quantita, string unitaMisura, string divisa, TipoAnagrafica tipoAnagrafica, int idAnagrafica, TipoFamigliaDocumento tipoFamiglia, decimal fattoreConversione, Boolean valoreUnitarioIvato)
        {
            PrezziScontiProdottoRigaDocumentoParamEntity parameters = new PrezziScontiProdottoRigaDocumentoParamEntity();

            parameters.Aliquota = 0;
            parameters.Categoria = string.Empty;
            parameters.CausaleMagazzino = string.Empty;
            parameters.DataListino = dataRegistrazione;
            parameters.Deposito = string.Empty;
            parameters.Dettaglio = false;
            // Divisa comes from the argument instead of the user context.
            parameters.Divisa = divisa;
            parameters.IdAnagrafica = idAnagrafica;
            parameters.IdListino = 0;
            parameters.Prodotto = articolo;
            parameters.Proprieta = proprieta;
            parameters.Quantita = quantita;
            parameters.TipoAnagrafica = tipoAnagrafica;
            parameters.TipoFamiglia = tipoFamiglia;
            parameters.FattoreConversione = fattoreConversione;
            parameters.UnitaMisura = unitaMisura;
            parameters.ValoreUnitarioIvato = valoreUnitarioIvato;
            // CambioDocumento and TipoDocumento are not set in this overload.
            parameters.NumeroSconti = 0;
            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parameters);
        }
        
        /// <summary>
        /// Same as the previous overload, with the category supplied by the caller.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdotto(this EDIAbstractFactoryBase instance, DateTime dataRegistrazione, String proprieta, String articolo, decimal quantita, string unitaMisura, string divisa, TipoAnagrafica tipoAnagrafica, int idAnagrafica, TipoFamigliaDocumento tipoFamiglia, decimal fattoreConversione, Boolean valoreUnitarioIvato, String categoria)
        {
            PrezziScontiProdottoRigaDocumentoParamEntity parameters = new PrezziScontiProdottoRigaDocumentoParamEntity();

            parameters.Aliquota = 0;
            // The category is the only change from the previous overload.
            parameters.Categoria = categoria;
            parameters.CausaleMagazzino = string.Empty;
            parameters.DataListino = dataRegistrazione;
            parameters.Deposito = string.Empty;
            parameters.Dettaglio = false;
            parameters.Divisa = divisa;
            parameters.IdAnagrafica = idAnagrafica;
            parameters.IdListino = 0;
            parameters.Prodotto = articolo;
            parameters.Proprieta = proprieta;
            parameters.Quantita = quantita;
            parameters.TipoAnagrafica = tipoAnagrafica;
            parameters.TipoFamiglia = tipoFamiglia;
            parameters.FattoreConversione = fattoreConversione;
            parameters.UnitaMisura = unitaMisura;
            parameters.ValoreUnitarioIvato = valoreUnitarioIvato;
            parameters.NumeroSconti = 0;
            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parameters);
        }

        /// <summary>
        /// Supplier side in the Prima_Nota family, with TipoRiga Articolo and FattoreConversione
        /// fixed at 1. The caller's VAT rate goes into Aliquota, where the other overloads send 0.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziProdotto(this EDIAbstractFactoryBase instance, decimal aliquota, Cambio cambio, DateTime dataRegistrazione, int idAnagrafica, string divisa, string articolo, string proprieta, decimal quantita, string unitaMisura)
        {
            PrezziScontiProdottoRigaDocumentoParamEntity parameters = new PrezziScontiProdottoRigaDocumentoParamEntity();

            parameters.Aliquota = aliquota;
            parameters.CambioDocumento = cambio;
            parameters.Categoria = string.Empty;
            parameters.CausaleMagazzino = string.Empty;
            parameters.CausaleMagazzino = string.Empty;
            parameters.DataListino = dataRegistrazione;
            parameters.Deposito = string.Empty;
            parameters.Dettaglio = false;
            parameters.IdAnagrafica = idAnagrafica;
            parameters.Divisa = divisa;
            // TipoRiga is Articolo for every call, with no TipoArticolo test.
            parameters.TipoRiga = TipoRigaDocumento.Articolo;
            parameters.Prodotto = articolo;
            parameters.Proprieta = proprieta;
            parameters.Quantita = quantita;
            parameters.TipoAnagrafica = TipoAnagrafica.Fornitore;
            // The family is TipoFamigliaDocumento.Contabile.
            parameters.TipoFamiglia = TipoFamigliaDocumento.Contabile;
            // FattoreConversione is fixed at 1 rather than taken from the caller.
            parameters.FattoreConversione = 1;
            parameters.UnitaMisura = unitaMisura;
            parameters.ValoreUnitarioIvato = false;
            parameters.NumeroSconti = 0;
            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parameters);
        }

        #region Prezzi Lavorazioni Prodotti

        /// <summary>
        /// Shares its first ten parameters with the overload taking Int32 idAnagrafica before
        /// Cambio. A TipoAnagrafica before idAnagrafica and a Boolean before cambio select this
        /// one. The family stays Acquisti and the currency stays the base currency even when
        /// tipoAnagrafica is Cliente.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdotto(this EDIAbstractFactoryBase instance, string categoria, DateTime dataRegistrazione, String articolo, decimal quantita, String unitaMisura, decimal fattoreConversione, TipologiaDocumento tipoDocumento, TipoArticolo tipoArticolo, TipoPrezzoProdotto tipoPrezzoProdotto, TipoPrezzoLavorazione tipoPrezzoLavorazione, TipoAnagrafica tipoAnagrafica, int idAnagrafica, Boolean valoreUnitarioIvato, Cambio cambio)
        {
            PrezziScontiProdottoRigaDocumentoParamEntity parameters = new PrezziScontiProdottoRigaDocumentoParamEntity();
            parameters.Aliquota = 0;
            parameters.Categoria = categoria;
            parameters.CausaleMagazzino = string.Empty;
            parameters.DataListino = dataRegistrazione;
            parameters.Deposito = string.Empty;
            parameters.Dettaglio = false;
            parameters.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            parameters.IdAnagrafica = idAnagrafica;
            parameters.IdListino = 0;
            parameters.Prodotto = articolo;
            parameters.Proprieta = string.Empty;
            parameters.Quantita = quantita;
            parameters.TipoAnagrafica = tipoAnagrafica;
            parameters.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
            parameters.FattoreConversione = fattoreConversione;
            parameters.UnitaMisura = unitaMisura;
            parameters.ValoreUnitarioIvato = valoreUnitarioIvato;
            parameters.NumeroSconti = 0;

            // cambio is assigned as passed, as in the other overloads that take it.
            parameters.CambioDocumento = cambio;
            parameters.TipoDocumento = tipoDocumento;
            parameters.TipoArticolo = tipoArticolo;
            // Here Lavorazione rows are also sent as Articolo_Variante. In the other overloads
            // only Variante is. For any other article type, TipoRiga keeps the parameter entity's
            // default.
            if (tipoArticolo == TipoArticolo.Variante || tipoArticolo == TipoArticolo.Lavorazione)
            {
                parameters.TipoRiga = TipoRigaDocumento.Articolo_Variante;
            }
            parameters.TipoPrezzoProdotto = tipoPrezzoProdotto;
            parameters.TipoPrezzoLavorazione = tipoPrezzoLavorazione;

            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parameters);
        }

       


        #endregion

        /// <summary>
        /// Same as the first overload, with a TipoAnagrafica argument inserted before idAnagrafica,
        /// so the counterpart type comes from the caller while the family stays Acquisti.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdotto(this EDIAbstractFactoryBase instance, String categoria, DateTime dataRegistrazione, String articolo, decimal quantita, string unitaMisura, decimal fattoreConversione, TipoAnagrafica tipoAnagrafica, int idAnagrafica, TipoArticolo tipoArticolo, TipoRipartoAnalitico tipoRiparto, TipoMovimentoAnalitico tipoMovimentoAnalitico, Cambio cambio)
        {
            PrezziScontiProdottoRigaDocumentoParamEntity parameters = new PrezziScontiProdottoRigaDocumentoParamEntity();

            parameters.Aliquota = 0;
            parameters.Categoria = categoria;
            parameters.CausaleMagazzino = string.Empty;
            parameters.DataListino = dataRegistrazione;
            parameters.Deposito = string.Empty;
            parameters.Dettaglio = false;
            parameters.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            parameters.IdAnagrafica = idAnagrafica;
            parameters.IdListino = 0;
            parameters.Prodotto = articolo;
            parameters.Proprieta = string.Empty;
            parameters.Quantita = quantita;
            parameters.TipoAnagrafica = tipoAnagrafica;
            parameters.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
            parameters.FattoreConversione = fattoreConversione;
            parameters.UnitaMisura = unitaMisura;
            parameters.ValoreUnitarioIvato = false;
            parameters.NumeroSconti = 0;
            parameters.TipoArticolo = tipoArticolo;
            if (tipoArticolo == TipoArticolo.Variante)
            {
                parameters.TipoRiga = TipoRigaDocumento.Articolo_Variante;
            }
            parameters.TipoRiparto = tipoRiparto;
            parameters.TipoMovimentoAnalitico = tipoMovimentoAnalitico;
            parameters.CambioDocumento = cambio;

            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parameters);
        }

        public static CondizioneGeneraleFornitura GetCondizioneGeneraleFornitura(this EDIAbstractFactoryBase instance, string condizioneGeneraleFornitura)
        {
            DataParameters parameters = new DataParameters();
            // '@CodFornitura' carries the condition code.
            parameters.Add(new DataParameter("@CodFornitura", DataType.String, condizioneGeneraleFornitura));
            return instance.GetEntityDataInfo<CondizioneGeneraleFornitura>("CondizioneGeneraleFornitura", parameters);
        }




        public static List<DealerFunctionalityEDI> GetDealerFunctionalities(this EDIAbstractFactoryBase instance)
        {
            DataParameters parameters = new DataParameters();
            // The entity is DealerFunctionality, the type DealerFunctionalityEDI, and no keys are
            // sent.
            return instance.GetEntityDataInfoArray<DealerFunctionalityEDI>("DealerFunctionality", parameters).ToList();
        }

		#region General Query
        /// <summary>
        /// The date range is sent as given, with no check that dal precedes al.
        /// </summary>
        public static CalendarioGiorni GetCalendarioGiorni(this EDIAbstractFactoryBase instance, string calendario, DateTime dal, DateTime al)
        {
            DataParameters parameters = new DataParameters();
            // Three '@' keys: the calendar code and the two bounds, with time parts as given.
            parameters.Add(new DataParameter("@Calendario", DataType.String, calendario));
            parameters.Add(new DataParameter("@Dal", DataType.Date, dal));
            parameters.Add(new DataParameter("@Al", DataType.Date, al));
            return instance.GetEntityDataInfo<CalendarioGiorni>("CalendarioGiorni", parameters);
        }


		/// <summary>
		/// Leggo e carico il layout di una pivot
		/// </summary>
		public static PivotDataQueryDefinition GetLayoutPivot(this EDIAbstractFactoryBase instance, string itemName, string userName, string nomeVisualizzazione)
		{
			DataParameters parameters = new DataParameters();
			// itemName, userName and nomeVisualizzazione all carry '@' and lowercase first
			// letters.
			parameters.Add(new DataParameter("@itemName", DataType.String, itemName));
			parameters.Add(new DataParameter("@userName", DataType.String, userName));
			parameters.Add(new DataParameter("@nomeVisualizzazione", DataType.String, nomeVisualizzazione));
			return instance.GetEntityDataInfo<PivotDataQueryDefinition>("PivotDataQueryDefinition", parameters);
		}


		/// <summary>
		/// Leggo e carico il layout di una pivot predefinito
		/// </summary>
		public static PivotDataQueryDefinition GetLayoutPivotPredefinito(this EDIAbstractFactoryBase instance, string itemName, string userName)
		{
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@itemName", DataType.String, itemName));
			parameters.Add(new DataParameter("@userName", DataType.String, userName));
			// '@predefinito' true replaces '@nomeVisualizzazione' on the same entity as
			// GetLayoutPivot.
			parameters.Add(new DataParameter("@predefinito", DataType.Boolean, true));
			return instance.GetEntityDataInfo<PivotDataQueryDefinition>("PivotDataQueryDefinition", parameters);
		}
		#endregion
        #region Fatturazione elettronica

        public static RigaCruscottoFattElettronica GetRigaCruscottoFattElettronica(this EDIAbstractFactoryBase instance, Int32 idFile)
        {
            // idFile, passed inline.
            return instance.GetEntityDataInfo<RigaCruscottoFattElettronica>("RigaCruscottoFattElettronica", new DataParameter("idFile", DataType.Int, idFile));
        }

       

        #endregion

        #region Acquisizione attributi per famiglie

        public static FamigliaAttributi GetFamigliaAttributi(this EDIAbstractFactoryBase instance, String codiceFamiglia)
        {
            DataParameters parameters = new DataParameters();
            // The key is Codice. The article overload uses Articolo on the same entity.
            parameters.Add(new DataParameter("Codice", DataType.String, codiceFamiglia));
            return instance.GetEntityDataInfo<FamigliaAttributi>("FamigliaAttributi", parameters);
        }

        /// <summary>
        /// Same "FamigliaAttributi" entity as GetFamigliaAttributi, keyed by article instead of
        /// family code.
        /// </summary>
        public static FamigliaAttributi GetFamigliaAttributiArticolo(this EDIAbstractFactoryBase instance, string codiceArticolo)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Articolo", DataType.String, codiceArticolo));
            return instance.GetEntityDataInfo<FamigliaAttributi>("FamigliaAttributi", parameters);
        }

        public static Attributo GetAttributo(this EDIAbstractFactoryBase instance, String codice)
        {
            // Codice is also the key of GetFamigliaAttributi.
            return instance.GetEntityDataInfo<Attributo>("Attributo", new DataParameter("Codice", DataType.String, codice));
        }

        public static AttributiDettaglioResult GetAttributiDettaglioResult(this EDIAbstractFactoryBase instance, Int32 idDettaglio, TipoDettaglio tipoDettaglio)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDettaglio", DataType.String, idDettaglio));
            // This is the only lookup in the class that casts an enum to int before passing it.
            // The others hand the enum itself to DataParameter.
            parameters.Add(new DataParameter("TipoDettaglio", DataType.Int, (int)tipoDettaglio));
            return instance.GetEntityDataInfo<AttributiDettaglioResult>("AttributiDettaglioResult", parameters);
        }
        #endregion

        #region Chiusura-Apertura Esercizio

        public static ChiusureContabiliResult GetChiusureContabiliResult(this EDIAbstractFactoryBase instance, Int32 esercizioChiusura)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("EsercizioChiusura", DataType.String, esercizioChiusura));
            return instance.GetEntityDataInfo<ChiusureContabiliResult>("ChiusureContabiliResult", parameters);
        }

        #endregion

        #region TEL
        public static TELTipoDocumentoCausale GetTELTipoDocumentoCausale(this EDIAbstractFactoryBase instance, string codice)
        {
            DataParameters parameters = new DataParameters();
            // Lowercase codice for TELTipoDocumentoCausale.
            parameters.Add(new DataParameter("codice", DataType.String, codice));
            return instance.GetEntityDataInfo<TELTipoDocumentoCausale>("TELTipoDocumentoCausale", parameters);
        }
        #endregion
        #region Signbook

        public static UtenteSignBook GetFirmatarioSignBook(this EDIAbstractFactoryBase instance, string operatore)
        {
            DataParameters parameters = new DataParameters();
            // The Operatore key is capitalised.
            parameters.Add(new DataParameter("Operatore", DataType.String, operatore));
            return instance.GetEntityDataInfo<UtenteSignBook>("UtenteSignBook", parameters);
        }

        /// <summary>
        /// Same "UtenteSignBook" entity as GetFirmatarioSignBook, keyed by login name instead of
        /// operator.
        /// </summary>
        public static UtenteSignBook GetOperatoreSignBook(this EDIAbstractFactoryBase instance, string utenteLogin)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("UtenteLogin", DataType.String, utenteLogin));
            return instance.GetEntityDataInfo<UtenteSignBook>("UtenteSignBook", parameters);
        }


        #endregion

        #region Classi documentali

        public static ClasseDocumentale GetClasseDocumentale(this EDIAbstractFactoryBase instance, Int32 idClasse)
        {
            DataParameters parameters = new DataParameters();
            // IdClasse, capitalised.
            parameters.Add(new DataParameter("IdClasse", DataType.Int, idClasse));
            return instance.GetEntityDataInfo<ClasseDocumentale>("ClasseDocumentale", parameters);
        }

        /// <summary>
        /// Same "ClasseDocumentale" entity as the id lookup, keyed by ItemName.
        /// </summary>
        public static ClasseDocumentale GetClasseDocumentale(this EDIAbstractFactoryBase instance, string itemName)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("ItemName", DataType.String, itemName));
            return instance.GetEntityDataInfo<ClasseDocumentale>("ClasseDocumentale", parameters);
        }

        #endregion
        #endregion
    }
}
