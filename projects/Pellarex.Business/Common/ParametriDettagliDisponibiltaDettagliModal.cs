/*
 * Data-contract parameter object that extends ParametriDettagli with the state of a detail
 * selection. It holds a read-only flag, a multiple-unload flag, the selected quantities, a list of
 * detail ids to filter, and the lot, serial, variant, coordinate, attribute and commessa
 * identifiers. It has no logic beyond creating the filter list.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriDettagliDisponibiltaDettagliModal : ParametriDettagli
    {
        #region Costruttori
        /// <summary>
        /// The filter list starts empty, so callers can Add to it without a null check.
        /// DataContractSerializer does not run constructors, though, so after deserialization the
        /// list holds only what the payload carried and can be null.
        /// </summary>
        public ParametriDettagliDisponibiltaDettagliModal()
        {
            IdDettagliDaFiltrareList = new List<string>();

        }
        #endregion

        #region Proprietà Salvate
        [DataMember]
        public bool SolaLettura { get; set; }

        [DataMember]
        public bool ScaricoMultiplo { get; set; }

        /// <summary>
        /// NrCoordinateCarico is a short, unlike the int coordinate ids below, so it cannot go
        /// above 32767.
        /// </summary>
        [DataMember]
        public short NrCoordinateCarico { get; set; }

        [DataMember]
        public List<string> IdDettagliDaFiltrareList { get; set; }

        /// <summary>
        /// QuantitaSelezionata and QuantitaSelezionataBase are independent decimals, and nothing
        /// here keeps them in step. A caller that changes one must set the other itself.
        /// </summary>
        [DataMember]
        public decimal QuantitaSelezionata { get; set; }

        [DataMember]
        public decimal QuantitaSelezionataBase { get; set; }

        /// <summary>
        /// Like the other int ids, IdLotto defaults to 0 when it is never set.
        /// </summary>
        [DataMember]
        public int IdLotto { get; set; }

        [DataMember]
        public int IdMatricola { get; set; }

        [DataMember]
        public int IdVariante1 { get; set; }

        [DataMember]
        public int IdVariante2 { get; set; }

        [DataMember]
        public int IdVariante3 { get; set; }

        [DataMember]
        public int IdVariante4 { get; set; }

        [DataMember]
        public int IdVariante5 { get; set; }

        [DataMember]
        public int IdCoordinataX { get; set; }

        [DataMember]
        public int IdCoordinataY { get; set; }

        [DataMember]
        public int IdCoordinataZ { get; set; }

        [DataMember]
        public int IdCoordinataW { get; set; }

        [DataMember]
        public string Attributo { get; set; }

        [DataMember]
        public string Commessa { get; set; }

        [DataMember]
        public string SottoCommessa { get; set; }

        #endregion
    }
}
