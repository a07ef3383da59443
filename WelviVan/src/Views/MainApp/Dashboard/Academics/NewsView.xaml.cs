/*
 * Shows academic news in a Telerik list grouped by title and lets a right swipe mark an item as
 * read. The constructor creates its own AcademicsViewModel as binding context and attaches a group
 * descriptor. Swipe events reach that view model through the list's binding context, update its
 * backing news list, store a read copy in App.Database and reassign NewsList.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Services;
using WelviVan.ViewModels.Dashboard.Acadmics;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.Academics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsView : ContentView
    {
        AcademicsViewModel vm;
        public NewsView()
        {
            InitializeComponent();
            this.BindingContext = vm = new AcademicsViewModel();
            DelegateGroupDescriptor groupdDescriptor = new DelegateGroupDescriptor();
            groupdDescriptor.KeyExtractor = this.FirstLetterKeyExtractor;
            listView.GroupDescriptors.Add(groupdDescriptor);

        }


        private object FirstLetterKeyExtractor(object arg)
        {
            var obj = arg as NewsModel;
            // Returns the full title rather than a letter, so items sharing a title form one
            // group; non-NewsModel items give a null key.
            return obj?.NewsTitle;
        }

        void OnItemSwipeCompleted(object sender, ItemSwipeCompletedEventArgs e)
        {
            var newsList = sender as RadListView;
            var viewModel = newsList.BindingContext as AcademicsViewModel;
            var newsItem = e.Item as NewsModel;
            // Passing false closes the swiped item instead of leaving its swipe content open.
            newsList.EndItemSwipe(false);
            //If swipe is over 70 on right side
            if (e.Offset >= 70 && newsItem != null)
            {
                if (!newsItem.IsRead)
                {
                    // Removing and re-adding moves the item to the end of the backing list, and
                    // the later NewsList assignment hands that list back to bindings.
                    viewModel._newsList.Remove(newsItem);
                    newsItem.IsRead = true;
                    if (newsItem.IsRead)
                    {
                        // Copies the item's fields into the stored model, with IsRead now true.
                        var news = new SaveNewsModel
                        {
                            StuRefNum = newsItem.StuRefNum,
                            CourseInfo = newsItem.CourseInfo,
                            TeacherName = newsItem.TeacherName,
                            TeacherEmail = newsItem.TeacherEmail,
                            ClassNews = newsItem.ClassNews,
                            PublishDate = newsItem.PublishDate,
                            IsRead = newsItem.IsRead
                        };
                        App.Database.SaveNews(news);
                        viewModel._newsList.Add(newsItem);
                        viewModel.NewsList = viewModel._newsList;
                    }
                }
            }
        }
    }
}
