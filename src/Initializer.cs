/*
 * Extension method that maps IYandexSellerConnector to YandexSellerConnector by calling
 * RegisterSingleton on the ITypeRegistrar it is given.
 */
using Common.Define.Services.Resolver;
using Lib.NetExtension.Attributes.Code;
using MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;

namespace MELMEMEX.Services.YandexSellerConnector;

[ExportedType]
public static class Initializer
{
	#region function

	/// <summary>
	/// Call as container.Add() during setup, before anything resolves IYandexSellerConnector.
	/// </summary>
	public static void Add(this ITypeRegistrar container)
	{
		container.RegisterSingleton<IYandexSellerConnector, YandexSellerConnector>();
	}

	#endregion
}
