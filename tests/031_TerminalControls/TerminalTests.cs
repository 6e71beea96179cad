/*
 * Exercises the terminal's expression evaluator, its line expansion, its index-list helpers and
 * its history buffer through their public calls. Evaluator and helper cases run alone, while the
 * TerminalMessage cases connect the simulated controller first and disconnect in a finally block.
 * Messages drains a TerminalMessage's queue so each case can compare the exact lines sent, in
 * order. The evaluator keeps its last answer across calls, so ANS and GetLastAnswer depend on the
 * statement just before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using TerminalControls;
using Tests.GeneralComms;
using Xunit;

namespace Tests.Terminal
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel, which keeps the shared loopback server
    /// and simulator connection to one test at a time.
    /// </summary>
    [Collection("loopback server")]
    public class TerminalTests
    {
        private static double Eval(string expression) => MathExpressionEvaluator.Evaluate(expression);

        [Fact]
        public void MathExpressionEvaluator_Precedence_Literals_XorAndPower_Functions()
        {
            Assert.Equal(7, Eval("1+2*3"));
            Assert.Equal(9, Eval("(1+2)*3"));
            Assert.Equal(255, Eval("0xFF|0x0F"));
            Assert.Equal(10, Eval("0b1010"));
            // ^ is bitwise XOR here, not power: 2 XOR 8 (0010 ^ 1000) gives 10, while power is
            // written **.
            Assert.Equal(10, Eval("2^8"));
            Assert.Equal(1024, Eval("2**10"));
            Assert.Equal(1, Eval("7%3"));
            Assert.Equal(2, Eval("10*3%4"));
            // * and % share a level and go left to right, and the remainder keeps the dividend's
            // sign: 10*-3 is -30, and -30 % 4 is -2.
            Assert.Equal(-2, Eval("10*-3%4"));
            Assert.Equal(5, Eval("MAX(1,5,3)"));
            // The second argument of ROUND is the number of decimal places: 10/3 rounded to 2
            // places is 3.33.
            Assert.Equal(3.33, Eval("ROUND(10/3,2)"), 10);
            Assert.Equal(Math.Sqrt(Math.PI * 2), Eval("SQRT(PI*2)"), 10);
            Assert.Equal(256, Eval("1<<8"));
            // A comparison that holds yields 1.
            Assert.Equal(1, Eval("5>3"));
        }

        [Fact]
        public void HexLiteralHoldingZeroB_IsNotTakenForABinaryLiteral()
        {
            // The literal contains the pair 0B after its first digit, yet the whole token must
            // read as one hex value, 4277.
            Assert.Equal(0x10B5, Eval("0x10B5"));
        }

        [Fact]
        public void SubstituteParameterValue_ReplacesTheWholeNameOnly()
        {
            // Only the standalone name A is replaced and the A inside MAX stays, so MAX(A,1)+A
            // becomes MAX(2,1)+2.
            Assert.Equal("MAX(2,1)+2", MathExpressionEvaluator.SubstituteParameterValue("MAX(A,1)+A", "A", "2"));
        }

        [Fact]
        public void PureMathLine_IsAnsweredWithoutTheController_AndBecomesAns()
        {
            // Division by zero does not throw; EvaluateWithResult reports it through ErrorMessage
            // instead.
            Assert.Equal("Result is positive infinity (overflow)", MathExpressionEvaluator.EvaluateWithResult("1/0").ErrorMessage);

            Assert.True(TerminalMessageTestHelper.TryEvaluatePureMath("2**8", out double? result, out string text));
            Assert.Equal(256, result);
            Assert.Equal("256", text);
            // ANS holds the previous pure-math result, so ANS+1 right after 2**8 gives 257.
            Assert.True(TerminalMessageTestHelper.TryEvaluatePureMath("ANS+1", out result, out _));
            Assert.Equal(257, result);

            // A bare parameter name, a parameter inside an expression and a line starting with *
            // are all refused as pure math.
            Assert.False(TerminalMessageTestHelper.IsPureMathExpression("AVel"));
            Assert.False(TerminalMessageTestHelper.IsPureMathExpression("AVel/1000"));
            Assert.False(TerminalMessageTestHelper.IsPureMathExpression("*MotorOn"));
        }

        /// <summary>
        /// Calls GetNextMessage until it returns null and collects the queued commands in send
        /// order; the out value is discarded because only the texts are compared.
        /// </summary>
        private static List<string> Messages(TerminalMessage tm)
        {
            var list = new List<string>();
            string msg;
            while ((msg = tm.GetNextMessage(out _)) != null)
                list.Add(msg);
            return list;
        }

        [Fact]
        public void TerminalLine_WithArrayRangeAndMath_ExpandsIntoTheCommandsSent()
        {
            // Disconnect sits in finally so that a failed assertion does not leave the connection
            // open for the next test in the collection.
            SimController.Connect();
            try
            {
                // A range index expands into one read per element, 1 through 3. The whole line is
                // kept as MultiArrayMathExpression so that *2 can be applied to each reply:
                // ApplyMultiArrayMath("5") gives 10.
                var range = new TerminalMessage("AUserParam[1-3]*2", null);
                Assert.Equal("AUserParam[1-3]*2", range.MultiArrayMathExpression);
                Assert.Equal(new[] { "AUserParam[1]", "AUserParam[2]", "AUserParam[3]" }, Messages(range));
                Assert.Equal(10, range.ApplyMultiArrayMath("5"));

                // The right side of an assignment is evaluated before sending: 0x10|1 is 16|1 =
                // 17, so the line sent is AUserParam[2]=17.
                var assign = new TerminalMessage("AUserParam[2]=0x10|1", null);
                Assert.Equal(17, assign.ReplacedValue);
                Assert.Equal(new[] { "AUserParam[2]=17" }, Messages(assign));

                // When an index holds an expression, its parameter is sent first.
                // ResolveExpression, given ANum's reply 2, computes 2+1 and rebuilds the line as
                // AUserParam[3].
                var index = new TerminalMessage("AUserParam[ANum+1]", null);
                Assert.Equal("ANum", index.PendingExpressionQuery);
                Assert.Equal(new[] { "ANum" }, Messages(index));
                Assert.True(index.ResolveExpression("2", out string resolved));
                Assert.Equal("AUserParam[3]", resolved);

                // Each parameter in a math line is queried on its own. Once both replies are set,
                // 1 + (-3)*2 = -5 is evaluated and becomes the evaluator's last answer.
                var sum = new TerminalMessage("AUserParam[1]+BUserParam[1]*2", null);
                Assert.Equal(new[] { "AUserParam[1]", "BUserParam[1]" }, sum.PendingMathParameters);
                Assert.Equal(new[] { "AUserParam[1]", "BUserParam[1]" }, Messages(sum));
                sum.SetResolvedMathParameters(new Dictionary<string, double> { { "AUserParam[1]", 1 }, { "BUserParam[1]", -3 } });
                Assert.False(sum.HasPendingMathParameters);
                Assert.Equal(-5, MathExpressionEvaluator.GetLastAnswer());

                Assert.Equal(new[] { "AUserParam[1]=0", "AUserParam[2]=0" }, Messages(new TerminalMessage("AUserParam[1-2]=0", null)));
            }
            finally
            {
                SimController.Disconnect();
            }
        }

        [Fact]
        public void TerminalHelperMethods_IndexListsAndRanges()
        {
            // Comma-separated items and inclusive ranges are flattened in order: 1, then 3-5 as 3,
            // 4, 5, then 8.
            Assert.Equal(new[] { 1, 3, 4, 5, 8 }, TerminalHelperMethods.GetListOfIndexesOutOfString("1,3-5,8"));
            // A range whose ends are equal or reversed throws instead of yielding one index or
            // none.
            Assert.Throws<Exception>(() => TerminalHelperMethods.GetListOfIndexesOutOfString("4-4"));
            Assert.Throws<Exception>(() => TerminalHelperMethods.GetListOfIndexesOutOfString("5-3"));
            // A star or a range inside the brackets counts as reading many items, with or without
            // an assignment; a single index or a negative one does not.
            Assert.True(TerminalHelperMethods.IsGetAllArrayItems("AVP[*]"));
            Assert.True(TerminalHelperMethods.IsGetAllArrayItems("AVP[1-6]=0"));
            Assert.False(TerminalHelperMethods.IsGetAllArrayItems("AVP[2]"));
            Assert.False(TerminalHelperMethods.IsGetAllArrayItems("AVP[-2]"));
        }

        [Fact]
        public void TerminalDataHandler_BrowsesHistoryByPrefix_AndTrimsToHalf()
        {
            var tdh = new TerminalDataHandler();
            foreach (var c in new[] { "AVel", "APos", "AVel", "AVel=5", "AVel=5" })
                tdh.AddToLast100Commands(c);
            // The prefix of the first step holds until cleared; "APos" is passed over.
            Assert.Equal("AVel=5", tdh.GetPrevCommand("AV"));
            Assert.Equal("AVel", tdh.GetPrevCommand("ignored"));
            // The older AVel is reached two steps back, and the repeated AVel=5 gave only one
            // step. GetNextCommand then walks forward through the same matches, AVel and then
            // AVel=5.
            Assert.Equal("AVel", tdh.GetPrevCommand(""));
            Assert.Equal("AVel", tdh.GetNextCommand(""));
            Assert.Equal("AVel=5", tdh.GetNextCommand(""));
            tdh.ClearPartText();
            // After ClearPartText the prefix is taken afresh from the argument, and nothing starts
            // with X, so the result is null.
            Assert.Null(tdh.GetPrevCommand("X"));
            // From an empty box every older command is reached.
            tdh.ClearPartText();
            Assert.Equal("AVel=5", tdh.GetPrevCommand(""));
            // The prefix is the empty text of the first step, so the text passed here does not
            // filter, and APos is reached after the second AVel.
            Assert.Equal("AVel", tdh.GetPrevCommand("AVel=5"));
            Assert.Equal("APos", tdh.GetPrevCommand("AVel"));

            // Each line is 1000 characters including its newline. A hundred of them report no
            // trim; the next one makes AddTerminalText return true and leaves CharCount at exactly
            // half of MaxNumOfChars.
            var line = new string('x', 999) + "\n";
            for (int i = 0; i < 100; i++)
                Assert.False(tdh.AddTerminalText(line));
            Assert.True(tdh.AddTerminalText(line));
            Assert.Equal(TerminalDataHandler.MaxNumOfChars / 2, tdh.CharCount);
        }
    }
}
