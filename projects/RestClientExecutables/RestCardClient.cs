/*
 * Maps create, read, update and delete on a named card item to the inherited PUT, POST, DELETE and
 * GET helpers. Every URL is built by GetUrl from the inherited cloud and database-source fields.
 */
namespace RestClientExecutables
{
    public class RestCardClient : AbstractRestClient
    {
        public RestCardClient(LoginInfo loginInfo)
            : base(loginInfo)
        { }

        public TResult Update<TResult>(string item, object entity)
        {
            var url = GetUrl(item);
            return PutEntity<TResult>(entity, url);
        }

        public TResult New<TResult>(string item, object entity)
        {
            var url = GetUrl(item);
            return PostEntity<TResult>(entity, url);
        }

        public TResult Delete<TResult>(string item)
        {
            var url = GetUrl(item);
            return DeleteCore<TResult>(url);
        }

        public TResult Read<TResult>(string item, string pk)
        {
            var url = GetUrl(item, pk);
            return GetEntity<TResult>(url);
        }

        public object ReadAnonymous(string item, string pk)
        {

            var url = GetUrl(item, pk);
            return GetEntityAnonymous(url);
        }

        private string GetUrl(string itemName, string pkValue = null)
        {
            // A null pkValue formats as empty, so item "X" with pk "42" gives
            // "apicard/{cloud}/{db}/X/42", while Update, New and Delete end in "X/".
            return string.Format("apicard/{0}/{1}/{2}/{3}", mIDCloud, mDbSource, itemName, pkValue);
        }
    }
}
