/*
 * Wraps gRPC calls to a remote service over one channel built from the configured host, adding
 * Basic authentication and an optional correlation id header to each call context, and turning
 * gRPC failures into the shared application exceptions. Derived clients call GetCallContext inside
 * the delegate they pass to ExecuteWithErrorHandlingAsync. That method first sets an async-local
 * list, so the cancellation sources made for the call are collected and disposed in its finally
 * block. If GetCallContext runs outside such a delegate, the list is null and its sources are not
 * recorded.
 */
using Weltetor.Wildcat.Shared.Exceptions;
using Weltetor.Wildcat.Shared.Services;
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Client;
using Serilog;
using System.Net;

namespace Weltetor.Wildcat.User.Communication.Client;

public abstract class BaseClient : IDisposable
{
    protected GrpcChannel _grpcChannel;

    private readonly ClientOptions _options;
    private readonly ILogger _logger;

    // The cancellation sources that GetCallContext makes for the call that
    // ExecuteWithErrorHandlingAsync runs; they are disposed when that call ends.
    private static readonly AsyncLocal<List<IDisposable>?> _callSources = new();

    public BaseClient(IOptions<ClientOptions> options, ILogger logger)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        _options = options.Value;

        // This sets a process-wide static in protobuf-net.Grpc that allows plain-text HTTP/2, so
        // it affects every channel created in the process, not just this one.
        GrpcClientFactory.AllowUnencryptedHttp2 = true;
        _grpcChannel = GrpcChannel.ForAddress(_options.Host);
        _logger = logger;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected CallContext GetCallContext(IXCorrelationIdProvider correlationIdProvider, TimeSpan timeout, CancellationToken cancellationToken)
    {
        // The credentials are "UserName:Password" as ASCII bytes, then Base64; for example "a:b"
        // becomes "YTpi".
        var credentials = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes($"{_options.UserName}:{_options.Password}"));
        var metaData = new Metadata();
        metaData.Add("Authorization", $"Basic {credentials}");

        if (correlationIdProvider.CorrelationId != null)
            metaData.Add("X-Correlation-Id", correlationIdProvider.CorrelationId.ToString()!);

        // The timeout clock starts when the context is built, not when the request is sent; the
        // linked token cancels when either the timeout elapses or the caller's token is cancelled.
        var timeoutCts = new CancellationTokenSource();
        timeoutCts.CancelAfter(timeout);
        var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, cancellationToken);
        // Both sources are recorded so ExecuteWithErrorHandlingAsync can dispose them after the
        // call.
        _callSources.Value?.AddRange([linkedCts, timeoutCts]);
        // No deadline is passed; the timeout reaches the call only through this token.
        var callOptions = new CallOptions(metaData, default, linkedCts.Token);

        return new CallContext(callOptions);
    }

    protected async Task<T> ExecuteWithErrorHandlingAsync<T>(Func<Task<T>> call)
    {
        // A fresh list for each call; because it is assigned inside this async method, the value
        // flows into the delegate but does not flow back to the caller's context.
        List<IDisposable> callSources = [];
        _callSources.Value = callSources;
        try { return await call(); }
        catch (RpcException ex)
        {
            HandleRpcException(ex);

            // This line is reached only when HandleRpcException returns, meaning no application
            // trailer was present.
            throw new RequestException(HttpStatusCode.FailedDependency, ex.Message);
        }
        catch (Exception exception)
        {
            // Non-RPC failures are logged and rethrown with their original stack trace.
            _logger.Error(exception, "Error executing call");

            throw;
        }
        finally
        {
            // This runs after the call finishes, succeeds or fails, and disposes the sources
            // GetCallContext added.
            callSources.ForEach(source => source.Dispose());
        }
    }
    /// <summary>
    /// This is the variant with no result, with the same collection, translation and disposal
    /// steps.
    /// </summary>
    protected async Task ExecuteWithErrorHandlingAsync(Func<Task> call)
    {
        List<IDisposable> callSources = [];
        _callSources.Value = callSources;
        try { await call(); }
        catch (RpcException ex)
        {
            HandleRpcException(ex);

            throw new RequestException(HttpStatusCode.FailedDependency, ex.Message);
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Error executing call");

            throw;
        }
        finally
        {
            callSources.ForEach(source => source.Dispose());
        }
    }
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            _grpcChannel?.Dispose();
        }
    }

    private void HandleRpcException(RpcException rpcException)
    {
        // The server sends application errors as JSON in the trailer with this key. A typed
        // exception thrown below escapes the caller's RpcException catch without going through its
        // generic catch.
        var exceptionTrailer = rpcException.Trailers.FirstOrDefault(m => m.Key == "applicationexception");

        if (exceptionTrailer is not null)
        {
            var model = JsonConvert.DeserializeObject<ExceptionModel>(exceptionTrailer.Value);

            switch (rpcException.StatusCode)
            {
                case StatusCode.Cancelled:
                    // Cancelled maps to 499, a status number outside the named HttpStatusCode
                    // members.
                    throw new RequestException((HttpStatusCode)499, model!.Message);

                case StatusCode.InvalidArgument:
                    throw new BadRequestException(model!.ErrorCode, model.Message, model.AdditionalData);

                case StatusCode.Unauthenticated:
                    throw new UnauthorizedException(model!.Message);

                case StatusCode.NotFound:
                    throw new NotFoundException(model!.ErrorCode, model.Message);

                case StatusCode.Unavailable:
                    // This case expects the payload to carry a Timeout along with the locked
                    // object's id and type.
                    throw new LockedException(model!.ObjectId, model.ObjectType, model.Timeout!.Value);


                default:
                    // Any other status wraps the whole model so callers can inspect it.
                    throw new RequestException(HttpStatusCode.FailedDependency, model!.Message, model);
            }
        }


        // Without a trailer, the exception is only logged here and the caller throws the generic
        // FailedDependency error.
        _logger.Error(rpcException, "Error executing call");
    }
}
