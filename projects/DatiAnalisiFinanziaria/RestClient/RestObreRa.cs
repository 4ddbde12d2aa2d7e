/*
 * LoginInfo carries the connection settings together with the inclusion flags that DoLogin sends.
 * RestObreRa reads an entity by posting a parameter payload to a URL built from the base-class
 * fields mIDCloud and mDbSource plus the entity name, using the inherited PostEntity.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Collections.Generic;

namespace RestClient
{
    public class LoginInfo
    {
        public string Server { get; set; }
        public string DBSource { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public int Timeout { get; set; }
        public int IDCloud { get; set; }

        public bool IncludiDefinitive { get; set; }
        public bool IncludiProvvisorie { get; set; }
        public bool IncludiDocNoRegistrati { get; set; }
        public bool IncludiPrevisionali { get; set; }
        public bool IncludiDistinteAnticipi { get; set; }
        public bool IncludiPowerBI { get; set; }
    }

    public class RestObreRa : AbstractRestClient
    {
        public RestObreRa(LoginInfo loginInfo) : base (loginInfo)
        {

        }

        /// <summary>
        /// Both Read overloads go through ReadCore, so a parameter list and a plain object are
        /// posted in the same way.
        /// </summary>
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
            // The path is relative, for example mIDCloud 5, mDbSource "Db1" and entity "Clienti"
            // give "apiedi/5/Db1/Clienti".
            return string.Format("apiedi/{0}/{1}/{2}", mIDCloud, mDbSource, ediName);
        }






    }
}
