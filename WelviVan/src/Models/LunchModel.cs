using System.Collections.Generic;
using Xamarin.Forms;

namespace WelviVan.Models
{
    /// <summary>
    /// The response wrapper. statusCode is checked by REST.CheckStatus, and dt_Data carries the
    /// rows.
    /// </summary>
    public class LunchDataModel
    {
        public string statusCode { get; set; }
        public LunchModel[] dt_Data { get; set; }
    }

    /// <summary>
    /// One lunch account row of LoadFamilyLunchData; the fields after MaxDepositAmount are filled
    /// on the phone for display.
    /// </summary>
    public class LunchModel
    {
        public string StuRefNum { get; set; }
        public string FamRefNum { get; set; }
        public string FamRefNumDepositAccount { get; set; }     // student family id
        public string IsStudentAccount { get; set; }
        public string LunchBalance { get; set; }
        public string IsAllowOnlinePayment { get; set; }
        public string private_key { get; set; }
        public string public_key { get; set; }
        public string ConvenienceFeePecent { get; set; }
        public string ConvenienceFeeFlat { get; set; }
        public string MinDepositAmount { get; set; }
        public string MaxDepositAmount { get; set; }
        public string StudentName { get; set; }
        public ImageSource StudentImage { get; set; }
        public string AccountBalance { get; set; }
        public string Detail { get; set; }
        public string DetailName { get; set; }
        public List<StuRefNumModel> StuRefNumList { get; set; }
    }

    /// <summary>
    /// A picker entry: Name is shown, Value is sent.
    /// </summary>
    public class Values
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Reply of LoadCustomerPaymentData. An empty CustomerPaymentID means the family has no
    /// payment customer yet; dt_Data lists the saved methods, PaymentMethodID "0" being a new one.
    /// </summary>
    public class PaymentCustomerData
    {
        public string statusCode { get; set; }
        public string CustomerPaymentID { get; set; }
        public CustomerPaymentMethods[] dt_Data { get; set; }
    }

    public class CustomerPaymentMethods
    {
        public string PaymentMethodID { get; set; }
        public string AccountData { get; set; }
    }

    public class ReturnCustomerClass
    {
        public string statusCode { get; set; }
        public string message { get; set; }
        public string customerID { get; set; }
    }

    public class ReturnUpdatedPaymentClass
    {
        public string statusCode { get; set; }
        public string message { get; set; }
        public string method_id { get; set; }
    }

    /// <summary>
    /// Reply of the payment gateway's token call: id on success, errors otherwise.
    /// </summary>
    public class Token
    {
        public string id { get; set; }
        public TokenError[] errors { get; set; }
    }

    public class TokenError
    {
        public string code { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// Reply of LoadFoodServiceMenus.
    /// </summary>
    public class MenuModelResponce
    {
        public string statusCode { get; set; }
        public LunchMenuModel[] dt_Data { get; set; }
    }

    /// <summary>
    /// A breakfast (MenuType 1) or lunch (MenuType 0) menu link.
    /// </summary>
    public class LunchMenuModel
    {
        public int AutoSequenceId { get; set; }
        public string MenuName { get; set; }
        public string MenuUrl { get; set; }
        public string FormattedLinks { get; set; }
        public int MenuType { get; set; }
        public string UpdateDate { get; set; }
    }
}
