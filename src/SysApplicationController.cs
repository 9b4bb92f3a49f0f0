using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Identity.Business;

namespace GALREVAN.UserMng.Application.Apis
{
	/// <summary>
	/// Routes resolve as v1.0/applications; only version 1.0 is declared on this controller.
	/// </summary>
	[ApiController]
	[ApiVersion("1.0")]
	[Route("v{api-version:apiVersion}/applications")]
	public class SysApplicationController : ApiControllerBase
	{
		private readonly IApplicationService _applicationService;

		public SysApplicationController(IApplicationService applicationService,
										ILogger<SysApplicationController> logger) : base(logger)
		{
			_applicationService = applicationService;
		}

		/// <summary>
		/// Create a sys application
		/// </summary>
		/// <param name="model">Sys application information</param>
		/// <returns>Sys application model</returns>
		[Authorize]
		[HttpPost]
		[ProducesResponseType(typeof(ResponseObject<ApplicationModel>), StatusCodes.Status200OK)]
		public async Task<IActionResult> CreateAsync([FromBody] ApplicationCreateModel model)
		{
			// ExecuteFunction passes the caller and an application id into the lambda; creation
			// uses only the caller.
			return await ExecuteFunction(async (user, applicationId) =>
			{
				return await _applicationService.CreateAsync(model, user);
			});
		}

