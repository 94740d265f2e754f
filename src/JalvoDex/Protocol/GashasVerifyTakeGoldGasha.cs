/*
 * Request and Response pair for verifying a gold gasha take: the Request adds a requestId and a
 * PlayerDataScript reference to the take's fields.
 */
using P31RestKit;

namespace JalvoDex.Protocol
{
    public class GashasVerifyTakeGoldGasha
    {
        public class Request
        {
            public int gashaId;
            public int paymentNo;
            public int takeNum;
            public string requestId;
            public PlayerDataScript reference;
        }

        public class Response
        {
            public enum Result
            {
                Process = 0,
                Success = 1,
                Faild = 2,
            }
            public Result result;
            /// <summary>
            /// Same string type as GashasVerifyAfterTakeGoldGasha.Request.requestId, next to a
            /// three-state Result and a raw object.
            /// </summary>
            public string afterRequestId;
            public object raw;
        }
    }
}
