/*
 * Shows one student entry as a Xamarin.Forms view built from its compiled XAML; in code, its only
 * behaviour is writing a debug line when the image button handler runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.StudentData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentItemCell : ContentView
    {
        public StudentItemCell()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }

        void StudentItemCell_PropertyChanged1(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
           
        }

        void StudentItemCell_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            
        }

        void ImageButton_Clicked(object sender, EventArgs e)
        {
            // Debug.WriteLine is compiled in only when the DEBUG symbol is defined.
            System.Diagnostics.Debug.WriteLine("DEBUG: -------------------- Selection Click --------------------");
        }
    }
}
