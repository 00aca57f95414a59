/*
 * Wraps the session endpoints under AppUrl as async calls through the static Server helpers. These
 * calls ping a token, log in, log out, change the password, and register or list mandates.
 * LoginAsync posts the serialized credential and returns the Guid the server sends back. The later
 * calls build their URLs from Server.Session.Id, and if that access throws, the exception is
 * caught like any other. Each method swallows every exception and reports failure as false,
 * Guid.Empty or null, so callers cannot tell a transport error from a refusal.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using com.galnotia.sw.model;
using com.galnotia.sw.model.client.system;
using com.galnotia.sw.client.proxy.standard;

namespace com.galnotia.sw.client.proxy.standard.core.system
{
	public class Session
	{
		public string AppUrl { get => "/sw/core/system/session"; }

		public Session () { }

		public async Task<bool> PingAsync (Guid Token)
		{
			try
			{
				return await Server.DoHttpGetBooleanAsync($"{AppUrl}/ping/{Token.ToString (Server.MediaGuidFormat)}", true);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<Guid> LoginAsync (Credential Credential)
		{
			try
			{
				return await Server.DoHttpPostSimpleAsync<Guid> ($"{AppUrl}/login", JsonConvert.SerializeObject (Credential), true);
			}
			catch (Exception) { return Guid.Empty; }
			finally { }
		}

		public async Task<bool> LogoutAsync ()
		{
			try
			{
				return await Server.DoHttpPostBooleanAsync ($"{AppUrl}/logout/{Server.Session.Id.ToString (Server.MediaGuidFormat)}", null, true);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<bool> ChangePasswordAsync (string PasswordCurrent, string PasswordNew)
		{
			try
			{
				// Both passwords go through Uri.EscapeDataString, so a slash or other reserved
				// character stays inside its own path segment instead of splitting the route.
				return await Server.DoHttpGetBooleanAsync ($"{AppUrl}/changepassword/{Server.Session.Id.ToString (Server.MediaGuidFormat)}/{Uri.EscapeDataString (PasswordCurrent)}/{Uri.EscapeDataString (PasswordNew)}", true);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<bool> RegisterMandateAsync (Guid MandateId)
		{
			try
			{
				return await Server.DoHttpGetBooleanAsync ($"{AppUrl}/register/mandate/{Server.Session.Id.ToString (Server.MediaGuidFormat)}/{MandateId}", true);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<List<Mandate>> GetMandateAsync ()
		{
			try
			{
				return await Server.DoHttpPostSimpleAsync<List<Mandate>>($"{AppUrl}/get/mandate/{Server.Session.Id.ToString (Server.MediaGuidFormat)}", null, true);
			}
			catch (Exception) { return null; }
			finally { }
		}
	}
}
