/*
 * Holds one sales bill line for a report: the product, an optional colour, count, price and a
 * caller-set total.
 */
namespace ClientModel.StockTransactionSection.Sales
{
    public class SalesBillDetailsReportModel
    {
        public string ProductName { get; set; } = "";
        public string? Color { get; set; }
        public float Count { get; set; }
        public float ItemPrice { get; set; }
        public float Total { get; set; }
    }
}
