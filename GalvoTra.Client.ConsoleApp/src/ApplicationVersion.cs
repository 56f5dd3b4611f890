using System.Reflection;

namespace GalvoTra.Client.ConsoleApp;

internal static class ApplicationVersion
{
    /// <summary>
    /// The assembly's informational version, such as "1.0.0+commit".
    /// </summary>
    public static string Current { get; } =
        typeof(ApplicationVersion).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
        ?? "0.0.0";
}
