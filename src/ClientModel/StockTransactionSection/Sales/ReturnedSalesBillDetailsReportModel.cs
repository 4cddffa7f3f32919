/*
 * Holds one returned sales bill line for a report, with a Total stored as given rather than
 * computed.
 */
namespace ClientModel.StockTransactionSection.Sales
{
    public class ReturnedSalesBillDetailsReportModel
    {
        public string? BarCode { get; set; }
        public string ProductName { get; set; } = "";
        public float ItemPrice { get; set; }
        public float Count { get; set; }
        public float Total { get; set; }
    }
}
