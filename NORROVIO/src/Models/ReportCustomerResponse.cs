/*
 * Carries a message and HTTP status alongside the customer's transactions, each read into a
 * BarrierSessionModel.
 */
using System.Collections.Generic;
using System.Net;

namespace NORROVIO.Models
{
    public class ReportCustomerResponse
    {
        public string Message { get; set; }
        public HttpStatusCode StatusCode { get; set; }

        public List<BarrierSessionModel> TransactionSummaryList { get; set; }
    }
}
