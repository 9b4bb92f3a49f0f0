/*
 * Entity Framework Core context that exposes the stored applications as one set.
 */
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Identity.Business
{
	public class ApplicationDbContext : DbContext
	{
		public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
		{
		}

		public DbSet<ApplicationModel> Applications { get; set; }
	}
}
