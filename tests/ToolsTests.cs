using System.Collections.Generic;
using Xunit;

/// <summary>The shared helpers' rules (Tools) that the pages and layouts rest on.</summary>
public class ToolsTests
{
    [Fact]
    public void OutTestsPassOnlyWhatNoListedValueMatches()
    {
        var _pair = new KeyValuePair<string, int>("a", 5);
        var _dictionary = new Dictionary<string, string> { ["a"] = "1", ["b"] = "2" };
        Assert.Equal((false, true), (Tools.TestStringOut("a", "b", "a"), Tools.TestStringOut("c", "b", "a")));
        Assert.Equal((0, 5), (Tools.TestKeyValueOut<int>(_pair, "b", "a"), Tools.TestKeyValueOut<int>(_pair, "b", "c")));
        Assert.Equal("2", Tools.TestDictionaryOut(_dictionary, "a", "c"));
    }

    [Fact]
    public void BuffersOfAnotherLengthDifferAndInnerZerosAreSaidOnce()
    {
        Assert.True(Tools.IsSaveBuffDiffButIgnoreSmall(new float[] { 0, 0 }, new float[] { 0, 0, 0 }));
        Assert.Equal("一千零一", Tools.NumberToChineseCount("1001", true));
    }

    [Fact]
    public void FixNumberCutsAtItsDigitAndKeepsTheDigitsAbove()
    {
        Assert.Equal((0.251f, -0.251f, 0.25f), (Tools.FixNumber(0.251f, 3), Tools.FixNumber(-0.251f, 3), Tools.FixNumber(0.2519f)));
    }
}
