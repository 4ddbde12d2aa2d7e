/*
 * A plain record of four string fields; the empty constructor leaves all of them null.
 */
namespace Pellarex.Servizi
{
    public class TeamFluida
    {
        public TeamFluida()
        {
        }
        public string id { get; set; }
        public string name { get; set; }
        public string subsidiary_id { get; set; }
        public string company_id { get; set; }
    }
}
