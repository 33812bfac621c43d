// Stand-in for the maker's Common.Define library, which can't be had here: only the members that
// the connector uses.
using System.Text.Json.Serialization;

namespace Common.Define.Domain
{
    public static class JsonConvertersRegistry
    {
        /// <summary>
        /// No shared converter is needed: the Api classes name theirs in attributes.
        /// </summary>
        public static JsonConverter[] KnownConverters { get; } = [];
    }
}

namespace Common.Define.Domain.Types
{
    public enum ShopType
    {
        ReadyToShip,
    }
}

namespace Common.Define.Domain.Misc.Shops
{
    public static class KnownShops
    {
        public record KnownShopInfo(long Id, string Name, string KnownCompany);

        public static KnownShopInfo YandexSvoyDom { get; } = new(1, "Yandex Svoy Dom", "Svoy Dom");
    }
}

namespace Common.Define.Services
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class UsedByResolverAttribute : Attribute;
}

namespace Common.Define.Services.Resolver
{
    public interface ITypeRegistrar
    {
        void RegisterSingleton<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService;
    }
}

namespace Common.Define.Services.DownloadCache
{
    public enum DownloadServiceCacheMode
    {
        UseCache,
    }

    public interface IDownloadCache
    {
        /// <summary>
        /// The cached text, or null when nothing is cached under the key.
        /// </summary>
        string? GetString(string key, DownloadServiceCacheMode mode);

        void Set(string key, string value);
    }
}
