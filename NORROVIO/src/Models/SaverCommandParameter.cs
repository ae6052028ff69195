/*
 * Pairs a saver identifier with its activation code for a command.
 */
namespace NORROVIO.Models
{
    public class SaverCommandParameter
    {
        public string SaverID { get; set; }
        public string ActivationCode { get; set; }
    }
}
