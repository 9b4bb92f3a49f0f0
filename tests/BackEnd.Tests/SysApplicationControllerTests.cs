/*
 * Integration tests that drive the applications API over HTTP through a test host built from
 * Startup and shared by the class. One client carries a bearer token with a random sub and
 * application_id, and another sends no token. Helpers send JSON to /v1/applications paths and
 * create applications with random codes, so tests don't clash on the shared data. Assertions
 * compare raw JSON text, so they depend on camelCase names and the order of properties in the
 * output.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using GALREVAN.UserMng.Application.Apis;
using Xunit;

namespace BackEnd.Tests
{
	public class SysApplicationControllerTests : IClassFixture<WebApplicationFactory<Startup>>
	{
		private readonly string _userId = Guid.NewGuid().ToString();
		private readonly HttpClient _client;
		private readonly HttpClient _anonymous;

		public SysApplicationControllerTests(WebApplicationFactory<Startup> factory)
		{
			_client = factory.CreateClient();
			_anonymous = factory.CreateClient();
			// The token is HMAC-SHA256 signed over the UTF-8 bytes of the host's configured
			// Jwt:Key. Its sub becomes the UserId that create and update record.
			var key = Encoding.UTF8.GetBytes(factory.Services.GetRequiredService<IConfiguration>()["Jwt:Key"]);
			var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
			{
				Claims = new Dictionary<string, object> { ["sub"] = _userId, ["application_id"] = Guid.NewGuid().ToString() },
				SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha256)
			});
			_client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
		}

		private async Task<(HttpStatusCode Status, string Body)> SendAsync(string method, string path, object body = null, HttpClient client = null)
		{
			// path is appended as given, so callers pass "", "/id" or a query string starting with
			// "?". A null body sends no content.
			var request = new HttpRequestMessage(new HttpMethod(method), "/v1/applications" + path) { Content = body == null ? null : JsonContent.Create(body) };
			var response = await (client ?? _client).SendAsync(request);

			return (response.StatusCode, await response.Content.ReadAsStringAsync());
		}

		private async Task<string> CreateAsync(string code, string parentId = null)
		{
			var (status, body) = await SendAsync("POST", "", new { code, name = "Name", parentId });
			Assert.Equal(HttpStatusCode.OK, status);

			// Returns the new id, read from data.id of the create response.
			return JsonDocument.Parse(body).RootElement.GetProperty("data").GetProperty("id").GetString();
		}

		/// <summary>
		/// A dashless Guid gives a code that no other test holds.
		/// </summary>
		private static string Code() => Guid.NewGuid().ToString("N");

		[Fact]
		public async Task CreateStampsTheCallerAndRejectsAHeldOrEmptyCodeOrNoToken()
		{
			var code = Code();
			// Creating and then reading back shows CreatedByUserId taken from the token's sub.
			Assert.Contains($"\"createdByUserId\":\"{_userId}\"", (await SendAsync("GET", "/" + await CreateAsync(code))).Body);

			// A held code makes the service throw, and the reply is the base's 400 Response with
			// the exception message.
			Assert.Equal((HttpStatusCode.BadRequest, $"{{\"code\":400,\"message\":\"Code {code} is already held\"}}"), await SendAsync("POST", "", new { code, name = "Other" }));
			Assert.Equal(HttpStatusCode.BadRequest, (await SendAsync("POST", "", new { code = "", name = "Other" })).Status);
			// The client with no token checks that create needs authentication.
			Assert.Equal(HttpStatusCode.Unauthorized, (await SendAsync("POST", "", new { code = Code(), name = "Other" }, _anonymous)).Status);
		}

		[Fact]
		public async Task UpdateStampsTheCallerAndRejectsACodeHeldByAnotherOrAnUnknownId()
		{
			var id = await CreateAsync(Code());
			var other = Code();
			await CreateAsync(other);

			// Using the id text as the new code gives a value no other row holds.
			Assert.Equal(HttpStatusCode.OK, (await SendAsync("PUT", "/" + id, new { code = id, name = "Renamed" })).Status);
			Assert.Matches($"\"code\":\"{id}\",\"name\":\"Renamed\".*\"lastModifiedByUserId\":\"{_userId}\"", (await SendAsync("GET", "/" + id)).Body);
			// other's code belongs to a different row, so the update check throws and the reply is
			// 400.
			Assert.Equal(HttpStatusCode.BadRequest, (await SendAsync("PUT", "/" + id, new { code = other, name = "Renamed" })).Status);
			// An unknown id answers NotFound before any code check.
			Assert.Equal(HttpStatusCode.NotFound, (await SendAsync("PUT", "/" + Guid.NewGuid(), new { code = Code(), name = "Renamed" })).Status);
		}

		[Fact]
		public async Task DeleteRemovesTheApplicationAndAnswersNotFoundAfter()
		{
			var id = await CreateAsync(Code());

			Assert.Equal(HttpStatusCode.OK, (await SendAsync("DELETE", "?id=" + id)).Status);
			Assert.Equal(HttpStatusCode.NotFound, (await SendAsync("GET", "/" + id)).Status);
			// A second delete finds nothing and answers 404 rather than throwing.
			Assert.Equal(HttpStatusCode.NotFound, (await SendAsync("DELETE", "?id=" + id)).Status);
		}

		[Fact]
		public async Task DeleteManyAnswersOneResultPerId()
		{
			var (id, unknown) = (await CreateAsync(Code()), Guid.NewGuid());

			var (status, body) = await SendAsync("POST", $"/delete-many?listId={id}&listId={unknown}");
			Assert.Equal(HttpStatusCode.OK, status);
			// Results follow the order of listId: a 200 entry with Message "OK" for the existing
			// id, then a 404 for the unknown one. Data comes before code in each entry.
			Assert.Contains($"[{{\"data\":\"{id}\",\"code\":200,\"message\":\"OK\"}},{{\"data\":\"{unknown}\",\"code\":404,", body);
		}

		[Fact]
		public async Task ChildrenFilterAndListPageTheSortedApplicationsOfAParent()
		{
			var parentId = await CreateAsync(Code());
			// The child codes start with "a" and "b", so sorting by Code puts first before second.
			var first = await CreateAsync("a" + parentId, parentId);
			var second = await CreateAsync("b" + parentId, parentId);
			var filter = "filter=" + Uri.EscapeDataString($"{{\"parentId\":\"{parentId}\"}}");

			var children = (await SendAsync("GET", $"/{parentId}/children?sort=-Code&size=1")).Body;
			// sort=-Code orders descending and size=1 keeps one row, so the page holds second
			// while totalCount still counts both children.
			Assert.Contains($"\"page\":1,\"size\":1,\"totalCount\":2,\"content\":[{{\"id\":\"{second}\"", children);
			Assert.DoesNotContain(first, children);

			var filtered = (await SendAsync("GET", "/filter?" + filter)).Body;
			// The filter endpoint takes parentId as URL-encoded JSON and returns the children in
			// code order, without the parent itself.
			Assert.True(filtered.IndexOf(first) < filtered.IndexOf(second) && !filtered.Contains($"\"id\":\"{parentId}\""));
			var (status, invalid) = await SendAsync("GET", "/filter?filter=nope");
			Assert.Equal(HttpStatusCode.BadRequest, status);
			// Malformed filter JSON brings back the parser's message in a 400.
			Assert.Contains("Unexpected character", invalid);

			Assert.Equal(HttpStatusCode.Unauthorized, (await SendAsync("GET", "", null, _anonymous)).Status);
			var list = (await SendAsync("GET", $"?{filter}&sort=Code&page=2&size=1")).Body;
			// Page 2 of size 1 sorted by Code skips first and returns only second. The regex also
			// pins data as the first property of the body.
			Assert.Matches($"^{{\"data\":\\[{{\"id\":\"{second}\"[^{{]*}}\\],\"code\":200", list);
		}

		[Fact]
		public async Task VerifyCodeIsTrueOnlyWhenNoOtherApplicationHoldsIt()
		{
			var code = Code();
			var id = await CreateAsync(code);

			// With no X-ApplicationId header, a code held by an application is reported as taken.
			Assert.Contains("\"data\":false", (await SendAsync("GET", $"/{code}/verify-code")).Body);
			// An id that is not the holder still sees the code as taken.
			Assert.Contains("\"data\":false", (await SendAsync("GET", $"/{Guid.NewGuid()}/verify/{code}")).Body);
			// The holder's own id is excluded, so its code reads as available.
			Assert.Contains("\"data\":true", (await SendAsync("GET", $"/{id}/verify/{code}")).Body);
			// With the holder's id sent as X-ApplicationId, verify-code treats the code as
			// available. The header stays on this client for any later requests.
			_client.DefaultRequestHeaders.Add("X-ApplicationId", id);
			Assert.Contains("\"data\":true", (await SendAsync("GET", $"/{code}/verify-code")).Body);
		}
	}
}
