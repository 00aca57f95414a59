/*
 * Gives each entity type a generic async client for read, add, remove and update calls against
 * routes under a subclass-supplied AppUrl, all sent through the static Server helpers. Overloads
 * taking the model's Expression post it to the server. Overloads taking a LINQ lambda call
 * GetAllAsync and filter the whole list in memory, and RemoveAsync with a lambda then passes its
 * matches to RemoveRangeAsync. Every method catches all exceptions and returns null or false
 * instead.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using com.galnotia.sw.model;
using com.galnotia.sw.model.core.data;
using System.Linq;
using System.Linq.Expressions;
using Expression = com.galnotia.sw.model.core.data.Expression;

namespace com.galnotia.sw.client.proxy.standard
{
	/// <summary>
	/// Contract for per-type data access in which reads report failure as null and writes as false
	/// rather than throwing.
	/// </summary>
	public interface IBaseProxy<T> where T : BaseClass, new()
	{
		Task<T> GetByIdAsync (Guid Id);
		Task<IList<T>> GetAllAsync ();
		Task<IList<T>> GetAsync (Expression Expression);
		Task<IList<T>> GetAsync (Expression<Func<T, bool>> Expression, int Page, int PageSize);
		Task<T> GetOneAsync (Expression Expression);
		Task<T> GetOneAsync (Expression<Func<T, bool>> Expression);
		Task<object> GetQueryAsync (Expression Expression);
		Task<object> GetQueryAsync (Expression<Func<T, bool>> Expression);

		Task<bool> AddAsync (T Entity);
		Task<bool> AddRangeAsync (IList<T> Entitys);

		Task<bool> RemoveAsync (Expression Expression);
		Task<bool> RemoveAsync (Expression<Func<T, bool>> Expression);
		Task<bool> RemoveByIdAsync (Guid Id);
		Task<bool> RemoveRangeAsync (IList<T> Entitys);
		Task<bool> RemoveAllAsync ();

		Task<bool> UpdateAsync (T Entity);
		Task<bool> UpdateRangeAsync (IList<T> Entitys);
	}

	/// <summary>
	/// Subclasses supply only AppUrl, and each member appends a fixed route to it; for example, an
	/// AppUrl of "/sw/x" makes GetByIdAsync request "/sw/x/get/id/{Id}".
	/// </summary>
	public abstract class BaseProxy<T> : IBaseProxy<T> where T : BaseClass, new()
	{
		public abstract string AppUrl { get; }

		public async Task<T> GetByIdAsync (Guid Id)
		{
			try
			{
				return await Server.DoHttpGetAsync<T> ($"{AppUrl}/get/id/{Id}");
			}
			catch (Exception) { return null; }
			finally { }
		}

		public async Task<IList<T>> GetAllAsync ()
		{
			try
			{
				return await Server.DoHttpGetAsync<List<T>> ($"{AppUrl}/get/all");
			}
			catch (Exception) { return null; }
			finally { }
		}

		public async Task<IList<T>> GetAsync (Expression Expression)
		{
			try
			{
				// The Expression here is the model type aliased above, posted as the request body
				// so the filtering happens on the server.
				return await Server.DoHttpPostGenericAsync<List<T>> ($"{AppUrl}/get/expression", Expression);
			}
			catch (Exception) { return null; }
			finally { }
		}

		// Page counts from 1
		public async Task<IList<T>> GetAsync (Expression<Func<T, bool>> Expression, int Page, int PageSize)
		{
			try
			{
				// Filters the full list locally. With Page 3 and PageSize 10 it skips 20 matches
				// and takes the next 10. Page 0 gives a negative Skip, which LINQ treats as zero.
				// A null list from GetAllAsync yields null through the ?. operator.
				return (await GetAllAsync ())?.Where (Expression.Compile ()).Skip ((Page - 1) * PageSize).Take (PageSize).ToList ();
			}
			catch (Exception) { return null; }
			finally { }
		}

		public async Task<T> GetOneAsync (Expression Expression)
		{
			try
			{
				return await Server.DoHttpPostGenericAsync<T> ($"{AppUrl}/get/one/expression", Expression);
			}
			catch (Exception) { return null; }
			finally { }
		}

		public async Task<T> GetOneAsync (Expression<Func<T, bool>> Expression)
		{
			try
			{
				// Downloads every entity and returns the first local match, or null when nothing
				// matches or the download failed.
				return (await GetAllAsync ())?.FirstOrDefault (Expression.Compile ());
			}
			catch (Exception) { return null; }
			finally { }
		}

		public async Task<object> GetQueryAsync (Expression Expression)
		{
			try
			{
				return await Server.DoHttpPostGenericAsync<object> ($"{AppUrl}/get/query/expression", Expression);
			}
			catch (Exception) { return null; }
			finally { }
		}

		public async Task<object> GetQueryAsync (Expression<Func<T, bool>> Expression)
		{
			try
			{
				// Returns the matching entities as a List<T> typed as object.
				return (await GetAllAsync ())?.Where (Expression.Compile ()).ToList ();
			}
			catch (Exception) { return null; }
			finally { }
		}

		public async Task<bool> AddAsync (T Entity)
		{
			try
			{
				return await Server.DoHttpPostBooleanAsync ($"{AppUrl}/add", Entity);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<bool> AddRangeAsync (IList<T> Entitys)
		{
			try
			{
				return await Server.DoHttpPostBooleanAsync ($"{AppUrl}/add/range", Entitys);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<bool> RemoveAsync (Expression Expression)
		{
			try
			{
				return await Server.DoHttpPostBooleanAsync ($"{AppUrl}/remove/expression", Expression);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<bool> RemoveAsync (Expression<Func<T, bool>> Expression)
		{
			try
			{
				// A null list short-circuits to false on the next line. An empty match list is
				// still sent to RemoveRangeAsync, so the result then depends on that call.
				var Entitys = (await GetAllAsync ())?.Where (Expression.Compile ()).ToList ();
				return Entitys != null && await RemoveRangeAsync (Entitys);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<bool> RemoveByIdAsync (Guid Id)
		{
			try
			{
				// The id travels in the URL, so no body is sent.
				return await Server.DoHttpPostBooleanAsync ($"{AppUrl}/remove/id/{Id}", null);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<bool> RemoveRangeAsync (IList<T> Entitys)
		{
			try
			{
				return await Server.DoHttpPostBooleanAsync ($"{AppUrl}/remove/range", Entitys);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<bool> RemoveAllAsync ()
		{
			try
			{
				return await Server.DoHttpPostBooleanAsync ($"{AppUrl}/remove/all", null);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<bool> UpdateAsync (T Entity)
		{
			try
			{
				return await Server.DoHttpPostBooleanAsync ($"{AppUrl}/update", Entity);
			}
			catch (Exception) { return false; }
			finally { }
		}

		public async Task<bool> UpdateRangeAsync (IList<T> Entitys)
		{
			try
			{
				return await Server.DoHttpPostBooleanAsync ($"{AppUrl}/update/range", Entitys);
			}
			catch (Exception) { return false; }
			finally { }
		}
	}
}
