/*
 * Defines the slide menu's options and the part of the map page that sets up its navigation bar
 * and answers swipe callbacks through ISwipeCallBack; navigation settings are applied before the
 * XAML loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using System.Windows.Input;
using Xamarin.Forms.Xaml;
using NORROVIO.ViewModels;
using NORROVIO.Models;
using Prism.Navigation;
using NORROVIO.Core.Models;
using NORROVIO.Services;
using Prism.Services;
using System.Device.Location;
using NORROVIO.Helpers;
using System.Net.Http;
using NORROVIO.ApiService;
using Newtonsoft.Json;
using NORROVIO.Converters;
using uz.admin.NORROVIO.Models;
using Rg.Plugins.Popup.Services;

namespace NORROVIO.Views
{
    public enum SlideMenuOption
    {
        Home,
        Cases,
        Persons,
        Followers,
        Movements,
        Settings,
        MyTasks,
        InfoCard
    }
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : ContentPage, Controls.ISwipeCallBack
    {
        public MapPage()
        {
            NavigationPage.SetHasBackButton(this, false);
            // The bar is hidden only on Android and shown on every other platform.
            NavigationPage.SetHasNavigationBar(this, (Device.RuntimePlatform != "Android"));
            InitializeComponent();
        }




        const int menuWidth = 250;
        SlideMenuOption currentMenuOption;

        /// <summary>
        /// Fixed swipe threshold of 80 reported to the swipe control.
        /// </summary>
        public int SwipeTreshHold => 80;
        /// <summary>
        /// A recognised swipe runs BackCommand, read again on each access.
        /// </summary>
        public ICommand SwipedCommand => BackCommand;

    }
}
