/*
 * Request and Response pair for a shop purchase; the Response echoes both ids and adds a requestId
 * string.
 */
using P31RestKit;

namespace JalvoDex.Protocol
{
    public class ShopsBuyItem
    {
        public class Request
        {
            public int paymentNo;
            public int shopItemPackId;
        }

        public class Response
        {
            public int paymentNo;
            public int shopItemPackId;
            public string requestId;
        }
    }
}
