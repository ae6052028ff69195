/*
 * Builds a three-column grid once, at construction: a tappable label on the left, a centred title,
 * and a tappable label on the right. Every label and gesture binds back to this control's own
 * bindable properties with the control as the source. Setting Title, the texts, the commands or
 * the parameters later therefore updates the view without rebuilding it. The side columns size to
 * their content, and the title takes the rest of the width.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace NORROVIO.Controls
{
    /// <summary>
    /// The header of the inner pages: a title between a tappable text on the left (usually back)
    /// and one on the right, each running its command with its parameter.
    /// </summary>
    public class SecondaryHeader : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SecondaryHeader));
        public static readonly BindableProperty LeftTextProperty = BindableProperty.Create(nameof(LeftText), typeof(string), typeof(SecondaryHeader));
        public static readonly BindableProperty LeftCommandProperty = BindableProperty.Create(nameof(LeftCommand), typeof(ICommand), typeof(SecondaryHeader));
        public static readonly BindableProperty LeftCommandParameterProperty = BindableProperty.Create(nameof(LeftCommandParameter), typeof(object), typeof(SecondaryHeader));
        public static readonly BindableProperty RightTextProperty = BindableProperty.Create(nameof(RightText), typeof(string), typeof(SecondaryHeader));
        public static readonly BindableProperty RightCommandProperty = BindableProperty.Create(nameof(RightCommand), typeof(ICommand), typeof(SecondaryHeader));
        public static readonly BindableProperty RightCommandParameterProperty = BindableProperty.Create(nameof(RightCommandParameter), typeof(object), typeof(SecondaryHeader));

        public SecondaryHeader()
        {
            var grid = new Grid { Padding = new Thickness(15, 10) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Both sides are built by Side from their own three properties, so left and right
            // behave the same way and differ only in their column.
            grid.Children.Add(Side(LeftTextProperty, LeftCommandProperty, LeftCommandParameterProperty), 0, 0);
            var title = new Label { HorizontalTextAlignment = TextAlignment.Center };
            // With source set to this, the binding ignores the page's BindingContext and reads
            // Title from this control; a page fills it by setting or binding the control's
            // property.
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            grid.Children.Add(title, 1, 0);
            grid.Children.Add(Side(RightTextProperty, RightCommandProperty, RightCommandParameterProperty), 2, 0);
            Content = grid;
        }

        private Label Side(BindableProperty text, BindableProperty command, BindableProperty parameter)
        {
            var label = new Label();
            // PropertyName is the name given to BindableProperty.Create, such as LeftText, so the
            // binding path matches the wrapper property on this control.
            label.SetBinding(Label.TextProperty, new Binding(text.PropertyName, source: this));
            var tap = new TapGestureRecognizer();
            // While the command is null, a tap does nothing; once it is set, its CanExecute with
            // the bound parameter decides whether the tap runs it.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(command.PropertyName, source: this));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(parameter.PropertyName, source: this));
            label.GestureRecognizers.Add(tap);
            return label;
        }

        /// <summary>
        /// Each property only wraps GetValue and SetValue, and none is created with a default
        /// value, so the texts, commands and parameters start as null until a page sets them.
        /// </summary>
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string LeftText { get => (string)GetValue(LeftTextProperty); set => SetValue(LeftTextProperty, value); }
        public ICommand LeftCommand { get => (ICommand)GetValue(LeftCommandProperty); set => SetValue(LeftCommandProperty, value); }
        public object LeftCommandParameter { get => GetValue(LeftCommandParameterProperty); set => SetValue(LeftCommandParameterProperty, value); }
        public string RightText { get => (string)GetValue(RightTextProperty); set => SetValue(RightTextProperty, value); }
        public ICommand RightCommand { get => (ICommand)GetValue(RightCommandProperty); set => SetValue(RightCommandProperty, value); }
        public object RightCommandParameter { get => GetValue(RightCommandParameterProperty); set => SetValue(RightCommandParameterProperty, value); }
    }
}
