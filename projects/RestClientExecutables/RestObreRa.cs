/*
 * Reads named entities by POSTing a parameter object as the JSON body to an "apiedi" URL, instead
 * of using GET.
 */
using System;
using System.Collections.Generic;

namespace RestClientExecutables
{
    public class RestObreRa : AbstractRestClient
    {
        public RestObreRa(LoginInfo loginInfo)
            : base(loginInfo)
        { }

        /// <summary>
        /// Both overloads reach the same POST. A List&lt;RestParameter&gt; serializes as a JSON
        /// array of {Name, Value, Type} objects, while any other object is serialized as it stands.
        /// </summary>
        public TResult Read<TResult>(string entityName, List<RestParameter> parameters)
        {
            return ReadCore<TResult>(entityName, parameters);
        }

        public TResult Read<TResult>(string entityName, object genericParamEntity)
        {
            return ReadCore<TResult>(entityName, genericParamEntity);
        }

        #region private Methods

        private TResult ReadCore<TResult>(string ediName, object parObject)
        {
            var url = GetUrl(ediName);
            return PostEntity<TResult>(parObject, url);
        }

        private string GetUrl(string ediName)
        {
            // Produces "apiedi/{cloud}/{db}/{ediName}" from the inherited cloud and
            // database-source fields.
            return string.Format("apiedi/{0}/{1}/{2}", mIDCloud, mDbSource, ediName);
        }

        #endregion


    }

    /// <summary>
    /// One named, typed parameter for RestObreRa reads.
    /// </summary>
    public class RestParameter
    {
        public string Name
        {
            get;
            set;
        }
        public object Value
        {
            get;
            set;
        }
        public int Type
        {
            get;
            set;
        }
    }
}
