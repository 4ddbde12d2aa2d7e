/*
 * Carries one activity record as plain settable properties, with no validation or change
 * notification. It mixes lowercase string fields with typed ones such as the TipoAttivitaFluida
 * enum and a DateTime. team_id holds a single customer_id string.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.Servizi
{
    public class ActivityFluida
    {
        public ActivityFluida()
        {
            // Starts team_ids empty so callers can add to it without a null check.
            team_ids = new List<string>();
        }
        public string id { get; set; }
        public string contract_id { get; set; }
        public string order_id { get; set; }
        public string activity_type_id { get; set; }
        public string date { get; set; }
        public string company_id { get; set; }
        public int duration { get; set; }
        public string notes { get; set; }
        public bool deleted { get; set; }
        public List<string> team_ids { get; set; }
        public int IdTimeSheet { get; set; }
        public string CodOperaio { get; set; }

        public Pellarex.Enum.TipoAttivitaFluida TipoAttivitaFluida { get; set; }
        public string CodLavorazioneInterna { get; set; }
        public string CodCommessa { get; set; }
        public DateTime DataAttivita { get; set; }
    }

    public class team_id
    {
        public string customer_id { get; set; }
    }
}
