namespace ClientModel.CustomerSection
{
    /// <summary>A month summary when CustomerBankCheckId is null, else one check of that month numbered by i.</summary>
    public class BankCollectionReportModel
    {
        public int? CustomerBankCheckId { get; set; }
        public int? i { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public float Value { get; set; }
        public string ValueByWords { get; set; } = "";
        public string? BankCheckNo { get; set; }
        public DateTime? DueDate { get; set; }
        public string? BankNameAr { get; set; }
        public string? CustomerName { get; set; }
    }
}
