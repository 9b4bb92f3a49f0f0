/*
 * Contract for the application operations a controller calls. Writes take the calling RequestUser,
 * reads take an id or a paged query, and every method returns a Response subtype whose Code
 * carries the HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Responses;

namespace GALREVAN.Identity.Business
{
	public interface IApplicationService
	{
		Task<ResponseObject<ApplicationModel>> CreateAsync(ApplicationCreateModel model, RequestUser user);

		Task<ResponseUpdate> UpdateAsync(Guid id, ApplicationUpdateModel model, RequestUser user);

		Task<ResponseDelete> DeleteAsync(Guid id, RequestUser user);

		Task<ResponseDeleteMulti> DeleteManyAsync(List<Guid> listId, RequestUser user);

		Task<ResponseObject<ApplicationModel>> FindAsync(Guid id);

		Task<ResponsePagination<ApplicationModel>> GetPageAsync(ApplicationQueryModel query);

		Task<ResponseList<ApplicationModel>> ListAsync(ApplicationQueryModel query);

		Task<ResponseObject<bool>> IsCodeAvailableAsync(Guid id, string code);
	}
}
