/*
 * Holds the header fields of a purchase invoice report as init-only properties, so they are set
 * once in an object initializer and then only read.
 */
using ClientModel.StockTransactionSection.Invoice;
using System;

namespace ClientPdfReports.StockTransactionSection
{
    public sealed class PurchaseInvoiceReportHeader
    {
        public string InvoiceCode { get; init; }
        public string SupplierName { get; init; }
        public string SupplierCode { get; init; }
        public string SupplierMobile { get; init; }
        public DateTime ReleaseDate { get; init; }
        public string ClientName { get; init; }
    }
}
