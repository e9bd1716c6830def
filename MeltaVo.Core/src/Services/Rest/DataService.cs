/*
 * Sends REST calls for the app and maps each outcome to a DataServiceResult carrying a
 * ServiceStatus. The Post, Delete and Get helpers feed a chain of ExecuteAsync overloads. The
 * first overload checks connectivity and sets a 120-second cancellation. The second builds a
 * RestRequest from the query dictionary and a Newtonsoft-serialised body. The third gets a fresh
 * client from the subclass's RestClientFactory, runs the call through a retry policy wrapped
 * around a 503 circuit breaker, and maps either the response or the caught exception to a status.
 * MobileApiService only supplies the factory and exposes these helpers through IMobileApiService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Networking;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using Newtonsoft.Json;
using Polly;
using Polly.CircuitBreaker;
using Polly.Retry;
using RestSharp;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest.Factories;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Rest
{
    /// <summary>
    /// Defines the <see cref="AbstractRestService" />
    /// </summary>
    public abstract class AbstractRestService
    {
        #region Members
        /// <summary>
        /// The _maxRetryAttempts
        /// </summary>
        private static int _maxRetryAttempts = 3;

        /// <summary>
        /// The _pauseBetweenFailures
        /// </summary>
        private static TimeSpan _pauseBetweenFailures = TimeSpan.FromSeconds(2);

        /// <summary>
        /// The TimoutInSeconds
        /// </summary>
        private const int TimoutInSeconds = 120;

        /// <summary>
        /// The UNKNOWNHOSTERRORMESSAGEANDROID
        /// </summary>
        private const string UNKNOWNHOST_ERRORMESSAGE_ANDROID = "unable to resolve host";

        /// <summary>
        /// The UNKNOWNHOSTERRORMESSAGEIOS
        /// </summary>
        private const string UNKNOWNHOST_ERRORMESSAGE_IOS = "hostname could not be found";
        #endregion

        /// <summary>
        /// Gets the RestClientFactory
        /// </summary>
        protected abstract IRestClientFactory RestClientFactory { get; }

        /// <summary>
        /// Gets or sets the GoogleAnalyticsService
        /// </summary>
        [MvxInject]
        public IGoogleAnalyticsService GoogleAnalyticsService { get; set; }

        #region Base request methods
        /// <summary>
        /// The RetryServiceCall
        /// </summary>
        /// <param name="response">The response<see cref="RestResponse"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool RetryServiceCall(RestResponse response)
        {
            // Retries only when the device reports internet access and the lowered error text
            // contains one of the two host-resolution messages; e.g. "Unable to resolve host x"
            // lowers to "unable to resolve host x" and matches. A null or empty ErrorMessage, or
            // no internet access, gives false, so the response is returned without retrying.
            return
                Connectivity.NetworkAccess == NetworkAccess.Internet &&
                !string.IsNullOrEmpty(response.ErrorMessage) &&
                (response.ErrorMessage.ToLowerInvariant().Contains(UNKNOWNHOST_ERRORMESSAGE_IOS)
                || response.ErrorMessage.ToLowerInvariant().Contains(UNKNOWNHOST_ERRORMESSAGE_ANDROID));
        }

        /// <summary>
        /// The GetRestClient
        /// </summary>
        /// <returns>The <see cref="Task{RestClient}"/></returns>
        private async Task<RestClient> GetRestClient()
        {
            // A new client comes from the subclass's factory on each request, and ExecuteAsync
            // disposes it when the call ends, so the factory must hand out a client that can be
            // thrown away after one use.
            return await RestClientFactory.CreateClientAsync();
        }

        /// <summary>
        /// The ExecutePostAsync
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="resource">The resource<see cref="string"/></param>
        /// <param name="body">The body<see cref="object"/></param>
        /// <returns>The <see cref="Task{DataServiceResult{T}}"/></returns>
        protected async Task<DataServiceResult<T>> ExecutePostAsync<T>(string resource, object body)
            where T : IResponseData
        {
            // A null body is replaced by an empty object, which serialises to {}, so a POST always
            // carries a JSON body; no query parameters are sent.
            return await ExecuteAsync<T>(Method.Post, resource, body ?? new object(), null);
        }

        /// <summary>
        /// The ExecuteDeleteAsyn
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="resource">The resource<see cref="string"/></param>
        /// <param name="body">The body<see cref="object"/></param>
        /// <returns>The <see cref="Task{DataServiceResult{T}}"/></returns>
        protected async Task<DataServiceResult<T>> ExecuteDeleteAsync<T>(string resource, object body)
            where T : IResponseData
        {
            // Same body handling as ExecutePostAsync, so a DELETE also sends {} when no body is
            // given.
            return await ExecuteAsync<T>(Method.Delete, resource, body ?? new object(), null);
        }

        /// <summary>
        /// The ExecuteGetAsync
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="resource">The resource<see cref="string"/></param>
        /// <param name="parameters">The parameters<see cref="IDictionary{string, string}"/></param>
        /// <returns>The <see cref="Task{DataServiceResult{T}}"/></returns>
        protected async Task<DataServiceResult<T>> ExecuteGetAsync<T>(string resource, IDictionary<string, string> parameters)
            where T : IResponseData
        {
            // A GET passes no body, so the request carries only the query string built from
            // parameters; a null dictionary adds nothing.
            return await ExecuteAsync<T>(Method.Get, resource, null, parameters);
        }

        /// <summary>
        /// The ExecuteAsync
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="httpMethod">The httpMethod<see cref="Method"/></param>
        /// <param name="resource">The resource<see cref="string"/></param>
        /// <param name="body">The body<see cref="object"/></param>
        /// <param name="parameters">The parameters<see cref="IDictionary{string, string}"/></param>
        /// <returns>The <see cref="Task{DataServiceResult{T}}"/></returns>
        private async Task<DataServiceResult<T>> ExecuteAsync<T>(Method httpMethod, string resource, object body, IDictionary<string, string> parameters)
            where T : IResponseData
        {
            // Checked before any client is built, so without internet access no request is made at
            // all.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                // A fixed 500 ms pause comes before the NoInternet result is returned.
                await Task.Delay(500);
                return new DataServiceResult<T>
                {
                    Status = ServiceStatus.NoInternet
                };
            }

            //Service mag x aantal seconden duren
            try
            {
                // The token source lives only for this call, and its 120-second limit spans every
                // retry attempt and the 2-second pauses between them; e.g. four attempts plus
                // three pauses must all finish within 120 seconds.
                using (var cts = new CancellationTokenSource())
                {
                    //Cancel the service after x number of seconds. 
                    cts.CancelAfter(TimeSpan.FromSeconds(TimoutInSeconds));
                    // A cancel anywhere below becomes ServiceTimeout, either in the call below or
                    // here as OperationCanceledException.
                    return await ExecuteAsync<T>(httpMethod, resource, body, parameters, cts.Token);
                }
            }
            catch (OperationCanceledException)
            {
                return new DataServiceResult<T>
                {
                    Status = ServiceStatus.ServiceTimeout
                };
            }
        }

        /// <summary>
        /// The ExecuteAsync
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="httpMethod">The httpMethod<see cref="Method"/></param>
        /// <param name="resource">The resource<see cref="string"/></param>
        /// <param name="body">The body<see cref="object"/></param>
        /// <param name="parameters">The parameters<see cref="IDictionary{string, string}"/></param>
        /// <param name="cancellationToken">The cancellationToken<see cref="CancellationToken"/></param>
        /// <returns>The <see cref="Task{DataServiceResult{T}}"/></returns>
        private async Task<DataServiceResult<T>> ExecuteAsync<T>(Method httpMethod, string resource, object body,
            IDictionary<string, string> parameters, CancellationToken cancellationToken) where T : IResponseData
        {
            //Zet de request samen
            var request = new RestRequest(resource, httpMethod);

            //Voeg de params toe aan de query string
            if (parameters != null)
            {
                // Each entry becomes one query parameter, e.g. {"page":"2"} yields page=2 on the
                // URL.
                foreach (var param in parameters)
                {
                    request.AddQueryParameter(param.Key, param.Value);
                }
            }

            //Als we een body hebben geef deze dan door
            if (body != null)
            {
                // The body is serialised with Newtonsoft, so Newtonsoft attributes on the body
                // type decide the JSON, and the resulting string is handed to RestSharp as the
                // JSON body.
                var jsonBody = JsonConvert.SerializeObject(body);
                request.AddJsonBody(jsonBody);
            }

            return await ExecuteAsync<T>(request, cancellationToken);
        }

        /// <summary>
        /// The ExecuteAsync
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="restRequest">The restRequest<see cref="T:RestRequest"/></param>
        /// <param name="cancellationToken">The cancellationToken<see cref="CancellationToken"/></param>
        /// <returns>The <see cref="Task{DataServiceResult{T}}"/></returns>
        protected async Task<DataServiceResult<T>> ExecuteAsync<T>(RestRequest restRequest, CancellationToken cancellationToken)
            where T : IResponseData
        {
            // Declared before the try so the catch blocks can log it; it stays null if fetching
            // the client fails or the client has no Options.
            Uri baseUrl = null;
            try
            {
                //Haalt de RestClient op
                RestClient client = await GetRestClient();
                // The client is disposed when this block exits, whether the call returns or
                // throws.
                using (client)
                {
                    if (client.Options != null)
                    {
                        baseUrl = client.Options.BaseUrl;
                    }

                    //Retry policies
                    var retryPolicy = RetryPolicy<T>(restRequest);
                    // Both policies are built anew for each call, so their retry counters and
                    // breaker state start fresh every time.
                    var circuitBreakerPolicy = CircuitBreakerPolicy<T>(restRequest);
                    // Retry is the outer policy and the breaker the inner one, so every attempt,
                    // retries included, passes through the breaker, and the cancellation token
                    // flows through Polly into client.ExecuteAsync. Both policies react only to
                    // results, so an exception thrown during the call is not retried and goes
                    // straight to the catch blocks.
                    RestResponse<T> restResponse =
                        await retryPolicy.WrapAsync(circuitBreakerPolicy).ExecuteAsync(c => client.ExecuteAsync<T>(restRequest, c), cancellationToken);

                    // IsSuccessful needs a completed request with a success status code; anything
                    // else goes to the throw below.
                    if (restResponse.IsSuccessful)
                    {
                        return HandleResult<T>(restResponse);
                    }

                    // A failed response leaves through RestSharp's ErrorException so the catch
                    // blocks pick the status; e.g. an HttpRequestException whose message names the
                    // status code goes to HandleRequestException.
                    throw restResponse.ErrorException;
                }
            }
            catch (HttpRequestException requestException)
            {
                // Caught before the general handler so HTTP failures are mapped by status code
                // instead of all becoming Error.
                return HandleRequestException<T>(requestException, restRequest, baseUrl);
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Reached only when this call's own token was cancelled; a cancellation from any
                // other source fails the filter and falls to the general handler, giving Error
                // instead of ServiceTimeout.
                return new DataServiceResult<T>
                {
                    Status = ServiceStatus.ServiceTimeout
                };
            }
            catch (Exception e)
            {
                // Every other exception, including one from fetching the client, is logged with
                // the base URL and resource and becomes Error.
                return HandleException<T>(e, restRequest, baseUrl);
            }
        }

        /// <summary>
        /// The RetryPolicy
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="restRequest">The restRequest<see cref="RestRequest"/></param>
        /// <returns>The <see cref="AsyncRetryPolicy{RestResponse{T}}"/></returns>
        private static AsyncRetryPolicy<RestResponse<T>> RetryPolicy<T>(RestRequest restRequest)
            where T : IResponseData
        {
            // Allows up to 3 retries after the first try, each after a fixed 2-second pause, so at
            // most 4 requests and 6 seconds of waiting. The trace callback runs before each pause,
            // with the failed response in iRestResponse.Result.
            var retryPolicy = Policy
                .HandleResult<RestResponse<T>>(response => RetryServiceCall(response))
                .WaitAndRetryAsync(
                    _maxRetryAttempts,
                    response => _pauseBetweenFailures,
                    (iRestResponse, timeSpan, retryCount, context) =>
                    {
                        LogTrace.TaggedTrace(nameof(AbstractRestService), $"AsyncRetryPolicy - The request failed. HttpStatusCode={iRestResponse.Result.StatusCode}. Waiting {timeSpan} seconds before retry. Number attempt {retryCount}. Uri={iRestResponse.Result.ResponseUri}; RequestResponse={iRestResponse.Result.Content}");
                    }
                );

            return retryPolicy;
        }

        /// <summary>
        /// The CircuitBreakerPolicy
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="restRequest">The restRequest<see cref="RestRequest"/></param>
        /// <returns>The <see cref="AsyncCircuitBreakerPolicy{RestResponse{T}}"/></returns>
        private static AsyncCircuitBreakerPolicy<RestResponse<T>> CircuitBreakerPolicy<T>(RestRequest restRequest)
            where T : IResponseData
        {
            // After a 503 stop for a while, try again in 10 seconds
            var circuitBreakerPolicy = Policy
                .HandleResult<RestResponse<T>>(response => response.StatusCode == HttpStatusCode.ServiceUnavailable)
                .CircuitBreakerAsync(handledEventsAllowedBeforeBreaking: 1, durationOfBreak: TimeSpan.FromSeconds(10),
                    (iRestResponse, timespan, context) =>
                    {
                        LogTrace.TaggedTrace(nameof(AbstractRestService), $"AsyncCircuitBreakerPolicy - Circuit went into a fault state. Reason: {iRestResponse.Result.Content}");
                    },
                    context =>
                    {
                        LogTrace.TaggedTrace(nameof(AbstractRestService), "AsyncCircuitBreakerPolicy - Circuit left the fault state.");
                    });

            // With handledEventsAllowedBeforeBreaking set to 1, the first 503 result opens the
            // circuit for 10 seconds; while it is open, calls through this policy throw
            // BrokenCircuitException instead of running, and that exception ends as Error in the
            // general handler.
            return circuitBreakerPolicy;
        }

        /// <summary>
        /// The HandleException
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e">The e<see cref="Exception"/></param>
        /// <param name="restRequest">The restRequest<see cref="RestRequest"/></param>
        /// <param name="baseUrl">The baseUrl<see cref="Uri"/></param>
        /// <returns>The <see cref="DataServiceResult{T}"/></returns>
        private static DataServiceResult<T> HandleException<T>(System.Exception e, RestRequest restRequest, Uri baseUrl) where T : IResponseData
        {
            // The exception is logged and the result is Error with no data.
            LogTrace.TaggedTrace(nameof(AbstractRestService), $"HandleException - url: {baseUrl} resource: {restRequest.Resource}", e);

            return new DataServiceResult<T>
            {
                Status = ServiceStatus.Error
            };
        }

        /// <summary>
        /// The HandleRequestException
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e">The e<see cref="HttpRequestException"/></param>
        /// <param name="restRequest">The restRequest<see cref="RestRequest"/></param>
        /// <param name="baseUrl">The baseUrl<see cref="Uri"/></param>
        /// <returns>The <see cref="DataServiceResult{T}"/></returns>
        private static DataServiceResult<T> HandleRequestException<T>(HttpRequestException e, RestRequest restRequest, Uri baseUrl) where T : IResponseData
        {
            // Connectivity is checked again because the network may have dropped during the call;
            // losing it takes priority over any status found in the message.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return new DataServiceResult<T>
                {
                    Status = ServiceStatus.NoInternet
                };
            }

            // The checks below run in this order and the first match wins; each looks for the
            // status name or number in the exception message, e.g. a message containing
            // "Unauthorized" or "401" yields InvalidToken.
            if (ContainsStatusCode(e?.Message, HttpStatusCode.BadRequest))
            {
                return new DataServiceResult<T>
                {
                    Status = ServiceStatus.Error
                };
            }

            if (ContainsStatusCode(e?.Message, HttpStatusCode.Unauthorized))
            {
                return new DataServiceResult<T>
                {
                    Status = ServiceStatus.InvalidToken
                };
            }

            // A 408 in the message is reported as a plain Error, not as a timeout status.
            if (ContainsStatusCode(e?.Message, HttpStatusCode.RequestTimeout))
            {
                return new DataServiceResult<T>
                {
                    Status = ServiceStatus.Error
                };
            }

            if (ContainsStatusCode(e?.Message, HttpStatusCode.RequestEntityTooLarge))
            {
                return new DataServiceResult<T>
                {
                    Status = ServiceStatus.RequestEntityTooLarge
                };
            }

            if (ContainsStatusCode(e?.Message, HttpStatusCode.ServiceUnavailable))
            {
                return new DataServiceResult<T>
                {
                    Status = ServiceStatus.ServiceUnavailable
                };
            }

            // Only messages that match none of the checks above are logged before the generic
            // Error.
            LogTrace.TaggedTrace(nameof(AbstractRestService), $"HandleRequestException - url: {baseUrl} resource: {restRequest.Resource}", e);

            return new DataServiceResult<T>
            {
                Status = ServiceStatus.Error
            };
        }

        /// <summary>
        /// The ContainsStatusCode
        /// </summary>
        /// <param name="message">The message<see cref="string"/></param>
        /// <param name="statusCode">The statusCode<see cref="HttpStatusCode"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool ContainsStatusCode(string message, HttpStatusCode statusCode)
        {
            // Null or empty messages never match, which also covers a null exception passed in
            // through e?.Message.
            if (string.IsNullOrEmpty(message))
            {
                return false;   
            }
            
            // Builds both forms to search for: for HttpStatusCode.Unauthorized the name is
            // "Unauthorized" and the code is "401", and a message containing either one matches.
            var code = string.Empty + (int)statusCode;
            return message.Contains(statusCode.ToString()) || message.Contains(code);
        }

        /// <summary>
        /// The HandleResult
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="response">The response<see cref="RestResponse{T}"/></param>
        /// <returns>The <see cref="DataServiceResult{T}"/></returns>
        private static DataServiceResult<T> HandleResult<T>(RestResponse<T> response) where T : IResponseData
        {
            // Called only for successful responses; the status code decides whether the body's own
            // status is consulted.
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    // For a 200 with a deserialised body, the body's status field decides the
                    // result through HandleResultData; a 200 whose Data is default is still
                    // Success, with Data left at default.
                    if (!EqualityComparer<T>.Default.Equals(response.Data, default))
                    {
                        return HandleResultData(response.Data);
                    }
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.Success,
                        Data = response.Data
                    };
                // A 201 or 204 is Success without reading the body's status, and Data is whatever
                // RestSharp deserialised, possibly default.
                case HttpStatusCode.Created:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.Success,
                        Data = response.Data
                    };
                case HttpStatusCode.NoContent:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.Success,
                        Data = response.Data
                    };
                case HttpStatusCode.Unauthorized:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.WrongCredentials
                    };
                case HttpStatusCode.RequestEntityTooLarge:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.RequestEntityTooLarge
                    };
            }

            // Any other status that passed IsSuccessful, e.g. 202, falls through to Error.
            return new DataServiceResult<T>
            {
                Status = ServiceStatus.Error
            };
        }

        /// <summary>
        /// The HandleResultData
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data">The data<see cref="T"/></param>
        /// <returns>The <see cref="DataServiceResult{T}"/></returns>
        private static DataServiceResult<T> HandleResultData<T>(T data) where T : IResponseData
        {
            // Maps the status the server put in the body onto ServiceStatus; any Status value
            // without a case here becomes Error.
            switch (data.GetStatus())
            {
                case Services.Rest.Responses.Status.Success:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.Success,
                        Data = data
                    };
                case Services.Rest.Responses.Status.InvalidToken:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.InvalidToken
                    };
                case Services.Rest.Responses.Status.WrongCredentials:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.WrongCredentials
                    };
                case Services.Rest.Responses.Status.NewVersionRequired:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.NewVersionRequired
                    };
                case Services.Rest.Responses.Status.InvalidVersionFormat:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.InvalidVersionFormat
                    };
                case Services.Rest.Responses.Status.AccountLocked:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.AccountLocked
                    };
                case Services.Rest.Responses.Status.NotActivated:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.NotActivated
                    };
                case Services.Rest.Responses.Status.PasswordExpired:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.PasswordExpired
                    };
                case Services.Rest.Responses.Status.RequestedNewPassword:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.RequestedNewPassword
                    };
                // The body's ServerUnavailable becomes the same ServiceUnavailable status that an
                // HTTP 503 message produces in HandleRequestException.
                case Services.Rest.Responses.Status.ServerUnavailable:
                    return new DataServiceResult<T>
                    {
                        Status = ServiceStatus.ServiceUnavailable
                    };
            }

            return new DataServiceResult<T>
            {
                Status = ServiceStatus.Error
            };
        }
        #endregion
    }
}

namespace MeltaVo.Core.Services.Rest
{
    using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;

    /// <summary>
    /// Concrete service for the mobile API: it supplies the injected client factory and exposes the
    /// base helpers through explicit IMobileApiService members that only forward.
    /// </summary>
    public class MobileApiService : AbstractRestService, IMobileApiService
    {
        [MvxInject]
        public IEnvironmentService Environment { get; set; }

        [MvxInject]
        public IMobileApiRestClientFactory MobileApiRestClientFactory { get; set; }

        /// <summary>
        /// Returns the injected factory as is, so property injection must have set
        /// MobileApiRestClientFactory before any request; otherwise GetRestClient throws and
        /// ExecuteAsync reports Error.
        /// </summary>
        protected override IRestClientFactory RestClientFactory => MobileApiRestClientFactory;
        
        Task<DataServiceResult<T>> IMobileApiService.ExecutePostAsync<T>(string resource, object body)
        {
            return ExecutePostAsync<T>(resource, body);
        }
        
        Task<DataServiceResult<T>> IMobileApiService.ExecuteDeleteAsync<T>(string resource, object body)
        {
            return ExecuteDeleteAsync<T>(resource, body);
        }
        
        Task<DataServiceResult<T>> IMobileApiService.ExecuteGetAsync<T>(string resource, IDictionary<string, string> parameters)
        {
            return ExecuteGetAsync<T>(resource, parameters);
        }

        /// <summary>
        /// Lets callers pass a request they built themselves, which skips the connectivity check
        /// and the 120-second limit of the other helpers; only the token they pass can produce
        /// ServiceTimeout.
        /// </summary>
        Task<DataServiceResult<T>> IMobileApiService.ExecuteAsync<T>(RestRequest restRequest,
            CancellationToken cancellationToken)
        {
            return ExecuteAsync<T>(restRequest, cancellationToken);
        }
    }
}
