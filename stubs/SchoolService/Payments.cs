// Stand-in for the payment gateway's token call and the school web service's lunch payment methods: a token for
// complete card or bank data, saved payment methods per family, and charges that raise a lunch balance.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace SchoolService
{
    public partial class ParentService
    {
        readonly Dictionary<string, JsonObject> tokens = new Dictionary<string, JsonObject>();   // id -> method_type, AccountData

        /// <summary>
        /// The gateway's token call: {"id":"tok_..."} for complete card or bank data, else {"errors":[{code, message}]}.
        /// </summary>
        public JsonObject Token(Dictionary<string, string> form)
        {
            lock (gate)
            {
                bool bank = Arg(form, "token_type") == "bank_account";
                string number = bank ? Arg(form, "bank_account_number") : Arg(form, "card_number").Replace(" ", "");
                JsonObject error = TokenError(form, bank, number);
                if (error != null)
                {
                    return new JsonObject { ["errors"] = new JsonArray(error) };
                }
                string id = NewId("tok_");
                string ending = number.Substring(number.Length - 4);
                tokens[id] = new JsonObject
                {
                    ["method_type"] = bank ? "bank_account" : "credit_card",
                    ["AccountData"] = bank ? (Arg(form, "bank_account_type") == "checking" ? "Checking" : "Savings") + " account ending in " + ending : "Card ending in " + ending
                };
                return new JsonObject { ["id"] = id };
            }
        }

        /// <summary>
        /// The error item {code, message} for the first missing or wrong item, null when the data is complete.
        /// </summary>
        JsonObject TokenError(Dictionary<string, string> form, bool bank, string number)
        {
            if (Arg(form, "public_api_key") == "" || !Rows("LunchAccounts").Any(a => Text(a["public_key"]) == Arg(form, "public_api_key")))
            {
                return new JsonObject { ["code"] = "invalid_api_key", ["message"] = "The public API key is not valid." };
            }
            if (bank)
            {
                if (number.Length < 4 || number.Length > 17 || !number.All(char.IsDigit))
                {
                    return new JsonObject { ["code"] = "invalid_account_number", ["message"] = "The bank account number is not valid." };
                }
                if (Arg(form, "bank_routing_number").Length != 9 || !Arg(form, "bank_routing_number").All(char.IsDigit))
                {
                    return new JsonObject { ["code"] = "invalid_routing_number", ["message"] = "The routing number must be 9 digits." };
                }
                if (Arg(form, "bank_account_holder_first_name").Trim() == "" || Arg(form, "bank_account_holder_last_name").Trim() == "")
                {
                    return new JsonObject { ["code"] = "missing_holder_name", ["message"] = "The account holder's name is required." };
                }
                if (Arg(form, "bank_account_type") != "checking" && Arg(form, "bank_account_type") != "savings")
                {
                    return new JsonObject { ["code"] = "invalid_account_type", ["message"] = "The account type must be checking or savings." };
                }
                return null;
            }
            if (number.Length < 13 || number.Length > 19 || !number.All(char.IsDigit))
            {
                return new JsonObject { ["code"] = "invalid_card_number", ["message"] = "The card number is not valid." };
            }
            if (Arg(form, "csc").Length < 3 || Arg(form, "csc").Length > 4 || !Arg(form, "csc").All(char.IsDigit))
            {
                return new JsonObject { ["code"] = "invalid_csc", ["message"] = "The card security code is not valid." };
            }
            int.TryParse(Arg(form, "card_exp_month"), out int month);
            int.TryParse(Arg(form, "card_exp_year"), out int year);
            if (month < 1 || month > 12 || year < 2000 || year > 9999)
            {
                return new JsonObject { ["code"] = "invalid_expiration", ["message"] = "The expiration date is not valid." };
            }
            if (new DateTime(year, month, 1).AddMonths(1) <= DateTime.Today)
            {
                return new JsonObject { ["code"] = "card_expired", ["message"] = "The card has expired." };
            }
            if (Arg(form, "card_owner_name").Trim() == "")
            {
                return new JsonObject { ["code"] = "missing_owner_name", ["message"] = "The card owner's name is required." };
            }
            return null;
        }

        JsonObject PaymentAnswer(string method, Dictionary<string, string> form, JsonObject family)
        {
            switch (method)
            {
                case "LoadCustomerPaymentData":
                {
                    // "0" first: a new card or bank account; then the saved methods.
                    JsonObject customer = Customer(family, "");
                    JsonArray methods = new JsonArray(new JsonObject { ["PaymentMethodID"] = "0", ["AccountData"] = "New Account" });
                    foreach (JsonNode saved in customer?["Methods"].AsArray() ?? new JsonArray())
                    {
                        methods.Add(saved.DeepClone());
                    }
                    JsonObject reply = Reply("OK", "CustomerPaymentID", customer == null ? "" : Text(customer["CustomerPaymentID"]));
                    reply["dt_Data"] = methods;
                    return reply;
                }
                case "CreateCustomerNoToken":
                {
                    JsonObject customer = Customer(family, "");
                    if (customer == null)
                    {
                        customer = new JsonObject
                        {
                            ["FamRefNum"] = Text(family["FamRefNum"]), ["CustomerPaymentID"] = NewId("cus_"), ["first_name"] = Arg(form, "first_name"), ["last_name"] = Arg(form, "last_name"),
                            ["email"] = Arg(form, "email"), ["Methods"] = new JsonArray()
                        };
                        Table("PaymentCustomers").Add(customer);
                    }
                    return new JsonObject { ["statusCode"] = "OK", ["customerID"] = Text(customer["CustomerPaymentID"]), ["message"] = "" };
                }
                case "UpdateCustomer":
                {
                    JsonObject customer = Arg(form, "customerID") == "" ? null : Customer(family, Arg(form, "customerID"));
                    if (customer == null)
                    {
                        return new JsonObject { ["statusCode"] = "NoCustomer", ["method_id"] = "", ["message"] = "There is no payment customer for this family." };
                    }
                    if (!tokens.Remove(Arg(form, "token"), out JsonObject token) || Text(token["method_type"]) != Arg(form, "method_type"))
                    {
                        return new JsonObject { ["statusCode"] = "InvalidToken", ["method_id"] = "", ["message"] = "The payment token is unknown or already used." };
                    }
                    string id = NewId("pm_");
                    customer["Methods"].AsArray().Add(new JsonObject { ["PaymentMethodID"] = id, ["AccountData"] = Text(token["AccountData"]) });
                    return new JsonObject { ["statusCode"] = "OK", ["method_id"] = id, ["message"] = "" };
                }
                case "ChargeToken":
                {
                    if (!tokens.Remove(Arg(form, "token"), out JsonObject token))
                    {
                        return new JsonObject { ["statusCode"] = "InvalidToken", ["message"] = "The payment token is unknown or already used.", ["trasactionID"] = "" };
                    }
                    return Deposit(family, form, Text(token["AccountData"]));
                }
                case "ChargeCustomer":
                {
                    JsonObject saved = Customer(family, Arg(form, "customer_id"))?["Methods"].AsArray().Select(m => m.AsObject()).FirstOrDefault(m => Text(m["PaymentMethodID"]) == Arg(form, "method_id"));
                    if (saved == null)
                    {
                        return new JsonObject { ["statusCode"] = "NoMethod", ["message"] = "The saved payment method was not found.", ["trasactionID"] = "" };
                    }
                    return Deposit(family, form, Text(saved["AccountData"]));
                }
            }
            return null;
        }

        /// <summary>
        /// Raises the lunch balance of the child's own account (or else the family's) by deposit_amount.
        /// </summary>
        JsonObject Deposit(JsonObject family, Dictionary<string, string> form, string paidWith)
        {
            JsonObject account = LunchAccount(family, Arg(form, "stuRefNum"));
            if (account == null || !Amount(Arg(form, "deposit_amount"), out decimal deposit) || !Amount(Arg(form, "charge_amount"), out decimal charge) || deposit <= 0 || charge < deposit)
            {
                return new JsonObject { ["statusCode"] = "Invalid", ["message"] = "The amount or the lunch account is not valid.", ["trasactionID"] = "" };
            }
            decimal balance = decimal.Parse(Text(account["LunchBalance"]), Invariant) + deposit;
            account["LunchBalance"] = balance.ToString("0.00", Invariant);
            return new JsonObject
            {
                ["statusCode"] = "OK", ["trasactionID"] = NewId("txn_"),
                ["message"] = "$" + deposit.ToString("0.00", Invariant) + " was deposited; the new balance is $" + account["LunchBalance"] + ". $" + charge.ToString("0.00", Invariant) + " was charged to " + paidWith + "."
            };
        }

        static bool Amount(string text, out decimal amount)
        {
            return decimal.TryParse(text.Replace(',', '.'), NumberStyles.AllowDecimalPoint, Invariant, out amount);
        }
    }
}
