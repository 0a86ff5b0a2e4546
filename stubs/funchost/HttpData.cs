// Stand-in for the Azure Functions host: the worker's abstract FunctionContext, HttpRequestData and
// HttpResponseData, filled from the HttpListener request as the host's gRPC worker channel fills them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Claims;
using Microsoft.Azure.Functions.Worker;
using Microsoft.Azure.Functions.Worker.Http;

namespace FuncHost
{
    internal sealed class HostFunctionContext : FunctionContext
    {
        public HostFunctionContext(string functionName, IServiceProvider services)
        {
            FunctionId = functionName;
            InstanceServices = services;
        }

        public override string InvocationId { get; } = Guid.NewGuid().ToString();
        public override string FunctionId { get; }
        public override TraceContext TraceContext => null;
        public override BindingContext BindingContext => null;
        public override RetryContext RetryContext => null;
        public override IServiceProvider InstanceServices { get; set; }
        public override FunctionDefinition FunctionDefinition => null;
        public override IDictionary<object, object> Items { get; set; } = new Dictionary<object, object>();
        public override IInvocationFeatures Features => null;
    }

    internal sealed class HostHttpRequestData : HttpRequestData
    {
        public HostHttpRequestData(FunctionContext context, HttpListenerRequest request) : base(context)
        {
            var body = new MemoryStream();
            request.InputStream.CopyTo(body);
            body.Position = 0;
            Body = body;
            foreach (string key in request.Headers.AllKeys)
            {
                Headers.TryAddWithoutValidation(key, request.Headers.GetValues(key));
            }
            Url = request.Url;
            Method = request.HttpMethod;
        }

        public override Stream Body { get; }
        public override HttpHeadersCollection Headers { get; } = new HttpHeadersCollection();
        /// <summary>
        /// Cookies and identities are always empty here, whatever the request carries, while the
        /// worker fills them from the request it is given.
        /// </summary>
        public override IReadOnlyCollection<IHttpCookie> Cookies { get; } = new IHttpCookie[0];
        public override Uri Url { get; }
        public override IEnumerable<ClaimsIdentity> Identities { get; } = new ClaimsIdentity[0];
        public override string Method { get; }

        public override HttpResponseData CreateResponse() => new HostHttpResponseData(FunctionContext);
    }

    internal sealed class HostHttpResponseData : HttpResponseData
    {
        public HostHttpResponseData(FunctionContext context) : base(context) { }

        public override HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;
        public override HttpHeadersCollection Headers { get; set; } = new HttpHeadersCollection();
        public override Stream Body { get; set; } = new MemoryStream();
        public override HttpCookies Cookies => null;
    }
}
