/*
 * A popup content view whose text, header, icon, animation and tap action are all bindable
 * properties stored in the BindableProperty system. Tapping the background grid runs whatever
 * Command is bound, passing CommandParameter.
 */
using System.Windows.Input;
using Lottie.Forms;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Popups
{
	[XamlCompilationAttribute(XamlCompilationOptions.Compile)]
	public partial class RegisterSuccessPopup : ContentView
	{
		public static readonly BindableProperty TextProperty =
			BindableProperty.Create(nameof(Text), typeof(string), typeof(RegisterSuccessPopup), default(string));

		public static readonly BindableProperty HeaderTextProperty =
			BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(RegisterSuccessPopup), default(string));
		
		/// <summary>
		/// Defaults to false, so IsShowHeaderText stays false until it is set or bound.
		/// </summary>
		public static readonly BindableProperty IsShowHeaderTextProperty =
			BindableProperty.Create(nameof(IsShowHeaderText), typeof(bool), typeof(RegisterSuccessPopup), false);
		
		/// <summary>
		/// Unlike Text and HeaderText, which default to null, AlertIcon defaults to an empty
		/// string.
		/// </summary>
		public static readonly BindableProperty AlertIconProperty =
			BindableProperty.Create(nameof(AlertIcon), typeof(string), typeof(RegisterSuccessPopup), string.Empty);
		
		/// <summary>
		/// With the null default, a background tap does nothing, because TransitionCommand calls
		/// Execute through a null-conditional.
		/// </summary>
		public static readonly BindableProperty CommandProperty =
			BindableProperty.Create(propertyName: nameof(Command), returnType: typeof(ICommand), declaringType: typeof(RegisterSuccessPopup), defaultValue: null);
		
		public static readonly BindableProperty CommandParameterProperty =
			BindableProperty.Create(propertyName: nameof(CommandParameter), returnType: typeof(object), declaringType: typeof(RegisterSuccessPopup), defaultValue: null);

		public static readonly BindableProperty IsShowAnimationProperty =
			BindableProperty.Create(nameof(IsShowAnimation), typeof(bool), typeof(RegisterSuccessPopup), false);
		
		public static readonly BindableProperty AnimationJsonProperty =
			BindableProperty.Create(nameof(AnimationJson), typeof(string), typeof(RegisterSuccessPopup), default(string));

		public RegisterSuccessPopup()
		{
			// Must run before the next line: InitializeComponent creates the named BackgroundGrid
			// element, and without it BackgroundGrid would be null and the next line would throw.
			InitializeComponent();
			
			// TransitionCommand is read only once, here, so this recognizer keeps that one
			// instance. The instance looks up Command and CommandParameter on each tap, so values
			// bound later still take effect.
			BackgroundGrid.GestureRecognizers.Add(new TapGestureRecognizer { Command = TransitionCommand });
		}

		public string Text
		{
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}
		
		public string HeaderText
		{
			get => (string)GetValue(HeaderTextProperty);
			set => SetValue(HeaderTextProperty, value);
		}
		
		public bool IsShowHeaderText
		{
			get => (bool)GetValue(IsShowHeaderTextProperty);
			set => SetValue(IsShowHeaderTextProperty, value);
		}
		
		public string AlertIcon
		{
			get => (string)GetValue(AlertIconProperty);
			set => SetValue(AlertIconProperty, value);
		}
		
		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}
		
		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}
		
		/// <summary>
		/// Builds a new Command each time it is read. The wrapped Command and CommandParameter are
		/// resolved when it executes, not when it is created.
		/// </summary>
		private ICommand TransitionCommand => new Command(()=>{Command?.Execute(CommandParameter);});
		

		public bool IsShowAnimation
		{
			get => (bool)GetValue(IsShowAnimationProperty);
			set => SetValue(IsShowAnimationProperty, value);
		}
		
		public string AnimationJson
		{
			get => (string)GetValue(AnimationJsonProperty);
			set => SetValue(AnimationJsonProperty, value);
		}
	}
}
