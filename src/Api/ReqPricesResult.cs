/*
 * Shape of a paged prices reply: offers with their price value, discount base, currency and VAT
 * code, plus page tokens and a total count.
 */
using System;

namespace MELMEMEX.Services.YandexSellerConnector.Api;

public class ReqPricesResult
{
    public string? status { get; set; }
    public Result? result { get; set; }
    public Error[]? errors { get; set; }

    public class Error
    {
        public string? code { get; set; }
        public string? message { get; set; }
    }

    public class Offer
    {
        public string? id { get; set; }
        public Price? price { get; set; }
        public long marketSku { get; set; }
        /// <summary>
        /// Unlike the order dates, updatedAt has no converter attached, so it is read with the
        /// serializer's default DateTime handling.
        /// </summary>
        public DateTime updatedAt { get; set; }
    }

    public class Paging
    {
        public string? prevPageToken { get; set; }
        public string? nextPageToken { get; set; }
    }

    public class Price
    {
        public double value { get; set; }
        public double discountBase { get; set; }
        public string? currencyId { get; set; }
        public int vat { get; set; }
    }

    public class Result
    {
        public Offer[]? offers { get; set; }
        public Paging? paging { get; set; }
        public int total { get; set; }
    }
}
