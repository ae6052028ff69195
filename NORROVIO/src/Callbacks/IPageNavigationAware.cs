namespace NORROVIO.Callbacks
{

    /// <summary>
    /// A page may implement this interface if it is interested in Page appear/disappear events
    /// </summary>
    public interface IPageNavigationAware
    {
        /// <summary>
        /// Work started here should be undone in OnDisappearing, which mirrors it.
        /// </summary>
        void OnAppearing();

        void OnDisappearing();
    }
}
