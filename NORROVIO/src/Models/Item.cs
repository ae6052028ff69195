/*
 * Plain record of an identifier, display text and description strings.
 */
namespace NORROVIO.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
