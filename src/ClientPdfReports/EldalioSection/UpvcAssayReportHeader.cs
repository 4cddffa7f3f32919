/*
 * Holds the header values of an assay report in a sealed object whose properties can only be set
 * during object initialization, so a header cannot change after it is built.
 */
namespace ClientPdfReports.EldalioSection
{
    public sealed class UpvcAssayReportHeader
    {
        public string AssayCode { get; init; }
        public string CustomerName { get; init; }
        public string SellerName { get; init; }
        public string CustomerAddress { get; init; }
        public string PriceListNotes { get; init; }
        public string CustomerCode { get; init; }
        public string CustomerPhone { get; init; }
        public string ReleaseDate { get; init; }
        /// <summary>
        /// Total and Subtotal are the only numeric fields; every other value, including
        /// ReleaseDate, is stored as a string.
        /// </summary>
        public decimal Total { get; init; }
        public decimal Subtotal { get; init; }
        public string MoneyWord { get; init; }
        public string MeterTotal { get; init; }
        public string MeterMoney { get; init; }
    }
}
