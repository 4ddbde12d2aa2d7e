/*
 * Result envelope for a web service call. On success it carries either a DataTable or a JSON
 * string; on failure it carries the exception. The exception is stored only as bytes produced by
 * SerializeHelper, and InnerException converts those bytes on every get and set, so only the bytes
 * are a data member.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class WSResult
    {
        public WSResult() { 
        }
        public WSResult(DataTable data)
        {
            Success = true;
            Data = data;
        }
        public WSResult(string jsonObject)
        {
            Success = true;
            JSonObject = jsonObject;
        }
        public WSResult(Exception ex)
        {
            Success = false;
            // Data and JSonObject stay null on failure, so callers should check Success first.
            InternalException = SerializeHelper.SerializeObject(ex);
        }

        [DataMember]
        public bool Success { get; set; }
        [DataMember]
        public DataTable Data { get; set; }

        [DataMember]
        public string JSonObject { get; set; }

        // Definita tipo anonimo per evitare problemi di serializzazione in caso di eccezioni particolari come SQLException
        public Exception InnerException
        {
            get
            {
                // A null byte array maps to null, and the setter likewise stores null for a null
                // exception.
                if (InternalException == null)
                    return null;
                return SerializeHelper.DeserializeObject(InternalException) as Exception;
            }
            set
            {
                InternalException = value == null ? null : SerializeHelper.SerializeObject(value);
            }
        }

        [DataMember]
        byte[] InternalException { get; set; }
    }
}
