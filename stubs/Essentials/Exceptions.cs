// Stand-in for Xamarin.Essentials: the two exceptions MapPageViewModel catches around Geolocation:
// FeatureNotSupportedException (the device cannot do it) and PermissionException (the user did not
// grant the permission). Neither derives from the other.
using System;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : Exception
    {
        public FeatureNotSupportedException()
        {
        }

        public FeatureNotSupportedException(string message) : base(message)
        {
        }

        public FeatureNotSupportedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }
}
