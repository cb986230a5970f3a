/*
 * Turns one search keyword into the text to match, the field it targets and whether it excludes
 * matches. Setting Keyword does all the work: it checks for an amount comparison, lets CheckTarget
 * strip a field prefix and pick a SEARCH_TARGET, then turns a leading minus sign into IsNot.
 */
using System.Windows.Forms;

namespace ListViewCALRALIXControl
{
    public class SearchItem
    {
        private string _Keyword = string.Empty;

        public string Keyword
        {
            get
            {
                return _Keyword;
            }
            set
            {
                // An operator followed by digits, such as ">5000", targets the amount and is
                // stored whole, operator included, with no prefix or minus handling.
                if (System.Text.RegularExpressions.Regex.IsMatch(value, @"^[<>=][0-9]+"))
                {
                    Target = SEARCH_TARGET.AMOUNT;
                    _Keyword = value;
                    return;
                }
                else if (value.Length == 1)
                {
                    // A single character is kept as is and leaves Target and IsNot untouched, so
                    // "-" alone is literal text, not an exclusion.
                    _Keyword = value;
                    return;
                }

                // The prefix is removed before the minus check, so "摘要：-x" searches SUMMARY
                // excluding "x", while "-摘要：x" matches no prefix and searches ALL excluding
                // "摘要：x".
                Target = CheckTarget(ref value);
                // A remainder of just "-" fails the length test and stays literal instead of
                // becoming an empty exclusion.
                if (1 < value.Length && "-" == value.Substring(0, 1))
                {
                    IsNot = true;
                    _Keyword = value.Substring(1);
                }
                else
                {
                    _Keyword = value;
                }

            }

        }
        /// <summary>
        /// Starts as ALL; the setter overwrites it except for single-character keywords.
        /// </summary>
        public SEARCH_TARGET Target = SEARCH_TARGET.ALL;

        public bool IsNot = false;

        /// <summary>
        /// On a match it cuts exactly the prefix length from Value through the ref parameter; each
        /// dot accepts any one character, such as brackets around 借方 or 貸方. Without a match, or if
        /// anything throws, Value is unchanged and ALL is returned.
        /// </summary>
        public SEARCH_TARGET CheckTarget(ref string Value)
        {
            try
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^日付："))
                {
                    Value = Value.Substring(3);
                    return SEARCH_TARGET.DATE;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^金額："))
                {
                    Value = Value.Substring(3);
                    return SEARCH_TARGET.AMOUNT;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^会社名："))
                {
                    Value = Value.Substring(4);
                    return SEARCH_TARGET.COMPANY;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^摘要："))
                {
                    Value = Value.Substring(3);
                    return SEARCH_TARGET.SUMMARY;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^科目名.(借方.)："))
                {
                    // The prefix is always eight characters, so "科目名（借方）：abc" leaves "abc"; the 補助
                    // and 部門 prefixes are seven.
                    Value = Value.Substring(8);
                    return SEARCH_TARGET.DEBIT_ACCOUNT;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^補助.(借方.)："))
                {
                    Value = Value.Substring(7);
                    return SEARCH_TARGET.DEBIT_SUBACCOUNT;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^部門.(借方.)："))
                {
                    Value = Value.Substring(7);
                    return SEARCH_TARGET.DEBIT_DEPARTMENT;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^税区分.(借方.)："))
                {
                    Value = Value.Substring(8);
                    return SEARCH_TARGET.DEBIT_CTAX;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^科目名.(貸方.)："))
                {
                    Value = Value.Substring(8);
                    return SEARCH_TARGET.CREDIT_ACCOUNT;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^補助.(貸方.)："))
                {
                    Value = Value.Substring(7);
                    return SEARCH_TARGET.CREDIT_SUBACCOUNT;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^部門.(貸方.)："))
                {
                    Value = Value.Substring(7);
                    return SEARCH_TARGET.CREDIT_DEPARTMENT;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^税区分.(貸方.)："))
                {
                    Value = Value.Substring(8);
                    return SEARCH_TARGET.CREDIT_CTAX;
                }
                else
                {
                    return SEARCH_TARGET.ALL;
                }
            }
            catch
            {
                return SEARCH_TARGET.ALL;
            }
        }
    }
}
