/*
 * Keeps the client's shared settings, the connection list and the session, in the core Cache.Keys
 * store and loads them on demand. Init fills the store either from connections passed in or from a
 * saved configuration entity. Get and Check read the store and rerun Init whenever it holds no
 * entry or an entry without connections. The Async variants only move the same work onto a
 * thread-pool thread through Task.Run.
 */
using com.galnotia.sw.client.proxy.standard.local;
using com.galnotia.sw.core.system.io;
using com.galnotia.sw.model.client.system;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.galnotia.sw.client.proxy.standard.system
{
    public class CacheGlobal
    {
        public static async Task<bool> InitAsync(List<ClientConnection> ClientConnections = null)
        {
            return await Task.Run(() => { return Init(ClientConnections); });
        }
        public static async Task<com.galnotia.sw.model.client.system.CacheGlobal> GetAsync()
        {
            return await Task.Run(() => { return Get(); });
        }

        public static async Task<bool> CheckAsync()
        {
            return await Task.Run(() => { return Check(); });
        }

        /// <summary>
        /// Connections passed in take precedence and come with a fresh session whose Id is
        /// Guid.Empty. Only when none are passed is the saved configuration read, and its stored
        /// session reused if present. On any failure a placeholder entry with null connections is
        /// added and false returned, so the next Get or Check finds no connections and calls Init
        /// again.
        /// </summary>
        public static bool Init(List<ClientConnection> ClientConnections = null)
        {
            try
            {
                var Session = new Session() { Id = Guid.Empty };
                if (ClientConnections == null || ClientConnections.Count < 1)
                {
                    // The saved configuration must hold at least one connection, otherwise loading
                    // counts as failed.
                    var CacheGlobal = Entity.Read<com.galnotia.sw.model.client.system.CacheGlobal>("com.galnotia.sw.client.proxy.standard", string.Empty, string.Empty);
                    if (CacheGlobal == null || CacheGlobal.ClientConnections == null || CacheGlobal.ClientConnections.Count < 1)
                        throw new Exception("The CacheGlobal config could not be loaded");
                    ClientConnections = CacheGlobal.ClientConnections;
                    Session = CacheGlobal.Session == null ? Session : CacheGlobal.Session;
                }

                com.galnotia.sw.core.system.Cache.Keys.Add(new com.galnotia.sw.model.client.system.CacheGlobal()
                {
                    ClientConnections = ClientConnections,
                    Session = Session
                });

                return true;
            }
            catch (Exception ex)
            {
                com.galnotia.sw.core.system.Cache.Keys.Add(new com.galnotia.sw.model.client.system.CacheGlobal()
                {
                    ClientConnections = null,
                    Session = new Session() { Id = Guid.Empty }
                });
                return false;
            }
            finally { }
        }

        public static com.galnotia.sw.model.client.system.CacheGlobal Get()
        {
            try
            {
                var CacheGlobal = com.galnotia.sw.core.system.Cache.Keys.Get<com.galnotia.sw.model.client.system.CacheGlobal>();
                if (CacheGlobal == null || CacheGlobal.ClientConnections == null || CacheGlobal.ClientConnections.Count < 1)
                {
                    // Init is called without connections here, so it reads the saved
                    // configuration. The entry is then read back from the store rather than taken
                    // from Init.
                    if (!Init()) throw new Exception("The CacheGlobal could not be loaded");
                    CacheGlobal = com.galnotia.sw.core.system.Cache.Keys.Get<com.galnotia.sw.model.client.system.CacheGlobal>();
                }
                return CacheGlobal;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally { }
        }

        /// <summary>
        /// Unlike Get, Check does not return the entry. True means an entry with connections was
        /// already present or Init succeeded.
        /// </summary>
        public static bool Check()
        {
            try
            {
                var CacheGlobal = com.galnotia.sw.core.system.Cache.Keys.Get<com.galnotia.sw.model.client.system.CacheGlobal>();
                if (CacheGlobal == null || CacheGlobal.ClientConnections == null || CacheGlobal.ClientConnections.Count < 1)
                    if (!Init()) throw new Exception("The CacheGlobal could not be loaded");
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally { }
        }
    }
}
