namespace JalvoDex.Protocol {
	/// <summary>
	/// Envelope for every request; T is the schema class for the called API.
	/// </summary>
	public class RequestPacket<T> {
		public class Ai {
			/// <summary>
			/// The ai block carries the action name, checksum and tokens alongside the body.
			/// </summary>
			public string[] ss; // house keeping a.k.a. indices
			public string c;	// checksum
			public string a;	// action a.k.a. api name
			public string af;	// formal authenticity token
		}
		public int proto_ver;
		public string authenticity_token;
		public Ai ai;
		/// <summary>
		/// Stays null for reference types until a body is assigned.
		/// </summary>
		public T message = default(T);
	}
	public class ResponsePacket<T> {
		public string server_time;
		public string authenticity_token;
		/// <summary>
		/// Starts at 1 rather than 0, so a response without error_id never reads as 0.
		/// </summary>
		public uint error_id = 1;
		public T message = default(T);
	}
}
