/*
 * RigaTimesheetResult holds one timesheet result row as a serializable data contract. It carries
 * the IdTrasferta and IdCliente it refers to, two decimal costs, descriptions, and the codes for
 * regime, role, internal work, work centre, business unit and analytics, each with its
 * description. Every property carries a ColumnAttribute naming its column, and several of those
 * names differ from the property name, mostly by a Cod prefix. The class has no methods, so every
 * value comes from whatever fills the properties.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaTimesheetResult: EntityDataInfoBase
    {
        #region Costruttori
        public RigaTimesheetResult():base()
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// IdTrasferta is an Int32 read from the column IdTrasferta, the same column name as the
        /// key property of Trasferta in this namespace.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdTrasferta")]
        public Int32 IdTrasferta
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "IdCliente")]
        public Int32 IdCliente
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get;
            set;
        }

        /// <summary>
        /// CostoUnitario and CostoVB are independent decimals, and this class does not compute one
        /// from the other.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CostoUnitario")]
        public Decimal CostoUnitario
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "CostoVB")]
        public Decimal CostoVB
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "DescrizioneServizio")]
        public String DescrizioneServizio
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "DescrizioneTrasferta")]
        public String DescrizioneTrasferta
        {
            get;
            set;
        }

        /// <summary>
        /// RegimeOrario reads the column CodRegimeOrario, the same column as
        /// RegimeOrario.CodRegimeOrario and RigaInquadramentoEDI.RegimeOrario. It therefore holds
        /// the regime code, not a RegimeOrario object, and the description comes in
        /// DescrizioneRegimeOrario.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodRegimeOrario")]
        public String RegimeOrario
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "DescrizioneRegimeOrario")]
        public String DescrizioneRegimeOrario
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodRuolo")]
        public String Ruolo
        {
            get;
            set;
        }


        /// <summary>
        /// LavorazioneInterna maps to CodLavInterna while its description maps to
        /// DescrizioneLavorazione, so the two column names do not share a stem.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodLavInterna")]
        public String LavorazioneInterna
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "DescrizioneLavorazione")]

        public String DescrizioneLavorazione
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "CodCentroLavoro")]
        public String CentroLavoro
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "CodUnitaBusiness")]
        public String UnitaBusiness
        {
            get;
            set;
        }

        /// <summary>
        /// The analytic codes below use the same column names as the analytic properties of
        /// Trasferta (CodCommessa, CodSottoCommessa, CodCdc, CodSottoCdc, CodLineaProdotto,
        /// CodUnitaBusiness), so the two classes read matching columns.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodCommessa")]
        public String Commessa
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "DescrizioneCommessa")]

        public String DescrizioneCommessa
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodSottoCommessa")]
        public String SottoCommessa
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "DescrizioneSottoCommessa")]
        public String DescrizioneSottoCommessa
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodCdc")]
        public String CentroDiCosto
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "DescrizioneCdC")]
        public String DescrizioneCentroDiCosto
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodSottoCdc")]
        public String SottoCentroDiCosto
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "DescrizioneSottoCdC")]
        public String DescrizioneSottoCentroDiCosto
        {
            get;
            set;
        }
        /// <summary>
        /// Two analytic account codes sit side by side: ContoAnaliticoCommessa comes from
        /// CodContoAnaliticoCom and ContoAnaliticoCdc comes from CodContoAnaliticoCdc. Neither has
        /// a description property.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodContoAnaliticoCom")]
        public String ContoAnaliticoCommessa
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodContoAnaliticoCdc")]
        public String ContoAnaliticoCdc
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodLineaProdotto")]
        public String LineaProdotto
        {
            get;
            set;
        }
        #endregion
    }
}
