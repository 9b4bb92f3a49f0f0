/*
 * Plain data carriers: the caller's ids taken from the token, and the paging and sort fields a
 * list query carries.
 */
using System;

namespace GALREVAN.Framework.Common
{
	public class RequestUser
	{
		public Guid UserId { get; set; }

		public Guid ApplicationId { get; set; }
	}

	public class PaginationRequest
	{
		public int CurrentPage { get; set; }

		public int PageSize { get; set; }

		public string Sort { get; set; }
	}
}
