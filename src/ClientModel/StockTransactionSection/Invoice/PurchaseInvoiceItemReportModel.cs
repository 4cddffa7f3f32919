/*
 * Holds one purchase invoice line for a report: the product, its unit and an optional barcode,
 * with price, discount, count and a total the caller sets.
 */
namespace ClientModel.StockTransactionSection.Invoice
{
    public class PurchaseInvoiceItemReportModel
    {
        public string? BarCode { get; set; }
        public string ProductName { get; set; } = "";
        public string ProductUnit { get; set; } = "";
        public float ItemPrice { get; set; }
        public float ItemDiscount { get; set; }
        public float Count { get; set; }
        public float Total { get; set; }
    }
}
