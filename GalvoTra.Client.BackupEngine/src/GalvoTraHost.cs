/*
 * Runs the backup engine as an HTTPS web application bound only to the loopback address, and keeps
 * its on-disk state in one config directory. StartAsync creates the token provider first, then
 * registers services through ConfigureBuilder, binds Kestrel with the host certificate, builds and
 * configures the pipeline, starts it, and finally writes the bound URLs, API token and root CA
 * certificate into cc.json. Certificates are created when first needed: the host certificate is
 * signed by the root CA, which is itself generated and stored the first time it is asked for. The
 * config directory is resolved once and cached, so every file lands in the same place.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using GalvoTra.Client.BackupEngine.Common;
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.BackupEngine.Services;
using GalvoTra.Client.BackupEngine.Services.Excludes;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

namespace GalvoTra.Client.BackupEngine;

public class GalvoTraHost : IAsyncDisposable
{
    /// <summary>
    /// Cached config directory, filled by SetConfigDir or by the first GetConfigDir call; once set,
    /// the environment variable and OS defaults are no longer consulted.
    /// </summary>
    private string? _configDir;
    /// <summary>
    /// Stays null until StartAsync, so config loads before that read the token from disk instead of
    /// from the provider.
    /// </summary>
    private ApiTokenProvider? _apiTokenProvider;
    
    private WebApplication? _app;
    public void SetConfigDir(string configDir) => _configDir = configDir;
    
    public IServiceProvider Services => _app?.Services ?? throw new InvalidOperationException("App not started.");
    
    public WebApplication App => _app ?? throw new InvalidOperationException("App not started.");

    /// <summary>
    /// Resolution order is the value from SetConfigDir, then GALVOTRA_CONFIG_DIR, then a per-OS
    /// default; the directory is created before the result is cached.
    /// </summary>
    public string GetConfigDir()
    {
        if (_configDir != null)
            return _configDir;
        string path;
        var envPath = Environment.GetEnvironmentVariable("GALVOTRA_CONFIG_DIR");
        // An empty GALVOTRA_CONFIG_DIR is treated as unset and falls through to the per-OS
        // default.
        if (envPath != null && envPath.Length > 0)
        {
            path = envPath;
        }
        else if (OperatingSystem.IsWindows())
        {
            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ".galvotra");

        }
        else if (OperatingSystem.IsMacOS())
        {
            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalvoTra");
        }
        else // Linux
        {
            path = "/var/lib/galvotra";
        }
        
        Directory.CreateDirectory(path);
        _configDir = path;
        return _configDir;
    }

    const string RootCaPfxPassword = "<root-ca-pfx-password>";
    const string HostPfxPassword = "<host-pfx-password>";

    /// <summary>
    /// First call generates the root CA and writes rca.pfx; the freshly generated certificate is
    /// returned directly, while later calls reload it from the file with an exportable key.
    /// </summary>
    public X509Certificate2 LoadRootCA()
    {
        var path = Path.Combine(GetConfigDir(), "rca.pfx");

        if (!File.Exists(path))
        {
            var root = TlsUtils.CreateRootCertificate();
            File.WriteAllBytes(path, root.Export(X509ContentType.Pfx, RootCaPfxPassword));
            return root;
        }
        return X509CertificateLoader.LoadPkcs12FromFile(path, RootCaPfxPassword, X509KeyStorageFlags.Exportable);
    }
    /// <summary>
    /// Generates and signs host.pfx only when it is missing; in both cases the certificate returned
    /// is the one loaded back from the file.
    /// </summary>
    public X509Certificate2 LoadHostCert()
    {
        var path = Path.Combine(GetConfigDir(), "host.pfx");

        if (!File.Exists(path))
        {
            using var rootCa = LoadRootCA();
            using var rsa = RSA.Create();

            var req = new CertificateRequest(
                "CN=localhost",
                rsa,
                HashAlgorithmName.SHA256,
                RSASignaturePadding.Pkcs1);

            var sanBuilder = new SubjectAlternativeNameBuilder();
            sanBuilder.AddIpAddress(IPAddress.Loopback);        // 127.0.0.1
            sanBuilder.AddIpAddress(IPAddress.IPv6Loopback);    // ::1
            sanBuilder.AddDnsName("localhost");
            // The names cover both loopback addresses, localhost and the machine name, so a TLS
            // name check passes for any of these.
            sanBuilder.AddDnsName(Environment.MachineName);

            req.CertificateExtensions.Add(
                new X509KeyUsageExtension(
                    X509KeyUsageFlags.DigitalSignature |
                    X509KeyUsageFlags.KeyEncipherment,
                    critical: false));

            // Signed by the root CA, with a random 12-byte serial number.
            using var cert = req.Create(
                rootCa,
                DateTimeOffset.Now,
                DateTimeOffset.Now.AddYears(99),
                RandomNumberGenerator.GetBytes(12));

            // The certificate from Create carries no private key; attaching the RSA key lets the
            // exported PFX be used by Kestrel for TLS.
            using var pfxWithKey = cert.CopyWithPrivateKey(rsa);
            File.WriteAllBytes(path, pfxWithKey.Export(X509ContentType.Pfx, HostPfxPassword));
        }

        return X509CertificateLoader.LoadPkcs12FromFile(path, HostPfxPassword, X509KeyStorageFlags.DefaultKeySet);
    }

    /// <summary>
    /// A missing cc.json is written out with default values, and a null deserialization falls back
    /// to defaults; the token is always replaced from the provider or the token file rather than
    /// taken from the JSON.
    /// </summary>
    private HostConfig LoadClientConfig()
    {
        var path = Path.Combine(GetConfigDir(), "cc.json");
        HostConfig config;
        if (File.Exists(path))
        {
            var json = File.ReadAllText(path);
            config = JsonSerializer.Deserialize(json, SourceGenerationContext.Default.HostConfig) ?? new HostConfig();
        }
        else
        {
            config = new HostConfig();
            File.WriteAllText(path, JsonSerializer.Serialize(config, SourceGenerationContext.Default.HostConfig));
        }
        
        config.ApiToken = _apiTokenProvider?.Token ?? ApiTokenProvider.ReadToken(GetConfigDir());

        return config;
    }
    private void SaveClientConfig(HostConfig config)
    {
        var path = Path.Combine(GetConfigDir(), "cc.json");
        File.WriteAllText(path, JsonSerializer.Serialize(config, SourceGenerationContext.Default.HostConfig));
    }


    /// <summary>
    /// Exports only the public part of the root CA, so cc.json gives clients what they need to
    /// trust the host certificate without exposing the CA key.
    /// </summary>
    public void SaveUrls(string[] urls)
    {
        var config = LoadClientConfig();
        config.Urls = urls;
        config.ApiToken = _apiTokenProvider?.Token ?? ApiTokenProvider.ReadToken(GetConfigDir());
        
        var rootCA = LoadRootCA();
        config.RootCA = rootCA.Export(X509ContentType.Cert);
        
        SaveClientConfig(config);
    }

    public async ValueTask StartAsync(string[] args)
    {
        // Must run before ConfigureBuilder, which registers this instance with a null-forgiving
        // operator.
        _apiTokenProvider = new ApiTokenProvider(GetConfigDir());
        
        var builder = WebApplication.CreateBuilder(args);
        ConfigureBuilder(builder);
        // Default port, overridden by GALVOTRA_HOST_PORT when it parses as an integer; unparsable
        // values are ignored silently.
        var port = 57124;
        var portStr = Environment.GetEnvironmentVariable("GALVOTRA_HOST_PORT");
        if (!string.IsNullOrWhiteSpace(portStr) && int.TryParse(portStr, out int portNum))
        {
            port = portNum;
        }
        // LoadHostCert runs when Kestrel applies these options, creating the certificates on a
        // first start.
        builder.WebHost.ConfigureKestrel(options =>
        {
            options.Listen(IPAddress.Loopback, port, o =>
            {
                o.Protocols = HttpProtocols.Http1AndHttp2;
                o.UseHttps(LoadHostCert());
            });
        });

        _app = builder.Build();
        
        ConfigureApp(_app);
        
        await _app.StartAsync();

        // Read after StartAsync so the saved URLs reflect the address Kestrel actually bound.
        SaveUrls(_app.Urls.ToArray());
    }

    public async ValueTask StopAsync(CancellationToken cancellationToken = default)
    {
        if (_app != null)
            await _app.StopAsync(cancellationToken);
    }

    public async ValueTask WaitForShutdownAsync(CancellationToken cancellationToken = default)
    {
        if (_app == null) throw new InvalidOperationException("App not started.");
        await _app.WaitForShutdownAsync(cancellationToken);
    }
    
    /// <summary>
    /// The exception handler is registered first, so it wraps everything added after it; /ready
    /// answers with an empty 200 response.
    /// </summary>
    protected virtual void ConfigureApp(WebApplication app)
    {
        app.UseExceptionHandler(errorApp =>
        {
            errorApp.Run(async context =>
            {
                var logger = context.RequestServices.GetService<ILogger<GalvoTraHost>>();

                var exception = context.Features.Get<IExceptionHandlerFeature>()?.Error;
                // An RpcException chooses the status through its mapping; any other exception
                // gives 500, and the message is returned as an ErrorResponse body.
                var status = exception is RpcException rpc
                    ? (int)rpc.ToHttpStatusCode()
                    : StatusCodes.Status500InternalServerError;
                var message = exception?.Message ?? "An unexpected error occurred";

                logger?.LogError(exception, "HTTP request failed with status code {StatusCode} for {Path}", status, context.Request.Path);

                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                await JsonSerializer.SerializeAsync(
                    context.Response.Body,
                    new ErrorResponse(message),
                    BackupEngineJsonContext.Default.ErrorResponse);
            });
        });
        app.Map("/ready", (HttpContext ctx) => Task.CompletedTask)
            .AllowAnonymous();

        app.UseMiddleware<ApiTokenAuthMiddleware>();
        
        app.MapHostEndpoints();
    }

    protected virtual void ConfigureBuilder(WebApplicationBuilder builder)
    {
        // TryAdd keeps a ProfileStorageService that was registered earlier, for example by an
        // override that registers one before calling the base method.
        builder.Services.TryAddSingleton(_=>new ProfileStorageService(GetConfigDir()));
        
        builder.Services.AddSingleton<ProfilesManager>();
        builder.Services.AddScoped<HostService>();
        builder.Services.AddHostedService<ProfileScheduler>();
        builder.Services.AddSingleton<IKnownSourceProvider, KnownSourceProvider>();
        // Exclude providers are added per OS, and several can be registered together; on macOS
        // none are added.
        if (OperatingSystem.IsLinux())
            builder.Services.AddTransient<IExcludeProvider, LinuxSystemExcludes>();
        
        if (OperatingSystem.IsWindows())
        {
            builder.Services.AddTransient<IExcludeProvider, WindowsSystemExcludes>();
            builder.Services.AddTransient<IExcludeProvider, WindowsVSSExcludes>();
        }
        
        builder.Services.AddSingleton<IApiTokenProvider>(_apiTokenProvider!);
        builder.Services.ConfigureHttpJsonOptions(options =>
        {
            // Inserting at index 0 makes the source-generated context the first resolver consulted
            // for request and response JSON.
            options.SerializerOptions.TypeInfoResolverChain.Insert(0, BackupEngineJsonContext.Default);
        });
    }
    
    /// <summary>
    /// Disposes only the application; StopAsync is a separate call.
    /// </summary>
    public virtual async ValueTask DisposeAsync()
    {
        if (_app != null)
            await _app.DisposeAsync();
    }
}
