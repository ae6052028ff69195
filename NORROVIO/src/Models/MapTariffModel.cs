/*
 * Pairs a duration label with its rate, both held as text.
 */
namespace NORROVIO.Models
{
    public class MapTariffModel
    {
        public string Duration { get; set; }
        public string Rate { get; set; }
    }
}
