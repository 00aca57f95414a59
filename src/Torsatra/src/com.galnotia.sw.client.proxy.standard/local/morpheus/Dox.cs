/*
 * Calls the server's dox endpoints for uploading and replacing files, fetching grids, originals
 * and PDF previews, full-text search, index updates and e-mailing. Each method appends a route to
 * AppUrl and passes it to a Server helper. That helper adds protocol, host, port and session id
 * and tries the cached connections in order. Failures come back as null or false rather than as
 * exceptions.
 */
using com.galnotia.sw.model.local.morpheus;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Dox = com.galnotia.sw.model.local.morpheus.Dox;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class Dox : BaseProxy<com.galnotia.sw.model.local.morpheus.Dox>
    {
        public Dox(string ConnectionString) { }

        public override string AppUrl
        {
            get
            {
                return "/sw/local/morpheus/dox";
            }
        }

        /// <summary>
        /// Without DoxInput, only the FileName and File parts are sent. With it, DoxInput is
        /// serialized to JSON as an extra form part named "DoxInput". An empty file or a blank name
        /// returns null without contacting the server.
        /// </summary>
        public async Task<com.galnotia.sw.model.local.morpheus.Dox> UploadFileAsync(byte[] Data, string DataFileName, DoxInput DoxInput = null)
        {
            try
            {
                var Url = string.Format("{0}/upload/file", AppUrl);
                if (DoxInput == null) return await Server.DoHttpPostFileAsync<com.galnotia.sw.model.local.morpheus.Dox>(Url, Data, DataFileName);
                else return await Server.DoHttpPostFileAsync<com.galnotia.sw.model.local.morpheus.Dox>(Url, Data, DataFileName, DoxInput, "DoxInput");
            }
            catch (Exception ex)
            {
                return null;
            }
            finally { }
        }

        public async Task<bool> UpdateFileAsync(byte[] Data, string DataFileName, Guid DoxId)
        {
            try
            {
                // The id goes into the path in Guid's default hyphenated form. The result is true
                // only on a 200 reply, and only the file parts are sent.
                var Url = string.Format("{0}/update/file/{1}", AppUrl, DoxId);
                return await Server.DoHttpPostFileBooleanAsync(Url, Data, DataFileName);

            }
            catch (Exception ex)
            {
                return false;
            }
            finally { }
        }

        public async Task<DoxViewGrid> GetGridByDirectoryIdAsync(Guid DirectoryId)
        {
            try
            {
                // DoHttpGetAsync returns null for any non-200 reply as well as for failures, so
                // null does not tell a missing grid apart from an unreachable server.
                var Url = string.Format("{0}/get/grid/{1}", AppUrl, DirectoryId);
                return await Server.DoHttpGetAsync<com.galnotia.sw.model.local.morpheus.DoxViewGrid>(Url);
            }
            catch (Exception ex)
            {
                return null;
            }
            finally { }
        }

        public async Task<DoxFile> GetFileOriginalByDoxIdAsync(Guid DoxId)
        {
            try
            {
                var Url = string.Format("{0}/get/file/original/{1}", AppUrl, DoxId);
                return await Server.DoHttpGetAsync<com.galnotia.sw.model.local.morpheus.DoxFile>(Url);
            }
            catch (Exception ex)
            {
                return null;
            }
            finally { }
        }

        public async Task<DoxFile> GetFilePreviewPdfByDoxIdAsync(Guid DoxId)
        {
            try
            {
                var Url = string.Format("{0}/get/file/preview/pdf/{1}", AppUrl, DoxId);
                return await Server.DoHttpGetAsync<com.galnotia.sw.model.local.morpheus.DoxFile>(Url);
            }
            catch (Exception ex)
            {
                return null;
            }
            finally { }
        }

        public async Task<DoxFile> GetFilePreview64PdfByDoxIdAsync(Guid DoxId)
        {
            try
            {
                var Url = string.Format("{0}/get/file/preview64/pdf/{1}", AppUrl, DoxId);
                return await Server.DoHttpGetAsync<com.galnotia.sw.model.local.morpheus.DoxFile>(Url);
            }
            catch (Exception ex)
            {
                return null;
            }
            finally { }
        }

        public async Task<List<com.galnotia.sw.model.local.morpheus.Dox>> SearchFilesFullTextAsync(List<string> FullTexts)
        {
            try
            {
                // The search terms go out as a JSON array, for example ["alpha","beta"]. The reply
                // is deserialized whatever its status, so a body that is not a JSON array throws
                // inside Server, and the call ends in null once no connection gives a readable
                // reply.
                var Url = string.Format("{0}/search/files/fulltexts", AppUrl);
                return await Server.DoHttpPostGenericAsync<List<com.galnotia.sw.model.local.morpheus.Dox>>(Url, FullTexts);
            }
            catch (Exception ex)
            {
                return null;
            }
            finally { }
        }

        public async Task<List<com.galnotia.sw.model.local.morpheus.Dox>> SearchFilesGridFullTextAsync(List<string> FullTexts)
        {
            try
            {
                // Sends the same body as SearchFilesFullTextAsync and only the route differs; the
                // reply is still read as a list of Dox.
                var Url = string.Format("{0}/search/files/grid/fulltexts", AppUrl);
                return await Server.DoHttpPostGenericAsync<List<com.galnotia.sw.model.local.morpheus.Dox>>(Url, FullTexts);
            }
            catch (Exception ex)
            {
                return null;
            }
            finally { }
        }

        public async Task<bool> UpdateRangeIndexsAsync(DoxsIndexs DoxsIndexs)
        {
            try
            {
                // True only if the server replies 200; a null DoxsIndexs posts no body.
                var Url = string.Format("{0}/update/range/indexs", AppUrl);
                return await Server.DoHttpPostBooleanAsync(Url, DoxsIndexs);
            }
            catch (Exception ex)
            {
                return false;
            }
            finally { }
        }

        public async Task<bool> EmailFilesAsync(DoxEmail DoxEmail)
        {
            try
            {
                // True only on a 200 reply; the DoxEmail object is sent as a JSON body.
                var Url = string.Format("{0}/email/files", AppUrl);
                return await Server.DoHttpPostBooleanAsync(Url, DoxEmail);
            }
            catch (Exception ex)
            {
                return false;
            }
            finally { }
        }
    }
}
