/*
 * Request and Response pair that checks a purchase by requestId; unlike the gasha version, the
 * Response holds only a Result, without a raw object.
 */
using P31RestKit;

namespace JalvoDex.Protocol
{
    public class ShopsVerifyAfterBuyItem
    {
        public class Request
        {
            public string requestId;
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
        }
    }
}
