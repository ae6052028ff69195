// Stand-in for Xamarin.Forms.Maps: Pin, a marker on the map. The app derives NORROVIO.Controls
// .MapPinControl from it and sets Position, Type = PinType.Generic and Label (its car park's
// title); Address is the pin's second line. All four are bindable.
namespace Xamarin.Forms.Maps
{
    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult,
    }

    public class Pin : Element
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(
            nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public static readonly BindableProperty LabelProperty = BindableProperty.Create(
            nameof(Label), typeof(string), typeof(Pin), null);

        public static readonly BindableProperty AddressProperty = BindableProperty.Create(
            nameof(Address), typeof(string), typeof(Pin), null);

        public static readonly BindableProperty TypeProperty = BindableProperty.Create(
            nameof(Type), typeof(PinType), typeof(Pin), PinType.Generic);

        public Position Position
        {
            get => (Position)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public PinType Type
        {
            get => (PinType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }
    }
}
