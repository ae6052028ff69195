/*
 * Request body carrying a customer ID and that customer's vehicle list.
 */
using System.Collections.Generic;

namespace NORROVIO.Models
{
    public class CustomerVehicleRequest
    {
        public string customerId { get; set; }

        public List<CustomerVehicle> vehicles { get; set; }
    }
}
