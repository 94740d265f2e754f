/*
 * Request and Response pair for a gold gasha take in camelCase; the Response echoes the request's
 * three numbers and adds a requestId string and an untyped raw object.
 */
using P31RestKit;

namespace JalvoDex.Protocol
{
    public class GashasTakeGoldGasha
    {
        public class Request
        {
            public int gashaId;
            public int paymentNo;
            public int takeNum;
        }

        public class Response
        {
            public int gashaId;
            public int paymentNo;
            public int takeNum;
            public string requestId;
            public object raw;
        }
    }
}
