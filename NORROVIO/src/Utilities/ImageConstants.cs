/*
 * Holds shared image sources; DoubleArrowWhite is created from its image file when the class is
 * first used.
 */
using Xamarin.Forms;

namespace NORROVIO.Utilities
{
	public class ImageConstants
	{
        static ImageSource GetOtherResourceImage(string path)
        {
            return ImageSource.FromFile(path);
        }

		public ImageConstants()
		{
		}

		public static ImageSource DoubleArrowWhite = GetOtherResourceImage("DoubleArrowWhite.png");
	}
}