		/// <summary>
		/// Update an sys application
		/// </summary>
		/// <param name="id">Sys application Id</param>
		/// <param name="model">Sys application information</param>
		/// <returns>Sys application model</returns>
		[Authorize]
		[HttpPut("{id}")]
		[ProducesResponseType(typeof(ResponseUpdate), StatusCodes.Status200OK)]
		public async Task<IActionResult> UpdateAsync(Guid id, [FromBody] ApplicationUpdateModel model)
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				return await _applicationService.UpdateAsync(id, model, user);
			});
		}

		/// <summary>
		/// Delete an sys application
		/// </summary>
		/// <param name="id">Sys application Id</param>
		/// <returns>Sys application model</returns>
		[Authorize]
		[HttpDelete]
		[ProducesResponseType(typeof(ResponseDelete), StatusCodes.Status200OK)]
		public async Task<IActionResult> DeleteAsync(Guid id)
		{
			// The route has no {id} segment, so id binds from the query string, e.g. DELETE
			// v1.0/applications?id=....
			return await ExecuteFunction(async (user, applicationId) =>
			{
				return await _applicationService.DeleteAsync(id, user);
			});
		}

		/// <summary>
		/// Delete sys applications
		/// </summary>
		/// <param name="listId">Sys application Ids</param>
		/// <returns>List of deleted sys application models</returns>
		[Authorize]
		[HttpPost("delete-many")]
		[ProducesResponseType(typeof(ResponseDeleteMulti), StatusCodes.Status200OK)]
		public async Task<IActionResult> DeleteRangeAsync([FromQuery] List<Guid> listId)
		{
			// listId binds from repeated query keys, e.g. ?listId=a&listId=b, not from the request
			// body.
			return await ExecuteFunction(async (user, applicationId) =>
			{
				return await _applicationService.DeleteManyAsync(listId, user);
			});
		}

		/// <summary>
		/// Get a sys application by Id
		/// </summary>
		/// <param name="id">Sys application Id</param>
		/// <returns>Sys application model</returns>
		[Authorize]
		[HttpGet("{id}")]
		[ProducesResponseType(typeof(ResponseObject<ApplicationModel>), StatusCodes.Status200OK)]
		public async Task<IActionResult> GetByIdAsync(Guid id)
		{
			// Literal segments take precedence over {id}, so GET v1.0/applications/filter reaches
			// GetFilterAsync, not this action.
			return await ExecuteFunction(async (user, applicationId) =>
			{
				// The caller is not passed on; the lookup depends on the id alone.
				return await _applicationService.FindAsync(id);
			});
		}

		/// <summary>
		/// Get an sys application children
		/// </summary>
		/// <param name="id">Sys application Id</param>
		/// <param name="page">Page number</param>
		/// <param name="size">Page size</param>
		/// <param name="filter">Filter settings</param>
		/// <param name="sort">Sorting settings</param>
		/// <returns>Page of sys application models</returns>
		[Authorize]
		[HttpGet("{id}/children")]
		[ProducesResponseType(typeof(ResponsePagination<ApplicationModel>), StatusCodes.Status200OK)]
		public async Task<IActionResult> GetAppChildrenAsync(Guid id,
														 [FromQuery] int page = 1,
														 [FromQuery] int size = 20,
														 [FromQuery] string filter = "{}",
														 [FromQuery] string sort = "")
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				// Malformed JSON in filter throws here, before any paging is applied.
				var query = JsonConvert.DeserializeObject<ApplicationQueryModel>(filter);
				// Sort, page size and page number from the query string replace any values carried
				// in the filter JSON.
				query.Sort = sort;
				query.PageSize = size;
				query.CurrentPage = page;
				// The route id replaces any ParentId in the filter, so only children of that
				// application are returned.
				query.ParentId = id;

				return await _applicationService.GetPageAsync(query);
			});
		}

		/// <summary>
		/// Get an sys application by Filter
		/// </summary>
		/// <param name="page">Page number</param>
		/// <param name="size">Page size</param>
		/// <param name="sort">Sorting settings</param>
		/// <param name="filter">Filter settings</param>
		/// <returns>Page of sys application models</returns>
		[Obsolete("Use api without filter instead.")]
		[Authorize]
		[HttpGet]
		[Route("filter")]
		[ProducesResponseType(typeof(ResponsePagination<ApplicationModel>), StatusCodes.Status200OK)]
		public async Task<IActionResult> GetFilterAsync([FromQuery] int page = 1,
														[FromQuery] int size = 20,
														[FromQuery] string filter = "{}",
														[FromQuery] string sort = "")
		{
			return await ExecuteFunction(async (user, applicationId) =>
			{
				var query = JsonConvert.DeserializeObject<ApplicationQueryModel>(filter);
				query.Sort = sort;
				query.PageSize = size;
				query.CurrentPage = page;

				// Returns a page, while GetAllAsync hands an identically built query to ListAsync.
				return await _applicationService.GetPageAsync(query);
			});
		}

		/// <summary>
		/// Get sys applications
		/// </summary>
		/// <param name="page">Paging setting - the current page number</param>
		/// <param name="size">Paging setting - the number of items per page</param>
		/// <param name="sort">Sorting setting</param>
		/// <param name="filter">Filter</param>
		/// <returns>List of sys applications</returns>
		[Authorize]
		[HttpGet]
		[ProducesResponseType(typeof(ResponseList<ApplicationModel>), StatusCodes.Status200OK)]
		public async Task<IActionResult> GetAllAsync([FromQuery] int page = 1,
													 [FromQuery] int size = 20,
													 [FromQuery] string sort = "",
													 [FromQuery] string filter = "{}")
		{
			return await ExecuteFunction(async (user, appId) =>
			{
				// Parameter order differs from GetFilterAsync, but query binding is by name, so
				// the same URLs work for both.
				var query = JsonConvert.DeserializeObject<ApplicationQueryModel>(filter);
				query.Sort = sort;
				query.PageSize = size;
				query.CurrentPage = page;

				return await _applicationService.ListAsync(query);
			});
		}

		/// <summary>
		/// Verify code by sys application.
		/// </summary>
		/// <param name="code">code sys application.</param>
		/// <returns>Whether the code is available</returns>
		[Authorize]
		[HttpGet("{code}/verify-code")]
		[ProducesResponseType(typeof(ResponseList<ApplicationModel>), StatusCodes.Status200OK)]
		public async Task<IActionResult> VerifyAppByCodeAsync(string code)
		{
			return await ExecuteFunction(async (user, appId) =>
			{
				// Falls back to the caller's own ApplicationId when ExecuteFunction supplies no
				// application id.
				return await _applicationService.IsCodeAvailableAsync(appId ?? user.ApplicationId, code);
			});
		}

		/// <summary>
		/// Verify code by sys application.
		/// </summary>
		/// <param name="id">Sys application Id</param>
		/// <param name="code">code sys application.</param>
		/// <returns>Whether the code is available</returns>
		[Authorize]
		[HttpGet("{id}/verify/{code}")]
		[ProducesResponseType(typeof(ResponseList<ApplicationModel>), StatusCodes.Status200OK)]
		public async Task<IActionResult> VerifyAppByCodeAndIdAsync(Guid id, string code)
		{
			return await ExecuteFunction(async (user, appId) =>
			{
				// Availability is checked within the route id, regardless of the caller's
				// application.
				return await _applicationService.IsCodeAvailableAsync(id, code);
			});
		}
	}
}
