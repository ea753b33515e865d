/*
 * Checks Formula.Eval, which puts name and value pairs into an expression and returns the result
 * as text. Also checks Formula.FormatA, which returns the text after TT only when the braced
 * condition holds.
 */
using Seltetix;
using Xunit;

public class FormulaTests
{
    [Fact]
    public void EvalPutsInNamesAndComputesBrackets()
    {
        Assert.Equal("3", Formula.Eval("1+2"));
        // Names and values alternate after the expression, so with a at 3 and b at 1, 3*2+1 gives
        // "7".
        Assert.Equal("7", Formula.Eval("a*2+b", "a", 3, "b", 1));
        Assert.Equal("9", Formula.Eval("(1+2)*3"));
        Assert.Equal("3.5", Formula.Eval("7/2"));
    }

    [Fact]
    public void ProductsComeFirstAndASignAfterANumberIsTheOperator()
    {
        Assert.Equal("7", Formula.Eval("1+2*3"));
        Assert.Equal("4", Formula.Eval("10-2*3"));
        // Subtraction runs left to right: (1-2)-3 is -4, not 1-(2-3).
        Assert.Equal("-4", Formula.Eval("1-2-3"));
        Assert.Equal("3", Formula.Eval("(2*(1+2)-3)"));
        Assert.Equal("1", Formula.Eval("2*0+1"));
    }

    [Fact]
    public void BracketsPickTheLargerOrTheSmaller()
    {
        Assert.Equal("5", Formula.Eval("[3]C[5]"));
        // Between two bracketed operands, C keeps the larger value and x keeps the smaller.
        Assert.Equal("3", Formula.Eval("[1+2]x[5]"));
    }

    [Fact]
    public void FormatAGivesTheFixedTextUnlessTheConditionIsFalse()
    {
        Assert.Equal("大于三", Formula.FormatA("{a>3}TT大于三", "a", 5));
        Assert.Equal("", Formula.FormatA("{a>3}TT大于三", "a", 1));
        // Without braces the fixed message comes back in place of the text, and with no TT mark at
        // all the result is empty.
        Assert.Equal("输出格式后面没有内容", Formula.FormatA("a>3TT", "a", 5));
        Assert.Equal("", Formula.FormatA("no mark"));
        Assert.Equal("", Formula.FormatA("{x=3}TT等于三", "x", 2));
        Assert.Equal("等于三", Formula.FormatA("{x=3}TT等于三", "x", 3));
        Assert.Equal("", Formula.FormatA("{x>3 and x<9}TT中间", "x", 1));
        Assert.Equal("中间", Formula.FormatA("{x>3 and x<9}TT中间", "x", 5));
        Assert.Equal("", Formula.FormatA("{x<3 or x>9}TT中间", "x", 5));
    }
}
