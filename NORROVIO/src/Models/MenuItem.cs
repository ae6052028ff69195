/*
 * Menu entry record: a numeric id, an icon reference string and title text.
 */
namespace NORROVIO.Models
{
    public class MenuItem
    {
        public int Id { get; set; }
        public string MenuIcon { get; set; }
        public string Title { get; set; }
    }
}
