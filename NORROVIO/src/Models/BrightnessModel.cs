/*
 * Brightness state: integer mode, float level, and a QR-page flag.
 */
namespace NORROVIO.Models
{
    public class BrightnessModel
    {
        public int Mode { get; set; }
        public float BrightnessLevel { get; set; }
        public bool QRPage { get; set; }
    }
}
