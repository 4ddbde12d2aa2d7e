/*
 * A plain settable record of seven strings and an active flag; the empty constructor leaves the
 * strings null and active false.
 */
namespace Pellarex.Servizi
{
    public class ContractFluida
    {
        public ContractFluida()
        {
        }

        public string id { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string main_team_id { get; set; }
        public string role { get; set; }
        public string job_title { get; set; }
        public string company_id { get; set; }
        public bool active { get; set; }
    }
}
