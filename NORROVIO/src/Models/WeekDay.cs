/*
 * Weekday entry: a numeric id, the full name and an abbreviation.
 */
namespace NORROVIO.Models
{
    public class WeekDay
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }
}
