/*
 * Wraps controller actions: ExecuteFunction builds a RequestUser from the token's sub and
 * application_id claims, reads an optional X-ApplicationId header, runs the job and replies with
 * the job response's Code as the HTTP status. Any exception from the job is logged and answered as
 * 400, with the exception message as Message.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Responses;

namespace GALREVAN.Framework.ApiUtils.Controllers
{
	public abstract class ApiControllerBase : ControllerBase
	{
		private readonly ILogger _logger;

		protected ApiControllerBase(ILogger logger)
		{
			_logger = logger;
		}

		/// <summary>
		/// Runs a job and answers with the status that its response holds
		/// </summary>
		protected async Task<IActionResult> ExecuteFunction<T>(Func<RequestUser, Guid?, Task<T>> function) where T : Response
		{
			try
			{
				var user = new RequestUser { UserId = ReadClaim("sub"), ApplicationId = ReadClaim("application_id") };
				Guid? applicationId = Guid.TryParse(Request.Headers["X-ApplicationId"], out var id) ? id : null;
				var result = await function(user, applicationId);

				return StatusCode((int)result.Code, result);
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Request failed");

				return BadRequest(new Response { Code = HttpStatusCode.BadRequest, Message = ex.Message });
			}
		}

		private Guid ReadClaim(string type)
		{
			// A missing claim, or one that is not a Guid, becomes Guid.Empty instead of failing
			// the request.
			return Guid.TryParse(User.FindFirst(type)?.Value, out var value) ? value : Guid.Empty;
		}
	}
}
