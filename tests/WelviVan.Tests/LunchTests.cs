/*
 * Covers the meal balance page, deposits by new card, new bank account and saved method, amount
 * checks, and the menu tabs. Account rows give fees and limits in hundredths: a fee percent of 350
 * is 3.5%, 150 is $1.50, and the deposit limits 500 and 10000 mean $5.00 and $100.00. OpenDeposit
 * builds a session from the given rows, logs in and opens the deposit page through the side menu.
 * Card and Enter then fill the payment fields before a test taps Submit. The caller disposes the
 * returned session.
 */
using Xunit;

namespace WelviVan.Tests
{
    /// <summary>Meal balance, lunch deposits by card and bank, and the breakfast and lunch menus.</summary>
    public class LunchTests
    {
        // The family account (fees 3.5% + $1.50, deposits $5-$100) and Tom's own account.
        const string Accounts = @"""LunchAccounts"": [
  { ""FamRefNum"": ""1"", ""StuRefNum"": ""0"", ""IsStudentAccount"": ""False"", ""LunchBalance"": ""4.00"", ""IsAllowOnlinePayment"": ""True"", ""public_key"": ""pk_lake"",
    ""ConvenienceFeePecent"": ""350"", ""ConvenienceFeeFlat"": ""150"", ""MinDepositAmount"": ""500"", ""MaxDepositAmount"": ""10000"" },
  { ""FamRefNum"": ""1"", ""StuRefNum"": ""12"", ""IsStudentAccount"": ""True"", ""LunchBalance"": ""-1.50"", ""IsAllowOnlinePayment"": ""True"", ""public_key"": ""pk_lake"",
    ""ConvenienceFeePecent"": ""0"", ""ConvenienceFeeFlat"": ""0"", ""MinDepositAmount"": ""500"", ""MaxDepositAmount"": ""10000"" } ]";

        /// <summary>
        /// Begins with a comma so it can be appended to Accounts inside the same braces. It gives
        /// family 1 an existing payment customer with one saved card.
        /// </summary>
        const string SavedCard = @", ""PaymentCustomers"": [ { ""FamRefNum"": ""1"", ""CustomerPaymentID"": ""cus_lake"", ""first_name"": ""Ann"", ""last_name"": ""Lake"",
  ""email"": ""ann@example.com"", ""Methods"": [ { ""PaymentMethodID"": ""pm_lake"", ""AccountData"": ""Card ending in 4242"" } ] } ]";

        /// <summary>
        /// Wraps the rows in braces to make the JSON object AppSession expects.
        /// </summary>
        static AppSession OpenDeposit(string rows)
        {
            var app = new AppSession("{" + rows + "}");
            app.LogIn();
            app.Do("tap menu.png");
            app.Do("tap Meal Balance");
            app.Do("tap Deposit");
            return app;
        }

        static void Card(AppSession app)
        {
            // A card number ending in 1111, which is the ending the confirmation reports.
            app.Do("type Card Number 4111111111111111");
            app.Do("type CSC 123");
            app.Do("pick Exp Month March");
            app.Do("pick Exp Year 2040");
        }

        static void Enter(AppSession app, string amount)
        {
            app.Do("type First Name Ann");
            app.Do("type Last Name Lake");
            app.Do("type Email ann@example.com");
            app.Do("type Deposit Amount " + amount);
        }

        [Fact]
        public void MealBalanceShowsTheFamilyAccountAndEachChildsAccount()
        {
            using (var app = new AppSession("{" + Accounts + "}"))
            {
                app.LogIn();
                app.Do("tap menu.png");
                var screen = app.Do("tap Meal Balance");

                // Carriage returns are removed so the match works with either line-ending style. A
                // negative balance shows as -$1.50.
                Assert.Contains("Lake Family Account\n$4.00\nTom Student Account\n-$1.50", screen.Replace("\r", ""));
                Assert.Contains("[Deposit]", screen);
            }
        }

        [Fact]
        public void NewCardDepositMakesTheCustomerChargesTheTokenAndRaisesTheBalance()
        {
            using (var app = OpenDeposit(Accounts))
            {
                Assert.Contains("Payment Method: {New Account}", app.Screen);
                Card(app);
                Enter(app, "20");
                // $20 plus 3.5% ($0.70) plus the flat $1.50 gives $22.20. The deposited amount
                // alone is added to the $4.00 balance, giving $24.00.
                Assert.Contains("Total: $22.20", app.Screen);

                var screen = app.Do("tap Submit");
                Assert.Contains("$20.00 was deposited; the new balance is $24.00. $22.20 was charged to Card ending in 1111.", screen);
                Assert.Contains("Thank you. Your payment was successful.", screen);
                app.Do("answer OK");
                // The second OK leaves the payment flow and returns to the meal balance page.
                Assert.Contains("Lake Family Account\n$24.00", app.Do("answer OK").Replace("\r", ""));
            }
        }

        [Fact]
        public void SavedBankAccountIsChargedAndListedForTheNextDeposit()
        {
            using (var app = OpenDeposit(Accounts + SavedCard))
            {
                // Switches the form from card to bank account entry.
                app.Do("tap account_unselected");
                app.Do("type Account Number 000123456789");
                app.Do("type Routing Number 011000015");
                app.Do("toggle Save this account");
                // Student 12's own account has no fees, so $10 is charged in full and -1.50 + 10
                // gives 8.50.
                app.Do("pick Lunch Account Tom");
                Enter(app, "10");
                Assert.Contains("$10.00 was deposited; the new balance is $8.50. $10.00 was charged to Checking account ending in 6789.", app.Do("tap Submit"));
                app.Do("answer OK");
                app.Do("answer OK");

                // The next deposit goes to the family account, since no account is picked, and
                // offers the saved checking account. $5 + $0.175 + $1.50 = $6.675, shown as $6.68,
                // while the balance goes from $4.00 to $9.00.
                app.Do("tap Deposit");
                app.Do("pick Payment Method Checking account ending in 6789");
                Enter(app, "5");
                Assert.Contains("the new balance is $9.00. $6.68 was charged to Checking account ending in 6789.", app.Do("tap Submit"));
            }
        }

        [Fact]
        public void AmountOutsideTheLimitsOrAGatewayErrorChargesNothing()
        {
            using (var app = OpenDeposit(Accounts))
            {
                app.Do("type Card Number 1234");
                app.Do("type CSC 123");
                Enter(app, "4.99");
                // $4.99 is under the 500 minimum and $100.01 is over the 10000 maximum. Both are
                // refused before any charge is made.
                Assert.Contains("Please enter a payment amount between $5.00 and $100.00", app.Do("tap Submit"));
                app.Do("answer OK");
                app.Do("type Deposit Amount 100.01");
                Assert.Contains("Please enter a payment amount between $5.00 and $100.00", app.Do("tap Submit"));
                app.Do("answer OK");

                // $100 is inside the limits, so the bad card number is what fails the charge. The
                // balance stays $4.00.
                app.Do("type Deposit Amount 100");
                var screen = app.Do("tap Submit");
                Assert.Contains("The card number is not valid.", screen);
                Assert.DoesNotContain("successful", screen);
                app.Do("answer OK");
                Assert.Contains("Lake Family Account\n$4.00", app.Do("tap Cancel").Replace("\r", ""));
            }
        }

        [Fact]
        public void AFirstSavedCardMakesTheFamilysPaymentCustomer()
        {
            // These rows have no PaymentCustomers, so the family has no saved method until this
            // deposit saves the card.
            using (var app = OpenDeposit(Accounts))
            {
                Card(app);
                app.Do("toggle Save this account");
                Enter(app, "20");
                Assert.Contains("$22.20 was charged to Card ending in 1111.", app.Do("tap Submit"));
                app.Do("answer OK");
                app.Do("answer OK");
                app.Do("tap Deposit");
                Assert.Contains("Payment Method: {Card ending in 1111}", app.Do("pick Payment Method Card ending in 1111"));
            }
        }

        [Fact]
        public void AnUnreadableAmountOrADeclinedChargeIsNotReportedAsPaid()
        {
            // Sets the minimum deposit of both accounts to 0, so a zero amount passes the limit
            // check and reaches the charge.
            using (var app = OpenDeposit(Accounts.Replace(@"""500""", @"""0""")))
            {
                Card(app);
                // The dollar sign makes the amount unreadable, which is refused before any charge.
                Enter(app, "$20");
                Assert.Contains("Please enter a valid payment amount.", app.Do("tap Submit"));
                app.Do("answer OK");

                app.Do("type Deposit Amount 0");
                var screen = app.Do("tap Submit");
                Assert.DoesNotContain("successful", screen);
                app.Do("answer OK");
                Assert.Contains("Lake Family Account\n$4.00", app.Do("tap Cancel").Replace("\r", ""));
            }
        }

        [Fact]
        public void MenusListBreakfastAndLunchAndOpenALink()
        {
            // A breakfast menu (MenuType 1) for building 1 and a lunch menu (MenuType 0) for
            // building 2, which are the buildings of the logged-in family's two children.
            string menus = @"{ ""Menus"": [
  { ""BuildingNum"": ""1"", ""AutoSequenceId"": 1, ""MenuType"": 1, ""MenuName"": ""Lake breakfast"", ""MenuUrl"": ""https://example.com/breakfast"", ""UpdateDate"": ""2024-01-01T08:00:00"" },
  { ""BuildingNum"": ""2"", ""AutoSequenceId"": 2, ""MenuType"": 0, ""MenuName"": ""Middle lunch"", ""MenuUrl"": ""http://example.com/lunch"", ""UpdateDate"": ""2024-01-01T08:00:00"" } ] }";
            using (var app = new AppSession(menus))
            {
                app.LogIn();
                app.Do("tap menu.png");
                var screen = app.Do("tap Menu");
                Assert.Contains("Lake breakfast", screen);
                Assert.DoesNotContain("Middle lunch", screen);

                screen = app.Do("tap LUNCH");
                Assert.Contains("Middle lunch", screen);
                Assert.DoesNotContain("Lake breakfast", screen);
                // The link text has no scheme, but the URL that opens is the menu's stored http
                // address.
                Assert.Contains("[opened] view http://example.com/lunch", app.Do("tap example.com/lunch"));
            }
        }
    }
}
