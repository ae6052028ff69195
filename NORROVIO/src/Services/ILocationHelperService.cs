/*
 * Contract to check whether location is enabled and to turn GPS on.
 */
namespace NORROVIO.Services
{
    public interface ILocationHelperService
    {
        bool IsLocationEnabled();
        void TurnOnGPS();
    }
}
