/*
 * Serializable request body with ShopsBuyItem's two int fields plus a request_id string.
 */
using System;
using UnityEngine;

namespace JalvoDex.JsonSchema.Request
{
    [Serializable]
    public class ShopsVerifyBuyItem
    {
        public int payment_no;
        public int shop_item_pack_id;
        public string request_id;
    }
}
