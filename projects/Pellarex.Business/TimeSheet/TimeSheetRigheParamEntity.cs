/*
 * Serializable parameter set for timesheet rows: the Operaio and Ruolo, work-centre and
 * internal-work codes, the trasferta id, commessa and cost-centre codes with their descriptions,
 * the hours, the service, the registration and end dates, an amount, the regime orario and a list
 * of default rows. All members are plain auto-properties, so there is no change notification,
 * default value or validation.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Pellarex.TimeSheet
{   

    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class TimeSheetRigheParamEntity : GenericParamEntity
    {        

        [DataMember]
        public string Operaio
        {
            get;
            set;
        }

        [DataMember]
        public string Ruolo
        {
            get;
            set;
        }

        [DataMember]
        public string CentroLavoro
        {
            get;
            set;
        }

        [DataMember]
        public string LavorazioneInterna
        {
            get;
            set;
        }

        [DataMember]
        public string DescrizioneLavorazioneInterna
        {
            get;
            set;
        }

        [DataMember]
        public int IdTrasferta
        {
            get;
            set;
        }

        [DataMember]
        public string Commessa
        {
            get;
            set;
        }

        [DataMember]
        public string DescrizioneCommessa
        {
            get;
            set;
        }

        [DataMember]
        public string SottoCommessa
        {
            get;
            set;
        }

        [DataMember]
        public string CentroDiCosto
        {
            get;
            set;
        }

        [DataMember]
        public string DescrizioneCentroDiCosto
        {
            get;
            set;
        }

        [DataMember]
        public string SottoCentroDiCosto
        {
            get;
            set;
        }

        /// <summary>
        /// Ore is an int, so this parameter holds whole hours only.
        /// </summary>
        [DataMember]
        public int Ore
        {
            get;
            set;
        }

        [DataMember]
        public string Servizio
        {
            get;
            set;
        }

        [DataMember]
        public string DescrizioneServizio
        {
            get;
            set;
        }

        [DataMember]
        public DateTime DataRegistrazione
        {
            get;
            set;
        }

        [DataMember]
        public decimal ImportoVB
        {
            get;
            set;
        }

        [DataMember]
        public string RegimeOrario
        {
            get;
            set;
        }
        /// <summary>
        /// RigheDefault is not initialized by this class, so it is null until a caller assigns a
        /// list.
        /// </summary>
        [DataMember]
        public List<RigaDefaultTimeSheetEdi> RigheDefault { get; set; }


        /// <summary>
        /// DataFine pairs with DataRegistrazione; the class itself does not check that it is later.
        /// </summary>
        [DataMember]
        public DateTime DataFine
        {
            get;
            set;
        }
    }
}
