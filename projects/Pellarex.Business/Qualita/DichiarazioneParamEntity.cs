/*
 * Serializable parameters for a declaration. They hold its type, the kind and id of the caller and
 * of the caller's row, a module id used for percentage calculation, the total sample count, the
 * article, a detail id, the inspection level, a card entity state and the declaration rows. A
 * second module id, IdModulo, is kept apart from IdModuloPerCalcoloPercentuale.
 */
#define  Debug


using System.Collections.Generic;
using System.Data;


using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DichiarazioneParamEntity : GenericParamEntity
    {
        [DataMember()]
        public TipoDichiarazione TipoDichiarazione { get; set; }
        [DataMember()]
        public TipoChiamanteDichiarazione TipoChiamante { get; set; }
        [DataMember()]
        public int IdChiamante { get; set; }
        [DataMember()]
        public int IdRigaChiamante { get; set; }
        [DataMember()]
        public int IdModuloPerCalcoloPercentuale { get; set; }
        [DataMember()]
        public int NrTotaleCampioni { get; set; }
        [DataMember()]
        public string Articolo { get; set; }
        [DataMember()]
        public int IdDettaglio { get; set; }
        [DataMember()]
        public string LivelloIspezione { get; set; }
        [DataMember()]
        public CardEntityState EntityState { get; set; }
        /// <summary>
        /// This class never creates the list, so it stays null unless the sender sets it.
        /// </summary>
        [DataMember()]
        public List<RigaDichiarazione> RigheDichiarazione { get; set; }

        [DataMember()]
        public int IdModulo { get; set; }
    }
}
