/*
 * Carries the preformatted strings that the bank collection PDF prints in its header and footer.
 */
namespace ClientPdfReports.CustomerSection
{
    public sealed class BankCollectionReportHeader
    {
        public string ClientName { get; init; }
        public string ReportDate { get; init; }
        public string Total { get; init; }
        public string TotalByWords { get; init; }
    }
}
