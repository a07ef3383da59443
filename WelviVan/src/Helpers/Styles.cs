/*
 * Shared static styling values for views: colours, image file names, sizes and font-family
 * helpers. Every value is a public static field, not readonly, so an assignment anywhere changes
 * what later readers see. The font helpers branch on Device.RuntimePlatform. iOS gets a bare font
 * name, Android a relative asset path with a "#name" suffix, and any other platform a rooted path.
 * CardStyles nests card colours, status colours set in a static constructor, and shared card icon
 * sources.
 */
using Xamarin.Forms;
using System.IO;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace WelviVan.Helpers
{
    class Styles
    {
        /// <summary>
        /// These icon values are plain image file names with no folder, so each platform's own
        /// image lookup has to find them.
        /// </summary>
        public static string SettingIcon = "Settings.png";
        public static string ZENRETIXFamilyIcon = "familyLogo.png";
        public static string DashboardIcon = "dashboard.png";
        public static string AcademicsIcon = "AcademicsIcon.png";
        public static string AttendanceIcon = "AttendanceIcon.png";
        public static string CloseDlgIcon = "close.png";
        public static string AddIcon = "ic_add_white.png";

        
        /// <summary>
        /// BackGroundColor and FamilyHeaderColor both parse to white, so changing one does not
        /// affect the other.
        /// </summary>
        public static Color BackGroundColor = Color.FromHex("#ffffff");


        public static Color FamilyHeaderColor = Color.FromHex("#ffffff");

        //YELLOW
        public static Color FamilyButtonColor = Color.FromHex("#FEBD3D");


        public static Color ZENRETIX_Link_Color = Color.FromHex("#004FFF");


        public static Color ZENRETIX_Light_Gray = Color.FromHex("#FAFAFA");
        public static Color ZENRETIX_Green     = Color.FromHex("#6bbe4a");
        public static Color ZENRETIX_Blue      = Color.FromHex("#1e4488");
        public static Color ZENRETIX_Alt_BLue  = Color.FromHex("#586CB9");
        public static Color ZENRETIX_Gray      = Color.FromHex("#ecebeb");
        public static Color ZENRETIX_MediumGrey      = Color.FromHex("#9A9A9A");
        public static Color ZENRETIX_White  = Color.FromHex("#ffffff");
        /// <summary>
        /// FromRgb takes integer channels in the 0–255 range, unlike the hex strings used for the
        /// other colours.
        /// </summary>
        public static Color ZENRETIX_Preferred_Grey = Color.FromRgb(193, 197, 200);
        public static Color ZENRETIX_Black = Color.FromHex("#000000");
        /// <summary>
        /// These are shared width and height values for icons, both 30 units, so images come out
        /// square.
        /// </summary>
        public static int ImageWidth = 30;
        public static int ImageHeight = 30;
        /// <summary>
        /// This is the same hex value as FamilyButtonColor, but it is a separate field.
        /// </summary>
        public static Color ZENRETIX_Yellow = Color.FromHex("#FEBD3D");

        public static Color PickerColor = Color.White;
        public static Color PickerTextColor = Color.Black;

        public static Color AltStackBGColor = Color.FromHex("#d8d8d8");
        /// <summary>
        /// This entry background is a light grey, slightly darker than ZENRETIX_Light_Gray.
        /// </summary>
        public static Color ZENRETIX_Entry_BG_Color = Color.FromHex("#E8E8E8");
        /// <summary>
        /// Color.FromHex accepts the value without a leading '#', so this yields the same colour as
        /// ZENRETIX_Blue.
        /// </summary>
        public static Color ButtonTextBlue = Color.FromHex("1E4488");

        public static int ToolBarFontSize = 18;

        /// <summary>
        /// The method first picks the regular face, then replaces it when isBold is true. For
        /// example, on Android with isBold true it returns "Fonts/Roboto-Bold.ttf#Roboto-Bold". On
        /// a platform that is neither iOS nor Android it returns "/Fonts/Roboto-Bold.ttf#Roboto".
        /// </summary>
        public static string ZENRETIXFontFmaily(bool isBold = false)
        {
            string returnData = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : Device.RuntimePlatform == Device.Android ? "Fonts/Roboto-Regular.ttf#Roboto-Regular" : "/Fonts/Roboto-Regular.ttf#Roboto";
            if (isBold)
            {
                returnData = Device.RuntimePlatform == Device.iOS ? "Roboto-Bold" : Device.RuntimePlatform == Device.Android ? "Fonts/Roboto-Bold.ttf#Roboto-Bold" : "/Fonts/Roboto-Bold.ttf#Roboto";
            }
            return returnData;
        }

        /// <summary>
        /// The default is the same string ZENRETIXFontFmaily returns for regular. A weight equal to
        /// FontType.Regular switches Android and other platforms to the 400 file, while iOS keeps
        /// "Roboto-Regular". A weight equal to FontType.Medium selects the Medium_500 face. Any
        /// other value keeps the default, and since the Medium check runs last it wins if both
        /// match.
        /// </summary>
        public static string ZENRETIXFontFmailyRoboto(int fontWeight)
        {
            string returnData = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : Device.RuntimePlatform == Device.Android ? "Fonts/Roboto-Regular.ttf#Roboto-Regular" : "/Fonts/Roboto-Regular.ttf#Roboto";
            if (fontWeight == FontType.Regular)
            {
                returnData = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" :
                    Device.RuntimePlatform == Device.Android ? "Fonts/Roboto-regular-400.ttf#Roboto-regular-400" : "/Fonts/Roboto-regular-400.ttf#Roboto";
            }

            if (fontWeight == FontType.Medium)
            {
                returnData = Device.RuntimePlatform == Device.iOS ? "Roboto-Medium" : Device.RuntimePlatform == Device.Android ? "Fonts/Roboto-Medium_500.ttf#Roboto-Medium_500" : "/Fonts/Roboto-Medium_500.ttf#Roboto";
            }
            return returnData;
        }

        /// <summary>
        /// Only the top inset differs, 40 on iOS versus 10 elsewhere. The initial value is
        /// overwritten in both branches.
        /// </summary>
        public static Thickness ZENRETIXStatckPadding()
        {
            Thickness padding = new Thickness(10, 10, 10, 5);
            if (Device.RuntimePlatform == Device.iOS)
            {
                padding = new Thickness(10, 40, 10, 5);
            }
            else
            {
                padding = new Thickness(10, 10, 10, 5);
            }
            return padding;
        }

        public class CardStyles
        {

            /// <summary>
            /// Color.FromHex accepts these values without a leading '#'.
            /// </summary>
            static public Color CardBorderColor = Color.FromHex("E3E3E3");
            static public Color LightTextColor = Color.FromHex("383838");

            public static class Status
            {
                public static Color CompletedColor;
                public static Color AlertColor;
                public static Color UnresolvedColor;

                /// <summary>
                /// The static constructor runs before the first access to any Status member and
                /// fills the three colours.
                /// </summary>
                static Status()
                {
                    CompletedColor = Color.FromHex("00A2D3");
                    AlertColor = Color.FromHex("E74C3C");
                    UnresolvedColor = Color.FromHex("C5C5C5");
                }
            }
            static public Color BarBackgroundColor = Color.FromHex("375587");
            static public Color CardFooterBackgroundColor = Color.FromHex("F6F6F6");
            /// <summary>
            /// Each icon is one shared FileImageSource instance, reused wherever it is referenced.
            /// </summary>
            public class CardIcons
            {
                public static FileImageSource Alert = new FileImageSource { File = "Alert.png" };
                public static FileImageSource Resume = new FileImageSource { File = "Resume.png" };
                public static FileImageSource Completed = new FileImageSource { File = "Completed.png" };
                public static FileImageSource Report = new FileImageSource { File = "Report.png" };
                public static FileImageSource Unresolved = new FileImageSource { File = "Unresolved.png" };
                public static FileImageSource Cog = new FileImageSource { File = "Config.png" };
                public static FileImageSource SmallCalendar = new FileImageSource { File = "Calendarmini.png" };
                public static FileImageSource SmallClock = new FileImageSource { File = "Clockmini.png" };
                /// <summary>
                /// The field name Shadow0240 loads the file "Shadow.png".
                /// </summary>
                public static FileImageSource Shadow0240 = new FileImageSource { File = "Shadow.png" };
            }
        }


    }
}
