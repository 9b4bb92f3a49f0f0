using System;
using System.Collections.Generic;
using System.Net;

namespace GALREVAN.Framework.Common.Responses
{
	public class Response
	{
		public Response(HttpStatusCode code = HttpStatusCode.OK, string message = null)
		{
			Code = code;
			Message = message ?? code.ToString();
		}

		public HttpStatusCode Code { get; set; }

		public string Message { get; set; }
	}

	public class ResponseObject<T> : Response
	{
		public ResponseObject(T data, HttpStatusCode code = HttpStatusCode.OK) : base(code)
		{
			Data = data;
		}

		public T Data { get; set; }
	}

	public class ResponseList<T> : ResponseObject<List<T>>
	{
		public ResponseList(List<T> data) : base(data)
		{
		}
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
		public ResponsePagination(Pagination<T> data) : base(data)
		{
		}
	}

	public class ResponseUpdate : ResponseObject<Guid>
	{
		public ResponseUpdate(Guid id, HttpStatusCode code = HttpStatusCode.OK) : base(id, code)
		{
		}
	}

	public class ResponseDelete : ResponseObject<Guid>
	{
		public ResponseDelete(Guid id, HttpStatusCode code = HttpStatusCode.OK) : base(id, code)
		{
		}
	}

	public class ResponseDeleteMulti : ResponseObject<List<ResponseDelete>>
	{
		public ResponseDeleteMulti(List<ResponseDelete> data) : base(data)
		{
		}
	}
}
