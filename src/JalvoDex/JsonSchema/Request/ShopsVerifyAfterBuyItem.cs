/*
 * Serializable request body holding just the request_id string of a shop purchase.
 */
using System;
using UnityEngine;

namespace JalvoDex.JsonSchema.Request
{
    [Serializable]
    public class ShopsVerifyAfterBuyItem
    {
        public string request_id;
    }
}
