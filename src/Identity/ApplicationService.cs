/*
 * Application operations over the EF context. Create and update first ask IsCodeAvailableAsync
 * whether another row holds the code and throw ArgumentException if so; the tests show this coming
 * back as a 400 carrying the message. Unknown ids get a NotFound Code in the response rather than
 * an exception. Paged and listed reads share Filter, which narrows by parent, and Page, which
 * sorts and slices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Responses;

namespace GALREVAN.Identity.Business
{
	public class ApplicationService : IApplicationService
	{
		private readonly ApplicationDbContext _context;

		public ApplicationService(ApplicationDbContext context)
		{
			_context = context;
		}

		public async Task<ResponseObject<ApplicationModel>> CreateAsync(ApplicationCreateModel model, RequestUser user)
		{
			await CheckCodeAsync(Guid.Empty, model.Code);
			var application = new ApplicationModel
			{
				Code = model.Code,
				Name = model.Name,
				ParentId = model.ParentId,
				CreatedByUserId = user.UserId
			};
			_context.Applications.Add(application);
			await _context.SaveChangesAsync();

			return new ResponseObject<ApplicationModel> { Data = application };
		}

		public async Task<ResponseUpdate> UpdateAsync(Guid id, ApplicationUpdateModel model, RequestUser user)
		{
			var application = await _context.Applications.FindAsync(id);
			if (application == null)
			{
				return new ResponseUpdate { Data = id, Code = HttpStatusCode.NotFound };
			}

			// The lookup runs before the code check, so an unknown id answers NotFound rather than
			// a code clash. The row's own id is excluded, so keeping its current code passes.
			await CheckCodeAsync(id, model.Code);
			application.Code = model.Code;
			application.Name = model.Name;
			application.ParentId = model.ParentId;
			application.LastModifiedByUserId = user.UserId;
			await _context.SaveChangesAsync();

			return new ResponseUpdate { Data = id };
		}

		public async Task<ResponseDelete> DeleteAsync(Guid id, RequestUser user)
		{
			var application = await _context.Applications.FindAsync(id);
			if (application == null)
			{
				return new ResponseDelete { Data = id, Code = HttpStatusCode.NotFound };
			}

			_context.Applications.Remove(application);
			await _context.SaveChangesAsync();

			return new ResponseDelete { Data = id };
		}

		public async Task<ResponseDeleteMulti> DeleteManyAsync(List<Guid> listId, RequestUser user)
		{
			var results = new List<ResponseDelete>();
			foreach (var id in listId)
			{
				// Deletes run one after another, in input order, and each saves on its own. An
				// unknown id adds a NotFound entry without stopping the rest.
				results.Add(await DeleteAsync(id, user));
			}

			return new ResponseDeleteMulti { Data = results };
		}

		public async Task<ResponseObject<ApplicationModel>> FindAsync(Guid id)
		{
			var application = await _context.Applications.FindAsync(id);

			return new ResponseObject<ApplicationModel> { Data = application, Code = application == null ? HttpStatusCode.NotFound : HttpStatusCode.OK };
		}

		public async Task<ResponsePagination<ApplicationModel>> GetPageAsync(ApplicationQueryModel query)
		{
			// TotalCount counts every filtered row before paging, while Content holds only the
			// requested slice. The two queries run in turn on the same context.
			return new ResponsePagination<ApplicationModel>
			{
				Data = new Pagination<ApplicationModel>
				{
					Page = query.CurrentPage,
					Size = query.PageSize,
					TotalCount = await Filter(query).CountAsync(),
					Content = await Page(query).ToListAsync()
				}
			};
		}

		public async Task<ResponseList<ApplicationModel>> ListAsync(ApplicationQueryModel query)
		{
			return new ResponseList<ApplicationModel> { Data = await Page(query).ToListAsync() };
		}

		public async Task<ResponseObject<bool>> IsCodeAvailableAsync(Guid id, string code)
		{
			// Data is true when no row other than the one with this id holds the code. An id not
			// in the table checks the code against every row.
			return new ResponseObject<bool> { Data = !await _context.Applications.AnyAsync(a => a.Code == code && a.Id != id) };
		}

		private async Task CheckCodeAsync(Guid id, string code)
		{
			if (!(await IsCodeAvailableAsync(id, code)).Data)
			{
				throw new ArgumentException($"Code {code} is already held");
			}
		}

		private IQueryable<ApplicationModel> Filter(ApplicationQueryModel query)
		{
			// A null ParentId in the query returns every application, not only those without a
			// parent.
			return _context.Applications.Where(a => query.ParentId == null || a.ParentId == query.ParentId);
		}

		// Sort is +Field ('+' comes as a space in a query) or -Field; empty sorts by Code
		private IQueryable<ApplicationModel> Page(ApplicationQueryModel query)
		{
			// For example, Sort "-Name" sorts by Name descending and " Name" sorts by Name
			// ascending. A null or blank Sort fails the StartsWith test and falls back to Code
			// ascending.
			var field = string.IsNullOrWhiteSpace(query.Sort) ? "Code" : query.Sort.TrimStart('+', '-', ' ');
			var sorted = query.Sort?.StartsWith("-") == true
				? Filter(query).OrderByDescending(a => EF.Property<object>(a, field))
				: Filter(query).OrderBy(a => EF.Property<object>(a, field));

			// CurrentPage counts from 1: page 2 with size 10 skips 10 rows and takes the next 10.
			return sorted.Skip((query.CurrentPage - 1) * query.PageSize).Take(query.PageSize);
		}
	}
}
