// Stand-ins for the host program's parts that load the connector: its type registrar, over a
// Microsoft.Extensions.DependencyInjection service collection, and its download cache, in memory.
using System.Collections.Concurrent;
using Common.Define.Services.DownloadCache;
using Common.Define.Services.Resolver;
using Microsoft.Extensions.DependencyInjection;

namespace Host;

public class ServiceCollectionTypeRegistrar(IServiceCollection services) : ITypeRegistrar
{
    public void RegisterSingleton<TService, TImplementation>()
        where TService : class
        where TImplementation : class, TService
        => services.AddSingleton<TService, TImplementation>();
}

public class MemoryDownloadCache : IDownloadCache
{
    private readonly ConcurrentDictionary<string, string> _values = new();

    public string? GetString(string key, DownloadServiceCacheMode mode) => _values.GetValueOrDefault(key);

    public void Set(string key, string value) => _values[key] = value;
}
