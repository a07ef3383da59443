/*
 * Supplies a title and a list of navigation controls for a header. When student selection is
 * allowed, Controls gets one entry per student in App.pStudentsOfParent, showing that student's
 * image and carrying their reference number. Tapping any of these entries pushes StudentListView
 * modally. Otherwise Controls stays an empty list.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using WelviVan.Models;
using System.Linq;
using WelviVan.Views.StudentData;

namespace WelviVan.ViewModels.MainApp
{
    public class NavControlViewModel : BaseViewModel
    {
        public List<NavControlModel> Controls { get; set; } = new List<NavControlModel>();

        public NavControlViewModel(Page rootPage, string title, bool allowStudentSelection = false) : base(rootPage)
        {
            Title = title;
            AllowStudentSelection = allowStudentSelection;

            if(allowStudentSelection)
            {
                // The command ignores its argument, so every student's control opens the same list
                // page. ActionParam only records which student the entry stands for.
                Controls = App.pStudentsOfParent.Select(t=> new NavControlModel()
                {
                    Title = string.Empty, 
                    Image = t.imageSource,
                    Action = new Command<object>((x) =>
                    {
                        (Page as Page).Navigation?.PushModalAsync(new StudentListView());
                    }),
                    ActionParam = t.StuRefNum
                }).ToList();
            }
        }

        public bool AllowStudentSelection { get; internal set; }
    }
}
