/*
 * Carries the header fields of a returned sales bill as init-only properties; Total and ItemsCount
 * are floats, and the bill document prints both with two decimals.
 */
using System;

namespace ClientPdfReports.StockTransactionSection
{
    public sealed class ReturnedSalesBillReportHeader
    {
        public string Code { get; init; }
        public string SalesBillCode { get; init; }
        public string CustomerName { get; init; }
        public string CustomerCode { get; init; }
        public DateTime ReleaseDate { get; init; }
        public float Total { get; init; }
        public string MoneyWord { get; init; }
        public float ItemsCount { get; init; }
    }
}
