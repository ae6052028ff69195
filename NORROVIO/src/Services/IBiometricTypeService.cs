/*
 * Contract that reports whether fingerprint authentication is available as a bool.
 */
namespace NORROVIO.Services
{
    public interface IBiometricTypeService
    {
        bool IsFingerPrintAvailable();
    }
}
