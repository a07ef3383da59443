// Stand-in for Telerik UI for Xamarin (not served here): the shared enums of Telerik.XamarinForms.Common.
namespace Telerik.XamarinForms.Common
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public enum Location
    {
        Left,
        Top,
        After
    }

    public enum DisplayMode
    {
        Show,
        Hide
    }

    public enum SortOrder
    {
        Ascending,
        Descending
    }
}
