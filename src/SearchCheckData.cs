/*
 * Holds one entry's searchable texts, one string per field a keyword can target, each starting
 * empty rather than null.
 */
namespace ListViewCALRALIXControl
{
    public class SearchCheckData
    {
        public string Date = string.Empty;
        public string Amount =string.Empty;
        public string Company = string.Empty;
        public string Suummary = string.Empty;
        public string Account_debit = string.Empty;
        public string Subaccount_debit = string.Empty;
        public string Department_debit = string.Empty;
        public string Ctax_debit = string.Empty;
        public string Account_credit = string.Empty;
        public string Subaccount_credit = string.Empty;
        public string Department_credit = string.Empty;
        public string Ctax_credit = string.Empty;

        public override string ToString()
        {
            // Empty fields still add their separator, so blanks show as consecutive spaces.
            return string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}", Date, Amount, Company, Suummary,
             Account_debit, Subaccount_debit, Department_debit, Ctax_debit,
             Account_credit, Subaccount_credit, Department_credit, Ctax_credit);
        }
        /// <summary>
        /// Returns true only when every field is null, empty or whitespace; an entry with any one
        /// field filled is not blank.
        /// </summary>
        public bool IsBlank()
        {
            return (string.IsNullOrWhiteSpace(Date) &&
             string.IsNullOrWhiteSpace(Amount) &&
             string.IsNullOrWhiteSpace(Company) &&
             string.IsNullOrWhiteSpace(Suummary) &&
             string.IsNullOrWhiteSpace(Account_debit) &&
             string.IsNullOrWhiteSpace(Subaccount_debit) &&
             string.IsNullOrWhiteSpace(Department_debit) &&
             string.IsNullOrWhiteSpace(Ctax_debit) &&
             string.IsNullOrWhiteSpace(Account_credit) &&
             string.IsNullOrWhiteSpace(Subaccount_credit) &&
             string.IsNullOrWhiteSpace(Department_credit) &&
             string.IsNullOrWhiteSpace(Ctax_credit));
        }

    }
}
