using Xunit;

public class StringToUniCodeTests
{
    // Account sends every name and text through ToUnicodeString and reads them back with FromUnicodeString.
    [Theory]
    [InlineData("January")]
    [InlineData("游客3f2a 乱斗酷跑!")]
    public void NamesSurviveTheRoundTrip(string name)
    {
        Assert.Equal(name, name.ToUnicodeString().FromUnicodeString());
    }
}
