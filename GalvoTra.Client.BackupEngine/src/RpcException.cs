/*
 * An exception carrying a StatusCode that the host's exception handler turns into an HTTP response
 * status.
 */
using System.Net;

namespace GalvoTra.Client.BackupEngine;

public class RpcException : Exception
{
    public StatusCode StatusCode { get; }

    public RpcException(StatusCode statusCode, string message)
        : base(message)
    {
        StatusCode = statusCode;
    }

    /// <summary>
    /// For example, AlreadyExists becomes 409 Conflict; any code not listed, including unknown
    /// values, becomes 500.
    /// </summary>
    public HttpStatusCode ToHttpStatusCode() => StatusCode switch
    {
        StatusCode.InvalidArgument   => HttpStatusCode.BadRequest,         // 400
        StatusCode.NotFound          => HttpStatusCode.NotFound,           // 404
        StatusCode.AlreadyExists     => HttpStatusCode.Conflict,           // 409
        StatusCode.PermissionDenied  => HttpStatusCode.Forbidden,          // 403
        StatusCode.Unauthenticated   => HttpStatusCode.Unauthorized,       // 401
        StatusCode.Unimplemented     => HttpStatusCode.NotImplemented,     // 501
        StatusCode.Unavailable       => HttpStatusCode.ServiceUnavailable, // 503
        StatusCode.DeadlineExceeded  => HttpStatusCode.RequestTimeout,     // 408
        _                            => HttpStatusCode.InternalServerError // 500
    };
}
