/*
 * Contract to read and set brightness, both through a BrightnessModel.
 */
using NORROVIO.Models;

namespace NORROVIO.Services
{
    public interface IBrightnessService
    {
        BrightnessModel GetBrightness();
        void SetBrightness(BrightnessModel objBrightness);
    }
}
