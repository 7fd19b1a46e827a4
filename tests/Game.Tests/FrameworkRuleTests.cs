/*
 * Calls framework classes directly, in process. It checks how CSV rows split, how guest names are
 * made from ids, the DES round trip of save text, and when models dispatch update events.
 */
using Xunit;

// Rules of the framework classes that the data tables, the guest name and the models rest on.
public class FrameworkRuleTests
{
    [Fact]
    public void ParseRowSplitsOnCommasOutsideQuotes()
    {
        // A quoted field keeps its comma, doubled quotes become one quote, and the trailing \r
        // leaves an empty last field.
        Assert.Equal(new[] { "Run", "1", "a,b", "say \"hi\"", "" }, GHTool.ParseRow("Run,1,\"a,b\",\"say \"\"hi\"\"\",\r"));
    }

    [Fact]
    public void GuestNamesAreStableAndDistinctPerAccount()
    {
        Assert.Equal(SymmetricMethod.EncryptID(7), SymmetricMethod.EncryptID(7));
        Assert.NotEqual(SymmetricMethod.EncryptID(7), SymmetricMethod.EncryptID(8));
        // A negative id still yields a non-empty name.
        Assert.NotEmpty(SymmetricMethod.EncryptID(-1));
    }

    [Fact]
    public void SaveDataSurvivesDesEncryption()
    {
        string saved = StringEncryption.EncryptDES("1,2;3.乱斗", "YOUR_KEY");
        Assert.NotEqual("1,2;3.乱斗", saved);
        Assert.Equal("1,2;3.乱斗", StringEncryption.DecryptDES(saved, "YOUR_KEY"));
    }

    private class CountModel : BaseModel
    {
        public void Set(int oldValue, int newValue)
        {
            // Goes through the base dispatcher, as real models do.
            DispatchValueUpdateEvent(new ValueUpdateEventArgs { key = "count", oldValue = oldValue, newValue = newValue });
        }
    }

    [Fact]
    public void ModelsDispatchUpdatesUntilDestroyed()
    {
        CountModel model = new CountModel();
        string seen = null;
        model.ValueUpdateEvent += (sender, e) => seen = e.key + ":" + e.oldValue + "->" + e.newValue;
        model.Set(1, 2);
        Assert.Equal("count:1->2", seen);
        // After Destroy, handlers that were already subscribed receive nothing.
        model.Destroy();
        seen = null;
        model.Set(2, 3);
        Assert.Null(seen);
    }
}
