using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

namespace GalvoTra.Client.BackupEngine;

/// <summary>
/// Provides the agent's API authentication token. On first start a cryptographically
/// random token is generated and persisted to <c>agent-token.txt</c>; on subsequent
/// starts the existing token is read back. Access is restricted to the file owner,
/// administrators and SYSTEM.
/// </summary>
public sealed class ApiTokenProvider : IApiTokenProvider
{
    /// <summary>File name used to store the API token.</summary>
    public const string TokenFileName = "agent-token.txt";

    /// <summary>
    /// Token length in random bytes prior to hexadecimal encoding (32 bytes = 256 bits).
    /// </summary>
    private const int TokenLengthBytes = 32;

    private readonly string _token;

    public string Token => _token;

    /// <param name="configDir">Directory used to store <c>agent-token.txt</c>.</param>
    public ApiTokenProvider(string configDir)
    {
        // The token is fixed for the provider's lifetime, so later edits to the file are not
        // picked up.
        _token = EnsureToken(configDir);
    }

    /// <summary>
    /// Reads the existing token from disk, generating and persisting a new one if the
    /// file is missing or empty.
    /// </summary>
    private static string EnsureToken(string configDir)
    {
        // This does nothing if the directory already exists, so repeated starts pass through.
        Directory.CreateDirectory(configDir);
        var tokenPath = GetPath(configDir);

        if (File.Exists(tokenPath))
        {
            var existing = File.ReadAllText(tokenPath, Encoding.UTF8);
            // A whitespace-only file counts as missing and is overwritten with a new token.
            if (!string.IsNullOrWhiteSpace(existing))
            {
                // An existing file keeps its current permissions; they are only set when a token
                // is written.
                return existing.Trim();
            }
        }

        // 32 random bytes become 64 hexadecimal characters.
        var tokenBytes = RandomNumberGenerator.GetBytes(TokenLengthBytes);
        // Uppercase hexadecimal.
        var token = Convert.ToHexString(tokenBytes);

        if (OperatingSystem.IsWindows())
        {
            File.WriteAllText(tokenPath, token, Encoding.UTF8);
            SetWindowsTokenAcl(tokenPath);
        }
        else
        {
            // A new file is created with mode 0600, so no other user can read it while it is written.
            using (var writer = new StreamWriter(tokenPath, Encoding.UTF8, new FileStreamOptions
                   {
                       Mode = FileMode.Create, Access = FileAccess.Write,
                       UnixCreateMode = UnixFileMode.UserRead | UnixFileMode.UserWrite
                   }))
                writer.Write(token);
            // Restrict permissions to owner read-write only.
            if (OperatingSystem.IsLinux() || OperatingSystem.IsMacOS())
            {
                // Mode 0600 also for a file that already existed.
                File.SetUnixFileMode(tokenPath, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            }
        }

        return token;
    }

    /// <summary>
    /// On Windows: restrict the token file ACL to the file owner plus administrators
    /// and SYSTEM. Inheritance from the parent directory is disabled.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private static void SetWindowsTokenAcl(string path)
    {
        var fileInfo = new FileInfo(path);
        var acl = fileInfo.GetAccessControl();

        // Remove all existing rules and disable inheritance from parent.
        acl.SetAccessRuleProtection(isProtected: true, preserveInheritance: false);

        // Use the file's existing owner, falling back to the running identity.
        IdentityReference owner = (IdentityReference?)acl.GetOwner(typeof(NTAccount))
            ?? new NTAccount(WindowsIdentity.GetCurrent().Name);

        // Grant the owner Full Control.
        acl.AddAccessRule(new FileSystemAccessRule(
            identity: owner,
            fileSystemRights: FileSystemRights.FullControl,
            type: AccessControlType.Allow));

        // Grant BUILTIN\Administrators Read for recovery.
        var builtinAdmins = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
        acl.AddAccessRule(new FileSystemAccessRule(
            identity: builtinAdmins,
            fileSystemRights: FileSystemRights.Read,
            type: AccessControlType.Allow));

        // Grant SYSTEM Read so the LocalSystem service can re-read the token.
        var systemSid = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
        acl.AddAccessRule(new FileSystemAccessRule(
            identity: systemSid,
            fileSystemRights: FileSystemRights.Read,
            type: AccessControlType.Allow));

        // The rule changes stay in memory until this call writes them to the file.
        fileInfo.SetAccessControl(acl);
    }

    /// <summary>
    /// Path to the token file for the given config directory.
    /// </summary>
    public static string GetPath(string configDir)
    {
        return Path.Combine(configDir, TokenFileName);
    }

    /// <summary>
    /// Reads the token directly from disk (same file the agent uses).
    /// Returns null if the file does not exist.
    /// </summary>
    public static string? ReadToken(string configDir)
    {
        var path = GetPath(configDir);
        if (!File.Exists(path))
        {
            return null;
        }
        // This is trimmed like EnsureToken, so both return the same string. An empty file yields
        // an empty string, not null.
        return File.ReadAllText(path, Encoding.UTF8).Trim();
    }
}
