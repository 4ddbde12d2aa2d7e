/*
 * Inquadramento holds an id, a description and a list of RigaInquadramentoEDI rows, and it turns
 * those rows into regime rows. Each row holds a time window, MaxOre, a regime code with its
 * description, a Sovrapponibile flag and one integer per weekday. The two Get methods on
 * Inquadramento walk RigheInquadramento in list order and copy the same four values from each row
 * into a new object. GetOreDaLavorare on a row returns the weekday value for a given date.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.Tabelle;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Inquadramento : EntityDataInfoBase
    {
        #region Costruttori
        public Inquadramento():base()
        {
        }

        #endregion

        #region Proprietà
        [DataMember]
        [ColumnAttribute(Name = "IdInquadramento")]
        public Int32 IdInquadramento
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the scalar properties, RigheInquadramento has no ColumnAttribute, and the
        /// constructor leaves it null. Both Get methods below therefore throw
        /// NullReferenceException until a list is assigned, while an empty list gives empty
        /// results.
        /// </summary>
        [DataMember]
        public List<RigaInquadramentoEDI> RigheInquadramento
        {
            get;
            set;
        }

        #endregion
        #region Metodi

        /// <summary>
        /// Builds one RigaOperaiRegimeOrario per row, in row order, copying IdInquadramento, IdRiga
        /// as IdRigaInquadramento, the regime code and its description. MaxOre, the time window,
        /// the weekday values and Sovrapponibile are not carried over. Nothing removes duplicates,
        /// so two rows with the same regime code give two output rows.
        /// </summary>
        public List<RigaOperaiRegimeOrario> GetRigheRegimeOrario()
        {
            List<RigaOperaiRegimeOrario> listRigaOperaiRegimeOrario = new List<RigaOperaiRegimeOrario>();
            foreach (var riga in this.RigheInquadramento)
            {
                RigaOperaiRegimeOrario rigaOperaiRegimeOrario=new RigaOperaiRegimeOrario();
                listRigaOperaiRegimeOrario.Add(rigaOperaiRegimeOrario);
                rigaOperaiRegimeOrario.IdInquadramento = riga.IdInquadramento;
                rigaOperaiRegimeOrario.IdRigaInquadramento = riga.IdRiga;
                rigaOperaiRegimeOrario.RegimeOrario=riga.RegimeOrario;
                rigaOperaiRegimeOrario.DescrizioneRegimeOrario=riga.DescrizioneRegimeOrario;
            }
            return listRigaOperaiRegimeOrario;
                  
        }
        /// <summary>
        /// Same mapping as GetRigheRegimeOrario but producing RigaRuoloAttivitaRegimeOrario
        /// objects. Both methods copy the same four fields, so changing one without the other makes
        /// the two lists differ for the same rows.
        /// </summary>
        public List<RigaRuoloAttivitaRegimeOrario> GetRigheRuoloAttivitaRegimeOrario()
        {
            List<RigaRuoloAttivitaRegimeOrario> listRigaRuoloAttivitaRegimeOrario = new List<RigaRuoloAttivitaRegimeOrario>();
            foreach (var riga in this.RigheInquadramento)
            {
                RigaRuoloAttivitaRegimeOrario rigaRuoloAttivitaRegimeOrario=new RigaRuoloAttivitaRegimeOrario();
                listRigaRuoloAttivitaRegimeOrario.Add(rigaRuoloAttivitaRegimeOrario);
                rigaRuoloAttivitaRegimeOrario.IdInquadramento = riga.IdInquadramento;
                rigaRuoloAttivitaRegimeOrario.IdRigaInquadramento = riga.IdRiga;
                rigaRuoloAttivitaRegimeOrario.RegimeOrario = riga.RegimeOrario;
                rigaRuoloAttivitaRegimeOrario.DescrizioneRegimeOrario = riga.DescrizioneRegimeOrario;
            }
            return listRigaRuoloAttivitaRegimeOrario;
        }

        #endregion

    }
    public class RigaInquadramentoEDI:AbstractUpdatableEntity
    {
        #region Proprietà

        [DataMember]
        [ColumnAttribute(Name = "IdInquadramento")]
        public Int32 IdInquadramento
        {
            get;
            set;
        }

      
        [DataMember]
        [ColumnAttribute(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get;
            set;
        }
        /// <summary>
        /// NumeroRiga reads the column named NrRiga, and RegimeOrario further down reads
        /// CodRegimeOrario, so searching by property name will not find these column names.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "NrRiga")]
        public Int32 NumeroRiga
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "MaxOre")]
        public Int32 MaxOre
        {
            get;
            set;
        }



        [DataMember]
        [ColumnAttribute(Name = "OrarioInizio")]
        public Int32 OrarioInizio
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "OrarioFine")]
        public Int32 OrarioFine
        {
            get;
            set;
        }

        /// <summary>
        /// There is one integer per weekday, from Lunedi to Domenica, and GetOreDaLavorare returns
        /// the one that matches a date's DayOfWeek.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Lunedi")]
        public Int32 Lunedi
        {
            get;
            set;
        } 
        [DataMember]
        [ColumnAttribute(Name = "Martedi")]
        public Int32 Martedi
        {
            get;
            set;
        } 
        [DataMember]
        [ColumnAttribute(Name = "Mercoledi")]
        public Int32 Mercoledi
        {
            get;
            set;
        } 
        [DataMember]
        [ColumnAttribute(Name = "Giovedi")]
        public Int32 Giovedi
        {
            get;
            set;
        } 
        [DataMember]
        [ColumnAttribute(Name = "Venerdi")]
        public Int32 Venerdi
        {
            get;
            set;
        } 
        [DataMember]
        [ColumnAttribute(Name = "Sabato")]
        public Int32 Sabato
        {
            get;
            set;
        } 
        [DataMember]
        [ColumnAttribute(Name = "Domenica")]
        public Int32 Domenica
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "Sovrapponibile")]
        public Boolean Sovrapponibile
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "CodRegimeOrario")]
        public string RegimeOrario
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "DescrizioneRegimeOrario")]
        public string DescrizioneRegimeOrario
        {
            get;
            set;
        }



        #endregion
        #region Metodi

        #region Ore Da Lavorare
        /// <summary>
        /// Maps the date's DayOfWeek to the matching weekday property and ignores the time of day:
        /// a date falling on a Wednesday returns Mercoledi, and a Sunday returns Domenica. The
        /// DayOfWeek of a DateTime is always one of the seven named values, so no date reaches the
        /// default branch that returns 0.
        /// </summary>
        public Int32 GetOreDaLavorare(DateTime data)
        {
            switch (data.DayOfWeek)
            {
                case DayOfWeek.Sunday: return Domenica;
                case DayOfWeek.Monday: return Lunedi;
                case DayOfWeek.Tuesday: return Martedi;
                case DayOfWeek.Wednesday: return Mercoledi;
                case DayOfWeek.Thursday: return Giovedi;
                case DayOfWeek.Friday: return Venerdi;
                case DayOfWeek.Saturday: return Sabato;
                default: return 0;
            }
 
        }
        #endregion
        #endregion
        #region Costruttori

        public RigaInquadramentoEDI()
        {
        }

        #endregion
    }
}
