/*
 * Serializable request body repeating the take's gasha, payment and count fields plus a request_id
 * string.
 */
using System;
using UnityEngine;

namespace JalvoDex.JsonSchema.Request
{
    [Serializable]
    public class GashasVerifyTakeGoldGasha
    {
        public int gasha_id;
        public int payment_no;
        public int take_num;
        public string request_id;
    }
}
