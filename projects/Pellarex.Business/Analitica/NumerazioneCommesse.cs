/*
 * Maps a job-numbering row for one class code and year, which GetNumerazioneCommessa reads by
 * CodClasse and Anno. Column attributes give the source column names, and DataMember gives each
 * property a short serialized name, NCom1 to NCom8.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]      
    public class NumerazioneCommesse :EntityDataInfoBase 
    {
        #region Constructors

        public NumerazioneCommesse() 
        {
        }
        #endregion

        #region Property
        [DataMember(Name = "NCom1")]
        [Column(Name = "IdClasse")]
        public int IdClasse { set; get;}

        /// <summary>
        /// Int16 matches the short anno that the lookup takes, and a four-digit year fits well
        /// within its 32767 limit.
        /// </summary>
        [DataMember(Name = "NCom2")]
        [Column(Name = "Anno")]
        public Int16 Anno { set; get;}

        [DataMember(Name = "NCom3")]
        [Column(Name = "CodClasse")]
        public string CodClasse{ set; get;}
        
        [DataMember(Name = "NCom4")]
        [Column(Name = "Descrizione")]
        public string Descrizione{ set; get;}
        
        [DataMember(Name = "NCom5")]
        [Column(Name = "UltimoProgressivo")]
        public int UltimoProgressivo { set; get;}
        
        [DataMember(Name = "NCom6")]
        [Column(Name = "CarattereSeparatore")]
        public string CarattereSeparatore { set; get;}

        /// <summary>
        /// A non-nullable DateTime, so if it is never set it holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        [DataMember(Name = "NCom7")]
        [Column(Name = "UltimaData")]
        public DateTime UltimaData { get; set; }


        [DataMember(Name = "NCom8")]
        [Column(Name = "Prefisso")]
        public string Prefisso { get; set; }

        #endregion
    }
}
