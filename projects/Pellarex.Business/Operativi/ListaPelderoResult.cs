/*
 * Defines a serializable result holding one list of description strings tagged with the column
 * name Descrizione. The list stays null until assigned, because the empty constructor creates
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Agenti;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListaPelderoResult : EntityDataInfoBase
    {
		#region Dichiarazioni variabili

        #endregion

		#region Proprietà

        [DataMember]
        [Column(Name = "Descrizione")]
        public List<String> Descrizione { get; set; }
		#endregion

		#region Costruttori

		public ListaPelderoResult()
        {
        }
		#endregion
	}
}
