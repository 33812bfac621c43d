/*
 * Shape of a paged offer-mappings reply. Each entry pairs the seller's offer with its market
 * mapping. The offer carries its SKU, descriptive fields, barcodes, pictures, sizes and processing
 * status; the mapping carries the market SKU, an optional model and a category. Paging carries
 * only a next-page token, so pages can only be read forward.
 */
namespace MELMEMEX.Services.YandexSellerConnector.Api;

public class ReqProductsResult
{
    public string? status { get; set; }
    public Result? result { get; set; }
    public Error[]? errors { get; set; }

    public class Error
    {
        public string? code { get; set; }
        public string? message { get; set; }
    }

    public class Mapping
    {
        public long marketSku { get; set; }
        /// <summary>
        /// Nullable, unlike marketSku and categoryId, so a missing model stays null instead of
        /// becoming 0.
        /// </summary>
        public long? modelId { get; set; }
        public long categoryId { get; set; }
    }

    public class Offer
    {
        public string? name { get; set; }
        public string? shopSku { get; set; }
        public string? category { get; set; }
        public string? vendor { get; set; }
        public string? description { get; set; }
        public string[]? barcodes { get; set; }
        public string[]? pictures { get; set; }
        public WeightDimensions? weightDimensions { get; set; }
        public ProcessingState? processingState { get; set; }
        public string? availability { get; set; }
        /// <summary>
        /// Shelf life appears both as a plain day count and as the structured ShelfLife below. The
        /// two are not reconciled here.
        /// </summary>
        public long? shelfLifeDays { get; set; }
        public ShelfLife? shelfLife { get; set; }
    }

    public class OfferMappingEntry
    {
        public Offer? offer { get; set; }
        public Mapping? mapping { get; set; }
    }

    public class Paging
    {
        public string? nextPageToken { get; set; }
    }

    public class ProcessingState
    {
        public string? status { get; set; }
    }

    public class Result
    {
        public Paging? paging { get; set; }
        public OfferMappingEntry[]? offerMappingEntries { get; set; }
    }

    public class ShelfLife
    {
        public int timePeriod { get; set; }
        public string? timeUnit { get; set; }
        public string? comment { get; set; }
    }

    /// <summary>
    /// Plain doubles here, unlike the nullable sizes in ReqFullProductInfosResult, so absent sizes
    /// read as 0.
    /// </summary>
    public class WeightDimensions
    {
        public double length { get; set; }
        public double width { get; set; }
        public double height { get; set; }
        public double weight { get; set; }
    }
}
