using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using com.galnotia.sw.model;
using com.galnotia.sw.model.core.data;
using System.Linq.Expressions;
using Expression = com.galnotia.sw.model.core.data.Expression;

namespace com.galnotia.sw.client.proxy.standard
{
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
}
