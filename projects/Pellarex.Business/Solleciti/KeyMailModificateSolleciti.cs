/*
 * Extends the mail-edit dictionary key with reminder type and currency. Two keys are equal only
 * when the base comparison holds and both extra fields match, and the hash mixes in both fields to
 * stay consistent with that.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class KeyMailModificateSolleciti : KeyMailModificate
    {
        #region Proprietà
        [DataMember]
        public Int32 TipoSollecito { get; set; }

        [DataMember]
        public String Divisa { get; set; }
        #endregion Proprietà

        #region Costruttori
        public KeyMailModificateSolleciti(Int32 idAnagrafica, Int32 idDocumento, Int32 tipoSollecito, String divisa)
            : base(idAnagrafica, idDocumento)
        {
            this.TipoSollecito = tipoSollecito;
            this.Divisa = divisa;
        }
        #endregion Costruttori

        #region Metodi
        public override bool Equals(object obj)
        {
            var val = obj as KeyMailModificateSolleciti;

            // Divisa uses string ==, which is ordinal and case-sensitive: "EUR" and "eur" give
            // different keys, while two null currencies match.
            return val != null && base.Equals(val)
                                && this.TipoSollecito == val.TipoSollecito
                                && this.Divisa == val.Divisa;
        }

        public override int GetHashCode()
        {
            // A null currency adds 0, mirroring Equals. For base hash h and TipoSollecito 2, the
            // result is (h * -1521134295 + 2) * -1521134295.
            return unchecked(base.GetHashCode() * -1521134295 + TipoSollecito.GetHashCode()) * -1521134295 + (Divisa == null ? 0 : Divisa.GetHashCode());
        }
        #endregion Metodi
    }
}
