// Stands in for RestSharp.Portable (RestRequest, Method, ContentCollectionMode) as the app builds its multipart
// upload: handed on to the served RestSharp 113. The request is a RestSharp.RestRequest, so the app's REST client
// sends it as is (files really go out as multipart/form-data parts).
using System;
using System.IO;

namespace RestSharp.Portable
{
    public enum Method
    {
        GET,
        POST,
        PUT,
        DELETE,
        HEAD,
        OPTIONS,
        PATCH,
        MERGE,
        COPY
    }

    public enum ContentCollectionMode
    {
        /// <summary>Multipart only when a file parameter is present.</summary>
        MultiPartForFileParameters,
        /// <summary>Always multipart/form-data.</summary>
        MultiPart,
        /// <summary>Url-encoded form data; no files.</summary>
        BasicContent
    }

    public class RestRequest : RestSharp.RestRequest
    {
        private ContentCollectionMode _contentCollectionMode;

        public RestRequest() { }

        public new Method Method
        {
            get => FromRestSharp(base.Method);
            set => base.Method = ToRestSharp(value);
        }

        public ContentCollectionMode ContentCollectionMode
        {
            get => _contentCollectionMode;
            set
            {
                _contentCollectionMode = value;
                AlwaysMultipartFormData = value == ContentCollectionMode.MultiPart;
            }
        }

        public RestRequest AddHeader(string name, object value)
        {
            RestRequestExtensions.AddHeader(this, name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            return this;
        }

        /// <summary>Adds a file part. The stream is read at once, so a retried request sends the same bytes.</summary>
        public RestRequest AddFile(string name, Stream input, string fileName, string contentType = null)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            using var buffer = new MemoryStream();
            input.CopyTo(buffer);
            return AddFile(name, buffer.ToArray(), fileName, contentType);
        }

        public RestRequest AddFile(string name, byte[] bytes, string fileName, string contentType = null)
        {
            RestRequestExtensions.AddFile(this, name, bytes, fileName, string.IsNullOrEmpty(contentType) ? null : contentType);
            return this;
        }

        private static RestSharp.Method ToRestSharp(Method method) => method switch
        {
            Method.GET => RestSharp.Method.Get,
            Method.POST => RestSharp.Method.Post,
            Method.PUT => RestSharp.Method.Put,
            Method.DELETE => RestSharp.Method.Delete,
            Method.HEAD => RestSharp.Method.Head,
            Method.OPTIONS => RestSharp.Method.Options,
            Method.PATCH => RestSharp.Method.Patch,
            Method.MERGE => RestSharp.Method.Merge,
            Method.COPY => RestSharp.Method.Copy,
            _ => throw new ArgumentOutOfRangeException(nameof(method))
        };

        private static Method FromRestSharp(RestSharp.Method method) => method switch
        {
            RestSharp.Method.Get => Method.GET,
            RestSharp.Method.Post => Method.POST,
            RestSharp.Method.Put => Method.PUT,
            RestSharp.Method.Delete => Method.DELETE,
            RestSharp.Method.Head => Method.HEAD,
            RestSharp.Method.Options => Method.OPTIONS,
            RestSharp.Method.Patch => Method.PATCH,
            RestSharp.Method.Merge => Method.MERGE,
            RestSharp.Method.Copy => Method.COPY,
            _ => throw new ArgumentOutOfRangeException(nameof(method))
        };
    }
}
