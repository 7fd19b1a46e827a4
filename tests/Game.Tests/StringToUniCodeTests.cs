using Xunit;

public class StringToUniCodeTests
{
    // Account sends every name and text through ToUnicodeString and reads them back with FromUnicodeString.
    [Fact]
    public void NamesSurviveTheRoundTrip()
    {
        // Mixes CJK, ASCII, a space and punctuation; all must return unchanged.
        Assert.Equal("游客3f2a 乱斗酷跑!", "游客3f2a 乱斗酷跑!".ToUnicodeString().FromUnicodeString());
    }
}
