using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Classe per gestire la cache.
    /// </summary>
    public class CacheManager
    {
        /// <summary>
        /// Oggetto di synconizzazione per la cache.
        /// </summary>
        private static object mLock = new object();

        /// <summary>
        /// Istanza singleton della classe <see>
        ///     <cref>CacheManager</cref>
        /// </see>
        /// </summary>
        private static CacheManager gInstance = null;

        /// <summary>
        /// Keys have the form "&lt;type full name&gt;_&lt;key&gt;", so the same key under two types
        /// gives two separate entries.
        /// </summary>
        private Dictionary<string, object> mStore = new Dictionary<string, object>();

        /// <summary>
        /// Costruttore privato, in maniera da accedere solo ed esclusivamente attraverso la propietà <see cref="Current"/>.
        /// </summary>
        private CacheManager()
        {
        }

        /// <summary>
        /// Ritorna un oggetto singeleton <see cref="CacheManager"/> <seealso cref="gInstance"/> per la gestione della cache.
        /// </summary>
        /// <value>The Current.</value>
        private static CacheManager Current
        {
            get
            {
                // The instance is created on first access and is never replaced afterwards.
                if (gInstance == null)
                {
                    gInstance = new CacheManager();
                }

                return gInstance;
            }
        }

        /// <summary>
        /// Aggiunge alla cache un oggetto in base al type e la chiave.
        /// </summary>
        /// <param name="type">Tipo.</param>
        /// <param name="key">Chiave.</param>
        /// <param name="data">Dati.</param>
        public static void Add(Type type, string key, object data)
        {
            lock (mLock)
            {
                string mKey = CacheManager.CreateKey(type, key);
                // Adding an existing key replaces its value instead of throwing.
                if (Current.mStore.ContainsKey(mKey))
                {
                    Current.mStore[mKey] = data;
                }
                else
                {
                    Current.mStore.Add(mKey, data);
                }
            }
        }

        /// <summary>
        /// Ritorna la stringa unita di <paramref name="type"/> e <paramref name="key"/>.
        /// </summary>
        /// <param name="type">Tipo.</param>
        /// <param name="key">Chiave.</param>
        /// <returns>Nome completo del tipo concatenato alla chiave.</returns>
        private static string CreateKey(Type type, string key)
        {
            // Example: type Ns.Order with key "42" gives "Ns.Order_42".
            return type.FullName + "_" + key;
        }

        /// <summary>
        /// Controlla se la cache contiene il tipo e la chiave.
        /// </summary>
        /// <param name="type">Tipo.</param>
        /// <param name="key">Chiave.</param>
        /// <returns>Stato della richiesta.</returns>
        public static bool ContainsKey(Type type, string key)
        {
            return Current.mStore.ContainsKey(CreateKey(type, key));
        }

        /// <summary>
        /// Ritorna dalla cache il risultato in base al tipo e chiave.
        /// </summary>
        /// <param name="type">Il tipo.</param>
        /// <param name="key">La chiave.</param>
        /// <typeparam name="TResult">The 1st type parameter.</typeparam>
        /// <returns>TResult.</returns>
        public static TResult Get<TResult>(Type type, string key)
        {
            // A missing entry throws KeyNotFoundException, and an entry of a different type throws
            // InvalidCastException.
            return (TResult)Current.mStore[CreateKey(type, key)];
        }

        /// <summary>
        /// Ritorna dalla cache l'elemento in base al tipo e chiave.
        /// </summary>
        /// <param name="type">Tipo.</param>
        /// <param name="key">Chiave.</param>
        /// <returns>Elemento </returns>
        public object this[Type type, string key]
        {
            get
            {
                return Get<object>(type, key);
            }
        }

        /// <summary>
        /// Elimina dalla cache in base al tipo e chiave.
        /// </summary>
        /// <param name="type">Tipo.</param>
        /// <param name="key">Chiave.</param>
        public static void Remove(Type type, string key)
        {
            lock (mLock)
            {
                Current.mStore.Remove(CreateKey(type, key));
            }
        }

        /// <summary>
        /// Elimina dalla cache in base al tipo e condizione.
        /// </summary>
        /// <param name="type">Tipo.</param>
        /// <param name="condition">Condizione di filtro.</param>
        public static void Remove(Type type, Func<string, bool> condition)
        {
            if (Current.mStore.Keys.Count > 0)
            {
                // The condition sees each key with this type's "FullName_" prefix removed, e.g.
                // "Ns.Order_42" becomes "42".
                var removeKey = Current.mStore.Keys.Select(a => a.Replace(type.FullName + "_", "")).Where(condition);
                if (removeKey.Count() > 0)
                {
                    // The keys are copied to a list first, because removing from the dictionary
                    // while its key collection is being enumerated throws.
                    foreach (var item in removeKey.ToList())
                    {
                        Remove(type, item);
                    }
                }
            }
        }

        /// <summary>
        /// Svuota la cache.
        /// </summary>
        public static void Clear()
        {
            ClearCore();
        }

        /// <summary>
        /// Svuota la cache in base alla condizione specificata per applicazione.
        /// </summary>
        /// <param name="predicate"></param>
        private static void ClearCore(Func<string, bool> predicate = null)
        {
            lock (mLock)
            {
                IList<string> removeKeyList = null;
                if (predicate == null)
                {
                    // Keys are copied first so that removal does not change the collection being
                    // enumerated.
                    removeKeyList = Current.mStore.Select(a => a.Key).ToList();
                }
                else
                {
                    // The predicate receives only the second underscore-separated part:
                    // "Ns.Order_parametri_1" gives "parametri". Keys built by CreateKey always
                    // contain an underscore, so index 1 exists.
                    removeKeyList = Current.mStore.Where(a => predicate(a.Key.Split('_')[1])).Select(a => a.Key).ToList();
                }

                foreach (string key in removeKeyList)
                {
                    Current.mStore.Remove(key);
                }
            }
        }

        /// <summary>
        /// error: true turns any compiled call into a build error.
        /// </summary>
        [Obsolete("Non più utilizzato dalla versione 2.2, utilizzare attributo EDICachable", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void ClearEdiParametri()
        {
            ClearCore(a => a.ToLower().StartsWith("parametri"));
        }
    }
}
