/*
 * Shows modal popups on the Rg.Plugins.Popup navigation stack and lets callers await the user's
 * answer as a bool. Each Show method builds a content view, wraps it in an
 * InputAlertDialogBase<bool>, stores that wrapper in the static field for its kind, pushes it,
 * awaits its PageClosedTask, then pops the top popup and returns the result. Each matching Close
 * method completes that task with true and clears the field, which leaves the pop to the awaiting
 * Show method. When the field is already null, the Close method pops the topmost popup itself. The
 * four alert methods at the end are fixed presets of ValidateAlertPopup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NORROVIO.Controls;
using NORROVIO.Utilities;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using NORROVIO.Views.Popups;
using NORROVIO.Models;

namespace NORROVIO.Helper
{
    /// <summary>
    /// All state lives in the static fields below, one per popup kind. Only the most recent dialog
    /// of each kind is reachable through its Close method, because a second Show call of the same
    /// kind overwrites the field.
    /// </summary>
    public static class PopupHelper
    {
        /// <summary>
        /// Set by LocationAlertDialog before its push and cleared by CloseAlertDialog. The other
        /// Show methods use their own fields below, not this one.
        /// </summary>
        public static InputAlertDialogBase<bool> popup;
        /// <summary>
        /// Set by ResisterSuccessAlert and cleared by CloseRegisterSuccessAlert.
        /// </summary>
        public static InputAlertDialogBase<bool> registerSuccessPopup;
        /// <summary>
        /// Set by SaverIDAlert and cleared by CloseSaverID.
        /// </summary>
        public static InputAlertDialogBase<bool> saverIdPopup;
        /// <summary>
        /// Set by ValidateAlertPopup, and so by all four presets, and cleared by
        /// CloseValidateAlertPopup.
        /// </summary>
        public static InputAlertDialogBase<bool> validateAlertPopup;
        /// <summary>
        /// Set by TouchIDPopup and cleared by CloseTouchIDPopup.
        /// </summary>
        public static InputAlertDialogBase<bool> touchIDPopup;
        /// <summary>
        /// Set by TermPopup and cleared by CloseTermPopup.
        /// </summary>
        public static InputAlertDialogBase<bool> termPopup;
        /// <summary>
        /// Set by InformationPopup and cleared by CloseInformationPopup.
        /// </summary>
        public static InputAlertDialogBase<bool> informationPopup;

        /// <summary>
        /// Shows a PrimaryPopup with up to two labelled buttons and resolves with the dialog's
        /// result once it closes. Border colours left null fall back to the PrimaryBorderColor
        /// resource for buttons 1 and 2 and to SecondryBorderColor for button 3. Each of these
        /// resources must hold a Color, or the cast throws.
        /// </summary>
        public static async Task<bool> LocationAlertDialog(string alertText, string alertIcon, Command cmd, string button1Text = null, string button2Text = null, string button3Text = null, string command1Param = null, string command2Param = null, string command3Param = null, Color? button1BorderColor = null, Color? button2BorderColor = null, Color? button3BorderColor = null)
        {
            var alert = new PrimaryPopup
            {
                Text = alertText,
                AlertIcon = alertIcon,
                Button1Text = button1Text,
                Button2Text = button2Text,
                Command = cmd,
                Command1Parameter = command1Param,
                Command2Parameter = command2Param,
                Button1BorderColor = button1BorderColor ?? (Color)App.Current.Resources[nameof(ColorResourcesEnum.PrimaryBorderColor)],
                Button2BorderColor = button2BorderColor ?? (Color)App.Current.Resources[nameof(ColorResourcesEnum.PrimaryBorderColor)],
                Button3BorderColor = button3BorderColor ?? (Color)App.Current.Resources[nameof(ColorResourcesEnum.SecondryBorderColor)],

            };
            // The chained assignment keeps this call's own dialog in a local. The await below
            // therefore still targets it after CloseAlertDialog clears the field or a later call
            // replaces it.
            var dialog = popup = new InputAlertDialogBase<bool>(alert);
            popup.CloseWhenBackgroundIsClicked = true;
            popup.BackgroundInputTransparent = true;
            // The field is assigned before this push, so a Close call made while the page animates
            // in can already find and complete it.
            await PopupNavigation.Instance.PushAsync(popup, true);

            var result = await dialog.PageClosedTask;
            bool halt = result;
            // Close methods only complete the task, so the page is removed here. PopAsync removes
            // whichever popup is on top, which is this one only if nothing was pushed over it. The
            // Any check skips the pop when the stack is already empty.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
            return halt;
        }

        /// <summary>
        /// Shows a RegisterSuccessPopup with a single command parameter and an optional header and
        /// animation. The animation file name defaults to busy.json.
        /// </summary>
        public static async Task<bool> ResisterSuccessAlert(string alertText, string alertIcon, Command cmd, string CmdParameter, string alertHeaderText = null,bool showAnimation = false,string animationJson = "busy.json")
        {
            var alert = new RegisterSuccessPopup();
            alert.Text = alertText;
            alert.AlertIcon = alertIcon;
            alert.HeaderText = alertHeaderText;
            alert.Command = cmd;
            alert.CommandParameter = CmdParameter;
            alert.IsShowAnimation = showAnimation;
            alert.AnimationJson = animationJson;

            // The header row is shown only for non-empty text, so null and "" both hide it.
            if(!string.IsNullOrEmpty(alertHeaderText))
            {
                alert.IsShowHeaderText = true;
            }
            else
            {
                alert.IsShowHeaderText = false;
            }

            var dialog = registerSuccessPopup = new InputAlertDialogBase<bool>(alert);
            // nameof yields the identifier text "RegisterSuccess". Only an alertText exactly equal
            // to that string turns off closing on background taps; any other text leaves it on.
            registerSuccessPopup.CloseWhenBackgroundIsClicked = alertText == nameof(Resources.SideBarStrings.RegisterSuccess) ? false : true;
            registerSuccessPopup.BackgroundInputTransparent = true;
            await PopupNavigation.Instance.PushAsync(registerSuccessPopup, true);
            // A Close call during the push awaits can null the field, so the local reference is
            // awaited; its task has then already been completed with true.
            var result = await dialog.PageClosedTask;
            bool halt = result;
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
            return halt;
        }

        /// <summary>
        /// When the location dialog is tracked, a null strValue completes it with true, and a
        /// non-null strValue does nothing at all. When no dialog is tracked, the topmost popup is
        /// popped whatever strValue is. Being async void, this cannot be awaited and its exceptions
        /// cannot be caught by the caller.
        /// </summary>
        public static async void CloseAlertDialog(string strValue = null)
        {
            if (popup != null)
            {
                if (strValue == null)
                {
                    // SetResult resumes the awaiting LocationAlertDialog, which does the pop.
                    // Clearing the field makes a second Close call fall through to the direct pop
                    // instead.
                    popup.PageClosedTaskCompletionSource.SetResult(true);
                    popup = null;
                }
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
        }

        /// <summary>
        /// Shows a SaverIdPopup whose saver and activation inputs are toggled independently; by
        /// default the saver input is shown and the activation input is hidden. The three icon
        /// parameters, both commands and both command parameters are handed to the content
        /// unchanged. command1Parameter is typed SaverCommandParameter, while command2Parameter
        /// accepts any object.
        /// </summary>
        public static async Task<bool> SaverIDAlert(
           string labelText = null,
            string saverEntryText = null,
            string activationEntryText = null,
            string alertIcon = null,
           string alertIcon1Parameter = null,
           string alertIcon2Paramter = null,
           string alertIcon3Paramter = null,
            string button1Text = null,
            string button2Text = null,
            Command cmd = null, Command button1Command = null, SaverCommandParameter command1Parameter = null
            , object command2Parameter = null
            , bool showActivationInput = false,
            bool showSaverInput = true)
        {
            var alert = new SaverIdPopup();
            alert.ShowActivationInput = showActivationInput;
            alert.ShowSaverInput = showSaverInput;
            alert.LabelText = labelText;
            alert.SaverEntryText = saverEntryText;
            alert.ActivationEntryText = activationEntryText;
            alert.AlertIcon = alertIcon;
            alert.Alert1IconParameter = alertIcon1Parameter;
            alert.Alert2IconParameter = alertIcon2Paramter;
            alert.Alert3IconParameter = alertIcon3Paramter;
            alert.Button1Text = button1Text;
            alert.Button2Text = button2Text;
            alert.Command = cmd;
            alert.Button1Command = button1Command;
            alert.Command1Parameter = command1Parameter;
            alert.Command2Parameter = command2Parameter;

            var dialog = saverIdPopup = new InputAlertDialogBase<bool>(alert);
            saverIdPopup.CloseWhenBackgroundIsClicked = true;
            saverIdPopup.BackgroundInputTransparent = true;
            await PopupNavigation.Instance.PushAsync(saverIdPopup, true);
            // The local reference is awaited after the push because CloseSaverID may have run
            // during the animation and nulled the field. When that happens, the task is already
            // complete with true and the popup is still popped here.
            var result = await dialog.PageClosedTask;
            bool halt = result;
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
            return halt;
        }

        /// <summary>
        /// Same completion pattern as CloseAlertDialog, but it returns a Task&lt;bool&gt; that is
        /// always true. A caller can therefore await the direct pop in the else branch before
        /// continuing.
        /// </summary>
        public static async Task<bool> CloseSaverID()
        {
            if ( saverIdPopup != null)
            {
                saverIdPopup.PageClosedTaskCompletionSource.SetResult(true);
                saverIdPopup = null;
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }

            return true;
        }

        /// <summary>
        /// Completes and clears the ResisterSuccessAlert dialog, or pops the topmost popup when
        /// none is tracked. It is not awaitable.
        /// </summary>
        public static async void CloseRegisterSuccessAlert()
        {
            if (registerSuccessPopup != null)
            {
                registerSuccessPopup.PageClosedTaskCompletionSource.SetResult(true);
                registerSuccessPopup = null;
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
        }

        /// <summary>
        /// The general alert behind the presets below. A null or empty alertText is replaced by
        /// AppResources.SomethingWentWrong, and button 1 text defaults to black. Border defaults
        /// match LocationAlertDialog. Unlike that method, it also passes through a third button and
        /// its parameter, a header and an animation.
        /// </summary>
        public static async Task<bool> ValidateAlertPopup(string alertText, string alertIcon, Command cmd, string button1Text = null, string button2Text = null, string button3Text = null, string command1Param = null, string command2Param = null, string command3Param = null, string headerText = null, Color? button1BorderColor = null, Color? button2BorderColor = null, Color? button3BorderColor = null, Color? button1TextColor = null,bool showAnimation = false,string animationJson = "busy.json")
        {
            var alert = new PrimaryPopup
            {
                Text = !string.IsNullOrEmpty(alertText)? alertText : AppResources.SomethingWentWrong,
                AlertIcon = alertIcon,
                Button1Text = button1Text,
                Button2Text = button2Text,
                Button3Text = button3Text,
                Command = cmd,
                Command1Parameter = command1Param,
                Command2Parameter = command2Param,
                Command3Parameter = command3Param,
                HeaderText = headerText,
                IsShowAnimation = showAnimation,
                AnimationJson = animationJson,
                Button1TextColor = button1TextColor ?? Color.Black,
                Button1BorderColor = button1BorderColor ?? (Color)App.Current.Resources[nameof(ColorResourcesEnum.PrimaryBorderColor)],
                Button2BorderColor = button2BorderColor ?? (Color)App.Current.Resources[nameof(ColorResourcesEnum.PrimaryBorderColor)],
                Button3BorderColor = button3BorderColor ?? (Color)App.Current.Resources[nameof(ColorResourcesEnum.SecondryBorderColor)],
            };


            // As in ResisterSuccessAlert, the header is shown only for non-empty text.
            if (!string.IsNullOrEmpty(headerText))
            {
                alert.IsShowHeaderText = true;
            }
            else
            {
                alert.IsShowHeaderText = false;
            }


            var dialog = validateAlertPopup = new InputAlertDialogBase<bool>(alert);
            validateAlertPopup.CloseWhenBackgroundIsClicked = true;
            validateAlertPopup.BackgroundInputTransparent = true;
            await PopupNavigation.Instance.PushAsync(validateAlertPopup, true);
            // The field can be nulled by CloseValidateAlertPopup during the push, so the local
            // reference is awaited; its task has then already been completed with true.
            var result = await dialog.PageClosedTask;
            bool halt = result;
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
            return halt;
        }

        /// <summary>
        /// Awaitable counterpart of CloseSaverID for the validate dialog; the returned value is
        /// always true.
        /// </summary>
        public static async Task<bool> CloseValidateAlertPopup()
        {
            if (validateAlertPopup != null)
            {
                validateAlertPopup.PageClosedTaskCompletionSource.SetResult(true);
                validateAlertPopup = null;
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
            return true;
        }

        /// <summary>
        /// Shows an InfoPopup with an icon, an optional header and a single button whose border
        /// defaults to the PrimaryBorderColor resource.
        /// </summary>
        public static async Task<bool> InformationPopup(string infoIcon, Command cmd, string button1Text = null, string command1Param = null, string headerText = null, Color? button1BorderColor = null)
        {
            var informationContent = new InfoPopup();

            informationContent.HeaderText = headerText;
            informationContent.InfoIcon = infoIcon;
            informationContent.Button1Text = button1Text;
            informationContent.Command = cmd;
            informationContent.Command1Parameter = command1Param;
            informationContent.HeaderText = headerText;
            informationContent.Button1BorderColor = button1BorderColor ?? (Color)App.Current.Resources[nameof(ColorResourcesEnum.PrimaryBorderColor)];

            var dialog = informationPopup = new InputAlertDialogBase<bool>(informationContent);
            informationPopup.CloseWhenBackgroundIsClicked = true;
            informationPopup.BackgroundInputTransparent = true;
            await PopupNavigation.Instance.PushAsync(informationPopup, true);

            // The result is read from the local reference after the push, so CloseInformationPopup
            // nulling the field in between does not matter.
            var result = await dialog.PageClosedTask;
            bool halt = result;
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
            return halt;
        }

        /// <summary>
        /// Completes and clears the information dialog, or pops the topmost popup when none is
        /// tracked. It is not awaitable.
        /// </summary>
        public static async void CloseInformationPopup()
        {
            if (informationPopup != null)
            {
                informationPopup.PageClosedTaskCompletionSource.SetResult(true);
                informationPopup = null;
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
        }

        /// <summary>
        /// Builds the TouchIDPopup content inline with a header, footer, icon and two buttons, then
        /// follows the same push, await and pop sequence as the other Show methods.
        /// </summary>
        public static async Task<bool> TouchIDPopup(string headerText, string alertIcon, Command cmd, string button1Text = null, string button2Text = null, string command1Param = null, string command2Param = null, string footerText = null)
        {
            var dialog = touchIDPopup = new InputAlertDialogBase<bool>(new TouchIDPopup() { HeaderText = headerText, FooterText = footerText, AlertIcon = alertIcon, Button1Text = button1Text, Button2Text = button2Text, Command = cmd, Command1Parameter = command1Param, Command2Parameter = command2Param });
            touchIDPopup.CloseWhenBackgroundIsClicked = true;
            touchIDPopup.BackgroundInputTransparent = true;
            await PopupNavigation.Instance.PushAsync(touchIDPopup, true);

            // As with the information popup, the result is read from the local reference after
            // the push.
            var result = await dialog.PageClosedTask;
            bool halt = result;
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
            return halt;
        }

        /// <summary>
        /// Completes and clears the touch ID dialog, or pops the topmost popup when none is
        /// tracked.
        /// </summary>
        public static async void CloseTouchIDPopup()
        {
            if (touchIDPopup != null)
            {

                touchIDPopup.PageClosedTaskCompletionSource.SetResult(true);
                touchIDPopup = null;
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
        }

      

        /// <summary>
        /// Shows a TermPopup that renders the given HtmlWebViewSource with a single button.
        /// Awaiting the local dialog means a later TermPopup call that replaces the field does not
        /// change which task this call waits on.
        /// </summary>
        public static async Task<bool> TermPopup(string headerText, Command cmd, HtmlWebViewSource htmlText, string button1Text = null, string command1Param = null)
        {
            var dialog = termPopup = new InputAlertDialogBase<bool>(new TermPopup() { HeaderText = headerText, HtmlText = htmlText, Button1Text = button1Text, Command = cmd, Command1Parameter = command1Param});
            termPopup.CloseWhenBackgroundIsClicked = true;
            termPopup.BackgroundInputTransparent = true;
            await PopupNavigation.Instance.PushAsync(termPopup, true);

            var result = await dialog.PageClosedTask;
            bool halt = result;
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
            return halt;
        }

        /// <summary>
        /// Completes and clears the term dialog, or pops the topmost popup when none is tracked.
        /// </summary>
        public static async void CloseTermPopup()
        {
            if (termPopup != null)
            {

                termPopup.PageClosedTaskCompletionSource.SetResult(true);
                termPopup = null;
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
        }

    

        /// <summary>
        /// Preset with a single OK button, CancelCommandParameter as the first command parameter
        /// and AppInfo as the header. The bool result is discarded, and because the method is async
        /// void, the caller continues without waiting for the popup to close.
        /// </summary>
        public static async void InternetConnectionAlert(string alertText, Command cmd)
        {
            // The positional arguments map in order to: button1Text=Ok; button2Text and
            // button3Text=null; command1Param=CancelCommandParameter; command2Param and
            // command3Param=null; headerText=AppInfo; the three border colours and
            // button1TextColor=null, so their defaults apply; showAnimation=false;
            // animationJson=ProgressAnimation.
            await ValidateAlertPopup(alertText, AppResources.exclamationMarkSmall, cmd, AppResources.Ok,null,null, AppResources.CancelCommandParameter,null,null, AppResources.AppInfo, null, null, null, null, false, AppResources.ProgressAnimation);
          
        }

        /// <summary>
        /// Same preset as InternetConnectionAlert, except that the header is
        /// AppResources.OnlinePayment.
        /// </summary>
        public static async void ServiceNotAvailableAlert(string alertText, Command cmd)
        {
            await ValidateAlertPopup(alertText, AppResources.exclamationMarkSmall, cmd, AppResources.Ok, null, null, AppResources.CancelCommandParameter, null, null, AppResources.OnlinePayment, null, null, null, null, false, AppResources.ProgressAnimation);
        }

        /// <summary>
        /// Two-button preset with GoToSetup and Cancel as the button texts.
        /// SettingsCommandParameter and PaymentSetupCommandParameter are the first and second
        /// command parameters, and Settings is the header. The OrangeColor resource is the second
        /// border colour, while the first and third borders fall back to their defaults.
        /// </summary>
        public static async void AlertPaymentSetupAlert(string alertText, Command cmd)
        {
            await ValidateAlertPopup(alertText, AppResources.exclamationMarkSmall, cmd, AppResources.GoToSetup, AppResources.Cancel, null, AppResources.SettingsCommandParameter, AppResources.PaymentSetupCommandParameter, null, AppResources.Settings, null, (Color)App.Current.Resources[nameof(ColorResourcesEnum.OrangeColor)], null, null, false, AppResources.ProgressAnimation);
        }

        /// <summary>
        /// Same layout as AlertPaymentSetupAlert, but the first and second command parameters are
        /// NavigationConstants.AllowCommand and ChangeSettingsCommandParameter.
        /// </summary>
        public static async void ShowWriteSettingsRequiredAlert(string alertText, Command cmd)
        {
            await ValidateAlertPopup(alertText, AppResources.exclamationMarkSmall, cmd, AppResources.GoToSetup, AppResources.Cancel, null, NavigationConstants.AllowCommand, AppResources.ChangeSettingsCommandParameter, null, AppResources.Settings, null, (Color)App.Current.Resources[nameof(ColorResourcesEnum.OrangeColor)], null, null, false, AppResources.ProgressAnimation);
        }
    }
}
