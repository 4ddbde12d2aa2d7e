/*
 * Extension methods on EDIAbstractFactoryBase that pack their arguments into a DataParameters
 * collection and pass it, with a string key, to GetEntityDataInfo<T>, returning a Scadenze or
 * SplitPayment. The keys used are "Scadenze", "Chiusure", "Aperture", "ScadenzeRigaZero",
 * "Estratto" and "SplitPayment". Object and list arguments are turned into text with
 * SerializeHelper.DataContractSerialize and sent as String parameters. Scalars go in as they are,
 * under the DataType tag written beside each one. The class holds no state, so every call is
 * independent and the methods can be called in any order.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Pellarex.Scadenziario
{
    public static class AlbeTorScadenze
    {
    	#region Scadenze
        /// <summary>
        /// The whole ParametriScadenzeApertura object is serialized into one "Parametri" string, so
        /// the request carries a single parameter whatever fields par has. Compare
        /// GetScadenzeRigaZero, which passes the same type of object directly instead.
        /// </summary>
        public static Pellarex.Scadenziario.Scadenze GetScadenze(this EDIAbstractFactoryBase instance, ParametriScadenzeApertura par)
        {
            string xParametri = EstroAF.SerializeHelper.DataContractSerialize(par);
            DataParameters objDataParams = new DataParameters();
            objDataParams.Add(new EstroAF.DataParameter("Parametri", EstroAF.DataType.String, xParametri));
            return instance.GetEntityDataInfo<Scadenze>("Scadenze", objDataParams);
        }

        /// <summary>
        /// Uses the same "Scadenze" key as GetScadenze but with an empty parameter collection. The
        /// "Parametri" entry is absent altogether, not sent as null.
        /// </summary>
        public static Pellarex.Scadenziario.Scadenze GetScadenzeVuoto(this EDIAbstractFactoryBase instance)
        {
            DataParameters objDataParams = new DataParameters();

            return instance.GetEntityDataInfo<Scadenze>("Scadenze", objDataParams);
        }
        /// <summary>
        /// The enum tipoDocumento is added as is and tagged DataType.Int. The three names here
        /// start in lower case, unlike the PascalCase names in GetEstratto, and each name is sent
        /// exactly as written.
        /// </summary>
        public static Pellarex.Scadenziario.Scadenze GetScadenzeChiusura(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumento, int idDoc, int idScadenza)
        {
            DataParameters objDataParams = new DataParameters();
            objDataParams.Add(new EstroAF.DataParameter("tipoDocumento", EstroAF.DataType.Int, tipoDocumento));
            objDataParams.Add(new EstroAF.DataParameter("idDocumento", EstroAF.DataType.Int, idDoc));
            objDataParams.Add(new EstroAF.DataParameter("idScadenza", EstroAF.DataType.Int, idScadenza));

            return instance.GetEntityDataInfo<Scadenze>("Chiusure", objDataParams);
        }
        /// <summary>
        /// idRiga is a short but is tagged DataType.Int. It is also sent under the name
        /// "idRigaScadenza", not "idRiga".
        /// </summary>
        public static Pellarex.Scadenziario.Scadenze GetScadenzeApertura(this EDIAbstractFactoryBase instance, int idScadenza, short idRiga)
        {
            DataParameters objDataParams = new DataParameters();
            objDataParams.Add(new EstroAF.DataParameter("idScadenza", EstroAF.DataType.Int, idScadenza));
            objDataParams.Add(new EstroAF.DataParameter("idRigaScadenza", EstroAF.DataType.Int, idRiga));

            return instance.GetEntityDataInfo<Scadenze>("Aperture", objDataParams);
        }
        /// <summary>
        /// The only method here that builds no DataParameters: the ParametriScadenzeApertura object
        /// itself is handed to GetEntityDataInfo, not a serialized copy of it.
        /// </summary>
        public static Pellarex.Scadenziario.Scadenze GetScadenzeRigaZero(this EDIAbstractFactoryBase instance, ParametriScadenzeApertura parametriScadenzeApertura)
        {
            return instance.GetEntityDataInfo<Scadenze>("ScadenzeRigaZero", parametriScadenzeApertura);
        }
        /// <summary>
        /// Both RigaScadenza lists are serialized before the seven parameters are added, and each
        /// is sent as one String value. The enum tipoAnagrafica is tagged DataType.Int.
        /// </summary>
        public static Pellarex.Scadenziario.Scadenze GetEstratto(this EDIAbstractFactoryBase instance, int idAnagrafica, TipoAnagraficaOperativa tipoAnagrafica, int idDocumento, string divisaDocumento, List<RigaScadenza> scadenzeApertura, List<RigaScadenza> scadenzeChiusura, string codiceConto)
        {
            string xScadenzeApertura = EstroAF.SerializeHelper.DataContractSerialize(scadenzeApertura);
            string xScadenzeChiusura = EstroAF.SerializeHelper.DataContractSerialize(scadenzeChiusura);

            DataParameters objDataParams = new DataParameters();
            objDataParams.Add(new EstroAF.DataParameter("IdAnagrafica", EstroAF.DataType.Int, idAnagrafica));
            objDataParams.Add(new EstroAF.DataParameter("TipoAnagrafica", EstroAF.DataType.Int, tipoAnagrafica));
            objDataParams.Add(new EstroAF.DataParameter("IdDocumento", EstroAF.DataType.Int, idDocumento));
            objDataParams.Add(new EstroAF.DataParameter("DivisaDocumento", EstroAF.DataType.String, divisaDocumento));
            objDataParams.Add(new EstroAF.DataParameter("ScadenzeApertura", EstroAF.DataType.String, xScadenzeApertura));
            objDataParams.Add(new EstroAF.DataParameter("ScadenzeChiusura", EstroAF.DataType.String, xScadenzeChiusura));
            objDataParams.Add(new EstroAF.DataParameter("CodiceConto", EstroAF.DataType.String, codiceConto));
            return instance.GetEntityDataInfo<Scadenze>("Estratto", objDataParams);
        }
        /// <summary>
        /// Same "Estratto" key and the same first seven parameter names as GetEstratto, but both
        /// list parameters are present with null values. An extra "Completo" parameter set to true
        /// is the only entry GetEstratto never sends.
        /// </summary>
        public static Pellarex.Scadenziario.Scadenze GetEstrattoCompleto(this EDIAbstractFactoryBase instance, int idAnagrafica, TipoAnagraficaOperativa tipoAnagrafica, int idDocumento, string divisaDocumento, string codiceConto)
        {
            DataParameters objDataParams = new DataParameters();
            objDataParams.Add(new EstroAF.DataParameter("IdAnagrafica", EstroAF.DataType.Int, idAnagrafica));
            objDataParams.Add(new EstroAF.DataParameter("TipoAnagrafica", EstroAF.DataType.Int, tipoAnagrafica));
            objDataParams.Add(new EstroAF.DataParameter("IdDocumento", EstroAF.DataType.Int, idDocumento));
            objDataParams.Add(new EstroAF.DataParameter("DivisaDocumento", EstroAF.DataType.String, divisaDocumento));
            objDataParams.Add(new EstroAF.DataParameter("ScadenzeApertura", EstroAF.DataType.String, null));
            objDataParams.Add(new EstroAF.DataParameter("ScadenzeChiusura", EstroAF.DataType.String, null));
            objDataParams.Add(new EstroAF.DataParameter("CodiceConto", EstroAF.DataType.String, codiceConto));
            objDataParams.Add(new EstroAF.DataParameter("Completo", EstroAF.DataType.Boolean, true));
            return instance.GetEntityDataInfo<Scadenze>("Estratto", objDataParams);
        }
        #endregion Scadenze

        #region SplitPayment

        /// <summary>
        /// Sends only the serialized closing rows. "Passivo" is left out entirely here, not sent as
        /// false, which is how this overload differs from the next one.
        /// </summary>
        public static SplitPayment GetTotaleImposta(this EDIAbstractFactoryBase instance, List<RigaScadenza> scadenzeChiusura)
        {
            DataParameters objDataParams = new DataParameters();
            string xscadenzeChiusura = EstroAF.SerializeHelper.DataContractSerialize(scadenzeChiusura);
            objDataParams.Add(new EstroAF.DataParameter("ScadenzeChiusura", EstroAF.DataType.String, xscadenzeChiusura));

            return instance.GetEntityDataInfo<SplitPayment>("SplitPayment", objDataParams);
        }
        /// <summary>
        /// Identical to the overload above except for the added Boolean "Passivo" parameter.
        /// </summary>
        public static SplitPayment GetTotaleImposta(this EDIAbstractFactoryBase instance, List<RigaScadenza> scadenzeChiusura, bool passivo)
        {
            DataParameters objDataParams = new DataParameters();
            string xscadenzeChiusura = EstroAF.SerializeHelper.DataContractSerialize(scadenzeChiusura);
            objDataParams.Add(new EstroAF.DataParameter("ScadenzeChiusura", EstroAF.DataType.String, xscadenzeChiusura));
            objDataParams.Add(new EstroAF.DataParameter("Passivo", EstroAF.DataType.Boolean, passivo));

            return instance.GetEntityDataInfo<SplitPayment>("SplitPayment", objDataParams);
        }
        /// <summary>
        /// Builds the request from a single opening link and instalment instead of a serialized
        /// list. rataApertura is a short tagged DataType.Int, and each amount goes with its VB
        /// counterpart as a separate Decimal parameter.
        /// </summary>
        public static SplitPayment GetTotaleImposta(this EDIAbstractFactoryBase instance, int linkApertura, short rataApertura, decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB)
        {
            DataParameters objDataParams = new DataParameters();
            objDataParams.Add(new EstroAF.DataParameter("LinkApertura", EstroAF.DataType.Int, linkApertura));
            objDataParams.Add(new EstroAF.DataParameter("RataApertura", EstroAF.DataType.Int, rataApertura));
            objDataParams.Add(new EstroAF.DataParameter("ImportoDare", EstroAF.DataType.Decimal, importoDare));
            objDataParams.Add(new EstroAF.DataParameter("ImportoDareVB", EstroAF.DataType.Decimal, importoDareVB));
            objDataParams.Add(new EstroAF.DataParameter("ImportoAvere", EstroAF.DataType.Decimal, importoAvere));
            objDataParams.Add(new EstroAF.DataParameter("ImportoAvereVB", EstroAF.DataType.Decimal, importoAvereVB));

            return instance.GetEntityDataInfo<SplitPayment>("SplitPayment", objDataParams);
        }
        /// <summary>
        /// Same six parameters as the previous overload, plus "Passivo".
        /// </summary>
        public static SplitPayment GetTotaleImposta(this EDIAbstractFactoryBase instance, int linkApertura, short rataApertura, decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, bool passivo)
        {
            DataParameters objDataParams = new DataParameters();
            objDataParams.Add(new EstroAF.DataParameter("LinkApertura", EstroAF.DataType.Int, linkApertura));
            objDataParams.Add(new EstroAF.DataParameter("RataApertura", EstroAF.DataType.Int, rataApertura));
            objDataParams.Add(new EstroAF.DataParameter("ImportoDare", EstroAF.DataType.Decimal, importoDare));
            objDataParams.Add(new EstroAF.DataParameter("ImportoDareVB", EstroAF.DataType.Decimal, importoDareVB));
            objDataParams.Add(new EstroAF.DataParameter("ImportoAvere", EstroAF.DataType.Decimal, importoAvere));
            objDataParams.Add(new EstroAF.DataParameter("ImportoAvereVB", EstroAF.DataType.Decimal, importoAvereVB));
            objDataParams.Add(new EstroAF.DataParameter("Passivo", EstroAF.DataType.Boolean, passivo));

            return instance.GetEntityDataInfo<SplitPayment>("SplitPayment", objDataParams);
        }
        #endregion SplitPayment

    }
}
