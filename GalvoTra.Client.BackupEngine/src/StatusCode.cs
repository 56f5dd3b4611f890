namespace GalvoTra.Client.BackupEngine;

/// <summary>
/// gRPC error statuses for over REST style, in the order of their numeric values.
/// See https://github.com/googleapis/googleapis/blob/master/google/rpc/code.proto
/// </summary>
public enum StatusCode
{
    /// <summary>
    /// Success
    /// </summary>
    OK = 0,
    /// <summary>
    /// The operation was canceled (typically by the caller).
    /// </summary>
    Cancelled = 1,
    /// <summary>
    /// Unknown error. For example, this error may be returned when
    /// a <c>Status</c> value received from another address space belongs to
    /// an error space that is not known to this address space. Also
    /// errors raised by APIs that do not return enough error information
    /// may be converted to this error.
    /// </summary>
    Unknown = 2,
    /// <summary>
    /// The client specified an invalid argument. Note that this differs
    /// from <c>FAILED_PRECONDITION</c>. <c>INVALID_ARGUMENT</c> indicates arguments
    /// that are problematic regardless of the state of the system.
    /// </summary>
    InvalidArgument = 3,
    /// <summary>
    /// The deadline expired before the operation could complete. For operations
    /// that make changes to the system, this error may be returned
    /// even if the operation has completed successfully. For example, a
    /// successful response from a server could have been delayed long
    /// enough for the deadline to expire.
    /// </summary>
    DeadlineExceeded = 4,
    /// <summary>
    /// Some requested entity (for example, file or directory) was not found.
    /// </summary>
    NotFound = 5,
    /// <summary>
    /// The entity that a client attempted to create (for example, file or directory)
    /// already exists.
    /// </summary>
    AlreadyExists = 6,
    /// <summary>
    /// The caller does not have permission to execute the specified
    /// operation. <c>PERMISSION_DENIED</c> must not be used for rejections
    /// caused by exhausting some resource (<c>RESOURCE_EXHAUSTED</c>).
    /// <c>PERMISSION_DENIED</c> must not be used if the caller cannot be
    /// identified (<c>UNAUTHENTICATED</c>).
    /// </summary>
    PermissionDenied = 7,
    /// <summary>
    /// Some resource has been exhausted, perhaps a per-user quota, or
    /// perhaps the entire file system is out of space.
    /// </summary>
    ResourceExhausted = 8,
    /// <summary>
    /// The operation was rejected because the system is not in a state
    /// required for the operation's execution. For example, directory
    /// to be deleted may be non-empty, an rmdir operation is applied to
    /// a non-directory, etc.
    /// </summary>
    FailedPrecondition = 9,
    /// <summary>
    /// The operation was aborted, typically due to a concurrency issue
    /// like sequencer check failures, transaction aborts, etc.
    /// </summary>
    Aborted = 10,
    /// <summary>
    /// The operation was attempted past the valid range. E.g., seeking or
    /// reading past end of file.
    /// </summary>
    OutOfRange = 11,
    /// <summary>
    /// The operation is not implemented or is not supported/enabled in this service.
    /// </summary>
    Unimplemented = 12,
    /// <summary>
    /// Internal errors. This means that some invariants expected by the
    /// underlying system have been broken. This error code is reserved
    /// for serious errors.
    /// </summary>
    Internal = 13,
    /// <summary>
    /// The service is currently unavailable. This is most likely a
    /// transient condition, which can be corrected by retrying with
    /// a backoff.
    /// </summary>
    Unavailable = 14,
    /// <summary>
    /// Unrecoverable data loss or corruption.
    /// </summary>
    DataLoss = 15,
    /// <summary>
    /// The request does not have valid authentication credentials for the
    /// operation.
    /// </summary>
    Unauthenticated = 16
}
