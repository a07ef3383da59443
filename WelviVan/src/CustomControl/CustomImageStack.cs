/*
 * Shows a stack of circular student images for a list of reference numbers. Assigning a non-null
 * ItemsSource runs OnItemsSourceChanged, which clears the stack's children. It then looks up each
 * reference in App.pStudentsOfParent and adds a CustomFrame holding that student's image.
 * References with no matching student or no image are skipped. Each frame records its reference,
 * so a reference already on screen is not added twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelviVan.Helpers;
using WelviVan.Models;
using Xamarin.Forms;

namespace WelviVan.CustomControl
{
    public class CustomImageStack : StackLayout
    {
        public CustomImageStack()
        {
            // Zero spacing leaves the gaps between frames entirely to the margins set in
            // OnItemsSourceChanged.
            Spacing = 0;
        }
        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
        }
        /// <summary>
        /// A rebuild happens only when a different list is assigned; adding to or removing from the
        /// same list instance is not observed.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
         BindableProperty.Create("ItemsSource", typeof(List<StuRefNumModel>), typeof(List<StuRefNumModel>), propertyChanged: OnItemsSourceChanged);
        public List<StuRefNumModel> ItemsSource
        {
            get { return (List<StuRefNumModel>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// A null new value returns without touching the current children.
        /// </summary>
        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {

            // Any exception during the rebuild is caught and discarded, so the stack keeps the
            // frames added before it.
            try
            {
                if (newValue != null)

                {
                    List<StuRefNumModel> stuRefNums = newValue as List<StuRefNumModel>;
                    
                    var myStack = bindable as StackLayout;
                    // Stays 0 until the first frame with an image is made, so only that frame gets
                    // a zero margin.
                    int i = 0;
                    if (myStack.Children.Count > 0)
                    {
                        myStack.Children.Clear();
                    }

                    if (stuRefNums.Count > 0)
                    {

                        foreach (var item in stuRefNums)
                        {
                            if(item.StuRefNum != null)
                            { 
                                // The string reference is parsed to a long to compare with the
                                // student's number, e.g. "1024" matches a student with StuRefNum
                                // 1024; a non-numeric string throws and ends the rebuild.
                                var imgurl = App.pStudentsOfParent.FirstOrDefault(x=>x.StuRefNum == Convert.ToInt64(item.StuRefNum))?.imageSource;
                                if (imgurl != null)
                                {
                                    var img = new Image
                                    {
                                        Source = imgurl,
                                        Aspect = Aspect.AspectFill
                                    };
                                    CustomFrame frame;

                                    if (i == 0)
                                    {
                                        frame = new CustomFrame(item.StuRefNum);
                                        i++;
                                        frame.Margin = new Thickness(0,0, 0, 0);

                                    }
                                    else
                                    {
                                        frame = new CustomFrame(item.StuRefNum);
                                        // Later frames shift left by half the image width, e.g.
                                        // width 40 gives a margin of -20.
                                        frame.Margin = new Thickness(-Styles.ImageWidth / 2,0, 0, 0);
                                    }
                                    frame.Content = img;
                                    

                                    // A reference already present keeps its frame, so a duplicate
                                    // in the list adds nothing.
                                    if (myStack.Children.OfType<CustomFrame>()?.Any(t => t.ReferenceId == item.StuRefNum) == false)
                                        myStack.Children.Add(frame);
                                }

                            }
                            
                        }
                    }


                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Round-clipped image frame sized from Styles, tagged with the reference it was built for.
    /// </summary>
    public class CustomFrame : Frame
    {
        /// <summary>
        /// Compared by CustomImageStack to keep duplicate references out.
        /// </summary>
        public string ReferenceId { get; set; }
        public CustomFrame(string frameReference)
        {
            ReferenceId = frameReference;
            WidthRequest = Styles.ImageWidth;
            HeightRequest =Styles.ImageHeight;
            // A radius of half the height makes the frame a circle when width equals height.
            CornerRadius = Styles.ImageHeight / 2;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            HorizontalOptions = LayoutOptions.Start;
            // Throws if the application resources have no "PrimaryColor" entry.
            BorderColor = (Color)Application.Current.Resources["PrimaryColor"];
            Padding = new Thickness(2);
            HasShadow = false;
            IsClippedToBounds = true;
            Padding = 0;
        }
    }
}
