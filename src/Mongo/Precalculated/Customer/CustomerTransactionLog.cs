/*
 * Holds one customer transaction entry as stored: code, date, type, optional notes, debit, credit
 * and balance. Nothing here computes them.
 */
namespace Mongo.Precalculated.Customer
{
    public class CustomerTransactionLog
    {
        public int Code { get; set; }
        public DateTime Date { get; set; }
        public string Type { get; set; } = "";
        public string? Notes { get; set; }
        public float Debit { get; set; }
        public float Credit { get; set; }
        public float Balance { get; set; }
    }
}
