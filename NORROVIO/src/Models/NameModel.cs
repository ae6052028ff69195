/*
 * Holds a person's salutation, first name and last name as strings.
 */
namespace NORROVIO.Models
{
    public class NameModel
    {
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
