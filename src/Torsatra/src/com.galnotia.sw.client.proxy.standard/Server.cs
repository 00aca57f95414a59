/*
 * Sends HTTP requests to a server described by a list of client connections kept in a shared
 * cache, and turns each reply into a bool or a JSON-deserialized object. Each request method first
 * makes sure the cache is loaded. It then walks the connection list in order and builds each URL
 * with ResolveUrlAsync, which puts the current session id into the path unless NoSessionId is set.
 * An exception on one connection moves on to the next, while a reply of any status ends the walk.
 * LoginAsync stores the session id that later URLs carry, and ConfigFileCreateDefaultAsync writes
 * a default settings file with two local connections.
 */
using com.galnotia.sw.model.client.system;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace com.galnotia.sw.client.proxy.standard
{
    public class Server
    {
        /// <summary>
        /// Looks the session up in the shared cache on every read, so LoginAsync writes into the
        /// same cached object that ResolveUrlAsync later reads. If CacheGlobal.Get returns null,
        /// this getter throws a NullReferenceException.
        /// </summary>
        public static Session Session
        {
            get
            {
                return system.CacheGlobal.Get().Session;
            }
        }

        /// <summary>
        /// Format "D" renders the session Guid as 32 hex digits in hyphen-separated groups, which
        /// is the form it takes in each request path.
        /// </summary>
        public static string MediaGuidFormat
        {
            get
            {
                return "D";
            }
        }
        /// <summary>
        /// Content type set on every JSON string body sent by the POST methods.
        /// </summary>
        public static string MediaTypeHeader
        {
            get
            {
                return "application/json";
            }
        }

        /// <summary>
        /// The order of this list is the order in which every request method tries the connections.
        /// </summary>
        public static List<ClientConnection> ClientConnections
        {
            get
            {
                return system.CacheGlobal.Get().ClientConnections;
            }
        }

        /// <summary>
        /// Asks the core session service for a session id, and Guid.Empty means the login was
        /// refused. Any exception, including one from reading Session, yields false; if the service
        /// call throws, the cached Id is not assigned.
        /// </summary>
        public static async Task<bool> LoginAsync(Credential Credential)
        {
            try
            {
                Session.Id = await new core.system.Session().LoginAsync(Credential);
                Session.IsAuthenticated = Session.Id != Guid.Empty;
                return Session.IsAuthenticated;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Builds a fresh cache object with an empty, unauthenticated session and two localhost
        /// connections, serializes it to JSON and writes it to a file in the current working
        /// directory, replacing any existing file. The in-memory cache is left untouched, and the
        /// body runs synchronously despite the async signature. Any I/O or serialization error
        /// gives false.
        /// </summary>
        public static async Task<bool> ConfigFileCreateDefaultAsync()
        {
            try
            {
                var CacheGlobal = new CacheGlobal();
                CacheGlobal.ClientConnections = new List<ClientConnection>();
                CacheGlobal.Session = new Session();
                CacheGlobal.Session.Id = Guid.Empty;
                CacheGlobal.Session.IsAuthenticated = false;
                CacheGlobal.Session.IsRegistered = false;
                // HTTPS on 443 is added first, so request methods try it before plain HTTP on 80;
                // both tokens start as Guid.Empty.
                CacheGlobal.ClientConnections.Add(new ClientConnection() { Index = 0, Hostname = "localhost", Hubname = "jasmin", Port = 443, Protocol = "https", Token = Guid.Empty });
                CacheGlobal.ClientConnections.Add(new ClientConnection() { Index = 1, Hostname = "localhost", Hubname = "jasmin", Port = 80, Protocol = "http", Token = Guid.Empty });
                var StringEntity = JsonConvert.SerializeObject(CacheGlobal);
                File.WriteAllText("com.galnotia.sw.client.proxy.standard.ajson", StringEntity);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {

            }
        }

        static async Task<String> ResolveUrlAsync(string MethodUrl, ClientConnection ClientConnection, bool NoSessionId = false)
        {
            try
            {
                // The Session read below depends on the cache being loaded, so the check runs
                // again here for every connection attempt.
                if (!await system.CacheGlobal.CheckAsync()) throw new Exception("Could not initialize CacheGlobal");
                if (String.IsNullOrWhiteSpace(MethodUrl) || ClientConnection == null) throw new Exception("Error at input parameter(s)");
                MethodUrl = MethodUrl.Trim();
                // Only one leading backslash and one trailing slash or backslash are removed, so
                // at most one character is stripped from each end.
                if (MethodUrl.StartsWith("\\")) MethodUrl = MethodUrl.Remove(0, 1);
                if (!MethodUrl.StartsWith("/")) MethodUrl = "/" + MethodUrl;
                if (MethodUrl.EndsWith("/") || MethodUrl.EndsWith("\\")) MethodUrl = MethodUrl.Remove(MethodUrl.Length - 1, 1);
                // With NoSessionId true the session segment is left out and the method path
                // follows the port directly. Otherwise the id sits between the port and the method
                // path.
                var Url = string.Format("{0}://{1}:{2}{3}{4}", ClientConnection.Protocol, ClientConnection.Hostname, ClientConnection.Port, NoSessionId ? "" : "/" + Session.Id.ToString(MediaGuidFormat), MethodUrl);
                // new Uri throws on a malformed result, for example an empty hostname, and the
                // catch turns that into an empty string.
                return new Uri(Url).AbsoluteUri;
            }
            catch (Exception)
            {
                return String.Empty;
            }
            finally
            {

            }
        }

        /// <summary>
        /// GETs the path from the first connection that answers and deserializes the JSON body as
        /// T. A non-200 reply returns default(T) at once, without trying the remaining connections.
        /// Only exceptions, such as a refused connection or an unparsable body, move on to the next
        /// one. If every connection throws, or the cache cannot be loaded, the result is
        /// default(T).
        /// </summary>
        public static async Task<T> DoHttpGetAsync<T>(string MethodUrl, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync()) throw new Exception("Could not initialize CacheGlobal");
                foreach (var ClientConnection in ClientConnections)
                {
                    try
                    {
                        // A new HttpClient is created and disposed for each attempt, so nothing
                        // carries over from one connection attempt to the next.
                        using (var HttpClient = new HttpClient())
                        {
                            var Result = await HttpClient.GetAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId));
                            if (Result.StatusCode != HttpStatusCode.OK) return default(T);
                            return JsonConvert.DeserializeObject<T>(await Result.Content.ReadAsStringAsync());
                        }
                    }
                    catch (Exception ex) { continue; }
                    finally { }
                }

                // Reached when no connection produced a reply; the outer catch turns this into the
                // default result.
                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception ex)
            {
                return default(T);
            }
            finally { }
        }
        /// <summary>
        /// Returns true only for status 200. Any other status, such as 201 or 204, returns false
        /// immediately without trying further connections.
        /// </summary>
        public static async Task<bool> DoHttpGetBooleanAsync(string MethodUrl, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync()) throw new Exception("Could not initialize CacheGlobal");
                foreach (var ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (var HttpClient = new HttpClient())
                        {
                            var Result = await HttpClient.GetAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId));
                            return Result.StatusCode == HttpStatusCode.OK;
                        }
                    }
                    catch (Exception ex) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception ex)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// POSTs Data as JSON and reports whether the reply was 200. A null Data sends the request
        /// with no body and no content type.
        /// </summary>
        public static async Task<bool> DoHttpPostBooleanAsync(string MethodUrl, object Data, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync()) throw new Exception("Could not initialize CacheGlobal");
                foreach (var ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (var HttpClient = new HttpClient())
                        {
                            if (Data == null)
                            {
                                var Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), null);
                                return Result.StatusCode == HttpStatusCode.OK;
                            }
                            else
                            {
                                // A serialization exception here counts as a failed attempt, and
                                // the loop moves on to the next connection.
                                var Stringify = JsonConvert.SerializeObject(Data);
                                using (var StringContent = new StringContent(Stringify))
                                {
                                    StringContent.Headers.ContentType = new MediaTypeHeaderValue(MediaTypeHeader);
                                    var Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), StringContent);
                                    return Result.StatusCode == HttpStatusCode.OK;
                                }
                            }
                        }
                    }
                    catch (Exception ex) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception ex)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// Works like DoHttpPostGenericAsync, but Data is taken as a ready-made body string and
        /// sent unchanged. The reply body is deserialized whatever its status code. A reply that is
        /// not valid JSON throws and moves on to the next connection, while a JSON error body
        /// becomes the result.
        /// </summary>
        public static async Task<T> DoHttpPostSimpleAsync<T>(string MethodUrl, string Data, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync()) throw new Exception("Could not initialize CacheGlobal");
                foreach (var ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (var HttpClient = new HttpClient())
                        {
                            // Only null selects the bodiless request; an empty string is sent as
                            // an empty body typed application/json.
                            if (Data == null)
                            {
                                var Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), null);
                                string ResultContent = await Result.Content.ReadAsStringAsync();
                                return JsonConvert.DeserializeObject<T>(ResultContent);
                            }
                            else
                            {
                                using (var StringContent = new StringContent(Data))
                                {
                                    StringContent.Headers.ContentType = new MediaTypeHeaderValue(MediaTypeHeader);
                                    var Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), StringContent);
                                    string ResultContent = await Result.Content.ReadAsStringAsync();
                                    return JsonConvert.DeserializeObject<T>(ResultContent);
                                }
                            }
                        }
                    }
                    catch (Exception ex) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception ex)
            {
                return default(T);
            }
            finally { }
        }

        /// <summary>
        /// Serializes Data to JSON, POSTs it and deserializes the reply body as T regardless of
        /// status code. A null Data sends no body.
        /// </summary>
        public static async Task<T> DoHttpPostGenericAsync<T>(string MethodUrl, object Data, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync()) throw new Exception("Could not initialize CacheGlobal");
                foreach (var ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (var HttpClient = new HttpClient())
                        {
                            if (Data == null)
                            {
                                var Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), null);
                                string ResultContent = await Result.Content.ReadAsStringAsync();
                                return JsonConvert.DeserializeObject<T>(ResultContent);
                            }
                            else
                            {
                                var StringEntity = JsonConvert.SerializeObject(Data);
                                using (var StringContent = new StringContent(StringEntity))
                                {
                                    StringContent.Headers.ContentType = new MediaTypeHeaderValue(MediaTypeHeader);
                                    var Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), StringContent);
                                    string ResultContent = await Result.Content.ReadAsStringAsync();
                                    return JsonConvert.DeserializeObject<T>(ResultContent);
                                }
                            }
                        }
                    }
                    catch (Exception ex) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception ex)
            {
                return default(T);
            }
            finally { }
        }

        /// <summary>
        /// Uploads one file as multipart/form-data and deserializes the reply as T regardless of
        /// status. The parts are a text part "FileName" holding the name and a binary part "File"
        /// carrying the bytes under that file name. When both Data and DataName are given, a JSON
        /// text part named DataName is added.
        /// </summary>
        public static async Task<T> DoHttpPostFileAsync<T>(string MethodUrl, byte[] DataFile, string DataFileName, object Data = null, string DataName = "", bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync()) throw new Exception("Could not initialize CacheGlobal");
                foreach (var ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (var HttpClient = new HttpClient())
                        {
                            // An empty file or a blank name returns default(T) before any request
                            // is sent. The check sits inside the loop but ends the method on the
                            // first pass, so no connection is tried.
                            if (DataFile == null || DataFile.Length == 0 || String.IsNullOrWhiteSpace(DataFileName)) return default(T);
                            using (var MultipartFormDataContent = new MultipartFormDataContent())
                            {
                                MultipartFormDataContent.Add(new StringContent(DataFileName), "FileName");
                                MultipartFormDataContent.Add(new ByteArrayContent(DataFile), "File", DataFileName);
                                // Data without a DataName, or a DataName without Data, is left out
                                // of the form.
                                if (Data != null && !String.IsNullOrWhiteSpace(DataName)) MultipartFormDataContent.Add(new StringContent(JsonConvert.SerializeObject(Data)), DataName);
                                var Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), MultipartFormDataContent);
                                string ResultContent = await Result.Content.ReadAsStringAsync();
                                return JsonConvert.DeserializeObject<T>(ResultContent);
                            }
                        }
                    }
                    catch (Exception ex) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception ex)
            {
                return default(T);
            }
            finally { }
        }

        /// <summary>
        /// Uses the same multipart layout as DoHttpPostFileAsync, but only reports whether the
        /// reply was status 200. An empty file or a blank name returns false without sending
        /// anything.
        /// </summary>
        public static async Task<bool> DoHttpPostFileBooleanAsync(string MethodUrl, byte[] DataFile, string DataFileName, object Data = null, string DataName = "", bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync()) throw new Exception("Could not initialize CacheGlobal");
                foreach (var ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (var HttpClient = new HttpClient())
                        {
                            if (DataFile == null || DataFile.Length == 0 || String.IsNullOrWhiteSpace(DataFileName)) return false;
                            using (var MultipartFormDataContent = new MultipartFormDataContent())
                            {
                                MultipartFormDataContent.Add(new StringContent(DataFileName), "FileName");
                                MultipartFormDataContent.Add(new ByteArrayContent(DataFile), "File", DataFileName);
                                if (Data != null && !String.IsNullOrWhiteSpace(DataName)) MultipartFormDataContent.Add(new StringContent(JsonConvert.SerializeObject(Data)), DataName);
                                var Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), MultipartFormDataContent);
                                return Result.StatusCode == HttpStatusCode.OK;
                            }
                        }
                    }
                    catch (Exception ex) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception ex)
            {
                return false;
            }
            finally { }
        }
    }
}
