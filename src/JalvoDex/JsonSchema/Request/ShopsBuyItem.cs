/*
 * Serializable request body naming a payment number and a shop item pack to buy.
 */
using System;
using UnityEngine;

namespace JalvoDex.JsonSchema.Request
{
    [Serializable]
    public class ShopsBuyItem
    {
        public int payment_no;
        public int shop_item_pack_id;
    }
}
