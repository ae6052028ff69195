using Xamarin.Forms;

namespace NORROVIO.Controls
{
    /// <summary>
    /// A vehicle's number plate: its registration as text, and whether it is the default vehicle.
    /// </summary>
    public class VehicleBoard : Label
    {
        public static readonly BindableProperty IsDefaultProperty = BindableProperty.Create(nameof(IsDefault), typeof(bool), typeof(VehicleBoard), false);

        public bool IsDefault
        {
            get { return (bool)GetValue(IsDefaultProperty); }
            set { SetValue(IsDefaultProperty, value); }
        }
    }
}
