/*
 * Backs a bottom tab bar. Four lazily created commands each ask the app's main page, taken as a
 * MainMasterPage, to open one menu entry. Four opacity properties raise change notifications so
 * bound tab visuals can be dimmed or highlighted. Every opacity starts at 0.5, and nothing in this
 * class changes them, so whatever marks a tab as selected must set the matching property.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.Views.MainApp;
using System;
using Xamarin.Forms;

namespace WelviVan.ViewModels
{
    public class BottomTabViewModel : BaseViewModel
    {


        #region Property Declarations
        Command _DashboardCommand;
        Command _AcademicsCommand;
        Command _ActivitiesCommand;
        Command _AttendanceCommand;

        /// <summary>
        /// Half opacity is how every tab starts; setting AcademicsOpacity to 1 raises a change for
        /// that one name and leaves the other three at 0.5.
        /// </summary>
        double _DashboardOpacity = 0.5;
        double _AcademicsOpacity = 0.5;
        double _ActivitiesOpacity = 0.5;
        double _AttendanceOpacity = 0.5;

        #endregion Property Declarations

        #region Properties

        public double DashboardOpacity
        {
            get { return _DashboardOpacity; }
            set
            {
                _DashboardOpacity = value;
                // The string must match the property name exactly, or bound views will not
                // refresh.
                OnPropertyChanged("DashboardOpacity");
            }
        }
        public double AcademicsOpacity
        {
            get { return _AcademicsOpacity; }
            set
            {
                _AcademicsOpacity = value;
                OnPropertyChanged("AcademicsOpacity");
            }
        }
        public double ActivitiesOpacity
        {
            get { return _ActivitiesOpacity; }
            set
            {
                _ActivitiesOpacity = value;
                OnPropertyChanged("ActivitiesOpacity");
            }
        }
        public double AttendanceOpacity
        {
            get { return _AttendanceOpacity; }
            set
            {
                _AttendanceOpacity = value;
                OnPropertyChanged("AttendanceOpacity");
            }
        }
        #endregion Properties

        #region Commands

        public Command DashboardCommand
        {
            get
            {
                // The ?? assignment builds the command on the first read and returns that same
                // instance on later reads, so repeated binding reads share one command.
                return _DashboardCommand ?? (_DashboardCommand = new Xamarin.Forms.Command(async () =>
                {
                    // The menu entry is passed as its int value, and navigation goes through the
                    // current main page, so the tab bar holds no page references of its own.
                    await (Xamarin.Forms.Application.Current.MainPage as MainMasterPage).NavigateFromMenu((int)MenuId.Dashboard);
                }));
            }
        }
        public Command AcademicsCommand
        {
            get
            {
                return _AcademicsCommand ?? (_AcademicsCommand = new Xamarin.Forms.Command(async () =>
                {
                    await (Xamarin.Forms.Application.Current.MainPage as MainMasterPage).NavigateFromMenu((int)MenuId.Academics);
                }));
            }
        }
        public Command ActivitiesCommand
        {
            get
            {
                return _ActivitiesCommand ?? (_ActivitiesCommand = new Xamarin.Forms.Command(async () =>
                {
                    await (Xamarin.Forms.Application.Current.MainPage as MainMasterPage).NavigateFromMenu((int)MenuId.Activities);
                }));
            }
        }
        public Command AttendanceCommand
        {
            get
            {
                // Follows the dashboard pattern; only the MenuId value differs across the four
                // commands.
                return _AttendanceCommand ?? (_AttendanceCommand = new Xamarin.Forms.Command(async () =>
                {
                    await (Xamarin.Forms.Application.Current.MainPage as MainMasterPage).NavigateFromMenu((int)MenuId.Attendance);
                }));
            }
        }
        #endregion Commands
    }
}
