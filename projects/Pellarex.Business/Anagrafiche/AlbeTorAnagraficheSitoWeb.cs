/*
 * Defines a result entity for an address-deletion check and a static class of extension methods on
 * EDIAbstractFactoryBase, each loading one entity by key. Every method builds named, typed
 * parameters, pairs them with a query name and returns whatever GetEntityDataInfo<T> yields for
 * the requested type. No method keeps state, so they can be called in any order and from any
 * factory instance.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Result of the address-deletion check, carrying only the Utilizzato flag read from the column
    /// of the same name; it uses the same contract namespace as OperazioniAnagraficaEntity and
    /// StoricoAnagraficheEntity.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.gestionale.example/entity")]
    public class CancellaIndirizzoCheck : EntityDataInfoBase
    {
        /// <summary>
        /// The setter is protected, so outside code can read the flag, but only this type and its
        /// subclasses can assign it in code.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Utilizzato")]
        public bool Utilizzato { get; protected set; }
    }

    /// <summary>
    /// These are extension methods, so callers write factory.GetPersonale(code) on any
    /// EDIAbstractFactoryBase. The first string passed to GetEntityDataInfo names the entity query,
    /// and parameter names are sent exactly as written, so renaming either changes what is
    /// requested.
    /// </summary>
    public static class AlbeTorAnagrafica
    {
        public static CancellaIndirizzoCheck GetCancellaIndirizzoCheck(this EDIAbstractFactoryBase instance,
                                                                    int idAnagrafica,
                                                                    Pellarex.Enum.TipoIndirizzo tipoIndirizzo,
                                                                    int idIndirizzo)
        {
            // Integer keys and the enum are all declared as DataType.Decimal. The enum is cast to
            // its int value first, so a TipoIndirizzo whose value is 2 travels as 2, not as its
            // name.
            DataParameters parameters = new DataParameters();
            // TipoOperazione is fixed to Anagrafica here, so the caller cannot ask for another
            // operation.
            parameters.Add(new DataParameter("TipoOperazione", DataType.String, "Anagrafica"));
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Decimal, idAnagrafica));
            parameters.Add(new DataParameter("TipoIndirizzo", DataType.Decimal, (int)tipoIndirizzo));
            parameters.Add(new DataParameter("IdIndirizzo", DataType.Decimal, idIndirizzo));
            return instance.GetEntityDataInfo<CancellaIndirizzoCheck>("CancellaIndirizzoCheck", parameters);
        }

        #region PersonalePuntoVendita

        /// <summary>
        /// Both strings are passed through unchanged, including null or empty ones, with no check
        /// before the query.
        /// </summary>
        public static PersonalePuntoVendita GetPersonalePuntoVendita(this EDIAbstractFactoryBase instance, string UtenteLogin, string operatore)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("UtenteLogin", DataType.String, UtenteLogin));
            parameters.Add(new DataParameter("Operatore", DataType.String, operatore));

            return instance.GetEntityDataInfo<PersonalePuntoVendita>("PersonalePuntoVendita", parameters);
        }

        #endregion

        #region Personale

        /// <summary>
        /// Behaves the same as calling the two-argument overload with costiOrari false. CostiOrari
        /// is sent by every overload, so the query always receives both base parameters.
        /// </summary>
        public static Personale GetPersonale(this EDIAbstractFactoryBase instance, string personale)
        {
            DataParameters parameters = new DataParameters();
            
            parameters.Add(new DataParameter("CodOperaio", DataType.String, personale));
            
            parameters.Add(new DataParameter("CostiOrari", DataType.Boolean, false));
            return instance.GetEntityDataInfo<Personale>("Personale", parameters);
        }

        public static Personale GetPersonale(this EDIAbstractFactoryBase instance, string personale, bool costiOrari)
        {
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("CodOperaio", DataType.String, personale));
            
            parameters.Add(new DataParameter("CostiOrari", DataType.Boolean, costiOrari));
            return instance.GetEntityDataInfo<Personale>("Personale", parameters);
        }

        /// <summary>
        /// Adds DataInquadramento to the two base parameters, declared as DataType.Time and
        /// carrying the full DateTime value. CostiOrari stays false, because no overload here sends
        /// both a date and CostiOrari true.
        /// </summary>
        public static Personale GetPersonale(this EDIAbstractFactoryBase instance, string personale, DateTime dataInquadramento)
        {
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("CodOperaio", DataType.String, personale));
            parameters.Add(new DataParameter("CostiOrari", DataType.Boolean, false));
            parameters.Add(new DataParameter("DataInquadramento", DataType.Time, dataInquadramento));
            return instance.GetEntityDataInfo<Personale>("Personale", parameters);
        }
        #endregion

        #region AnagraficaFasiInterne

        /// <summary>
        /// Single-key lookups use the GetEntityDataInfo overload that takes one DataParameter
        /// instead of a DataParameters list.
        /// </summary>
        public static AnagraficaFasiInterne GetAnagraficaFasiInterne(this EDIAbstractFactoryBase instance, string fase)
        {
            return instance.GetEntityDataInfo<AnagraficaFasiInterne>("AnagraficaFasiInterne", new DataParameter("CodFase", DataType.String, fase));
        }

        #endregion

        #region AnagraficaFasi

        /// <summary>
        /// Has the same shape as GetAnagraficaFasiInterne, including the CodFase key name; only the
        /// query name and the result type differ.
        /// </summary>
        public static AnagraficaFasi GetAnagraficaFasi(this EDIAbstractFactoryBase instance, string fase)
        {
            return instance.GetEntityDataInfo<AnagraficaFasi>("AnagraficaFasi", new DataParameter("CodFase", DataType.String, fase));
        }

        #endregion

        #region RigaAnagraficaRuoliResult

        /// <summary>
        /// idAnagrafica is sent as DataType.Decimal, like the other integer keys in this class.
        /// </summary>
        public static RigaAnagraficaRuoliResult GetRigaAnagraficaRuoliResult(this EDIAbstractFactoryBase instance, int idAnagrafica)
        {
            return instance.GetEntityDataInfo<RigaAnagraficaRuoliResult>("RigaAnagraficaRuoliResult", new DataParameter("IdAnagrafica", DataType.Decimal, idAnagrafica));
        }

        #endregion

        #region ControlloPartitaIva

        /// <summary>
        /// tipoAnagrafica is added as the enum value itself, declared as DataType.String. It is not
        /// cast to int as in GetCancellaIndirizzoCheck.
        /// </summary>
        public static ControlloPartitaIva GetControlloPartitaIva(this EDIAbstractFactoryBase instance, int idAnagrafica, string valoreCampoRicerca, Pellarex.Enum.TipoAnagrafica tipoAnagrafica)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Decimal, idAnagrafica));
            parameters.Add(new DataParameter("ValoreCampoRicerca", DataType.String, valoreCampoRicerca));
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.String, tipoAnagrafica));
            return instance.GetEntityDataInfo<ControlloPartitaIva>("ControlloPartitaIva", parameters);
        }

        #endregion

        #region CategoriaClassificazioniClientiMacro

        /// <summary>
        /// In the customer and supplier classification lookups, the query name and the parameter
        /// name are the same string, taken from the method's own category.
        /// </summary>
        public static CategoriaClassificazioniClientiMacro GetCategoriaClassificazioniClientiMacro(this EDIAbstractFactoryBase instance, string categoriaClassificazioniClientiMacro)
        {
            return instance.GetEntityDataInfo<CategoriaClassificazioniClientiMacro>("CategoriaClassificazioniClientiMacro", new DataParameter("CategoriaClassificazioniClientiMacro", DataType.String, categoriaClassificazioniClientiMacro));
        }

        #endregion

        #region CategoriaClassificazioniClienti

        public static CategoriaClassificazioniClienti GetCategoriaClassificazioniClienti(this EDIAbstractFactoryBase instance, string categoriaClassificazioniClienti)
        {
            return instance.GetEntityDataInfo<CategoriaClassificazioniClienti>("CategoriaClassificazioniClienti", new DataParameter("CategoriaClassificazioniClienti", DataType.String, categoriaClassificazioniClienti));
        }

        #endregion

        #region CategoriaClassificazioniClientiSotto

        public static CategoriaClassificazioniClientiSotto GetCategoriaClassificazioniClientiSotto(this EDIAbstractFactoryBase instance, string categoriaClassificazioniClientiSotto)
        {
            return instance.GetEntityDataInfo<CategoriaClassificazioniClientiSotto>("CategoriaClassificazioniClientiSotto", new DataParameter("CategoriaClassificazioniClientiSotto", DataType.String, categoriaClassificazioniClientiSotto));
        }

        #endregion

		#region CategoriaClassificazioniFornitoriMacro

        /// <summary>
        /// Sends the supplier macro query and parameter name, but the result is requested as
        /// CategoriaClassificazioniClientiMacro, which is the type callers get back.
        /// </summary>
        public static CategoriaClassificazioniClientiMacro GetCategoriaClassificazioniFornitoriMacro(this EDIAbstractFactoryBase instance, string categoriaClassificazioniFornitoriMacro)
        {
            return instance.GetEntityDataInfo<CategoriaClassificazioniClientiMacro>("CategoriaClassificazioniFornitoriMacro", new DataParameter("CategoriaClassificazioniFornitoriMacro", DataType.String, categoriaClassificazioniFornitoriMacro));
        }

        #endregion

        #region CategoriaClassificazioniFornitori

        public static CategoriaClassificazioniFornitori GetCategoriaClassificazioniFornitori(this EDIAbstractFactoryBase instance, string categoriaClassificazioniFornitori)
        {
            return instance.GetEntityDataInfo<CategoriaClassificazioniFornitori>("CategoriaClassificazioniFornitori", new DataParameter("CategoriaClassificazioniFornitori", DataType.String, categoriaClassificazioniFornitori));
        }

        #endregion

        #region CategoriaClassificazioniFornitoriSotto

        public static CategoriaClassificazioniFornitoriSotto GetCategoriaClassificazioniFornitoriSotto(this EDIAbstractFactoryBase instance, string categoriaClassificazioniFornitoriSotto)
        {
            return instance.GetEntityDataInfo<CategoriaClassificazioniFornitoriSotto>("CategoriaClassificazioniFornitoriSotto", new DataParameter("CategoriaClassificazioniFornitoriSotto", DataType.String, categoriaClassificazioniFornitoriSotto));
        }

        #endregion
    }
}
