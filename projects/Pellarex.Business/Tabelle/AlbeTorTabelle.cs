/*
 * Static extension methods on EDIAbstractFactoryBase that fetch lookup-table records by their key.
 * Each method puts the key values into named, typed DataParameter objects and passes them, with an
 * entity-name string, to GetEntityDataInfo, or to GetEntityDataInfoArray for the one list result.
 * Lookups with one key can pass a single DataParameter instead of a DataParameters collection. The
 * class holds no state, so the methods can be called in any order. Entity names and parameter
 * names are plain string literals, so the compiler does not check them against what the factory
 * expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
namespace Pellarex.Tabelle
{
	public static class AlbeTorTabelle
	{
        /// <summary>
        /// The record is identified by the pair (tipoAnagrafica, categoriaSconto). The
        /// TipoAnagrafica enum is sent as DataType.Int, while the category code goes as a string.
        /// </summary>
        public static CategoriaSconto GetCategoriaSconto(this EDIAbstractFactoryBase instance, TipoAnagrafica tipoAnagrafica, string categoriaSconto)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, tipoAnagrafica));
            parameters.Add(new DataParameter("CategoriaSconto", DataType.String, categoriaSconto));
            return instance.GetEntityDataInfo<CategoriaSconto>("CategoriaSconto", parameters);
        }

		/// <summary>
		/// The code is sent under the parameter name "CodCatCliente", not "CategoriaCliente". That
		/// differs from the entity name passed as the first argument.
		/// </summary>
		public static CategoriaCliente GetCategoriaCliente(this EDIAbstractFactoryBase instance, string categoriaCliente) {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodCatCliente", DataType.String, categoriaCliente));
            return instance.GetEntityDataInfo<CategoriaCliente>("CategoriaCliente", parameters);
        }

		public static CategoriaFornitore GetCategoriaFornitore(this EDIAbstractFactoryBase instance, string categoriaFornitore) {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodCatFornitore", DataType.String, categoriaFornitore));
            return instance.GetEntityDataInfo<CategoriaFornitore>("CategoriaFornitore", parameters);
        }

		public static Lingua GetLingua(this EDIAbstractFactoryBase instance, string lingua) {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodLingua", DataType.String, lingua));
            return instance.GetEntityDataInfo<Lingua>("Lingua", parameters);
        }
        
		public static Regione GetRegione(this EDIAbstractFactoryBase instance, string regione) {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodRegione", DataType.String, regione));
            return instance.GetEntityDataInfo<Regione>("Regione", parameters);
        }

        /// <summary>
        /// Picks the query by tipoAnagrafica. Cliente and Subcliente both use
        /// "MatriceScontoCliente" with six parameters. Every other value uses
        /// "MatriceScontoFornitore" with only the two category codes, so idAnagrafica, prodotto and
        /// dataListino are then ignored. For example, Subcliente with categories "A" and "B", id 7
        /// and a listino date sends all six values. Any other type sends just "A" and "B".
        /// </summary>
        public static MatriceSconto GetMatriceSconto(this EDIAbstractFactoryBase instance, TipoAnagrafica tipoAnagrafica, string categoriaAnagrafica, string categoriaProdotto, Int32 idAnagrafica, string prodotto, DateTime dataListino)
        {
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("CategoriaAnagrafica", DataType.String, categoriaAnagrafica));
            param.Add(new DataParameter("CategoriaProdotto", DataType.String, categoriaProdotto));

            if (tipoAnagrafica == TipoAnagrafica.Cliente || tipoAnagrafica == TipoAnagrafica.Subcliente)
            {
                param.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));
                param.Add(new DataParameter("Prodotto", DataType.String, prodotto));
                param.Add(new DataParameter("DataListino", DataType.Date, dataListino));
                // Cliente and Subcliente otherwise send identical values, so this last parameter
                // is the only one that tells the two cases apart.
                param.Add(new DataParameter("TipoAnagrafica", DataType.Int, tipoAnagrafica));
                return instance.GetEntityDataInfo<MatriceSconto>("MatriceScontoCliente", param);
            }
            else 
            {
                return instance.GetEntityDataInfo<MatriceSconto>("MatriceScontoFornitore", param);
            }
        }

		/// <summary>
		/// Uses the overload that takes one DataParameter directly, so no DataParameters collection
		/// is built.
		/// </summary>
		public static CondizioniConsegnaIntrastat GetCondizioniConsegnaIntrastat(this EDIAbstractFactoryBase instance, int idCondConsegna)
		{
			return instance.GetEntityDataInfo<CondizioniConsegnaIntrastat>("CondizioniConsegnaIntrastat", new DataParameter("IdCondConsegna", DataType.Int, idCondConsegna));
		}

		public static Area GetArea(this EDIAbstractFactoryBase instance, string area)
		{
			return instance.GetEntityDataInfo<Area>("Area", new DataParameter("CodArea", DataType.String, area));
		}

		public static TipologiaFatturazione GetTipologiaFatturazione(this EDIAbstractFactoryBase instance, string tipologia)
		{
			return instance.GetEntityDataInfo<TipologiaFatturazione>("TipologiaFatturazione", new DataParameter("CodTipologia", DataType.String, tipologia));
		}

		public static TipologiaConfezione GetTipologiaConfezione(this EDIAbstractFactoryBase instance, string tipologia)
		{
			return instance.GetEntityDataInfo<TipologiaConfezione>("TipologiaConfezione", new DataParameter("CodTipologia", DataType.String, tipologia));
		}

		/// <summary>
		/// The lookup uses only the state id. The TipoOrdine column of StatoOrdine is not part of
		/// the key here.
		/// </summary>
		public static StatoOrdine GetStatoOrdine(this EDIAbstractFactoryBase instance, int IdStato)
		{
			return instance.GetEntityDataInfo<StatoOrdine>("StatoOrdine", new DataParameter("IdStato", DataType.Int, IdStato));
		}

		/// <summary>
		/// The key has two parts. The Int16 tipoOfferta is sent as DataType.Int, the same as the
		/// Int32 state id, so two offer types can each have a state with the same id.
		/// </summary>
		public static StatoOfferta GetStatoOfferta(this EDIAbstractFactoryBase instance, Int32 IdStatoOfferta, Int16 tipoOfferta)
		{
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdStatoOfferta", DataType.Int, IdStatoOfferta));
            parameters.Add(new DataParameter("TipoOfferta", DataType.Int, tipoOfferta));
            return instance.GetEntityDataInfo<StatoOfferta>("StatoOfferta", parameters);
        }

		public static CausaleTrasporto GetCausaleTrasporto(this EDIAbstractFactoryBase instance, string causaleTrasporto) {
            return instance.GetEntityDataInfo<CausaleTrasporto>("CausaleTrasporto", new DataParameter("CodCauTrasporto", DataType.String, causaleTrasporto));
        }

		public static Porto GetPorto(this EDIAbstractFactoryBase instance, string porto) {
            return instance.GetEntityDataInfo<Porto>("Porto", new DataParameter("CodPorto", DataType.String, porto));
        }

        /// <summary>
        /// This is the one method that returns several records. The array from
        /// GetEntityDataInfoArray is copied into a new List by ToList. Both document-type enums are
        /// sent as DataType.Int.
        /// </summary>
        public static List<CampiDefaultCriteriTrasformazione> GetCampiDefaultCriteriTrasformazione(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumentoOrigine, TipologiaDocumento tipoDocumentoDestinazione) {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoDocumentoOrigine", DataType.Int, tipoDocumentoOrigine));
            parameters.Add(new DataParameter("TipoDocumentoDestinazione", DataType.Int, tipoDocumentoDestinazione));
            return instance.GetEntityDataInfoArray<CampiDefaultCriteriTrasformazione>("CampiDefaultCriteriTrasformazione", parameters).ToList();
        }

		/// <summary>
		/// Same as calling the two-argument overload with costiOrari set to false. The CostiOrari
		/// flag is always sent, never left out.
		/// </summary>
		public static Macchinario GetMacchinario(this EDIAbstractFactoryBase instance, string macchinario)
		{
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodMacchina", DataType.String, macchinario));
            parameters.Add(new DataParameter("CostiOrari", DataType.Boolean, false));
            return instance.GetEntityDataInfo<Macchinario>("Macchinario", parameters);
        }

		/// <summary>
		/// Lets the caller choose the CostiOrari flag that the single-argument overload fixes at
		/// false.
		/// </summary>
		public static Macchinario GetMacchinario(this EDIAbstractFactoryBase instance, string macchinario, bool costiOrari)
		{
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodMacchina", DataType.String, macchinario));
            parameters.Add(new DataParameter("CostiOrari", DataType.Boolean, costiOrari));
            return instance.GetEntityDataInfo<Macchinario>("Macchinario", parameters);
        }

		/// <summary>
		/// Unlike GetCentroLavoroResult, this lookup sends no CostiOrari flag and returns the
		/// CentroLavoro entity rather than the result type.
		/// </summary>
		public static CentroLavoro GetCentroLavoro(this EDIAbstractFactoryBase instance, string centroLavoro)
		{
            return instance.GetEntityDataInfo<CentroLavoro>("CentroLavoro", new DataParameter("CodCentro", DataType.String, centroLavoro));
        }

        /// <summary>
        /// Same as the two-argument overload with costiOrari set to false.
        /// </summary>
        public static CentroLavoroResult GetCentroLavoroResult(this EDIAbstractFactoryBase instance, string centroLavoro)
		{
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodCentro", DataType.String, centroLavoro));
            parameters.Add(new DataParameter("CostiOrari", DataType.Boolean, false));
            return instance.GetEntityDataInfo<CentroLavoroResult>("CentroLavoroResult", parameters);
        }

        public static CentroLavoroResult GetCentroLavoroResult(this EDIAbstractFactoryBase instance, string centroLavoro, bool costiOrari)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodCentro", DataType.String, centroLavoro));
            parameters.Add(new DataParameter("CostiOrari", DataType.Boolean, costiOrari));
            return instance.GetEntityDataInfo<CentroLavoroResult>("CentroLavoroResult", parameters);
        }

		public static RuoloPersonaleResult GetRuoloPersonaleResult(this EDIAbstractFactoryBase instance, string ruoloPersonale)
		{
			return instance.GetEntityDataInfo<RuoloPersonaleResult>("RuoloPersonaleResult", new DataParameter("CodRuoloPersonale", DataType.String, ruoloPersonale));
		}

        /// <summary>
        /// The key is the abi and cab pair. These parameter names start with "@", unlike those in
        /// the other methods. The variable a refers to the same DataParameters object as p.
        /// </summary>
        public static Banca GetBanca(this EDIAbstractFactoryBase instance, String abi, String cab)
        {
            DataParameters p = new DataParameters() { };
            p.Add(new DataParameter("@codAbi", DataType.String, abi));
            p.Add(new DataParameter("@codCab", DataType.String, cab));
            DataParameters a = p;
            return instance.GetEntityDataInfo<Banca>("Banca", a);
        }

		public static ClasseAutorizzazione GetClasseAutorizzazione(this EDIAbstractFactoryBase instance, string codClasse)
		{
            return instance.GetEntityDataInfo<ClasseAutorizzazione>("ClasseAutorizzazione", new DataParameter("CodClasse", DataType.String, codClasse));
        }
        
        /// <summary>
        /// The parameter name begins with a lowercase "id", as written in the literal.
        /// </summary>
        public static LineaCredito GetLineaCredito(this EDIAbstractFactoryBase instance, int idLineaCredito)
		{
            return instance.GetEntityDataInfo<LineaCredito>("LineaCredito", new DataParameter("idLineaCredito", DataType.Int, idLineaCredito));
        }

        /// <summary>
        /// Builds a DataParameters collection even though there is one key. It reaches the same
        /// call that the single-DataParameter overload uses elsewhere.
        /// </summary>
        public static RepartoAziendale GetRepartoAziendale(this EDIAbstractFactoryBase instance, string reparto) {

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodReparto", DataType.String, reparto));
            return instance.GetEntityDataInfo<RepartoAziendale>("RepartoAziendale", parameters);
        }
    }
}
