// Stand-in for the Prism.Forms library (Prism.Unity.Forms), written from the app's calls, not Prism's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Prism's BindableBase also has a SetProperty overload that takes an Action to run after
        /// the value changes; this stub has only this overload, which compares with
        /// EqualityComparer&lt;T&gt;.Default as Prism's does.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
    }

    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null,
            propertyChanged: (view, oldValue, newValue) => { if ((bool?)newValue == true) Autowire(view); });

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        /// <summary>View type to view model type, from RegisterForNavigation&lt;TView, TViewModel&gt;.</summary>
        internal static readonly Dictionary<Type, Type> Mappings = new Dictionary<Type, Type>();

        /// <summary>Creates a view model for a view; PrismApplication points this at its container.</summary>
        internal static Func<Type, BindableObject, object> Factory = (type, view) => Activator.CreateInstance(type);

        internal static void Autowire(BindableObject view)
        {
            if (view.BindingContext != null)
                return;
            var viewModelType = GetViewModelType(view.GetType());
            if (viewModelType != null)
                view.BindingContext = Factory(viewModelType, view);
        }

        private static Type GetViewModelType(Type viewType)
        {
            if (Mappings.TryGetValue(viewType, out var mapped))
                return mapped;
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.")
                       + (viewType.Name.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel");
            return viewType.Assembly.GetType(name);
        }
    }
}
