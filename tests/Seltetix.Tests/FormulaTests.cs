using Seltetix;
using Xunit;

public class FormulaTests
{
    [Fact]
    public void EvalPutsInNamesAndComputesBrackets()
    {
        Assert.Equal("3", Formula.Eval("1+2"));
        Assert.Equal("7", Formula.Eval("a*2+b", "a", 3, "b", 1));
        Assert.Equal("9", Formula.Eval("(1+2)*3"));
        Assert.Equal("3.5", Formula.Eval("7/2"));
    }

    [Fact]
    public void ProductsComeFirstAndASignAfterANumberIsTheOperator()
    {
        Assert.Equal("7", Formula.Eval("1+2*3"));
        Assert.Equal("4", Formula.Eval("10-2*3"));
        Assert.Equal("-4", Formula.Eval("1-2-3"));
        Assert.Equal("3", Formula.Eval("(2*(1+2)-3)"));
    }

    [Fact]
    public void FormatAGivesTheFixedTextUnlessTheConditionIsFalse()
    {
        Assert.Equal("大于三", Formula.FormatA("{a>3}TT大于三", "a", 5));
        Assert.Equal("", Formula.FormatA("{a>3}TT大于三", "a", 1));
        Assert.Equal("输出格式后面没有内容", Formula.FormatA("a>3TT", "a", 5));
        Assert.Equal("", Formula.FormatA("no mark"));
    }
}
