/*
 * Serializable request body holding gasha id, payment number and take count as snake_case fields.
 */
using System;
using UnityEngine;

namespace JalvoDex.JsonSchema.Request
{
    [Serializable]
    public class GashasTakeGoldGasha
    {
        public int gasha_id;
        public int payment_no;
        public int take_num;
    }
}
