/*
 * Highlights one tab of a bottom tab bar: setting the bindable Type property runs a change
 * callback that writes opacities into the view's BottomTabViewModel. The chosen tab gets 1 and
 * every other tab gets 0.5. The constructor creates that view model as the binding context, so the
 * XAML bindings read these values. If the binding context is later replaced by an object that is
 * not a BottomTabViewModel, changes to Type leave the opacities untouched.
 */
using System;
using FFImageLoading;
using FFImageLoading.Forms;
using WelviVan.Models;
using WelviVan.Views.MainApp.Dashboard;
using WelviVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomTabView : ContentView
    {
        /// <summary>
        /// Defaults to Other with one-way binding. Xamarin.Forms calls propertyChanged only when
        /// the new value differs from the old one, so a view left at Other never runs the callback
        /// and keeps the view model's initial opacities.
        /// </summary>
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(BottomTabType), typeof(BottomTabView), BottomTabType.Other, BindingMode.OneWay, null, propertyChanged);

        /// <summary>
        /// Runs as async void with no awaits, so it completes synchronously. Any exception thrown
        /// while setting the opacities is caught below and ignored.
        /// </summary>
        private static async void propertyChanged(BindableObject bindable, object oldValue, object newValue)
        {

            if (newValue != null)
            {            
                var view = bindable as BottomTabView;
                try
                {
                    if (view != null)
                    {
                        // The opacities live on the view model, not on the view. If the context is
                        // not a BottomTabViewModel, the cast gives null and nothing changes.
                        var bindingContext = (view as BindableObject).BindingContext as BottomTabViewModel;
                        if (bindingContext != null)
                        {
                            // Exactly one tab gets full opacity. For example, Type = Attendance
                            // sets Attendance to 1 and leaves Academics, Activities and Dashboard
                            // at 0.5. Other, and any value not listed, dims all four.
                            switch ((BottomTabType)newValue)
                            {
                                case BottomTabType.Academics:
                                    bindingContext.AcademicsOpacity = 1;
                                    bindingContext.ActivitiesOpacity = 0.5;
                                    bindingContext.AttendanceOpacity = 0.5;
                                    bindingContext.DashboardOpacity = 0.5;
                                    break;
                                case BottomTabType.Activities:
                                    bindingContext.AcademicsOpacity = 0.5;
                                    bindingContext.ActivitiesOpacity = 1;
                                    bindingContext.AttendanceOpacity = 0.5;
                                    bindingContext.DashboardOpacity = 0.5;
                                    break;
                                case BottomTabType.Attendance:
                                    bindingContext.AcademicsOpacity = 0.5;
                                    bindingContext.ActivitiesOpacity = 0.5;
                                    bindingContext.AttendanceOpacity = 1;
                                    bindingContext.DashboardOpacity = 0.5;
                                    break;
                                case BottomTabType.DashBoard:
                                    bindingContext.AcademicsOpacity = 0.5;
                                    bindingContext.ActivitiesOpacity = 0.5;
                                    bindingContext.AttendanceOpacity = 0.5;
                                    bindingContext.DashboardOpacity = 1;
                                    break;
                                case BottomTabType.Other:
                                    bindingContext.AcademicsOpacity = 0.5;
                                    bindingContext.ActivitiesOpacity = 0.5;
                                    bindingContext.AttendanceOpacity = 0.5;
                                    bindingContext.DashboardOpacity = 0.5;
                                    break;
                                default:
                                    bindingContext.AcademicsOpacity = 0.5;
                                    bindingContext.ActivitiesOpacity = 0.5;
                                    bindingContext.AttendanceOpacity = 0.5;
                                    bindingContext.DashboardOpacity = 0.5;
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    
                }
          
            }
           
        }

        public BottomTabView()
        {
            InitializeComponent();
            // Set right after InitializeComponent, so the context already exists when a consuming
            // page assigns Type and the first change reaches a BottomTabViewModel.
            BindingContext = new BottomTabViewModel();
        }

        public BottomTabType Type
        {
            get => (BottomTabType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        
    }
}
