/*
 * Payloads for a tweet: a message and URL go in, and a success flag comes out.
 */
using UnityEngine;

namespace ContributionService.Protocol {
	public abstract class ShowTweetComposer {
		 public class Request {
			public string message;
			public string url;
		}
		
		public class Response {
			public bool result;
		}
	}
	
}
