using Xunit;

namespace Tests
{
    /// <summary>The rules the jobs rest on: amount entry on the tài xỉu table, abbreviated labels.</summary>
    [Collection("server")]
    public class RuleTests
    {
        readonly ServerFixture server;
        public RuleTests(ServerFixture server) { this.server = server; }

        [Fact]
        public void TaiXiuAmountEntry_CapsAtTenDigits_SetReplaces_BackspaceAndDigits()
        {
            using (Client c = LogInTests.LoggedIn(server, LogInTests.NewAccount(server)))
            {
                // The empty Do only moves the print mark; 12 s covers the 5 s betting countdown
                // the fixture sets.
                c.Do().Expect("txtTimeTaiXiu = 5", 12);
                // Two 500,000,000 presses make 1,000,000,000; the third would give 1,500,000,000,
                // past ten digits, and is refused.
                c.Do("click DoProgress.clickOrderButton 0", "click DoProgress.ClickNumber 500000000", "click DoProgress.ClickNumber 500000000",
                    "click DoProgress.ClickNumber 500000000").Expect("btnButton0/0 =  1,000,000,000");
                Assert.False(c.Printed("1,500,000,000"));
                c.Do("click DoProgress.ReturnLastNumber").Expect("btnButton0/0 =  100,000,000");
                c.Do("click DoProgress.doProgress 20000").Expect("btnButton0/0 =  20,000");
                // Backspace turned 1,000,000,000 into 100,000,000; doProgress replaced the amount;
                // appending 5 turns 20,000 into 200,005.
                c.Do("click DoProgress.ProgressOneNumber 5").Expect("btnButton0/0 =  200,005");
                c.Do("click DoProgress.clickOrderButton 1").Expect("btnButton0/0 = Đặt").Expect("btnButton1/0 = 0");
                // choosing the same side again starts its amount from the 0 its label shows
                c.Do("click DoProgress.clickOrderButton 0", "click DoProgress.ClickNumber 1000", "click DoProgress.clickOrderButton 0",
                    "click DoProgress.ClickNumber 1000").Expect("btnButton0/0 =  1,000");
            }
        }

        [Theory]
        [InlineData(999f, "999")]
        [InlineData(-2500f, "-3K")]
        public void AbbreviatedLabels_FloorToTheLargestUnit(float value, string label)
        {
            // -2500 gives -3K: -2.5 is floored to -3, not cut toward zero.
            Assert.Equal(label, DoProgress.AbbrevationUtility.AbbreviateNumber(value));
        }
    }
}
