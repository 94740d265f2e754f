/*
 * Request and Response pair for verifying a shop purchase: the Request adds a requestId to the buy
 * fields.
 */
using P31RestKit;

namespace JalvoDex.Protocol
{
    public class ShopsVerifyBuyItem
    {
        public class Request
        {
            public int paymentNo;
            public int shopItemPackId;
            public string requestId;
        }

        public class Response
        {
            /// <summary>
            /// Process is 0, the value an unset Result holds; afterRequestId is returned beside it.
            /// </summary>
            public enum Result
            {
                Process = 0,
                Success = 1,
                Faild = 2,
            }
            public Result result;
            public string afterRequestId;
        }
    }
}
