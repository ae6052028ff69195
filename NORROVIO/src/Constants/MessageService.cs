namespace NORROVIO.Views
{
    /// <summary>
    /// Messages a page sends to let the home page's side menu be swiped open, or not.
    /// </summary>
    public static class MessageService
    {
        public const string EnableSlideGesture = nameof(EnableSlideGesture);
        public const string DisableSlideGesture = nameof(DisableSlideGesture);
    }
}
