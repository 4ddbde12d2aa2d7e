/*
 * Wraps accounting, VAT settlement, ledger, balance-sheet and budget lookups as extension methods
 * on EDIAbstractFactoryBase, so callers ask the factory directly for typed results. Each method
 * builds a named parameter set (a DataParameters collection, a RigaContabileParamEntity, or a
 * single DataParameter) and passes it with an entity name string to GetEntityDataInfo for one
 * object or GetEntityDataInfoArray for several. Many overloads share one entity name and differ
 * only in which keys they add and which fixed values they supply. Several thin overloads fill in
 * defaults and forward to a fuller one. The class holds no state, so calls can be made in any
 * order.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// Static holder for the extension methods; every method takes the factory as its extension
	/// receiver and uses only the arguments given, so behaviour depends on the parameter keys,
	/// values and entity names it sends.
	/// </summary>
	public static class AlbeTorContabilita
	{
		/// <summary>
		/// Looks up one accounting-row result for an account code and a registry subject, evaluated
		/// at a valuation date and a registration date, by sending five named parameters under the
		/// "RigaContabileResult" entity name.
		/// </summary>
		public static RigaContabileResult GetRigaContabileResult(this EDIAbstractFactoryBase instance, string codConto, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, DateTime dataValutazione, DateTime dataRegistrazione)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("codConto", DataType.String, codConto));
			// The enum value goes in with an Int type tag, so whoever reads the parameter receives
			// the enum's numeric value, not its name.
			dataParam.Add(new DataParameter("tipoAnagrafica", DataType.Int, tipoAnagrafica));
			dataParam.Add(new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
			// Both dates are tagged as Date; the time part of the DateTime is not stripped here.
			dataParam.Add(new DataParameter("dataValutazione", DataType.Date, dataValutazione));
			dataParam.Add(new DataParameter("dataRegistrazione", DataType.Date, dataRegistrazione));

			return instance.GetEntityDataInfo<RigaContabileResult>("RigaContabileResult", dataParam);
		}

		/// <summary>
		/// Shares the "RigaContabileResult" entity name with the other overloads but builds a typed
		/// RigaContabileParamEntity instead of a DataParameters list, so it reaches a different
		/// GetEntityDataInfoArray overload; schemaImportazione and file identify the import input
		/// for the returned rows.
		/// </summary>
		public static RigaContabileResult[] GetRigaContabileResultArray(this EDIAbstractFactoryBase instance, string schemaImportazione, string file, DateTime dataValutazione, DateTime dataRegistrazione)
		{
			// Every property is set before the call; a property left unset would go to the factory
			// with its default value.
			var entity = new RigaContabileParamEntity();
			entity.SchemaImportazione = schemaImportazione;
			entity.DataValutazione = dataValutazione;
			entity.DataRegistrazione = dataRegistrazione;
			entity.File = file;

			return instance.GetEntityDataInfoArray<RigaContabileResult>("RigaContabileResult", entity);
		}

		/// <summary>
		/// Asks for result rows from an in-memory set of prima nota rows rather than from an import
		/// file; the rows travel as one serialized string parameter.
		/// </summary>
		public static RigaContabileResult[] GetRigaContabileResultArray(this EDIAbstractFactoryBase instance, IEnumerable<PrimaNotaRigaContabileBase> righePrimaNota,
			DateTime dataValutazione, DateTime dataRegistrazione)
		{
			var dataParam = new DataParameters();
			// The whole row collection is turned into a single data-contract string, so its
			// element types must be serializable by DataContractSerialize; the second argument is
			// passed as false.
			dataParam.Add(new DataParameter("righePrimaNota", DataType.String, SerializeHelper.DataContractSerialize(righePrimaNota, false)));
			dataParam.Add(new DataParameter("dataValutazione", DataType.Date, dataValutazione));
			dataParam.Add(new DataParameter("dataRegistrazione", DataType.Date, dataRegistrazione));

			return instance.GetEntityDataInfoArray<RigaContabileResult>("RigaContabileResult", dataParam);
		}

		/// <summary>
		/// Requests the movement-type entity with an empty parameter collection, so the same entity
		/// is requested whatever the caller's context.
		/// </summary>
		public static TipiMovimentiContabiliXML GetTipiMovimentiContabiliXML(this EDIAbstractFactoryBase instance)
		{
			return instance.GetEntityDataInfo<TipiMovimentiContabiliXML>("TipiMovimentiContabiliXML", new DataParameters());
		}
		/// <summary>
		/// Parameterless form that sends an empty DataParameters; the overload below lets a caller
		/// supply its own keys for the same entity.
		/// </summary>
		public static CausaliContabiliXML GetCausaliContabiliXML(this EDIAbstractFactoryBase instance)
		{
			return instance.GetEntityDataInfo<CausaliContabiliXML>("CausaliContabiliXML", new DataParameters());
		}

		/// <summary>
		/// The caller's collection is passed through unchanged, so the caller must use the key
		/// names the "CausaliContabiliXML" entity reads.
		/// </summary>
		public static CausaliContabiliXML GetCausaliContabiliXML(this EDIAbstractFactoryBase instance, DataParameters dataParam)
		{
			return instance.GetEntityDataInfo<CausaliContabiliXML>("CausaliContabiliXML", dataParam);
		}

		/// <summary>
		/// Requests the account-level mask entity with no parameters, in the same way as the other
		/// XML lookups above.
		/// </summary>
		public static LivelloContiMaskXML GetLivelloContiMaskXML(this EDIAbstractFactoryBase instance)
		{
			return instance.GetEntityDataInfo<LivelloContiMaskXML>("LivelloContiMaskXML", new DataParameters());
		}

		/// <summary>
		/// Convenience overload that fixes the calculation mode to EseguiCalcoli and forwards to
		/// the five-argument form, which adds no variation rows.
		/// </summary>
		public static LiquidazioneIva GetLiquidazioneIva(this EDIAbstractFactoryBase instance, short anno, TipoLiquidazioneIva tipoLiquidazione, short periodo)
		{
			return instance.GetLiquidazioneIva(anno, tipoLiquidazione, periodo, TipoCalcoloLiquidazione.EseguiCalcoli);
		}

		/// <summary>
		/// Always uses a Periodica settlement and the EseguiCalcoli mode.
		/// </summary>
		public static LiquidazioneIva GetLiquidazioneIva(this EDIAbstractFactoryBase instance, short anno, short periodo, bool forzaMensile = false)
		{
			// When forzaMensile is true the call goes to the overload that adds a "forzaMensile"
			// key; when false that key is left out entirely rather than being sent as false. For
			// example GetLiquidazioneIva(2023, 3) sends anno, tipoLiquidazione, periodo,
			// effettuaCalcoli and righeVariazioni only.
			return forzaMensile ? instance.GetLiquidazioneIva(anno, TipoLiquidazioneIva.Periodica, periodo, forzaMensile, TipoCalcoloLiquidazione.EseguiCalcoli) : instance.GetLiquidazioneIva(anno, TipoLiquidazioneIva.Periodica, periodo, TipoCalcoloLiquidazione.EseguiCalcoli);
		}

		/// <summary>
		/// Forwards with periodo 0 and EseguiCalcoli, for settlements requested by year and type
		/// without a period.
		/// </summary>
		public static LiquidazioneIva GetLiquidazioneIva(this EDIAbstractFactoryBase instance, short anno, TipoLiquidazioneIva tipoLiquidazione)
		{
			return instance.GetLiquidazioneIva(anno, tipoLiquidazione, 0, TipoCalcoloLiquidazione.EseguiCalcoli);
		}

		/// <summary>
		/// Forwards with righeVariazioni set to null; that null is still passed through
		/// DataContractSerialize by the target overload.
		/// </summary>
		public static LiquidazioneIva GetLiquidazioneIva(this EDIAbstractFactoryBase instance, short anno, TipoLiquidazioneIva tipoLiquidazione, short periodo, TipoCalcoloLiquidazione tipoCalcolo)
		{
			return instance.GetLiquidazioneIva(anno, tipoLiquidazione, periodo, tipoCalcolo, null);
		}

		/// <summary>
		/// Fullest overload without forzaMensile or gestioneAttivitaSeparate: it sends exactly five
		/// keys, and the shorter overloads above reach the factory through it.
		/// </summary>
		public static LiquidazioneIva GetLiquidazioneIva(this EDIAbstractFactoryBase instance, short anno, TipoLiquidazioneIva tipoLiquidazione, short periodo, TipoCalcoloLiquidazione tipoCalcolo, IEnumerable<VariazioniIvaRiga> righeVariazioni)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("tipoLiquidazione", DataType.Int, tipoLiquidazione));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			// The parameter key is "effettuaCalcoli" although the argument is the
			// TipoCalcoloLiquidazione enum, so the receiver gets the enum's numeric value under
			// that key.
			dataParam.Add(new DataParameter("effettuaCalcoli", DataType.Int, tipoCalcolo));
			// Variation rows are serialized to a string just as the prima nota rows are; a null
			// collection is passed to the serializer as it is.
			dataParam.Add(new DataParameter("righeVariazioni", DataType.String, SerializeHelper.DataContractSerialize(righeVariazioni, false)));

			return instance.GetEntityDataInfo<LiquidazioneIva>("LiquidazioneIva", dataParam);
		}

		/// <summary>
		/// Same as the forwarding overloads but keeps forzaMensile, handing null variation rows to
		/// the six-argument form that writes the "forzaMensile" key.
		/// </summary>
		public static LiquidazioneIva GetLiquidazioneIva(this EDIAbstractFactoryBase instance, short anno, TipoLiquidazioneIva tipoLiquidazione, short periodo, bool forzaMensile,
			TipoCalcoloLiquidazione tipoCalcolo)
		{
			return instance.GetLiquidazioneIva(anno, tipoLiquidazione, periodo, forzaMensile, tipoCalcolo, null);
		}
		/// <summary>
		/// Forwards with null variation rows to the overload that adds the
		/// "gestioneAttivitaSeparate" key.
		/// </summary>
		public static LiquidazioneIva GetLiquidazioneIva(this EDIAbstractFactoryBase instance, short anno, TipoLiquidazioneIva tipoLiquidazione, short periodo, TipoCalcoloLiquidazione tipoCalcolo,
			bool gestioneAttivitaSeparate)
		{
			return instance.GetLiquidazioneIva(anno, tipoLiquidazione, periodo, tipoCalcolo, null, gestioneAttivitaSeparate);
		}

		/// <summary>
		/// Same five keys as the base form plus "forzaMensile"; the key order here puts
		/// forzaMensile before effettuaCalcoli.
		/// </summary>
		public static LiquidazioneIva GetLiquidazioneIva(this EDIAbstractFactoryBase instance, short anno, TipoLiquidazioneIva tipoLiquidazione, short periodo, bool forzaMensile,
			TipoCalcoloLiquidazione tipoCalcolo, IEnumerable<VariazioniIvaRiga> righeVariazioni)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("tipoLiquidazione", DataType.Int, tipoLiquidazione));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("forzaMensile", DataType.Int, forzaMensile));
			dataParam.Add(new DataParameter("effettuaCalcoli", DataType.Int, tipoCalcolo));
			dataParam.Add(new DataParameter("righeVariazioni", DataType.String, SerializeHelper.DataContractSerialize(righeVariazioni, false)));

			return instance.GetEntityDataInfo<LiquidazioneIva>("LiquidazioneIva", dataParam);
		}

		/// <summary>
		/// Adds "gestioneAttivitaSeparate" after the five standard keys; forzaMensile cannot be
		/// combined with it in any of these overloads.
		/// </summary>
		public static LiquidazioneIva GetLiquidazioneIva(this EDIAbstractFactoryBase instance, short anno, TipoLiquidazioneIva tipoLiquidazione, short periodo, TipoCalcoloLiquidazione tipoCalcolo,
			IEnumerable<VariazioniIvaRiga> righeVariazioni, bool gestioneAttivitaSeparate)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("tipoLiquidazione", DataType.Int, tipoLiquidazione));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("effettuaCalcoli", DataType.Int, tipoCalcolo));
			dataParam.Add(new DataParameter("righeVariazioni", DataType.String, SerializeHelper.DataContractSerialize(righeVariazioni, false)));
			dataParam.Add(new DataParameter("gestioneAttivitaSeparate", DataType.Int, gestioneAttivitaSeparate));

			return instance.GetEntityDataInfo<LiquidazioneIva>("LiquidazioneIva", dataParam);
		}

		/// <summary>
		/// Returns bank payments for a year and period as a List, copying the array from
		/// GetEntityDataInfoArray with ToList.
		/// </summary>
		public static List<VersamentiBanche> GetVersamentiBancheArray(this EDIAbstractFactoryBase instance, short anno, short periodo)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));

			return instance.GetEntityDataInfoArray<VersamentiBanche>("VersamentiBanche", dataParam).ToList();
		}
		/// <summary>
		/// Year-only overload that loads without computing: it fixes Periodica, period 0 and
		/// SoloCaricamento.
		/// </summary>
		public static LiquidazioneIva GetLiquidazioneIva(this EDIAbstractFactoryBase instance, short anno)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("tipoLiquidazione", DataType.Int, TipoLiquidazioneIva.Periodica));
			// The zero is cast to short so this key carries the same value type that the short
			// periodo argument gives in the other overloads.
			dataParam.Add(new DataParameter("periodo", DataType.Int, (short)0));
			dataParam.Add(new DataParameter("effettuaCalcoli", DataType.Int, TipoCalcoloLiquidazione.SoloCaricamento));
			// Unlike the other overloads, null goes in directly instead of through
			// DataContractSerialize.
			dataParam.Add(new DataParameter("righeVariazioni", DataType.String, null));

			return instance.GetEntityDataInfo<LiquidazioneIva>("LiquidazioneIva", dataParam);
		}

		/// <summary>
		/// Per-activity settlement for one activity code; it sends no tipoLiquidazione or
		/// effettuaCalcoli keys, leaving their handling to the receiver.
		/// </summary>
		public static LiquidazioneIvaAttivita GetLiquidazioneIvaAttivita(this EDIAbstractFactoryBase instance, short anno, short periodo, string codAttivita)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("codAttivita", DataType.String, codAttivita));

			return instance.GetEntityDataInfo<LiquidazioneIvaAttivita>("LiquidazioneIvaAttivita", dataParam);
		}

		/// <summary>
		/// Per-activity form that also sends settlement type and calculation mode, with codAttivita
		/// as the fifth key.
		/// </summary>
		public static LiquidazioneIvaAttivita GetLiquidazioneIvaAttivita(this EDIAbstractFactoryBase instance, short anno, TipoLiquidazioneIva tipoLiquidazione, short periodo, TipoCalcoloLiquidazione tipoCalcolo,
			string codAttivita)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("tipoLiquidazione", DataType.Int, tipoLiquidazione));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("effettuaCalcoli", DataType.Int, tipoCalcolo));
			dataParam.Add(new DataParameter("codAttivita", DataType.String, codAttivita));

			return instance.GetEntityDataInfo<LiquidazioneIvaAttivita>("LiquidazioneIvaAttivita", dataParam);
		}

		/// <summary>
		/// Same keys as the overload above minus codAttivita, and it asks for an array, returning
		/// it as a List.
		/// </summary>
		public static List<LiquidazioneIvaAttivita> GetLiquidazioneIvaAttivita(this EDIAbstractFactoryBase instance, short anno, TipoLiquidazioneIva tipoLiquidazione,
			short periodo, TipoCalcoloLiquidazione tipoCalcolo)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("tipoLiquidazione", DataType.Int, tipoLiquidazione));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("effettuaCalcoli", DataType.Int, tipoCalcolo));

			return instance.GetEntityDataInfoArray<LiquidazioneIvaAttivita>("LiquidazioneIvaAttivita", dataParam).ToList();
		}

		/// <summary>
		/// Restituisce i saldi di una scheda contabile o clienti o fornitori con in aggiunta la sommatoria dei saldi come ultima riga
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="tabella">CONTICLI | CONTIFOR | CONTI</param>
		/// <param name="conto">Codice conto del tipo cliente, fornitore, altro</param>
		/// <returns></returns>
		public static SaldiSchedaContabileAVideo GetSaldiSchedaContabileAVideo(this EDIAbstractFactoryBase instance, string tabella, string conto)
		{
			// The two overloads of this method differ only in their second key: "conto" with an
			// account code here, "idAnagrafica" in the next one.
			var dataParams = new DataParameters();
			dataParams.Add(new DataParameter("tabella", DataType.String, tabella));
			dataParams.Add(new DataParameter("conto", DataType.String, conto));

			return instance.GetEntityDataInfo<SaldiSchedaContabileAVideo>("SaldiSchedaContabileAVideo", dataParams);
		}

		/// <summary>
		/// Restituisce i saldi di una scheda contabile o clienti o fornitori con in aggiunta la sommatoria dei saldi come ultima riga
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="tabella"></param>
		/// <param name="idAnagrafica"></param>
		/// <returns></returns>
		public static SaldiSchedaContabileAVideo GetSaldiSchedaContabileAVideo(this EDIAbstractFactoryBase instance, string tabella, int idAnagrafica)
		{
			var dataParams = new DataParameters();
			dataParams.Add(new DataParameter("tabella", DataType.String, tabella));
			// The integer id is sent with a String type tag, unlike the other idAnagrafica
			// parameters in this class, which use Int.
			dataParams.Add(new DataParameter("idAnagrafica", DataType.String, idAnagrafica));

			return instance.GetEntityDataInfo<SaldiSchedaContabileAVideo>("SaldiSchedaContabileAVideo", dataParams);
		}

		/// <summary>
		/// Looks up the counterpart data for a prima nota entry from a counterpart type, registry
		/// id, accounting reason code and analysis date; the two overloads below send the same four
		/// keys plus one extra.
		/// </summary>
		public static ContropartePrimaNotaResult GetContropartePrimaNotaResult(this EDIAbstractFactoryBase instance, TipoAnagraficaOperativa tipoControparte, int idAnagrafica,
			string causaleContabile, DateTime dataAnalisi)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("tipoControparte", DataType.Int, tipoControparte));
			dataParam.Add(new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
			dataParam.Add(new DataParameter("causaleContabile", DataType.String, causaleContabile));
			dataParam.Add(new DataParameter("dataAnalisi", DataType.Date, dataAnalisi));

			return instance.GetEntityDataInfo<ContropartePrimaNotaResult>("ContropartePrimaNotaResult", dataParam);
		}

		/// <summary>
		/// Adds "daFatturazioneElettronica" as a Boolean key to the four standard counterpart keys.
		/// </summary>
		public static ContropartePrimaNotaResult GetContropartePrimaNotaResult(this EDIAbstractFactoryBase instance, TipoAnagraficaOperativa tipoControparte, int idAnagrafica,
				string causaleContabile, DateTime dataAnalisi, bool daFatturazioneElettronica)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("tipoControparte", DataType.Int, tipoControparte));
			dataParam.Add(new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
			dataParam.Add(new DataParameter("causaleContabile", DataType.String, causaleContabile));
			dataParam.Add(new DataParameter("dataAnalisi", DataType.Date, dataAnalisi));
			dataParam.Add(new DataParameter("daFatturazioneElettronica", DataType.Boolean, daFatturazioneElettronica));

			return instance.GetEntityDataInfo<ContropartePrimaNotaResult>("ContropartePrimaNotaResult", dataParam);
		}

		/// <summary>
		/// Adds "contoContabile" as a String key; there is no overload that sends both this and the
		/// e-invoicing flag.
		/// </summary>
		public static ContropartePrimaNotaResult GetContropartePrimaNotaResult(this EDIAbstractFactoryBase instance, TipoAnagraficaOperativa tipoControparte, int idAnagrafica,
			string causaleContabile, DateTime dataAnalisi, string contoContabile)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("tipoControparte", DataType.Int, tipoControparte));
			dataParam.Add(new DataParameter("idAnagrafica", DataType.Int, idAnagrafica));
			dataParam.Add(new DataParameter("causaleContabile", DataType.String, causaleContabile));
			dataParam.Add(new DataParameter("dataAnalisi", DataType.Date, dataAnalisi));
			dataParam.Add(new DataParameter("contoContabile", DataType.String, contoContabile));

			return instance.GetEntityDataInfo<ContropartePrimaNotaResult>("ContropartePrimaNotaResult", dataParam);
		}

		/// <summary>
		/// Returns register data as a List. Every array overload sends "salvaPagine" as false and
		/// passes controllaTuttiSezionali through.
		/// </summary>
		public static List<RegistriBollati> GetRegistriBollatiArray(this EDIAbstractFactoryBase instance, short anno, short periodo, TipoRegistro tipoRegistroBollato, string sezionale, bool controllaTuttiSezionali)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, tipoRegistroBollato));
			dataParam.Add(new DataParameter("sezionale", DataType.String, sezionale));
			dataParam.Add(new DataParameter("controllaTuttiSezionali", DataType.Boolean, controllaTuttiSezionali));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, false));

			return instance.GetEntityDataInfoArray<RegistriBollati>("RegistriBollati", dataParam).ToList();
		}

		/// <summary>
		/// Adds "tipoVentilazione" as an Int key, inserted before "controllaTuttiSezionali".
		/// </summary>
		public static List<RegistriBollati> GetRegistriBollatiArray(this EDIAbstractFactoryBase instance, short anno, short periodo, TipoRegistro tipoRegistroBollato, string sezionale, bool controllaTuttiSezionali, TipoCorrispettivo tipoVentilazione)
		{
			DataParameters dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, tipoRegistroBollato));
			dataParam.Add(new DataParameter("sezionale", DataType.String, sezionale));
			dataParam.Add(new DataParameter("tipoVentilazione", DataType.Int, tipoVentilazione));
			dataParam.Add(new DataParameter("controllaTuttiSezionali", DataType.Boolean, controllaTuttiSezionali));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, false));

			return instance.GetEntityDataInfoArray<RegistriBollati>("RegistriBollati", dataParam).ToList();
		}

		/// <summary>
		/// Adds "codAttivita" as the last key to restrict the registers to one activity.
		/// </summary>
		public static List<RegistriBollati> GetRegistriBollatiArray(this EDIAbstractFactoryBase instance, short anno, short periodo, TipoRegistro tipoRegistroBollato, string sezionale, bool controllaTuttiSezionali, string codAttivita)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, tipoRegistroBollato));
			dataParam.Add(new DataParameter("sezionale", DataType.String, sezionale));
			dataParam.Add(new DataParameter("controllaTuttiSezionali", DataType.Boolean, controllaTuttiSezionali));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, false));
			dataParam.Add(new DataParameter("codAttivita", DataType.String, codAttivita));

			return instance.GetEntityDataInfoArray<RegistriBollati>("RegistriBollati", dataParam).ToList();
		}
		/// <summary>
		/// Combines the activity code and the ventilation type in one request, with
		/// "tipoVentilazione" placed before the flags and "codAttivita" last.
		/// </summary>
		public static List<RegistriBollati> GetRegistriBollatiArray(this EDIAbstractFactoryBase instance, short anno, short periodo, TipoRegistro tipoRegistroBollato, string sezionale, bool controllaTuttiSezionali, string codAttivita, TipoCorrispettivo tipoVentilazione)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, tipoRegistroBollato));
			dataParam.Add(new DataParameter("sezionale", DataType.String, sezionale));
			dataParam.Add(new DataParameter("tipoVentilazione", DataType.Int, tipoVentilazione));
			dataParam.Add(new DataParameter("controllaTuttiSezionali", DataType.Boolean, controllaTuttiSezionali));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, false));
			dataParam.Add(new DataParameter("codAttivita", DataType.String, codAttivita));

			return instance.GetEntityDataInfoArray<RegistriBollati>("RegistriBollati", dataParam).ToList();
		}

		/// <summary>
		/// Single-object form that sends anno, periodo, register type, sezionale and "salvaPagine"
		/// as false, then asks for one RegistriBollati.
		/// </summary>
		public static RegistriBollati GetRegistriBollati(this EDIAbstractFactoryBase instance, short anno, short periodo, TipoRegistro tipoRegistroBollato, string sezionale, bool controllaTuttiSezionali)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, tipoRegistroBollato));
			dataParam.Add(new DataParameter("sezionale", DataType.String, sezionale));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, false));

			return instance.GetEntityDataInfo<RegistriBollati>("RegistriBollati", dataParam);
		}
		/// <summary>
		/// Same keys as the single-object form above, plus "tipoVentilazione" as the last key.
		/// </summary>
		public static RegistriBollati GetRegistriBollati(this EDIAbstractFactoryBase instance, short anno, short periodo, TipoRegistro tipoRegistroBollato, string sezionale, bool controllaTuttiSezionali, TipoCorrispettivo tipoVentilazione)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, tipoRegistroBollato));
			dataParam.Add(new DataParameter("sezionale", DataType.String, sezionale));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, false));
			dataParam.Add(new DataParameter("tipoVentilazione", DataType.Int, tipoVentilazione));

			return instance.GetEntityDataInfo<RegistriBollati>("RegistriBollati", dataParam);
		}

		/// <summary>
		/// Sends sezionale as null and "controllaTuttiSezionali" as false explicitly, so callers
		/// need no section to get a register.
		/// </summary>
		public static RegistriBollati GetRegistriBollati(this EDIAbstractFactoryBase instance, short anno, short periodo, TipoRegistro tipoRegistroBollato)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, tipoRegistroBollato));
			dataParam.Add(new DataParameter("sezionale", DataType.String, null));
			dataParam.Add(new DataParameter("controllaTuttiSezionali", DataType.Boolean, false));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, false));

			return instance.GetEntityDataInfo<RegistriBollati>("RegistriBollati", dataParam);
		}

		/// <summary>
		/// Adds the source prima nota type under "tipoPrimaNotaProvenienza" as an Int, with
		/// "salvaPagine" false.
		/// </summary>
		public static RegistriBollati GetRegistriBollati(this EDIAbstractFactoryBase instance, short anno, short periodo, TipoRegistro tipoRegistroBollato, string sezionale, TipoPrimaNotaContabileDoc tipoPrimaNotaProvenienza)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, tipoRegistroBollato));
			dataParam.Add(new DataParameter("sezionale", DataType.String, sezionale));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, false));
			dataParam.Add(new DataParameter("tipoPrimaNotaProvenienza", DataType.Int, tipoPrimaNotaProvenienza));

			return instance.GetEntityDataInfo<RegistriBollati>("RegistriBollati", dataParam);
		}

		/// <summary>
		/// The overloads that send a page count (this one, the paged journal form and
		/// GetRegistriBollatiNrPagina) are the only ones that set "salvaPagine" to true; all other
		/// calls send false.
		/// </summary>
		public static RegistriBollati GetRegistriBollati(this EDIAbstractFactoryBase instance, short anno, short periodo, TipoRegistro tipoRegistroBollato, string sezionale, int numeroPagineRegistroIVA)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, tipoRegistroBollato));
			dataParam.Add(new DataParameter("sezionale", DataType.String, sezionale));
			// The key name is "numeroPagine", not the argument's name numeroPagineRegistroIVA.
			dataParam.Add(new DataParameter("numeroPagine", DataType.Int, numeroPagineRegistroIVA));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, true));

			return instance.GetEntityDataInfo<RegistriBollati>("RegistriBollati", dataParam);
		}

		/// <summary>
		/// Fixes the register type to TipoRegistro.Giornale and sends no sezionale or
		/// controllaTuttiSezionali keys.
		/// </summary>
		public static RegistriBollati GetRegistriBollatiLibroGiornale(this EDIAbstractFactoryBase instance, short anno, short periodo)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, TipoRegistro.Giornale));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, false));

			return instance.GetEntityDataInfo<RegistriBollati>("RegistriBollati", dataParam);
		}

		/// <summary>
		/// Journal request like the one above with an extra "daGiornaleMag" Boolean key; the
		/// register type is still Giornale.
		/// </summary>
		public static RegistriBollati GetRegistriBollatiGiornaleMagazzino(this EDIAbstractFactoryBase instance, short anno, short periodo, bool daGiornaleMag)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, TipoRegistro.Giornale));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, false));
			dataParam.Add(new DataParameter("daGiornaleMag", DataType.Boolean, daGiornaleMag));

			return instance.GetEntityDataInfo<RegistriBollati>("RegistriBollati", dataParam);
		}

		/// <summary>
		/// Paged journal form: it sends the page count with "salvaPagine" true, for example
		/// numeroPagine 12 goes to the factory together with salvaPagine true.
		/// </summary>
		public static RegistriBollati GetRegistriBollatiLibroGiornale(this EDIAbstractFactoryBase instance, short anno, short periodo, int numeroPagine)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, TipoRegistro.Giornale));
			dataParam.Add(new DataParameter("numeroPagine", DataType.Int, numeroPagine));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, true));

			return instance.GetEntityDataInfo<RegistriBollati>("RegistriBollati", dataParam);
		}

		/// <summary>
		/// Same as the paged journal form, but the register type comes from the caller instead of
		/// being fixed to Giornale.
		/// </summary>
		public static RegistriBollati GetRegistriBollatiNrPagina(this EDIAbstractFactoryBase instance, short anno, short periodo, int numeroPagine, TipoRegistro tipoRegistro)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("tipoRegistroBollato", DataType.Int, tipoRegistro));
			dataParam.Add(new DataParameter("numeroPagine", DataType.Int, numeroPagine));
			dataParam.Add(new DataParameter("salvaPagine", DataType.Boolean, true));

			return instance.GetEntityDataInfo<RegistriBollati>("RegistriBollati", dataParam);
		}

		/// <summary>
		/// Returns the accounts mapped to one row of a balance-sheet reclassification, keyed by
		/// bilancio id and row id.
		/// </summary>
		public static List<RiclassificazioneBilancioRigaConto> GetRiclassificazioneBilancioConti(this EDIAbstractFactoryBase instance, short idBilancio, short idRiga)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("idBilancio", DataType.Int, idBilancio));
			dataParam.Add(new DataParameter("idRiga", DataType.Int, idRiga));

			return instance.GetEntityDataInfoArray<RiclassificazioneBilancioRigaConto>("RiclassificazioneBilancioConti", dataParam).ToList();
		}

		public static List<RiclassificazioneBilancioRigaConto> GetRiclassificazioneBilancioConti(this EDIAbstractFactoryBase instance, short idBilancio)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("idBilancio", DataType.Int, idBilancio));
			// Row id 0, cast to short to match the other overload's argument type, is sent when
			// the caller asks for a bilancio without naming a row.
			dataParam.Add(new DataParameter("idRiga", DataType.Int, (short)0));

			return instance.GetEntityDataInfoArray<RiclassificazioneBilancioRigaConto>("RiclassificazioneBilancioConti", dataParam).ToList();
		}

		/// <summary>
		/// Sends the same three keys under the same "LiquidazioneIvaAttivita" entity name as the
		/// three-argument GetLiquidazioneIvaAttivita, so both requests are identical.
		/// </summary>
		public static LiquidazioneIvaAttivita GetBollatiRegIvaMargine(this EDIAbstractFactoryBase instance, short anno, short periodo, string codAttivita)
		{
			var dataParam = new DataParameters();
			dataParam.Add(new DataParameter("anno", DataType.Int, anno));
			dataParam.Add(new DataParameter("periodo", DataType.Int, periodo));
			dataParam.Add(new DataParameter("codAttivita", DataType.String, codAttivita));

			return instance.GetEntityDataInfo<LiquidazioneIvaAttivita>("LiquidazioneIvaAttivita", dataParam);
		}

		/// <summary>
		/// The budget methods use capitalized keys such as "CodConto" and "CodEsercizio", unlike
		/// the camelCase keys above; the keys must match whatever the receiving entity reads.
		/// </summary>
		public static ConsuntivoBudgetEconomico GetRigheConsuntivoBDGEconomico(this EDIAbstractFactoryBase instance, string codConto, short codEsercizio)
		{
			// Builds the collection with a collection initializer, which calls Add for each entry
			// in the order written.
			var dataParam = new DataParameters()
			{
				new DataParameter("CodConto", DataType.String, codConto),
				new DataParameter("CodEsercizio", DataType.Int, codEsercizio),
			};

			return instance.GetEntityDataInfo<ConsuntivoBudgetEconomico>("ConsuntivoBudgetEconomico", dataParam);
		}
		/// <summary>
		/// Requests the recalculation of actual-versus-budget figures for a whole financial year,
		/// keyed only by "CodEsercizio".
		/// </summary>
		public static RicalcoloConsuntivoBudgetEconomico GetRicalcoloConsuntivoBudgetEconomico(this EDIAbstractFactoryBase instance, short codEsercizio)
		{
			var dataParam = new DataParameters()
			{
				new DataParameter("CodEsercizio", DataType.Int, codEsercizio),
			};

			return instance.GetEntityDataInfo<RicalcoloConsuntivoBudgetEconomico>("RicalcoloConsuntivoBudgetEconomico", dataParam);
		}
		/// <summary>
		/// Looks up one adjustment type by its code under the "CodTipoRettifica" key.
		/// </summary>
		public static TipoRettificaBDGEconomico GetTipoRettificaBDGEconomico(this EDIAbstractFactoryBase instance, string tipoRettifica)
		{
			var dataParam = new DataParameters()
			{
				new DataParameter("CodTipoRettifica", DataType.String, tipoRettifica),
			};

			return instance.GetEntityDataInfo<TipoRettificaBDGEconomico>("TipoRettificaBDGEconomico", dataParam);
		}

		/// <summary>
		/// Sends "Definitivo" as true; the provisional variant below sends the same request with
		/// false, so the flag is the only difference between them.
		/// </summary>
		public static ConvertiBudgetEconomico ConvertiBudgetEconomicoInDefinitivo(this EDIAbstractFactoryBase instance, int idBudget)
		{
			var dataParam = new DataParameters()
			{
				new DataParameter("IdBudget", DataType.Int, idBudget),
				new DataParameter("Definitivo", DataType.Boolean, true)
			};

			return instance.GetEntityDataInfo<ConvertiBudgetEconomico>("ConvertiBudgetEconomico", dataParam);
		}
		/// <summary>
		/// Mirror of the definitive conversion, with "Definitivo" set to false for the same budget
		/// id.
		/// </summary>
		public static ConvertiBudgetEconomico ConvertiBudgetEconomicoInProvvisorio(this EDIAbstractFactoryBase instance, int idBudget)
		{
			var dataParam = new DataParameters()
			{
				new DataParameter("IdBudget", DataType.Int, idBudget),
				new DataParameter("Definitivo", DataType.Boolean, false)
			};

			return instance.GetEntityDataInfo<ConvertiBudgetEconomico>("ConvertiBudgetEconomico", dataParam);
		}
		/// <summary>
		/// Passes a single DataParameter instead of a DataParameters collection, so it calls a
		/// different GetEntityDataInfo overload from the other methods.
		/// </summary>
		public static BudgetEconomico GetBudgetEconomico(this EDIAbstractFactoryBase instance, int idBudget)
		{
			return instance.GetEntityDataInfo<BudgetEconomico>("BudgetEconomico", new DataParameter("IdBudget", DataType.Int, idBudget));
		}
	}
}
