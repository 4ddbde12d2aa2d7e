/*
 * Reader that posts either a RestParameter list or any object to a per-entity URL through the
 * inherited PostEntity, and returns the reply as TResult.
 */
using System.Collections.Generic;

namespace RestClient
{
    public class RestObreRa : AbstractRestClient
    {
        public RestObreRa(LoginInfo loginInfo) : base(loginInfo) { }

        public TResult Read<TResult>(string entityName, List<RestParameter> parameters)
        {
            return ReadCore<TResult>(entityName, parameters);
        }

        public TResult Read<TResult>(string entityName, object genericParamEntity)
        {
            return ReadCore<TResult>(entityName, genericParamEntity);
        }

        private TResult ReadCore<TResult>(string ediName, object parObject)
        {
            string url = GetUrl(ediName);

            return PostEntity<TResult>(parObject, url);
        }

        private string GetUrl(string ediName)
        {
            // With cloud id 7, database source DB1 and name Orders, this yields
            // apiedi/7/DB1/Orders; the values are inserted without escaping.
            return string.Format("apiedi/{0}/{1}/{2}", mIDCloud, mDbSource, ediName);
        }
    }
}
