/*
 * Shapes for applications: a create input with required Code and Name, an update input of the same
 * shape, the stored entity with creator and last-modifier ids, and a paged query that can narrow
 * results to one parent.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GALREVAN.Framework.Common;

namespace GALREVAN.Identity.Business
{
	public class ApplicationCreateModel
	{
		[Required]
		public string Code { get; set; }

		[Required]
		public string Name { get; set; }

		public Guid? ParentId { get; set; }
	}

	public class ApplicationUpdateModel : ApplicationCreateModel
	{
	}

	public class ApplicationModel
	{
		public Guid Id { get; set; }

		public string Code { get; set; }

		public string Name { get; set; }

		public Guid? ParentId { get; set; }

		public Guid CreatedByUserId { get; set; }

		public Guid? LastModifiedByUserId { get; set; }
	}

	public class ApplicationQueryModel : PaginationRequest
	{
		public Guid? ParentId { get; set; }
	}
}
