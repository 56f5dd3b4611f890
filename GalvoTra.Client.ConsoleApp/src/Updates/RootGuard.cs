namespace GalvoTra.Client.ConsoleApp.Updates;

internal static class RootGuard
{
    /// <summary>
    /// Stops the command unless it runs as root.
    /// </summary>
    public static void Require(string command)
    {
        if (!Environment.IsPrivilegedProcess)
            throw new UnauthorizedAccessException($"{command} must be run as root (sudo {command}).");
    }
}
