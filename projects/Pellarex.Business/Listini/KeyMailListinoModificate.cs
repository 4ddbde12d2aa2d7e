/*
 * Serializable key that identifies a modified listino mail target by registry id alone.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class KeyMailListinoModificate
    {
        /// <summary>
        /// The id can only be supplied through this constructor, since no parameterless constructor
        /// is declared.
        /// </summary>
        public KeyMailListinoModificate(Int32 idAnagrafica)
        {
            IdAnagrafica = idAnagrafica;
        }

        #region Properties

        [DataMemberAttribute]
        public Int32 IdAnagrafica
        {
            get;
            set;

        }

        #endregion


    }
}
