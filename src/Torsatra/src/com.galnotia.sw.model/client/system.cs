/*
 * Plain client data classes: a Credential carries a login, a Session keeps an Id and two status
 * flags, and CacheGlobal groups one Session with a list of ClientConnection entries giving host,
 * hub, port, protocol and a Guid token.
 */
using System;
using System.Collections.Generic;

namespace com.galnotia.sw.model.client.system
{
    public class Session
    {
        public Guid Id { get; set; }
        public bool IsAuthenticated { get; set; }
        public bool IsRegistered { get; set; }
    }

    public class ClientConnection
    {
        public int Index { get; set; }
        public string Hostname { get; set; }
        public string Hubname { get; set; }
        public int Port { get; set; }
        public string Protocol { get; set; }
        public Guid Token { get; set; }
    }

    public class CacheGlobal
    {
        public List<ClientConnection> ClientConnections { get; set; }
        public Session Session { get; set; }
    }

    public class Credential
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
