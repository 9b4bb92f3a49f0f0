/*
 * Response carries an HTTP status Code, OK by default, and a Message that falls back to the code's
 * enum name when none is set. The generic subclasses add a Data payload for single items, lists,
 * pages, updated or deleted ids and batches of delete results.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace GALREVAN.Framework.Common.Responses
{
	public class Response
	{
		private string _message;

		public HttpStatusCode Code { get; set; } = HttpStatusCode.OK;

		public string Message
		{
			get => _message ?? Code.ToString();
			set => _message = value;
		}
	}

	public class ResponseObject<T> : Response
	{
		public T Data { get; set; }
	}

	public class ResponseList<T> : ResponseObject<List<T>>
	{
	}

	public class Pagination<T>
	{
		public int Page { get; set; }

		public int Size { get; set; }

		public int TotalCount { get; set; }

		public List<T> Content { get; set; }
	}

	public class ResponsePagination<T> : ResponseObject<Pagination<T>>
	{
	}

	public class ResponseUpdate : ResponseObject<Guid>
	{
	}

	public class ResponseDelete : ResponseObject<Guid>
	{
	}

	public class ResponseDeleteMulti : ResponseObject<List<ResponseDelete>>
	{
	}
}
