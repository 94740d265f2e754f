/*
 * Request and Response pair that checks a take by its requestId; the Response reports a
 * three-state Result and keeps an untyped raw object.
 */
using P31RestKit;

namespace JalvoDex.Protocol
{
    public class GashasVerifyAfterTakeGoldGasha
    {
        public class Request
        {
            public string requestId;
        }

        public class Response
        {
            /// <summary>
            /// Process is 0, so a Result field left unset reads as Process.
            /// </summary>
            public enum Result
            {
                Process = 0,
                Success = 1,
                Faild = 2,
            }
            public Result result;
            public object raw;
        }
    }
}
