/*
 * Carries one row of account codes and amounts: the erario and Enasarco account codes, a
 * LinkApertura number, INPS and INAIL company contributions, a document total, and VB counterparts
 * of those amounts. Clone builds a fresh instance and passes both objects to EntityMapper.Copy, so
 * the copy holds whatever that mapper transfers.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class ContiPercipientiDaScadenze : EntityDataInfoBase
    {
        /// <summary>
        /// Clone returns object, so callers must cast the result back to
        /// ContiPercipientiDaScadenze. How deep the copy goes depends on EntityMapper.Copy.
        /// </summary>
        public object Clone()
        {
            ContiPercipientiDaScadenze to = new ContiPercipientiDaScadenze();
            EntityMapper.Copy(this, to);
            return to;
        }

        /// <summary>
        /// IdRiga and LinkApertura are ints and the amounts are decimals, so unset values read as 0
        /// rather than null.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name="IdRiga")]
        public int IdRiga { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="CodContoErario")]
        public string ContoErario { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="CodContoEnasarcoCaricoAg")]
        public string ContoEnasarcoPercipiente { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="LinkApertura")]
        public int LinkApertura { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="ContributoAz")]
        public decimal ContributoAziendaInps { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="ContributoInailAz")]
        public decimal ContributoAziendaInail { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="ContributoAzVB")]
        public decimal ContributoAziendaInpsVB { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="ContributoInailAzVB")]
        public decimal ContributoAziendaInailVB { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="TotaleDocumentoVB")]
        public decimal TotaleDocumentoVB { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="TotaleDocumento")]
        public decimal TotaleDocumento { get; set; }
    }
}
