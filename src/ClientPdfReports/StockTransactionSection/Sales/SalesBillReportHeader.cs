/*
 * Holds the values of one sales bill as init-only properties; nothing here computes or checks
 * them, so how Total relates to GrandTotal, ShipmentPrice and AdditionalExpenses is whatever the
 * caller sets.
 */
using ClientPdfReports.Common;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace ClientPdfReports.StockTransactionSection.Sales
{
    public class SalesBillReportHeader
    {
        public string SalesBillCode { get; init; }
        public string CustomerName { get; init; }
        public string CustomerCode { get; init; }
        public string CustomerPhone { get; init; }
        public string SellerName { get; init; }
        /// <summary>
        /// ReleaseDate is a DateTime rather than preformatted text, so the code that prints it
        /// decides the format.
        /// </summary>
        public DateTime ReleaseDate { get; init; }
        public float TotalBeforeDiscount { get; init; }
        public float TotalAfterDiscount { get; init; }
        public float GrandTotal { get; init; }
        public float ShipmentPrice { get; init; }
        public float AdditionalExpenses { get; init; }
        public float Total { get; init; }
        public string MoneyWord { get; init; }
        public float ItemsCount { get; init; }
    }
}
