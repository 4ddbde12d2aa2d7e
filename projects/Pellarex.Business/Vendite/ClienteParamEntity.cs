/*
 * Carries the parameters for a customer counterpart. It extends the base counterpart parameters
 * with transport-sheet parameters, Fido settings, a Proprieta string and an EDI exchange rate. The
 * three constructors differ only in how the base is filled: from explicit values, from explicit
 * values plus a warning switch, or copied from another ControparteParamEntity. Every non-default
 * constructor leaves FidoAbilitato false and ParametriFido set to a new empty
 * FidoClienteParamEntity.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ClienteParamEntity : ControparteParamEntity
    {
        /// <summary>
        /// Leaves every added property at its default, so ParametriFido stays null here.
        /// Serializers and object initializers use this constructor.
        /// </summary>
        public ClienteParamEntity()
        {
        }

        public ClienteParamEntity(int anagrafica, TipologiaDocumento tipoDocumento, string divisa, string sezionaleIva, DateTime dataRegistrazione, DateTime dataDocumento, TipoFamigliaDocumento tipoFamiglia, TipoRegistro tipoRegistro, TipoValoreUnitario tipoValoreUnitario, CardEntityState entityState, bool contatto, SchedaDiTrasportoParamEntity parametriSchedaDiTrasporto)
            : base(anagrafica, tipoDocumento, divisa, sezionaleIva, dataRegistrazione, dataDocumento, tipoFamiglia, tipoRegistro, tipoValoreUnitario, entityState)
        {
            // The contatto argument ends up in the inherited Leads property. The transport-sheet
            // parameters are stored as passed, so a null argument stays null.
            Leads = contatto;
            ParametriSchedaDiTrasporto = parametriSchedaDiTrasporto;
            FidoAbilitato = false;
            ParametriFido = new FidoClienteParamEntity();
        }

        /// <summary>
        /// Same as the previous overload, except that warningOff is forwarded to the base
        /// constructor.
        /// </summary>
        public ClienteParamEntity(int anagrafica, TipologiaDocumento tipoDocumento, string divisa, string sezionaleIva, DateTime dataRegistrazione, DateTime dataDocumento, TipoFamigliaDocumento tipoFamiglia, TipoRegistro tipoRegistro, TipoValoreUnitario tipoValoreUnitario, CardEntityState entityState, bool warningOff, bool contatto, SchedaDiTrasportoParamEntity parametriSchedaDiTrasporto)
            : base(anagrafica, tipoDocumento, divisa, sezionaleIva, dataRegistrazione, dataDocumento, tipoFamiglia, tipoRegistro, tipoValoreUnitario, entityState, warningOff)
        {
            Leads = contatto;
            ParametriSchedaDiTrasporto = parametriSchedaDiTrasporto;
            FidoAbilitato = false;
            ParametriFido = new FidoClienteParamEntity();
        }

        /// <summary>
        /// Builds from another parameter set; a null paramEntity throws before the body runs.
        /// EntityState goes through the base constructor, while FromMorphing and WarningOff are
        /// assigned afterwards. Transport-sheet and Fido parameters are never copied but replaced
        /// with fresh empty instances, even when paramEntity is itself a ClienteParamEntity.
        /// </summary>
        public ClienteParamEntity(ControparteParamEntity paramEntity)
            : base( paramEntity.Anagrafica,
                    paramEntity.TipoDocumento,
                    paramEntity.Divisa,
                    paramEntity.SezionaleIva,
                    paramEntity.DataRegistrazione,
                    paramEntity.DataDocumento,
                    paramEntity.TipoFamiglia,
                    paramEntity.TipoRegistro,
                    paramEntity.TipoValoreUnitario,
                    paramEntity.EntityState)
        {
            Leads = paramEntity.Leads;
            ParametriSchedaDiTrasporto = new SchedaDiTrasportoParamEntity();
            FidoAbilitato = false;
            ParametriFido = new FidoClienteParamEntity();
            FromMorphing = paramEntity.FromMorphing;
            WarningOff = paramEntity.WarningOff;
        }

           /// <summary>
           /// Starts false in every non-default constructor. ParametriFido holds the values that go
           /// with it.
           /// </summary>
           [DataMember]
           public bool FidoAbilitato { get; set; }
           [DataMember]
           public FidoClienteParamEntity ParametriFido { get; set; }
        [DataMember]
           public string Proprieta { get; set; }
        [DataMember]
        public Cambio CambioDocumentoEDI { get; set; }
    }
}
