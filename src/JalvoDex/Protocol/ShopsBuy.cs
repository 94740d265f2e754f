/*
 * Request with snake_case shop fields, paired with a Response that declares no members.
 */
namespace JalvoDex.Protocol
{
    public class ShopsBuy
    {
        public class Request
        {
            public int payment_no;
            public int shop_item_pack_id;
        }

        public class Response
        {

        }
    }
}
