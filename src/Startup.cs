/*
 * Registers controllers with API versioning, JWT bearer authentication against a symmetric key
 * read from configuration, and a SQLite-backed ApplicationDbContext for the scoped application
 * service. Configure creates the database schema if missing before requests are routed.
 */
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.IdentityModel.Tokens;
using GALREVAN.Identity.Business;

namespace GALREVAN.UserMng.Application.Apis
{
	public class Startup
	{
		public Startup(IConfiguration configuration)
		{
			Configuration = configuration;
		}

		public IConfiguration Configuration { get; }

		public void ConfigureServices(IServiceCollection services)
		{
			services.AddControllers();
			services.AddApiVersioning();
			services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options =>
			{
				// Keeps claim types as they are named in the token instead of remapping them to
				// the framework's longer claim type names.
				options.MapInboundClaims = false;
				options.TokenValidationParameters = new TokenValidationParameters
				{
					IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(Configuration["Jwt:Key"])),
					ValidateIssuer = false,
					ValidateAudience = false
				};
			});
			services.AddDbContext<ApplicationDbContext>(options => options.UseSqlite(Configuration.GetConnectionString("Applications")));
			services.AddScoped<IApplicationService, ApplicationService>();
		}

		public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ApplicationDbContext context)
		{
			context.Database.EnsureCreated();

			if (env.IsDevelopment())
			{
				app.UseDeveloperExceptionPage();
			}

			app.UseRouting();

			// Authentication runs after routing and before authorization, so each Authorize
			// endpoint checks the user read from the bearer token.
			app.UseAuthentication();
			app.UseAuthorization();

			app.UseEndpoints(endpoints =>
			{
				endpoints.MapControllers();
			});
		}
	}
}
