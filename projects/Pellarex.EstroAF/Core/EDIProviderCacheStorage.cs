using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Process-wide cache of data objects grouped by the tenant key "idTenant|dbSource". Each group
    /// holds the objects under hashed keys, plus a map from card-item hashes to the object keys
    /// that depend on each card.
    /// </summary>
    public class EDIProviderCacheStorage
    {
        /// <summary>
        /// Private, so the storage is reached only through Instance.
        /// </summary>
        private EDIProviderCacheStorage()
        {
            mCache = new Dictionary<String, EDIProviderCacheItem>();
        }

        /// <summary>
        /// Keyed by GetTenantCacheKey. Each group is dropped whole by Clear, and per card by
        /// Remove.
        /// </summary>
        private Dictionary<String, EDIProviderCacheItem> mCache;

        private object mLockObj = new object();

        private static EDIProviderCacheStorage mInstance;

        /// <summary>
        /// Creates the storage on first read and returns that same object afterwards.
        /// </summary>
        public static EDIProviderCacheStorage Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new EDIProviderCacheStorage();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Stores ediInstance and records its key under every card named by EDICachable attributes
        /// on its type hierarchy, so that Remove on any of those cards drops it. Tenant and source
        /// come from the user context when there is one, otherwise from the IDTenant and DBSource
        /// parameters, otherwise 0 and null. A second Add with equal inputs overwrites the stored
        /// object.
        /// </summary>
        public void Add(String itemName, DataParameters parameters, GenericParamEntity ediParam, object ediInstance)
        {
            int idTenant = 0;
            string dbSource = null;

            if (UserContextCore.Current != null)
            {
                idTenant = UserContextCore.Current.IdTenant;
                dbSource = UserContextCore.Current.DatabaseInfo.DBSource;
            }
            else
            {
                // The casts throw InvalidCastException unless the values are exactly int and
                // string.
                if (parameters.Contains("IDTenant"))
                    idTenant = (int)parameters["IDTenant"].Value;

                if (parameters.Contains("DBSource"))
                    dbSource = (string)parameters["DBSource"].Value;
            }

            // Elenco di nomi di del cardItem che concorrono a generare questa istanza
            string[] ediItemNames = ReadItemNameFromEDICachableAttribute(ediInstance.GetType());
            // Determina la chiave della cache in base all'idTenant
            string tenantCacheKey = GetTenantCacheKey(idTenant, dbSource);
            // Determina la chiave di ricerca di questa istanza
            string hashedKey = GenerateCacheKey(itemName, idTenant, dbSource, parameters, ediParam);
            // Genera le chiavi per la mappa di dipendenza tra le cardItem e le istanze in cache
            string[] mapKeys = CreateMapKey(idTenant, dbSource, ediItemNames);

            // Key hashing stays outside the lock; only the shared tables are touched inside it.
            lock (mLockObj)
            {
                EDIProviderCacheItem ediCacheItem = null;

                // Determina se il tenant corrente ha già salvato istanze in cache
                if (mCache.ContainsKey(tenantCacheKey))
                {
                    ediCacheItem = mCache[tenantCacheKey];
                }
                else
                {
                    ediCacheItem = new EDIProviderCacheItem
                    {
                        EDICache = new Hashtable(),
                        KeyMap = new Hashtable()
                    };

                    mCache.Add(tenantCacheKey, ediCacheItem);
                }

                // salva nella cache l'istanza
                ediCacheItem.EDICache[hashedKey] = ediInstance;

                // salva tutte le dipendenze (cardItemName) di questa istanza
                List<String> ckeys = null;

                // Adding the same key again appends it again, so a list can hold duplicates.
                // Remove checks Contains before each removal, so duplicates do no harm there.
                foreach (var mapKey in mapKeys)
                {
                    if (ediCacheItem.KeyMap.ContainsKey(mapKey))
                    {
                        ckeys = (List<string>)ediCacheItem.KeyMap[mapKey];
                        ckeys.Add(hashedKey);
                        ediCacheItem.KeyMap[mapKey] = ckeys;
                    }
                    else
                    {
                        ckeys = new List<string>();
                        ckeys.Add(hashedKey);
                        ediCacheItem.KeyMap.Add(mapKey, ckeys);
                    }
                }
            }
        }

        /// <summary>
        /// Estrae l'istanza dalla cache
        /// </summary>
        /// <typeparam name="T">Tipo dell'istanza da estrarre dalla cache.</typeparam>
        /// <param name="itemName">Nome della card (per livello) dalla quale l'istanza viene operata.</param>
        /// <param name="parameters">Collezione di parametri utilizzata per popolare l'istanza</param>
        /// <param name="ediParam">Tipo di istanza da generare.</param>
        public T Get<T>(string itemName, DataParameters parameters, GenericParamEntity ediParam) where T : class
        {
            int idTenant = 0;
            string dbSource = null;


            if (UserContextCore.Current != null)
            {
                idTenant = UserContextCore.Current.IdTenant;
                dbSource = UserContextCore.Current.DatabaseInfo.DBSource;
            }
            else
            {
                if (parameters.Contains("IDTenant"))
                    idTenant = (int)parameters["IDTenant"].Value;

                if (parameters.Contains("DBSource"))
                    dbSource = (string)parameters["DBSource"].Value;
            }

            // Determina la chiave della cache in base all'idTenant
            string tenantCacheKey = GetTenantCacheKey(idTenant, dbSource);

            // Determina la chiave di ricerca di questa istanza
            string cacheKey = GenerateCacheKey(itemName, idTenant, dbSource, parameters, ediParam);

            // Null means either no group for the tenant or no entry for the key. A stored object
            // of another type makes the cast throw.
            lock (mLockObj)
            {
                if (mCache.ContainsKey(tenantCacheKey))
                {
                    EDIProviderCacheItem ediCacheItem = mCache[tenantCacheKey];

                    if (ediCacheItem.EDICache.ContainsKey(cacheKey))
                        return (T)ediCacheItem.EDICache[cacheKey];
                }
            }

            return null;
        }

        /// <summary>
        /// Drops every object recorded under itemName for the current tenant, then that card's
        /// list. UserContextCore.Current must be set, since there is no parameter fallback here.
        /// Keys of the dropped objects stay in other cards' lists and are skipped later, because
        /// removal checks Contains first.
        /// </summary>
        public void Remove(String itemName)
        {
            int idTenant = UserContextCore.Current.IdTenant;
            string dbSource = UserContextCore.Current.DatabaseInfo.DBSource;

            // Determina la chiave della cache in base all'idtenant
            string tenantCacheKey = GetTenantCacheKey(idTenant, dbSource);

            // Determina la chiava necessaria per poter recuperare l'inizio delle istanze associate a uno o più cardItemName nella mappa dipendenze.
            string[] mapKeys = CreateMapKey(idTenant, dbSource, new string[] { itemName });

            EDIProviderCacheItem ediCacheItem = null;

            lock (mLockObj)
            {
                if (mCache.ContainsKey(tenantCacheKey))
                {
                    ediCacheItem = mCache[tenantCacheKey];
                }
                else
                    return;
            }

            // Holds exactly one key here, the one for itemName.
            foreach (var mapKey in mapKeys)
            {
                if (ediCacheItem.KeyMap.Contains(mapKey))
                {
                    lock (mLockObj)
                    {
                        foreach (var cacheKey in (List<string>)ediCacheItem.KeyMap[mapKey])
                        {
                            if (ediCacheItem.EDICache.Contains(cacheKey))
                            {
                                ediCacheItem.EDICache.Remove(cacheKey);
                            }
                        }
                        ediCacheItem.KeyMap.Remove(mapKey);
                    }
                }
            }
        }

        /// <summary>
        /// Cancella tutti gli elementi nella cache relativi al tenant corrente.
        /// </summary>
        public void Clear()
        {
            if (UserContextCore.Current == null)
            {
                // Se non è impostato un tenant, non posso eliminare alcun item.
                return;
            }

            int idTenant = UserContextCore.Current.IdTenant;
            string dbSource = UserContextCore.Current.DatabaseInfo.DBSource;

            EDIProviderCacheItem ediCacheItem = null;
            // Determina la chiave della cache in base all'idtenant
            string tenantCacheKey = GetTenantCacheKey(idTenant, dbSource);
            lock (mLockObj)
            {
                if (mCache.ContainsKey(tenantCacheKey))
                {
                    ediCacheItem = mCache[tenantCacheKey];
                }
                else
                    return;

                ediCacheItem.EDICache.Clear();
                ediCacheItem.KeyMap.Clear();
                mCache.Remove(tenantCacheKey);
            }
        }

        /// <summary>
        /// Card names from every level of the hierarchy, flattened; duplicates are kept.
        /// </summary>
        private string[] ReadItemNameFromEDICachableAttribute(Type ediType)
        {
            return ReadEDICachableAttributeList(ediType).SelectMany((a) => { return a.CardItemNames; }).ToArray();
        }

        /// <summary>
        /// Ritorna l'unione degli attributi EDICachable per tutta la gerarchia di tipi che concorrono a formare 
        /// il tipo passato (comprese le ereditarietà).
        /// </summary>
        private List<EDICachableAttribute> ReadEDICachableAttributeList(Type ediType)
        {
            // An array is cached under the same cards as its element type.
            Type mainType = ediType.IsArray ? ediType.GetElementType() : ediType;

            List<EDICachableAttribute> cachableAttributes = new List<EDICachableAttribute>();

            // The type must derive from EntityDataInfoBase, because the loop stops only when it
            // reaches that type. EntityDataInfoBase itself is never read.
            while (mainType != typeof(EntityDataInfoBase))
            {
                // inherit is false, so each level adds only its own attribute and none is counted
                // twice.
                var ediCachableAttr = mainType.GetCustomAttribute<EDICachableAttribute>(false);
                if (ediCachableAttr != null)
                {
                    // An attribute naming no cards throws rather than caching an object that no
                    // card could remove.
                    if (ediCachableAttr.CardItemNames == null || ediCachableAttr.CardItemNames.Length == 0)
                        throw new ArgumentNullException("ItemName", new TextItem("Definire proprietà ItemNames per l'attributo EDICachable su tipo {0}", -1, new string[] { mainType.Name }).Text);

                    cachableAttributes.Add(ediCachableAttr);
                }
                mainType = mainType.BaseType;
            }
            return cachableAttributes;
        }

        /// <summary>
        /// Determina la key da utilizzare per il dictionary "MAP" che salva le dipendenze tra una determinata card e tutta una lista di istanze cachate.
        /// </summary>
        private string[] CreateMapKey(int idTenant, string dbSource, string[] itemNames)
        {
            SHA256 hash256 = SHA256.Create();
            List<string> keys = new List<string>();

            // E.g. tenant 5, source "DB1", item "Orders" gives "5|DB1|Orders". A null source
            // becomes empty, so Add and Remove build the same key.
            string template = idTenant + "|" + (dbSource ?? string.Empty) + "|" + "{0}";

            foreach (var itemName in itemNames)
            {
                // Encoding.Default is the machine's ANSI code page. The keys only need to match
                // within this in-memory cache.
                keys.Add(ToReadableString(hash256.ComputeHash(System.Text.Encoding.Default.GetBytes(String.Format(template, itemName)))));
            }

            return keys.ToArray();
        }

        /// <summary>
        /// Determina la key che verrà utilizzata per la memorizzazione dell'istanza.
        /// NOTA: questi parametri insieme devono sempre dare un risultato univoco!
        /// </summary>
        /// <param name="itemName">CardItemName utilizzato per impostare l'istanza</param>
        /// <param name="parameters">Valori utilizzati per istanziare l'oggetto</param>
        /// <param name="ediParam">Parametri utilizzato per istanziare l'oggetto</param>
        private string GenerateCacheKey(string itemName, int idTenant, string dbSource, DataParameters parameters, GenericParamEntity ediParam)
        {
            string toBeHashed = itemName;
            // A null dbSource concatenates as empty, e.g. "5||Orders|".
            toBeHashed = idTenant + "|" + dbSource + "|" + itemName + "|";

            // The serialized parameters and ediParam are part of the key, so changing any of their
            // content yields a different key. With both null, the key rests on tenant, source and
            // item alone.
            if (parameters != null)
            {
                toBeHashed = toBeHashed + SerializeHelper.DataContractSerialize(parameters, false) + "|";
            }

            if (ediParam != null)
            {
                toBeHashed = toBeHashed + SerializeHelper.DataContractSerialize(ediParam, false) + "|";
            }

            SHA256 hash256 = SHA256.Create();

            return ToReadableString(hash256.ComputeHash(System.Text.Encoding.Default.GetBytes(toBeHashed)));
        }

        /// <summary>
        /// Uppercase hex with a space after every fourth byte. A 32-byte SHA-256 gives 64 hex
        /// characters plus 8 spaces, 72 characters in all, ending in a space.
        /// </summary>
        private string ToReadableString(byte[] array)
        {
            // Dump byte array.
            string output = string.Empty;
            for (int ctr = 0; ctr < array.Length; ctr++)
            {
                output += string.Format("{0:X2}", array[ctr]);
                if ((ctr % 4) == 3)
                {
                    output += " ";
                }
            }
            return output;
        }

        /// <summary>
        /// Not hashed: tenant 5 with source "DB1" gives "5|DB1", and with a null source "5|".
        /// </summary>
        private static string GetTenantCacheKey(int idTenant, string dbSource)
        {
            return idTenant.ToString() + "|" + (dbSource);
        }

        /// <summary>
        /// Clear cache items for one tenant.
        /// </summary>
        /// <param name="idTenant">IdTenant</param>
        /// <param name="dbSource">dbSource</param>
        public void Clear(int idTenant, string dbSource)
        {
            string tenantCacheKey = GetTenantCacheKey(idTenant, dbSource);

            lock (mLockObj)
            {
                EDIProviderCacheItem ediCacheItem = null;
                if (mCache.ContainsKey(tenantCacheKey))
                {
                    ediCacheItem = mCache[tenantCacheKey];
                }
                else
                    return;

                ediCacheItem.EDICache.Clear();
                ediCacheItem.KeyMap.Clear();
                mCache.Remove(tenantCacheKey);

            }
        }
    }
}
