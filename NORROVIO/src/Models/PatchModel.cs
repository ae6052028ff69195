/*
 * One patch operation entry: an op name, a target path and a string value.
 */
namespace NORROVIO.Models
{
    public class PatchModel
    {
        public string op { get; set; }
        public string path { get; set; }
        public string value { get; set; }
    }
}
