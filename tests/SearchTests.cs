/*
 * Checks how SearchItem splits a keyword into a target field, an exclusion flag and the text, and
 * how SearchCheckData decides it is blank and formats itself.
 */
using ListViewCALRALIXControl;
using Xunit;

public class SearchTests
{
    [Fact]
    public void KeywordsNameTheirFieldAndMinusExcludes()
    {
        // A field label before the full-width colon picks the target. A minus after the colon sets
        // IsNot and is removed from the keyword. A leading ">" selects AMOUNT, and a lone minus
        // stays plain text searched in all fields.
        var summary = new SearchItem() { Keyword = "摘要：-交通" };
        Assert.Equal((SEARCH_TARGET.SUMMARY, true, "交通"), (summary.Target, summary.IsNot, summary.Keyword));

        var credit = new SearchItem() { Keyword = "税区分（貸方）：課税" };
        Assert.Equal((SEARCH_TARGET.CREDIT_CTAX, false, "課税"), (credit.Target, credit.IsNot, credit.Keyword));

        var amount = new SearchItem() { Keyword = ">5000" };
        Assert.Equal((SEARCH_TARGET.AMOUNT, ">5000"), (amount.Target, amount.Keyword));

        var minus = new SearchItem() { Keyword = "-" };
        Assert.Equal((SEARCH_TARGET.ALL, false, "-"), (minus.Target, minus.IsNot, minus.Keyword));
    }

    [Fact]
    public void AnEntryIsBlankOnlyWhenEveryFieldIsBlank()
    {
        Assert.True(new SearchCheckData() { Company = " " }.IsBlank());
        var entry = new SearchCheckData() { Date = "2030-03-04", Amount = "1500", Company = "ABC" };
        Assert.False(entry.IsBlank());
        // The fields are joined with single spaces, so the empty ones leave the trailing spaces.
        Assert.Equal("2030-03-04 1500 ABC         ", entry.ToString());
    }
}
