/*
 * Builds a provider the way the host does and checks what the connector's registration gives: a
 * connector shared between resolves and a single shop with the known shop's id, default warehouse
 * 550770 and type ReadyToShip.
 */
using Common.Define.Domain.Misc.Shops;
using Common.Define.Domain.Types;
using Common.Define.Services.DownloadCache;
using Host;
using MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;
using MELMEMEX.Services.YandexSellerConnector;
using Microsoft.Extensions.DependencyInjection;

namespace Tests;

public class RegistrationTests
{
    /// <summary>
    /// Joins the connector as the host does: its registrar over a service collection that holds
    /// the download cache.
    /// </summary>
    public static IServiceProvider CreateHost()
    {
        var services = new ServiceCollection();
        // The cache goes in before the provider is built, because the host supplies it; Market
        // also builds its connector through this method.
        services.AddSingleton<IDownloadCache, MemoryDownloadCache>();
        new ServiceCollectionTypeRegistrar(services).Add();
        return services.BuildServiceProvider();
    }

    [Fact]
    public void AddRegistersOneSharedConnectorThatListsTheConfiguredShop()
    {
        var host        = CreateHost();
        var connector   = host.GetRequiredService<IYandexSellerConnector>();

        // Both resolves return the same instance, because the registrar adds every type as a
        // singleton.
        Assert.Same(connector, host.GetRequiredService<IYandexSellerConnector>());
        var shop        = Assert.Single(connector.GetShops());
        Assert.Equal(KnownShops.YandexSvoyDom.Id, shop.Id);
        Assert.Equal(550770, shop.DefaultWarehouseId);
        Assert.Equal(ShopType.ReadyToShip, shop.ShopType);
    }
}
