/*
 * Defines the request and response message types for the achievement service. Each operation is an
 * abstract holder that nests a Request and a Response, and only authentication, progress reporting
 * and description loading carry any data.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace AchievementService.Protocol{
	public class Achievement{
		public string achievementId;
		public double progress;
	}
	
	public abstract class Authenticate{
		public class Request{
		}
		public class Response{
			public bool result;
		}
	}
	
	public abstract class SignOut{
		public class Request{
		}
		public class Response{
		}
	}
	
	public abstract class ReportProgress{
		public class Request{
			public Achievement[] achievements;
		}
		public class Response{
			/// <summary>
			/// One flag per entry of the request's achievements array, at the same index.
			/// </summary>
			public bool[] results;
		}
	}
	
	public abstract class ShowAchievementsUI{
		public class Request{
		}
		public class Response{
		}
	}
	
	public abstract class LoadAchievementDescriptions{
		public class Request{
		}
		public class Response{
			public IAchievementDescription[] achievementDescriptions;
		}
	}

}
