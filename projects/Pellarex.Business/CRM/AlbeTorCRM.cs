/*
 * Provides typed lookups of CRM records as extension methods on EDIAbstractFactoryBase. Most
 * methods build a fresh DataParameters collection of named, typed values and pass it to
 * GetEntityDataInfo<T> with a query name, returning whatever entity of type T comes back. The two
 * row-result lookups skip that step and hand over a ready parameter entity instead. Nothing is
 * stored between calls, so the methods can be called in any order. Several queries are shared by
 * overloads that differ only in which parameters they fill or how they fill them.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.CRM
{
    /// <summary>
    /// Static class with no fields; each method depends only on its arguments and the factory
    /// passed as this, so the receiving factory decides where the query runs.
    /// </summary>
    public static class AlbeTorCRM
    {
        public static Profilazione GetProfilazione(this EDIAbstractFactoryBase instance, String profilazione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodProfilazione", DataType.String, profilazione));

            return instance.GetEntityDataInfo<Profilazione>("Profilazione", parameters);
        }

        public static FamigliaProfilazione GetFamigliaProfilazione(this EDIAbstractFactoryBase instance, String famiglia)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodFamiglia", DataType.String, famiglia));
            return instance.GetEntityDataInfo<FamigliaProfilazione>("FamigliaProfilazione", parameters);
        }

        public static TipologiaProfilazione GetTipoloigaProfilazione(this EDIAbstractFactoryBase instance, String tipologia)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodTipologia", DataType.String, tipologia));
            return instance.GetEntityDataInfo<TipologiaProfilazione>("TipologiaProfilazione", parameters);
        }

        /// <summary>
        /// Code-based overload; C# picks between this and the int overload by the type of the
        /// second argument, so GetEtichettaAttivita("X") lands here and GetEtichettaAttivita(5)
        /// lands in the other.
        /// </summary>
        public static EtichettaAttivita GetEtichettaAttivita(this EDIAbstractFactoryBase instance, String etichetta)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodEtichetta", DataType.String, etichetta));
            // Both keys are always sent. When looking up by code, @LabelID is passed as 0, so this
            // overload and the labelId one give the query the same two parameters.
            parameters.Add(new DataParameter("@LabelID", DataType.Int, 0));

            return instance.GetEntityDataInfo<EtichettaAttivita>("EtichettaAttivita", parameters);
        }

        /// <summary>
        /// Lookup by numeric label id. It uses the same "EtichettaAttivita" query as the code
        /// overload.
        /// </summary>
        public static EtichettaAttivita GetEtichettaAttivita(this EDIAbstractFactoryBase instance, int labelId)
        {
            // Parameters are added in the same order as in the code overload, code first and label
            // id second, only with the values swapped.
            DataParameters parameters = new DataParameters();
            // The code is sent empty and labelId is the key that is set. This is the reverse of
            // the code overload.
            parameters.Add(new DataParameter("@CodEtichetta", DataType.String, String.Empty));
            parameters.Add(new DataParameter("@LabelID", DataType.Int, labelId));

            return instance.GetEntityDataInfo<EtichettaAttivita>("EtichettaAttivita", parameters);
        }

        /// <summary>
        /// Loads an operator by operator code or by login name. isUtenteLogin selects which one
        /// operatore is.
        /// </summary>
        public static OperatoreCalendario GetOperatore(this EDIAbstractFactoryBase instance, String operatore, bool isUtenteLogin, bool soloOperatoriCalendario)
        {
            // The operator query takes four parameters: code, login, scheduler id and a
            // calendar-only flag; this overload fills one of the first two from operatore.
            DataParameters parameters = new DataParameters();
            // Only one of @CodOperaio and @UtenteLogin gets operatore. The other is sent empty and
            // @ScheduleID is sent as 0, so all four parameters are always present.
            if (isUtenteLogin)
            {
                parameters.Add(new DataParameter("@CodOperaio", DataType.String, String.Empty));
                parameters.Add(new DataParameter("@UtenteLogin", DataType.String, operatore));
            }
            else
            {
                parameters.Add(new DataParameter("@CodOperaio", DataType.String, operatore));
                parameters.Add(new DataParameter("@UtenteLogin", DataType.String, String.Empty));
            }
            parameters.Add(new DataParameter("@ScheduleID", DataType.Int, 0));
            // soloOperatoriCalendario is passed to the query unchanged in both overloads.
            parameters.Add(new DataParameter("@OperatoreCalendario", DataType.Boolean, soloOperatoriCalendario));

            // Both GetOperatore overloads read from the same "OperatoreCalendario" query and
            // return the same entity type, whichever key was used.
            return instance.GetEntityDataInfo<OperatoreCalendario>("OperatoreCalendario", parameters);
        }

        /// <summary>
        /// Lookup by scheduler id. Both string keys are sent empty, so scheduleId is the only key
        /// set.
        /// </summary>
        public static OperatoreCalendario GetOperatore(this EDIAbstractFactoryBase instance, int scheduleId, bool soloOperatoriCalendario)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodOperaio", DataType.String, String.Empty));
            // In the string overload @ScheduleID is fixed at 0; here it carries the key, and the
            // two string keys are the ones left empty. Parameters are added in a different order
            // than in the string overload.
            parameters.Add(new DataParameter("@ScheduleID", DataType.Int, scheduleId));
            parameters.Add(new DataParameter("@UtenteLogin", DataType.String, String.Empty));
            parameters.Add(new DataParameter("@OperatoreCalendario", DataType.Boolean, soloOperatoriCalendario));

            return instance.GetEntityDataInfo<OperatoreCalendario>("OperatoreCalendario", parameters);
        }

        public static Opportunita GetOpportunita(this EDIAbstractFactoryBase instance, Int32 idOpportunita)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdOpportunita", DataType.Int, idOpportunita));

            return instance.GetEntityDataInfo<Opportunita>("Opportunita", parameters);
        }

        /// <summary>
        /// Loads a calendar by id.
        /// </summary>
        public static Calendario GetCalendario(this EDIAbstractFactoryBase instance, Int32 idCalendario)
        {
            // A single int parameter @IdCalendario carries the calendar id.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdCalendario", DataType.Int, idCalendario));

            // The query name is "Calendari", not the type name, so it has to be kept in step
            // separately if either is renamed.
            return instance.GetEntityDataInfo<Calendario>("Calendari", parameters);
        }

        /// <summary>
        /// Looks up an activity state by its numeric id through the "StatoAttivita" query.
        /// </summary>
        public static StatoAttivita GetStatoAttivita(this EDIAbstractFactoryBase instance, int idStatoAttivita)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdStatoAttivita", DataType.String, idStatoAttivita));

            return instance.GetEntityDataInfo<StatoAttivita>("StatoAttivita", parameters);
        }

        /// <summary>
        /// Looks up an opportunity state by its numeric id through the "StatoOpportunita" query,
        /// built the same way as the activity-state lookup.
        /// </summary>
        public static StatoOpportunita GetStatoOpportunita(this EDIAbstractFactoryBase instance, int idStatoOpportunita)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdStatoOpportunita", DataType.String, idStatoOpportunita));

            return instance.GetEntityDataInfo<StatoOpportunita>("StatoOpportunita", parameters);
        }


        /// <summary>
        /// Loads one activity record by id.
        /// </summary>
        public static Attivita GetAttivita(this EDIAbstractFactoryBase instance, int idAttivita)
        {
            DataParameters parameters = new DataParameters();
            // The parameter is spelled @idAttivita with a lowercase i, unlike the @Id… names in
            // the other lookups; renaming it here means renaming it in the query as well.
            parameters.Add(new DataParameter("@idAttivita", DataType.Int, idAttivita));

            return instance.GetEntityDataInfo<Attivita>("Attivita", parameters);
        }

        /// <summary>
        /// Loads the operators of a CRM group into a GruppoOperatoriCalendario.
        /// </summary>
        public static GruppoOperatoriCalendario GetGruppoOperatoriCalendario(this EDIAbstractFactoryBase instance, String gruppoCRM)
        {
            // The group code goes in as @GruppoCRM, and the whole result comes back as one
            // GruppoOperatoriCalendario entity.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@GruppoCRM", DataType.String, gruppoCRM));

            return instance.GetEntityDataInfo<GruppoOperatoriCalendario>("GruppoOperatoriCalendario", parameters);
        }


        public static PrecompilazioneAttivitaTicket GetPrecompilazioneAttivitaTicket(this EDIAbstractFactoryBase instance, String precompilazione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodPrecompilazione", DataType.String, precompilazione));

            return instance.GetEntityDataInfo<PrecompilazioneAttivitaTicket>("PrecompilazioneAttivitaTicket", parameters);
        }

        public static GruppoCRM GetGruppoCRM(this EDIAbstractFactoryBase instance, String gruppoCRM)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Gruppo", DataType.String, gruppoCRM));

            return instance.GetEntityDataInfo<GruppoCRM>("GruppoCRM", parameters);
        }

        /// <summary>
        /// Looks up a ticket state by its numeric id through the "StatoTicket" query.
        /// </summary>
        public static StatoTicket GetStatoTicket(this EDIAbstractFactoryBase instance, int idStatoTicket)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdStatoTicket", DataType.String, idStatoTicket));

            return instance.GetEntityDataInfo<StatoTicket>("StatoTicket", parameters);
        }

        public static TipologiaTicket GetTipoloigaTicket(this EDIAbstractFactoryBase instance, String tipologia)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodTipologiaTicket", DataType.String, tipologia));

            return instance.GetEntityDataInfo<TipologiaTicket>("TipologiaTicket", parameters);
        }

        public static CodiceAttivitaTicket GetCodiceAttivitaTicket(this EDIAbstractFactoryBase instance, String codiceAttivitaTicket)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodAttivitaTicket", DataType.String, codiceAttivitaTicket));

            return instance.GetEntityDataInfo<CodiceAttivitaTicket>("CodiceAttivitaTicket", parameters);
        }
        
        /// <summary>
        /// This takes a ready parameter entity instead of building DataParameters here. The same
        /// applies to GetRigaContrattiCanoneArticoloResult.
        /// </summary>
        public static RigaOpportunitaResult GetRigaOpportunitaResult(this EDIAbstractFactoryBase instance, RigaOpportunitaParamEntity paramEntity)
        {
            // No DataParameters is built; paramEntity is handed to GetEntityDataInfo as it is,
            // together with the query name "RigaOpportunitaResult".
            return instance.GetEntityDataInfo<RigaOpportunitaResult>("RigaOpportunitaResult", paramEntity);
        }

        public static RigaContrattiCanoneArticoloResult GetRigaContrattiCanoneArticoloResult(this EDIAbstractFactoryBase instance, RigaContrattiCanoneArticoloParamEntity paramEntity)
        {
            // Works the same way as the opportunity-row lookup: the ready parameter entity is
            // passed on as it is with the query name "RigaContrattiCanoneArticoloResult".
            return instance.GetEntityDataInfo<RigaContrattiCanoneArticoloResult>("RigaContrattiCanoneArticoloResult", paramEntity);
        }

        public static Garanzia GetGaranzia(this EDIAbstractFactoryBase instance, String codiceGaranzia)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodGaranzia", DataType.String, codiceGaranzia));
            // This is the same "Garanzia" query as GetGaranziaProduttore. Only @Produttore
            // differs: false here, true there.
            parameters.Add(new DataParameter("@Produttore", DataType.Boolean, false));

            // Returns the warranty found for the code with the producer flag off.
            return instance.GetEntityDataInfo<Garanzia>("Garanzia", parameters);
        }

        public static Garanzia GetGaranziaProduttore(this EDIAbstractFactoryBase instance, String codiceGaranzia)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodGaranzia", DataType.String, codiceGaranzia));
            // The producer flag is fixed at true, so the same code can return a different Garanzia
            // than GetGaranzia does.
            parameters.Add(new DataParameter("@Produttore", DataType.Boolean, true));

            return instance.GetEntityDataInfo<Garanzia>("Garanzia", parameters);
        }

        /// <summary>
        /// Loads a recurring fee by its code.
        /// </summary>
        public static Canone GetCanone(this EDIAbstractFactoryBase instance, String codCanone)
        {
            DataParameters parameters = new DataParameters();
            // A single string parameter @CodCanone carries the fee code to the "Canone" query.
            parameters.Add(new DataParameter("@CodCanone", DataType.String, codCanone));

            return instance.GetEntityDataInfo<Canone>("Canone", parameters);
        }

        public static TipologiaContratto GetTipologiaContratto(this EDIAbstractFactoryBase instance, String codTipologiaContratto)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodTipologiaContratto", DataType.String, codTipologiaContratto));

            return instance.GetEntityDataInfo<TipologiaContratto>("TipologiaContratto", parameters);
        }

        /// <summary>
        /// Three overloads share the "Contratto" query with different parameter sets: customer and
        /// document date; contract id alone; or customer, date and product. The query receives only
        /// the parameters each overload adds.
        /// </summary>
        public static Contratto GetContratto(this EDIAbstractFactoryBase instance, int idAnagrafica, DateTime dataDoc)
        {
            // Customer-and-date overload; the document date goes in as DataType.Date, and
            // @IdContratto and @IdProdotto are not sent at all.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("@DataDoc", DataType.Date, dataDoc));

            return instance.GetEntityDataInfo<Contratto>("Contratto", parameters);
        }

        public static Contratto GetContratto(this EDIAbstractFactoryBase instance, int idContratto)
        {   
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdContratto", DataType.Int, idContratto));

            return instance.GetEntityDataInfo<Contratto>("Contratto", parameters);
        }

        public static Contratto GetContratto(this EDIAbstractFactoryBase instance, int idAnagrafica, DateTime dataDoc, Int32 idProdotto)
        {
            // Same two parameters as the customer-and-date overload, plus @IdProdotto, so
            // GetContratto(12, date, 7) sends three parameters to the same "Contratto" query.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("@DataDoc", DataType.Date, dataDoc));
            parameters.Add(new DataParameter("@IdProdotto", DataType.Int, idProdotto));

            return instance.GetEntityDataInfo<Contratto>("Contratto", parameters);
        }

        /// <summary>
        /// Loads the service record of a product by its id.
        /// </summary>
        public static ProdottiInAssistenza GetProdottiInAssistenza(this EDIAbstractFactoryBase instance, Int32 idProdotto)
        {
            // The product id goes in as DataType.Int under @IdProdotto, the same name the
            // three-parameter GetContratto overload uses.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdProdotto", DataType.Int, idProdotto));

            return instance.GetEntityDataInfo<ProdottiInAssistenza>("ProdottiInAssistenza", parameters);
        }

        

        /// <summary>
        /// Loads one search filter field by id.
        /// </summary>
        public static CampoFiltroConfigurazione GetCampoFiltroConfigurazione(this EDIAbstractFactoryBase instance, Int32 idFiltro)
        {
            // A single int parameter @IdFiltro carries the filter id to the
            // "CampoFiltroConfigurazione" query.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdFiltro", DataType.Int, idFiltro));
                
            return instance.GetEntityDataInfo<CampoFiltroConfigurazione>("CampoFiltroConfigurazione", parameters);
        }

        public static ConfigurazioneRicerca GetConfigurazioneRicerca(this EDIAbstractFactoryBase instance, String configurazione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Configurazione", DataType.String, configurazione));

            return instance.GetEntityDataInfo<ConfigurazioneRicerca>("ConfigurazioneRicerca", parameters);
        }
    }
}
