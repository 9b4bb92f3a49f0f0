/*
 * Builds a default host whose web layer is configured by Startup, then runs it and blocks until
 * the host shuts down.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GALREVAN.UserMng.Application.Apis
{
	public class Program
	{
		public static void Main(string[] args)
		{
			CreateHostBuilder(args).Build().Run();
		}

		public static IHostBuilder CreateHostBuilder(string[] args) =>
			Host.CreateDefaultBuilder(args)
				.ConfigureWebHostDefaults(webBuilder =>
				{
					// Startup supplies the service registrations and request pipeline.
					webBuilder.UseStartup<Startup>();
				});
	}
}
