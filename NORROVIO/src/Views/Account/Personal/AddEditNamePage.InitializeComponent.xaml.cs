/*
 * Builds the page's visual tree from its XAML, then binds two named Entry controls to fields for
 * the rest of the class.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Linq;
using global::Xamarin.Forms;
using global::Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Account.Personal
{
    public partial class AddEditNamePage : global::Xamarin.Forms.ContentPage
    {
        private void InitializeComponent ()
        {
            // Must run first, because the FindByName lookups below search the name scope this load
            // creates.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::NORROVIO.Views.Account.Personal.AddEditNamePage));
            currentpassword = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry> (this, "currentpassword");
            newpassword = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry> (this, "newpassword");
        }
    }
}
