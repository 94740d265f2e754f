/*
 * Serializable request body carrying only the request_id string of a gold gasha take.
 */
using System;
using UnityEngine;

namespace JalvoDex.JsonSchema.Request
{
    [Serializable]
    public class GashasVerifyAfterTakeGoldGasha
    {
        public string request_id;
    }
}
